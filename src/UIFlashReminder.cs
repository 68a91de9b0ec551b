using UnityEngine;

/// <summary>
/// Flashes its sprite to catch the eye: from StartBehaviour its alpha swaps between full and
/// dimmed every interval seconds, until StopBehaviour leaves it full.
/// </summary>
public class UIFlashReminder : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite;
    [SerializeField]
    private float interval = 0.4f;
    [SerializeField]
    private float dimmedAlpha = 0.2f;

    private bool isFlashing;
    private float elapsed;

    public bool IsFlashing
    {
        get { return this.isFlashing; }
    }

    public void StartBehaviour()
    {
        this.isFlashing = true;
        this.elapsed = 0f;
    }

    public void StopBehaviour()
    {
        this.isFlashing = false;
        this.sprite.alpha = 1f;
    }

    public void Update()
    {
        if (!this.isFlashing || this.interval <= 0f)
        {
            return;
        }

        this.elapsed += Time.deltaTime;
        bool dimmed = Mathf.FloorToInt(this.elapsed / this.interval) % 2 == 1;
        this.sprite.alpha = dimmed ? this.dimmedAlpha : 1f;
    }
}
