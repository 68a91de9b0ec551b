using UnityEngine;

/// <summary>
/// Fires when any of the collidable triggers on its children fires, with the same instigator.
/// </summary>
public class MultipleCollidableTrigger : GameTrigger
{
    public void OnEnable()
    {
        foreach (CollidableTrigger trigger in GetComponentsInChildren<CollidableTrigger>(true))
        {
            trigger.DidFireWithInstigator += ChildDidFire;
        }
    }

    public void OnDisable()
    {
        foreach (CollidableTrigger trigger in GetComponentsInChildren<CollidableTrigger>(true))
        {
            trigger.DidFireWithInstigator -= ChildDidFire;
        }
    }

    private void ChildDidFire(GameTrigger trigger, object instigator)
    {
        Fire(instigator);
    }
}
