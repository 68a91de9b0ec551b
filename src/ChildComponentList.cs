using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The components of a type on the children of an object, in hierarchy order; the object's own
/// components are left out. Inactive children count only with includeInactive.
/// </summary>
public class ChildComponentList<T> : List<T> where T : Component
{
    public ChildComponentList(GameObject parent, bool includeInactive)
    {
        foreach (T component in parent.GetComponentsInChildren<T>(includeInactive))
        {
            if (component.gameObject != parent)
            {
                this.Add(component);
            }
        }
    }
}
