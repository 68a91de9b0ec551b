using UnityEngine;

/// <summary>
/// An effect of several particle systems, those on its object and below: they all play when it
/// is shown.
/// </summary>
public class MultipleParticleSystem : MonoBehaviour
{
    public void OnEnable()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
        }
    }
}
