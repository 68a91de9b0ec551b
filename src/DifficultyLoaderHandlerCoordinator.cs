/*
 * Specializes LoaderHandlerCoordinator to DifficultyConfiguration, adding no members of its own.
 */
using UnityEngine;

public class DifficultyLoaderHandlerCoordinator : LoaderHandlerCoordinator<DifficultyConfiguration>
{
}
