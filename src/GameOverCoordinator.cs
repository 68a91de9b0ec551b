/*
 * Subscribes to the airplane's crash trigger, its hits and the score coordinator's failed landings
 * when a flight starts, and removes them and cancels pending invokes when it ends. isGameOver
 * latches the first outcome, so a later crash or failure cannot override a completion or an
 * earlier failure. Each outcome schedules StartGameOverBehaviour through a named Invoke.
 */
using UnityEngine;

/// <summary>
/// Ends the flight: completed once the airplane has landed and come to a stop; failed when it
/// crashes, is shot down or its landing fails. The end-game phase follows after gameOverDelay
/// seconds, so the last moments show.
/// </summary>
public class GameOverCoordinator : GameplayComponent
{
    [SerializeField]
    private float gameOverDelay = 2f;

    private bool isGameOver;
    private bool isMissionCompleted;

    public bool IsMissionCompleted
    {
        get { return this.isMissionCompleted; }
    }

    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        this.isGameOver = false;
        this.isMissionCompleted = false;
        // Paired with the removals in OnGameplayEnded, so each flight adds every handler once.
        this.Controller.AirplaneController.CrashTrigger.DidFireWithInstigator += AirplaneCrashed;
        this.Controller.AirplaneController.AirplaneHit += AirplaneHit;
        this.Controller.ScoreCoordinator.LandingDidFail += LandingFailed;
    }

    public override void OnGameplayEnded()
    {
        base.OnGameplayEnded();

        // Drops a pending EndMissionCompleted or EndMissionFailed, so a flight that ends before
        // the delay passes does not start the game-over behaviour afterwards.
        CancelInvoke();
        this.Controller.AirplaneController.CrashTrigger.DidFireWithInstigator -= AirplaneCrashed;
        this.Controller.AirplaneController.AirplaneHit -= AirplaneHit;
        this.Controller.ScoreCoordinator.LandingDidFail -= LandingFailed;
    }

    public void FixedUpdate()
    {
        if (!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase || this.isGameOver)
        {
            return;
        }

        AirplaneController airplane = this.Controller.AirplaneController;
        // Completion needs both ground contact and a speed at or below zero. For example, rolling
        // at 3 km/h on the runway waits for a later step.
        if (airplane.IsGrounded && airplane.SpeedInKmH <= 0f)
        {
            this.isGameOver = true;
            this.isMissionCompleted = true;
            // Invoke finds the method by this name string, so renaming the method means changing
            // the string too.
            Invoke("EndMissionCompleted", this.gameOverDelay);
        }
    }

    private void AirplaneCrashed(GameTrigger trigger, object instigator)
    {
        Crash();
    }

    private void AirplaneHit(int preDamageHpPercentage, int currentHpPercentage)
    {
        // A hit that leaves 0 percent or less crashes the airplane: 40 down to 0 crashes, 40 down
        // to 5 does not.
        if (currentHpPercentage <= 0)
        {
            Crash();
        }
    }

    /// <summary>The airplane explodes and stops where it is.</summary>
    private void Crash()
    {
        // Checks the latch before the explosion, because Fail alone would not stop a second
        // explosion.
        if (this.isGameOver || !IsGameplayStarted)
        {
            return;
        }

        AirplaneController airplane = this.Controller.AirplaneController;
        airplane.AirplaneExplosion();
        // A kinematic body is no longer moved by physics, so the wreck stays where it is.
        airplane.AircraftBody.isKinematic = true;
        Fail(MissionFailedCauseSet.ErrorCause10);
    }

    private void LandingFailed(ScoreCoordinator sender, MissionFailedCauseSet cause)
    {
        Fail(cause);
    }

    private void Fail(MissionFailedCauseSet cause)
    {
        if (this.isGameOver)
        {
            return;
        }

        this.isGameOver = true;
        this.Controller.EndGameUIController.FailedCause = cause;
        this.Controller.NotifyMissionFailedCauseAnalytics(cause);
        Invoke("EndMissionFailed", this.gameOverDelay);
    }

    private void EndMissionCompleted()
    {
        this.Controller.StartGameOverBehaviour(true);
    }

    private void EndMissionFailed()
    {
        this.Controller.StartGameOverBehaviour(false);
    }
}
