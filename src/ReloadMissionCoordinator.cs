using UnityEngine;

/// <summary>
/// The pop-up shown when the board's pack has no landing left: the pack recharges before it can
/// be played again.
/// </summary>
public class ReloadMissionCoordinator : MonoBehaviour
{
    [SerializeField]
    private GameObject popUp;
    [SerializeField]
    private UILabel packNameLabel;
    [SerializeField]
    private MainMenuUIController mainMenuUIController;

    public void OpenPopUp(MissionPackSet missionPackSet)
    {
        MissionPackConfigsSet pack = GameConstants.MainConstants.GetMissionPackConfigsSet(missionPackSet);
        LocalizationUtilities.LocalizeLabel(packNameLabel, pack.missionPackConfigs.packNameKey);
        popUp.SetActive(true);
    }

    /// <summary>The pop-up's close button: back to the pack board.</summary>
    public void OnCloseButtonClicked()
    {
        popUp.SetActive(false);
        mainMenuUIController.CloseMissionBoard();
    }
}
