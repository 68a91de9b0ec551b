using UnityEngine;

/// <summary>
/// Runs the airplane beside it: its flight each fixed step and its model's movements each frame.
/// The airplane itself skips both until it is started and while it is paused.
/// </summary>
[RequireComponent(typeof(AirplaneController))]
public class AirplaneGameplayCoordinator : AirplaneHandler
{
    private AirplaneController Airplane
    {
        get { return GetComponent<AirplaneController>(); }
    }

    public void FixedUpdate()
    {
        this.Airplane.FixedUpdateBehaviour();
    }

    public void Update()
    {
        this.Airplane.UpdateBehaviour();
    }
}
