/*
 * Shows a pre-fight countdown. OnShow starts a timer from the given number of seconds, and each
 * positive tick plays UI sound 52 and writes the count into the label. At zero the panel hides
 * itself, and a start value of zero or less hides it at once. OnHide destroys the timer.
 */
using UnityEngine;

public class AthieticsCountDownPanel : IView
{
    private const string ACHIETICS_BEFORE_KEY = "AchieticsBeforeKey";

    private UILabel mIcon;

    public AthieticsCountDownPanel() : base("AthieticsCountDownPanel")
	{
        isPop = true;
        uiFlag = (int)Flag.IgnoreFunctionOrder;
	}

    public override void OnStart()
    {
        mIcon = this.GetChild<UILabel>("Icon");
    }

    public override void OnShow(object args)
    {
        base.OnShow();
        // args must be a boxed int; any other type makes this cast throw.
        int time = (int)args;
        if (time > 0)
        {
            TimerManager.AddTimerCount(ACHIETICS_BEFORE_KEY, time, OnBeforeFightTime); 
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
            SoundControl.PlayUIAudio(52);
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
        TimerManager.DestroyTimer(ACHIETICS_BEFORE_KEY);
    }

    public override void OnDestroy()
    {
       
        mIcon = null;
        base.OnDestroy();
    }
}
