using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The results' score table: its rows for damage, speed, roll and pitch. Committing reports each
/// row's points in turn, then that the table is complete.
/// </summary>
public class ScorePointUITable : MonoBehaviour
{
    [SerializeField]
    private ScorePointUIReport damagePercentageUI;
    [SerializeField]
    private ScorePointUIReport speedUI;
    [SerializeField]
    private ScorePointUIReport rollUI;
    [SerializeField]
    private ScorePointUIReport pitchUI;
    [SerializeField]
    private UIPanel scrollContainer;
    [SerializeField]
    private UIPanel tableDraggable;
    [SerializeField]
    private BoxCollider tableCollider;

    private readonly Dictionary<UILabel, string> descriptions = new Dictionary<UILabel, string>();

    public event Action<ScorePointUITable> CommitDidComplete;
    public event Action<ScorePointUITable, int> ScorePointsDidReported;

    public ScorePointUIReport DamagePercentageUI
    {
        get { return this.damagePercentageUI; }
    }

    public ScorePointUIReport SpeedUI
    {
        get { return this.speedUI; }
    }

    public ScorePointUIReport RollUI
    {
        get { return this.rollUI; }
    }

    public ScorePointUIReport PitchUI
    {
        get { return this.pitchUI; }
    }

    public UIPanel ScrollContainer
    {
        get { return this.scrollContainer; }
    }

    public UIPanel TableDraggable
    {
        get { return this.tableDraggable; }
    }

    public BoxCollider TableCollider
    {
        get { return this.tableCollider; }
    }

    private ScorePointUIReport[] Reports
    {
        get { return new[] { this.damagePercentageUI, this.speedUI, this.rollUI, this.pitchUI }; }
    }

    /// <summary>
    /// The rows get back the descriptions they first had, and the table stays still until the
    /// reports are committed.
    /// </summary>
    public void ResetReports()
    {
        foreach (ScorePointUIReport report in this.Reports)
        {
            UILabel label = report.DescriptionLabel;
            if (this.descriptions.ContainsKey(label))
            {
                label.text = this.descriptions[label];
            }
            else
            {
                this.descriptions[label] = label.text;
            }
        }
        this.scrollContainer.enabled = false;
        this.tableDraggable.enabled = false;
        this.tableCollider.enabled = false;
    }

    /// <summary>Each row's points (its label read as a whole number; none otherwise).</summary>
    public void CommitReports()
    {
        foreach (ScorePointUIReport report in this.Reports)
        {
            int points;
            if (int.TryParse(report.PointsLabel.text, out points))
            {
                EventUtilities.NotifyAction(this.ScorePointsDidReported, this, points);
            }
        }
        EventUtilities.NotifyAction(this.CommitDidComplete, this);
    }

    public void SetupFinalViewImmediatly()
    {
    }

    public void StopBehaviour()
    {
    }
}
