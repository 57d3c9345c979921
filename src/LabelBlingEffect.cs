using UnityEngine;

/// <summary>
/// Makes the label on this object flash once: its effect colour (outline or glow) rises to
/// effectColor and falls back to what it was, over the tween's duration.
/// </summary>
public class LabelBlingEffect : UITweener
{
    public Color effectColor = Color.yellow;

    private UILabel mLabel;
    private Color mStartColor;
    private bool mHasStart = false;

    private UILabel cachedLabel
    {
        get
        {
            if (mLabel == null)
            {
                mLabel = GetComponent<UILabel>();
            }
            return mLabel;
        }
    }

    /// <summary>
    /// Flashes once, after delay seconds.
    /// </summary>
    public void PlayEffect(float delaySeconds = 0f)
    {
        delay = delaySeconds;
        ResetToBeginning();
        PlayForward();
    }

    /// <summary>
    /// The label's current effect colour is where each flash starts and ends.
    /// </summary>
    public override void SetStartToCurrentValue()
    {
        if (cachedLabel != null)
        {
            mStartColor = cachedLabel.effectColor;
            mHasStart = true;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (cachedLabel == null)
        {
            return;
        }
        if (!mHasStart)
        {
            SetStartToCurrentValue();
        }
        cachedLabel.effectColor = isFinished ? mStartColor : Color.Lerp(mStartColor, effectColor, Mathf.Sin(factor * Mathf.PI));
    }
}
