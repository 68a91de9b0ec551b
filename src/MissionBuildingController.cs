using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds missions from the packs' data and keeps the board's missions, the selected mission and
/// the selected pack across scenes.
/// </summary>
public class MissionBuildingController : MonoBehaviour
{
    static MissionBuildingController mainController;

    public static MissionBuildingController MainController
    {
        get
        {
            if (mainController == null)
            {
                mainController = SingletonUtilities.GetInstance<MissionBuildingController>("Prefabs/", "MissionBuildingController");
            }
            return mainController;
        }
    }

    public static bool IsMainControllerCreated
    {
        get { return mainController != null; }
    }

    List<MissionConfigs> missions;

    /// <summary>The board's missions by slot; set to null to clear, and a new list is made on the next read.</summary>
    public List<MissionConfigs> Missions
    {
        get
        {
            if (missions == null)
            {
                missions = new List<MissionConfigs>();
            }
            return missions;
        }
        set { missions = value; }
    }

    public MissionConfigs MissionSelected { get; set; }

    public MissionPackSet MissionPackSet { get; set; }

    /// <summary>Selects the board's mission at the index; null when there is none.</summary>
    public MissionConfigs SelectMission(int missionIndex)
    {
        if (missionIndex < 0 || missionIndex >= Missions.Count)
        {
            return null;
        }
        MissionSelected = Missions[missionIndex];
        return MissionSelected;
    }

    /// <summary>
    /// A mission of the pack for the difficulty, among those the player's experience has reached
    /// and, when runways are given, landing on one of them; null when none fits.
    /// </summary>
    public MissionConfigs ConfigureMissionByRating(MissionPackConfigsSet missionPackConfigs, int playerExperience,
                                                   DifficultyLevelSet difficulty, List<string> runways)
    {
        List<MissionConfigs> candidates = new List<MissionConfigs>();
        foreach (MissionConfigs mission in missionPackConfigs.missions)
        {
            if (!mission.IsLicenseMission && mission.DifficultyLevelSet == difficulty && mission.MinExperience <= playerExperience
                && (runways == null || runways.Contains(mission.Runway)))
            {
                candidates.Add(mission);
            }
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        return Build(candidates[Random.Range(0, candidates.Count)], missionPackConfigs.missionPackSet);
    }

    /// <summary>The pack's licence mission for the licence; null when the pack has none.</summary>
    public MissionConfigs ConfigureLicenseMission(MissionPackSet missionPackSet, LicenseSet licenseSet)
    {
        MissionPackConfigsSet pack = GameConstants.MainConstants.GetMissionPackConfigsSet(missionPackSet);
        if (pack == null)
        {
            return null;
        }
        foreach (MissionConfigs mission in pack.missions)
        {
            if (mission.IsLicenseMission && mission.LicenseSet == licenseSet)
            {
                return Build(mission, missionPackSet);
            }
        }
        return null;
    }

    static MissionConfigs Build(MissionConfigs template, MissionPackSet missionPackSet)
    {
        MissionConfigs mission = template.Copy();
        mission.MissionPackSet = missionPackSet;
        return mission;
    }
}
