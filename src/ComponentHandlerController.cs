/*
 * Declares a generic MonoBehaviour, constrained to Component types, with no members.
 */
using UnityEngine;

public class ComponentHandlerController<ComponentType> : MonoBehaviour where ComponentType : Component
{
				
}
