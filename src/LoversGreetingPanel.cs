/*
 * Plays one of three greeting animations chosen by a string argument, then removes the panel.
 * OnStart hides all three groups, and OnShow picks the sequence. Each sequence registers its
 * finish callback on the shared scale tween and then plays it forward; the callback reveals one
 * group and starts a named timer that destroys the panel. OnHide cancels those timers by the same
 * names, so the names in AddTimer and DestroyTimer must stay in step.
 */
using UnityEngine;
using System;


/// <summary>
/// 恋爱祝福面板
/// </summary>
public class LoversGreetingPanel : IView
{
    #region 成员变量

    private const string NAME = "LoversGreetingPanel";

    private TweenScale mGreetingParent = null;

    private GameObject mGreetingFirstGroup = null;

    private GameObject mGreetingSecondGroup = null;

    private GameObject mGreetingThirdGroup = null;

    /// <summary>
    /// Delay given to every destroy timer in the TimerManager calls below.
    /// </summary>
    private const int onShowSustainTime = 2;

    #endregion

    public LoversGreetingPanel()
        : base(NAME)
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
    }

    public override void OnStart()
    {
        // The groups start inactive so that nothing shows until the tween finishes.
        mGreetingParent = GetChild<TweenScale>("Controller");
        mGreetingFirstGroup = GetChild("Controller/FirstGroup");
        if (mGreetingFirstGroup != null)
        {
            mGreetingFirstGroup.SetActive(false);
        }
        mGreetingSecondGroup = GetChild("Controller/SecondGroup");
        if (mGreetingSecondGroup != null)
        {
            mGreetingSecondGroup.SetActive(false);
        }
        mGreetingThirdGroup = GetChild("Controller/ThirdGroup");
        if (mGreetingThirdGroup != null)
        {
            mGreetingThirdGroup.SetActive(false);
        }

    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        string sustainTitle = arge as string;
        // A null, non-string or empty argument, or any key other than the three listed, shows the
        // panel with no animation and no timer, so the panel is not removed automatically.
        if (string.IsNullOrEmpty(sustainTitle))
        {
            return;
        }
        if (sustainTitle.Equals("wedding_rite_1"))
        {
            OnPlayFirstGreeting();
        }
        else if (sustainTitle.Equals("wedding_rite_2"))
        {
            OnPlaySecondGreeting();
        }
        else if (sustainTitle.Equals("wedding_rite_3"))
        {
            OnPlayThirdGreeting();
        }
    }

    //播放第一段恋爱祝福
    private void OnPlayFirstGreeting()
    {
        if (mGreetingParent != null)
        {
            // The callback is set before PlayForward so that it is already in place when the tween
            // ends.
            mGreetingParent.SetOnFinished(OnShowGreetingFirstGroup);
            mGreetingParent.PlayForward();
        }
    }
    //播放结束，显示第一段恋爱祝福
    private void OnShowGreetingFirstGroup()
    {
        if (mGreetingFirstGroup != null)
        {
            mGreetingFirstGroup.SetActive(true);
            // After onShowSustainTime (2) the timer calls OnDestroyPanel; its name matches the one
            // cancelled in OnHide.
            TimerManager.AddTimer("DestroyFirstGreeting", onShowSustainTime, OnDestroyPanel);
        }
    }
    //播放第二段恋爱祝福
    private void OnPlaySecondGreeting()
    {
        if (mGreetingParent != null)
        {
            mGreetingParent.SetOnFinished(OnShowGreetingSecondGroup);
            mGreetingParent.PlayForward();
        }
    }
    //播放结束，显示第二段恋爱祝福
    private void OnShowGreetingSecondGroup()
    {
        if (mGreetingSecondGroup != null)
        {
            mGreetingSecondGroup.SetActive(true);
            // Same pattern as the first group, under its own timer name.
            TimerManager.AddTimer("DestroySecondGreeting", onShowSustainTime, OnDestroyPanel);
        }
    }
    //播放第三段恋爱祝福
    private void OnPlayThirdGreeting()
    {
        if (mGreetingParent != null)
        {
            mGreetingParent.SetOnFinished(OnShowGreetingThirdGroup);
            mGreetingParent.PlayForward();
        }
    }
    //播放结束，显示第三段恋爱祝福
    private void OnShowGreetingThirdGroup()
    {
        if (mGreetingThirdGroup != null)
        {
            mGreetingThirdGroup.SetActive(true);
            TimerManager.AddTimer("DestroyThirdGreeting", onShowSustainTime, OnDestroyPanel);
        }
    }

    private void OnDestroyPanel()
    {
        // The HasView check lets this run from both the timer and OnDestroy without destroying a
        // view that is already gone.
        if (GUIManager.HasView<LoversGreetingPanel>())
        {
            GUIManager.DestroyView<LoversGreetingPanel>();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer("DestroyFirstGreeting");
        TimerManager.DestroyTimer("DestroySecondGreeting");
        TimerManager.DestroyTimer("DestroyThirdGreeting");
    }

    public override void OnDestroy()
    {
        mGreetingParent = null;
        mGreetingFirstGroup = null;
        mGreetingSecondGroup = null;
        mGreetingThirdGroup = null;
        OnDestroyPanel();
        base.OnDestroy();
    }
}
