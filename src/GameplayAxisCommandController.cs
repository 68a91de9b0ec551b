using UnityEngine;

/// <summary>
/// An axis command of the flight: it executes only while the gameplay runs, unpaused and before
/// the end-game phase.
/// </summary>
public class GameplayAxisCommandController : AxisCommandController
{
    [SerializeField]
    protected GameplayController gameplayController;

    public override bool CanExecute
    {
        get
        {
            return base.CanExecute && this.gameplayController != null && this.gameplayController.GameStarted
                && !this.gameplayController.Pause && !this.gameplayController.IsEndGamePhase;
        }
    }
}
