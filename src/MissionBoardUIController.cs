using System;
using UnityEngine;

/// <summary>
/// The mission board: its monitor, skyline, flag and status bar, the hint balloons over it, the
/// balloons of passengers' talk, and the play buttons of its slots, which send the slot's index.
/// </summary>
public class MissionBoardUIController : MonoBehaviour
{
    [SerializeField]
    private UISprite missionBoard;
    [SerializeField]
    private UISprite back;
    [SerializeField]
    private UISprite missionMonitorBackground;
    [SerializeField]
    private UISprite scenarioSkyline;
    [SerializeField]
    private UISprite missionBoardFlag;
    [SerializeField]
    private UILabel scenarioPackName;
    [SerializeField]
    private UILabel statusBarLandings;
    [SerializeField]
    private UILabel statusBarStars;
    [SerializeField]
    private GenericTutorialHintController tutorialMissions;
    [SerializeField]
    private GenericTutorialHintController tutorialRank;
    [SerializeField]
    private GenericTutorialHintController tutorialLicense;
    [SerializeField]
    private BalloonSpawner balloonSpawner;
    [SerializeField]
    private MainMenuUIController mainMenuUIController;
    [SerializeField]
    private int landingsToExtraMission;

    private MissionPackSet statusBarMissionPackSet;

    public event Action<MissionBoardUIController, int> MissionDidSelect;

    #region Getters

    /// <summary>The grid on the board: a clone of the pack's grid, set when the board opens.</summary>
    public MissionGridUIController MissionGridUIController { get; set; }

    /// <summary>Balloons spawned since the last reset.</summary>
    public int SpawnedBalloons { get; private set; }

    public UISprite MissionBoard { get { return missionBoard; } }
    public UISprite Back { get { return back; } }
    public UISprite MissionMonitorBackground { get { return missionMonitorBackground; } }
    public UISprite ScenarioSkyline { get { return scenarioSkyline; } }
    public UISprite MissionBoardFlag { get { return missionBoardFlag; } }
    public UILabel ScenarioPackName { get { return scenarioPackName; } }
    public GenericTutorialHintController TutorialMissions { get { return tutorialMissions; } }
    public GenericTutorialHintController TutorialRank { get { return tutorialRank; } }
    public GenericTutorialHintController TutorialLicense { get { return tutorialLicense; } }

    #endregion

    public void OnEnable()
    {
        balloonSpawner.BalloonDespawned += OnBalloonDespawned;
    }

    public void OnDisable()
    {
        balloonSpawner.BalloonDespawned -= OnBalloonDespawned;
    }

    public void ResetMissionBoardUI()
    {
        scenarioPackName.text = string.Empty;
        statusBarLandings.text = string.Empty;
        statusBarStars.text = string.Empty;
    }

    /// <summary>The status bar shows the pack's stars and the landings left before its recharge.</summary>
    public void SetupStatusBar(MissionPackSet missionPackSet)
    {
        statusBarMissionPackSet = missionPackSet;
        MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(missionPackSet);
        statusBarStars.text = statistics == null ? "0" : statistics.TotalStars.ToString();
        UpdateActiveMissions();
    }

    public void UpdateActiveMissions()
    {
        MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(statusBarMissionPackSet);
        statusBarLandings.text = statistics == null ? "0" : statistics.LandingsUnlocked + "/" + statistics.MaxLandingsUnlocked;
    }

    /// <summary>Whether the board's pack is playable and has a landing left.</summary>
    public bool CanPlayMission()
    {
        MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(MissionBuildingController.MainController.MissionPackSet);
        return statistics != null && statistics.IsPlayable && statistics.LandingsUnlocked > 0;
    }

    public bool CanPlayExtraMission()
    {
        return mainMenuUIController.ElapsedLandingsToExtraMission >= landingsToExtraMission;
    }

    public void SpawnBalloon(BalloonCategorySet balloonCategory)
    {
        int spawned = balloonSpawner.SpawnedBalloons.Count;
        balloonSpawner.SpawnBalloon(balloonCategory);
        if (balloonSpawner.SpawnedBalloons.Count > spawned)
        {
            SpawnedBalloons++;
        }
    }

    public void ResetBalloons()
    {
        balloonSpawner.ResetBalloons();
        SpawnedBalloons = 0;
    }

    /// <summary>A slot's play button, sent by its UIAction with the button's object.</summary>
    public void OnPlayMissionClicked(GameObject button)
    {
        EventUtilities.NotifyAction(MissionDidSelect, this, button.GetComponent<MissionUIIndex>().Index);
    }

    /// <summary>Once the last balloon has passed, the strip starts again from its beginning.</summary>
    private void OnBalloonDespawned(BalloonSpawner spawner)
    {
        if (spawner.SpawnedBalloons.Count == 0)
        {
            spawner.ResetBalloons();
        }
    }
}
