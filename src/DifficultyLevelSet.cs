/// <summary>
/// The slot alert sprites are indexed by a level's value less one, so Easy is 1.
/// </summary>
public enum DifficultyLevelSet
{
    None = 0,
    Easy = 1,
    Normal = 2,
    Hard = 3,
    Length = 4
}
