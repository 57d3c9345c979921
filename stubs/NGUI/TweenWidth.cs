// Stand-in for NGUI's TweenWidth: tweens the width of the widget on its object.
using UnityEngine;

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    int mWidth = 100;

    public int value
    {
        // Without a UIWidget the stub keeps the width in mWidth; NGUI's TweenWidth requires one.
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.width : mWidth; }
        set { mWidth = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = value; }
    }

    public override void SetStartToCurrentValue() { from = value; }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.from = widget.width;
        comp.to = width;
        if (duration <= 0f) comp.FinishNow();
        return comp;
    }
}
