using UnityEngine;

/// <summary>
/// What one mission's flights share across reloads of the gameplay scene: retries, the flight
/// time, the cause of failure and the landing result.
/// </summary>
public class GameplayStatusController : MonoBehaviour
{
    static GameplayStatusController mainController;

    public static GameplayStatusController MainController
    {
        get
        {
            if (mainController == null)
            {
                mainController = SingletonUtilities.GetInstance<GameplayStatusController>("Prefabs/", "GameplayStatusController");
            }
            return mainController;
        }
    }

    public int RetryCount { get; set; }

    public float FlightTime { get; set; }

    public MissionFailedCauseSet FailedCause { get; set; }

    public GameplaySharedConfigs SharingData { get; set; }

    public void ResetStatus()
    {
        RetryCount = 0;
        FlightTime = 0f;
        FailedCause = MissionFailedCauseSet.None;
        SharingData = null;
    }
}
