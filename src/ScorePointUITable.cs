using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The results' score table: its rows for damage, speed, roll and pitch. Committing reports the
/// rows one by one, scrolling each into view, then that the table is complete.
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
    [SerializeField]
    private float reportDelay = 0.5f;
    [SerializeField]
    private float rowHeight = 40f;
    [SerializeField]
    private int visibleRows = 3;

    private int reportedCount;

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
    /// The rows get back the descriptions they first had and hide, the table scrolls back to its
    /// top, and it stays still until the reports are committed.
    /// </summary>
    public void ResetReports()
    {
        StopBehaviour();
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
            report.gameObject.SetActive(false);
        }
        this.reportedCount = 0;
        ScrollToReported();
        this.scrollContainer.enabled = false;
        this.tableDraggable.enabled = false;
        this.tableCollider.enabled = false;
    }

    /// <summary>
    /// Shows the rows one by one, reportDelay apart, each reporting its points (its label read as
    /// a number; none otherwise) and scrolled into view; then tells that the table is complete.
    /// </summary>
    public void CommitReports()
    {
        StopBehaviour();
        this.reportedCount = 0;
        Invoke("ReportNextRow", this.reportDelay);
    }

    private void ReportNextRow()
    {
        ScorePointUIReport report = this.Reports[this.reportedCount++];
        report.gameObject.SetActive(true);
        ScrollToReported();

        float points;
        if (float.TryParse(report.PointsLabel.text, out points))
        {
            EventUtilities.NotifyAction(this.ScorePointsDidReported, this, (int)points);
        }

        if (this.reportedCount < this.Reports.Length)
        {
            Invoke("ReportNextRow", this.reportDelay);
        }
        else
        {
            EventUtilities.NotifyAction(this.CommitDidComplete, this);
        }
    }

    /// <summary>The last reported row stays in view: past visibleRows the rows scroll up.</summary>
    private void ScrollToReported()
    {
        float offset = Mathf.Max(0, this.reportedCount - this.visibleRows) * this.rowHeight;
        this.scrollContainer.transform.localPosition = new Vector3(0f, offset, 0f);
    }

    /// <summary>The table as it stands once every row is reported, free to scroll.</summary>
    public void SetupFinalViewImmediatly()
    {
        foreach (ScorePointUIReport report in this.Reports)
        {
            report.gameObject.SetActive(true);
        }
        this.reportedCount = this.Reports.Length;
        ScrollToReported();
        this.scrollContainer.enabled = true;
        this.tableDraggable.enabled = true;
        this.tableCollider.enabled = true;
    }

    public void StopBehaviour()
    {
        CancelInvoke("ReportNextRow");
    }
}
