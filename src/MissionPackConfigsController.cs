using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The packs' data: a pack's board look and missions, and the packs still locked.
/// </summary>
public class MissionPackConfigsController : MonoBehaviour
{
    public MissionPackConfigsSet GetMissionPackConfigsSetFromSet(MissionPackSet missionPackSet)
    {
        return GameConstants.MainConstants.GetMissionPackConfigsSet(missionPackSet);
    }

    /// <summary>The packs that cannot be played yet, bundle packs left out.</summary>
    public List<MissionPackSet> GetLockedMissionPacksNotBoundle()
    {
        List<MissionPackSet> lockedMissionPacks = new List<MissionPackSet>();
        foreach (MissionPackConfigsSet pack in GameConstants.MainConstants.MissionPackConfigsSets)
        {
            if (GameConstants.MainConstants.ActiveBoundlePacks.Contains(pack.missionPackSet))
            {
                continue;
            }
            MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(pack.missionPackSet);
            if (statistics == null || !statistics.IsPlayable)
            {
                lockedMissionPacks.Add(pack.missionPackSet);
            }
        }
        return lockedMissionPacks;
    }
}
