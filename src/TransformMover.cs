using UnityEngine;

/// <summary>
/// Moves its transform at a steady speed while enabled.
/// </summary>
public class TransformMover : MonoBehaviour
{
    [SerializeField]
    private Vector3 speed;

    public void Update()
    {
        transform.localPosition += speed * Time.deltaTime;
    }
}
