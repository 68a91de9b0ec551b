using UnityEngine;

/// <summary>
/// The results' perfect landing banner: hidden until it starts.
/// </summary>
public class EndGamePerfectUIController : MonoBehaviour
{
    [SerializeField]
    private GameObject perfectRoot;

    public void ResetBehavior()
    {
        this.perfectRoot.SetActive(false);
    }

    public void StartBehavoir()
    {
        this.perfectRoot.SetActive(true);
    }
}
