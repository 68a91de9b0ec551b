/// <summary>
/// Levels GetPlayerLevel returns; for example, 30000 experience reaches index 2, which is Level3.
/// </summary>
public enum PlayerLevelSet
{
    Level1,
    Level2,
    Level3,
    Level4,
    Level5
}
