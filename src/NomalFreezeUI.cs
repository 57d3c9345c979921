/*
 * Cooldown overlay for ordinary skill buttons. Normal-type skills ignore StartFn; other types run
 * a countdown of fCD with the label shown, grey mask on and collider off. StartPublicCD applies a
 * public cooldown only when it is longer than the time left and SetOtherPublicCdUse allows it.
 * FreezeUpdate ticks mfCurCD down and calls End when it reaches zero.
 */
using UnityEngine;

public class NomalFreezeUI : FreezeUI {

	SkillInfo sInfo;

    private bool mOtherPublicCdIsUse = true;

    protected override void FreezeInit()
    {
		
		// If the lookup gives null, StartFn always proceeds.
		sInfo = Instance.Get<SkillControl>().GetSkillInfo(mSkillID);
        
    }

    public override void StartFn(float fCD)
    {
		if(sInfo != null && sInfo.Type == SkillType.Normal)
			return;
        base.StartFn(fCD);
        //设定所花时间
        mfTotalCD = fCD;
        //设定当前使用时间
        mfCurCD = mfTotalCD;

        //遮罩层不显示
        SetGoActive(msprEffect, false);

        //显示倒计时文本
        SetGoActive(mlabTxt, true);

        //灰色层显示
        SetMaskActive(true);

        //关闭碰撞
        SetGoEnabled(mboxcolider, false);

        //开启倒计时检测
        SetEnable(true);
    }

    public override void StartPublicCD(float fPublicCD,string strSkillID)
    {
        // E.g. with 1 second left, a 0.5-second public cooldown is ignored and a 2-second one
        // replaces the timer.
        if (this.mfCurCD < fPublicCD && mOtherPublicCdIsUse)
        {
            base.StartPublicCD(fPublicCD, strSkillID);
            //设定所花时间
            mfCurCD = fPublicCD;
            
            //设定公共CD的总时间
            mfPubllcTotalCD = fPublicCD;

            //遮罩层不显示
            SetGoActive(msprEffect, false);

            //显示倒计时文本
            SetGoActive(mlabTxt, false);

            //灰色层显示
            SetMaskActive(true);

            //关闭碰撞
            SetGoEnabled(mboxcolider, false);

            //开启倒计时检测
            SetEnable(true);
        }

     
		

    }

    public void SetOtherPublicCdUse(bool bl)
    {
        // False makes StartPublicCD ignore every public cooldown.
        this.mOtherPublicCdIsUse = bl;
    }

    protected override void FreezeUpdate()
    {
        //处理倒计时
        if (mfCurCD > 0)
        {
            mfCurCD -= Time.deltaTime;
            SetLabCD(mfCurCD);
            //只有在共享冷却时间条件下才显示CD蒙版
            if (iDisplayCDState == (int) FreezeUIState.publiccd)
            {
                // The mask fill uses the public total, e.g. 0.3 of 0.6 seconds left draws half the
                // mask.
                SetMaskFillAmount(mfCurCD / mfPubllcTotalCD);
            }
		
		}
		else
		{
            //结束技能
            
			End();

		}
    }


}
