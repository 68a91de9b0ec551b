/*
 * Runs the end-of-mission flow for a gameplay session. On gameplay start it subscribes to the
 * controller's end-phase event and to the four end-game UI button events, and it removes them
 * again when gameplay ends. When the end phase begins outside a replay, it fills either the
 * completed report (damage, speed, roll and pitch rows, then stars) or the failed screen. Continue
 * handlers record player and mission-pack statistics, licenses, rank, experience and leaderboard
 * scores, send analytics and load the debriefing scene; retry handlers set ad zones and restart.
 * The IsPerfectGame flag set while building the report is read again when recording and sending
 * analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

/// <summary>
/// Every service comes from the inherited Controller, and OnGameplayStarted must run before the end
/// phase, or no handler is attached to react to it.
/// </summary>
public class EndGameCoordinator : GameplayComponent {

    #region Inspector

    /// <summary>
    /// Passed unchanged to SetupMissionFailedUI when the end phase reports a failed mission.
    /// </summary>
    [SerializeField] private List<MissionFailedCauseConfigsSet> missionFailedKeys;

    /// <summary>
    /// Localization key for the text shown in the points label of any speed, roll or pitch row that
    /// carries no penalty.
    /// </summary>
    [SerializeField] private string noPenalityKey;

    #endregion

    #region Public Functions

    /// <summary>
    /// Attaches the end-phase handler and the button handlers, then resets the end-game UI. The
    /// report methods append to label text, so they need the UI to start from this reset state.
    /// </summary>
    public override void OnGameplayStarted() {
        base.OnGameplayStarted();
        BeginListeningToGameplayEvents();
        BeginListeningToEndGameUIEvents();
        ResetEndGameUI();
    }

    /// <summary>
    /// Removes the same handlers added in OnGameplayStarted. With ordinary events, removing a
    /// button handler that a click handler already removed does nothing. The UI is stopped before
    /// the base class is told that gameplay ended.
    /// </summary>
    public override void OnGameplayEnded() {
        EndListeningToGameplayEvents();
        EndListeningToEndGameUIEvents();
        Controller.EndGameUIController.StopIU();
        base.OnGameplayEnded();
    }

    #endregion

    #region Private Ender Game UI

    private void ResetEndGameUI() {
        Controller.EndGameUIController.ResetUI();
    }

    #endregion

    #region Private Mission Report UI

    /// <summary>
    /// A game is perfect when ScorePoints equals base points plus all damage points. For example,
    /// base 1000 and damage 500 give 1500, so a score of 1500 is perfect and 1400 is not.
    /// </summary>
    void SetupMissionStatisticsReportUI(){
        ScoreCoordinator scoreCoordinator = Controller.ScoreCoordinator;
        EndGameUIController endGameController = Controller.EndGameUIController;
        endGameController.SetupMissionCompletedUI(true, Controller.EndGameAmbientAudioSource);

        int totalPossiblePoints = scoreCoordinator.ScoreTotalBasePoints + scoreCoordinator.DamageTotalPoints;
        endGameController.IsPerfectGame = totalPossiblePoints == scoreCoordinator.ScorePoints;

        // The label starts with the base points alone. The skip handler later overwrites it with
        // the full ScorePoints.
        endGameController.ScorePointsLabel.text = Controller.ScoreCoordinator.ScoreTotalBasePoints.ToString();

        endGameController.SetupMissionCompletedScorePointsReportUI();

        StartReportingScorePointsStatus();
    }

    void StartReportingScorePointsStatus()
    {
        ScoreCoordinator score = Controller.ScoreCoordinator;
        EndGameUIController endGameController = Controller.EndGameUIController;

        // Damage is shown as the life that was lost. For example, life 80 appends " (20%)", and
        // with DamageTotalPoints 500 the points label shows 0.8 × 500 = "400". The product is a
        // float, so a fractional result prints with decimals.
        int lifePercentage = Controller.AirplaneController.LifePercentage;
        int damagePercentage = 100 - lifePercentage;
        // Appends to the label's current text, so the label must hold only its base description
        // when this runs.
        endGameController.ScorePointUITable.DamagePercentageUI.DescriptionLabel.text += " (" + damagePercentage + "%)";
        endGameController.ScorePointUITable.DamagePercentageUI.PointsLabel.text = ((lifePercentage / 100.0f) * score.DamageTotalPoints).ToString();
        endGameController.ScorePointUITable.DamagePercentageUI.PointsNameLabel.gameObject.SetActive(true);

        SetUpSpeedRollPitchReports(
            endGameController.ScorePointUITable.SpeedUI,
            endGameController.ScorePointUITable.RollUI,
            endGameController.ScorePointUITable.PitchUI
        );

        // The star count is set before the score report behaviour starts, which lets that
        // behaviour use it.
        endGameController.StarsCount = score.Stars;

        endGameController.StartScorePointsReportBehaviour();
    }

    /// <summary>
    /// Speed counts as penalised only when SpeedValueImpact / 5 (integer division) is non-zero. An
    /// impact of 4 gives 0, so the row shows " (-):", the no-penalty text and a hidden points name.
    /// An impact of 12 with a negative SpeedDelta gives " (+12km/h):" and "-" followed by
    /// SpeedErrorPoints.
    /// </summary>
    void SetUpSpeedRollPitchReports(ScorePointUIReport SpeedUI, ScorePointUIReport RollUI, ScorePointUIReport PitchUI){

        ScoreCoordinator score = Controller.ScoreCoordinator;

        string SpeedSign = score.SpeedDelta < 0 ? "+" : "-";
        int speedError = score.SpeedValueImpact / 5;
        SpeedUI.DescriptionLabel.text += " ("
                + (speedError == 0 ? "-" : SpeedSign + score.SpeedValueImpact + "km/h")
                + "):";
        SpeedUI.PointsLabel.text = speedError == 0 ?
            LocalizationUtilities.GetLocalizedString(noPenalityKey)
            : GetScoreTextFromPoints("-", score.SpeedErrorPoints);
        SpeedUI.PointsNameLabel.gameObject.SetActive(speedError != 0);

        // The roll sign is always "+". An impact of 7 appends " (+7" plus the character with code
        // 176 and "):".
        if (score.RollAngleImpact != 0){
            string RollSign = "+";
            RollUI.DescriptionLabel.text += " ("
                + String.Format("{0}{1}{2}", RollSign, score.RollAngleImpact, (char)(176))
                + "):";
            RollUI.PointsLabel.text = GetScoreTextFromPoints("-", score.RollErrorPoints);
        } else {
            RollUI.DescriptionLabel.text += " (-):";
            RollUI.PointsLabel.text = LocalizationUtilities.GetLocalizedString(noPenalityKey);
        }
        RollUI.PointsNameLabel.gameObject.SetActive(score.RollAngleImpact != 0);

        if (score.PitchAngleImpact != 0){
            // The sign is "-" when PitchDelta is positive and "+" otherwise, including when the
            // delta is zero.
            string PitchSign = score.PitchDelta > 0 ? "-" : "+";
            PitchUI.DescriptionLabel.text += " ("
                + String.Format("{0}{1}{2}", PitchSign, score.PitchAngleImpact, (char)(176))
                + "):";
            PitchUI.PointsLabel.text = GetScoreTextFromPoints("-", score.PitchErrorPoints);
        } else {
            PitchUI.DescriptionLabel.text += " (-):";
            PitchUI.PointsLabel.text = LocalizationUtilities.GetLocalizedString(noPenalityKey);
        }
        PitchUI.PointsNameLabel.gameObject.SetActive(score.PitchAngleImpact != 0);
    }

    /// <summary>
    /// Zero or negative points show as a bare "-" rather than a signed number. For example, ("-",
    /// 25) gives "-25" and ("-", 0) gives "-".
    /// </summary>
    string GetScoreTextFromPoints(string sign, int points){
        return points <= 0 ? "-" : sign + points;
    }

    /// <summary>
    /// Jumps straight to the final score table. The IsScoreReportCompleted check makes any later
    /// click, or a click after the report has finished, do nothing.
    /// </summary>
    public void OnSkipScoreReportButtonClicked() {
        ScoreCoordinator score = Controller.ScoreCoordinator;
        EndGameUIController endGameController = Controller.EndGameUIController;

        if (endGameController.IsScoreReportCompleted) {
            return;
        }

        endGameController.IsScoreReportCompleted = true;

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect,Controller.UIAudioSource);

        // Order matters here: the running report is stopped before the table is filled at once,
        // and only then does the stars report start and the label switch to the full score.
        endGameController.StopScoreReport();
        endGameController.SetupFinalCompletedScoreTableImmediately();
        endGameController.StartStarsReportBehaviour();
        endGameController.ScorePointsLabel.text = score.ScorePoints.ToString();
    }

    #endregion

    #region Private MissionComplete UI
    /// <summary>
    /// Handlers are detached first, so the other end-game buttons no longer reach this coordinator
    /// while the scene changes. A failed license mission records no statistics at all.
    /// </summary>
    public void OnMissionFailContinueButtonClicked(EndGameUIController sender) {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect,Controller.UIAudioSource);
        EndListeningToEndGameUIEvents();

        MissionConfigs currentMission = MissionBuildingController.MainController.MissionSelected;
        if (!currentMission.IsLicenseMission){
            RecordScoreNoLicense(false);
        }

        // The game is unpaused and the mission marked Failed before the debriefing scene loads, so
        // that scene sees the final status.
        Controller.Pause = false;
        MissionBuildingController.MainController.MissionSelected.Status = MissionStatusSet.Failed;
        Controller.StopAllEndGameSamples();
        Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedContinue);
        SceneManager.LoadScene(GameConstants.MainConstants.DebriefingSceneName);
    }

    /// <summary>
    /// A completed mission is recorded through the license or non-license path. Both paths read
    /// IsPerfectGame, which SetupMissionStatisticsReportUI set earlier.
    /// </summary>
    public void OnMissionCompleteContinueButtonClicked(EndGameUIController sender) {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect,Controller.UIAudioSource);
        EndListeningToEndGameUIEvents();

        MissionConfigs currentMission = MissionBuildingController.MainController.MissionSelected;
        if (currentMission.IsLicenseMission){
            RecordScoreLicense(true);
        } else {
            RecordScoreNoLicense(true);
        }

        Controller.Pause = false;
        MissionBuildingController.MainController.MissionSelected.Status = MissionStatusSet.Completed;
        Controller.StopAllEndGameSamples();

        Controller.NotifyMissionAnalyticsSuccessDamage();
        // A perfect game sends the perfect-score event and a first-time perfect-landing event. Any
        // other completion sends the stars analytics instead.
        if (Controller.EndGameUIController.IsPerfectGame) {
            Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessScorePerfect);
            AnalyticsController.MainController.NotifyAnalyticEvent(
                AnalyticsMainEventSet.FirstTimeEvent,
                AnalyticsMinorFirstTimeEventEventSet.PerfectLanding,
                0);
        } else {
            Controller.NotifyMissionSuccessStarsAnalytics();
        }

        Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessContinue);
        Controller.NotifyMissionTutorialAnalytics(AnalyticsMinorTutorialEventSet.Results2);
        SceneManager.LoadScene(GameConstants.MainConstants.DebriefingSceneName);
    }

    /// <summary>
    /// Identical to the completed-retry handler except for the analytics event. The ad zones are
    /// set before RestartGame so the restart sees the retry values.
    /// </summary>
    public void OnMissionFailedRestartButtonClicked(EndGameUIController sender) {

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect,Controller.UIAudioSource);
        EndListeningToEndGameUIEvents();
        Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedRetry);
        GameplayLoader.MainLoader.AdGameZoneSet = AdGameZoneSet.LoadingRetry;
        GameplayLoader.MainLoader.AdZoneSet = AdZoneSet.VideoRetry;
        Controller.RestartGame();
    }

    public void OnMissionCompletedRestartButtonClicked(EndGameUIController sender) {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect,Controller.UIAudioSource);
        EndListeningToEndGameUIEvents();
        Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessRetry);
        GameplayLoader.MainLoader.AdGameZoneSet = AdGameZoneSet.LoadingRetry;
        GameplayLoader.MainLoader.AdZoneSet = AdZoneSet.VideoRetry;
        Controller.RestartGame();
    }

    #endregion

    #region Record Score

    /// <summary>
    /// Only player index 0 is used. This path, unlike the license path, lets the remote
    /// configuration adjust the pack statistics before the score is added.
    /// </summary>
    private void RecordScoreNoLicense(bool completed) {
        int playerIndex = 0;
        PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(playerIndex);
        MissionPackSet missionPackSet = MissionBuildingController.MainController.MissionSelected.MissionPackSet;
        MissionPackStatistics packStatistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsOrNewFromSet(missionPackSet);
        UpdatePackStatistics(packStatistics);
        RecordScoreGeneric(statistics, playerIndex, packStatistics, missionPackSet, completed);
    }

    /// <summary>
    /// When no remote configuration is loaded, the pack statistics pass through unchanged.
    /// </summary>
    private void UpdatePackStatistics(MissionPackStatistics packStatistics) {
        BusinessModelConfiguration config = RemoteConfiguration.MainController.CurrentConfig;
        if (config == null) {
            return;
        }
        config.UpdatePackStatistics (packStatistics);
    }

    /// <summary>
    /// A license is unlocked only on completion and only if it is already in ActiveLicenses. This
    /// check runs before RecordScoreGeneric activates licenses from the new points, so a license
    /// reached by this mission's points can be unlocked only on a later completed license mission.
    /// </summary>
    private void RecordScoreLicense(bool completed) {
        int playerIndex = 0;
        PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(playerIndex);
        if (completed) {
            LicenseSet unlockedLicense = GetUnlockedLicense(statistics);
            if (!unlockedLicense.Equals(LicenseSet.None)) {
                statistics.LastUnlockedLicense = unlockedLicense;
                statistics.UnlockedLicenses.Add(unlockedLicense);
                statistics.TutorialCompleted = true;
                PlayerStatisticsController.MainController.NotifyLicenseUnlocked(unlockedLicense);
            }
        }

        MissionPackSet missionPackSet = MissionBuildingController.MainController.MissionSelected.MissionPackSet;
        MissionPackStatistics packStatistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsOrNewFromSet(missionPackSet);
        RecordScoreGeneric(statistics, playerIndex, packStatistics, missionPackSet, completed);
    }

    /// <summary>
    /// The player level is read before any counter changes so it can be compared after the updates.
    /// </summary>
    private void RecordScoreGeneric(PlayerStatistics statistics, int playerIndex, MissionPackStatistics packStatistics,
                                    MissionPackSet missionPackSet, bool completed) {

        ScoreCoordinator scoreController = Controller.ScoreCoordinator;
        GameplayStatusController gameplayStatus = GameplayStatusController.MainController;
        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        PlayerLevelSet playerLevel = PlayerStatisticsController.MainController.GetPlayerLevel(playerIndex);

        // A failed run still adds flight time, one mission and one failure. Points and star counts
        // grow only on completion.
        statistics.TotalScorePoints += completed ? scoreController.ScorePoints : 0;
        statistics.TotalFlightTime += gameplayStatus.FlightTime;
        statistics.TotalMissions += 1;
        statistics.MissionsPassed += (completed ? 1 : 0);
        statistics.MissionsFailed += (completed ? 0 : 1);
        statistics.Mission3StarsCount += completed ? ((scoreController.Stars == 3) ? 1 : 0) : 0;
        statistics.Mission2StarsCount += completed ? ((scoreController.Stars == 2) ? 1 : 0) : 0;
        statistics.Mission1StarCount += completed ? ((scoreController.Stars == 1) ? 1 : 0) : 0;

        // The class is recomputed from the weighted star counts but kept unchanged on failure.
        // IsRankUp is true only when a completed run moves the class.
        DriverClassSet previousClass = statistics.Class;
        DriverClassSet currentClass = GetPlayerClass(statistics);
        statistics.Class = completed ? currentClass : previousClass;
        missionConfigs.IsRankUp = completed && !previousClass.Equals(currentClass);
        if (missionConfigs.IsRankUp) {
            PlayerStatisticsController.MainController.NotifyRank(currentClass);
        }

        if (completed) {
            UpdateActiveLicense(statistics);
        }
        // UpdateActiveLicense runs after TotalScorePoints already includes this mission, so the
        // thresholds are tested against the new total.
        statistics.ExperiencePoints += completed ? GetEarnedExperiencePoints(gameplayStatus.RetryCount, scoreController.ScorePoints) : 0;

        bool isWaterMission = Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
        statistics.WaterLandings += (completed && (isWaterMission)) ? 1 : 0;
        bool isPerfectMission = Controller.EndGameUIController.IsPerfectGame;
        statistics.PerfectLandings += (completed && (isPerfectMission)) ? 1 : 0;

        packStatistics.MissionsCompleted += (completed ? 1 : 0);
        packStatistics.MissionsFailed += (completed ? 0 : 1);
        packStatistics.TotalScorePoints += (completed ? scoreController.ScorePoints : 0);
        packStatistics.TotalStars += (completed ? scoreController.Stars : 0);


        // A level that differs from the one read at the start sends the Level tag.
        PlayerLevelSet currentPlayerLevel = PlayerStatisticsController.MainController.GetPlayerLevel(playerIndex);
        if (!playerLevel.Equals (currentPlayerLevel)) {
            GameThriveController.MainController.SendTag (GameThriveTagSet.Level, currentPlayerLevel);
        }

        PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(statistics, playerIndex);
        MissionPackStatisticsController.MainController.UpdateStatisticsForMissionPack(packStatistics, missionPackSet);
        PlayerStatisticsController.MainController.NotifyMissionEnded(completed, isPerfectMission, isWaterMission);
        MissionPackStatisticsController.MainController.NotifyMissionEnded(missionPackSet);

        AnalyticsController.MainController.NotifyCompletedLandingsDimension(statistics.TotalMissions);

        // The leaderboard receives the pack's running total, not this mission's score, and it is
        // reported even after a failure.
        ReportScoreOnLeaderboard(packStatistics.TotalScorePoints, missionPackSet);
    }

    /// <summary>
    /// A pack with no generic configuration reports nothing. The global leaderboard call passes
    /// null for the first identifier and the global Google Play id for the second.
    /// </summary>
    private void ReportScoreOnLeaderboard(int totalPoints, MissionPackSet missionPackSet) {
        MissionPackGenericConfigs configs = GetGenericConfigsFromSet(missionPackSet);
        if (configs == null) {
            return;
        }

        GameCenterCoordinator.MainCoordinator.ReportLeaderboardScore(totalPoints, configs.leaderboardID, configs.googlePlayLeaderboardID);

        if (configs.combineIntoGlobalLeaderboard) {
            GameCenterCoordinator.MainCoordinator.ReportLeaderboardScore(
                    totalPoints,
                    null,
                    GameConstants.MainConstants.GooglePlayGlobalLeaderboardId
            );
        }
    }

    /// <summary>
    /// Returns the first license in LicenseSorting that comes after the last unlocked one and is
    /// active. For example, with sorting [None, A, B, C], last unlocked A and active {A, B}, it
    /// returns B. If the last license is missing from the list, IndexOf gives -1, so the first
    /// active license in the list is returned. LicenseSet.None is returned when nothing qualifies.
    /// </summary>
    private LicenseSet GetUnlockedLicense(PlayerStatistics statistics) {
        LicenseSet lastUnlockedLicense = statistics.LastUnlockedLicense;
        List<LicenseSet> licenseSortings = GameConstants.MainConstants.LicenseSorting;
        int index = licenseSortings.IndexOf(lastUnlockedLicense);
        for(int i = 0; i < licenseSortings.Count; i++) {
            LicenseSet licenseSet = licenseSortings[i];
            if (i > index && statistics.ActiveLicenses.Contains(licenseSet)) {
                    return licenseSet;
            }
        }
        return LicenseSet.None;
    }

    /// <summary>
    /// Activates every license, skipping None, whose poitsToUnlock is at most the player's
    /// TotalScorePoints. Licenses that are already active are not added twice.
    /// </summary>
    private void UpdateActiveLicense(PlayerStatistics statistics) {
        int playerPoints = statistics.TotalScorePoints;
        List<LicenseSet> licenseSortings = GameConstants.MainConstants.LicenseSorting;
        for(int i = 0; i < licenseSortings.Count; i++) {
            LicenseSet licenseSet = licenseSortings[i];
            if (licenseSet.Equals(LicenseSet.None)) {
                continue;
            }
            LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(licenseSet);
            if (!statistics.ActiveLicenses.Contains(licenseSet) && playerPoints >= licenseConfigs.poitsToUnlock) {
                statistics.ActiveLicenses.Add(licenseSet);
            }
        }
    }

    /// <summary>
    /// Each retry costs 300 points, and any penalty over 900 (four or more retries) becomes 1500.
    /// For example, 3 retries cost 900, and 4 retries cost 1500, so a score of 2000 earns 500. The
    /// result is never below zero.
    /// </summary>
    private int GetEarnedExperiencePoints(int retrys, int scorePoints) {
        int retryPenalty = 300*retrys;
        retryPenalty = retryPenalty > 900 ? 1500 : retryPenalty;

        return Mathf.Clamp(scorePoints - retryPenalty, 0, int.MaxValue);
    }

    private DriverClassSet GetPlayerClass(PlayerStatistics statistics) {
        // Stars are weighted by mission rating. For example, two 3-star, one 2-star and one 1-star
        // mission give 6 + 2 + 1 = 9. Ranks are checked from highest to lowest, so the first
        // threshold met wins.
        int stars = statistics.Mission3StarsCount*3 + statistics.Mission2StarsCount*2 + statistics.Mission1StarCount;
        if (stars >= GetRankStars(DriverClassSet.SuperHero)){
            return DriverClassSet.SuperHero;
        }else if (stars >= GetRankStars(DriverClassSet.Hero)){
            return DriverClassSet.Hero;
        }else if (stars >= GetRankStars(DriverClassSet.Captain)){
            return DriverClassSet.Captain;
        }else if (stars >= GetRankStars(DriverClassSet.NationalPilot)){
            return DriverClassSet.NationalPilot;
        }else if (stars >= GetRankStars(DriverClassSet.RegionalPilot)){
            return DriverClassSet.RegionalPilot;
        }else{
            return DriverClassSet.Novice;
        }
    }

    /// <summary>
    /// A rank missing from RankConfigs returns int.MaxValue, which the star total in practice never
    /// reaches.
    /// </summary>
    private int GetRankStars(DriverClassSet rank) {
        foreach (RankConfigs configs in GameConstants.MainConstants.RankConfigs) {
            if (configs.rankSet.Equals(rank)) {
                return configs.rankStars;
            }
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Linear search over the configured packs. It returns null when no pack matches, and callers
    /// must check for that.
    /// </summary>
    public MissionPackGenericConfigs GetGenericConfigsFromSet(MissionPackSet missionPackSet) {
        foreach (MissionPackGenericConfigs configs in GameConstants.MainConstants.MissionPackGenericConfigs) {
            if (configs.missionPackSet.Equals(missionPackSet)) {
                return configs;
            }
        }
        return null;
    }

    #endregion

    #region Gameplay Events

    private void BeginListeningToGameplayEvents() {
        Controller.EndGamePhaseDidBegin += OnEndGamePhaseBegan;
    }

    #endregion

    #region End Game UI Events

    public void BeginListeningToEndGameUIEvents() {
        EndGameUIController endGameController = Controller.EndGameUIController;
        endGameController.MissionFailedContinueDidCall += OnMissionFailContinueButtonClicked;
        endGameController.MissionCompletedContinueDidCall += OnMissionCompleteContinueButtonClicked;
        endGameController.MissionFailedRetryDidCall += OnMissionFailedRestartButtonClicked;
        endGameController.MissionCompletedRetryDidCall += OnMissionCompletedRestartButtonClicked;
    }

    #endregion


    #region Gameplay Notifications

    /// <summary>
    /// Ads load, in-game audio stops and the end-game briefing UI is set up even for replays. A
    /// replay then returns before any report or analytics.
    /// </summary>
    public void OnEndGamePhaseBegan(GameplayController sender, bool completed, bool isReplay, GameplaySharedConfigs sharedConfigs) {
        GameplayLoader.MainLoader.LoadAds();
        Controller.StopAllInGameSamples();
        Controller.BriefingUIController.SetupEndGameUI();
        if (isReplay) {
            return;
        }
        if (completed) {
            SetupMissionStatisticsReportUI();
            Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessView);
        } else {
            Controller.EndGameUIController.SetupMissionFailedUI(missionFailedKeys, true, Controller.EndGameAmbientAudioSource);
            Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedView);
        }
    }

    #endregion

    #region Stop Listening

    /// <summary>
    /// Public and called both from every button handler and from OnGameplayEnded, so it must stay
    /// harmless to call more than once.
    /// </summary>
    public void EndListeningToEndGameUIEvents() {
        EndGameUIController endGameController = Controller.EndGameUIController;
        endGameController.MissionFailedContinueDidCall -= OnMissionFailContinueButtonClicked;
        endGameController.MissionCompletedContinueDidCall -= OnMissionCompleteContinueButtonClicked;
        endGameController.MissionFailedRetryDidCall -= OnMissionFailedRestartButtonClicked;
        endGameController.MissionCompletedRetryDidCall -= OnMissionCompletedRestartButtonClicked;
    }

    private void EndListeningToGameplayEvents() {
        Controller.EndGamePhaseDidBegin -= OnEndGamePhaseBegan;
    }

    #endregion
}
