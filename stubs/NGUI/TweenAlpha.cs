// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object (or the
// first one under it); with none, the value is only kept.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float mAlpha = 1f;

    UIRect Target()
    {
        UIRect rect = GetComponent<UIRect>();
        return rect != null ? rect : GetComponentInChildren<UIRect>();
    }

    public float value
    {
        get { UIRect rect = Target(); return rect != null ? rect.alpha : mAlpha; }
        set { mAlpha = value; UIRect rect = Target(); if (rect != null) rect.alpha = value; }
    }

    public override void SetStartToCurrentValue() { from = value; }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) comp.FinishNow();
        return comp;
    }
}
