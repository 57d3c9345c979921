using UnityEngine;

/// <summary>
/// Starts the project's tweens (CTweener). Each Begin* tweens the object from its current value to
/// the one given, over duration seconds after delay, and returns the tween so callers can change
/// from, to, method, style or callback before the first frame. A tween of the same type and name
/// already on the object is reused, its callback kept.
/// </summary>
public class TweenerManager
{
    private static TweenerManager mInstance;

    public static TweenerManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TweenerManager();
            }
            return mInstance;
        }
    }

    public CTweenPosition BeginPosition(GameObject go, float duration, Vector3 pos, string name = "", float delay = 0f)
    {
        CTweenPosition tween = Get<CTweenPosition>(go, name);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return Start(tween, duration, delay);
    }

    public CTweenScale BeginScale(GameObject go, float duration, Vector3 scale, string name = "", float delay = 0f)
    {
        CTweenScale tween = Get<CTweenScale>(go, name);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return Start(tween, duration, delay);
    }

    public CTweenRotation BeginRotation(GameObject go, float duration, Quaternion rot, string name = "", float delay = 0f)
    {
        CTweenRotation tween = Get<CTweenRotation>(go, name);
        tween.from = go.transform.localRotation.eulerAngles;
        tween.to = rot.eulerAngles;
        return Start(tween, duration, delay);
    }

    /// <summary>
    /// Fades to alpha, fully shown unless given.
    /// </summary>
    public CTweenAlpha BeginAlpha(GameObject go, float duration, float alpha = 1f, string name = "", float delay = 0f)
    {
        CTweenAlpha tween = Get<CTweenAlpha>(go, name);
        UIRect rect = go.GetComponent<UIRect>();
        if (rect == null)
        {
            rect = go.GetComponentInChildren<UIRect>();
        }
        tween.from = rect != null ? rect.alpha : 1f;
        tween.to = alpha;
        return Start(tween, duration, delay);
    }

    public CTweenSlider BeginSlider(GameObject go, float duration, float value, string name = "", float delay = 0f)
    {
        CTweenSlider tween = Get<CTweenSlider>(go, name);
        UIProgressBar bar = go.GetComponent<UIProgressBar>();
        tween.from = bar != null ? bar.value : 0f;
        tween.to = value;
        return Start(tween, duration, delay);
    }

    /// <summary>
    /// Widget width, with NGUI's own tween.
    /// </summary>
    public TweenWidth BeginWidth(GameObject go, float duration, int width, string name = "", float delay = 0f)
    {
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget == null)
        {
            return null;
        }
        TweenWidth tween = TweenWidth.Begin(widget, duration, width);
        tween.delay = delay;
        return tween;
    }

    /// <summary>
    /// Widget height, with NGUI's own tween.
    /// </summary>
    public TweenHeight BeginHeight(GameObject go, float duration, int height, string name = "", float delay = 0f)
    {
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget == null)
        {
            return null;
        }
        TweenHeight tween = TweenHeight.Begin(widget, duration, height);
        tween.delay = delay;
        return tween;
    }

    private static T Get<T>(GameObject go, string name) where T : CTweener
    {
        if (name == null)
        {
            name = string.Empty;
        }
        T[] tweens = go.GetComponents<T>();
        for (int i = 0; i < tweens.Length; i++)
        {
            if (tweens[i].tweenName == name)
            {
                return tweens[i];
            }
        }
        T tween = go.AddComponent<T>();
        tween.tweenName = name;
        return tween;
    }

    private static T Start<T>(T tween, float duration, float delay) where T : CTweener
    {
        tween.duration = duration;
        tween.delay = delay;
        tween.Play();
        return tween;
    }
}
