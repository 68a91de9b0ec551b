using UnityEngine;

/// <summary>
/// Holds the flight's commands and their input handlers: at each flight's start the commands set
/// up their handlers again, so no input read before the flight carries into it.
/// </summary>
public class InputCoordinator : GameplayComponent
{
    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        foreach (CommandController command in GetComponentsInChildren<CommandController>())
        {
            command.OnEnable();
        }
    }
}
