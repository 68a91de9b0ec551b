using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the gameplay scene for a mission and starts its in-game phase; it also keeps which ad
/// zones the next loading shows and whether ads are off for it.
/// </summary>
public class GameplayLoader : MonoBehaviour
{
    public const string GameplaySceneName = "Gameplay";

    static GameplayLoader mainLoader;

    public static GameplayLoader MainLoader
    {
        get
        {
            if (mainLoader == null)
            {
                mainLoader = SingletonUtilities.GetInstance<GameplayLoader>("Prefabs/", "GameplayLoader");
            }
            return mainLoader;
        }
    }

    public bool AdsDisabled { get; set; }

    public AdGameZoneSet AdGameZoneSet { get; set; }

    public AdZoneSet AdZoneSet { get; set; }

    /// <summary>The mission being loaded or flown.</summary>
    public MissionConfigs Mission { get; private set; }

    public void LoadMission(MissionConfigs mission)
    {
        Mission = mission;
        SceneManager.LoadScene(GameplaySceneName);
    }

    public void EnableInGamePhase()
    {
    }

    public void LoadAds()
    {
    }
}
