/*
 * Shakes a Transform around a captured rest pose with a random offset whose range shrinks over
 * time. StartBehaviour records the current local position, the rotation and the starting
 * intensity. Each later call to UpdateShake applies one step, so nothing advances unless it is
 * called every frame from outside. When the intensity reaches zero, the rest pose is restored and
 * the state is cleared through ResetBehaviour.
 */
using UnityEngine;

public class TransformShake : MonoBehaviour
{
    #region Settings

    /// <summary>
    /// Per-axis multipliers on one shared random factor, so all axes move together in fixed
    /// proportions; the rotation factors are read as degrees.
    /// </summary>
    [SerializeField]
    float intensityXPositionFactor;
    public float IntensityXPositionFactor
    {
        get { return intensityXPositionFactor; }
        set { intensityXPositionFactor = value; }
    }
    [SerializeField]
    float intensityYPositionFactor;
    public float IntensityYPositionFactor
    {
        get { return intensityYPositionFactor; }
        set { intensityYPositionFactor = value; }
    }
    [SerializeField]
    float intensityZPositionFactor;
    public float IntensityZPositionFactor
    {
        get { return intensityZPositionFactor; }
        set { intensityZPositionFactor = value; }
    }

    [SerializeField]
    float intensityXRotationFactor;
    public float IntensityXRotationFactor
    {
        get { return intensityXRotationFactor; }
        set { intensityXRotationFactor = value; }
    }
    [SerializeField]
    float intensityYRotationFactor;
    public float IntensityYRotationFactor
    {
        get { return intensityYRotationFactor; }
        set { intensityYRotationFactor = value; }
    }
    [SerializeField]
    float intensityZRotationFactor;
    public float IntensityZRotationFactor
    {
        get { return intensityZRotationFactor; }
        set { intensityZRotationFactor = value; }
    }


    /// <summary>
    /// The shake the decay damping value.
    /// </summary>
    [SerializeField]
    float shakeDecayDamping;
    public float ShakeDecayDamping { get { return shakeDecayDamping; } }

    #endregion

    #region Attributes

    float shakeIntensity;
    float shakeDecayDampingFactor = 1.0f;
    Vector3 initialPosition = Vector3.zero;
    Vector3 initialRotation = Vector3.zero;
    bool isStarted;
    public bool IsStarted
    {
        get
        {
            return isStarted;
        }
    }

    #endregion

    #region General

    /// <summary>
    /// The Transform that is shaken; defaults to this object's own Transform.
    /// </summary>
    [SerializeField]
    Transform controlledTransform;
    public Transform ControlledTransform
    {
        get
        {
            if (controlledTransform == null)
            {
                controlledTransform = transform;
            }
            return controlledTransform;
        }
        set
        {
            controlledTransform = value;
        }
    }


    #endregion

    #region UI

    [SerializeField]
    bool testUIEnabled;

    #endregion

    #region Mono 

    public void Update()
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Clears state without touching the Transform, so calling it mid-shake leaves the object at
    /// its last offset pose.
    /// </summary>
    public void ResetBehaviour()
    {
        shakeIntensity = 0;
        shakeDecayDampingFactor = 1.0f;
        initialPosition = Vector3.zero;
        initialRotation = Vector3.zero;
        isStarted = false;
    }

    public void StartBehaviour(float intensity, float decayDampingFactor)
    {
        shakeIntensity = intensity;
        shakeDecayDampingFactor = decayDampingFactor;
        // When called mid-shake, this captures the already offset pose as the new rest pose.
        initialPosition = ControlledTransform.localPosition;
        initialRotation = ControlledTransform.localRotation.eulerAngles;
        isStarted = true;
    }

    public void UpdateShake()
    {
        if (!isStarted)
        {
            return;
        }
        ApplyShake();
    }

    void ApplyShake()
    {
        float min = -shakeIntensity;
        float max = shakeIntensity;
        // Once the intensity is spent, put the pose back exactly and stop, so later UpdateShake
        // calls do nothing until the next start.
        if (shakeIntensity <= 0)
        {
            ControlledTransform.localPosition = initialPosition;
            ControlledTransform.localRotation = Quaternion.Euler(initialRotation);
            ResetBehaviour();
            return;
        }
        // Uniform in [-intensity, intensity]; e.g. intensity 0.5 with X factor 2 moves X by up to
        // 1 unit either way.
        float factor = min + Random.value * (max - min);
        ControlledTransform.localPosition = initialPosition + new Vector3(intensityXPositionFactor * factor, intensityYPositionFactor * factor, intensityZPositionFactor * factor);
        // Rotation offsets get an extra 1.2 scale: X factor 5 with a factor of 0.5 adds 3 degrees.
        ControlledTransform.localRotation = Quaternion.Euler(initialRotation.x + intensityXRotationFactor * factor * 1.2f, initialRotation.y + intensityYRotationFactor * factor * 1.2f, initialRotation.z + intensityZRotationFactor * factor * 1.2f);
        // Decay scales with frame time: damping 2, start factor 1 and 0.02 s frames take intensity
        // 1 down to zero in 25 steps. If the product is zero or negative, the shake never ends on
        // its own.
        shakeIntensity -= Time.deltaTime * (shakeDecayDamping * shakeDecayDampingFactor);
    }

    #endregion
}
