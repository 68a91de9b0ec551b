using UnityEngine;

/// <summary>
/// A part of the gameplay under the GameplayController: the controller sets itself as Controller,
/// then calls OnGameplayStarted and OnGameplayEnded at each flight's start and stop.
/// </summary>
public class GameplayComponent : MonoBehaviour
{
    public GameplayController Controller { get; set; }

    public bool IsGameplayStarted
    {
        get { return this.Controller != null && this.Controller.GameStarted; }
    }

    public bool IsGameplayPaused
    {
        get { return this.Controller != null && this.Controller.Pause; }
    }

    public bool IsEndGamePhase
    {
        get { return this.Controller != null && this.Controller.IsEndGamePhase; }
    }

    public virtual void OnGameplayStarted()
    {
    }

    public virtual void OnGameplayEnded()
    {
    }
}
