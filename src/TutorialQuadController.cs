/*
 * Tilts this object to follow device tilt on the axes allowed by SetAxisRotation. ResetUI hides
 * the meshes, clears the rotation and records the current pitch as the reference for later tilt.
 * Update does nothing until a nonzero axis mask is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialQuadController : MonoBehaviour
{

    float axisYAngleDefault;
    [SerializeField]
    private Animator tutorialAnimator;
    [SerializeField]
    private List<MeshRenderer> meshes;

    private Vector3 rotationAxis = Vector3.zero;
    private Vector3 maskedAcceleration = Vector3.zero;

    [SerializeField][Range(0, 1)]
    private float lerpSpeed = 0.5f;

    public Animator TutorialAnimator
    {
        get { return tutorialAnimator; }
    }

    // Update is called once per frame
    public void Update()
    {
        if(rotationAxis.Equals(Vector3.zero))
            return;

        // Pitch in degrees from gravity's y and z components, mapped to 0–360 below like the
        // reference in ResetUI.
        float angle = -Mathf.Atan2(Input.acceleration.y, Input.acceleration.z) * Mathf.Rad2Deg;

        angle = angle < 0 ? angle + 360.0f: angle;
        float angleDifference = axisYAngleDefault - angle;
        // Dividing by 90 and later multiplying by 40 maps tilt to rotation. Example: reference 90
        // and current 135 give -0.5, so the y component 0.5 becomes a 20° rotation about x.
        angleDifference /= 90;

        Vector3 acceleration = new Vector3(Input.acceleration.x, -angleDifference, Input.acceleration.z);

        // Lerp clamps t to 1, so once Time.time * lerpSpeed / 10 reaches 1 (20 seconds at the
        // default 0.5) the value snaps straight to its target.
        maskedAcceleration = Vector3.Lerp(maskedAcceleration, Vector3.Scale(acceleration, rotationAxis), Time.time * (lerpSpeed / 10));

        Quaternion nextRotation = Quaternion.Euler(new Vector3(maskedAcceleration.y, -maskedAcceleration.x, maskedAcceleration.z) * 40);

        transform.localRotation = nextRotation;
    }

    public void SetAxisRotation(Vector3 allowedAxis)
    {
        rotationAxis = allowedAxis;
    }

    public void ResetUI()
    {
        foreach(MeshRenderer eachMesh in meshes)
        {
            eachMesh.gameObject.SetActive(false);
        }

        transform.localRotation = Quaternion.identity;

        axisYAngleDefault = -Mathf.Atan2(Input.acceleration.y, Input.acceleration.z) * Mathf.Rad2Deg;
        axisYAngleDefault = axisYAngleDefault < 0 ? axisYAngleDefault + 360.0f: axisYAngleDefault;
    }


}
