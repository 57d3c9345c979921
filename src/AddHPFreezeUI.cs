/*
 * Shows the cooldown overlay for a healing button: it counts a cooldown down with a label and a
 * filling mask, then highlights the button only while the player role's HP is at or below half its
 * max HP, and ends otherwise. FreezeInit subscribes HpChange to the role's HP and MaxHP
 * properties, and FreezeDestroy unsubscribes them. Both those events and each idle frame of
 * FreezeUpdate lead to CheckHP, so the highlight follows HP once the cooldown is over. End resets
 * the timers and applies ClearUIEff, the resting look.
 */
using UnityEngine;

//吃药菜单专用冷却管理UI
public class AddHPFreezeUI : FreezeUI
{
    public AddHPFreezeUI() : base()
    {
    }

    /// <summary>
    /// Each child is looked up by name under mTrans, and a missing child leaves its field unset.
    /// The starting look hides the label, effect, storage label and charge sprite, and shows the
    /// mask with its collider disabled.
    /// </summary>
    protected override void InitComponent()
    {
        if (mTrans != null)
        {
            Transform trans_lab = mTrans.FindChild("Label");
            if (trans_lab != null)
            {
                mlabTxt = trans_lab.GetComponent<UILabel>();
                SetGoActive(mlabTxt, false);
            }

            Transform trans_eff = mTrans.FindChild("GoEffect");
            if (trans_eff != null)
            {
                msprEffect = trans_eff.GetComponent<UISprite>();
                SetGoActive(msprEffect, false);
            }

            Transform trans_mask = mTrans.FindChild("UIMask");
            if (trans_mask != null)
            {
                msprMask = trans_mask.GetComponent<UISprite>();
                SetGoActive(msprMask, true);

                mMaskBoxcolider = trans_mask.GetComponent<BoxCollider>();
                SetGoEnabled(mMaskBoxcolider, false);
            }

            Transform LabStorage = mTrans.FindChild("LabStorage");
            if (LabStorage != null)
            {
                mLabStorage = LabStorage.GetComponent<UILabel>();
                SetGoActive(mLabStorage, false);
            }
            Transform ChargeCD = mTrans.FindChild("ChargeCD");
            if (ChargeCD != null)
            {
                msprChargeCd = ChargeCD.GetComponent<UISprite>();
                // The charge fill is set to full before the sprite is hidden, so it starts full
                // whenever it is shown later.
                SetChargeFillAmount(1);
                SetGoActive(msprChargeCd, false);
            }
            // This is the button's own collider, not the mask's; later steps enable it to accept
            // presses and disable it to block them.
            mboxcolider = mTrans.GetComponent<BoxCollider>();
        }
    }

    protected override void FreezeInit()
    {
        base.FreezeInit();

        if (ObjectManager.mRole != null)
        {
            // HP and MaxHP both route to HpChange, so a change in either one rechecks the half-HP
            // rule.
            BindPropManager.BindProp(ObjectManager.mRole, "HP", HpChange, false);
            BindPropManager.BindProp(ObjectManager.mRole, "MaxHP", HpChange, true);
        }
    }

    void HpChange(ZenvaLor.Interface.IGameSceneObj IObjectData)
    {
        CheckHP();
    }

    public override void StartFn(float fCD)
    {
        base.StartFn(fCD);
        // Total and current both start at fCD, so the mask ratio in FreezeUpdate rises from 0
        // toward 1.
        mfTotalCD = fCD;
        mfCurCD = mfTotalCD;
        SetGoActive(msprEffect, false);
        SetGoActive(mlabTxt, true);
        SetMaskActive(true);
        SetGoEnabled(mboxcolider, false);

        SetEnable(true);
    }

    public override void StartPublicCD(float fPublicCD, string strSkillID)
    {
        // The public cooldown applies only when it outlasts the remaining own cooldown. For
        // example, with 0.5 s left a 1.0 s public cooldown is applied, but with 3 s left it is
        // ignored. The label stays hidden during a public cooldown.
        if (mfCurCD < fPublicCD)
        {
            base.StartPublicCD(fPublicCD, strSkillID);
            SetGoActive(msprEffect, false);
            SetGoActive(mlabTxt, false);
            SetGoEnabled(mboxcolider, false);
            SetEnable(true);
        }
    }

    protected override void FreezeUpdate()
    {
        if (mfCurCD > 0)
        {
            mfCurCD -= Time.deltaTime;

            SetLabCD(mfCurCD);

            // Worked example: total 10, after 4 s current is 6, so the fill is (10 - 6) / 10 =
            // 0.4.
            SetMaskFillAmount((mfTotalCD - mfCurCD) / mfTotalCD);
        }
        else
        {
            // Once the countdown reaches zero, CheckHP runs every frame, so the highlight can
            // change even without a property event.
            CheckHP();
        }
    }

    protected override void FreezeDestroy()
    {
        base.FreezeDestroy();
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "HP", HpChange);
            BindPropManager.UnBindProp(ObjectManager.mRole, "MaxHP", HpChange);
        }
    }

    void CheckHP()
    {
        // HP changes that arrive during the cooldown are ignored here and are picked up once the
        // countdown ends.
        if (mfCurCD > 0) return;

        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null) return;

        // Example: with max HP 1000, HP 500 shows the effect and enables presses, while HP 501
        // calls End.
        if (mRole.mHp <= mRole.mMaxHP /2)
        {
            SetGoActive(msprEffect, true);
            SetGoActive(mlabTxt, false);
            SetGoActive(msprMask, true);
            SetGoEnabled(mboxcolider, true);
        }
        else
        {
            End();
        }
    }

    protected override void ClearUIEff()
    {
        // This is the resting look: the button is disabled, the mask is shown and the button
        // collider is enabled.
        SetEnable(false);
        SetGoActive(msprEffect, false);
        SetGoActive(mlabTxt, false);
        SetGoActive(msprMask, true);
        SetGoActive(msprChargeCd, false);
        SetGoEnabled(mboxcolider, true);
        SetGoEnabled(mMaskBoxcolider, false);
    }

    public override void End()
    {
        // End does not call base.End. It zeroes the three timers itself and then applies
        // ClearUIEff.
        mfCurCD = 0;
        mfTotalCD = 0;
        mfPubllcTotalCD = 0;
        ClearUIEff();
    }

}
