using UnityEngine;

/// <summary>
/// The licence pop-ups of the board: a licence won by its exam mission, and a licence whose points
/// are reached but whose exam is not passed yet.
/// </summary>
public class LicenseCoordinator : MonoBehaviour
{
    [SerializeField]
    private GameObject unlockedLicensePopUp;
    [SerializeField]
    private UILabel unlockedLicenseLabel;
    [SerializeField]
    private GameObject lockedLicensePopUp;
    [SerializeField]
    private UILabel lockedLicenseLabel;

    /// <summary>Shows the licence of a passed licence mission; true when it does.</summary>
    public bool CheckUnlockedLicense()
    {
        MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
        if (mission == null || !mission.Status.Equals(MissionStatusSet.Completed))
        {
            return false;
        }
        ShowLicense(unlockedLicensePopUp, unlockedLicenseLabel, mission.LicenseSet);
        return true;
    }

    /// <summary>Shows the first licence, in sorting order, that is active but not unlocked; true when it does.</summary>
    public bool CheckLockedLicense()
    {
        PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        foreach (LicenseSet licenseSet in GameConstants.MainConstants.LicenseSorting)
        {
            if (statistics.ActiveLicenses.Contains(licenseSet) && !statistics.UnlockedLicenses.Contains(licenseSet))
            {
                ShowLicense(lockedLicensePopUp, lockedLicenseLabel, licenseSet);
                return true;
            }
        }
        return false;
    }

    /// <summary>The unlocked pop-up's OK button; the button also tells the MissionCoordinator.</summary>
    public void OnUnlockedOkButtonClicked()
    {
        unlockedLicensePopUp.SetActive(false);
    }

    /// <summary>The locked pop-up's later button; the button also tells the MissionCoordinator.</summary>
    public void OnLockedLaterButtonClicked()
    {
        lockedLicensePopUp.SetActive(false);
    }

    private void ShowLicense(GameObject popUp, UILabel label, LicenseSet licenseSet)
    {
        LicenseConfigs configs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(licenseSet);
        LocalizationUtilities.LocalizeLabel(label, configs.letterKey);
        popUp.SetActive(true);
    }
}
