/*
 * Specializes ComponentHandlerController to AirplaneController, adding no members of its own.
 */
using UnityEngine;

public class AirplaneHandlerController : ComponentHandlerController<AirplaneController>
{
    
}
