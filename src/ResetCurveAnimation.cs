/*
 * Whenever this object is enabled, in the editor as well as in play, it resets every
 * NcCurveAnimation and then every NcDelayActive beneath it.
 */
using UnityEngine;

/// <summary>

/// 重置动画

/// </summary>
[AddComponentMenu("Scripts/ResetCurveAnimation")]
[ExecuteInEditMode]
public class ResetCurveAnimation : MonoBehaviour
{
    public ResetCurveAnimation() { }

    private void OnEnable()
    {
        ResetAnimation();
    }

    private void ResetAnimation()
    {
        // Passing true includes inactive children, so effects that are hidden when this object is
        // enabled are reset as well.
        NcCurveAnimation[] ncCurveAnimationList = this.gameObject.GetComponentsInChildren<NcCurveAnimation>(true);
        for (int i = 0; i < ncCurveAnimationList.Length; ++i)
        {
            if (ncCurveAnimationList[i] != null)
            {
                ncCurveAnimationList[i].ResetAnimationForNcDelayActive();
            }
        }

        NcDelayActive[] ncDelayActiveList = this.gameObject.GetComponentsInChildren<NcDelayActive>(true);
        for (int i = 0; i < ncDelayActiveList.Length; ++i)
        {
            if (ncDelayActiveList[i] != null)
            {
                ncDelayActiveList[i].ResetAnimation(); 
            }
        }
    }
}
