/*
 * Declares a PrefabLoader subclass that adds nothing to its base class.
 */
using UnityEngine;

public class AircraftProfileLoader : PrefabLoader
{
}
