// Stand-in for NGUI's TweenHeight: tweens the height of the widget on its object.
using UnityEngine;

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    int mHeight = 100;

    public int value
    {
        // With no UIWidget, the height is only kept here; NGUI's TweenHeight needs one.
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.height : mHeight; }
        set { mHeight = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.height = value; }
    }

    public override void SetStartToCurrentValue() { from = value; }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
        comp.from = widget.height;
        comp.to = height;
        if (duration <= 0f) comp.FinishNow();
        return comp;
    }
}
