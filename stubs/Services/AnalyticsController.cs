// Stand-in for the game's analytics service: nothing is sent anywhere; each event is written to
// the log so a run shows it.
using System.Linq;
using UnityEngine;

public class AnalyticsController
{
    static AnalyticsController mainController;

    public static AnalyticsController MainController
    {
        get { return mainController ?? (mainController = new AnalyticsController()); }
    }

    public void NotifyAnalyticEvent(params object[] eventValues)
    {
        Debug.Log("Analytics: " + string.Join(" ", eventValues.Select(v => v == null ? "null" : v.ToString())));
    }

    public void NotifyCompletedLandingsDimension(int completedLandings)
    {
        Debug.Log("Analytics: CompletedLandings " + completedLandings);
    }
}
