using UnityEngine;

/// <summary>
/// Follows the airplane along the glidepath: CurrentPathPoint is the next point ahead, and null
/// once the last point is passed.
/// </summary>
public class GlidepathNavigator : MonoBehaviour
{
    [SerializeField]
    private GlidepathController glidepath;

    private int pathPointIndex;

    public GameObject CurrentPathPoint
    {
        get
        {
            ChildComponentList<Transform> points = this.glidepath.PathPoints;
            return this.pathPointIndex < points.Count ? points[this.pathPointIndex].gameObject : null;
        }
    }

    public void ResetPath()
    {
        this.pathPointIndex = 0;
    }

    /// <summary>
    /// A point is passed once the airplane is level with it or beyond, along the segment that
    /// leads to it (for the first point, the segment that leaves it).
    /// </summary>
    public void FixedUpdate()
    {
        ChildComponentList<Transform> points = this.glidepath.PathPoints;
        while (this.pathPointIndex < points.Count && points.Count > 1)
        {
            int from = Mathf.Max(this.pathPointIndex - 1, 0);
            Vector3 direction = points[from + 1].position - points[from].position;
            Vector3 point = points[this.pathPointIndex].position;
            if (Vector3.Dot(this.transform.position - point, direction) < 0f)
            {
                return;
            }
            this.pathPointIndex++;
        }
    }
}
