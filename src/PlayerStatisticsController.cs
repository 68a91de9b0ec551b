using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps each player's statistics as JSON in PlayerPrefs, tells the player's level and licences,
/// and announces missions ended, ranks reached and licences unlocked.
/// </summary>
public class PlayerStatisticsController : MonoBehaviour
{
    static PlayerStatisticsController mainController;

    public static PlayerStatisticsController MainController
    {
        get
        {
            if (mainController == null)
            {
                mainController = SingletonUtilities.GetInstance<PlayerStatisticsController>("Prefabs/", "PlayerStatisticsController");
            }
            return mainController;
        }
    }

    /// <summary>Experience from which each level begins, in the order of PlayerLevelSet.</summary>
    static readonly int[] LevelExperience = { 0, 10000, 30000, 60000, 100000 };

    public event Action<bool, bool, bool> MissionEnded;
    public event Action<DriverClassSet> RankReached;
    public event Action<LicenseSet> LicenseUnlocked;

    static string PrefsKey(int playerIndex)
    {
        return "PlayerStatistics" + playerIndex;
    }

    /// <summary>
    /// The stored statistics, or a new player's when none are stored: a new player has the
    /// licences that need no points active, so passing the first licence's exam unlocks it.
    /// </summary>
    public PlayerStatistics GetPlayerStatistics(int playerIndex)
    {
        string text = PlayerPrefs.GetString(PrefsKey(playerIndex), string.Empty);
        if (!string.IsNullOrEmpty(text))
        {
            return JsonUtility.FromJson<PlayerStatistics>(text);
        }
        PlayerStatistics statistics = new PlayerStatistics();
        foreach (LicenseConfigs configs in GameConstants.MainConstants.LicenseConfigs)
        {
            if (configs.poitsToUnlock <= 0)
            {
                statistics.ActiveLicenses.Add(configs.licenseSet);
            }
        }
        return statistics;
    }

    public void UpdateStatisticsForPlayer(PlayerStatistics statistics, int playerIndex)
    {
        PlayerPrefs.SetString(PrefsKey(playerIndex), JsonUtility.ToJson(statistics));
        SavedGamesHelper.SharedHelper.DelaySnapshotSaving();
    }

    public int GetPlayerExperience(int playerIndex)
    {
        return GetPlayerStatistics(playerIndex).ExperiencePoints;
    }

    public PlayerLevelSet GetPlayerLevel(int playerIndex)
    {
        int experience = GetPlayerExperience(playerIndex);
        int level = 0;
        while (level + 1 < LevelExperience.Length && experience >= LevelExperience[level + 1])
        {
            level++;
        }
        return (PlayerLevelSet)level;
    }

    public LicenseConfigs GetLicenseConfigsFromSet(LicenseSet licenseSet)
    {
        foreach (LicenseConfigs configs in GameConstants.MainConstants.LicenseConfigs)
        {
            if (configs.licenseSet == licenseSet)
            {
                return configs;
            }
        }
        return null;
    }

    public void NotifyMissionEnded(bool completed, bool perfect, bool waterLanding)
    {
        EventUtilities.NotifyAction(MissionEnded, completed, perfect, waterLanding);
    }

    public void NotifyRank(DriverClassSet rank)
    {
        EventUtilities.NotifyAction(RankReached, rank);
    }

    public void NotifyLicenseUnlocked(LicenseSet licenseSet)
    {
        EventUtilities.NotifyAction(LicenseUnlocked, licenseSet);
    }
}
