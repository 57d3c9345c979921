using System.Collections.Generic;

/// <summary>
/// Plays interface sprite effects (UISpriteAnimation) a given number of times: the effect is hidden
/// until PlayAnimation and hides itself again after its last pass.
/// </summary>
public class SpriteAnimationer
{
    static Dictionary<UISpriteAnimation, int> mLoopCounts = new Dictionary<UISpriteAnimation, int>();

    //只让特效循环loopCount次
    public static void InitLimitLoopSrpiteAnimation(UISpriteAnimation anim, int loopCount)
    {
        if (anim == null)
        {
            return;
        }
        mLoopCounts[anim] = loopCount;
        anim.loop = false;
        anim.m_callBack = () =>
        {
            if (anim != null)
            {
                anim.gameObject.SetActive(false);
            }
        };
        anim.gameObject.SetActive(false);
    }

    public static void PlayAnimation(UISpriteAnimation anim)
    {
        if (anim == null)
        {
            return;
        }
        int loopCount;
        if (!mLoopCounts.TryGetValue(anim, out loopCount))
        {
            loopCount = 1;
        }
        anim.gameObject.SetActive(true);
        anim.Reset(loopCount);
    }
}
