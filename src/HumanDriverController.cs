/*
 * Declares a DriverController subclass that adds nothing to its base class.
 */
using UnityEngine;

public class HumanDriverController : DriverController
{  
}
