using UnityEngine;

/// <summary>
/// Opens the main menu: it starts the pack statistics and the LifecycleHandlers on its object and
/// under it, and after a mission opens the played pack's board again to show the result.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private MainMenuUIController mainMenuUIController;

    private LifecycleHandler[] controlledComponents;

    private LifecycleHandler[] ControlledComponents
    {
        get { return controlledComponents ?? (controlledComponents = GetComponentsInChildren<LifecycleHandler>(true)); }
    }

    public void Start()
    {
        MissionPackStatisticsController.MainController.Initialize();
        StartControlledComponents();
        if (MissionBuildingController.MainController.MissionSelected != null)
        {
            mainMenuUIController.OpenMissionPack(MissionBuildingController.MainController.MissionPackSet);
        }
    }

    public void StartControlledComponents()
    {
        foreach (LifecycleHandler handler in ControlledComponents)
        {
            handler.OnComponentStarted();
        }
    }

    public void EndControlledComponents()
    {
        foreach (LifecycleHandler handler in ControlledComponents)
        {
            handler.OnComponentEnded();
        }
    }
}
