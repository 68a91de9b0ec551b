using UnityEngine;

/// <summary>
/// Reads one input method and hands it to its command, which sets itself as Command; it reads
/// only while enabled, with a command, and with its method among the configured ones.
/// </summary>
public abstract class InputHandler<T> : MonoBehaviour where T : CommandController
{
    /// <summary>Whether the input is read on fixed steps rather than on frames.</summary>
    [SerializeField]
    protected bool fixedUpdate;

    public T Command { get; set; }

    protected abstract InputMethodSet InputMethod { get; }

    protected bool IsEnabled
    {
        get { return this.enabled && this.Command != null && InputConfiguration.InputMethods.Contains(this.InputMethod); }
    }

    /// <summary>Forgets what was read so far.</summary>
    public virtual void Reset()
    {
    }
}
