/*
 * Declares a DifficultyHandler subclass that adds nothing to its base class.
 */
using UnityEngine;

public class DifficultyGameplayCoordinator : DifficultyHandler
{
}
