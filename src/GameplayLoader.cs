using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the gameplay scene for a mission and starts its in-game phase; it also keeps which ad
/// zones the next loading shows and whether ads are off for it. Once the scene is loaded it
/// places the mission's airstrip, glidepath and airplane, gives them to the GameplayController
/// and tells the briefing that the mission is ready.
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

    GameplayController gameplayController;
    BriefingController briefingController;
    Coroutine placing;

    /// <summary>
    /// A loaded ad of the zones shows while the mission loads, unless ads are off for this
    /// loading; they are on again for the next.
    /// </summary>
    public void LoadMission(MissionConfigs mission)
    {
        // Another mission than the one flown starts its status afresh; a retry keeps it.
        if (mission != Mission)
        {
            GameplayStatusController.MainController.ResetStatus();
        }
        Mission = mission;
        if (!AdsDisabled && AdvertisementController.MainController.IsAdLoaded(AdGameZoneSet, AdZoneSet))
        {
            AdvertisementController.MainController.ShowAd(AdGameZoneSet, AdZoneSet);
        }
        AdsDisabled = false;

        gameplayController = null;
        briefingController = null;
        if (placing != null)
        {
            StopCoroutine(placing);
        }
        placing = StartCoroutine(PlaceMissionWhenLoaded());
        SceneManager.LoadScene(GameplaySceneName);
    }

    /// <summary>Whether a mission's scene is loading and not yet placed.</summary>
    public bool IsLoading
    {
        get { return placing != null; }
    }

    // The scene is there from the frame after the load.
    IEnumerator PlaceMissionWhenLoaded()
    {
        yield return null;
        placing = null;
        GameplayController controller = FindObjectOfType<GameplayController>();
        if (controller == null)
        {
            yield break;
        }

        AirstripController airstrip = FindObjectOfType<AirstripController>();
        airstrip.TerrainType = (TerrainTypeSet)Enum.Parse(typeof(TerrainTypeSet), Mission.Runway);

        GlidepathController glidepath = FindObjectOfType<GlidepathController>();
        glidepath.transform.position = airstrip.transform.position;
        glidepath.transform.rotation = airstrip.transform.rotation;

        // The airplane starts at the glidepath's first point, heading for its second.
        AirplaneController airplane = FindObjectOfType<AirplaneController>();
        ChildComponentList<Transform> pathPoints = glidepath.PathPoints;
        airplane.transform.position = pathPoints[0].position;
        airplane.transform.rotation = Quaternion.LookRotation(pathPoints[1].position - pathPoints[0].position);
        airplane.SetupAirplane(Mission);
        airplane.GlidepathNavigator.ResetPath();

        controller.AirstripController = airstrip;
        controller.GlidepathController = glidepath;
        controller.AirplaneController = airplane;
        controller.InGameUIController.SwitchCameraUI(airplane, controller.InGameUIController.CurrentInGameView, airstrip);
        controller.BriefingUIController.SetupLoadingUI();

        gameplayController = controller;
        briefingController = FindObjectOfType<BriefingController>();
        briefingController.MissionLoaded();
    }

    /// <summary>The briefing gives way to the flight.</summary>
    public void EnableInGamePhase()
    {
        if (gameplayController == null)
        {
            return;
        }

        briefingController.gameObject.SetActive(false);
        gameplayController.StartGameplayBehaviour();
    }

    /// <summary>Asks for an ad of the zones, for the next loading; only when the game shows ads.</summary>
    public void LoadAds()
    {
        if (RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds())
        {
            AdvertisementController.MainController.LoadAd(AdGameZoneSet, AdZoneSet);
        }
    }
}
