using UnityEngine;

/// <summary>
/// Scales the cockpit view: a landing event swells it, easing back to normal; outside the full
/// cockpit view it keeps its normal scale.
/// </summary>
public class UITransformationController : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    private UIScaleEventConfigs effect;
    private float effectElapsed;

    public void StartScaleEffectBehaviour(UIScaleEventConfigs configs)
    {
        this.effect = configs;
        this.effectElapsed = 0f;
    }

    public void UpdateScaleEffect(bool isFullView, int speed)
    {
        float scale = 1f;
        if (this.effect != null && this.effectElapsed < this.effect.duration)
        {
            this.effectElapsed += Time.deltaTime;
            float remaining = 1f - Mathf.Clamp01(this.effectElapsed / this.effect.duration);
            scale = Mathf.Lerp(1f, this.effect.scale, remaining);
        }
        this.target.localScale = Vector3.one * (isFullView ? scale : 1f);
    }
}
