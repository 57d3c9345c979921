/*
 * Shows a mount's third-tier riding skills: once the remote ride's quality level reaches a
 * threshold, it fills in the active and passive skill names, descriptions and icons; below it, it
 * shows the unlock condition instead. OnStart looks up the UI widgets. OnSetCurrent resets the
 * panel, runs the base setup, and then reads the base field mCurRemoteRideVo to pick a branch.
 * OnDestroy drops every widget reference.
 */
using UnityEngine;

public class ThirdRoleHorseSkillPanel : BaseHorsePanel
{
    #region AttributeDefine
    /// <summary>
    /// Local skill config for the current ride, used only to choose the lock-state icon.
    /// </summary>
    private RideSkillInfo mRideSkill;
    //三级骑术未解锁
    private UILabel mlabOpenConditionLabel = null;         //解锁说明
    private UITexture mLockSkillIcon = null;                       //解锁技能

    //主动技能
    private UILabel mInitiativeSkillName = null;        //主动技能Name
    private UILabel mInitiativeSkillDes = null;         //主动技能描述
    private UITexture mInitiativeSkillIcon = null;      //主动技能Icon

    //被动技能
    private UILabel mPassivitySkillName = null;         //被动技能名称
    private UILabel mPassivitySkillDes = null;          //被动技能描述
    private UISprite mPassivitySkillIcon = null;        //被动技能Icon
    private UISprite mPassivitySkillFrame = null;       //被动技能Frame
    #endregion

    public ThirdRoleHorseSkillPanel(GameObject go)
        : base(go)
    { }

    #region IView impl

    /// <summary>
    /// The child paths are relative to mRoot and must match the prefab. RestPanel and OnSetCurrent
    /// dereference these fields, so they need OnStart to have run first.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        mlabOpenConditionLabel = IView.GetChild<UILabel>("Lock/Label", mRoot);
        mLockSkillIcon = IView.GetChild<UITexture>("Lock/InitiativeSkill/Icon", mRoot);

        mInitiativeSkillName = IView.GetChild<UILabel>("Open/InitiativePart/Name", mRoot);
        mInitiativeSkillDes = IView.GetChild<UILabel>("Open/InitiativePart/GameObject/Des", mRoot);
        mInitiativeSkillIcon = IView.GetChild<UITexture>("Open/InitiativePart/icon", mRoot);

        mPassivitySkillFrame = IView.GetChild<UISprite>("Open/PassivityPart/Sprite", mRoot);
        mPassivitySkillName = IView.GetChild<UILabel>("Open/PassivityPart/Name", mRoot);
        mPassivitySkillDes = IView.GetChild<UILabel>("Open/PassivityPart/GameObject/Des", mRoot);
        mPassivitySkillIcon = IView.GetChild<UISprite>("Open/PassivityPart/icon", mRoot);
    }

    /// <summary>
    /// Clears only the label text and the skill reference. Textures and sprites keep their last
    /// value until OnSetCurrent assigns them again.
    /// </summary>
    protected override void RestPanel()
    {
        base.RestPanel();
        mRideSkill = null;

        //解锁
        mlabOpenConditionLabel.text = string.Empty;

        //主动技能
        mInitiativeSkillName.text = string.Empty;
        mInitiativeSkillDes.text = string.Empty;

        //被动技能
        mPassivitySkillName.text = string.Empty;
        mPassivitySkillDes.text = string.Empty;
    }

    /// <summary>
    /// The remote data is read only after the base call, so the order of the first two steps
    /// matters.
    /// </summary>
    public override void OnSetCurrent(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
    {
        RestPanel();
        base.OnSetCurrent(rideVo, remote);

        RideMaxInfo rideMaxInfo = MountManager.GetRideMaxQualityLevel(rideVo.id);
        // Without max-quality config the panel stays in the blank state that RestPanel left.
        if (rideMaxInfo == null)
        { 
            LogSystem.Log("Get RideMaxInfo fail " + rideVo.id); 
            return;
        }
        mRideSkill = MountManager.GetRideSkillInfo(rideVo.id);
        if (mRideSkill != null)
        {
            // The lock-screen icon comes from local config. An empty ActiveSkill gives the "wu"
            // icon; otherwise the name is "MountSkill" plus the skill id under horseSkillIconPath.
            UtilTools.SetMainTexture(mLockSkillIcon, UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath, string.IsNullOrEmpty(mRideSkill.ActiveSkill) ? "wu" : UtilTools.StringBuilder("MountSkill", mRideSkill.ActiveSkill)));
        }
        // Threshold quality level that the remote ride must reach, derived from the ride's max
        // quality level.
        int rideQuatityLevel = MountManager.GetRideQualityLevel(rideVo.id, rideMaxInfo.MaxQulityLevel, 1);//3级骑术开启条件
        // A null remote counts as locked. For example, with a threshold of 5, a remote quality of
        // 4 stays locked, while 5 or more unlocks.
        bUnLock = mCurRemoteRideVo != null ? !(mCurRemoteRideVo.qualityLevel < rideQuatityLevel) : false;
        if (bUnLock)
        {
            if (!string.IsNullOrEmpty(mCurRemoteRideVo.ActiveSkill))
            {
                // The name is the localized skill name followed by the "UIMount0050" UI string.
                mInitiativeSkillName.text = UtilTools.StringBuilder(TextManager.GetNameString(UtilTools.StringBuilder("MountSkillName", mCurRemoteRideVo.ActiveSkill)), TextManager.GetUIString("UIMount0050"));
                mInitiativeSkillDes.text = UtilTools.StringBuilder(TextManager.GetUIString(UtilTools.StringBuilder("MountSkillDes", mCurRemoteRideVo.ActiveSkill)));
                UtilTools.SetMainTexture(mInitiativeSkillIcon, UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath, UtilTools.StringBuilder("MountSkill", mCurRemoteRideVo.ActiveSkill)));
            }
            else
            {
                mInitiativeSkillName.text = string.Empty;
                mInitiativeSkillDes.text = string.Empty;
                // With no active skill, the icon shows the "WenHao" placeholder and the text stays
                // empty.
                UtilTools.SetMainTexture(mInitiativeSkillIcon, UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath, "WenHao"));
            }

            if (!string.IsNullOrEmpty(mCurRemoteRideVo.PassiveSkill))
            {
                // The passive icon and frame come from the quality table rather than a texture
                // path.
                RideSkillQuality rideSkillQualityInfo = MountManager.GetRideSkillQuality(mCurRemoteRideVo.PassiveSkill);
                if (rideSkillQualityInfo != null)
                {
                    mPassivitySkillName.text = TextManager.GetNameString(UtilTools.StringBuilder("MountSkillName", mCurRemoteRideVo.PassiveSkill));
                    mPassivitySkillDes.text = TextManager.GetUIString(UtilTools.StringBuilder("MountSkillDes", mCurRemoteRideVo.PassiveSkill));
                    mPassivitySkillIcon.spriteName = rideSkillQualityInfo.SkillPhoto;
                    // The frame sprite is "Frame" plus the quality value, so quality 2 gives
                    // "Frame2".
                    mPassivitySkillFrame.spriteName = UtilTools.StringBuilder("Frame", rideSkillQualityInfo.SkillQuality);
                }
                else
                {
                    // A passive skill missing from the quality table is shown the same way as no
                    // passive skill: the "WenHao" icon and a plain "Frame".
                    mPassivitySkillName.text = string.Empty;
                    mPassivitySkillDes.text = string.Empty;
                    mPassivitySkillIcon.spriteName = "WenHao";
                    mPassivitySkillFrame.spriteName = "Frame";
                }
            }
            else
            {
                mPassivitySkillName.text = string.Empty;
                mPassivitySkillDes.text = string.Empty;
                mPassivitySkillIcon.spriteName = "WenHao";
                mPassivitySkillFrame.spriteName = "Frame";
            }
        }
        else
        {
            mlabOpenConditionLabel.text = string.Empty;
            // The threshold number is localized through the key "ui_DataNums_" plus the level
            // (level 3 looks up "ui_DataNums_3"), then inserted into the "UIMount0046" text.
            mlabOpenConditionLabel.text = TextManager.GetString("UIMount0046", TextManager.GetUIString(UtilTools.StringBuilder("ui_DataNums_", rideQuatityLevel)));
        }
    }
    
    /// <summary>
    /// Widget references and the skill config are released before the base teardown runs.
    /// </summary>
    public override void OnDestroy()
    {
        mRideSkill = null;
        mlabOpenConditionLabel = null;
        mLockSkillIcon = null;
        mInitiativeSkillName = null;
        mInitiativeSkillDes = null;
        mInitiativeSkillIcon = null;
        mPassivitySkillName = null;
        mPassivitySkillDes = null;
        mPassivitySkillIcon = null;
        mPassivitySkillFrame = null;
        base.OnDestroy();
    }
    #endregion
}
