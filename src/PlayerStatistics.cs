/*
 * Serializable record of one player's career, which PlayerStatisticsController stores with
 * JsonUtility as JSON in PlayerPrefs under one key per player index.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A player's career: missions, stars, score, experience, rank and licences.
/// </summary>
[Serializable]
public class PlayerStatistics
{
    public int TotalMissions;
    public int MissionsPassed;
    public int MissionsFailed;
    public int Mission1StarCount;
    public int Mission2StarsCount;
    public int Mission3StarsCount;
    public int TotalScorePoints;
    public int ExperiencePoints;
    public float TotalFlightTime;
    public int WaterLandings;
    public int PerfectLandings;
    public DriverClassSet Class = DriverClassSet.Novice;
    public bool TutorialCompleted;
    public LicenseSet LastUnlockedLicense = LicenseSet.None;
    /// <summary>
    /// For a new player, GetPlayerStatistics fills this with every licence whose points to unlock
    /// are zero or less.
    /// </summary>
    public List<LicenseSet> ActiveLicenses = new List<LicenseSet>();
    public List<LicenseSet> UnlockedLicenses = new List<LicenseSet>();
}
