/*
 * Switches among three UI states by toggling two roots: loading hides both, end-game shows only
 * the end-game root, and in-game shows only the in-game root.
 */
using UnityEngine;

public class BriefingUIController : MonoBehaviour {


    [SerializeField]
    private GameObject endgameUIRoot;
    [SerializeField]
    private GameObject ingameUIRoot;

    public GameObject IngameUIRoot
    {
        get { return this.ingameUIRoot; }
    }

    public void SetupLoadingUI()
    {
        this.endgameUIRoot.SetActive(false);
        this.ingameUIRoot.SetActive(false);
    }

    public void SetupEndGameUI()
    {
        this.endgameUIRoot.SetActive(true);
        this.ingameUIRoot.SetActive(false);
    }

    public void SetupInGameUI()
    {
        this.endgameUIRoot.SetActive(false);
        this.ingameUIRoot.SetActive(true);
    }
}
