// Stand-in for the game's leaderboard and sign-in service: sign-in is never granted; each score
// report is written to the log so a run shows it.
using UnityEngine;

public class GameCenterCoordinator
{
    static GameCenterCoordinator mainCoordinator;

    public static GameCenterCoordinator MainCoordinator
    {
        get { return mainCoordinator ?? (mainCoordinator = new GameCenterCoordinator()); }
    }

    public void ReportLeaderboardScore(int score, string leaderboardId, string googlePlayLeaderboardId)
    {
        Debug.Log("Leaderboard: " + score + " to " + (leaderboardId ?? "-") + " / " + (googlePlayLeaderboardId ?? "-") + " (not signed in)");
    }
}
