/*
 * Specializes LoaderHandlerCoordinator to AirplaneController, adding no members of its own.
 */
using UnityEngine;

public class AirplaneLoaderHandlerCoordinator : LoaderHandlerCoordinator<AirplaneController>
{
}
