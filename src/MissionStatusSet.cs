/// <summary>
/// Mission statuses a board slot can show, each configured by MissionStatusConfigsSet.
/// </summary>
public enum MissionStatusSet
{
    None,
    OnTime,
    Delayed,
    Mayday,
    MaydayOver,
    Landed,
    Completed,
    Failed,
    Empty
}
