/*
 * Shows one mission slot on a mission board by reading the mission at its index from the building
 * controller's mission list and setting labels, license icons, weather icon, status text, alert
 * sprites and zone objects to match. RefreshSlot is the entry point: it fills the slot as empty or
 * populated, then applies status, alert sprites and the flash tween in that order. The difficulty
 * level is shared state: a populated slot copies it from the mission, and the alert sprites read
 * it afterwards. OnEnable points the play button's actions at a board object that it looks up by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionSlotUIController : MonoBehaviour {
    [SerializeField] private UILabel destination;
    [SerializeField] private List<UISprite> iconLicenseList;
    [SerializeField] private UISprite iconLicenseLetter;
    [SerializeField] private UILabel iconLicenseLabel;
    [SerializeField] private UISprite iconWeather;
    [SerializeField] private UILabel status;
    [SerializeField] private UILabel statusMayday;
    [SerializeField] private UIButton playMission;
    [SerializeField] private MissionUIIndex missionUIIndex;
    [SerializeField] private List<UISprite> alertSprites;

    private MissionPackConfigs missionPackConfigs;

    [SerializeField]
    private TweenColor flashTweener;

    [SerializeField]
    private GameObject MissionPanel;
    [SerializeField]
    private GameObject MissionZoneArrow;
    [SerializeField]
    private GameObject MissionZoneDot;
    [SerializeField]
    private GameObject MissionZoneOuter;
    [SerializeField]
    private GameObject MissionZoneOff;

    /// <summary>
    /// Exposed only through the read-only SlotRunways property; nothing in this class reads it.
    /// </summary>
    [SerializeField] private List<string> slotRunways;

    private MissionGridUIController missionGrid;
    #region PublicVariables
    public UILabel Destination {
        get {
            return destination;
        }
    }

    public List<UISprite> IconLicenseList {
        get {
            return iconLicenseList;
        }
    }

    public UISprite IconLicenseLetter {
        get {
            return iconLicenseLetter;
        }
    }

    public UILabel IconLicenseLabel {
        get {
            return iconLicenseLabel;
        }
    }

    public UISprite IconWeather {
        get {
            return iconWeather;
        }
    }

    public UILabel Status {
        get {
            return status;
        }
    }

    public UILabel StatusMayday {
        get {
            return statusMayday;
        }
    }

    public UIButton PlayMission {
        get {
            return playMission;
        }
    }

    public MissionPackConfigs MissionPackConfigs {
        get {
            return missionPackConfigs;
        }
        set {
            missionPackConfigs = value;
        }
    }

    /// <summary>
    /// The setter also pushes the value into missionUIIndex, so the index component stays in step
    /// with the slot.
    /// </summary>
    public int MissionIndex {
        get {
            return missionIndex;
        }
        set {
            missionIndex = value;
            missionUIIndex.Index = missionIndex;
        }
    }

    public MissionConfigs Mission {
        get {
            List<MissionConfigs> missions = MissionBuildingController.MainController.Missions;
            // Out-of-range indices, including the default of -1, give null instead of throwing,
            // and RefreshSlot then does nothing.
            if (missionIndex < 0 || missions.Count <= missionIndex) {
                return null;
            }

            return missions[missionIndex];
        }
    }

    public DifficultyLevelSet DifficultyLevel {
        get {
            return difficultyLevel;
        }
        set {
            difficultyLevel = value;
        }
    }
    public List<string> SlotRunways {
        get {
            return slotRunways;
        }
    }

    private MissionGridUIController MissionGrid {
        get {
            // The first controller found is cached. While none exists the field stays null, so
            // each access searches the scene again.
            if (missionGrid == null) {
                missionGrid = FindObjectOfType<MissionGridUIController>();
            }
            return missionGrid;
        }
    }
    #endregion

    /// <summary>
    /// -1 marks a slot with no mission assigned yet.
    /// </summary>
    private int missionIndex = -1;
    private DifficultyLevelSet difficultyLevel = DifficultyLevelSet.Easy;

    public void OnEnable() {
        GameObject missionBoardUI = GameObject.Find("MissionBoardUIController");
        // Every action config on the play button's UIAction is retargeted, so each action the
        // button fires goes to the board object found by name.
        UIAction selectMissionController = playMission.GetComponent<UIAction>();
        foreach (UIActionConfigs actionConfigs in selectMissionController.ActionConfigs) {
            actionConfigs.target = missionBoardUI;
        }
    }

    public void RefreshSlot() {
        // Reset runs before the null check, so a slot with no mission still has its flash tween
        // returned to its start.
        flashTweener.ResetToBeginning();
        if (Mission == null) {
            return;
        }
        if (Mission.Status.Equals(MissionStatusSet.Empty)) {
            ConfigureEmptySlot();
        } else {
            ConfigurePopulatedSlot();
        }
        // These run after the empty or populated setup because ConfigureAlertSprites reads
        // difficultyLevel, which only a populated slot refreshes; an empty slot keeps its previous
        // or default value.
        ConfigureMissionStatus();
        ConfigureAlertSprites();
        FlashSlotIfNeeded();
    }

    private void ConfigureEmptySlot() {
        destination.text = string.Empty;
        foreach (UISprite iconLicense in iconLicenseList) {
            // Clearing every license icon leaves an empty slot showing no license.
            const float OFF_ALPHA = 0f;
            iconLicense.alpha = OFF_ALPHA;
        }
        iconLicenseLetter.enabled = false;
        iconLicenseLabel.text = string.Empty;
        iconWeather.spriteName = string.Empty;
    }

    private void ConfigurePopulatedSlot() {
        // An empty or null city name is shown as is; any other name is used as a localization key.
        destination.text = string.IsNullOrEmpty(Mission.DepartureCityName)
        ? Mission.DepartureCityName
        : Localization.Get(Mission.DepartureCityName);

        LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(Mission.LicenseSet);

        // Each icon is matched by sprite name against the license's icon name. Matching icons get
        // full alpha and the rest are hidden, so more than one could show if sprite names repeat.
        foreach (UISprite iconLicense in iconLicenseList) {
            string iconName = licenseConfigs.licenseIconName;
            bool isIconActive = iconLicense.spriteName.Equals(iconName);
            const float ON_ALPHA = 1f;
            const float OFF_ALPHA = 0f;
            iconLicense.alpha = isIconActive ? ON_ALPHA : OFF_ALPHA;
        }

        iconLicenseLetter.enabled = true;
        string letterKey = licenseConfigs.letterKey;
        LocalizationUtilities.LocalizeLabel(iconLicenseLabel, letterKey);

        iconWeather.spriteName = MissionGrid.GetWeatherIconFromSetName(Mission.Weather.WeatherIconSetName);
        difficultyLevel = Mission.DifficultyLevelSet;
    }

    private void ConfigureAlertSprites() {
        // With fewer than three sprites the alerts are left as they are; only the first three are
        // ever set.
        if (alertSprites.Count < 3) {
            return;
        }
        bool isMayday = Mission.Status.Equals(MissionStatusSet.Mayday);
        bool isMaydayOver = Mission.Status.Equals(MissionStatusSet.MaydayOver);

        for (int colorIndex = 0; colorIndex < 3; colorIndex += 1) {
            // At most one alert shows, and only during Mayday or MaydayOver. For example, if
            // difficultyLevel casts to 2, sprite index 1 is turned on and indices 0 and 2 are
            // turned off.
            bool isAlertActive = (isMayday || isMaydayOver) && colorIndex == (int)difficultyLevel - 1;
            alertSprites[colorIndex].gameObject.SetActive(isAlertActive);
        }
    }

    private void ConfigureMissionStatus() {
        foreach (MissionStatusConfigsSet missionStatusConfigsSet in GameConstants.MainConstants.MissionStatusConfigsSets) {
            // Only the first config whose status matches is applied, because of the break. If none
            // matches, the labels and zone objects keep their earlier state.
            if (missionStatusConfigsSet.missionStatusSet.Equals(Mission.Status)) {
                bool showMayday = Mission.Status.Equals(MissionStatusSet.Mayday);
                bool showMaydayOver = Mission.Status.Equals(MissionStatusSet.MaydayOver);
                bool showMaydayText = showMayday || showMaydayOver;
                // Mayday statuses write into the mayday label and the others into the normal
                // label; only the label in use is left active.
                LocalizationUtilities.LocalizeLabel(showMaydayText ? statusMayday : status, missionStatusConfigsSet.statusKey);
                statusMayday.gameObject.SetActive(showMaydayText);
                status.gameObject.SetActive(!showMaydayText);
                status.color = missionStatusConfigsSet.statusColor;
                playMission.gameObject.SetActive(missionStatusConfigsSet.isActiveMission);
                MissionPanel.SetActive(missionStatusConfigsSet.isActiveMission);
                MissionZoneArrow.SetActive(missionStatusConfigsSet.isActiveMission);
                MissionZoneDot.SetActive(missionStatusConfigsSet.isActiveMission);
                MissionZoneOuter.SetActive(missionStatusConfigsSet.isActiveMission);
                // The "off" zone object is the inverse of the other zone objects, so exactly one
                // of the two looks is shown.
                MissionZoneOff.SetActive(!missionStatusConfigsSet.isActiveMission);
                break;
            }
        }
    }

    private void FlashSlotIfNeeded() {
        bool isMaydayStatus = Mission.Status.Equals(MissionStatusSet.Mayday);
        bool isCompleteStatus = Mission.Status.Equals(MissionStatusSet.Completed);
        bool isFailedStatus = Mission.Status.Equals(MissionStatusSet.Failed);
        // MaydayOver does not trigger a flash; only Mayday, Completed and Failed do.
        bool shouldTriggerFlash = isMaydayStatus || isCompleteStatus || isFailedStatus;
        if (!shouldTriggerFlash) {
            return;
        }
        // The tween is reset again so that it replays from the start each time it is triggered.
        flashTweener.ResetToBeginning();
        flashTweener.PlayForward();
    }
}
