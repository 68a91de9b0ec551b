// A small working replacement for the NGUI tweens the game calls: an enabled tween moves its value
// from 'from' to 'to' over 'duration' seconds of unscaled time, then stops at the end value.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public bool ignoreTimeScale = true;

    float factor;

    public void ResetToBeginning()
    {
        factor = 0f;
        OnUpdate(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    public void Update()
    {
        float delta = ignoreTimeScale ? EngineHost.FrameTime : Time.deltaTime;
        factor = duration > 0f ? Mathf.Clamp01(factor + delta / duration) : 1f;
        OnUpdate(factor);
        if (factor >= 1f)
        {
            enabled = false;
        }
    }

    protected abstract void OnUpdate(float value);
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float value)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, value);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float value)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = Mathf.Lerp(from, to, value);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float value)
    {
        transform.localPosition = Vector3.Lerp(from, to, value);
    }
}
