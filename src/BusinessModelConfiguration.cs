using System.Collections.Generic;

/// <summary>
/// The rules of free play: each pack starts unlocked for a demo with a number of landings; a
/// played mission uses one, and when none are left the recharge countdown starts.
/// </summary>
public class BusinessModelConfiguration
{
    public List<MissionPackStatistics> GetDefaultMissionPacks(MissionPackStatisticsController controller)
    {
        return new List<MissionPackStatistics> { controller.DefaultStatistics };
    }

    public void SetupPackStatistics(MissionPackStatistics statistics)
    {
        statistics.MaxLandingsUnlocked = RemoteConfiguration.MainController.GetLandingsMax(statistics);
        statistics.CountdownStartTimeValid = TimeRef.SharedRef.IsAppStartTimeSet;
    }

    public void UpdatePackStatistics(MissionPackStatistics statistics)
    {
        if (statistics.LandingsUnlocked <= 0)
        {
            return;
        }
        statistics.LandingsUnlocked--;
        if (statistics.LandingsUnlocked == 0)
        {
            statistics.CountdownStartTime = TimeRef.SharedRef.Now;
            statistics.CountdownStartTimeValid = TimeRef.SharedRef.IsAppStartTimeSet;
        }
    }

    /// <summary>Ads show in free play; the store here never reports a purchase that would remove them.</summary>
    public bool ShouldDisplayAds()
    {
        return true;
    }
}
