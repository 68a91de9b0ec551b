/// <summary>
/// Three casual kinds, Generic, Angry and Unhappy, valued 0 to 2.
/// </summary>
public enum BalloonCasualCategorySet
{
    Generic,
    Angry,
    Unhappy
}
