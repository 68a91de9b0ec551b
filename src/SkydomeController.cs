using UnityEngine;

/// <summary>
/// The sky around the scene, with the sun's light whose direction lights the cockpit.
/// </summary>
public class SkydomeController : MonoBehaviour
{
    [SerializeField]
    private Transform directionalLightPrimary;

    public Transform DirectionalLightPrimary
    {
        get { return this.directionalLightPrimary; }
    }
}
