/// <summary>
/// Three categories, Casual, Disaster and Saved, valued 0 to 2.
/// </summary>
public enum BalloonCategorySet
{
    Casual,
    Disaster,
    Saved
}
