using UnityEngine;

/// <summary>
/// Tweens the value of the slider or progress bar on the object.
/// </summary>
public class CTweenSlider : CTweener
{
    public float from;
    public float to = 1f;

    private UIProgressBar mBar;

    private UIProgressBar cachedBar
    {
        get
        {
            if (mBar == null)
            {
                mBar = GetComponent<UIProgressBar>();
            }
            return mBar;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (cachedBar != null)
        {
            cachedBar.value = Mathf.Lerp(from, to, factor);
        }
    }
}
