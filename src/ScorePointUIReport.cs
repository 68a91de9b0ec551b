using UnityEngine;

/// <summary>
/// One row of the score table: what it scores, its points and the points' name.
/// </summary>
public class ScorePointUIReport : MonoBehaviour
{
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UILabel pointsLabel;
    [SerializeField]
    private UILabel pointsNameLabel;

    public UILabel DescriptionLabel
    {
        get { return this.descriptionLabel; }
    }

    public UILabel PointsLabel
    {
        get { return this.pointsLabel; }
    }

    public UILabel PointsNameLabel
    {
        get { return this.pointsNameLabel; }
    }
}
