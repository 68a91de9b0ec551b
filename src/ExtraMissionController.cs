using UnityEngine;

/// <summary>
/// The offer of an extra mission in a locked pack, made after enough landings. The landings count
/// towards the next offer once this one is closed.
/// </summary>
public class ExtraMissionController : MonoBehaviour
{
    [SerializeField]
    private GameObject popUp;
    [SerializeField]
    private UILabel packNameLabel;
    [SerializeField]
    private MainMenuUIController mainMenuUIController;

    public bool IsOpened
    {
        get { return popUp.activeSelf; }
    }

    public void OpenPopUp(MissionPackSet missionPackSet)
    {
        MissionPackConfigsSet pack = GameConstants.MainConstants.GetMissionPackConfigsSet(missionPackSet);
        LocalizationUtilities.LocalizeLabel(packNameLabel, pack.missionPackConfigs.packNameKey);
        popUp.SetActive(true);
    }

    public void OnCloseButtonClicked()
    {
        popUp.SetActive(false);
        mainMenuUIController.ElapsedLandingsToExtraMission = 0;
    }
}
