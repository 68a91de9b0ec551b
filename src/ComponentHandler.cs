/*
 * Declares a generic MonoBehaviour, constrained to Component types, with no members.
 */
using UnityEngine;

public class ComponentHandler<ComponentType> : MonoBehaviour where ComponentType : Component
{

}
