// Stand-in for FXMaker's NcCurveAnimation, which animates an effect object's transform and colour
// along curves. Nothing is drawn here: the component keeps the clock of its animation, which a
// reset starts again.
using UnityEngine;

public class NcCurveAnimation : MonoBehaviour
{
    // Seconds since the animation started.
    private float elapsed;

    private void Update()
    {
        elapsed += Time.deltaTime;
    }

    public void ResetAnimation()
    {
        elapsed = 0f;
    }

    /// <summary>
    /// Restart used when an NcDelayActive parent shows the effect again.
    /// </summary>
    public void ResetAnimationForNcDelayActive()
    {
        ResetAnimation();
    }
}
