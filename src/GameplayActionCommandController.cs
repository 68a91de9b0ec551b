using UnityEngine;

/// <summary>
/// An action command of the flight: it executes only while the gameplay runs, unpaused and
/// before the end-game phase.
/// </summary>
public class GameplayActionCommandController : ActionCommandController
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
