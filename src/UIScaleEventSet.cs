/// <summary>
/// Names the landing event that a UIScaleEventConfigs swell is for.
/// </summary>
public enum UIScaleEventSet
{
    FlapsOut,
    GroundReached
}
