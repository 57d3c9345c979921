// Stand-in for NGUI's UITweener: the base of the Tween* components. Enabled, a tween runs its
// factor from 0 to 1 (forward) or back (reverse) over duration seconds after delay, on the game
// loop's frames (Time.deltaTime, or the unscaled time when ignoreTimeScale), shaped by method and
// repeated by style. A tween played Once disables itself at the end, then runs onFinished and
// sends callWhenFinished to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Cubic instead of quadratic easing for EaseIn, EaseOut and EaseInOut.</summary>
    public bool steeperCurves = false;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;

    [System.NonSerialized] public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted;
    float mDelayLeft;
    float mFactor;
    float mDirection = 1f;

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f) return;
            delta = -mDelayLeft;
        }
        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mFactor = Mathf.Clamp01(mFactor);
            mDirection = -mDirection;
        }
        if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        else Sample(mFactor, false);
    }

    /// <summary>Applies the value at factor (0 to 1), shaped by method.</summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Shape(Mathf.Clamp01(factor)), isFinished);
    }

    float Shape(float t)
    {
        switch (method)
        {
            case Method.EaseIn: return steeperCurves ? t * t * t : t * t;
            case Method.EaseOut: { float u = 1f - t; return 1f - (steeperCurves ? u * u * u : u * u); }
            case Method.EaseInOut:
                if (t < 0.5f) return steeperCurves ? 4f * t * t * t : 2f * t * t;
                { float u = 1f - t; return 1f - (steeperCurves ? 4f * u * u * u : 2f * u * u); }
            case Method.BounceIn: return 1f - Bounce(1f - t);
            case Method.BounceOut: return Bounce(t);
            default: return t;
        }
    }

    /// <summary>A ball dropped at t = 0 that lands for good at t = 1.</summary>
    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Makes the current value the start ("from") of the tween.</summary>
    public virtual void SetStartToCurrentValue() { }

    /// <summary>Runs the tween on from where it is, forward or in reverse.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Back to the start of the current direction (the "from" end when forward), delay included.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        EventDelegate.Add(onFinished, del);
    }

    public void SetOnFinished(EventDelegate del)
    {
        onFinished.Clear();
        EventDelegate.Add(onFinished, del);
    }

    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    /// <summary>go's tween of type T (added if it has none), set to run Once forward from the start over duration.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Ends a tween of no duration at once at its end value.</summary>
    protected void FinishNow()
    {
        Sample(1f, true);
        enabled = false;
    }
}
