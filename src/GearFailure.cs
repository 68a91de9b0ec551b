using UnityEngine;

/// <summary>
/// The gear failure of the airplane it sits on: enabled when the mission breaks the gear. The
/// airplane and the HUD read it: the gear is then broken, ground steering is halved and the
/// brakes stay off.
/// </summary>
public class GearFailure : MonoBehaviour
{
}
