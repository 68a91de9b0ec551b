using UnityEngine;

/// <summary>
/// The pop-up of a new rank, shown on the board after a mission that raised the player's rank.
/// </summary>
public class PilotRankUICoordinator : MonoBehaviour
{
    [SerializeField]
    private GameObject rankPopUp;
    [SerializeField]
    private UILabel rankLabel;
    [SerializeField]
    private PlayerProfileUIController playerProfileUIController;

    /// <summary>Shows the new rank when the played mission raised it; true when it does.</summary>
    public bool CheckRank()
    {
        MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
        if (mission == null || !mission.IsRankUp)
        {
            return false;
        }
        DriverClassSet rank = PlayerStatisticsController.MainController.GetPlayerStatistics(0).Class;
        LocalizationUtilities.LocalizeLabel(rankLabel, playerProfileUIController.GetLocalizationKeyFromDriverClass(rank));
        rankPopUp.SetActive(true);
        return true;
    }

    /// <summary>The pop-up's OK button; the button also tells the MissionCoordinator.</summary>
    public void OnOkButtonClicked()
    {
        rankPopUp.SetActive(false);
    }
}
