/*
 * Runs one gameplay session in a Unity scene. It holds inspector-wired UI, input, camera, scoring
 * and audio references, plus airplane, airstrip and glidepath controllers that are assigned from
 * outside. StartGameplayBehaviour configures child components and the airplane, subscribes to
 * camera and score events, starts ambient audio and raises GameplayDidBegin. StopGameplayBehaviour
 * undoes that setup and raises GameplayDidEnd. StartGameOverBehaviour freezes the airplane, stores
 * a score snapshot on the status singleton and raises EndGamePhaseDidBegin. The remaining methods
 * group audio control and send analytics events chosen by mission type.
 */
using UnityEngine;
using UnityEngine.UI;
using GameConstants;

public class GameplayController : MonoBehaviour
{
    /// <summary>
    /// Raised at the end of StartGameplayBehaviour, after GameStarted has become true, so listeners
    /// see the started state.
    /// </summary>
    public event System.Action<GameplayController> GameplayDidBegin;
	/// <summary>
	/// Raised from StopGameplayBehaviour after the airplane is reset and child components are
	/// stopped.
	/// </summary>
	public event System.Action<GameplayController> GameplayDidEnd;
	/// <summary>
	/// The arguments are the controller, whether the mission was completed, the replay flag and the
	/// shared score snapshot. StartGameOverBehaviour currently passes replay as false.
	/// </summary>
	public event System.Action<GameplayController, bool, bool, GameplaySharedConfigs> EndGamePhaseDidBegin;

    #region Config Variables

    /// <summary>
    /// Cached on first access of GameplayComponents. Controller is assigned to each child only
    /// while this list is first built.
    /// </summary>
    private ChildComponentList<GameplayComponent> gameplayComponents;
    private ChildComponentList<GameplayComponent> GameplayComponents
    {
        get
        {
            if (this.gameplayComponents == null)
            {
                this.gameplayComponents = new ChildComponentList<GameplayComponent>(this.gameObject, false);

                foreach (GameplayComponent gameplayComponent in this.gameplayComponents)
                {
                    gameplayComponent.Controller = this;
                }
            }
            return this.gameplayComponents;
        }
    }

    /// <summary>
    /// The airplane, airstrip and glidepath fields are not serialized, so they must be set through
    /// these setters before StartGameplayBehaviour, which dereferences all three.
    /// </summary>
    private AirplaneController airplaneController;
    public AirplaneController AirplaneController
    {
        get { return this.airplaneController; }
        set { this.airplaneController = value; }
    }

    private AirstripController airstripController;
    public AirstripController AirstripController
    {
        get { return this.airstripController; }
        set { this.airstripController = value; }
    }

    private GlidepathController glidepathController;
    public GlidepathController GlidepathController
    {
        get { return this.glidepathController; }
        set { this.glidepathController = value; }
    }

    [SerializeField] private InGameUICoordinator inGameUICoordinator;
    public InGameUICoordinator InGameUICoordinator
    {
        get { return this.inGameUICoordinator; }
        set { this.inGameUICoordinator = value; }
    }

    [SerializeField] private WeatherController weatherController;
    public WeatherController WeatherController
    {
        get { return this.weatherController; }
    }

    [SerializeField] private BriefingUIController briefingUIController;
    public BriefingUIController BriefingUIController
    {
        get { return this.briefingUIController; }
    }

    [SerializeField] private InGameCameraController inGameCameraController;
    public InGameCameraController InGameCameraController
    {
        get { return this.inGameCameraController; }
    }

    [SerializeField] private InGameUIController inGameUIController;
    public InGameUIController InGameUIController
    {
        get { return this.inGameUIController; }
    }

    [SerializeField] private EndGameUIController endGameUIController;
    public EndGameUIController EndGameUIController
    {
        get { return this.endGameUIController; }
    }

    [SerializeField] private InputController inputController;
    public InputController InputController
    {
        get { return this.inputController; }
    }

    [SerializeField] private InputCoordinator inputCoordinator;
    public InputCoordinator InputCoordinator
    {
        get { return this.inputCoordinator; }
    }

    [SerializeField] private InputCalibrationUIController inputCalibrationController;
    public InputCalibrationUIController InputCalibrationController
    {
        get { return this.inputCalibrationController; }
    }

    [SerializeField] private GameOverCoordinator gameOverCoordinator;
    public GameOverCoordinator GameOverCoordinator
    {
        get { return this.gameOverCoordinator; }
    }

    [SerializeField] private ScoreCoordinator scoreCoordinator;
    public ScoreCoordinator ScoreCoordinator
    {
        get { return this.scoreCoordinator; }
    }

    [SerializeField] private LandingCoordinator landingCoordinator;
    public LandingCoordinator LandingCoordinator
    {
        get { return this.landingCoordinator; }
    }

	[SerializeField] private DebugUIController debugUIController;
	public DebugUIController DebugUIController
    {
		get { return this.debugUIController; }
    }

    [SerializeField] private UITransformationController uiTransformationController;
    public UITransformationController UITransformationController
    {
        get { return this.uiTransformationController; }
    }

    [SerializeField] private IngameTutorialController ingameTutorialController;
    public IngameTutorialController IngameTutorialController
    {
        get { return this.ingameTutorialController; }
    }

    [SerializeField] private RecorderCoordinator recorderCoordinator;
    public RecorderCoordinator RecorderCoordinator
    {
        get { return this.recorderCoordinator; }
    }

	/// <summary>
	/// The in-game sources are paused, resumed and stopped as a group by the Sounds methods. The
	/// end-game and pause-ambient sources are only stopped.
	/// </summary>
	[SerializeField] private AudioSource uiAudioSource;
	public AudioSource UIAudioSource
    {
		get { return this.uiAudioSource; }
    }

	[SerializeField] private AudioSource inGameAmbientAudioSource;
	public AudioSource InGameAmbientAudioSource
    {
		get { return this.inGameAmbientAudioSource; }
    }

	[SerializeField] private AudioSource inGameMessageAudioSource;
	public AudioSource InGameMessageAudioSource
    {
		get { return this.inGameMessageAudioSource; }
    }

	[SerializeField] private AudioSource inGameLandingAudioSource;
	public AudioSource InGameLandingAudioSource
    {
		get { return this.inGameLandingAudioSource; }
    }

	[SerializeField] private AudioSource inGameLandingLoopAudioSource;
	public AudioSource InGameLandingLoopAudioSource
    {
		get { return this.inGameLandingLoopAudioSource; }
    }

	[SerializeField] private AudioSource inGameFailureAudioSource;
	public AudioSource InGameFailureAudioSource
    {
		get { return this.inGameFailureAudioSource; }
    }

    [SerializeField] private AudioSource pauseAmbientAudioSource;
    public AudioSource PauseAmbientAudioSource
    {
        get { return this.pauseAmbientAudioSource; }
    }

    [SerializeField] private AudioSource endGameFXAudioSource;
    public AudioSource EndGameFXAudioSource
    {
        get { return this.endGameFXAudioSource; }
    }

    [SerializeField] private AudioSource endGameAmbientAudioSource;
    public AudioSource EndGameAmbientAudioSource
    {
        get { return this.endGameAmbientAudioSource; }
    }

    /// <summary>
    /// Backing field for Pause. OnEnable writes this field directly, so resetting it there does not
    /// change Time.timeScale or autorotation.
    /// </summary>
    private bool pause = false;
    public bool Pause
    {
        get
        {
            return this.pause;
        }
        // Setting the property also changes global time and screen rotation. While paused, both
        // landscape rotations stay enabled. Unpausing locks the screen to its current landscape
        // side.
        set
        {
            this.pause = value;
            // A near-zero scale is used instead of 0. For example, a frame with a real delta of
            // 0.016 s advances game time by about 0.00000016 s.
            Time.timeScale = (this.pause == true) ? 0.00001f : 1;

            EnableScreenAutorotation();
            if (!this.pause)
                DisableScreenAutorotation();
        }
    }

    /// <summary>
    /// True only between StartGameplayBehaviour and StopGameplayBehaviour, or until OnEnable resets
    /// it.
    /// </summary>
    private bool gameStarted = false;
    public bool GameStarted
    {
    	get { return this.gameStarted; }
    }

    /// <summary>
    /// Set true only by StartGameOverBehaviour. Start, Stop and OnEnable clear it.
    /// </summary>
    private bool isEndGamePhase = false;
    public bool IsEndGamePhase
    {
    	get { return this.isEndGamePhase; }
    }

    [SerializeField] private Projector shadowProjector;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Resets all three flags on every enable, so a reused object never starts in a started, paused
    /// or end-game state.
    /// </summary>
    public void OnEnable()
    {
    	this.gameStarted = false;
        this.pause = false;
        this.isEndGamePhase = false;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Each call must be paired with StopGameplayBehaviour. Stop removes the CameraSwitched handler
    /// added here, and repeated starts would otherwise add it more than once.
    /// </summary>
    public void StartGameplayBehaviour()
    {
        //GAMEPLAY CONTROLLER CONFIGS
        this.Pause = false;
        // Reads the stored neutral pitch calibration and falls back to the constant when no value
        // has been saved.
        float neutralPitch = PlayerPrefsUtilities.GetFloat(
                                "NeutralPitchAngle",
                                MainConstants.NeutralPitchAngleValue
                            );

        this.briefingUIController.SetupInGameUI();

        // COMPONENTS CONFIGS
        this.StartComponents();

        // The airplane receives the airstrip's terrain type, then the airstrip receives the
        // airplane's internal camera parent, so the two controllers exchange data in this order.
        this.airplaneController.StartAirplaneBehaviour(neutralPitch, this.airstripController.TerrainType);
        this.airstripController.StartGameBehaviour(this.airplaneController.CameraParentInternal);
        this.airplaneController.Airstrip = this.airstripController;

        this.airplaneController.Glidepath = this.glidepathController;
        this.airplaneController.AirplaneShadow = this.shadowProjector;
        // Seeds the airplane with the current camera mode. CameraWasSwitched keeps it in sync
        // afterwards.
        this.airplaneController.IsInternalCamera = this.InGameCameraController.IsInternalCamera;
        this.InGameCameraController.CameraSwitched += this.CameraWasSwitched;

        // IN GAME UI CONTROLLER CONFIGS
        this.inGameUIController.PlayFadingTweener();

        this.gameStarted = true;
        this.isEndGamePhase = false;
        EventUtilities.NotifyAction<GameplayController>(this.GameplayDidBegin, this);

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionAmbientLoop, this.inGameAmbientAudioSource, true);
        AudioController.MainController.SetAudioSourceVolume(this.inGameAmbientAudioSource, 0.22f);
        // Starts the looping ambient track at an offset taken from Random.value (0 to 1), so it
        // does not always begin at the same point.
        AudioController.MainController.SetAudioSourceTime(this.inGameAmbientAudioSource, Random.value);

        // One-shot subscription: ScoreWasCalculated removes itself when it runs.
        this.ScoreCoordinator.ScoreCalculated += this.ScoreWasCalculated;

    	// Locks rotation to the landscape side the device is in when play begins.
    	this.DisableScreenAutorotation();
    }

    /// <summary>
    /// Ignores notifications with a null sender. Otherwise it copies the new camera mode onto the
    /// airplane.
    /// </summary>
    private void CameraWasSwitched(InGameCameraController controller, bool isInternalCamera)
    {
        if (controller == null)
        {
            return;
        }

        this.airplaneController.IsInternalCamera = isInternalCamera;
    }

    /// <summary>
    /// Unsubscribes first, so landing is handled once per session. Ground alignment is skipped when
    /// pitch or roll was too high, but the landing behaviour is applied in both cases.
    /// </summary>
    private void ScoreWasCalculated(ScoreCoordinator scoreCoordinator, bool pitchOrRollTooHigh)
    {
        this.ScoreCoordinator.ScoreCalculated -= this.ScoreWasCalculated;

        if (!pitchOrRollTooHigh)
        {
            this.AirplaneController.GroundAlign();
        }

        this.AirplaneController.ApplyLandingBehaviour();
    }

    /// <summary>
    /// Acts only when the current orientation is LandscapeLeft or LandscapeRight. For example, in
    /// LandscapeLeft only the right-side rotation is turned off. In any other orientation nothing
    /// changes.
    /// </summary>
    private void DisableScreenAutorotation()
    {
        DebugLog.Log(gameObject.name + ".DisableScreenAutorotation()");

    	if (Screen.orientation == ScreenOrientation.LandscapeLeft)
    	{
	    	Screen.autorotateToLandscapeRight = false;
    	}
    	if (Screen.orientation == ScreenOrientation.LandscapeRight)
    	{
    		Screen.autorotateToLandscapeLeft = false;
    	}
    }

    /// <summary>
    /// Does not change Pause or stop audio. RestartGame stops audio separately after calling this.
    /// </summary>
    public void StopGameplayBehaviour()
    {
    	this.gameStarted = false;
        this.isEndGamePhase = false;

        this.InGameCameraController.CameraSwitched -= this.CameraWasSwitched;

        // The airstrip is stopped and the airplane reset before child components get
        // OnGameplayEnded.
        this.airstripController.StopGameBehaviour();

		this.airplaneController.ResetAirplane();
        this.StopComponents();

        EventUtilities.NotifyAction<GameplayController>(this.GameplayDidEnd, this);

        this.EnableScreenAutorotation();
    }

    /// <summary>
    /// Re-allows both landscape sides. It is called on stop, on entering the end-game phase and
    /// each time Pause is set.
    /// </summary>
    private void EnableScreenAutorotation()
    {
        DebugLog.Log(gameObject.name + ".EnableScreenAutorotation()");

		Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
    }

    /// <summary>
    /// Unpauses first so the end-game sequence runs at normal time scale.
    /// </summary>
    public void StartGameOverBehaviour(bool completed)
    {
        this.Pause = false;

        this.airplaneController.Started = false;
        // Turning gravity off and making the body kinematic takes the airplane out of physics
        // simulation, so it stays where it ended.
        this.airplaneController.AircraftBody.useGravity = false;
        this.airplaneController.AircraftBody.isKinematic = true;
        this.airplaneController.StopAudioSources();

        // With replay false, GetGameplaySharedConfigs builds a new snapshot from the current score
        // instead of reading a stored one.
        bool replay = false;
        bool record = true;
        GameplaySharedConfigs sharingData = this.GetGameplaySharedConfigs(replay, record, completed);

        // Stores the snapshot on the status singleton, where the replay branch of
        // GetGameplaySharedConfigs reads it.
        GameplayStatusController.MainController.SharingData = sharingData;

        // The failure cause flows toward the status singleton when recording and toward the
        // end-game UI when replaying. Here replay is false, so the UI's value is stored.
        if (replay)
        {
            this.EndGameUIController.FailedCause = GameplayStatusController.MainController.FailedCause;
        }
        else
        {
            GameplayStatusController.MainController.FailedCause = this.EndGameUIController.FailedCause;
        }

        // Set before the event fires, so listeners see IsEndGamePhase as true.
        this.isEndGamePhase = true;
        this.EnableScreenAutorotation();

        EventUtilities.NotifyAction<GameplayController, bool, bool, GameplaySharedConfigs>(
                    this.EndGamePhaseDidBegin,
                    this, completed,
                    replay, sharingData
                );
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Accessing GameplayComponents here builds the list and assigns Controller on first use.
    /// </summary>
    private void StartComponents()
    {
        foreach (GameplayComponent gameplayComponent in this.GameplayComponents)
        {
            gameplayComponent.OnGameplayStarted();
        }
    }

    private void StopComponents()
    {
        foreach (GameplayComponent gameplayComponent in this.GameplayComponents)
        {
            gameplayComponent.OnGameplayEnded();
        }
    }

    /// <summary>
    /// In replay mode it loads the stored snapshot into the score coordinator and returns that same
    /// object. Completion and stars are not pushed back. Otherwise it returns a new snapshot copied
    /// from the score coordinator.
    /// </summary>
    private GameplaySharedConfigs GetGameplaySharedConfigs(bool isReplay, bool isRecording, bool missionCompleted)
    {
        GameplaySharedConfigs sharingData = null;

        //READING OR RECORDING
        if (isReplay)
        {
            sharingData = GameplayStatusController.MainController.SharingData;

            this.scoreCoordinator.SpeedErrorPoints = sharingData.speedErrorPoints;
            this.scoreCoordinator.RollErrorPoints = sharingData.rollErrorPoints;
            this.scoreCoordinator.PitchErrorPoints = sharingData.pitchErrorPoints;
            this.scoreCoordinator.ScorePoints = sharingData.earnedPoints;

            this.scoreCoordinator.PitchAngleImpact = sharingData.pitchAngle;
            this.scoreCoordinator.RollAngleImpact = sharingData.rollAngle;
            this.scoreCoordinator.SpeedValueImpact = sharingData.speedValue;

            this.scoreCoordinator.PitchDelta = sharingData.pitchDelta;
            this.scoreCoordinator.RollDelta = sharingData.rollDelta;
            this.scoreCoordinator.SpeedDelta = sharingData.speedDelta;

            return sharingData;
        }

        sharingData = new GameplaySharedConfigs();

        sharingData.missionCompleted = missionCompleted;

        sharingData.speedErrorPoints = this.scoreCoordinator.SpeedErrorPoints;
        sharingData.rollErrorPoints = this.scoreCoordinator.RollErrorPoints;
        sharingData.pitchErrorPoints = this.scoreCoordinator.PitchErrorPoints;
        sharingData.earnedPoints = this.scoreCoordinator.ScorePoints;
        sharingData.stars = this.scoreCoordinator.Stars;

        sharingData.pitchAngle = this.scoreCoordinator.PitchAngleImpact;
        sharingData.rollAngle = this.scoreCoordinator.RollAngleImpact;
        sharingData.speedValue = this.scoreCoordinator.SpeedValueImpact;

        sharingData.pitchDelta = this.scoreCoordinator.PitchDelta;
        sharingData.rollDelta = this.scoreCoordinator.RollDelta;
        sharingData.speedDelta = this.scoreCoordinator.SpeedDelta;

        return sharingData;
    }

    #endregion

    #region SceneManagement

    /// <summary>
    /// Fully tears down the session and reloads the currently selected mission.
    /// </summary>
    public void RestartGame()
    {
        this.Pause = false;

      	this.StopGameplayBehaviour();

        // ResetStatus would clear the retry count, so it is saved first and written back plus one.
        // For example, RetryCount 2 becomes 3 after the restart.
        int retryCount = GameplayStatusController.MainController.RetryCount;
    	GameplayStatusController.MainController.ResetStatus();
    	GameplayStatusController.MainController.RetryCount = retryCount + 1;

    	AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

    	// StopGameplayBehaviour leaves audio running, so both groups are stopped here before the
    	// mission reloads.
    	this.StopAllInGameSamples();
        this.StopAllEndGameSamples();

        GameplayLoader.MainLoader.LoadMission(MissionBuildingController.MainController.MissionSelected);
    }

    #endregion

    #region Sounds

    /// <summary>
    /// Covers the scene, weather and airplane sources. Pause-ambient and end-game sources are left
    /// untouched so they keep playing during a pause.
    /// </summary>
    public void PauseAllInGameSamples()
    {
        AudioController.MainController.PauseAudioSource(this.inGameAmbientAudioSource);

        AudioController.MainController.PauseAudioSource(this.inGameMessageAudioSource);

        AudioController.MainController.PauseAudioSource(this.inGameLandingAudioSource);
        AudioController.MainController.PauseAudioSource(this.inGameLandingLoopAudioSource);

        AudioController.MainController.PauseAudioSource(this.inGameFailureAudioSource);

        AudioController.MainController.PauseAudioSource(this.weatherController.WindAudioSource);

        AudioController.MainController.PauseAudioSource(this.airplaneController.EngineAudioSource);
        AudioController.MainController.PauseAudioSource(this.airplaneController.EngineFailureAudioSource);
        AudioController.MainController.PauseAudioSource(this.airplaneController.GenericAudioSource);
        AudioController.MainController.PauseAudioSource(this.airplaneController.AntiAirAudioSource);
    }

    /// <summary>
    /// Mirrors PauseAllInGameSamples source for source.
    /// </summary>
    public void ResumeAllInGameSamples()
    {
        AudioController.MainController.ResumeAudioSource(this.inGameAmbientAudioSource);

        AudioController.MainController.ResumeAudioSource(this.inGameMessageAudioSource);

        AudioController.MainController.ResumeAudioSource(this.inGameLandingAudioSource);
        AudioController.MainController.ResumeAudioSource(this.inGameLandingLoopAudioSource);

        AudioController.MainController.ResumeAudioSource(this.inGameFailureAudioSource);

        AudioController.MainController.ResumeAudioSource(this.weatherController.WindAudioSource);

        AudioController.MainController.ResumeAudioSource(this.airplaneController.EngineAudioSource);
        AudioController.MainController.ResumeAudioSource(this.airplaneController.EngineFailureAudioSource);
        AudioController.MainController.ResumeAudioSource(this.airplaneController.GenericAudioSource);
        AudioController.MainController.ResumeAudioSource(this.airplaneController.AntiAirAudioSource);
    }

    /// <summary>
    /// Same set as the pause group, plus the pause-ambient source, so a stop from the pause menu
    /// also silences it.
    /// </summary>
    public void StopAllInGameSamples()
    {
        AudioController.MainController.StopAudioSource(this.inGameAmbientAudioSource);

        AudioController.MainController.StopAudioSource(this.inGameMessageAudioSource);

        AudioController.MainController.StopAudioSource(this.inGameLandingAudioSource);
        AudioController.MainController.StopAudioSource(this.inGameLandingLoopAudioSource);

        AudioController.MainController.StopAudioSource(this.inGameFailureAudioSource);

        AudioController.MainController.StopAudioSource(this.pauseAmbientAudioSource);

        AudioController.MainController.StopAudioSource(this.weatherController.WindAudioSource);

        AudioController.MainController.StopAudioSource(this.airplaneController.EngineAudioSource);
        AudioController.MainController.StopAudioSource(this.airplaneController.EngineFailureAudioSource);
        AudioController.MainController.StopAudioSource(this.airplaneController.GenericAudioSource);
        AudioController.MainController.StopAudioSource(this.airplaneController.AntiAirAudioSource);
    }

    /// <summary>
    /// Also stops the pause-ambient source, which both stop methods share.
    /// </summary>
    public void StopAllEndGameSamples()
    {
        AudioController.MainController.StopAudioSource(this.endGameFXAudioSource);
        AudioController.MainController.StopAudioSource(this.endGameAmbientAudioSource);

        AudioController.MainController.StopAudioSource(this.pauseAmbientAudioSource);
    }

    #endregion

    #region Analytics

    /// <summary>
    /// A mission that is a license mission with LicenseE is reported under Scenery_Tutorial without
    /// a pack. Any other mission is reported under SceneryExtra or Scenery together with its
    /// MissionPackSet. The other analytics methods use the same split.
    /// </summary>
    public void NotifyViewAnalytics(InGameViewSet viewSet)
    {
        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        bool isLicenseE = missionConfigs.IsLicenseMission &&
                            missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE);

        if (isLicenseE)
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                AnalyticsMainEventSet.Scenery_Tutorial,
                AnalyticsMinorSceneryEventSet.FlyCamera,
                viewSet
            );
        }
        else
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                missionConfigs.IsExtraMission ? AnalyticsMainEventSet.SceneryExtra : AnalyticsMainEventSet.Scenery,
                missionConfigs.MissionPackSet,
                AnalyticsMinorSceneryEventSet.FlyCamera,
                viewSet
            );
        }
    }

    /// <summary>
    /// Reports a failed result with the mission's difficulty and the failure cause.
    /// </summary>
    public void NotifyMissionFailedCauseAnalytics(MissionFailedCauseSet missionFailedCauseSet)
    {
        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        bool isLicenseE = missionConfigs.IsLicenseMission &&
                            missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE);

        if (isLicenseE)
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                AnalyticsMainEventSet.Scenery_Tutorial,
                AnalyticsMinorSceneryEventSet.ResultsFailedScore,
                missionConfigs.DifficultyLevelSet,
                missionFailedCauseSet
            );
        }
        else
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                missionConfigs.IsExtraMission ? AnalyticsMainEventSet.SceneryExtra : AnalyticsMainEventSet.Scenery,
                missionConfigs.MissionPackSet,
                AnalyticsMinorSceneryEventSet.ResultsFailedScore,
                missionConfigs.DifficultyLevelSet,
                missionFailedCauseSet
            );
        }
    }

    /// <summary>
    /// Only this analytics method checks that the mission controller exists and a mission is
    /// selected. If not, it sends nothing.
    /// </summary>
    public void NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet analyticsMinorSceneryEventSet)
    {
        MissionConfigs missionConfigs = null;
        if (!MissionBuildingController.IsMainControllerCreated ||
            ((missionConfigs = MissionBuildingController.MainController.MissionSelected) == null))
        {
            return;
        }

        bool isLicenseE = missionConfigs.IsLicenseMission &&
                            missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE);

        if (isLicenseE)
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                AnalyticsMainEventSet.Scenery_Tutorial,
                analyticsMinorSceneryEventSet
            );

            // Starts the first-time counter at 1 when a LicenseE mission reports a successful
            // continue.
            if (analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.ResultsSuccessContinue))
            {
                PlayerPrefsUtilities.SetInt("FirstTimeEventSceneryNumber", 1);
            }
        }
        else
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                missionConfigs.IsExtraMission ? AnalyticsMainEventSet.SceneryExtra : AnalyticsMainEventSet.Scenery,
                missionConfigs.MissionPackSet,
                analyticsMinorSceneryEventSet
            );

            // The counter stays at 0 until the LicenseE success sets it. After that, each continue
            // or pause-exit on other missions adds one. For example, 1 becomes 2 after a
            // ResultsFailedContinue.
            int sceneryEventNumber = PlayerPrefsUtilities.GetInt("FirstTimeEventSceneryNumber", 0);
            if (sceneryEventNumber > 0)
            {
                if (analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.ResultsSuccessContinue) ||
                    analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.ResultsFailedContinue) ||
                    analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.FlyPauseExit))
                {
                    PlayerPrefsUtilities.SetInt("FirstTimeEventSceneryNumber", (sceneryEventNumber + 1));
                }
            }
        }
    }

    /// <summary>
    /// Sends nothing when damage is zero or negative.
    /// </summary>
    public void NotifyMissionAnalyticsSuccessDamage()
    {
        int damage = this.scoreCoordinator.Damage;
        if (damage <= 0)
        {
            return;
        }

        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        bool isLicenseE = missionConfigs.IsLicenseMission &&
                            missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE);

        if (isLicenseE)
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                AnalyticsMainEventSet.Scenery_Tutorial,
                AnalyticsMinorSceneryEventSet.ResultsSuccessDamage,
                damage
            );
        }
        else
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                missionConfigs.IsExtraMission ? AnalyticsMainEventSet.SceneryExtra : AnalyticsMainEventSet.Scenery,
                missionConfigs.MissionPackSet,
                AnalyticsMinorSceneryEventSet.ResultsSuccessDamage,
                damage
            );
        }
    }

    public void NotifyMissionSuccessStarsAnalytics()
    {
        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        bool isLicenseE = missionConfigs.IsLicenseMission &&
                            missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE);

        // Star counts of 1, 2 or 3 map to their events. Any other value, including 0, is reported
        // as the zero-star event.
        AnalyticsMinorSceneryEventSet starEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessScore0Star;
        if (this.scoreCoordinator.Stars == 1)
        {
            starEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessScore1Star;
        }
        else if (this.scoreCoordinator.Stars == 2)
        {
            starEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessScore2Star;
        }
        else if (this.scoreCoordinator.Stars == 3)
        {
            starEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessScore3Star;
        }

        if (isLicenseE)
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                AnalyticsMainEventSet.Scenery_Tutorial,
                starEvent
            );
        }
        else
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                missionConfigs.IsExtraMission ? AnalyticsMainEventSet.SceneryExtra : AnalyticsMainEventSet.Scenery,
                missionConfigs.MissionPackSet,
                starEvent
            );
        }
    }

    /// <summary>
    /// Only LicenseE missions send tutorial events. For any other mission this does nothing.
    /// </summary>
    public void NotifyMissionTutorialAnalytics(AnalyticsMinorTutorialEventSet analyticsMinorTutorialEventSet)
    {
        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        bool isLicenseE = missionConfigs.IsLicenseMission &&
                            missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE);

        if (isLicenseE)
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(
                AnalyticsMainEventSet.Tutorial,
                analyticsMinorTutorialEventSet
            );
        }
    }

    #endregion
}
