// Stand-in for the remote configuration server: it serves the game's default values.
public class RemoteConfiguration
{
    static RemoteConfiguration mainController;

    public static RemoteConfiguration MainController
    {
        get { return mainController ?? (mainController = new RemoteConfiguration()); }
    }

    public BusinessModelConfiguration CurrentConfig { get; } = new BusinessModelConfiguration();

    public bool ShouldCheckConnection { get { return true; } }

    public bool ShouldDisplayRetryWatchVideoLabel { get { return true; } }

    /// <summary>The first prompt comes after this many successful landings.</summary>
    public int NextRateLandings { get { return 3; } }

    public int NextRateLandingsLater { get { return 5; } }

    public int NextRateLandingsNever { get { return 20; } }

    /// <summary>Landings a pack allows before its recharge countdown.</summary>
    public int GetLandingsMax(MissionPackStatistics statistics)
    {
        return 5;
    }
}
