/*
 * Runs the input button for a transform skill with a follow-up window. miState holds the state: 0
 * idle, 1 public cooldown, 2 a timed window with a follow-up skill id and presses allowed, 3
 * cooldown display. When a public cooldown finishes while the own cooldown is still running, the
 * button opens the window. The window expiring, StopReturnTrip or BreakPublicCD moves it to state
 * 3, and state 3 returns to 0 when the cooldown ends. mstrCurSkillID is filled only in state 2 and
 * is cleared in the other states.
 */
using UnityEngine;

/// <summary>
/// 变身技能特殊输入按键
/// </summary>
public class ChangeSkillFreezeUI : FreezeUI
{
    public ChangeSkillFreezeUI() :base()
    {

    }
    /// <summary>
    /// This is the length, in seconds, of the state-2 window.
    /// </summary>
    const float mfSkillPauseCD = 3.0f;//技能停留时间

    int miState = 0;   // 0 END   1 公共CD状态 2 【技能触发】技能停留状态 3 技能CD
    float mfCurPublicCD = 0;
    float mfCurSkillPauseCD = 0;

    public override bool CanPress
    {
        get
        {
            return (miState == 0 || miState == 2);
        }
    }

    public override bool IsStopSkillState
    {
        get
        {
            return (miState == 2);
        }
    }

    SkillInfo sInfo = null;
    protected override void FreezeInit()
    {
        base.FreezeInit();

        // sInfo supplies strPSkillReset for state 2. Without it, state 2 falls back to mstrSkillID
        // + "s".
        sInfo = Instance.Get<SkillControl>().GetSkillInfo(mstrSkillID);
    }

    public override void StartFn(float fCD)
    {
        // StartFn does not call base.StartFn. It always stores the new times, but it changes state
        // and visuals only when idle.
        mfCurCD = fCD;
        mfTotalCD = fCD;

        if (miState == 0)
        {
            miState = 3;
            SetState();
        }

        SetEnable(true);
    }

    public override void BreakPublicCD()
    {
        // Breaking during the window sets the total to the time left, so the cooldown fill starts
        // at 1.
        if (miState == 2)
        {
            miState = 3;
            mfTotalCD = mfCurCD;
            SetState();
        }
        else
        {
            if (mfCurCD > 0)
            {
                miState = 3;
                mfCurPublicCD = 0;
                mfCurSkillPauseCD = 0;
                SetState();
            }
            else
            {
                miState = 0;
                mfCurPublicCD = 0;
                SetState();
            }
        }
    }

    bool bInSkillPause = false;
    public override void StartPublicCD(float fPublicCD, string strSkillID)
    {
        // During the window a public cooldown always applies, and bInSkillPause marks that the
        // window should resume afterwards rather than restart.
        if (miState == 2)//【技能触发】技能停留状态停留时间内，公共CD【技能CD时间后触发阶段】清空
        {
            bInSkillPause = true;
            miState = 1;
            mfCurPublicCD = fPublicCD;
            mfPubllcTotalCD = fPublicCD;
            SetState();
        }
        else if(mfCurCD < fPublicCD)
        {
            base.StartPublicCD(fPublicCD, strSkillID);
            miState = 1;
            mfCurPublicCD = fPublicCD;
            mfPubllcTotalCD = fPublicCD;
            SetState();
        }

        SetEnable(true);
    }

    public void StopReturnTrip()
    {
        if (miState == 1 || miState == 2)
        {
            miState = 3;
            SetState();
        }
    }

    void SetState()
    {
        switch (miState)
        {
            case 0:
                {
                    mstrCurSkillID = "";
                    mfCurCD = 0;
                    End();
                    bInSkillPause = false;
                }
                break;
            case 1:
                {
                    mstrCurSkillID = "";
                    SetGoActive(msprEffect, false);
                    SetGoActive(mlabTxt, false);
                    SetMaskActive(true);
                    SetGoEnabled(mboxcolider, false);
                }
                break;
            case 2:
                {
                    if (sInfo == null)
                    {
                        mstrCurSkillID = mstrSkillID + "s";
                    }
                    else
                    {
                        mstrCurSkillID = sInfo.strPSkillReset;
                    }
                    SetGoActive(msprEffect, true);
                    SetGoActive(mlabTxt, false);
                    SetMaskActive(false);
                    SetGoEnabled(mboxcolider, true);
                }
                break;
            case 3:
                {
                    mstrCurSkillID = "";
                    SetGoActive(msprEffect, false);
                    SetGoActive(mlabTxt, true);
                    SetMaskActive(true);
                    SetGoEnabled(mboxcolider, false);
                    bInSkillPause = false;
                }
                break;
        }
        
        
    }

    protected override void FreezeUpdate()
    {
        if (miState == 1)
        {
            if (mfCurPublicCD > 0)
            {
                mfCurPublicCD -= Time.deltaTime;
            }
            else
            {
                if (bInSkillPause)
                {
                    // A resumed window loses the public-cooldown length. For example, 2.5 s left
                    // minus a 1 s public cooldown leaves 1.5 s. A fresh window gets the full 3 s.
                    mfCurSkillPauseCD -= mfPubllcTotalCD;
                }
                else
                {
                    mfCurSkillPauseCD = mfSkillPauseCD;
                }

                if (mfCurCD > 0)
                {
                    miState = 2;
                    SetState();
                }
                else
                {
                    // With no own cooldown left, state 3 is set without visuals. On the same frame
                    // the block below sees mfCurCD <= 0 in state 3 and returns the button to idle.
                    miState = 3;
                }
            }
        }
        
        if (miState == 2)
        {
            if (mfCurSkillPauseCD > 0)
            {
                mfCurSkillPauseCD -= Time.deltaTime;
            }
            else
            {
                miState = 3;
                // When the window expires, the total becomes the remaining time, so the fill
                // restarts from 1.
                mfTotalCD = mfCurCD;
                SetState();
            }
        }
        
        if (mfCurCD > 0)
        {
            // The own cooldown keeps counting in every state, including the public cooldown and
            // the window, but the label and fill are drawn only in state 3.
            mfCurCD -= Time.deltaTime;
            if (miState == 3)
            {

                SetLabCD(mfCurCD);
                SetMaskFillAmount(mfCurCD / mfTotalCD);
            }
        }
        else
        {
            if (miState == 3)
            {
                miState = 0;
                SetState();
            }
        }
    }

    public override void End()
    {
        // End clears the state, the follow-up id, the countdown and the resume flag before the
        // base reset.
        miState = 0;
        mstrCurSkillID = "";
        mfCurCD = 0;

        bInSkillPause = false;

        base.End();
    }
}
