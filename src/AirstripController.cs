using UnityEngine;

/// <summary>
/// The mission's airstrip: its runway of one terrain type and, around it, the ground that keeps
/// under the airplane's view while a flight runs, so the ground is there wherever it flies.
/// </summary>
public class AirstripController : MonoBehaviour
{
    [SerializeField]
    private Transform ground;

    private Transform viewer;

    public TerrainTypeSet TerrainType { get; set; }

    public void StartGameBehaviour(Transform viewer)
    {
        this.viewer = viewer;
    }

    public void StopGameBehaviour()
    {
        this.viewer = null;
    }

    public void LateUpdate()
    {
        if (this.viewer == null || this.ground == null)
        {
            return;
        }

        Vector3 position = this.ground.position;
        this.ground.position = new Vector3(this.viewer.position.x, position.y, this.viewer.position.z);
    }
}
