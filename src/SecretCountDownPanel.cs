/*
 * Countdown overlay for a secret scene. OnShow reads a type and a duration from index 3 of the
 * VarList, hides the button for MONSTER_CHALLENGE, and starts a counting timer. Each tick writes
 * the remaining count, and the panel hides itself when the count reaches zero.
 */
using SysUtils;
using UnityEngine;

/// <summary>
/// 秘境倒计时
/// </summary>
public class SecretCountDownPanel : IView
{
    private const string TimerKey = "SecretCountDownTimer";
    private UILabel mlabel;
    private GameObject mButton;

    public SecretCountDownPanel() 
        : base("SecretCountDownPanel")
    {
        isDefault = true;
    }

    public override void OnStart()
    {
        mlabel = GetChild<UILabel>("label");
        mButton = GetChild("Button");
    }

    public override void OnShow(object args)
    {
        base.OnShow();

        int n = 3;
        VarList list = (VarList)args;
        int type = list.GetInt(n++);
        int duration = list.GetInt(n++);
        if ((int)SecretManager.SecretType.MONSTER_CHALLENGE == type)
        {
            mButton.SetActive(false);
        }
        
		TimerManager.AddTimerCount(TimerKey, duration, OnCountDownHandler); 
    }
    
    /// <summary>
    /// Ticks are ignored while the panel is hidden or its label is gone. A count of 3 shows "3",
    /// and 0 or below calls Hiding.
    /// </summary>
    private void OnCountDownHandler(int count, params object[] args)
    {
        if (IsShow() && mlabel != null)
        {   
		    if (count > 0)
		    {
			    mlabel.text = count.ToString();
		    }
		    else
		    {
                Hiding();
		    }
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    /// <summary>
    /// The button sends QUERY_SCENE sub-command 16.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mButton)
        {
            GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 16);
        }
    }

    public override void OnDestroy()
    {
        mlabel = null;
        mButton = null;
        base.OnDestroy();
    }
}
