using UnityEngine;

/// <summary>
/// A command that input handlers on its object and below carry out: a plain action, a value
/// change or an axis. It runs only while it can execute.
/// </summary>
public class CommandController : MonoBehaviour
{
    public virtual bool CanExecute
    {
        get { return this.isActiveAndEnabled; }
    }

    public virtual void OnEnable()
    {
    }

    /// <summary>
    /// Makes this command the one its handlers of type T carry out, each reset so no input read
    /// before carries over.
    /// </summary>
    public void SetupInputHandlers<T>(T command) where T : CommandController
    {
        foreach (InputHandler<T> handler in GetComponentsInChildren<InputHandler<T>>(true))
        {
            handler.Command = command;
            handler.Reset();
        }
    }

    public virtual void Execute()
    {
    }

    public virtual void Execute(float value)
    {
    }

    public virtual void Execute(Vector3 axis)
    {
    }
}
