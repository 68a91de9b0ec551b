/*
 * Drives the first-run tutorial. On enable it stores the build version under a preference key,
 * resets state and subscribes to the hint controller's forward button. It then shows the tutorial
 * UI 0.1 s later and sends the first analytics event. Each forward press sends the next queued
 * event. The first press that reports the steps over hides the quad root and loads the LicenseE
 * mission. OnDisable unsubscribes and cancels the pending show.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialUICoordinator: MonoBehaviour {

    [SerializeField]
    private GenericTutorialHintController genericTutorialHintController;
    [SerializeField]
    private UIWidget tutorialUIRoot;
    [SerializeField]
    private GameObject tutorialQuadRoot;

    [SerializeField]
    private List<AnalyticsMinorTutorialEventSet> analyticsTutorialEventSets;

    private bool missionLoaded = false;

    private int analyticsIndex = 0;
    #region MONOBEHAVIOUR

    public void OnEnable()
    {
        string versionString = NativeToolkitManager.SharedManager.GetBuildVersion();
        PlayerPrefsUtilities.SetString("releaseNotesEnabled", versionString);
        this.missionLoaded = false;
        this.analyticsIndex = 0;
        this.BeginListeningToGenericTutorialEvents();
        // Cancelling first keeps a quick disable and re-enable from queuing two EnableTutorial
        // calls.
        this.CancelInvoke("EnableTutorial");
        // Invoke looks the method up by name, so renaming EnableTutorial stops it running without
        // any compile error.
        this.Invoke("EnableTutorial", .1f);
    }
    public void OnDisable()
    {
        this.EndListeningToGenericTutorialEvents();
        this.CancelInvoke("EnableTutorial");
    }

    #endregion

    #region PUBLIC_METHODS

    public void EnableTutorial()
    {
        this.tutorialUIRoot.gameObject.SetActive(true);
        NotifyTutorialAnalitics();
    }

    #endregion

    #region CONTROLLER_BUTTONS

    private void UIControllerButtonPressed(bool stepsOver)
    {
        // missionLoaded makes the mission load at most once per enable, even if further presses
        // report the steps over.
        if (!this.missionLoaded && stepsOver)
        {
            missionLoaded = true;
            tutorialQuadRoot.gameObject.SetActive(false);
            this.LoadTutorialMission();
        }
    }

    #endregion

    #region PRIVATE_METHODS

    #region MISSION

    private void LoadTutorialMission()
    {
        MissionBuildingController.MainController.MissionPackSet = MissionPackSet.Afghanistan;

        MissionConfigs tutorialMission = MissionBuildingController.MainController.ConfigureLicenseMission(MissionPackSet.Afghanistan, LicenseSet.LicenseE);
        tutorialMission.Status = MissionStatusSet.Mayday;
        // MissionSelected is set before loading because BriefingController reads it from
        // MissionBuildingController when it sets up.
        MissionBuildingController.MainController.MissionSelected = tutorialMission;
        GameplayLoader.MainLoader.LoadMission(tutorialMission);
    }

    #endregion

    #region GENERIC_TUTORIAL_LISTENER

    private void BeginListeningToGenericTutorialEvents()
    {
        // Subscribed in OnEnable and removed in OnDisable, so the handler is attached at most once
        // while enabled.
        this.genericTutorialHintController.ForwardButtonPressed += OnForwardButtonPressed;
    }

    public void OnForwardButtonPressed(GenericTutorialHintController sender, bool stepsOver)
    {
        this.UIControllerButtonPressed(stepsOver);
        // Runs on every forward press, including the last one: analyticsTutorialEventSets holds one
        // entry for enabling plus one per step, and presses past them send nothing.
        NotifyTutorialAnalitics();
    }

    private void EndListeningToGenericTutorialEvents()
    {
        this.genericTutorialHintController.ForwardButtonPressed -= OnForwardButtonPressed;
    }

    private void NotifyTutorialAnalitics()
    {
        if (analyticsIndex >= analyticsTutorialEventSets.Count) return;
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Tutorial, analyticsTutorialEventSets[analyticsIndex], 0f);
        // It resets only in OnEnable.
        analyticsIndex++;
    }
    #endregion

    #endregion
}
