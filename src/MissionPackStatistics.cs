using System;

/// <summary>
/// A mission pack's progress: missions, stars and score, the landings left before a recharge
/// countdown, and how the pack was unlocked.
/// </summary>
[Serializable]
public class MissionPackStatistics
{
    public MissionPackSet MissionPack;
    public int MissionsCompleted;
    public int MissionsFailed;
    public int TotalScorePoints;
    public int TotalStars;
    public int LandingsUnlocked;
    public int MaxLandingsUnlocked;
    public DateTime CountdownStartTime;
    public bool CountdownStartTimeValid;
    public UnlockCategory UnlockCategorySelf;
    public UnlockCategory UnlockCategoryBundle;

    /// <summary>A pack can be played once it is unlocked by itself or by its bundle.</summary>
    public bool IsPlayable
    {
        get { return UnlockCategorySelf != UnlockCategory.None || UnlockCategoryBundle != UnlockCategory.None; }
    }
}
