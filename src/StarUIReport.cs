using UnityEngine;

/// <summary>
/// One star of the results: hidden until its report shows it, after a delay.
/// </summary>
public class StarUIReport : MonoBehaviour
{
    [SerializeField]
    private GameObject star;

    public void ResetBehaviour()
    {
        CancelInvoke("ShowStar");
        this.star.SetActive(false);
    }

    public void StartReportBehaviour(float delay)
    {
        Invoke("ShowStar", delay);
    }

    private void ShowStar()
    {
        this.star.SetActive(true);
    }
}
