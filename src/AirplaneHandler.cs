/*
 * Specializes ComponentHandler to AirplaneController, adding no members of its own.
 */
using UnityEngine;

public class AirplaneHandler : ComponentHandler<AirplaneController> {

}
