/// <summary>
/// Values number from 0 in order, so reordering changes them.
/// </summary>
public enum AdGameZoneSet
{
    LoadingRetry
}
