using UnityEngine;

/// <summary>
/// A part of a screen whose work its controller starts and ends: the main menu starts its handlers
/// when it opens and ends them before a mission loads.
/// </summary>
public abstract class LifecycleHandler : MonoBehaviour
{
    public abstract void OnComponentStarted();

    public abstract void OnComponentEnded();
}
