/*
 * Holds a balloon's label and localize components, plus the mover x below which BalloonSpawner
 * drops it.
 */
using UnityEngine;

public class BalloonController : MonoBehaviour
{
    [SerializeField]
    private UILabel textLabel;
    [SerializeField]
    private UILocalize localize;

    public UILabel TextLabel
    {
        get { return this.textLabel; }
    }

    public UILocalize Localize
    {
        get { return this.localize; }
    }

    public float DespawnThreshold { get; set; }
}
