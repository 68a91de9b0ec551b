using System;

/// <summary>
/// A mission pack's name and leaderboards.
/// </summary>
[Serializable]
public class MissionPackGenericConfigs
{
    public MissionPackSet missionPackSet;
    public string missionPackNameKey;
    public string leaderboardID;
    public string googlePlayLeaderboardID;
    public bool combineIntoGlobalLeaderboard;
}
