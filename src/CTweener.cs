using UnityEngine;

/// <summary>
/// The project's own tween: a component on the tweened object that runs its value from "from" to
/// "to" over duration seconds after delay, shaped by method and repeated by style. A tween played
/// Once disables itself at the end and then calls callback. TweenerManager.Begin* adds one or
/// reuses the one already there, so callback stays set across Begin calls until changed.
/// </summary>
public abstract class CTweener : MonoBehaviour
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
    /// <summary>
    /// Cubic instead of quadratic easing for EaseIn, EaseOut and EaseInOut.
    /// </summary>
    public bool steeperCurves = false;
    public float duration = 1f;
    public float delay = 0f;
    /// <summary>
    /// The name given to TweenerManager.Begin*: tweens of one type and name on an object are one.
    /// </summary>
    public string tweenName = string.Empty;
    public EventDelegate.Callback callback;

    private float mFactor = 0f;
    private float mDirection = 1f;
    private float mDelayLeft = 0f;

    /// <summary>
    /// Plays from the start toward the end.
    /// </summary>
    public void Play()
    {
        mFactor = 0f;
        PlayForward();
    }

    /// <summary>
    /// Plays toward the end from where the tween stands.
    /// </summary>
    public void PlayForward()
    {
        mDirection = 1f;
        mDelayLeft = delay;
        enabled = true;
        Sample(mFactor, false);
    }

    /// <summary>
    /// Back to the start, stopped until played again.
    /// </summary>
    public void ResetToBeginning()
    {
        mFactor = 0f;
        mDirection = 1f;
        enabled = false;
    }

    void Update()
    {
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= Time.deltaTime;
            return;
        }

        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += step * mDirection;

        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mDirection = -1f;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mDirection = 1f;
            }
        }

        if (style == Style.Once && mFactor >= 1f)
        {
            mFactor = 1f;
            Sample(mFactor, true);
            enabled = false;
            // The callback may start this tween again through TweenerManager; nothing here runs
            // after it.
            if (callback != null)
            {
                callback();
            }
            return;
        }

        Sample(Mathf.Clamp01(mFactor), false);
    }

    private void Sample(float factor, bool isFinished)
    {
        OnUpdate(Shape(factor), isFinished);
    }

    private float Shape(float v)
    {
        switch (method)
        {
            case Method.EaseIn:
                return steeperCurves ? v * v * v : v * v;
            case Method.EaseOut:
                {
                    float r = 1f - v;
                    return steeperCurves ? 1f - r * r * r : 1f - r * r;
                }
            case Method.EaseInOut:
                if (v < 0.5f)
                {
                    return steeperCurves ? 4f * v * v * v : 2f * v * v;
                }
                else
                {
                    float r = 1f - v;
                    return steeperCurves ? 1f - 4f * r * r * r : 1f - 2f * r * r;
                }
            case Method.BounceIn:
                return 1f - Bounce(1f - v);
            case Method.BounceOut:
                return Bounce(v);
        }
        return v;
    }

    /// <summary>
    /// Falls to 1 in four shrinking bounces.
    /// </summary>
    private static float Bounce(float v)
    {
        if (v < 1f / 2.75f)
        {
            return 7.5625f * v * v;
        }
        if (v < 2f / 2.75f)
        {
            v -= 1.5f / 2.75f;
            return 7.5625f * v * v + 0.75f;
        }
        if (v < 2.5f / 2.75f)
        {
            v -= 2.25f / 2.75f;
            return 7.5625f * v * v + 0.9375f;
        }
        v -= 2.625f / 2.75f;
        return 7.5625f * v * v + 0.984375f;
    }

    /// <summary>
    /// Applies the value at the eased factor, 0 at "from" and 1 at "to".
    /// </summary>
    protected abstract void OnUpdate(float factor, bool isFinished);
}
