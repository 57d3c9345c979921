/*
 * Runs a skill cooldown that is split into a buff-duration phase followed by a plain cooldown
 * phase, with a separate public-cooldown phase. miState holds the phase: 0 idle, 1 buff, 2
 * cooldown, 3 public cooldown. StartFn decides which phase the given remaining time falls in.
 * FreezeUpdate counts down and moves from state 1 to 2 to 0, or from 3 to 0. SetState applies the
 * visuals for each state. Presses are accepted only in state 0.
 */
using UnityEngine;


/// <summary>
/// 带BUFF持续感知的冷却UI
/// </summary>
public class BuffFreezeUI : FreezeUI
{
    SkillInfo sInfo = null;
    int miState = 0;
    // 0 END    1 面板上显示的是BUFF持续时间   2 面板上显示的是BUFF冷却时间   3  公共CD
    float mfCurTotalCd = -1.0f;

    public override bool CanPress
    {
        get
        {
            return (miState == 0);
        }
    }

    protected override void FreezeInit()
    {
        // If no SkillInfo is found, StartFn returns without doing anything.
        sInfo = Instance.Get<SkillControl>().GetSkillInfo(mSkillID);
    }

    public override void StartFn(float fCD)
    {
        if (sInfo == null) return;

        mfTotalCD = GetSkillTotalCD();
        float myStartCD = 0.0f;
        // Example: total 20 and iBuffTime 5 give a 15 s cooldown phase. fCD 12 is below 15, so the
        // button enters state 2 with 12 of 15 left. fCD 18 enters state 1 with 18 - 15 = 3 of the
        // 5 buff seconds left, and the 15 s phase follows.
        float fMyCdAdvacne = mfTotalCD - sInfo.iBuffTime;
        if (fCD < fMyCdAdvacne)
        {
            myStartCD = fCD;
            mfCurTotalCd = fMyCdAdvacne;
            miState = 2;
        }
        else
        {
            myStartCD = fCD - fMyCdAdvacne;
            mfCurTotalCd = sInfo.iBuffTime;
            miState = 1;
        }

        base.StartFn(myStartCD);
        // The countdown is set after base.StartFn, so the phase-local time is the value that
        // counts down.
        mfCurCD = myStartCD;

        SetEnable(true);

        SetState();
    }

    public override void StartPublicCD(float fPublicCD, string strSkillID)
    {
        // A public cooldown is ignored during the buff phase; otherwise it applies only if it
        // outlasts the remaining time.
        if (miState == 1) return;
        if (mfCurCD < fPublicCD) 
        {
            base.StartPublicCD(fPublicCD, strSkillID);

            mfPubllcTotalCD = fPublicCD;
            mfCurCD = mfPubllcTotalCD;

            miState = 3;

            SetEnable(true);

            SetState();
        }
    }

    void SetState()
    {
        switch (miState)
        {
            case 0: End();
                    break;
            case 1: SetGoActive(msprEffect, true);
                    SetGoActive(mlabTxt, true);
                    SetGoEnabled(mboxcolider, false);
                    SetMaskActive(true);
                    break;
            // Entering state 2 recomputes the total and the phase length from SkillInfo, so the
            // fill ratio is right whether it comes from state 1 or from BreakPublicCD.
            case 2: mfTotalCD = GetSkillTotalCD();
                    if (sInfo != null)
                    {
                        mfCurTotalCd = mfTotalCD - sInfo.iBuffTime;
                    }
                    SetGoActive(msprEffect, false);
                    SetGoActive(mlabTxt, true);
                    SetGoEnabled(mboxcolider, false);
                    SetMaskActive(true);

                    break;
            case 3: 
                    SetGoActive(msprEffect, false);
                    SetGoActive(mlabTxt, false);
                    SetGoEnabled(mboxcolider, false);
                    SetMaskActive(true);
                    break;
        }
    }

    public override void BreakPublicCD()
    {
        // Breaking a public cooldown moves on to the remaining skill cooldown if GetSkillCD
        // reports any, and ends otherwise.
        if (miState != 3) return;
        float fSkillCD = this.GetSkillCD();
        if (fSkillCD > 0)
        {
            mfTotalCD = fSkillCD;
            mfCurCD = fSkillCD;
            SetEnable(true);
            miState = 2;
        }
        else
        {
            miState = 0;
            mfTotalCD = 0;
            mfCurCD = 0;
        }

        SetState();
    }

    protected override void FreezeUpdate()
    {
        if (mfCurCD > 0)
        {
            mfCurCD -= Time.deltaTime;
            if (miState == 2 || miState == 1)
            {
                SetLabCD(mfCurCD);
                // The fill shrinks from 1 to 0 over the phase. In state 3 the label and the fill
                // are not updated.
                SetMaskFillAmount(mfCurCD / mfCurTotalCd);
            }
        }
        else
        {
            if (miState == 1)
            {
                // When the buff phase ends, the button moves to state 2 and reloads the remaining
                // time from GetSkillCD, and calls End if none is left.
                miState = 2;
                SetState();

                float fSkillCD = this.GetSkillCD();
                if (fSkillCD > 0)
                {
                    mfTotalCD = fSkillCD;
                    mfCurCD = fSkillCD;
                    SetEnable(true);
                }
                else
                {
                    End();
                }
                
            }
            else if (miState == 2 || miState == 3)
            {
                miState = 0;
                End();
            }
        }
    }

    public override void End()
    {
        miState = 0;
        base.End();
    }

    protected override void FreezeApplicationPause(bool paused)
    {
        //暂停的时候丢弃BUFF时间， 直接走技能cd；取消暂停的不启动BUFF时间
        if (!paused && mfCurCD > 0)
        {
            // On resume with a countdown running, StartFn gets the current skill cooldown, which
            // reclassifies the phase and resets the timers.
            StartFn(GetSkillCD());
        }
    }
}
