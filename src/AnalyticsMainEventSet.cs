/// <summary>
/// Numbered 0 to 7 in order; Scenery_ and Scenery_Tutorial are separate values.
/// </summary>
public enum AnalyticsMainEventSet
{
    FirstTimeEvent,
    Pilot,
    Rating,
    Scenery,
    SceneryExtra,
    Scenery_,
    Scenery_Tutorial,
    Tutorial
}
