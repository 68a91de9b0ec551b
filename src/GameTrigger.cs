using System;
using UnityEngine;

/// <summary>
/// Something that fires in the game, telling its listeners what made it fire.
/// </summary>
public class GameTrigger : MonoBehaviour
{
    public event Action<GameTrigger, object> DidFireWithInstigator;

    protected void Fire(object instigator)
    {
        EventUtilities.NotifyAction(this.DidFireWithInstigator, this, instigator);
    }
}
