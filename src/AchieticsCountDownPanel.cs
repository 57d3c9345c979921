/*
 * Pop-up that counts down before an arena fight. OnShow takes the start count and registers
 * OnBeforeFightTime under a fixed timer key. The callback shows each positive count with a sound
 * and hides the panel at zero. OnHide destroys the timer under the same key.
 */
using UnityEngine;

public class AchieticsCountDownPanel : IView
{
    const string ACHIETICS_BEFORE_KEY = "AchieticsBeforeKey";
    UILabel mIcon;

    public AchieticsCountDownPanel()
        : base("AchieticsCountDownPanel")
    {
        isPop = true;
        bClosedOnSenceChange = true;
        uiFlag = WindowUIFlag.AchieticsCountDownPanel;

        isCanCloseDirect = BackBtnType.DoNoting;
    }

    #region 初始化显示
    public override void OnStart()
    {
        mIcon = GetChild<UILabel>("Icon");
    }
    #endregion     

    #region 生命周期
    public override void OnShow(object args)
    {
        base.OnShow();
        // The argument must be a boxed int; a null or any other type throws here.
        int count = (int)args;

        // A count of 0 or less skips the timer and hides the panel at once through the callback.
        if (count > 0)
        {
            TimerManager.AddTimerCount(ACHIETICS_BEFORE_KEY, count, OnBeforeFightTime);
        }
        else
        {
            OnBeforeFightTime(0);
        }
    }

    private void OnBeforeFightTime(int count, params object[] args)
    {
        if (count > 0)
        {
            SoundControl.PlayUIAudio(SoundEffect.ACHIETICS_START_COUNT);
            if (mIcon != null)
            {
                mIcon.text = count.ToString();
            }
        }
        else
        {
            Hiding();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        TimerManager.Destroy(ACHIETICS_BEFORE_KEY);
    }
    #endregion 生命周期

    public override void OnDestroy()
    {
        mIcon = null;
        base.OnDestroy();
    }
}
