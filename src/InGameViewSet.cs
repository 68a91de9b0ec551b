/// <summary>
/// Camera views the HUD cycles through: the cockpit, then outside.
/// </summary>
public enum InGameViewSet
{
    Full,
    External
}
