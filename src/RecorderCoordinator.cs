/*
 * Ties Kamcord gameplay recording to the mission lifecycle and reports replay sharing to
 * analytics. OnGameplayStarted resets state and subscribes to the controller's gameplay events:
 * the gameplay-begin event starts recording, and the end-game event stores flight time, stops
 * recording with metadata from GetMetadata and sets up the replay buttons and labels. The results
 * buttons open the Kamcord view, which subscribes to share and upload events until the view
 * disappears. missionFailed and replaySharedToNotified are set by the button handlers and read by
 * the event handlers to pick event variants and limit the first-share report.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class RecorderCoordinator : GameplayComponent {
    [SerializeField] string titleKey;
    [SerializeField] string subtitle1Key;
    [SerializeField] string subtitle2Key;

    /// <summary>
    /// Seconds of unpaused flight; zeroed on enable, gameplay start and gameplay-phase start, and
    /// copied into GameplayStatusController when the end-game phase begins.
    /// </summary>
    float missionFligthTime;

    /// <summary>
    /// Set after the first successful upload is reported so later uploads send nothing; cleared
    /// when the view is opened from a results button and on gameplay start or end.
    /// </summary>
    bool replaySharedToNotified;

    /// <summary>
    /// Selects failed or success analytics variants; set by whichever results button opened the
    /// view.
    /// </summary>
    bool missionFailed;

    public string TitleKey { get { return titleKey; } }

    public string Subtitle1Key { get { return subtitle1Key; } }

    public string Subtitle2Key { get { return subtitle2Key; } }

    bool IsInternetReachable {
      get {
        return ConnectionUtilities.IsInternetReachable();
      }
    }

    public void OnEnable() {
      missionFligthTime = 0f;
    }

    public override void OnGameplayStarted() {
      base.OnGameplayStarted();
      missionFligthTime = 0f;
      replaySharedToNotified = false;
      missionFailed = false;
      BeginListeningToGameplayEvents();
    }

    /// <summary>
    /// Time accrues only while gameplay is started, not paused and not in the end-game phase, so
    /// pauses and the results screen are excluded.
    /// </summary>
    public void Update() {
      if (!IsGameplayStarted || IsEndGamePhase || IsGameplayPaused) {
        return;
      }

      missionFligthTime += Time.deltaTime;
    }

    /// <summary>
    /// Unsubscribes from both event sources, then stops recording with the current metadata.
    /// </summary>
    public override void OnGameplayEnded() {
      base.OnGameplayEnded();

      EndListeningToGameplayEvents();
      EndListeningToKamcordEvents();
      StopKamcordRecording(GetMetadata());

      replaySharedToNotified = false;
    }

    /// <summary>
    /// Returns null if any prerequisite is missing: the main controllers, a selected mission, a
    /// pack set other than None, damage configs, Controller or its ScoreCoordinator. The
    /// assignments inside the condition fill the locals as each check passes, so later clauses use
    /// earlier results.
    /// </summary>
    public RecorderMetadata GetMetadata() {
      MissionConfigs missionConfigs = null;
      MissionPackSet missionPackSet = MissionPackSet.None;
      DamageConfigs damage = null;
      ScoreCoordinator scoreCoordinator = null;
      if (!MissionBuildingController.IsMainControllerCreated || !GameConstants.MainConstants.AreMainConstantsCreated
                                                             || (missionConfigs = MissionBuildingController.MainController.MissionSelected) == null
                                                             || (missionPackSet = missionConfigs.MissionPackSet) == MissionPackSet.None
                                                             || (damage = missionConfigs.Damage) == null
                                                             || Controller == null
                                                             || (scoreCoordinator = Controller.ScoreCoordinator) == null) {
        return null;
      }

      // Linear scan for the pack matching the mission's set; if several match, the last one wins,
      // and if none match the key stays empty.
      var packs = GameConstants.MainConstants.MissionPackGenericConfigs;
      string packNameKey = string.Empty;
      foreach (MissionPackGenericConfigs pack in packs) {
        if (pack != null && pack.missionPackSet == missionPackSet) {
          packNameKey = pack.missionPackNameKey;
        }
      }

      RecorderMetadata recorderMetadata = new RecorderMetadata();
      recorderMetadata.ScenarioTitle = LocalizationUtilities.GetLocalizedString(packNameKey);
      string damageKey = damage.GetRandomDamageKey();
      recorderMetadata.DamageName = LocalizationUtilities.GetLocalizedString(damageKey);
      // Score and stars are read at call time, so metadata built before the landing is scored
      // carries whatever ScoreCoordinator holds then.
      recorderMetadata.Score = scoreCoordinator.ScorePoints;
      recorderMetadata.Stars = scoreCoordinator.Stars;
      return recorderMetadata;
    }

    /// <summary>
    /// Disabling the component also drops Kamcord subscriptions and stops recording, passing
    /// GetMetadata's result, which can be null.
    /// </summary>
    public void OnDisable() {
      EndListeningToKamcordEvents();
      StopKamcordRecording(GetMetadata());
    }

    public void OnLevelExit() {
      StopKamcordRecording(GetMetadata());
    }

    /// <summary>
    /// Stops recording and drops gameplay subscriptions but leaves Kamcord event subscriptions in
    /// place.
    /// </summary>
    void StopRecorderController() {
      StopKamcordRecording(GetMetadata());
      EndListeningToGameplayEvents();
    }

    public void StartKamcordRecording() {
      KamcordAdaptor.SharedAdaptor.StartRecording();
    }

    public void PauseKamcordRecording() {
      KamcordAdaptor.SharedAdaptor.Pause();
    }

    public void ResumeKamcordRecording() {
      KamcordAdaptor.SharedAdaptor.Resume();
    }

    /// <summary>
    /// Subscribes before showing the view so callbacks raised from it are received;
    /// OnKamcordViewDisappeared removes the subscriptions.
    /// </summary>
    public void ShowKamcord() {
      BeginListeningToKamcordEvents();
      KamcordAdaptor.SharedAdaptor.ShowView();
    }

    /// <summary>
    /// Returns without effect when SharedAdaptorCreated is false, so every stop path can run even
    /// if no adaptor was set up.
    /// </summary>
    public void StopKamcordRecording(RecorderMetadata metadata) {
      if (!KamcordAdaptor.SharedAdaptorCreated) {
        return;
      }
      KamcordAdaptor.SharedAdaptor.StopRecording(metadata);
    }

    void BeginListeningToKamcordEvents() {
      KamcordAdaptor.SharedAdaptor.VideoSharedTo += OnKamcordVideoSharedTo;
      KamcordAdaptor.SharedAdaptor.VideoFinishedUploading += OnKamcordVideoFinishedUploading;
      KamcordAdaptor.SharedAdaptor.KamcordViewDidDisappear += OnKamcordViewDisappeared;
    }

    /// <summary>
    /// Failed uploads are ignored. The first successful one sends one scenery event, failed or
    /// success variant by missionFailed, plus a first-time ReplayShare event with value 0; further
    /// uploads send nothing until replaySharedToNotified is cleared.
    /// </summary>
    public void OnKamcordVideoFinishedUploading(string kamcordVideoID, bool success) {
      DebugLog.ForceLog("M2 [RecorderCoordinator]: OnKamcordVideoFinishedUploading " + 
                        "kamcordVideoID " + kamcordVideoID + " success " + success);
      if (!success) {
        return;
      }

      if (!replaySharedToNotified) {
        replaySharedToNotified = true;

        var minorEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareNoSocial;
        if (missionFailed) {
          minorEventSet = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareNoSocial;
        }
        Controller.NotifyMissionAnalytics(minorEventSet);

        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.FirstTimeEvent, AnalyticsMinorFirstTimeEventEventSet.ReplayShare, 0.0f);
      }
    }

    /// <summary>
    /// Failed shares are ignored; each successful one sends a network-specific event whose variant
    /// is chosen by missionFailed.
    /// </summary>
    public void OnKamcordVideoSharedTo(string kamcordVideoID, string networkName, bool success) {
      DebugLog.ForceLog("M2 [RecorderCoordinator]: OnKamcordVideoSharedTo " + 
                        "kamcordVideoID " + kamcordVideoID + " networkName " + networkName
                        + " success " + success);
      if (!success) {
        return;
      }

      if (missionFailed) {
        NotifyAnalyticsEventSetFromFail(networkName, kamcordVideoID);
      } else {
        NotifyAnalyticsEventSetFromSuccess(networkName, kamcordVideoID);
      }
    }

    /// <summary>
    /// Matches the lower-cased network name by substring in a fixed order, so a name containing
    /// both facebook and twitter counts as Facebook; an unmatched name leaves None and nothing is
    /// sent.
    /// </summary>
    void NotifyAnalyticsEventSetFromFail(string networkName, string videoID) {
      AnalyticsMinorSceneryEventSet analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.None;
      string loweredNetworkName = networkName.ToLower();

      if (loweredNetworkName.Contains("facebook")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareFacebook;
      } else if (loweredNetworkName.Contains("twitter")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareTwitter;
      } else if (loweredNetworkName.Contains("youtube")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareYoutube;
      } else if (loweredNetworkName.Contains("email")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareEmail;
      }

      if (!analyticsMinorSceneryEvent.Equals(AnalyticsMinorSceneryEventSet.None)) {
        Controller.NotifyMissionAnalytics(analyticsMinorSceneryEvent);
      }
    }

     /// <summary>
     /// Same matching as the failed variant, mapped to the success events.
     /// </summary>
     void NotifyAnalyticsEventSetFromSuccess(string networkName, string videoID) {
      AnalyticsMinorSceneryEventSet analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.None;
      string loweredNetworkName = networkName.ToLower();

      if (loweredNetworkName.Contains("facebook")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareFacebook;
      } else if (loweredNetworkName.Contains("twitter")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareTwitter;
      } else if (loweredNetworkName.Contains("youtube")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareYoutube;
      } else if (loweredNetworkName.Contains("email")) {
        analyticsMinorSceneryEvent = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareEmail;
      }

      if (!analyticsMinorSceneryEvent.Equals(AnalyticsMinorSceneryEventSet.None)) {
        Controller.NotifyMissionAnalytics(analyticsMinorSceneryEvent);
      }
    }

    /// <summary>
    /// Closing the view ends the share and upload subscriptions that ShowKamcord added.
    /// </summary>
    public void OnKamcordViewDisappeared() {
      DebugLog.ForceLog("M2 [RecorderCoordinator]: OnKamcordViewDisappeared");
      EndListeningToKamcordEvents();
    }

    /// <summary>
    /// Skips removal when no shared adaptor exists, so OnDisable and OnGameplayEnded can call it
    /// even if the view was never shown.
    /// </summary>
    void EndListeningToKamcordEvents() {
      if (!KamcordAdaptor.SharedAdaptorCreated) {
        return;
      }

      KamcordAdaptor.SharedAdaptor.VideoSharedTo -= OnKamcordVideoSharedTo;
      KamcordAdaptor.SharedAdaptor.VideoFinishedUploading -= OnKamcordVideoFinishedUploading;
      KamcordAdaptor.SharedAdaptor.KamcordViewDidDisappear -= OnKamcordViewDisappeared;
    }

    void BeginListeningToGameplayEvents() {
      Controller.GameplayDidBegin += OnGameplayPhaseStarted;
      Controller.EndGamePhaseDidBegin += OnEndGamePhaseBegan;
    }

    public void OnGameplayPhaseStarted(GameplayController sender) {
      StartKamcordRecording();
      missionFligthTime = 0f;
    }

    /// <summary>
    /// Publishes the flight time, stops recording, shows both replay buttons only when recording is
    /// enabled, and colours the replay labels a fixed blue (RGB 44, 66, 144) when online or the
    /// no-internet colour otherwise.
    /// </summary>
    public void OnEndGamePhaseBegan(GameplayController sender, bool completed, bool isReplay, GameplaySharedConfigs sharedConfigs) {
      GameplayStatusController.MainController.FlightTime = missionFligthTime;
      StopKamcordRecording(GetMetadata());
      Controller.EndGameUIController.ReplayButtonFail.gameObject.SetActive(KamcordAdaptor.SharedAdaptor.RecordingEnabled);
      Controller.EndGameUIController.ReplayButtonComplete.gameObject.SetActive(KamcordAdaptor.SharedAdaptor.RecordingEnabled);
      Controller.EndGameUIController.ReplayLabelFail.color = IsInternetReachable ? new Color(44f / 255f, 66f / 255f, 144f / 255f) : GameConstants.MainConstants.NoInternetLabelColor;
      Controller.EndGameUIController.ReplayLabelComplete.color = IsInternetReachable ? new Color(44f / 255f, 66f / 255f, 144f / 255f) : GameConstants.MainConstants.NoInternetLabelColor;
    }

    public void OnPauseKamcordButtonClicked() {
      PauseKamcordRecording();
    }

    public void OnResumeKamcordButtonClicked() {
      ResumeKamcordRecording();
    }

    /// <summary>
    /// Does nothing offline, consistent with the no-internet label colour set at end-game;
    /// otherwise clears the share flag, marks the mission as completed for analytics and opens the
    /// view.
    /// </summary>
    public void OnMissionCompletedShowKamcordButtonClicked() {
      if (!IsInternetReachable) {
        return;
      }

      AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
      replaySharedToNotified = false;
      missionFailed = false;
      ShowKamcord();
      Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessReplay);
    }

    /// <summary>
    /// Same as the completed handler but sets missionFailed, so later share events use the failed
    /// variants.
    /// </summary>
    public void OnMissionFailedShowKamcordButtonClicked() {
      if (!IsInternetReachable) {
        return;
      }
      
      AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
      replaySharedToNotified = false;
      missionFailed = true;
      ShowKamcord();
      Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedReplay);
    }

    /// <summary>
    /// Returns early when Controller is null, so it can run from OnGameplayEnded or
    /// StopRecorderController without a controller.
    /// </summary>
    void EndListeningToGameplayEvents() {
      if (Controller == null) {
        return;
      }

      Controller.GameplayDidBegin -= OnGameplayPhaseStarted;
      Controller.EndGamePhaseDidBegin -= OnEndGamePhaseBegan;
    }
  }

/// <summary>
/// Values handed to StopRecording: localized pack title and damage name, score and stars; Featured
/// is not set in this class and keeps its default of false.
/// </summary>
public class RecorderMetadata {
    public string ScenarioTitle { get; set; }
    public string DamageName { get; set; }
    public int Score { get; set; }
    public int Stars { get; set; }
    public bool Featured { get; set; }
  }
