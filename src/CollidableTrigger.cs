using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires when its trigger box starts touching one of its collidables (any collider when none are
/// set), with that collider as the instigator.
/// </summary>
public class CollidableTrigger : GameTrigger
{
    [SerializeField]
    private List<Collider> collidables = new List<Collider>();

    public void OnTriggerEnter(Collider other)
    {
        if (this.collidables.Count == 0 || this.collidables.Contains(other))
        {
            Fire(other);
        }
    }
}
