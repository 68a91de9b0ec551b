/*
 * Runs the mission board of a mission pack: it opens the board, steps through optional popups,
 * fills the mission slots and then drives the slots through a chain of timed status changes.
 * Opening starts at MissionBoardOpened, which clones the pack's grid, stores the pack configs and
 * calls OpenMissionBoard, whose popup checks either show the board or defer it to a button
 * handler. Each timer step is a method scheduled with Invoke and re-armed by itself or by the next
 * step, and every chain is cancelled by name on close or when the component ends. Slot data is
 * shared through MissionBuildingController.MainController, whose Missions list and MissionSelected
 * this class reads, fills and clears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionCoordinator : LifecycleHandler
{
	#region Editor Fields

	[SerializeField]
	private MissionBoardUIController missionBoardUIController;

	[SerializeField]
	private MainMenuUIController mainMenuUIController;

	[SerializeField]
	private PlayerProfileUIController playerProfileUIController;

	/// <summary>
	/// Statuses that SetSlotToEmpty treats as finished, so a slot holding any of them is cleared to
	/// Empty one at a time.
	/// </summary>
	[SerializeField]
	private List<MissionStatusSet> postMissionStatuses;

	/// <summary>
	/// Each Min/Max pair below sets a uniform random delay in seconds for one timer step, computed
	/// as Random.value * (max - min) + min; for example min 2, max 5 and value 0.4 give 3.2
	/// seconds.
	/// </summary>
	[SerializeField]
	private float missionMaydayDelayRangeMin;

	[SerializeField]
	private float missionMaydayDelayRangeMax;

	[SerializeField]
	private float emptySlotDelayRangeMin;

	[SerializeField]
	private float emptySlotDelayRangeMax;

	[SerializeField]
	private float missionDepartedDelayRangeMin;

	[SerializeField]
	private float missionDepartedDelayRangeMax;

	[SerializeField]
	private float missionPlayedDelayRangeMin;

	[SerializeField]
	private float missionPlayedDelayRangeMax;

	[SerializeField]
	private float spawningMaydayMissionsDelayRangeMin;

	[SerializeField]
	private float spawningMaydayMissionsDelayRangeMax;

	[SerializeField]
	private float spawningEmptySlotsDelayRangeMin;

	[SerializeField]
	private float spawningEmptySlotsDelayRangeMax;

	[SerializeField]
	private float spawnBalloonDelayRangeMin;

	[SerializeField]
	private float spawnBalloonDelayRangeMax;

	[SerializeField]
	private float resetBalloonMissionStatusDelayRangeMin;

	[SerializeField]
	private float resetBalloonMissionStatusDelayRangeMax;

	/// <summary>
	/// Status given to the slot of the mission just played once SetSlotToMissionPlayed fires; None
	/// on a fresh board.
	/// </summary>
	private MissionStatusSet playedMissionStatus;

	[SerializeField]
	private GenericTutorialHintController tutorialMissionsController;

	[SerializeField]
	private GenericTutorialHintController tutorialRankController;

	[SerializeField]
	private GenericTutorialHintController tutorialLicenseController;

	[SerializeField]
	private RatingUIController ratingUIController;

	/// <summary>
	/// Result of the last non-license mission, which picks the category of spawned balloons until
	/// it is reset to None.
	/// </summary>
	private MissionStatusSet balloonLastMissionStatus;

	/// <summary>
	/// Set on the first mission selection so later selections are ignored; only OnComponentStarted
	/// clears it.
	/// </summary>
	private bool missionPlayed;

	[SerializeField]
	private LicenseCoordinator licenseCoordinator;

	[SerializeField]
	private MainMenuController mainMenuController;

	/// <summary>
	/// Localized format strings with one placeholder, filled with the localized name of the
	/// player's current class in the promotion hints.
	/// </summary>
	[SerializeField]
	private string tutorialRankKey;

	[SerializeField]
	private string tutorialLicenseKey;
	
	[SerializeField]
	private string tutorialMissionsKey;

	/// <summary>
	/// True between OpenMissionBoard and CloseMissionBoard; the close handlers return early while
	/// it is false.
	/// </summary>
	private bool opened;

	[SerializeField]
	private MissionPackConfigsController missionPackConfigsController;

	[SerializeField]
	private ReloadMissionCoordinator reloadMissionCoordinator;

	/// <summary>
	/// Set only after LoadMissionBoardStatus has filled the status bar, so Update refreshes slots
	/// only on a built board.
	/// </summary>
	private bool missionBoardSetup;

	[SerializeField]
	private PilotRankUICoordinator pilotRankUICoordinator;

	[SerializeField]
	private MissionPackCoordinator missionPackCoordinator;

	/// <summary>
	/// Configs of the pack being shown, set in PrepareMissionBoard; RefreshSlots and
	/// LoadMissionBoardStatus dereference it, so they must run after that.
	/// </summary>
	private MissionPackConfigsSet selectedMissionPackConfigs;

	[SerializeField]
	private RatingUICoordinator ratingUICoordinator;

	[SerializeField]
	private AudioSource ambientAudioSource;
	
	[SerializeField]
	private AudioSource genericAudioSource;
	
	[SerializeField]
	private ExtraMissionController extraMissionController;

	/// <summary>
	/// Grid templates, one or more per pack; the matching ones are cloned under missionsTableParent
	/// when a pack opens.
	/// </summary>
	[SerializeField]
	private List<MissionGridUIController> missionsTable;

	[SerializeField]
	private GameObject missionsTableParent;

	[SerializeField]
	private InternetUnreachableUIController internetUnreachableHint;

	/// <summary>
	/// Makes the first balloon Casual whatever the last result; no code here sets it back to false.
	/// </summary>
	private bool firstBallonAlreadySpawned;

	#endregion

	#region Getters

	/// <summary>
	/// Returns the grid clone that CreateMissionTable assigned to the board controller, so all slot
	/// access goes through the grid of the current pack.
	/// </summary>
	private MissionGridUIController MissionGridUIController
	{
		get { return missionBoardUIController.MissionGridUIController; }
	}

	public InternetUnreachableUIController InternetUnreachableHint
	{
		get { return internetUnreachableHint; }
	}

	#endregion

	#region LifecycleHandler implementation 

	/// <summary>
	/// Subscribes to the menu, board and tutorial events and clears the per-session flags and
	/// configs.
	/// </summary>
	public override void OnComponentStarted ()
	{ 
		BeginListeningToIUEvent();
		missionPlayed = false;
		missionBoardSetup = false;
		selectedMissionPackConfigs = null;
	}

	/// <summary>
	/// Refreshes active missions every frame, but only while the board is open and its status has
	/// been built.
	/// </summary>
	public void Update()
	{
		if (opened && missionBoardSetup) 
		{
			missionBoardUIController.UpdateActiveMissions();
		}	
	}

	/// <summary>
	/// Cancels every timer step by its method name; Invoke and CancelInvoke find methods by string,
	/// so renaming one of them requires updating these names too.
	/// </summary>
	public override void OnComponentEnded ()
	{
		EndListeningToIUEvent();
		CancelInvoke("SetSlotToMissionMayday");
		CancelInvoke("SetSlotToEmpty");
		CancelInvoke("SetSlotToMissionDeparted");
		CancelInvoke("SetSlotToMissionPlayed");
		CancelInvoke("StartSpawningMaydayMissions");
		CancelInvoke("StartSpawningEmptySlots");
		CancelInvoke("ResetBalloonMissionStatus");
		CancelInvoke("SpawnBalloon");
		missionBoardSetup = false;
		selectedMissionPackConfigs = null;
	}

	#endregion

	#region Private

	/// <summary>
	/// Gives every slot a difficulty and a fresh mission, storing the mission at the slot's index
	/// in the shared Missions list, so slot i and Missions[i] stay paired.
	/// </summary>
	private void LoadNewMissionPerSlot()
	{
		MissionBuildingController.MainController.Missions = null;
		List<DifficultyLevelSet> activeDifficulties = new List<DifficultyLevelSet>();
		int missionSlotsCount = MissionGridUIController.MissionSlots.Count;
		for (int i = 0; i < missionSlotsCount; i++) {
			MissionSlotUIController missionSlot = MissionGridUIController.MissionSlots[i];
			// The difficulty is drawn before it is added, so the first three slots get distinct
			// difficulties (see GetRandomDifficulty).
			DifficultyLevelSet difficulty = GetRandomDifficulty(activeDifficulties);
			missionSlot.DifficultyLevel = difficulty;
			activeDifficulties.Add(difficulty);
			MissionConfigs newMission = HandleGetRandomMissionByDifficulty(difficulty, missionSlot.SlotRunways);
			MissionBuildingController.MainController.Missions.Add(newMission);
			missionSlot.MissionIndex = i;
		}
	}

	/// <summary>
	/// Rebuilds slot state after returning from a mission: the selected mission becomes MaydayOver,
	/// which SetSlotToMissionPlayed looks for, and all others become Landed, which may then be
	/// cleared by SetSlotToEmpty.
	/// </summary>
	private void LoadPreviousSlots()
	{
		int missionsSlotCount = MissionBuildingController.MainController.Missions.Count;
		for (int i = 0; i < missionsSlotCount; i++) {
			MissionSlotUIController missionSlot = MissionGridUIController.MissionSlots[i];
			missionSlot.MissionIndex = i;
			if(!missionSlot.Mission.Equals(MissionBuildingController.MainController.MissionSelected))
			{
				missionSlot.Mission.Status = MissionStatusSet.Landed;
			}
			else
			{
				missionSlot.Mission.Status = MissionStatusSet.MaydayOver;
			}
		}
	}

	/// <summary>
	/// While fewer than three difficulties are in use, it picks uniformly among the enum values not
	/// yet used, skipping None and Length; from three on, it picks an entry of the list itself, so
	/// repeats weigh more, e.g. a list of four with one difficulty twice gives that one a 2 in 4
	/// chance.
	/// </summary>
	private DifficultyLevelSet GetRandomDifficulty(List<DifficultyLevelSet> activeDifficulties)
	{
		if(activeDifficulties.Count >= 3)
		{
			int difficultyIndex = UnityEngine.Random.Range(0, activeDifficulties.Count);
			return activeDifficulties[difficultyIndex];
		}
		List<DifficultyLevelSet> availableDifficulties = new List<DifficultyLevelSet>();
		foreach(DifficultyLevelSet difficultyLevelSet in Enum.GetValues(typeof(DifficultyLevelSet)))
		{
			if(!difficultyLevelSet.Equals(DifficultyLevelSet.None) && !difficultyLevelSet.Equals(DifficultyLevelSet.Length) && !activeDifficulties.Contains(difficultyLevelSet))
			{
				availableDifficulties.Add(difficultyLevelSet);
			}
		}
		int inactiveDifficultyIndex = UnityEngine.Random.Range(0, availableDifficulties.Count);
		return availableDifficulties[inactiveDifficultyIndex];
	}

	/// <summary>
	/// Pushes the current pack configs into every slot and redraws it; selectedMissionPackConfigs
	/// must already be set.
	/// </summary>
	private void RefreshSlots()
	{
		int missionSlotsCount = MissionGridUIController.MissionSlots.Count;
		MissionPackConfigs missionPackConfigs = selectedMissionPackConfigs.missionPackConfigs;
		for (int i = 0; i < missionSlotsCount; i++) {
			MissionSlotUIController missionSlot = MissionGridUIController.MissionSlots[i];
			missionSlot.MissionPackConfigs = missionPackConfigs;
			missionSlot.RefreshSlot();
		}
	}

	/// <summary>
	/// The StartSpawning methods below each cancel any pending call of their step before scheduling
	/// a new one, so at most one call per step is waiting.
	/// </summary>
	private void StartSpawningDepartedMissions()
	{
		float missionDepartedDelayTime = UnityEngine.Random.value * (missionDepartedDelayRangeMax - missionDepartedDelayRangeMin) + missionDepartedDelayRangeMin;
		CancelInvoke("SetSlotToMissionDeparted");
		Invoke("SetSlotToMissionDeparted", missionDepartedDelayTime);
	}

	private void StartSpawningMaydayMissions()
	{
		float maydayMissionDelayTime = UnityEngine.Random.value * (missionMaydayDelayRangeMax - missionMaydayDelayRangeMin) + missionMaydayDelayRangeMin;
		CancelInvoke("SetSlotToMissionMayday");
		Invoke("SetSlotToMissionMayday", maydayMissionDelayTime);
	}

	private void StartSpawningPlayedMission()
	{
		float missionPlayedDelayTime = UnityEngine.Random.value * (missionPlayedDelayRangeMax - missionPlayedDelayRangeMin) + missionPlayedDelayRangeMin;
		CancelInvoke("SetSlotToMissionPlayed");
		Invoke("SetSlotToMissionPlayed", missionPlayedDelayTime);
	}
	
	private void StartSpawningEmptySlots()
	{
		float emptySlotDelayTime = UnityEngine.Random.value * (emptySlotDelayRangeMax - emptySlotDelayRangeMin) + emptySlotDelayRangeMin;
		CancelInvoke("SetSlotToEmpty");
		Invoke("SetSlotToEmpty", emptySlotDelayTime);
	}

	private void StartSpawningBalloons()
	{
		float spawnBalloonDelayTime = UnityEngine.Random.value * (spawnBalloonDelayRangeMax - spawnBalloonDelayRangeMin) + spawnBalloonDelayRangeMin;
		CancelInvoke("SpawnBalloon");
		Invoke("SpawnBalloon", spawnBalloonDelayTime);
	}

	private void StartResetBalloonMissionStatus()
	{
		float balloonDelayTime = UnityEngine.Random.value * (resetBalloonMissionStatusDelayRangeMax - resetBalloonMissionStatusDelayRangeMin) + resetBalloonMissionStatusDelayRangeMin;
		CancelInvoke("ResetBalloonMissionStatus");
		Invoke("ResetBalloonMissionStatus", balloonDelayTime);
	}

	/// <summary>
	/// Asks the mission builder for a mission that fits the player's experience, difficulty and
	/// runways; about 70 percent start OnTime (Random.value of 0.3 or more) and the rest start as
	/// Mayday.
	/// </summary>
	private MissionConfigs GetRandomMissionByDifficulty(DifficultyLevelSet difficulty, List<string> slotRunways)
	{
		int playerExperience = PlayerStatisticsController.MainController.GetPlayerExperience(0);
		MissionConfigs newMission = MissionBuildingController.MainController.ConfigureMissionByRating (selectedMissionPackConfigs, playerExperience, difficulty, slotRunways);
		if(newMission == null)
		{
			return null;
		}
		bool startsOnTime = UnityEngine.Random.value >= 0.3f;
		newMission.Status = startsOnTime ? MissionStatusSet.OnTime : MissionStatusSet.Mayday;
		return newMission;
	}

	/// <summary>
	/// If no mission fits the slot's runways, it retries with no runway filter; the result can
	/// still be null if that also fails.
	/// </summary>
	private MissionConfigs HandleGetRandomMissionByDifficulty(DifficultyLevelSet difficulty, List<string> slotRunways)
	{
		MissionConfigs newMission = GetRandomMissionByDifficulty(difficulty, slotRunways);
		if(newMission == null)
		{
			newMission = GetRandomMissionByDifficulty(difficulty, null);
		}
		return newMission;
	}

	/// <summary>
	/// Marks the first MaydayOver slot with the played mission's status, starts balloons and
	/// schedules the empty-slot chain; if no slot is MaydayOver, nothing is scheduled from here.
	/// </summary>
	private void SetSlotToMissionPlayed()
	{
		foreach (MissionSlotUIController missionSlot in MissionGridUIController.MissionSlots) 
		{
			if(missionSlot.Mission.Status.Equals(MissionStatusSet.MaydayOver))
			{
				missionSlot.Mission.Status = playedMissionStatus;
				missionSlot.RefreshSlot();
				StartSpawningBalloons();
				
				float emptySlotDelayTime = UnityEngine.Random.value * (spawningEmptySlotsDelayRangeMax - spawningEmptySlotsDelayRangeMin) + spawningEmptySlotsDelayRangeMin;
				CancelInvoke("StartSpawningEmptySlots");
				Invoke("StartSpawningEmptySlots", emptySlotDelayTime);
				return;
			}
		}
	}

	/// <summary>
	/// Clears one finished slot per call and re-arms itself; once none are left it moves on to the
	/// departed-mission chain.
	/// </summary>
	private void SetSlotToEmpty()
	{
		int missionSlotsCount = MissionGridUIController.MissionSlots.Count;
		for (int i = 0; i < missionSlotsCount; i++) {
			MissionSlotUIController missionSlot = MissionGridUIController.MissionSlots[i];
			if(postMissionStatuses.Contains(missionSlot.Mission.Status))
			{
				missionSlot.Mission.Status = MissionStatusSet.Empty;
				missionSlot.RefreshSlot();
				StartSpawningEmptySlots();
				return;
			}
		}
		StartSpawningDepartedMissions();
	}

	/// <summary>
	/// Fills one Empty slot per call with a new mission of that slot's difficulty, with no runway
	/// filter, and re-arms itself; with no Empty slot left it schedules the mayday chain after a
	/// delay.
	/// </summary>
	private void SetSlotToMissionDeparted()
	{
		// When no mission can be played, the reload popup opens, the board closes and the chain
		// stops here.
		if(TimeToRecharge())
		{
			AudioController.MainController.StopAudioSource(ambientAudioSource);
			return;
		}
		foreach (MissionSlotUIController missionSlot in MissionGridUIController.MissionSlots) 
		{
			if(missionSlot.Mission.Status.Equals(MissionStatusSet.Empty))
			{
				MissionBuildingController.MainController.Missions[missionSlot.MissionIndex] = HandleGetRandomMissionByDifficulty(missionSlot.DifficultyLevel, null);
				missionSlot.RefreshSlot();
				StartSpawningDepartedMissions();
				return;
			}
		}
		
		float maydayMissionDelayTime = UnityEngine.Random.value * (spawningMaydayMissionsDelayRangeMax - spawningMaydayMissionsDelayRangeMin) + spawningMaydayMissionsDelayRangeMin;
		CancelInvoke("StartSpawningMaydayMissions");
		Invoke("StartSpawningMaydayMissions", maydayMissionDelayTime);
		
	}

	/// <summary>
	/// Turns one OnTime or Delayed slot into Mayday per call, choosing only among slots whose
	/// difficulty has no Mayday yet, so at most one Mayday per difficulty is added by this method.
	/// </summary>
	private void SetSlotToMissionMayday()
	{
		// When an extra mission can be offered, its popup takes over and the chain stops without
		// re-arming.
		if(TimeToExtraMission())
		{
			AudioController.MainController.StopAudioSource(ambientAudioSource);
			return;
		}
		List<DifficultyLevelSet> maydayDifficulties = new List<DifficultyLevelSet> ();
		// Only the first MaxActivableSlots slots take part in mayday selection.
		for (int i = 0; i < MissionGridUIController.MaxActivableSlots; i++) 
		{
			MissionSlotUIController missionSlot = MissionGridUIController.MissionSlots[i];
			
			if(missionSlot == null)
				continue;
			
			if(missionSlot.Mission.Status.Equals(MissionStatusSet.Mayday))
			{
				maydayDifficulties.Add(missionSlot.DifficultyLevel);
			}
		}
		List<MissionSlotUIController> missionsToRepeat = new List<MissionSlotUIController> ();
		
		for (int i = 0; i < MissionGridUIController.MaxActivableSlots; i++) 
		{
			MissionSlotUIController missionSlot = MissionGridUIController.MissionSlots[i];
			
			if(missionSlot == null)
				continue;
			
			if((missionSlot.Mission.Status.Equals(MissionStatusSet.OnTime) || missionSlot.Mission.Status.Equals(MissionStatusSet.Delayed)) && !maydayDifficulties.Contains(missionSlot.DifficultyLevel))
			{
				missionsToRepeat.Add(missionSlot);
			}
		}
		// With no candidate left the chain ends here and is not re-armed.
		if(missionsToRepeat.Count <= 0)
			return;
		
		int missionSlotIndex = UnityEngine.Random.Range(0, missionsToRepeat.Count);
		MissionSlotUIController missionSlotToRepeat = missionsToRepeat[missionSlotIndex];
		missionSlotToRepeat.Mission.Status = MissionStatusSet.Mayday;
		missionSlotToRepeat.RefreshSlot();
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionStatusChanged, genericAudioSource, false);
		
		StartSpawningMaydayMissions();
		
	}

	/// <summary>
	/// Returns true after opening the reload popup for the current pack and closing the board,
	/// which also cancels all timers.
	/// </summary>
	private bool TimeToRecharge()
	{
		if(!missionBoardUIController.CanPlayMission())
		{
			MissionPackSet missionPackSet = MissionBuildingController.MainController.MissionPackSet;
			reloadMissionCoordinator.OpenPopUp(missionPackSet);
			MissionBoardClosedToRecharge();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true only if an extra mission is allowed and at least one locked pack is returned; a
	/// random one of them is offered unless the popup is already open.
	/// </summary>
	private bool TimeToExtraMission()
	{
		if(missionBoardUIController.CanPlayExtraMission())
		{
			List<MissionPackSet> lockedMissionPackSets = missionPackConfigsController.GetLockedMissionPacksNotBoundle();
			if(lockedMissionPackSets.Count > 0)
			{
				int randomMissionPackIndex = UnityEngine.Random.Range(0, lockedMissionPackSets.Count);
				MissionPackSet missionPackSet = lockedMissionPackSets[randomMissionPackIndex];
				if(!extraMissionController.IsOpened)
				{
					extraMissionController.OpenPopUp(missionPackSet);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops board audio and reports the start before handing the mission to the gameplay loader.
	/// </summary>
	private void StartMission(MissionConfigs mission)
	{
		AudioController.MainController.StopAudioSource(genericAudioSource);
		AudioController.MainController.StopAudioSource(ambientAudioSource);
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_, MissionBuildingController.MainController.MissionPackSet, AnalyticsMinorSceneryEventSet.Start, mission.DifficultyLevelSet, mission.LicenseSet, 0f);
		GameplayLoader.MainLoader.LoadMission(mission);
	}

	/// <summary>
	/// The engine counts as damaged when both cooldown bounds are non-zero or both angle bounds are
	/// non-zero; checks run gear plus engine, engine, gear, flaps, then generic, so e.g. gear and
	/// flaps together give the gear key.
	/// </summary>
	private string GetMissionStatusKey(DamageConfigs damage)
	{
		bool engineFlag = (!Mathf.Approximately(damage.EngineTorqueCooldownRangeMin, 0) && !Mathf.Approximately(damage.EngineTorqueCooldownRangeMax, 0))
			|| (!Mathf.Approximately(damage.EngineTorqueAngleRangeMin, 0) && ! Mathf.Approximately(damage.EngineTorqueAngleRangeMax, 0)); 
		bool gearFlag = damage.Gear;
		bool flapsFlag = damage.Flaps;
		if(engineFlag && gearFlag)
		{
			return GameConstants.MainConstants.StatusGearEngineKey;
		}
		else if(engineFlag)
		{
			return GameConstants.MainConstants.StatusEngineKey;
		}
		else if (gearFlag)
		{
			return GameConstants.MainConstants.StatusGearKey;
		}
		else if (flapsFlag)
		{
			return GameConstants.MainConstants.StatusFlapsKey;
		}
		return GameConstants.MainConstants.StatusGenericKey;
	}

	#endregion

	#region Respond to commands

	/// <summary>
	/// Hides the board and tutorials, then shows at most one popup in priority order: license
	/// unlocked, rating, rank, locked license, first-time hint; only the last branch builds the
	/// board at once, the others leave it hidden until a button handler continues.
	/// </summary>
	public void OpenMissionBoard()
	{
		opened = true;

		missionBoardUIController.TutorialMissions.gameObject.SetActive(false);
		missionBoardUIController.TutorialRank.gameObject.SetActive(false);
		missionBoardUIController.TutorialLicense.gameObject.SetActive(false);
		
		missionBoardUIController.MissionBoard.alpha = 0;
		missionBoardUIController.Back.alpha = 0;
		
		MissionConfigs selectedMission = MissionBuildingController.MainController.MissionSelected;
		LicenseSet lastUnlockedLicense = PlayerStatisticsController.MainController.GetPlayerStatistics(0).LastUnlockedLicense;
		// A license mission counts only when the last unlocked license matches the selected
		// mission's license.
		bool isLicenseMission = selectedMission != null && selectedMission.IsLicenseMission && lastUnlockedLicense.Equals(selectedMission.LicenseSet);
		
		if(isLicenseMission && licenseCoordinator.CheckUnlockedLicense())
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.ExamPopUpPassed, selectedMission.LicenseSet, 0f);	
			mainMenuUIController.OpenMissionBoard();
		}
		else if (ratingUICoordinator.CheckRatingConditions())
		{
			mainMenuUIController.OpenMissionBoard();
			// The rating dialog's buttons all route to OnRatingUICloseButtonClicked, which
			// unsubscribes again.
			BeginListeningToRatingUIEvents();
		}
		else if(pilotRankUICoordinator.CheckRank()) 
		{
			mainMenuUIController.OpenMissionBoard();
		}
		else if(licenseCoordinator.CheckLockedLicense())
		{
			mainMenuUIController.OpenMissionBoard();
		}
		else if(CheckFirstTimeOpened())
		{
			LoadMissionBoardHint();
			mainMenuUIController.OpenMissionBoard();
		} 
		else 
		{
			LoadMissionBoardStatus();
			mainMenuUIController.OpenMissionBoard();
		}
	}

	/// <summary>
	/// A stored flag of 0, or no stored value, means the board has not been opened before;
	/// LoadMissionBoardHint stores 1.
	/// </summary>
	private bool CheckFirstTimeOpened()
	{
		return PlayerPrefsUtilities.GetInt("MissionBoardFirstTimeOpened", 0) == 0;
	}

	private void LoadMissionBoardHint()
	{
		missionBoardUIController.TutorialMissions.gameObject.SetActive(true);
		PlayerPrefsUtilities.SetInt("MissionBoardFirstTimeOpened", 1);
	}

	private void LoadPromotionRank()
	{
		missionBoardUIController.TutorialRank.gameObject.SetActive(true);
		// The localization component is disabled so it does not replace the formatted text set
		// below.
		tutorialRankController.BalloonText.gameObject.GetComponent<UILocalize>().enabled = false;
		PlayerStatistics currentStats = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
		string newRankKey = playerProfileUIController.GetLocalizationKeyFromDriverClass(currentStats.Class);
		tutorialRankController.BalloonText.text = string.Format(LocalizationUtilities.GetLocalizedString(tutorialRankKey), LocalizationUtilities.GetLocalizedString(newRankKey));
	}

	private void LoadPromotionLicense()
	{
		missionBoardUIController.TutorialLicense.gameObject.SetActive(true);
		tutorialLicenseController.BalloonText.gameObject.GetComponent<UILocalize>().enabled = false;
		PlayerStatistics currentStats = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
		string newRankKey = playerProfileUIController.GetLocalizationKeyFromDriverClass(currentStats.Class);
		tutorialLicenseController.BalloonText.text = string.Format(LocalizationUtilities.GetLocalizedString(tutorialLicenseKey), LocalizationUtilities.GetLocalizedString(newRankKey));
	}

	/// <summary>
	/// Builds the visible board: restores alpha, fills the pack skyline, flag, name and status bar,
	/// then sets up slots from a fresh or a returning state and starts ambient audio.
	/// </summary>
	private void LoadMissionBoardStatus()
	{
		missionBoardUIController.MissionMonitorBackground.spriteName = MissionGridUIController.MissionMonitorBackgroundSpriteName;
		
		missionBoardUIController.MissionBoard.alpha = 1;
		missionBoardUIController.Back.alpha = 1;

		missionBoardUIController.TutorialMissions.gameObject.SetActive(false);
		missionBoardUIController.TutorialRank.gameObject.SetActive(false);
		missionBoardUIController.TutorialLicense.gameObject.SetActive(false);

		missionBoardUIController.ResetMissionBoardUI();

		MissionPackConfigs missionPackConfigs = selectedMissionPackConfigs.missionPackConfigs;
		missionBoardUIController.ScenarioSkyline.atlas = missionPackConfigs.missionPackAtlas;
		missionBoardUIController.ScenarioSkyline.spriteName = missionPackConfigs.skylineName;
		missionBoardUIController.ScenarioSkyline.width = missionPackConfigs.skylineWidth;
		missionBoardUIController.MissionBoardFlag.spriteName = missionPackConfigs.flagSpriteName;
		LocalizationUtilities.LocalizeLabel(missionBoardUIController.ScenarioPackName, missionPackConfigs.packNameKey);

		MissionPackSet missionPackSet = MissionBuildingController.MainController.MissionPackSet;

		missionBoardUIController.SetupStatusBar (missionPackSet);
		missionBoardSetup = true;
		// A returning license mission is cleared so the board is rebuilt fresh; a landing is
		// counted only if the mission has a status other than None.
		if(MissionBuildingController.MainController.MissionSelected != null 
		   && MissionBuildingController.MainController.MissionSelected.IsLicenseMission)
		{
			if(!MissionBuildingController.MainController.MissionSelected.Status.Equals(MissionStatusSet.None))
			{
				mainMenuUIController.IncrementElapsedLandingsToExtraMission();
			}
			MissionBuildingController.MainController.MissionSelected = null;
		} 

		// A returning normal mission with a status counts a landing and restores the previous
		// slots; this has to happen before the selection is cleared below, since
		// ConfigurePreviousBoardStatus and LoadPreviousSlots read it.
		if(MissionBuildingController.MainController.MissionSelected == null || MissionBuildingController.MainController.MissionSelected.Status.Equals(MissionStatusSet.None))
		{
			ConfigureNewBoardStatus();
		} 
		else 
		{
			mainMenuUIController.IncrementElapsedLandingsToExtraMission();
			ConfigurePreviousBoardStatus();
		}



		MissionBuildingController.MainController.MissionSelected = null;

		//Ambient audio
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionBoardNoise, ambientAudioSource, true);
		
		mainMenuUIController.LoadAdvertisements();
	}

	/// <summary>
	/// Fresh board: no played status, balloons start, each slot gets a new mission and the departed
	/// chain begins.
	/// </summary>
	private void ConfigureNewBoardStatus()
	{
		playedMissionStatus = MissionStatusSet.None;
		SetupBalloonMissionStatus();
		StartSpawningBalloons();
		LoadNewMissionPerSlot();
		RefreshSlots();
		StartSpawningDepartedMissions();
		
	}

	/// <summary>
	/// Returning board: the played mission's status is kept for its slot, previous slots are
	/// restored and the played-mission step is scheduled.
	/// </summary>
	private void ConfigurePreviousBoardStatus()
	{
		playedMissionStatus = MissionBuildingController.MainController.MissionSelected.Status;
		SetupBalloonMissionStatus();
		LoadPreviousSlots();
		RefreshSlots();
		StartSpawningPlayedMission();
	}

	/// <summary>
	/// Cancels all eight timer steps, clears the shared selection and mission list and the pack
	/// configs, stops audio, clears balloons and destroys the grid clone.
	/// </summary>
	private void CloseMissionBoard()
	{
		missionBoardSetup = false;
		CancelInvoke("SetSlotToMissionMayday");
		CancelInvoke("SetSlotToEmpty");
		CancelInvoke("SetSlotToMissionDeparted");
		CancelInvoke("SetSlotToMissionPlayed");
		CancelInvoke("StartSpawningMaydayMissions");
		CancelInvoke("StartSpawningEmptySlots");
		CancelInvoke("ResetBalloonMissionStatus");
		CancelInvoke("SpawnBalloon");
		MissionBuildingController.MainController.MissionSelected = null;
		MissionBuildingController.MainController.Missions = null;
		playedMissionStatus = MissionStatusSet.None;
		selectedMissionPackConfigs = null;
		AudioController.MainController.StopAudioSource(genericAudioSource);
		AudioController.MainController.StopAudioSource(ambientAudioSource);
		ResetAllBalloons();
		opened = false;
		DismissMissionTable();
	}

	/// <summary>
	/// Resets the balloon status, then copies the result of a selected non-license mission.
	/// </summary>
	private void SetupBalloonMissionStatus()
	{
		ResetBalloonMissionStatus();
		if(MissionBuildingController.MainController.MissionSelected != null && !MissionBuildingController.MainController.MissionSelected.IsLicenseMission)
		{
			balloonLastMissionStatus = MissionBuildingController.MainController.MissionSelected.Status;
		}
	}

	/// <summary>
	/// Spawns one balloon whose category follows the last result: Failed gives Disaster, Completed
	/// gives Saved, anything else Casual; the first balloon is always Casual.
	/// </summary>
	private void SpawnBalloon()
	{
		BalloonCategorySet balloonCategory = BalloonCategorySet.Casual;
		if(!firstBallonAlreadySpawned)
		{
			balloonCategory = BalloonCategorySet.Casual;
			firstBallonAlreadySpawned = true;
		} 
		else if(balloonLastMissionStatus.Equals(MissionStatusSet.Failed))
		{
			balloonCategory = BalloonCategorySet.Disaster;
		} 
		else if(balloonLastMissionStatus.Equals(MissionStatusSet.Completed))
		{
			balloonCategory = BalloonCategorySet.Saved;
		}
		missionBoardUIController.SpawnBalloon(balloonCategory);
		// When the spawned count reaches a multiple of four, e.g. the 4th or 8th balloon, the
		// result is reset so later balloons are Casual.
		bool shouldResetBalloon = missionBoardUIController.SpawnedBalloons % 4 == 0;
		if(shouldResetBalloon)
		{
			ResetBalloonMissionStatus();
		}
		// Re-arms itself, so balloons keep spawning until the board closes.
		StartSpawningBalloons();
	}

	private void ResetAllBalloons()
	{
		missionBoardUIController.ResetBalloons();
	}

	private void ResetBalloonMissionStatus()
	{
		balloonLastMissionStatus = MissionStatusSet.None;
	}

	#endregion
	#region UIEvents

	private void BeginListeningToIUEvent()
	{
		mainMenuUIController.MissionBoardDidOpen += MissionBoardOpened;
		mainMenuUIController.MissionBoardDidClose += MissionBoardClosed;
		missionBoardUIController.MissionDidSelect += OnMissionSelected;
		tutorialMissionsController.ForwardButtonPressed += OnTutorialContinueButtonPressed;
		
	}

	private void BeginListeningToRatingUIEvents()
	{
		ratingUIController.CommitRateButtonPressed += OnRatingUICloseButtonClicked;
		ratingUIController.CommitLaterButtonPressed += OnRatingUICloseButtonClicked;
		ratingUIController.CommitNeverButtonPressed += OnRatingUICloseButtonClicked;
	}

	/// <summary>
	/// The flag is set before selection so a second tap cannot start another mission; if
	/// SelectMission returns null, nothing starts.
	/// </summary>
	public void OnMissionSelected(MissionBoardUIController sender, int missionIndex)
	{
		if(missionPlayed){
			return;
		}
		missionPlayed = true;
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource, false);
		MissionConfigs mission = MissionBuildingController.MainController.SelectMission(missionIndex);
		if(mission == null)
		{
			return;
		}
		// Controlled menu components are ended before the mission loads.
		mainMenuController.EndControlledComponents();
		StartMission(mission);
	}

	/// <summary>
	/// With connection checks on, no internet and ads enabled, it shows the unreachable hint over a
	/// hidden board and waits for InternetReached; otherwise the board is prepared at once.
	/// </summary>
	public void MissionBoardOpened(MainMenuUIController sender, MissionPackSet missionPackSet)
	{
		bool shouldCheck = RemoteConfiguration.MainController.ShouldCheckConnection;
		if(shouldCheck && !ConnectionUtilities.IsInternetReachable() && RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds())
		{
			mainMenuUIController.OpenMissionBoard();
			missionBoardUIController.TutorialMissions.gameObject.SetActive(false);
			missionBoardUIController.TutorialRank.gameObject.SetActive(false);
			missionBoardUIController.TutorialLicense.gameObject.SetActive(false);
		
			missionBoardUIController.MissionBoard.alpha = 0;
			missionBoardUIController.Back.alpha = 0;
			InternetUnreachableHint.MissionPackSet = missionPackSet;
			// Removing before adding keeps the handler subscribed once even if this runs again
			// before the internet returns.
			InternetUnreachableHint.InternetReached -= DeactivatePopup;
			InternetUnreachableHint.InternetReached += DeactivatePopup;
			InternetUnreachableHint.gameObject.SetActive(true);
		}
		else
		{ 
			PrepareMissionBoard(missionPackSet);
		}
	}

	private void DeactivatePopup(MissionPackSet missionPackSet)
	{
		InternetUnreachableHint.InternetReached -= DeactivatePopup;
		InternetUnreachableHint.gameObject.SetActive(false);
		PrepareMissionBoard(missionPackSet);
	}

	/// <summary>
	/// Clears balloons, stores the pack in the builder and here, clones the matching grid and opens
	/// the board; if several templates match, the last clone becomes the board's grid.
	/// </summary>
	private void PrepareMissionBoard(MissionPackSet missionPackSet)
	{
		ResetAllBalloons();
		MissionPackConfigsSet selectedConfigs = missionPackConfigsController.GetMissionPackConfigsSetFromSet(missionPackSet);
		MissionBuildingController.MainController.MissionPackSet = missionPackSet;
		selectedMissionPackConfigs = selectedConfigs;

		foreach (MissionGridUIController missionBoardMonitorModel in missionsTable) 
		{
			if(missionBoardMonitorModel.MissionPackSet.Equals(missionPackSet))
			{
				CreateMissionTable(missionBoardMonitorModel);
			}
		}

		OpenMissionBoard();
	}

	private void CreateMissionTable(MissionGridUIController missionGridUIController)
	{
		// NGUITools.AddChild instantiates the template under the table parent; the clone, not the
		// template, becomes the active grid.
		GameObject newMissionTable = NGUITools.AddChild(missionsTableParent, missionGridUIController.gameObject);
		if(newMissionTable == null)
		{
			return;
		}
		missionBoardUIController.MissionGridUIController = newMissionTable.GetComponent<MissionGridUIController>();
		missionBoardUIController.MissionGridUIController.gameObject.SetActive(true);
	}

	private void DismissMissionTable()
	{
		NGUITools.Destroy(missionBoardUIController.MissionGridUIController.gameObject);
	}

	/// <summary>
	/// Reports the exit and closes, but only when the board is open.
	/// </summary>
	public void MissionBoardClosed(MainMenuUIController sender)
	{
		if(!opened)
		{
			return;
		}
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_, MissionBuildingController.MainController.MissionPackSet, AnalyticsMinorSceneryEventSet.Exit, 0f);
		CloseMissionBoard();
	}
	
	public void MissionBoardClosedToRecharge()
	{
		if(!opened)
		{
			return;
		}
		CloseMissionBoard();
	}
	
	/// <summary>
	/// The first-time hint builds the board only after its last step.
	/// </summary>
	public void OnTutorialContinueButtonPressed(GenericTutorialHintController sender, bool stepsOver)
	{
		if(stepsOver)
		{
			LoadMissionBoardStatus();
			mainMenuUIController.OpenMissionBoard();
		}
	}

	/// <summary>
	/// The handlers below each resume OpenMissionBoard's popup order at the check after the popup
	/// that was just closed.
	/// </summary>
	public void OnLicenseLockedLaterButtonClicked()
	{
		if(CheckFirstTimeOpened())
		{
			LoadMissionBoardHint();
			mainMenuUIController.OpenMissionBoard();
		} 
		else 
		{
			LoadMissionBoardStatus();
			mainMenuUIController.OpenMissionBoard();
		}
	}
	
	/// <summary>
	/// Passing the LicenseE exam closes this board and goes back to the pack board; any other
	/// license shows the license promotion hint.
	/// </summary>
	public void OnLicenseUnlockedOkButtonClicked()
	{
		MissionConfigs selectedMission = MissionBuildingController.MainController.MissionSelected;
		if(selectedMission!=null && (selectedMission.LicenseSet.Equals(LicenseSet.LicenseE)))
		{
			MissionBuildingController.MainController.MissionSelected = null;
			CloseMissionBoard();
			missionPackCoordinator.LoadMissioPackBoard(true, false, 0, new List<MissionPackSet>());
		}
		else
		{
			LoadPromotionLicense();
			mainMenuUIController.OpenMissionBoard();
		}
	}

	public void OnRankUnlockedOkButtonClicked()
	{
		LoadPromotionRank();
		mainMenuUIController.OpenMissionBoard();
	}

	public void OnLicenzeCongratsButtonClicked()
	{
		if (ratingUICoordinator.CheckRatingConditions())
		{
			mainMenuUIController.OpenMissionBoard();
			BeginListeningToRatingUIEvents();
		}
		else if(pilotRankUICoordinator.CheckRank()) 
		{
			mainMenuUIController.OpenMissionBoard();
		}
		else if(licenseCoordinator.CheckLockedLicense())
		{
			mainMenuUIController.OpenMissionBoard();
		}
		else if(CheckFirstTimeOpened())
		{
			LoadMissionBoardHint();
			mainMenuUIController.OpenMissionBoard();
		} 
		else 
		{
			LoadMissionBoardStatus();
			mainMenuUIController.OpenMissionBoard();
		}
	}

	public void OnRankCongratsButtonClicked()
	{
		if(licenseCoordinator.CheckLockedLicense())
		{
			mainMenuUIController.OpenMissionBoard();
		}
		else if(CheckFirstTimeOpened())
		{
			LoadMissionBoardHint();
			mainMenuUIController.OpenMissionBoard();
		} 
		else 
		{
			LoadMissionBoardStatus();
			mainMenuUIController.OpenMissionBoard();
		}
	}

	/// <summary>
	/// Unsubscribes from all three rating buttons before continuing, so the next rating dialog is
	/// not routed here twice.
	/// </summary>
	public void OnRatingUICloseButtonClicked(RatingUIController sender)
	{
		EndListeningToRatingUIEvents();
		if(pilotRankUICoordinator.CheckRank())
		{
			mainMenuUIController.OpenMissionBoard();
		}
		else if(licenseCoordinator.CheckLockedLicense())
		{
			mainMenuUIController.OpenMissionBoard();
		}
		else if(CheckFirstTimeOpened())
		{
			LoadMissionBoardHint();
			mainMenuUIController.OpenMissionBoard();
		} 
		else 
		{
			LoadMissionBoardStatus();
			mainMenuUIController.OpenMissionBoard();
		}
	}

	private void EndListeningToRatingUIEvents()
	{
		ratingUIController.CommitRateButtonPressed -= OnRatingUICloseButtonClicked;
		ratingUIController.CommitLaterButtonPressed -= OnRatingUICloseButtonClicked;
		ratingUIController.CommitNeverButtonPressed -= OnRatingUICloseButtonClicked;
	}

	/// <summary>
	/// Mirrors BeginListeningToIUEvent; called from OnComponentEnded.
	/// </summary>
	private void EndListeningToIUEvent()
	{
		mainMenuUIController.MissionBoardDidOpen -= MissionBoardOpened;
		mainMenuUIController.MissionBoardDidClose -= MissionBoardClosed;
		missionBoardUIController.MissionDidSelect -= OnMissionSelected;
		tutorialMissionsController.ForwardButtonPressed -= OnTutorialContinueButtonPressed;
	}

	#endregion
}
