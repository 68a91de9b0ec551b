/// <summary>
/// Numbered 0 and 1 in order, so insert new values last.
/// </summary>
public enum AnalyticsMinorFirstTimeEventEventSet
{
    PerfectLanding,
    ReplayShare
}
