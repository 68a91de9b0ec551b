/*
 * Shows the pre-flight briefing for the selected mission. On enable it shows a loading state and
 * reveals only the airplane sprite that matches the license's unlocked aircraft icon. It then
 * picks tutorial, license or regular mission text. After MissionLoaded is called it hides the
 * loading indicators, plays a ready sound and shows the start button. OnPlayButtonClicked then
 * proceeds just once, sending tutorial analytics when relevant and switching gameplay into the
 * in-game phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BriefingController : MonoBehaviour
{
    #region MONOBEHAVIOUR

    [SerializeField]
    private UILabel topLabel;
    [SerializeField]
    private UILabel bottomLabel;
    [SerializeField]
    private UILabel passengersValueLabel;
    [SerializeField]
    private List<UISprite> airplaneSprites;

    [SerializeField]
    private UISprite loadingIcon;
    [SerializeField]
    private UILabel loadingLabel;

    [SerializeField]
    private UIButton startButton;

    #region MISSION_LABELS

    [SerializeField]
    private string topMissionLabelKey;
    [SerializeField]
    private string bottomMissionLabelKey;

    [SerializeField]
    private string topTutorialLabelKey;
    [SerializeField]
    private string bottomTutorialLabelKey;

    [SerializeField]
    private string topLicenseLabelKey;
    [SerializeField]
    private string bottomLicenseLabelKey;

    #endregion

    /// <summary>
    /// Set by MissionLoaded; OnPlayButtonClicked is ignored until then.
    /// </summary>
    private bool missionLoaded = false;
    private bool missionEnabled = false;

    [SerializeField]
    private AudioSource uiAudioSource;

    public void OnEnable()
    {
        this.missionLoaded = false;
        this.missionEnabled = false;
        this.SetupUI();
    }

    #endregion

    #region PUBLIC_METHODS

    #region UI_SETUP

    private void SetupUI()
    {
        // Loading indicators show and the start button hides until MissionLoaded reverses them.
        this.loadingIcon.gameObject.SetActive(true);
        this.loadingLabel.gameObject.SetActive(true);
        this.startButton.gameObject.SetActive(false);

        // Reads whichever mission MissionBuildingController has selected at enable time, so the
        // selection must be made before this object is enabled.
        MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
        LicenseConfigs licenseConfigSet = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(mission.LicenseSet);
        this.SetupAirplaneSprite(licenseConfigSet);
        this.SetupInfoLabel(mission, licenseConfigSet);
    }

    private void SetupAirplaneSprite(LicenseConfigs licenseConfigSet)
    {
        foreach (var eachSprite in this.airplaneSprites)
        {
            // Matching is by exact sprite name; non-matching sprites get alpha 0 instead of being
            // deactivated, and if none match, all stay invisible.
            bool isCorrect = eachSprite.spriteName.Equals(licenseConfigSet.iconAircraftUnlockedName);
            eachSprite.alpha = isCorrect ? 1 : 0;
        }
    }

    private void SetupInfoLabel(MissionConfigs mission, LicenseConfigs licenseConfigSet)
    {
        if (mission.IsLicenseMission)
        {
            // LicenseE is the license mission TutorialUICoordinator loads for the tutorial, so it
            // gets tutorial text instead of license text.
            if (mission.LicenseSet.Equals(LicenseSet.LicenseE))
            {
                LocalizationUtilities.LocalizeLabel(this.topLabel, this.topTutorialLabelKey);
                LocalizationUtilities.LocalizeLabel(this.bottomLabel, this.bottomTutorialLabelKey);
            }
            else
            {
                LocalizationUtilities.LocalizeLabel(this.topLabel, this.topLicenseLabelKey);
                LocalizationUtilities.LocalizeLabel(this.bottomLabel, this.bottomLicenseLabelKey);
            }
        }
        else
        {
            LocalizationUtilities.LocalizeLabel(this.topLabel, this.topMissionLabelKey);
            LocalizationUtilities.LocalizeLabel(this.bottomLabel, this.bottomMissionLabelKey);
        }
    }

    #endregion

    #region BUTTON LISTENERS

    public void MissionLoaded()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionReady, this.uiAudioSource, false);

        this.loadingIcon.gameObject.SetActive(false);
        this.loadingLabel.gameObject.SetActive(false);
        this.startButton.gameObject.SetActive(true);
        this.missionLoaded = true;
    }

    private void NotifyAnalyticsTutorialIfNeeded()
    {
        MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
        if (mission != null && mission.IsLicenseMission)
        {
            if (mission.LicenseSet.Equals(LicenseSet.LicenseE))
            {
                // Only the LicenseE mission reports the tutorial StartFlight event.
                AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Tutorial, AnalyticsMinorTutorialEventSet.StartFlight, 0f);
            }
        }
    }
    public void OnPlayButtonClicked()
    {
        if (!this.missionLoaded || this.missionEnabled)
        {
            return;
        }

        // Set first so any later click returns at the guard.
        this.missionEnabled = true;

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

        NotifyAnalyticsTutorialIfNeeded();
        GameplayLoader.MainLoader.EnableInGamePhase();
    }

    #endregion

    #endregion
}
