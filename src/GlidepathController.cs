using UnityEngine;

/// <summary>
/// The approach path to the airstrip: its points are this object's children, in flying order;
/// from the last one the path runs on to the airstrip's touchdown point.
/// </summary>
public class GlidepathController : MonoBehaviour
{
    public ChildComponentList<Transform> PathPoints
    {
        get { return new ChildComponentList<Transform>(this.gameObject, true); }
    }

    /// <summary>
    /// The point of the path nearest to the airplane's cockpit.
    /// </summary>
    public Vector3 GetIdealPosition(AirplaneController airplane, AirstripController airstrip)
    {
        ChildComponentList<Transform> points = this.PathPoints;
        Vector3 position = airplane.CameraParentInternal.position;
        Vector3 ideal = points[0].position;
        float bestDistance = float.MaxValue;
        int count = airstrip != null ? points.Count + 1 : points.Count;
        for (int i = 1; i < count; i++)
        {
            Vector3 end = i < points.Count ? points[i].position : airstrip.transform.position;
            Vector3 nearest = NearestOnSegment(points[i - 1].position, end, position);
            float distance = Vector3.Distance(nearest, position);
            if (distance < bestDistance)
            {
                bestDistance = distance;
                ideal = nearest;
            }
        }
        return ideal;
    }

    /// <summary>
    /// The share of the path's length flown, from 0 at its first point to 1 at its last: the
    /// points passed, and the way along the segment that leads to the current point.
    /// </summary>
    public float GetLinearTraveledDistanceFactor(Vector3 position, GameObject currentPathPoint)
    {
        ChildComponentList<Transform> points = this.PathPoints;
        float total = 0f;
        float traveled = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            Vector3 segment = points[i].position - points[i - 1].position;
            if (points[i].gameObject == currentPathPoint)
            {
                float along = Vector3.Dot(position - points[i - 1].position, segment.normalized);
                traveled = total + Mathf.Clamp(along, 0f, segment.magnitude);
            }
            total += segment.magnitude;
        }
        return total > 0f ? traveled / total : 0f;
    }

    private static Vector3 NearestOnSegment(Vector3 start, Vector3 end, Vector3 position)
    {
        Vector3 segment = end - start;
        float sqrLength = segment.sqrMagnitude;
        float t = sqrLength > 0f ? Mathf.Clamp01(Vector3.Dot(position - start, segment) / sqrLength) : 0f;
        return start + segment * t;
    }
}
