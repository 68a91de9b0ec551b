using UnityEngine;

/// <summary>
/// Swings its object to and fro about its forward axis, by angle degrees over period seconds,
/// from its start until StopBehaviour puts it back at rest.
/// </summary>
public class Swinging : MonoBehaviour
{
    [SerializeField]
    private float angle = 3f;
    [SerializeField]
    private float period = 2f;

    private bool stopped;
    private Quaternion restRotation;

    public void Start()
    {
        this.restRotation = this.transform.localRotation;
    }

    public void Update()
    {
        if (this.stopped || this.period <= 0f)
        {
            return;
        }

        float swing = Mathf.Sin(Time.time * 2f * Mathf.PI / this.period) * this.angle;
        this.transform.localRotation = this.restRotation * Quaternion.Euler(0f, 0f, swing);
    }

    public void StopBehaviour()
    {
        if (!this.stopped)
        {
            this.stopped = true;
            this.transform.localRotation = this.restRotation;
        }
    }
}
