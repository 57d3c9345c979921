/*
 * Runs a skill button's cooldown overlay for a skill that stores charges, up to iMaxNum at once.
 * FreezeInit reads the stored count and the charge time, registers SkillModifyCallBack with
 * SkillManager and runs it once; FreezeDestroy removes that registration. miState picks one of
 * four looks (none, public CD, charging, skill CD), and SetState applies the colliders, mask,
 * labels and fill for it. FreezeUpdate subtracts Time.deltaTime from mfCurPublicCD and mfCurCD.
 * When the charge timer runs out in the charge or skill-CD state, it restarts the timer and calls
 * SkillModifyCallBack again to redraw the count and pick the next state.
 */
using UnityEngine;

public class ChargeFreezeUI : FreezeUI
{
    /// <summary>
    /// Seconds of public cooldown left; counted down only while miState is publiccd, and zeroed by
    /// End and BreakPublicCD.
    /// </summary>
    private float mfCurPublicCD;
    /// <summary>
    /// Entry whose iStorageNum is the live charge count; while it is null, CanPress is false and
    /// the callbacks, SetState and FreezeUpdate return early.
    /// </summary>
    private SkillData.SkillInfo msInfo;

    //公共CD是否是技能自身
    private bool bSelfPublicCD;

    //对应枚举值是FreezeUIState
    //0表示无状态，1表示公共CD，2表示充能CD，3表示该技能CD
    private int miState;
    
    //当前次数
    private int iCurNum;
    
    //时间间隔
    private float fTotalCD = 5.0f;
    
    //最大次数
    public int iMaxNum = 2;

    /// <summary>
    /// True whenever at least one charge is stored, whatever the current state or public cooldown.
    /// </summary>
    public override bool CanPress
    {
        get
        {
            if (msInfo != null)
            {
                return msInfo.iStorageNum > 0;
            }
            return false;
        }
    }

    protected override void FreezeInit()
    {
        if (msprEffect == null)
        {
            return;
        }
        miState = (int) FreezeUIState.none;
        msInfo = SkillData.GetSkillInfo(mstrSkillID);
        //获取技能充能时间
        SkillInfo skillInfo = Instance.Get<SkillControl>().GetSkillInfo(mstrSkillID);
        // Both lookups must succeed, or fTotalCD keeps its default of 5 and iCurNum stays 0.
        if(msInfo != null && skillInfo != null)
        {
            fTotalCD = skillInfo.iChargeTime;
            iCurNum = msInfo.iStorageNum;
        }
        // Paired with the unregister call in FreezeDestroy, so the callback stops once the button
        // is destroyed.
        Instance.Get<SkillManager>().RegistSkillModifyCallBack(SkillModifyCallBack);
        this.SetGoActive(msprEffect, false);
        this.SetChargeFillAmount(0);

        //执行一次display
        SkillModifyCallBack();

        //如果次数为2，则表示冷却时间完成
        if (msInfo != null && msInfo.iStorageNum < iMaxNum)
        {
            // Below full at start, the charging look is forced with a full timer; e.g. iMaxNum 2
            // and iStorageNum 1 starts a fresh fTotalCD countdown.
            miState = (int) FreezeUIState.charge;
            mfCurCD = fTotalCD;
            mfTotalCD = fTotalCD;
            SetEnable(true);
            SetState();
        }
    }

    /// <summary>
    /// Ignores changes to other skills and forwards only this button's skill to the refresh below.
    /// </summary>
    private void SkillModifyCallBack(string strSkillID)
    {
        if (strSkillID != mstrSkillID)
        {
            return;
        }
        SkillModifyCallBack();
    }

    /// <summary>
    /// Recomputes the display from msInfo.iStorageNum: shows the count, restarts the charge timer
    /// when the count has risen, then chooses a state; it needs both msInfo and mLabStorage.
    /// </summary>
    private void SkillModifyCallBack(params object[] args)
    {
        if (msInfo == null || mLabStorage == null)
        {
            return;
        }
        // The storage label is visible only when iMaxNum is exactly 2.
        this.SetGoActive(mLabStorage, iMaxNum == 2);
        
        //重置状态
        miState = (int)FreezeUIState.none;
        
        //先显示次数
        this.SetLabStorage(msInfo.iStorageNum);
        
        // A higher count than last seen means a charge just finished, so the next one starts from
        // a full timer; e.g. iCurNum 0 and storage 1 resets mfCurCD to fTotalCD.
        if (iCurNum < msInfo.iStorageNum)
        {
            mfCurCD = fTotalCD;
            mfTotalCD = fTotalCD;
        }
        iCurNum = msInfo.iStorageNum;
        
        
        // With all charges stored, End clears both timers and the state.
        if (msInfo.iStorageNum >= iMaxNum)
        {
            //使用份数已经充能满了，则需要将充能遮罩去掉
            if (miState == (int) FreezeUIState.charge || miState == (int) FreezeUIState.none)
            {
                End();
            }
        }
        else 
        {
            //如果还有cd，则标记状态为公共cd中
            if (mfCurPublicCD > 0)
            {
                // An active public cooldown takes priority, and the charge timer is left untouched
                // here.
                miState = (int) FreezeUIState.publiccd;
            }
            else
            {
                // A new timer is started only if none is running, so a charge that is partly done
                // keeps its progress.
                if (mfCurCD <= 0)
                {
                    mfCurCD = fTotalCD;
                    mfTotalCD = fTotalCD;
                }

                // With no charges left the button shows the skill-CD countdown and cannot be
                // pressed; with some left it shows charging and stays pressable.
                if (msInfo.iStorageNum == 0)
                {
                    miState = (int) FreezeUIState.skillcd;
                }
                else
                {
                    miState = (int) FreezeUIState.charge;
                }
                
            }
            
            SetState();
            SetEnable(true);
        }
    }
    
    /// <summary>
    /// Maps miState to widget visibility; the none state hands off to End.
    /// </summary>
    private void SetState()
    {
        if (msInfo == null)
        {
            return;
        }
        if (miState == (int)FreezeUIState.charge)
        {
            //充能状态
            //不显示技能cd
            //次数大于0才开启碰撞，否则关闭碰撞
            //关闭碰撞时遮盖
            //显示充能
            SetGoActive(mlabTxt, false);
            // The collider is on only while a charge is stored, and the mask is shown exactly when
            // the collider is off.
            SetGoEnabled(mboxcolider, msInfo.iStorageNum > 0);
            SetMaskActive(!mboxcolider.enabled);
            SetGoEnabled(mMaskBoxcolider, !mboxcolider.enabled);
            SetChargeFillAmount(0);
            SetGoActive(this.msprChargeCd, true);
            SetGoEnabled(this.mMaskBoxcolider, false);
        }
        else if (miState == (int)FreezeUIState.publiccd)
        {
            //公共cd状态
            //不显示技能cd
            //关闭碰撞
            //开启遮盖
            //显示充能
            SetGoActive(mlabTxt, false);
            // During public cooldown the button cannot be pressed and the mask is always shown.
            SetGoEnabled(mboxcolider, false);
            SetGoEnabled(mMaskBoxcolider, !mboxcolider.enabled);

            this.SetMaskActive(true);
            SetChargeFillAmount(0);
            SetGoActive(this.msprChargeCd, true);
            SetGoEnabled(this.mMaskBoxcolider, true);
        }
        else if (miState == (int)FreezeUIState.none)
        {
            // End also resets miState to none and zeroes both timers.
            End();
            mfCurPublicCD = 0;
            mfCurCD = 0;
        }
        else if(miState == (int)FreezeUIState.skillcd)
        {
            //技能cd状态
            //显示技能cd
            //关闭碰撞
            //开启遮盖
            //不显示充能
            SetGoActive(this.mlabTxt, true);
            this.SetMaskActive(true);
            SetChargeFillAmount(0);
            SetGoActive(this.msprChargeCd, false);
            SetGoEnabled(this.mboxcolider, false);
            // Hides the storage label during skill CD; SkillModifyCallBack shows it again on the
            // next refresh.
            SetGoActive(this.mLabStorage, false);
            
            
        }
    }

    /// <summary>
    /// A positive fCD ignores its value and starts a full fTotalCD timer in skill-CD state; zero or
    /// less only starts a timer during public cooldown when none is running.
    /// </summary>
    public override void StartFn(float fCD)
    {
        if (fCD > 0)
        {
            mfCurCD = fTotalCD;
            mfTotalCD = fTotalCD;
            SetEnable(true);
            miState = (int)FreezeUIState.skillcd;
            SetState();
        }
        else
        {

            if (miState == (int)FreezeUIState.publiccd)
            {
                if (mfCurCD <= 0)
                {
                    mfCurCD = fTotalCD;
                    mfTotalCD = fTotalCD;
                    SetEnable(true);
                }
                
            }
        }
    }
    
    
    

    public override void StartPublicCD(float fPublicCD, string strSkillID)
    {
        // Records whether this skill caused the public cooldown, which decides the state chosen
        // when it expires in FreezeUpdate.
        this.bSelfPublicCD = strSkillID == mstrSkillID;
        miState = (int)FreezeUIState.publiccd;
        this.mfCurPublicCD = fPublicCD;
        this.mfPubllcTotalCD = this.mfCurPublicCD;
        SetState();
        SetEnable(true);
    }

    /// <summary>
    /// Cancels the public countdown if one is shown; then, if a charge timer is running, switches
    /// to skill CD or charging. msInfo must be set whenever mfCurCD is above zero.
    /// </summary>
    public override void BreakPublicCD()
    {
        if (miState == (int) FreezeUIState.publiccd)
        {
            mfCurPublicCD = 0;
            mfPubllcTotalCD = 0;
        }
        if (mfCurCD > 0)
        {

            if (msInfo.iStorageNum == 0)
            {
                miState = (int) FreezeUIState.skillcd;
            }
            else
            {
                miState = (int) FreezeUIState.charge;
            }
            
            SetState();
        }
    }

    protected override void FreezeUpdate()
    {
        if (msInfo == null)
        {
            return;
        }
        if (miState == (int)FreezeUIState.publiccd)
        {
            //处理公共cd
            if (this.mfCurPublicCD > 0)
            {
                this.mfCurPublicCD -= Time.deltaTime;
            }
            else
            {
                // After its own public cooldown the button goes straight to charging or skill CD;
                // after another skill's, it returns to none when full, e.g. iMaxNum 2 and storage
                // 2.
                if (bSelfPublicCD)
                {
                    if (msInfo.iStorageNum == 0)
                    {
                        miState = (int) FreezeUIState.skillcd;
                    }
                    else
                    {
                        miState = (int) FreezeUIState.charge;
                    }
                    
                }
                else
                {
                    if (msInfo.iStorageNum == iMaxNum)
                    {
                        miState = (int) FreezeUIState.none;
                    }
                    else
                    {
                        if (msInfo.iStorageNum == 0)
                        {
                            miState = (int) FreezeUIState.skillcd;
                        }
                        else
                        {
                            miState = (int) FreezeUIState.charge;
                        }
                    }

                    
                }
                SetState();
            }
        }
        // The charge timer ticks in every state, but fill is drawn only in charge or skill CD;
        // e.g. fTotalCD 5 and mfCurCD 2 gives a charge fill of 0.6 or a skill-CD mask of 0.4.
        if (mfCurCD > 0)
        {
            mfCurCD -= Time.deltaTime;
            if (miState == (int)FreezeUIState.charge)
            {
                SetChargeFillAmount(1 - mfCurCD / mfTotalCD);
            }
            else if (miState == (int)FreezeUIState.skillcd)
            {
                SetMaskFillAmount(mfCurCD / mfTotalCD);
                SetLabCD(mfCurCD);
            }
        }
        else if(miState == (int)FreezeUIState.charge || miState == (int)FreezeUIState.skillcd)
        {
            
            // The charge timer ran out while charging, so it restarts before the refresh adopts
            // the new count.
            mfCurCD = fTotalCD;
            mfTotalCD = fTotalCD;
            SkillModifyCallBack();
        }
    }

    protected override void FreezeDestroy()
    {
        Instance.Get<SkillManager>().UnRegistSkillModifyCallBack(SkillModifyCallBack);
    }

    /// <summary>
    /// Clears the state and both timers before the base End runs.
    /// </summary>
    public override void End()
    {
        miState = (int) FreezeUIState.none;
        mfCurPublicCD = 0;
        mfCurCD = 0;
        base.End();
    }
}
