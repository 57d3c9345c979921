using UnityEngine;

/// <summary>
/// Tweens the alpha of the widget or panel on the object, or of the first one below it.
/// </summary>
public class CTweenAlpha : CTweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect mRect;

    private UIRect cachedRect
    {
        get
        {
            if (mRect == null)
            {
                mRect = GetComponent<UIRect>();
                if (mRect == null)
                {
                    mRect = GetComponentInChildren<UIRect>();
                }
            }
            return mRect;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (cachedRect != null)
        {
            cachedRect.alpha = Mathf.Lerp(from, to, factor);
        }
    }
}
