// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object (or the first one
// under it); with none, the value is only kept.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    Color mColor = Color.white;

    UIWidget Target()
    {
        UIWidget w = GetComponent<UIWidget>();
        return w != null ? w : GetComponentInChildren<UIWidget>();
    }

    public Color value
    {
        get { UIWidget w = Target(); return w != null ? w.color : mColor; }
        set { mColor = value; UIWidget w = Target(); if (w != null) w.color = value; }
    }

    public override void SetStartToCurrentValue() { from = value; }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f) comp.FinishNow();
        return comp;
    }
}
