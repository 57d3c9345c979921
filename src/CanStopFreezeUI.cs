/*
 * Runs a cooldown button for a skill that can be stopped by a second press. After StartFn, presses
 * are blocked for fFreezeTime. The button then shows its effect and accepts a press (StopSkill).
 * It switches to showing the remaining time (DisplayCD) after BreakSkill or once the
 * public-cooldown timer drops below zero. FreezeUpdate drives every transition each frame and
 * SetState applies the visuals. The button ends once both the own and the public countdowns are
 * used up.
 */
using UnityEngine;

public class CanStopFreezeUI : FreezeUI
{
    /// <summary>
    /// This is the lockout after StartFn, in seconds, during which presses are ignored.
    /// </summary>
    const float fFreezeTime = 1.0f;
    float mfCurFreezeTime = 0;
    /// <summary>
    /// The public cooldown is timed apart from mfCurCD, so StopSkill and PublicCD can react to its
    /// expiry on its own.
    /// </summary>
    float mfCurPublicCD = 0;

    public enum EnumState
    {
        END = 0,
        CantRespondEvents,//cd界面不可响应事件
        StopSkill,//停止技能状态【右键】
        DisplayCD,//  继续显示CD【左键】
        PublicCD,//公共CD

    };
    EnumState mState = EnumState.END;
    public override bool CanPress
    {
        // Presses are accepted when the button is idle, or in StopSkill, which reports
        // IsStopSkillState.
        get { return mState == EnumState.END || mState == EnumState.StopSkill; }
    }

    public override bool IsStopSkillState
    {
        get
        {
            return mState == EnumState.StopSkill;
        }
    }

    void SetState()
    {
        switch (mState)
        {
            case EnumState.END:
                {
                    End();
                    mfCurFreezeTime = 0;
                }
                break;
            case EnumState.CantRespondEvents:
                {
                    SetGoActive(msprEffect, false);
                    SetGoActive(mlabTxt, false);

                    SetGoEnabled(mboxcolider, false);
                    SetMaskActive(true);
                }
                break;
            case EnumState.StopSkill://停止技能状态
                {
                    SetGoActive(msprEffect, true);
                    SetGoActive(mlabTxt, false);

                    SetGoEnabled(mboxcolider, true);
                    SetMaskActive(false);
                }
                break;
            case EnumState.DisplayCD://继续显示CD
                {
                    SetGoActive(msprEffect, false);
                    SetGoActive(mlabTxt, true);

                    SetGoEnabled(mboxcolider, false);
                    SetMaskActive(true);
                }
                break;
            case EnumState.PublicCD:
                {
                    SetGoActive(msprEffect, false);
                    SetGoActive(mlabTxt, false);

                    SetGoEnabled(mboxcolider, false);
                    SetMaskActive(true);
                }
                break;
        }

    }
    public override void StartFn(float fCD)
    {
        base.StartFn(fCD);

        mfTotalCD = fCD;
        mfCurCD = fCD;
        mfCurFreezeTime = fFreezeTime;

        // The button ends at once only when neither cooldown is pending. For example, fCD 0 with
        // 0.5 s of public cooldown left still enters the lockout.
        if (fCD <= 0 && mfCurPublicCD <= 0)
        {
            mState = EnumState.END;
            SetState();
            SetEnable(false);

        }
        else
        {
            mState = EnumState.CantRespondEvents;
            SetState();
            SetEnable(true);
        }
    }

    public override void StartPublicCD(float fPublicCD, string strSkillID)
    {
        // A public cooldown applies only when it outlasts the remaining own cooldown.
        if (mfCurCD < fPublicCD) 
        {
            base.StartPublicCD(fPublicCD, strSkillID);
            mfCurPublicCD = fPublicCD;
            mfPubllcTotalCD = fPublicCD;

            mState = EnumState.PublicCD;
            SetState();
            SetEnable(true);
        }
    }

    public override void BreakSkill()
    {
        // BreakSkill switches to DisplayCD whatever the current state is.
        mState = EnumState.DisplayCD;

        SetState();
    }

    public override void BreakPublicCD()
    {
        // Zeroing the public timer makes later public-cooldown checks treat it as over. The state
        // then depends only on whether GetSkillCD reports time left.
        mState = EnumState.DisplayCD;
        mfCurPublicCD = 0.0f;
        if (GetSkillCD() > 0)
        {
            mState = EnumState.DisplayCD;
        }
        else
        {
            mState = EnumState.END;
        }

        SetState();
    }

    protected override void FreezeUpdate()
    {
        // Both timers fall every frame in every state and can go negative, which is why the checks
        // below use < 0 and <= 0.
        mfCurCD -= Time.deltaTime;
        mfCurPublicCD -= Time.deltaTime;
        
        if (mState == EnumState.CantRespondEvents)
        {
            mfCurFreezeTime -= Time.deltaTime;
            // With the 1 s lockout, StopSkill begins on the first frame the remaining lockout
            // drops below zero.
            if(mfCurFreezeTime < 0)
            {
                mState = EnumState.StopSkill;
                SetState();
            }
        }
        else if(mState == EnumState.StopSkill)
        {
            if(mfCurPublicCD < 0)
            {
                mState = EnumState.DisplayCD;
                SetState();
            }
        }
        else if(mState == EnumState.PublicCD)
        {
            if (mfCurPublicCD < 0)
            {
                mState = EnumState.END;
                SetState();
            }
        }

        if(mfCurCD > 0)
        {
            if(mState == EnumState.DisplayCD)
            {
                SetLabCD(mfCurCD);

                // The fill is cur / total and is drawn only when the base field iDisplayCDState is
                // 1. For example, 2 s left of 5 gives 0.4.
                if (iDisplayCDState == 1)
                {
                    SetMaskFillAmount(mfCurCD / mfTotalCD);
                }
            }
        }
        else
        {
            // When the own cooldown is done, the button ends only if the public cooldown is also
            // over.
            if (mfCurPublicCD <= 0)
            {
                mState = EnumState.END;
                SetState();
            }
        }

    }

    public override void End()
    {
        // End clears the state and both extra timers before the base reset.
        mState = EnumState.END;
        mfCurFreezeTime = 0;
        mfCurPublicCD = 0;

        base.End();
    }
}
