/// <summary>
/// Six ranks from Novice (0) to SuperHero (5); RankConfigs gives each its stars.
/// </summary>
public enum DriverClassSet
{
    Novice,
    RegionalPilot,
    NationalPilot,
    Captain,
    Hero,
    SuperHero
}
