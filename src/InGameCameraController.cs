/*
 * Places and turns a camera relative to an airplane and a look-at target, with two modes chosen by
 * isInternalCamera. In external mode the camera is moved to an offset from the airplane and each
 * Euler angle is eased toward the look direction with SmoothDampAngle, whose per-axis velocities
 * persist in fields between calls. In internal mode the camera snaps to cameraParent and slerps
 * toward a look rotation. UpdateCameraImmediatly gives the same placement without easing.
 * cameraParent and cameraTargetLookAt are not serialized, so they must be assigned through their
 * properties before any update runs.
 */
using UnityEngine;

public class InGameCameraController : MonoBehaviour {
    [SerializeField]
    private GameObject controlledCamera; //kamera sterowana
    private Transform cameraParent;
    private Transform cameraTargetLookAt; //obiekt, na który patrzy kamera
    [SerializeField]
    private bool isInternalCamera; //czy to kamera wewnętrzna
    [SerializeField]
    private float lookAtDamping; //jak szybko kamera obraca się ku celowi
    [SerializeField]
    private TransformShake cameraShake; //wstrząsanie kamery
    [SerializeField]
    private CameraBump cameraBump;
    [SerializeField]
    private FollowMe cameraFollowMe; //śledzenie
    [SerializeField]
    private CameraSpeedEffect cameraSpeedEffect;
    [SerializeField]
    private Camera camera3D;

    /// <summary>
    /// Velocities kept between calls by SmoothDampAngle; only the external branch of UpdateCamera
    /// writes them, and UpdateCameraImmediatly leaves them as they were.
    /// </summary>
    private float rotationXSmoothVelocity;
    private float rotationYSmoothVelocity;
    private float rotationZSmoothVelocity;//zmiany w czasie dla poszczególnych osi obrotu kamery


    /// <summary>
    /// With both offsets at 10, the distance increase starts 10 above the initial speed and reaches
    /// its full value 20 above it.
    /// </summary>
    private float minHighSpeedOffset = 10.0f;
    private float maxHighSpeedOffset = 10.0f;
    private float maxSpeedDistanceFactor = 0.3f; //o jaką część odległości oddala się kamera przy prędkości maksymalnej

    [SerializeField]
    private float rotationXSmoothTime = 0.5f; //czas przechyłu pionowego
    [SerializeField]
    private float rotationYSmoothTime = 0.01f;//czas przechyłu poziomego
    [SerializeField]
    private float rotationZSmoothTime = 0.01f;//czas przechyłu wokół osi patrzenia kamery

    public GameObject ControlledCamera
    {
        get
        {
            return controlledCamera;
        }
    }
    public Transform CameraParent
    {
        get
        {
            return cameraParent;
        }
        set
        {
            cameraParent = value;
        }
    }
    public Transform CameraTargetLookAt
    {
        get
        {
            return cameraTargetLookAt;
        }
        set
        {
            cameraTargetLookAt = value;
        }
    }

    public bool IsInternalCamera
    {
        get { return isInternalCamera; }
        set
        {
            isInternalCamera = value;
            // The event fires on every assignment, even when the value does not change.
            EventUtilities.NotifyAction(CameraSwitched, this, isInternalCamera);
        }
    }
    public event System.Action<InGameCameraController, bool> CameraSwitched;

    public float LookAtDamping
    {
        get
        {
            return lookAtDamping;
        }
        set
        {
            lookAtDamping = value;
        }
    }
    public TransformShake CameraShake
    {
        get
        {
            return cameraShake;
        }
    }
    public CameraBump CameraBump
    {
        get
        {
            return cameraBump;
        }
    }
    public FollowMe CameraFollowMe
    {
        get
        {
            return cameraFollowMe;
        }
    }
    public CameraSpeedEffect CameraSpeedEffect
    {
        get
        {
            return cameraSpeedEffect;
        }
    }
    public Camera Camera3D
    {
        get { return camera3D; }
    }
    public float RotationXSmoothTime
    {
        get
        {
            return rotationXSmoothTime;
        }

        set
        {
            rotationXSmoothTime = value;
        }
    }
    public float RotationYSmoothTime
    {
        get
        {
            return rotationYSmoothTime;
        }

        set
        {
            rotationYSmoothTime = value;
        }
    }
    public float RotationZSmoothTime
    {
        get
        {
            return rotationZSmoothTime;
        }
        set
        {
            rotationZSmoothTime = value;
        }
    }

    /// <summary>
    /// Intended to run once per frame, since the internal branch scales its turn by Time.deltaTime.
    /// </summary>
    public void UpdateCamera(AirplaneController airplane)
    {
        if (!isInternalCamera)
        {
            // Z is negated, so a positive offset places the camera behind. TransformDirection uses
            // the camera's own current rotation, so the offset follows the camera's orientation
            // from the previous frame rather than the airplane's.
            Vector3 offsetDirection = new Vector3(airplane.CameraExternalOffsetX, airplane.CameraExternalOffsetY, -airplane.CameraExternalOffsetZ); //wektor do znalezienia pozycji kamery zewnętrznej
            Vector3 destination = controlledCamera.transform.TransformDirection(offsetDirection); //pozycja celu kamery
            // The base point is the airplane's CameraParentInternal, not the cameraParent field.
            destination += airplane.CameraParentInternal.position; //dodanie pozycji rodzica kamery
            controlledCamera.transform.position = destination; //zmiana pozycji 

            Vector3 deltaVec = cameraTargetLookAt.position - controlledCamera.transform.position; //wektor od kamery do celu
            Vector3 targetEuler = Quaternion.LookRotation(deltaVec).eulerAngles; //obrót kamery
            Vector3 controlledCameraEuler = controlledCamera.transform.rotation.eulerAngles; //obecny obrót kamery
            Vector3 targetLookAtEuler = cameraTargetLookAt.rotation.eulerAngles; //obrót celu

            // Pitch and yaw chase the direction toward the target, while roll chases the target's
            // own roll, so the camera banks with it. SmoothDampAngle takes the short way around:
            // going from 350 to 10 degrees turns 20 degrees, not 340. With the default times, yaw
            // and roll (0.01 s) follow almost at once, while pitch (0.5 s) lags.
            var xAngle = Mathf.SmoothDampAngle(controlledCameraEuler.x, targetEuler.x, ref rotationXSmoothVelocity, rotationXSmoothTime); //wygładzona zmiana kąta x
            var yAngle = Mathf.SmoothDampAngle(controlledCameraEuler.y, targetEuler.y, ref rotationYSmoothVelocity, rotationYSmoothTime);//wygładzona zmiana kąta y
            var zAngle = Mathf.SmoothDampAngle(controlledCameraEuler.z, targetLookAtEuler.z, ref rotationZSmoothVelocity, rotationZSmoothTime);//przechył

            Quaternion targetRotation = Quaternion.Euler(xAngle, yAngle, zAngle); //docelowy obrót
            controlledCamera.transform.rotation = targetRotation;
        }
        else
        {
            controlledCamera.transform.position = cameraParent.position;
            Quaternion controlledCameraRotation = controlledCamera.transform.rotation;
            // The target's up vector is used as up, so the camera rolls together with the target.
            controlledCameraRotation.SetLookRotation(cameraTargetLookAt.position - controlledCamera.transform.position, cameraTargetLookAt.up);
            // The blend fraction is lookAtDamping times the frame time: a damping of 5 at 60 fps
            // covers about 8% of the remaining angle each frame. Slerp clamps fractions above 1.
            controlledCamera.transform.rotation = Quaternion.Slerp(controlledCamera.transform.rotation, controlledCameraRotation, lookAtDamping * Time.deltaTime);
        }
    }
    public void UpdateCameraImmediatly(AirplaneController airplane)
    {
        if (!isInternalCamera)
        {
            Vector3 offsetDirection = new Vector3(airplane.CameraExternalOffsetX, airplane.CameraExternalOffsetY, -airplane.CameraExternalOffsetZ);
            Vector3 destination = controlledCamera.transform.TransformDirection(offsetDirection);
            destination+=airplane.CameraParentInternal.position;
            controlledCamera.transform.position = destination;

            Vector3 deltaVec = cameraTargetLookAt.position - controlledCamera.transform.position;
            Vector3 targetEuler = Quaternion.LookRotation(deltaVec).eulerAngles;
            Vector3 targetLookAtEuler = cameraTargetLookAt.rotation.eulerAngles;

            var xAngle = targetEuler.x;
            // Yaw here copies the target's own heading, while pitch comes from the direction
            // toward the target.
            var yAngle = targetLookAtEuler.y;
            var zAngle = targetLookAtEuler.z;
            Quaternion targetRotation = Quaternion.Euler(xAngle, yAngle, zAngle);
            controlledCamera.transform.rotation = targetRotation;
        }
        else
        {
            controlledCamera.transform.position = cameraParent.position;
            Quaternion controlledCameraRotation = controlledCamera.transform.rotation;
            controlledCameraRotation.SetLookRotation(cameraTargetLookAt.position - controlledCamera.transform.position, cameraTargetLookAt.up);
            // Assigned directly, without the Slerp that UpdateCamera applies.
            controlledCamera.transform.rotation = controlledCameraRotation;
        }
    }
    /// <summary>
    /// Worked example: initialSpeed 50 gives a start speed of 60 and a full speed of 70. At speed
    /// 65 the factor is 1 - (70-65)/10 = 0.5, so a default distance of 100 becomes 115. At 60 or
    /// below the distance stays at 100, and at 70 or above it is 130.
    /// </summary>
    private float GetCameraExternalDistance(float defaultDistance, float speed, float initialSpeed)
    {
        var boostStartSpeed = initialSpeed + minHighSpeedOffset;
        var boostFullSpeed = boostStartSpeed + maxHighSpeedOffset;
        var boosterFactor = 1-Mathf.Clamp01((boostFullSpeed - speed) / (boostFullSpeed - boostStartSpeed));
        return Mathf.Lerp(defaultDistance, defaultDistance + defaultDistance * maxSpeedDistanceFactor, boosterFactor);
    }

    public void SetupCameraImmediatly()
    {
        controlledCamera.transform.position = cameraParent.position;
        // Uses world up, unlike the update methods, which follow the target's up vector or its
        // roll.
        controlledCamera.transform.LookAt(cameraTargetLookAt, Vector3.up);
    }
}
