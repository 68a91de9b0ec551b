/*
 * Declares a generic MonoBehaviour, constrained to Component types, with no members.
 */
using UnityEngine;

public class LoaderHandlerCoordinator<ComponentType> : MonoBehaviour where ComponentType : Component
{
}
