/*
 * Drives one player aircraft. A tilt vector (accelerationActual) becomes aileron, elevator and
 * rudder values that rotate and slide the transform directly. Throttle, flaps, gear and brakes are
 * fed into AircraftPhysics, and landing phases, mass changes, damage and visual and audio effects
 * are handled here too. The usual order is SetupAirplane for a mission, then
 * StartAirplaneBehaviour, which selects the terrain configs and sets started. External code then
 * calls FixedUpdateBehaviour and UpdateBehaviour every step, and ResetAirplane ends the run.
 * Damage depends on the glidepath, airstrip and navigator, and the landing phase flags gate both
 * mass changes and damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(GearFailure))]
[RequireComponent(typeof(EngineFailure))]
public class AirplaneController : MonoBehaviour
{
    /// <summary>
    /// Base reverse-throttle scale. It is multiplied by landingSlowFactorBrakesNReverse in
    /// LandingSlowFactorReverse, which scales both each reverse-throttle increment and the reverse
    /// cap.
    /// </summary>
    private readonly float landingSlowFactorReverse = 0.23f;
    /// <summary>
    /// Base brake scale. It is multiplied by landingSlowFactorBrakesNReverse in
    /// LandingSlowFactorBrakes before it scales the brake output.
    /// </summary>
    private readonly float landingSlowFactorBrakes = 2.7f;
    /// <summary>
    /// Shared multiplier for both landing slow factors. It is set from outside through its property
    /// and put back to 1 by StartAirplaneBehaviour and ResetAirplane.
    /// </summary>
    private float landingSlowFactorBrakesNReverse = 1f;

    [SerializeField]
    private float totalHP;
    /// <summary>
    /// Restored to totalHP in OnEnable. TakeDamage lowers it and keeps it from going below 0.
    /// </summary>
    private float currentHP;

    /// <summary>
    /// While the flaps effect runs, carStyleSpeed drops by flapsEffectVelocity per second for about
    /// this many seconds. With the defaults 1.5 s and 3, that is roughly a 4.5 km/h loss.
    /// </summary>
    [SerializeField]
    private float flapsEffectDuration = 1.5f;
    [SerializeField]
    private float flapsEffectVelocity = 3f;

    /// <summary>
    /// UpdateAircraft applies axis-driven roll only while this is false and the aircraft is
    /// airborne. elevatorEnabled plays the same role for pitch.
    /// </summary>
    [SerializeField]
    private bool aileronsEnabled;
    [SerializeField]
    private bool elevatorEnabled;
    /// <summary>
    /// Tilt input set from outside. The x part drives ailerons and rudder, y drives the elevator,
    /// and z goes to GameUtilities.GetAxisYFactor together with neutralPitchAngle.
    /// </summary>
    private Vector3 accelerationActual;

    /// <summary>
    /// Scales accelerationActual.x for the rudder. On the ground it is further multiplied by the
    /// terrain's rudderRangeFactor, and halved while GearFailure is enabled.
    /// </summary>
    [SerializeField]
    private float rudderRangeScale;

    /// <summary>
    /// Set from the pitchAngle argument of StartAirplaneBehaviour, and zeroed by OnEnable,
    /// SetupAirplane and ResetAirplane.
    /// </summary>
    private float neutralPitchAngle;
    [SerializeField]
    private float elevatorRangeScale;
    [SerializeField]
    private float aileronsRangeScale;

    /// <summary>
    /// UpdateMassBySpeed raises mass toward initialMass times this value as the aircraft gets
    /// slower than its limit.
    /// </summary>
    [SerializeField]
    private float maxSpeedMassMultiplier = 1.5f;
    /// <summary>
    /// During pre-landing, mass ramps from initialMass toward initialMass times this value over
    /// preLandingTimeDuration seconds.
    /// </summary>
    [SerializeField]
    private float maxPreLandingMassMultiplier = 1.3f;
    private float preLandingTimeDuration = 15f;
    [SerializeField]
    private float windAdjustFactor = 1f;

    /// <summary>
    /// The normalized throttle target (0 to 1) is mapped linearly onto the range from
    /// throttleRangeMin to throttleRangeMax.
    /// </summary>
    [SerializeField]
    private float throttleRangeMin;
    [SerializeField]
    private float throttleRangeMax;
    /// <summary>
    /// Normalized throttle target. lastThrottleValue is where the current ramp started,
    /// lerpThrottleValue is the interpolated value, and lerpThrottleT is the ramp progress.
    /// </summary>
    private float throttleValue;

    private float lastThrottleValue;

    private float lerpThrottleValue;
    private float lerpThrottleT;

    /// <summary>
    /// Each read of ThrottleValue advances lerpThrottleT by fixedDeltaTime times this value. For
    /// example, a factor of 2 with 0.02 s steps adds 0.04 per read, so the ramp takes 25 reads.
    /// </summary>
    [SerializeField]
    private float throttleDampingFactor;

    [SerializeField]
    private float reverseThrottleValueMax;
    [SerializeField]
    private float reverseThrottleValueMin;

    [SerializeField]
    private float reverseThrottleIncrementScale;
    /// <summary>
    /// Accumulated reverse thrust, kept within the reverse limits. ReverseThrottleValue returns it
    /// negated.
    /// </summary>
    private float reverseThrottleValue;

    [SerializeField]
    private bool flapsEnabled;
    /// <summary>
    /// Latched true by FlapsValue once the flaps output reaches its maximum. gearDown is latched
    /// the same way by GearValue, and is cleared in StartAirplaneBehaviour and ResetAirplane.
    /// </summary>
    private bool flapsDown;

    [SerializeField]
    private bool gearEnabled;
    private bool gearDown;

    [SerializeField]
    private bool brakesEnabled;

    [SerializeField]
    private bool reverseThrottleEnabled;

    /// <summary>
    /// Upper limit for the flaps output. It is cut to 40% while FlapsFailure is enabled.
    /// </summary>
    [SerializeField]
    private float maxFlapsExtension;

    [SerializeField]
    private float maxGearExtension;

    [SerializeField]
    private float maxBrakesValue;

    /// <summary>
    /// Per-terrain tuning. GetLandingConfigsByTerrain returns the first entry whose terrainSet
    /// matches, so this list must hold an entry for every terrain passed to StartAirplaneBehaviour.
    /// </summary>
    [SerializeField]
    private List<TerrainAircraftConfigs> terrainAircraftConfigs;

    /// <summary>
    /// StartAirplaneBehaviour subscribes OnGroundReached to this trigger, and ResetAirplane
    /// unsubscribes it.
    /// </summary>
    [SerializeField]
    private CollidableTrigger groundTrigger;

    // Landing
    [SerializeField]
    private bool isGrounded;

    /// <summary>
    /// While its CurrentPathPoint is null, no glidepath damage is applied and InterpolationFactor
    /// returns 0.
    /// </summary>
    [SerializeField]
    private GlidepathNavigator glidePathNavigator;
    [SerializeField]
    private float rebalanceSmoothDampTime = 0.7f;
    public float RebalanceSmoothDampTime {
        get { return rebalanceSmoothDampTime; }
    }

    /// <summary>
    /// Its localPosition is switched between initialCenterPosition in flight and
    /// centerOfMassLandingPosition once landing starts.
    /// </summary>
    [SerializeField]
    private Transform aircraftCenter;

    /// <summary>
    /// Lower clamp for the flaps output, and the value sent to physics while flaps are off.
    /// </summary>
    [SerializeField]
    private float initialFlapsExtension;

    /// <summary>
    /// Maximum bank angle in degrees. The smoothed roll value 0 maps to -range and 1 maps to
    /// +range.
    /// </summary>
    [SerializeField]
    private float rotationZAngleRange;
    /// <summary>
    /// Yaw rate in degrees per second at full aileron deflection. It is added to lastRotationLocalY
    /// each fixed step.
    /// </summary>
    [SerializeField]
    private float rotationYFactorRange;
    /// <summary>
    /// Sideways slide speed along transform.right at full aileron deflection.
    /// </summary>
    [SerializeField]
    private float translationXFactorRange;
    /// <summary>
    /// Smoothed aileron value from the previous step. SetupAxisValue starts it at 0.5, the neutral
    /// midpoint of the 0 to 1 axis.
    /// </summary>
    private float aileronsValuePrevious;
    [SerializeField]
    private float aileronsSmoothTime;
    private float rollValuePrevious;
    [SerializeField]
    private float rollSmoothTime;
    [SerializeField]
    private float rotationXAngleRange;
    private float elevatorValuePrevious;
    /// <summary>
    /// Weight given to the new elevator reading in the low-pass blend. 1 means no smoothing, and 0
    /// freezes the elevator at its previous value.
    /// </summary>
    [SerializeField]
    private float lowPassElevator;
    [SerializeField]
    private GameObject aircraftModelViewRoot;
    [SerializeField]
    private Transform cameraParentExternal;
    [SerializeField]
    private Transform cameraParentInternal;
    [SerializeField]
    private Transform cameraLookAtExternal;
    [SerializeField]
    private Transform cameraLookAtInternal;
    /// <summary>
    /// FixedUpdateBehaviour and UpdateBehaviour do nothing until this is true.
    /// StartAirplaneBehaviour sets it last.
    /// </summary>
    private bool started;
    /// <summary>
    /// These control-surface transforms are rotated only for display, relative to the rest
    /// rotations captured on first use.
    /// </summary>
    [SerializeField]
    private List<Transform> aileronsLeft;
    [SerializeField]
    private List<Transform> aileronsRight;
    [SerializeField]
    private List<Transform> elevators;
    [SerializeField]
    private List<Transform> rudders;
    [SerializeField]
    private Animator viewModelAnimator;
    [SerializeField]
    private ChildBehaviour childBehaviour;
    [SerializeField]
    private MultipleCollidableTrigger crashTrigger;
    private bool isPaused;
    /// <summary>
    /// Base body mass. Setting it through InitialMass also resets defaultMass.
    /// </summary>
    [SerializeField]
    private float initialMass;
    /// <summary>
    /// Lower end of the speed-mass interpolation, and the mass used while the autopilot is active.
    /// </summary>
    private float defaultMass;
    [SerializeField]
    private Vector3 initialCenterPosition;
    [SerializeField]
    private Vector3 centerOfMassLandingPosition;
    /// <summary>
    /// Set by ApplyPreLandingBehaviour and cleared by ApplyLandingBehaviour. While it is set,
    /// glidepath damage is suppressed.
    /// </summary>
    private bool preLandingPhaseStarted;
    private bool landingPhaseStarted;
    /// <summary>
    /// Seconds spent in pre-landing. UpdatePreLandingBehaviour uses it to drive the mass ramp.
    /// </summary>
    private float preLandingElapsedTime;
    [SerializeField]
    private float shakeFactor;
    /// <summary>
    /// Added to takeOffSpeed to give the starting speed in km/h.
    /// </summary>
    [SerializeField]
    private float initialSpeedOffset;
    /// <summary>
    /// Forward speed in km/h. The body velocity is set to this divided by 3.6 to get metres per
    /// second.
    /// </summary>
    private float carStyleSpeed;
    private TerrainTypeSet terrainSet;
    /// <summary>
    /// Chosen from terrainAircraftConfigs in StartAirplaneBehaviour, and null outside a run.
    /// UpdateAircraft reads it every step without a null check.
    /// </summary>
    private TerrainAircraftConfigs currentTerrainConfigs;
    /// <summary>
    /// Heading accumulated by UpdateRollByAxis, so yaw builds up from this value rather than being
    /// read back from Euler angles each step.
    /// </summary>
    private float lastRotationLocalY;
    [SerializeField]
    private float takeOffSpeed;
    [SerializeField]
    private float landingSpeed;
    [SerializeField]
    private float cameraExternalOffsetX;
    [SerializeField]
    private float cameraExternalOffsetY;
    [SerializeField]
    private float cameraExternalOffsetZ;
    [SerializeField]
    private TrailRenderer wingTrailRenderer;
    [SerializeField]
    private List<MultipleParticleSystem> engineDamageParticlesLeft;
    [SerializeField]
    private List<MultipleParticleSystem> engineDamageParticlesRight;
    [SerializeField]
    private Swinging swingingMesh;

    // Landing Effects
    [SerializeField]
    private MultipleParticleSystem asphaltNoGearParticles;
    [SerializeField]
    private MultipleParticleSystem dirtNoGearParticles;
    [SerializeField]
    private MultipleParticleSystem waterParticles;
    [SerializeField]
    private MultipleParticleSystem dirtParticles;
    [SerializeField]
    private TrailRenderer waterTrail;

    private float flapsElapsedTime;
    private bool flapsEffectOn;
    private float currentAileronsVelocity;
    private float currentRollVelocity;

    // Audio Sources
    [SerializeField]
    private AudioSource engineAudioSource;
    [SerializeField]
    private AudioSource engineFailureAudioSource;
    [SerializeField]
    private AudioSource genericAudioSource;
    [SerializeField]
    private AudioSource antiAirAudioSource;

    private float speedMass;

    [SerializeField]
    private AirplaneTextureRandomizer textureRandomizer;

    [SerializeField]
    private Vector2 cockpitScaleMaxSpeedOffset;
    [SerializeField]
    private Vector2 cockpitScaleMinSpeedOffset;

    /// <summary>
    /// Glidepath damage band. Damage applies only when the distance from the internal camera anchor
    /// to the ideal glidepath position is strictly between distanceMin and distanceMax.
    /// </summary>
    [SerializeField]
    private float distanceMin;
    [SerializeField]
    private float distanceMax;
    /// <summary>
    /// Damage per hit, interpolated across the band by InterpolationFactor. damageFrequencyMin and
    /// damageFrequencyMax are the matching hits per second.
    /// </summary>
    [SerializeField]
    private float damageMin;
    [SerializeField]
    private float damageMax;
    [SerializeField]
    private float damageFrequencyMin;
    [SerializeField]
    private float damageFrequencyMax;
    /// <summary>
    /// Multiplies the requested shake intensity before it reaches airplaneShake.
    /// cameraShakeIntensityFactor does the same for the NeedCameraShake event.
    /// </summary>
    [SerializeField]
    private float shakeIntensityFactor;
    [SerializeField]
    private float cameraShakeIntensityFactor;

    [SerializeField]
    private TransformShake airplaneShake; // Actual Shake Component

    [SerializeField]
    private ParticleSystem airplaneExplosion;
    /// <summary>
    /// One shared particle system. PlayExplosion moves it to a random explosion point before each
    /// play.
    /// </summary>
    [SerializeField]
    private ParticleSystem explosion;
    [SerializeField]
    private ParticleSystem damageExplosion;
    private float explosionTimer;

    /// <summary>
    /// The children of these objects are the possible explosion points. The first-person set is
    /// used while IsInternalCamera is true.
    /// </summary>
    [SerializeField]
    private GameObject thirdPersonExplosionsPlaceHolder;
    [SerializeField]
    private GameObject firstPersonExplosionsPlaceHolder;
    private bool isInternalCamera;
    private ChildComponentList<Transform> explosionsPositions;

    public bool IsInternalCamera
    {
        get { return isInternalCamera; }
        set { isInternalCamera = value; }
    }

    /// <summary>
    /// Rebuilt from the active placeholder on every read, so a camera switch takes effect at the
    /// next explosion.
    /// </summary>
    public ChildComponentList<Transform> ExplosionsPositions
    {
        get
        {
            if (IsInternalCamera)
            {
                explosionsPositions = new ChildComponentList<Transform>(FirstPersonExplosionsPlaceHolder, true);
            }
            else
            {
                explosionsPositions = new ChildComponentList<Transform>(ThirdPersonExplosionsPlaceHolder, true);
            }

            return explosionsPositions;
        }
    }

    /// <summary>
    /// Carries the life percentage before and after each hit.
    /// </summary>
    public event Action<int, int>
        AirplaneHit;

    private float currentDamage;
    /// <summary>
    /// Hits per second currently in use. damageTimer counts down to the next hit.
    /// </summary>
    private float currentDamageFrequency;
    private float damageTimer;
    /// <summary>
    /// When true, the next damaging step reloads damageTimer from the current frequency before
    /// counting down.
    /// </summary>
    private bool timerNeedRefresh;
    /// <summary>
    /// airstrip, glidepath and airplaneShadow are filled only through write-only properties and
    /// must be assigned before they are used.
    /// </summary>
    private AirstripController airstrip;
    private GlidepathController glidepath;
    private Projector airplaneShadow;
    [SerializeField]
    private float stallMassThreshold;
    /// <summary>
    /// Its material's dynamic friction follows the brake output. Its bounds are used by
    /// GroundAlign, and it stops being a trigger when landing begins.
    /// </summary>
    [SerializeField]
    private BoxCollider frictionCollider;
    private bool takingDamage;
    /// <summary>
    /// True for autopilotDamageDelayTime seconds after the autopilot turns off, which gives a grace
    /// period with no damage.
    /// </summary>
    private bool autopilotDamageDelay;
    /// <summary>
    /// AutopilotActive as seen in the previous damage step, used to detect the moment the autopilot
    /// switches off.
    /// </summary>
    private bool previouslyAutoPiloting;
    /// <summary>
    /// Carries the camera shake intensity and the decay damping.
    /// </summary>
    public event Action<float, float>
        NeedCameraShake;

    #region Shake Effect
    /// <summary>
    /// Rest rotations of the control surfaces, captured once by SetupStartingRotations.
    /// </summary>
    private List<Quaternion> aileronsLeftStartingRotation = new List<Quaternion>();
    private List<Quaternion> aileronsRightStartingRotation = new List<Quaternion>();
    private List<Quaternion> elevatorsStartingRotation = new List<Quaternion>();
    private List<Quaternion> ruddersStartingRotation = new List<Quaternion>();
    private Vector3 defaultRotationRelative = Vector3.zero;
    private float autopilotDamageDelayTime = 1f;
    #endregion

    /// <summary>
    /// Looked up with GetComponent on every access. AircraftPhysics is not in the RequireComponent
    /// list, so it must be added to the same GameObject separately.
    /// </summary>
    public AircraftPhysics Aircraft
    {
        get { return GetComponent<AircraftPhysics>(); }
    }

    public float TotalHP
    {
        get { return totalHP; }
    }

    public float CurrentHP
    {
        get { return currentHP; }
    }

    /// <summary>
    /// Floors the ratio. For example, 149 of 200 HP gives 74.5, which becomes 74.
    /// </summary>
    public int LifePercentage
    {
        get { return Mathf.FloorToInt((CurrentHP / TotalHP) * 100); }
    }

    public Vector3 AccelerationActual
    {
        get { return accelerationActual; }
        set { accelerationActual = value; }
    }

    /// <summary>
    /// Maps the rudder input to 0 to 1. For example, x 0.2 with scale 2 while airborne gives 0.4,
    /// which maps to 0.7. On the ground with rudderRangeFactor 0.5 and a failed gear, the factor
    /// becomes 0.25, giving 0.1 and then 0.55.
    /// </summary>
    public float RudderValueNoDeadZone
    {
        get {
            float landingFactor = 1f;
            if (isGrounded) {
                float gearFailureMultiplier = GearFailure.enabled ? 0.5f : 1f;
                landingFactor = currentTerrainConfigs.rudderRangeFactor * gearFailureMultiplier;
            }
            float rudderValue = Mathf.Clamp(accelerationActual.x * (rudderRangeScale * landingFactor), -1f, 1f);
            return (1f + rudderValue) * 0.5f;

        }
    }

    public float NeutralPitchAngle
    {
        get { return neutralPitchAngle; }
        set { neutralPitchAngle = value; }
    }

    /// <summary>
    /// Clamps the scaled y tilt to the range -1 to 1, then lets GameUtilities.GetAxisYFactor
    /// combine it with z and the neutral pitch angle.
    /// </summary>
    public float ElevatorValueNoDeadZone
    {
        get
        {
            float elevatorValue = Mathf.Clamp(accelerationActual.y * elevatorRangeScale, -1f, 1f);
            return GameUtilities.GetAxisYFactor(elevatorValue, accelerationActual.z, neutralPitchAngle);
        }
    }

    /// <summary>
    /// Maps the clamped aileron input to 0 to 1. For example, x -0.3 with scale 2 gives -0.6, which
    /// maps to 0.2.
    /// </summary>
    public float AileronsValueNoDeadZone
    {
        get
        {
            float aileronsValue = Mathf.Clamp(accelerationActual.x * aileronsRangeScale, -1f, 1f);
            return (1f + aileronsValue) * 0.5f;
        }
    }

    /// <summary>
    /// The getter has a side effect: each read advances the ramp, so it should be read once per
    /// fixed step. It returns 0 on the ground even though the ramp still advances. For example,
    /// last 0.2, target 1 and t 0.5 give 0.6, which is then mapped onto the throttle range.
    /// </summary>
    public float ThrottleValue
    {
        get
        {
            lerpThrottleValue = Mathf.Lerp(lastThrottleValue, throttleValue, lerpThrottleT);
            float lerpThrottle = Mathf.Lerp(throttleRangeMin, throttleRangeMax, lerpThrottleValue);
            lerpThrottleT = Mathf.Clamp01(lerpThrottleT + Time.fixedDeltaTime * throttleDampingFactor);
            return isGrounded ? 0f : lerpThrottle;
        }
        // Starts a new ramp from the currently interpolated value, so changing the target mid-ramp
        // does not jump.
        set
        {
            lastThrottleValue = lerpThrottleValue;
            lerpThrottleT = 0f;
            throttleValue = value;
        }
    }

    public float ReverseThrottleValueMax
    {
        get { return reverseThrottleValueMax; }
        set { reverseThrottleValueMax = value; }
    }

    public float ReverseThrottleValueMin
    {
        get { return reverseThrottleValueMin; }
        set { reverseThrottleValueMin = value; }
    }

    public float ReverseThrottleIncrementScale
    {
        get { return reverseThrottleIncrementScale; }
        set { reverseThrottleIncrementScale = value; }
    }

    public float LandingSlowFactorReverse
    {
        get { return landingSlowFactorReverse * landingSlowFactorBrakesNReverse; }
    }

    public float LandingSlowFactorBrakes
    {
        get { return landingSlowFactorBrakes * landingSlowFactorBrakesNReverse; }
    }

    public float LandingSlowFactorBrakesNReverse
    {
        get { return landingSlowFactorBrakesNReverse; }
        set { landingSlowFactorBrakesNReverse = value; }
    }

    /// <summary>
    /// Each read steps the value up while reverse is enabled and down otherwise. The step is
    /// fixedDeltaTime times the increment scale times LandingSlowFactorReverse; for example, 0.02 ×
    /// 10 × 0.23 = 0.046. The value is then clamped to reverseThrottleValueMin and
    /// reverseThrottleValueMax times terrain maxReverseFactor times LandingSlowFactorReverse, and
    /// returned negated.
    /// </summary>
    public float ReverseThrottleValue
    {
        get
        {
            float valueToApply = Time.fixedDeltaTime * reverseThrottleIncrementScale;
            if (!reverseThrottleEnabled)
            {
                valueToApply = -valueToApply;
            }

            reverseThrottleValue += valueToApply * LandingSlowFactorReverse;

            float factor = currentTerrainConfigs.maxReverseFactor * LandingSlowFactorReverse;
            reverseThrottleValue = Mathf.Clamp(
                reverseThrottleValue,
                reverseThrottleValueMin, reverseThrottleValueMax * factor);
            return -reverseThrottleValue;

        }
    }

    public bool FlapsEnabled
    {
        get { return flapsEnabled; }
        // Only a change from false to true starts the flaps slowdown effect. Turning the flaps off
        // does not stop an effect already running.
        set
        {
            if (value && !flapsEnabled)
            {
                // Flaps value became true: Engage flaps effect
                flapsEffectOn = true;
            }

            flapsEnabled = value;
        }
    }

    /// <summary>
    /// Each read extends the physics' current flaps output by one fixedDeltaTime, so flaps move at
    /// 1 unit per second between initialFlapsExtension and the maximum. For example, going from 0.2
    /// to 1 takes 0.8 s.
    /// </summary>
    public float FlapsValue
    {
        get
        {
            float maxFlaps = FlapsFailure.enabled ? maxFlapsExtension * 0.4f : maxFlapsExtension;
            float flaps = Mathf.Clamp(Aircraft.inputFlaps_output + Time.fixedDeltaTime, initialFlapsExtension, maxFlaps);
            if (!flapsDown && Mathf.Approximately(flaps, maxFlaps))
            {
                flapsDown = true;
            }

            return flaps;
        }
    }

    public bool GearEnabled
    {
        get { return gearEnabled; }
        set { gearEnabled = value; }
    }

    public bool IsGearDown {
        get { return gearDown; }
    }

    /// <summary>
    /// Same ramp as FlapsValue, from 0 to maxGearExtension at 1 unit per second, with gearDown
    /// latched once the maximum is reached.
    /// </summary>
    public float GearValue
    {
        get
        {
            float maxGear = maxGearExtension;
            float gear = Mathf.Clamp(Aircraft.inputGears_output + Time.fixedDeltaTime, 0f, maxGear);
            if (!gearDown && Mathf.Approximately(gear, maxGear))
            {
                gearDown = true;
            }

            return gear;
        }
    }

    public bool BrakesEnabled
    {
        get { return brakesEnabled; }
        set { brakesEnabled = value; }
    }

    public bool ReverseThrottleEnabled
    {
        get { return reverseThrottleEnabled; }
        set { reverseThrottleEnabled = value; }
    }

    public Rigidbody AircraftBody
    {
        get { return GetComponent<Rigidbody>(); }
    }

    public float MaxBrakesValue {
        get { return maxBrakesValue; }
        set { maxBrakesValue = value; }
    }

    public CollidableTrigger GroundTrigger
    {
        get { return groundTrigger; }
    }

    public bool IsGrounded
    {
        get { return isGrounded; }
        set { isGrounded = value; }
    }

    public GlidepathNavigator GlidepathNavigator
    {
        get { return glidePathNavigator; }
    }

    public event Action<AirplaneController>
        PreLandingBehaviourStarted;

    /// <summary>
    /// Converts m/s to km/h and reports 0 at or below 2 km/h. For example, 0.5 m/s is 1.8 km/h and
    /// is reported as 0.
    /// </summary>
    public float SpeedInKmH
    {
        get
        {
            float speedInMs = AircraftBody.velocity.magnitude;
            float speedKmH = speedInMs * 3.6f;
            if (speedKmH <= 2f)
            {
                speedKmH = 0f;
            }

            return speedKmH;
        }
    }

    public Transform AircraftCenter
    {
        get { return aircraftCenter; }
    }

    public float ShakeFactor
    {
        get { return shakeFactor; }
    }

    public float InitialSpeedOffset
    {
        get { return initialSpeedOffset; }
    }

    public float LastRotationLocalY
    {
        get { return lastRotationLocalY; }
        set { lastRotationLocalY = value; }
    }

    public float TakeOffSpeed
    {
        get { return takeOffSpeed; }
    }

    public float LandingSpeed
    {
        get { return landingSpeed; }
    }

    public float CameraExternalOffsetX
    {
        get { return cameraExternalOffsetX; }
        set { cameraExternalOffsetX = value; }
    }

    public float CameraExternalOffsetY
    {
        get { return cameraExternalOffsetY; }
        set { cameraExternalOffsetY = value; }
    }

    public float CameraExternalOffsetZ
    {
        get { return cameraExternalOffsetZ; }
        set { cameraExternalOffsetZ = value; }
    }

    public TrailRenderer WingTrailRenderer
    {
        get { return wingTrailRenderer; }
    }

    public List<MultipleParticleSystem> EngineDamageParticlesLeft
    {
        get { return engineDamageParticlesLeft; }
    }

    public List<MultipleParticleSystem> EngineDamageParticlesRight
    {
        get { return engineDamageParticlesRight; }
    }

    public Swinging SwingingMesh
    {
        get { return swingingMesh; }
    }

    public GearFailure GearFailure
    {
        get { return GetComponent<GearFailure>(); }
    }

    public EngineFailure EngineFailure
    {
        get { return GetComponent<EngineFailure>(); }
    }

    /// <summary>
    /// FlapsFailure is not in the RequireComponent list, but FlapsValue and the flaps checks read
    /// its enabled flag, so the component must exist.
    /// </summary>
    public FlapsFailure FlapsFailure
    {
        get { return GetComponent<FlapsFailure>(); }
    }

    public MultipleParticleSystem AsphaltNoGearParticles
    {
        get { return asphaltNoGearParticles; }
    }

    public MultipleParticleSystem DirtNoGearParticles
    {
        get { return dirtNoGearParticles; }
    }

    public MultipleParticleSystem WaterParticles
    {
        get { return waterParticles; }
    }

    public MultipleParticleSystem DirtParticles
    {
        get { return dirtParticles; }
    }

    public TrailRenderer WaterTrail
    {
        get { return waterTrail; }
    }

    public Transform CameraParentExternal
    {
        get { return cameraParentExternal; }
    }

    public Transform CameraParentInternal
    {
        get { return cameraParentInternal; }
    }

    public Transform CameraLookAtExternal
    {
        get { return cameraLookAtExternal; }
    }

    public Transform CameraLookAtInternal
    {
        get { return cameraLookAtInternal; }
    }

    public bool Started
    {
        get { return started; }
        set { started = value; }
    }

    public MultipleCollidableTrigger CrashTrigger
    {
        get { return crashTrigger; }
    }

    public bool IsPaused
    {
        get { return isPaused; }
        set { isPaused = value; }
    }

    /// <summary>
    /// Setting this also resets defaultMass, so the speed-mass baseline follows the new base mass.
    /// </summary>
    public float InitialMass
    {
        get { return initialMass; }
        set
        {
            initialMass = value;
            defaultMass = initialMass;
        }
    }

    public float DefaultMass
    {
        get { return defaultMass; }
        set { defaultMass = value; }
    }

    public bool PreLandingPhaseStarted
    {
        get { return preLandingPhaseStarted; }
    }

    public AudioSource EngineAudioSource
    {
        get { return engineAudioSource; }
    }

    public AudioSource EngineFailureAudioSource
    {
        get { return engineFailureAudioSource; }
    }

    public AudioSource GenericAudioSource
    {
        get { return genericAudioSource; }
    }

    public AudioSource AntiAirAudioSource
    {
        get { return antiAirAudioSource; }
    }

    public float SpeedMass
    {
        get { return speedMass; }
    }

    public event Action<AirplaneController>
        GroundDidReach;

    public Vector2 CockpitScaleMaxSpeedOffset
    {
        get { return cockpitScaleMaxSpeedOffset; }
        set { cockpitScaleMaxSpeedOffset = value; }
    }

    public Vector2 CockpitScaleMinSpeedOffset
    {
        get { return cockpitScaleMinSpeedOffset; }
        set { cockpitScaleMinSpeedOffset = value; }
    }

    /// <summary>
    /// Refreshed each airborne fixed step from the local Euler angle, with RollValue as its rounded
    /// value from FunctionUtilities.GetAngleIn180. LocalRotationX and PitchValue work the same way
    /// for pitch.
    /// </summary>
    public float LocalRotationZ
    {
        get;
        set;
    }

    public int RollValue
    {
        get; set;
    }

    public float LocalRotationX
    {
        get;
        set;
    }

    public int PitchValue
    {
        get; set;
    }

    public GameObject ThirdPersonExplosionsPlaceHolder
    {
        get { return thirdPersonExplosionsPlaceHolder; }
    }

    public GameObject FirstPersonExplosionsPlaceHolder
    {
        get { return firstPersonExplosionsPlaceHolder; }
    }

    public AirstripController Airstrip
    {
        set
        {
            airstrip = value;
        }
    }

    public GlidepathController Glidepath
    {
        set
        {
            glidepath = value;
        }
    }

    public Projector AirplaneShadow
    {
        set
        {
            airplaneShadow = value;
        }
    }

    public float MaxSpeedMassMultiplier
    {
        get { return maxSpeedMassMultiplier; }
        set { maxSpeedMassMultiplier = value; }
    }

    public float MaxPreLandingMassMultiplier
    {
        get { return maxPreLandingMassMultiplier; }
        set { maxPreLandingMassMultiplier = value; }
    }

    public float PreLandingTimeDuration
    {
        get { return preLandingTimeDuration; }
        set { preLandingTimeDuration = value; }
    }
    public float StallMassThreshold
    {
        get { return stallMassThreshold; }
        set { stallMassThreshold = value; }
    }

    public float WindAdjustFactor
    {
        get { return windAdjustFactor; }
        set { windAdjustFactor = value; }
    }
    #region Pause Map Display

    public bool AutopilotActive {
        get; set;
    }
    #endregion // Pause Map Display

    #region MonoBehaviour methods

    /// <summary>
    /// Leaves the body non-kinematic but without gravity and at rest. started is false, so the
    /// update methods return until StartAirplaneBehaviour runs.
    /// </summary>
    public void OnEnable()
    {
        AircraftBody.isKinematic = false;
        AircraftBody.useGravity = false;
        AircraftBody.velocity = Vector3.zero;

        started = false;
        isPaused = false;
        carStyleSpeed = 0f;
        defaultRotationRelative = Vector3.zero;
        neutralPitchAngle = 0f;

        currentHP = totalHP;
    }

    /// <summary>
    /// AircraftPhysics.UpdatePhysics consumes the inputs UpdateAircraft wrote on the previous call,
    /// so control inputs take effect one step later. Angles, glidepath damage and shake are updated
    /// only while airborne.
    /// </summary>
    public void FixedUpdateBehaviour()
    {
        if (!started || isPaused || AircraftBody.isKinematic)
        {
            return;
        }

        Aircraft.UpdatePhysics();
        UpdateAircraft();
        if (!isGrounded)
        {
            LocalRotationZ = gameObject.transform.localRotation.eulerAngles.z;
            RollValue = Mathf.RoundToInt(FunctionUtilities.GetAngleIn180(LocalRotationZ));
            LocalRotationX = gameObject.transform.localRotation.eulerAngles.x;
            PitchValue = Mathf.RoundToInt(FunctionUtilities.GetAngleIn180(LocalRotationX));

            CalculateDamageTaken();
            if (airplaneShake.IsStarted)
            {
                airplaneShake.UpdateShake();
            }
        }
    }

    /// <summary>
    /// Per-frame update that only animates the control surfaces of the view model.
    /// </summary>
    public void UpdateBehaviour()
    {
        if (!started || isPaused || AircraftBody.isKinematic)
        {
            return;
        }

        UpdateViewModelMovements();
    }

    public event Action<AirplaneController>
        TakingDamageChanged;

    public bool TakingDamage
    {
        get
        {
            return takingDamage;
        }
    }

    /// <summary>
    /// Damage applies while outside the grace conditions and inside the distance band. Example: a
    /// frequency of 2 gives a 0.5 s timer, which is 25 steps of 0.02 s, and each expiry triggers
    /// one hit of the interpolated size. TakingDamageChanged fires only when the state flips.
    /// </summary>
    private void CalculateDamageTaken()
    {
        // Autopilot just switched off: start the grace period. Each such switch starts its own
        // coroutine.
        if(previouslyAutoPiloting && !AutopilotActive) {
            autopilotDamageDelay = true;
            StartCoroutine(DelayDamge());
        }

        bool shouldntTakeDamage = isGrounded || preLandingPhaseStarted || CurrentHP <= 0
            || autopilotDamageDelay || AutopilotActive || (glidePathNavigator.CurrentPathPoint == null);

        bool lastValue = TakingDamage;
        previouslyAutoPiloting = AutopilotActive;

        // glidepath is used here without a null check, so it must be assigned before the aircraft
        // starts.
        Vector3 idealPosition = glidepath.GetIdealPosition(this, airstrip);
        float airplaneDistance = Vector3.Distance(CameraParentInternal.position, idealPosition);

        takingDamage = airplaneDistance > distanceMin && airplaneDistance < distanceMax && !shouldntTakeDamage;
        if (takingDamage)
        {
            currentDamageFrequency = Mathf.Lerp(damageFrequencyMin, damageFrequencyMax, InterpolationFactor);
            currentDamage = Mathf.Lerp(damageMin, damageMax, InterpolationFactor);

            // Entering the band, or just after a hit, reloads the timer from the frequency as it
            // stands now.
            if (timerNeedRefresh)
            {
                damageTimer = 1f / currentDamageFrequency;
                timerNeedRefresh = false;
            }

            damageTimer -= Time.fixedDeltaTime;
            if (damageTimer <= 0)
            {
                damageTimer = 1f / currentDamageFrequency;
                TakeDamage(currentDamage);
                timerNeedRefresh = true;
            }
        }
        else
        {
            // Outside the band, the timer is held at a full period, so re-entering waits a whole
            // interval before the first hit.
            timerNeedRefresh = true;
            damageTimer = 1f / currentDamageFrequency;
        }

        if (lastValue != TakingDamage)
        {
            EventUtilities.NotifyAction(TakingDamageChanged, this);
        }
    }

    /// <summary>
    /// Clears the autopilot grace flag after autopilotDamageDelayTime seconds.
    /// </summary>
    private IEnumerator DelayDamge() {
        yield return new WaitForSeconds(autopilotDamageDelayTime);
        autopilotDamageDelay = false;
    }

    /// <summary>
    /// Linear position within the damage band, not clamped. For example, min 10, max 50 and
    /// distance 30 give 0.5. Outside the band the value falls below 0 or above 1, but
    /// CalculateDamageTaken only uses it inside the band.
    /// </summary>
    public float InterpolationFactor
    {
        get
        {
            if (glidepath == null || GlidepathNavigator.CurrentPathPoint == null)
            {
                return 0f;
            }
            Vector3 idealPosition = glidepath.GetIdealPosition(this, airstrip);
            float airplaneDistance = Vector3.Distance(CameraParentInternal.position, idealPosition);
            return (airplaneDistance - distanceMin) / (distanceMax - distanceMin);
        }
    }

    /// <summary>
    /// Ignores damage of zero or less. For example, 150 of 200 HP is 75%; 20 damage leaves 130,
    /// which is 65%, and AirplaneHit is raised with 75 and 65.
    /// </summary>
    public void TakeDamage(float damage)
    {
        if(damage <= 0) {
            return;
        }

        int lastPercent = LifePercentage;

        StartCoroutine(PlayRapidFireExplosions(damage));

        currentHP = Mathf.Max(currentHP - damage, 0f);
        EventUtilities.NotifyAction(AirplaneHit, lastPercent, LifePercentage);

        if (currentHP <= 0f)
        {
            currentHP = 0f;
        }
    }

    /// <summary>
    /// Plays 2 to 5 explosions, 0.1 to 0.15 s apart. Only the first passes the damage as its shake
    /// intensity; the rest pass 0, so they do not shake.
    /// </summary>
    private IEnumerator PlayRapidFireExplosions(float damage)
    {
        int numberOfExplosions = UnityEngine.Random.Range(2, 6);
        int explosionIndex = 0;
        while (explosionIndex < numberOfExplosions)
        {
            PlayExplosion(AudioSampleSet.AntiAirHit, explosionIndex == 0 ? damage : 0f);
            float nextExplosionDelay = 0.1f + UnityEngine.Random.value * 0.05f;
            yield return new WaitForSeconds(nextExplosionDelay);
            explosionIndex++;
        }
    }

    public event Action<AirplaneController, float>
        WillTakeStructuralDamage;

    public void NotifyWillTakeStructuralDamage(float delay)
    {
        EventUtilities.NotifyAction(WillTakeStructuralDamage, this, delay);
    }

    /// <summary>
    /// Picks a random child of the active placeholder, so that placeholder needs at least one
    /// child. The shared explosion is moved there and played, and the sample plays on
    /// GenericAudioSource. Shake runs only for a positive intensity, scaled separately for the
    /// airplane and for the camera event.
    /// </summary>
    public void PlayExplosion(AudioSampleSet sample = AudioSampleSet.AntiAirExplosion, float shakeIntensity = 10f)
    {
        var index = UnityEngine.Random.Range(0, ExplosionsPositions.Count); 
        Vector3 explosionPosition = ExplosionsPositions[index].position;
        explosion.transform.position = explosionPosition;
        explosion.Play();

        AudioController.MainController.PlayAudioSample(sample, GenericAudioSource, false);

        if (shakeIntensity > 0f)
        {
            airplaneShake.StartBehaviour(shakeIntensity * shakeIntensityFactor, airplaneShake.ShakeDecayDamping);
            EventUtilities.NotifyAction(NeedCameraShake, shakeIntensity * cameraShakeIntensityFactor, airplaneShake.ShakeDecayDamping);
        }
    }

    /// <summary>
    /// Plays the full explosion, then hides the model and shadow 0.2 s later through an Invoke by
    /// name. airplaneShadow must be assigned by then.
    /// </summary>
    public void AirplaneExplosion()
    {
        if (airplaneExplosion == null)
        {
            return;
        }

        airplaneExplosion.Play();

        Invoke("HideAirplaneMesh", 0.2f);
    }

    private void HideAirplaneMesh()
    {
        airplaneShadow.gameObject.SetActive(false);
        aircraftModelViewRoot.SetActive(false);
    }

    /// <summary>
    /// Per-mission preparation. The engine failure is configured but left disabled, and the gear
    /// and flaps failures are switched on as the mission's damage settings say. The throttle ramp
    /// is collapsed onto the current target and the terrain is cleared until
    /// StartAirplaneBehaviour. The texture index chosen is written back to the mission.
    /// </summary>
    public void SetupAirplane(MissionConfigs mission)
    {
        CancelInvoke("ApplyPostLandingBehaviour");

        started = false;
        isPaused = false;
        flapsElapsedTime = 0f;
        flapsEffectOn = false;

        DamageConfigs damage = mission.Damage;

        // Engine Failures
        float angle = UnityEngine.Random.Range(damage.EngineTorqueAngleRangeMin, damage.EngineTorqueAngleRangeMax);
        EngineFailure.enabled = false;
        EngineFailure.AirplaneController = this;
        EngineFailure.TorqueAngle = angle;
        EngineFailure.TorqueDirection = mission.EngineTorqueDirection;

        // Gears, Flaps Failure
        GearFailure.enabled = damage.Gear;
        FlapsFailure.enabled = damage.Flaps;
        FlapsFailure.AirplaneController = this;

        aileronsEnabled = false;
        elevatorEnabled = false;

        lastThrottleValue = throttleValue;
        lerpThrottleValue = throttleValue;
        lerpThrottleT = 0f;

        reverseThrottleValue = 0f;
        carStyleSpeed = 0f;
        lastRotationLocalY = 0f;

        defaultRotationRelative = Vector3.zero;
        neutralPitchAngle = 0f;

        terrainSet = TerrainTypeSet.None;
        currentTerrainConfigs = null;

        mission.RandomTextureIndex = textureRandomizer.SetupRandomTexture(mission.RandomTextureIndex);

        InitializeAircraft();
    }

    /// <summary>
    /// Begins a flight at takeoff speed. It subscribes to ground contact, picks the terrain
    /// configs, restores mass, gravity and centre position, and records the current yaw and pitch
    /// as references. It also resets the effects and animator flags, then sets started last.
    /// </summary>
    public void StartAirplaneBehaviour(float pitchAngle, TerrainTypeSet terrainType)
    {
        // Each call adds one subscription. OnGroundReached acts only while not grounded, so a
        // repeated notification does nothing.
        BeginListeningToTriggerEvents();

        CancelInvoke("ApplyPostLandingBehaviour");
        swingingMesh.StopBehaviour();

        isGrounded = false;

        LocalRotationZ = 0f;
        RollValue = 0;

        LocalRotationX = 0f;
        PitchValue = 0;

        flapsElapsedTime = 0f;
        flapsEffectOn = false;

        terrainSet = terrainType;
        currentTerrainConfigs = GetLandingConfigsByTerrain(terrainSet);

        aileronsEnabled = false;
        elevatorEnabled = false;

        preLandingPhaseStarted = false;
        landingPhaseStarted = false;
        preLandingElapsedTime = 0f;

        SetCenterLocalPosition(initialCenterPosition);

        AircraftBody.mass = initialMass;
        AircraftBody.isKinematic = false;
        AircraftBody.useGravity = true;
        AircraftBody.velocity = Vector3.zero;
        defaultMass = initialMass;
        speedMass = defaultMass;

        SetupAxisValue();

        gearDown = false;

        currentAileronsVelocity = 0f;
        currentRollVelocity = 0f;

        lastThrottleValue = throttleValue;
        lerpThrottleValue = throttleValue;
        lerpThrottleT = 0f;

        reverseThrottleValue = 0f;
        landingSlowFactorBrakesNReverse = 1f;
        // Seeds the accumulated heading from the current yaw, so roll-driven turning continues
        // from where the aircraft points.
        lastRotationLocalY = transform.localRotation.eulerAngles.y;

        // Its x part is the pitch offset that UpdatePitchByAxis adds to the elevator angle.
        defaultRotationRelative = transform.localRotation.eulerAngles;
        neutralPitchAngle = pitchAngle;

        // For example, takeOffSpeed 200 plus offset 20 gives 220 km/h, which is about 61.1 m/s
        // along transform.forward.
        carStyleSpeed = takeOffSpeed + initialSpeedOffset;
        AircraftBody.velocity = transform.forward * (carStyleSpeed / 3.6f);

        // Indexes the left list with the right list's count, so the left list needs at least as
        // many entries.
        for (int i = 0; i < engineDamageParticlesRight.Count; i++)
        {
            engineDamageParticlesRight[i].gameObject.SetActive(false);
            engineDamageParticlesLeft[i].gameObject.SetActive(false);
        }

        asphaltNoGearParticles.gameObject.SetActive(false);
        dirtNoGearParticles.gameObject.SetActive(false);
        waterParticles.gameObject.SetActive(false);

        viewModelAnimator.SetBool("FlapsDown", false);
        viewModelAnimator.SetBool("GearDown", false);
        viewModelAnimator.SetBool("ForceGearDown", false);
        viewModelAnimator.SetBool("ForceFlapsDown", false);

        isPaused = false;
        started = true;
        Aircraft.AirplaneInitialMass = InitialMass;
    }

    private void SetupDebugValues()
    {
    }

    /// <summary>
    /// Stops the run. It unsubscribes from ground contact, clears the phase, control and failure
    /// flags, removes gravity and velocity, clears the terrain, hides effects, resets the animator
    /// and stops all four audio sources.
    /// </summary>
    public void ResetAirplane()
    {
        CancelInvoke("ApplyPostLandingBehaviour");

        started = false;
        isPaused = false;
        EndListeningToTriggerEvents();

        preLandingPhaseStarted = false;
        landingPhaseStarted = false;
        preLandingElapsedTime = 0f;

        SetCenterLocalPosition(initialCenterPosition);

        AircraftBody.mass = initialMass;
        AircraftBody.isKinematic = false;
        AircraftBody.useGravity = false;
        AircraftBody.velocity = Vector3.zero;
        carStyleSpeed = 0f;
        defaultRotationRelative = Vector3.zero;
        neutralPitchAngle = 0f;
        isGrounded = false;

        gearDown = false;

        GearEnabled = false;
        // Going through the property with false never starts the flaps effect.
        FlapsEnabled = false;
        BrakesEnabled = false;
        reverseThrottleEnabled = false;
        EngineFailure.enabled = false;
        
        glidePathNavigator.ResetPath();

        lastRotationLocalY = 0f;
        landingSlowFactorBrakesNReverse = 1f;

        terrainSet = TerrainTypeSet.None;
        currentTerrainConfigs = null;

        for (int i = 0; i < engineDamageParticlesRight.Count; i++)
        {
            engineDamageParticlesRight[i].gameObject.SetActive(false);
            engineDamageParticlesLeft[i].gameObject.SetActive(false);
        }

        asphaltNoGearParticles.gameObject.SetActive(false);
        dirtNoGearParticles.gameObject.SetActive(false);
        waterParticles.gameObject.SetActive(false);

        viewModelAnimator.SetBool("FlapsDown", false);
        viewModelAnimator.SetBool("GearDown", false);
        viewModelAnimator.SetBool("ForceGearDown", false);
        viewModelAnimator.SetBool("ForceFlapsDown", false);

        StopAudioSources();
    }

    public void StopAudioSources()
    {
        var audioController = AudioController.MainController;

        audioController.StopAudioSource(EngineAudioSource);
        audioController.StopAudioSource(EngineFailureAudioSource);
        audioController.StopAudioSource(GenericAudioSource);
        audioController.StopAudioSource(AntiAirAudioSource);
    }

    private void InitializeAircraft()
    {
    }

    /// <summary>
    /// 0.5 is the neutral midpoint of the 0 to 1 axis values, so smoothing starts level.
    /// </summary>
    private void SetupAxisValue()
    {
        aileronsValuePrevious = 0.5f;
        rollValuePrevious = 0.5f;
        elevatorValuePrevious = 0.5f;
    }

    /// <summary>
    /// Builds this step's physics inputs. currentTerrainConfigs must be set, because the brake
    /// factor reads it every step.
    /// </summary>
    private void UpdateAircraft()
    {
        if (!elevatorEnabled && !isGrounded)
        {
            UpdatePitchByAxis();
        }

        if (!aileronsEnabled && !isGrounded)
        {
            UpdateRollByAxis();
        }

        // Only one of the two side-effecting throttle getters is read each step, so the other
        // one's ramp or accumulator pauses.
        float throttle = isGrounded ? ReverseThrottleValue : ThrottleValue;
        Aircraft.inputThrottle_output = throttle;

        if (isGrounded)
        {
            // Once landing has started, the landing centre position is reapplied on every grounded
            // step.
            if(landingPhaseStarted) {
                SetupLandingPhysics();
            }
            UpdateReverseThrottlePitch(throttle);
        }

        // FlapsValue reads inputFlaps_output before this line overwrites it, so each step extends
        // from the previous output.
        Aircraft.inputFlaps_output = FlapsEnabled ? FlapsValue : initialFlapsExtension;
        Aircraft.inputGears_output = GearEnabled ? GearValue : 0f;
        // For example, maxBrakesValue 1 with terrain maxBrakesFactor 0.5 and slow multiplier 1
        // gives 1 × 0.5 × 2.7 = 1.35.
        float brakesTerrainFactor = currentTerrainConfigs.maxBrakesFactor * LandingSlowFactorBrakes;
        Aircraft.inputBrakes_output = BrakesEnabled ? maxBrakesValue * brakesTerrainFactor : 0f;

        SetupFriction();
    }

    /// <summary>
    /// Friction rises with the brake output, and a small bounce is used only while grounded.
    /// </summary>
    private void SetupFriction()
    {
        frictionCollider.material.dynamicFriction = Aircraft.inputBrakes_output;
        frictionCollider.material.bounciness = IsGrounded ? .1f : 0f;
    }

    /// <summary>
    /// Two separate SmoothDamp filters feed it. The roll filter sets the bank angle, and the
    /// aileron filter sets the yaw rate and sideways slide. For example, range 45 and smoothed roll
    /// 0.75 give a bank of 22.5, stored negated in z. A yaw range of 30 at 0.75 gives 15 degrees
    /// per second, which is 0.3 degrees per 0.02 s step.
    /// </summary>
    private void UpdateRollByAxis()
    {
        float aileronValue = AileronsValueNoDeadZone;

        float aileronsSmoothValue = Mathf.SmoothDamp(aileronsValuePrevious, aileronValue, ref currentAileronsVelocity, aileronsSmoothTime);
        float rollSmoothValue = Mathf.SmoothDamp(rollValuePrevious, aileronValue, ref currentRollVelocity, rollSmoothTime);

        float aircraftZRotation = Mathf.Lerp(-rotationZAngleRange, rotationZAngleRange, rollSmoothValue);
        float aircraftYFactor = Mathf.Lerp(-rotationYFactorRange, rotationYFactorRange, aileronsSmoothValue);

        Vector3 currentLocalRotation = transform.localRotation.eulerAngles;
        float deltaLocalRotationY = Time.fixedDeltaTime * aircraftYFactor;
        float rotationY = lastRotationLocalY + deltaLocalRotationY;
        Vector3 targetRotation = new Vector3(currentLocalRotation.x, rotationY, -aircraftZRotation);
        Quaternion newRotation = Quaternion.Euler(targetRotation);
        transform.localRotation = newRotation;

        float aircraftXFactor = Mathf.Lerp(-translationXFactorRange, translationXFactorRange, aileronsSmoothValue);
        Vector3 translation = (transform.right) * (Time.fixedDeltaTime * aircraftXFactor);
        transform.localPosition += translation;

        aileronsValuePrevious = aileronsSmoothValue;
        rollValuePrevious = rollSmoothValue;
        lastRotationLocalY = rotationY;
    }

    /// <summary>
    /// Low-pass blend, for example weight 0.2, new 1 and previous 0.5 give 0.6. The result is
    /// mapped onto ±rotationXAngleRange, negated and offset by the start pitch, while yaw and roll
    /// are kept.
    /// </summary>
    private void UpdatePitchByAxis()
    {
        float elevatorValue = (ElevatorValueNoDeadZone * lowPassElevator + elevatorValuePrevious * (1f - lowPassElevator));
        float aircraftXRotation = Mathf.Lerp(-rotationXAngleRange, rotationXAngleRange, elevatorValue);

        Vector3 currentLocalRotation = transform.localRotation.eulerAngles;
        Vector3 targetRotation = new Vector3(-aircraftXRotation + defaultRotationRelative.x, currentLocalRotation.y, currentLocalRotation.z);
        Quaternion newRotation = Quaternion.Euler(targetRotation);
        transform.localRotation = newRotation;

        elevatorValuePrevious = elevatorValue;
    }

    /// <summary>
    /// Returns the first matching config, or null when none matches.
    /// </summary>
    private TerrainAircraftConfigs GetLandingConfigsByTerrain(TerrainTypeSet terrainTypeSet)
    {
        foreach (var config in terrainAircraftConfigs)
        {
            if (config.terrainSet.Equals(terrainTypeSet))
            {
                return config;
            }
        }

        return null;
    }

    /// <summary>
    /// Ignored once grounded or landing. Otherwise it sets the flag and raises the event on every
    /// call.
    /// </summary>
    public void ApplyPreLandingBehaviour()
    {
        if (isGrounded || landingPhaseStarted)
        {
            return;
        }

        preLandingPhaseStarted = true;
        EventUtilities.NotifyAction(PreLandingBehaviourStarted, this);
    }

    /// <summary>
    /// Must be called each fixed step from outside. The factor is computed before the time is
    /// added, so the first call uses 0. For example, initialMass 1000, multiplier 1.3 and duration
    /// 15 at 7.5 s give 1150, and speedMass is used instead if it is larger.
    /// </summary>
    public void UpdatePreLandingBehaviour()
    {
        if (!preLandingPhaseStarted)
        {
            return;
        }

        float elapsedFactor = Mathf.Clamp01(preLandingElapsedTime / preLandingTimeDuration);
        preLandingElapsedTime += Time.fixedDeltaTime;
        float resultMass = Mathf.Lerp(initialMass, initialMass * MaxPreLandingMassMultiplier, elapsedFactor);
        AircraftBody.mass = Mathf.Max(speedMass, resultMass);
    }

    /// <summary>
    /// Ends pre-landing and makes the friction collider solid. Assigning the constraints replaces
    /// any earlier ones with a Y-rotation freeze only, and the landing centre of mass is applied.
    /// </summary>
    public void ApplyLandingBehaviour()
    {
        preLandingPhaseStarted = false;
        landingPhaseStarted = true;

        frictionCollider.isTrigger = false;
        AircraftBody.constraints = RigidbodyConstraints.FreezeRotationY;
        SetupLandingPhysics();

        ApplyPostLandingBehaviour();
    }

    private void SetupLandingPhysics()
    {
        SetCenterLocalPosition(centerOfMassLandingPosition);
    }

    private void SetCenterLocalPosition(Vector3 position)
    {
        AircraftCenter.localPosition = position;
    }

    public void ApplyPostLandingBehaviour()
    {
    }

    /// <summary>
    /// When the model is shown after flaps or gear were already engaged but never animated, the
    /// Force bools are set so the animator shows them extended. Gear is never forced on water
    /// terrain.
    /// </summary>
    public void EnableModelView(bool modelEnabled)
    {
        if (aircraftModelViewRoot == null)
        {
            return;
        }

        aircraftModelViewRoot.SetActive(modelEnabled);

        bool noGearAnimation = terrainSet.Equals(TerrainTypeSet.Water);
        bool forceFlaps = viewModelAnimator.GetBool("ForceFlapsDown");
        bool forceGear = viewModelAnimator.GetBool("ForceGearDown");
        bool flaps = viewModelAnimator.GetBool("FlapsDown");
        bool gear = viewModelAnimator.GetBool("GearDown");

        if (modelEnabled && FlapsEnabled && !FlapsFailure.enabled && !forceFlaps && !flaps)
        {
            viewModelAnimator.SetBool("ForceFlapsDown", true);
        }

        if (modelEnabled && GearEnabled && !GearFailure.enabled && !forceGear && !gear && !noGearAnimation)
        {
            viewModelAnimator.SetBool("ForceGearDown", true);
        }
    }

    /// <summary>
    /// External acceleration in km/h per second, reduced by 10% while working flaps are extended.
    /// Direction is kept from the current velocity, so a body at rest stays at rest because its
    /// normalized velocity is zero.
    /// </summary>
    public void UpdateSpeedLikeACar(float increment)
    {
        bool flapExtended = flapsEnabled && !FlapsFailure.enabled;
        float factor = flapExtended ? 0.9f : 1f;

        UpdateFlapsBehaviour(flapExtended);
        carStyleSpeed += increment * Time.fixedDeltaTime * factor;
        AircraftBody.velocity = AircraftBody.velocity.normalized * (carStyleSpeed / 3.6f);
    }

    /// <summary>
    /// The end check runs before the decrement, so the step that passes the duration still slows
    /// the aircraft. The timer also advances when the flaps have failed, in which case the velocity
    /// applied is 0.
    /// </summary>
    public void UpdateFlapsBehaviour(bool flapExtended)
    {
        if (!flapsEffectOn)
        {
            return;
        }

        if (flapsElapsedTime >= flapsEffectDuration)
        {
            flapsEffectOn = false;
        }

        float velocity = flapExtended ? flapsEffectVelocity : 0f;
        carStyleSpeed -= velocity * Time.fixedDeltaTime;
        flapsElapsedTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// Only being slower than the limit adds mass. For example, min 5, max 25 and offset -15 give
    /// (15 - 5) / 20 = 0.5, so the mass is halfway between defaultMass and initialMass × 1.5. Any
    /// positive offset gives defaultMass. While the autopilot is active, the body uses defaultMass
    /// but speedMass is still computed.
    /// </summary>
    public void UpdateMassBySpeed(float speedOffset, float speedMinOffsetLimit, float speedMaxOffsetLimit)
    {
        if (isGrounded || landingPhaseStarted) return;
        float speedOffsetValue = speedOffset;
        if (speedOffsetValue >= 0
                || Mathf.Abs(speedOffsetValue) <= speedMinOffsetLimit)
        {
            speedOffsetValue = speedMinOffsetLimit;
        }

        speedOffsetValue = Mathf.Abs(speedOffsetValue) - speedMinOffsetLimit;

        float speedRange = speedMaxOffsetLimit - speedMinOffsetLimit;
        float interpolation = Mathf.Clamp01(speedOffsetValue / speedRange);
        speedMass = Mathf.Lerp(defaultMass, initialMass * MaxSpeedMassMultiplier, interpolation);
        AircraftBody.mass = AutopilotActive ? defaultMass : speedMass;
    }

    /// <summary>
    /// Captures rest rotations only while the list is empty, so the first call fixes them for the
    /// rest of the component's life.
    /// </summary>
    private void SetupStartingRotations(List<Transform> transforms, List<Quaternion> startingRotations)
    {
        if (startingRotations.Count > 0)
        {
            return;
        }

        foreach (Transform transform in transforms)
        {
            startingRotations.Add(transform.localRotation);
        }
    }

    /// <summary>
    /// Each 0 to 1 axis value is mapped to ±30 degrees around the captured rest rotation. For
    /// example, ailerons at 0.75 give 15 degrees. The right ailerons turn opposite to the left
    /// ones, and the rudder uses the reversed mapping.
    /// </summary>
    private void UpdateViewModelMovements()
    {
        SetupStartingRotations(aileronsLeft, aileronsLeftStartingRotation);
        for (int i = 0; i < aileronsLeft.Count; i++)
        {
            var aircraftPiece = aileronsLeft[i];
            float angle = Mathf.Lerp(-1f, 1f, AileronsValueNoDeadZone);
            angle *= 30f;
            Vector3 eulerAngles = new Vector3(angle, 0f, 0f);
            aircraftPiece.localRotation = aileronsLeftStartingRotation[i] * Quaternion.Euler(eulerAngles);
        }

        SetupStartingRotations(aileronsRight, aileronsRightStartingRotation);
        for (int i = 0; i < aileronsRight.Count; i++)
        {
            var aircraftPiece = aileronsRight[i];
            float angle = Mathf.Lerp(-1f, 1f, AileronsValueNoDeadZone);
            angle *= 30f;
            Vector3 eulerAngles = new Vector3(-angle, 0f, 0f);
            aircraftPiece.localRotation = aileronsRightStartingRotation[i] * Quaternion.Euler(eulerAngles);
        }

        SetupStartingRotations(elevators, elevatorsStartingRotation);
        for (int i = 0; i < elevators.Count; i++)
        {
            var aircraftPiece = elevators[i];
            float angle = Mathf.Lerp(-1f, 1f, ElevatorValueNoDeadZone);
            angle *= 30f;
            Vector3 eulerAngles = new Vector3(angle, 0f, 0f);
            aircraftPiece.localRotation = elevatorsStartingRotation[i] * Quaternion.Euler(eulerAngles);
        }

        SetupStartingRotations(rudders, ruddersStartingRotation);
        for (int i = 0; i < rudders.Count; i++)
        {
            var aircraftPiece = rudders[i];
            float angle = Mathf.Lerp(1f, -1f, RudderValueNoDeadZone);
            angle *= 30f;
            Vector3 eulerAngles = new Vector3(0f, angle, 0f);
            aircraftPiece.localRotation = ruddersStartingRotation[i] * Quaternion.Euler(eulerAngles);
        }
    }

    /// <summary>
    /// Plays the flaps animation only when the model is visible, the flaps are on and working, and
    /// neither flaps bool is already set.
    /// </summary>
    public void AnimateFlapsDown()
    {
        bool forceFlapsAnimation = viewModelAnimator.GetBool("ForceFlapsDown");
        bool flapsAnimation = viewModelAnimator.GetBool("FlapsDown");
        
        if (aircraftModelViewRoot.activeSelf && FlapsEnabled && !FlapsFailure.enabled && !flapsAnimation && !forceFlapsAnimation)
        {
            viewModelAnimator.SetBool("FlapsDown", true);
        }
    }

    /// <summary>
    /// Same conditions for the gear, and additionally skipped on water terrain.
    /// </summary>
    public void AnimateGearDown()
    {
        bool noGearAnimation = terrainSet.Equals(TerrainTypeSet.Water);
        bool forceGearAnimation = viewModelAnimator.GetBool("ForceGearDown");
        bool gearAnimation = viewModelAnimator.GetBool("GearDown");
        
        if (aircraftModelViewRoot.activeSelf && GearEnabled && !GearFailure.enabled && !gearAnimation && !forceGearAnimation && !noGearAnimation)
        {
            viewModelAnimator.SetBool("GearDown", true);
        }
    }

    /// <summary>
    /// The chosen list must be non-empty.
    /// </summary>
    public MultipleParticleSystem GetRandomEngineParticles(bool rightSide)
    {
        var particlesList = rightSide ? engineDamageParticlesRight : engineDamageParticlesLeft;
        int index = UnityEngine.Random.Range(0, particlesList.Count);
        return particlesList[index];
    }

    /// <summary>
    /// Maps the reverse thrust back to 0 to 1 across the current clamp range, then to an engine
    /// pitch of 0.2 to 1. For example, min 0 with max × factor 0.23 and thrust -0.115 gives t 0.5
    /// and pitch 0.6. A zero range uses t 0 instead of dividing.
    /// </summary>
    public void UpdateReverseThrottlePitch(float reverseThrottle)
    {
        float rangeFactor = currentTerrainConfigs.maxReverseFactor * LandingSlowFactorReverse;
        float range = reverseThrottleValueMax * rangeFactor - reverseThrottleValueMin;
        float t = Mathf.Approximately(range, 0f)
            ? 0f
            : (-reverseThrottle - reverseThrottleValueMin) / range;
        float pitch = Mathf.Lerp(0.2f, 1f, t);
        AudioController.MainController.SetAudioSourcePitch(engineAudioSource, pitch);
    }

    #endregion

    #region Contact Trigger

    private void BeginListeningToTriggerEvents()
    {
        GroundTrigger.DidFireWithInstigator += OnGroundReached;
    }

    /// <summary>
    /// Reacts only to the first contact. It marks the aircraft grounded, turns off the enabled
    /// flags so axis steering stops, and raises GroundDidReach.
    /// </summary>
    public void OnGroundReached(GameTrigger trigger, object instigator)
    {
        if (!isGrounded)
        {
            isGrounded = true;
            elevatorEnabled = false;
            aileronsEnabled = false;

            EventUtilities.NotifyAction(GroundDidReach, this);
        }
    }

    /// <summary>
    /// Casts down from the friction collider's centre and copies the hit collider transform's x and
    /// z rotation while keeping the aircraft's own yaw. A second ray along the surface's inverse
    /// normal then sets the local Y offset. For example, a hit distance of 1.2 with a half-height
    /// of 0.5 moves the aircraft 0.7 down.
    /// </summary>
    public void GroundAlign()
    {
        Ray ray = new Ray(frictionCollider.bounds.center, Vector3.down);
        RaycastHit hitInfo = new RaycastHit();

        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
        {
            Quaternion targetRotation = hitInfo.collider.transform.rotation;
            transform.rotation = Quaternion.Euler(targetRotation.eulerAngles.x, transform.rotation.eulerAngles.y, targetRotation.eulerAngles.z);

            ray = new Ray(frictionCollider.bounds.center, -hitInfo.normal);
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
            {
                float offsetY = (-hitInfo.distance) + frictionCollider.bounds.extents.y;
                transform.Translate(0, offsetY, 0);
            }
        }
    }

    /// <summary>
    /// Skips unsubscribing when no ground trigger is assigned.
    /// </summary>
    private void EndListeningToTriggerEvents()
    {
        if (GroundTrigger == null)
        {
            return;
        }

        GroundTrigger.DidFireWithInstigator -= OnGroundReached;
    }

    #endregion
}
