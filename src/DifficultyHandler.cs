/*
 * Specializes ComponentHandler to DifficultyConfiguration, adding no members of its own.
 */
using UnityEngine;

public class DifficultyHandler : ComponentHandler<DifficultyConfiguration> {

}
