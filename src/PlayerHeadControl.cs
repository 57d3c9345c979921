/*
 * Draws the floating overhead UI for scene objects: a name line with badges and titles, HP and
 * shield bars, level-up sprites and damage numbers. Each frame the UI is placed by projecting a
 * world anchor through the main camera into the UI camera. PlayerHeadControl keeps one HeadInfo
 * per object ID, plus a second table keyed by string for item labels. Each HeadInfo subscribes to
 * property changes on its object, and on the local role's Camp, through BindPropManager; every
 * callback rebuilds one piece of the head and then restacks the layout. Damage either plays at
 * once or waits in a per-head queue that Update drains one entry per head every 0.2 seconds.
 * Labels, sliders and hurt texts come from the PlayerHeadPanel and go back to it through
 * DelDicInfo/RemoveInfo, which also unbind every callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers itself in Instance on Awake, so other code and each HeadInfo reach it through
/// Instance.Get&lt;PlayerHeadControl&gt;(). It needs mPlayerHead to be set before heads can be
/// added. Unity does not call OnUpdate by itself, so the owner must call it every frame to move the
/// labels; Update only releases queued damage numbers.
/// </summary>
public class PlayerHeadControl : MonoBehaviour
{
    /// <summary>
    /// Local y offset of the level-up sprite above the name label, used by DisplayUpgrade.
    /// </summary>
    private const int LevelUpOffsetY = 80;

    /// <summary>
    /// Base lift, in UI units, added by GetHurtTextY to every hurt text placement.
    /// </summary>
    private const int HurtTextOffsetY = 20;

    /// <summary>
    /// Cap on a head's queued hurts. DisPlayHurtInfo removes the oldest entry only when Count is
    /// already above 100, so a queue can reach 101 entries: at 100 nothing is dropped and the add
    /// makes 101; the next add drops one and adds one.
    /// </summary>
    private const int MaxList = 100;

    /// <summary>
    /// Font size for ordinary hurt numbers, heals and crits that come from neither a pet nor a god.
    /// </summary>
    private const int RoleDefalutFontSize = 24;

    /// <summary>
    /// Font size for a normal Self hit that comes from a pet or a god.
    /// </summary>
    private const int PetDefalutFontSize = 20;

    /// <summary>
    /// Font size for VA pet and god hits, and also for Other-type pet and god hits of either kind.
    /// </summary>
    private const int PetVAFontSize = 20;

    /// <summary>
    /// Special-text key shown by playerHurt for ATTACK_POWER_RISE.
    /// </summary>
    private const string GongJingLi = "c_gjl";

    /// <summary>
    /// Extra y added by WorldToView when placing labels and hurt texts; WorldToView skips the add
    /// while this stays 0.
    /// </summary>
    public static float Height = 0;

    /// <summary>
    /// Highest a hurt anchor may sit above the role's feet, in world units; AddHeadHurtList clamps
    /// to it.
    /// </summary>
    public const float mfMaxTargetHeight = 2.2f;

    /// <summary>
    /// 子界面所依附的节点名称
    /// </summary>
    static public string HEAD_POINT = "HeadPoint";

    static public string Bip01_Head = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head";
    
    #region m_hurtList

    /// <summary>
    /// One pending floating number: its text, whether it is styled as Self or Other, the hit type
    /// that picks the animation, and flags that switch to pet or god styles.
    /// </summary>
    public class THurt
    {
        public string Hurt;

        public HurtType Type;

        public SkillDefine.EHIT_TYPE DamageType;
        public bool CameraShake;

        public bool bPetHit;
        public bool bGodHit;

        public THurt(string hurt, HurtType type, SkillDefine.EHIT_TYPE damageType, bool cameraShake = false, bool bPetHit = false, bool bGodHit = false)
        {
            this.Hurt = hurt;
            this.Type = type;
            this.DamageType = damageType;
            this.CameraShake = cameraShake;
            this.bPetHit = bPetHit;
            this.bGodHit = bGodHit;
        }
    }
    #endregion

    /// <summary>
    /// Selects which quality rule GetHeadTypeEnabled applies; NONE matches no case and so stays
    /// enabled.
    /// </summary>
    private enum HeadType : int
    {
        NONE = 0,
        Name = 1,
        Guild = 2,
        NationPos = 3,
        Rank = 4,
        Designation = 5,
    }

    /// <summary>
    /// Self and Other pick different number styles and animations in playerHurt; for MISS, Other
    /// uses the side-flying animation and Self the centre one.
    /// </summary>
    public enum HurtType : int
    {
        Self = 0,
        Other = 1,
    }

    /// <summary>
    /// All overhead widgets and display flags for one scene object or item. Type 1 heads come from
    /// Init and are driven by property bindings. Type 2 heads come from InitItem and carry only a
    /// positioned label. The mb/mShow flags record what should be visible. SetHeadPosition stacks
    /// the marked widgets upward above the name, and setNameLeftPos lays badges leftward from the
    /// name's left edge, so any flag change must be followed by one of those two calls.
    /// </summary>
    public class HeadInfo
    {
        /// <summary>
        /// Name given to the wanted effect's GameObject so AddKillerEffect can find and reuse it
        /// under the name label.
        /// </summary>
        public const string KILLER_EFFECT_NAME = "KillerEffect";

        /// <summary>
        /// 朝向
        /// </summary>

        public Transform mTarget;

        /// <summary>
        /// 角色的名字显示
        /// </summary>
        
        public UILabel mNameTxt;

        public UILabel mGuildLab;

        /// <summary>
        /// 类型 1角色 2物品
        /// </summary>
        
        public int Type = 1;

        /// <summary>
        /// 是否显示横冲国土称号
        /// </summary>
        
        public bool mbShowRankIcon = false;

        /// <summary>
        /// 是否显示自定义称号
        /// </summary>
        public bool mbShowDesignIcon = false;

        /// <summary>
        /// 是否显示帮派系统
        /// </summary>
        
        public bool mbShowGuildName = false;

        /// <summary>
        /// 是否显示争霸荣耀称号
        /// </summary>
        public bool mbShowGloryLevel = false;

        /// <summary>
        /// 是否显示国家名称
        /// </summary>
        
        public bool mbShowNationPost = false;

        /// <summary>
        /// FIFO of hurts waiting to be shown; DisPlayHurtInfo appends and Update removes index 0
        /// every 0.2 seconds.
        /// </summary>
        public List<THurt> mHurtList = new List<THurt>();

        public UISprite mIcon; //RankIcon

        public UISprite mDesignIcon; //DesignationIcon

        public UILabel mlabGuildName; //GuidName

        public UILabel mlblCrossServerFightTeamName;

        public UITexture mTextureCrossServerFightTeamBorder;
        public UITexture mTextureCrossServerFightTeamBadge;

        public UISprite msprGuildRank; //GuildRank

        public UISprite msprNationPost; //NationPosIcon

        public UISprite m_SKillTypeSprite;

        /// <summary>
        /// The scene object this head follows; null for item heads created by InitItem.
        /// </summary>
        public CGameObject mObj;

        /// <summary>
        /// True when mObj is a CRoleObject. Such heads skip binding to the local role's Camp and
        /// get no HP bar outside cross-fight and cross-guild scenes.
        /// </summary>
        public bool mIsRole = false;

        /// <summary>
        /// 角色的血条
        /// </summary>
        
        public UISlider mSlider;
        
		/// <summary>
		/// Shield bar shown next to the HP slider; ShowHP creates it and SetGuardHPInfo sets its
		/// width.
		/// </summary>
		public GameObject mGuardSlider;

        /// <summary>
        /// 角色的Vip标签
        /// </summary>
        
        public GameObject mVipObject;
        /// <summary>
        /// 被通缉效果图标
        /// </summary>
        public UISprite mKillIcon;
        /// <summary>
        /// 情侣图标
        /// </summary>
        public UISprite mLoverIcon;
        /// <summary>
        /// 资源争夺旗子
        /// </summary>
        public UISprite mFlag;
        /// <summary>
        /// 资源争夺矿箱
        /// </summary>
        public UISprite mChest;

        /// <summary>
        /// Prefix of the lover badge sprite; setNameLeftPos appends the LoverLevel value, so level
        /// 3 gives "LoverLv3".
        /// </summary>
        private static readonly string _LoverLevel = "LoverLv";
        /// <summary>
        /// 是否显示情侣标签
        /// </summary>
        public bool mbShowLoverIcon = false;

        /// <summary>
        /// 是否显示被通缉效果图标
        /// </summary>
        public bool mbShowKillIcon = false;

        /// <summary>
        /// 性别
        /// </summary>
        public UISprite mSexIcon;
        /// <summary>
        /// 否显示性别
        /// </summary>
        public bool mbShowSexIcon=false;

        /// <summary>
        /// 否显示资源争夺旗子
        /// </summary>
        public bool mShowFlagIcon = false;

        /// <summary>
        /// 是否显示资源争夺矿箱
        /// </summary>
        public bool mShowChestIcon = false;

        /// <summary>
        /// 是否显示跨服战队名字
        /// </summary>
        public bool mShowCrossServerFightTeamName = false;

        /// <summary>
        /// Set by SetCrossServerFightTeamBorder; while true, setNameLeftPos loads the badge and
        /// border textures and places the border beside the team name.
        /// </summary>
        public bool mShowCrossServerFightTeamBorder = false;

        /// <summary>
        /// 争霸荣耀称号
        /// </summary>
        public UISprite mGloryObject;

        /// <summary>
        /// Number label under mGloryObject; SetGloryInfo writes mObj.mGloryLevel into it.
        /// </summary>
        public UINumLabel mGloryLevel;

        //HP状态 1-》其它 2-》自己 3-》角色
        public int miSliderColor = 0;

        /// <summary>
        /// Sets up a role-type head. It stores the object, anchor and label, then finds every child
        /// widget under the label. If any child is missing it returns false; AddDicInfo then
        /// returns the label to the panel and no bindings are made. On success it hides every
        /// optional widget, clears the flags and binds scene-mode-specific properties to the
        /// setters, so later property changes redraw the head. It also applies the current image
        /// quality and any fixed statue or special-NPC icon.
        /// </summary>
        public bool Init(CGameObject cObj, Transform Target, UILabel Label)
        {
            // A false return stops the head from being stored; the caller hands Label back to the
            // panel.
            if (cObj == null || null == Target || null == Label)
            {
                MessageHandSkills.Log("mObj || Target is null" + this.mObj + " " + this.mTarget, true);

                return false;
            }

            this.Type = 1;

            this.mObj = cObj;

            this.mTarget = Target;

            this.mNameTxt = Label;
            // Every child lookup below returns early with false. A failure part-way leaves the
            // earlier fields assigned, but none of the bindings further down are made.
            mIcon = IView.GetChild<UISprite>("RankIcon", this.mNameTxt.gameObject);
            if (null == mIcon)
            {
                return false;
            }
            this.mDesignIcon = IView.GetChild<UISprite>("Designation", this.mNameTxt.gameObject);
            if (null == mDesignIcon)
            {
                return false;
            }
            this.mKillIcon = IView.GetChild<UISprite>("Kill", this.mNameTxt.gameObject);
            if (null == this.mKillIcon)
            {
                return false;
            }
            this.mLoverIcon = IView.GetChild<UISprite>("Qinglv", this.mNameTxt.gameObject);
            if (null == this.mLoverIcon)
            {
                return false;
            }

            this.mSexIcon = IView.GetChild<UISprite>("Sex", this.mNameTxt.gameObject);
            if (null == this.mSexIcon)
            {
                return false;
            }

            this.mFlag = IView.GetChild<UISprite>("Flag", this.mNameTxt.gameObject);
            if (this.mFlag == null)
            {
                return false;
            }

            this.mChest = IView.GetChild<UISprite>("Chest", this.mNameTxt.gameObject);
            if (this.mChest == null)
            {
                return false;
            }

            
            mlabGuildName = IView.GetChild<UILabel>("GuildLab", this.mNameTxt.gameObject);
            if (null == this.mlabGuildName)
            {
                return false;
            }

            this.mlblCrossServerFightTeamName = IView.GetChild<UILabel>("CrossServerFightTeamName", this.mNameTxt.gameObject);
            if (null == this.mlblCrossServerFightTeamName)
            {
                return false;
            }

            this.mTextureCrossServerFightTeamBorder = IView.GetChild<UITexture>("Border", this.mNameTxt.gameObject);
            if (null == this.mTextureCrossServerFightTeamBorder)
            {
                return false;
            }

            this.mTextureCrossServerFightTeamBadge = IView.GetChild<UITexture>("Border/Badge", this.mNameTxt.gameObject);
            if (null == this.mTextureCrossServerFightTeamBadge)
            {
                return false;
            }

            // The guild rank sprite lives under the guild label, not directly under the name
            // label, so it moves with the guild line.
            this.msprGuildRank = IView.GetChild<UISprite>("GuildRank", this.mlabGuildName.gameObject);
            if (null == this.msprGuildRank)
            {
                return false;
            }

            this.mVipObject = IView.GetChild("Vip", this.mNameTxt.gameObject);
            if (this.mVipObject == null)
            {
                return false;
            }
            msprNationPost = IView.GetChild<UISprite>("NationPostIcon", this.mNameTxt.gameObject);
            if (null == this.msprNationPost)
            {
                return false;
            }

            this.m_SKillTypeSprite = IView.GetChild<UISprite>("SkillType", this.mNameTxt.gameObject);
            if (null == this.m_SKillTypeSprite)
            {
                return false;
            }
            // Cleared and hidden so ShowSkillTypeIcon starts from an empty icon.
            this.m_SKillTypeSprite.spriteName = string.Empty;
            this.m_SKillTypeSprite.gameObject.SetActive(false);

            this.mGloryObject = IView.GetChild<UISprite>("GloryObject", this.mNameTxt.gameObject);
            if (null == this.mGloryObject)
            {
                return false;
            }
            this.mGloryLevel = IView.GetChild<UINumLabel>("GloryLevel", this.mGloryObject.gameObject);
            if (null == this.mGloryLevel)
            {
                return false;
            }

            // All optional pieces start hidden; only the binding callbacks below turn them on,
            // once the data supports it.
            this.mIcon.gameObject.SetActive(false);
            this.mDesignIcon.gameObject.SetActive(false);
            this.mKillIcon.gameObject.SetActive(false);
            this.mLoverIcon.gameObject.SetActive(false);
            this.mSexIcon.gameObject.SetActive(false);
            this.mFlag.gameObject.SetActive(false);
            this.mChest.gameObject.SetActive(false);

            this.mlabGuildName.gameObject.SetActive(false);
            this.mlblCrossServerFightTeamName.gameObject.SetActive(false);
            this.msprGuildRank.gameObject.SetActive(false);
            this.msprNationPost.gameObject.SetActive(false);
            this.mVipObject.SetActive(false);
            
            if (this.mGloryObject != null)
            {
                this.mGloryObject.gameObject.SetActive(false);
            }

            // Resets the flags that SetHeadPosition and setNameLeftPos read, so no stale state
            // from a previous owner of the label affects the first layout.
            mbShowRankIcon = false;
            mbShowDesignIcon = false;
            mbShowGuildName = false;
            mbShowNationPost = false;
            mbShowGloryLevel = false;

            mbShowKillIcon = false;
            mbShowLoverIcon = false;
            mbShowSexIcon = false;

            this.mShowFlagIcon = false;
            this.mShowChestIcon = false;

            mIsRole = this.mObj is CRoleObject;

            // 背包暴走等级
            if (GameSceneManager.mode == SceneMode.CrossResourceWar)
            {
                BindPropManager.BindProp(mObj, "CarryOres", SetChestShow);
                BindPropManager.BindProp(mObj, "AmuckLevel", SetInfo);

            }

            // Cross-guild and cross-fight scenes bind only the name plus their own guild, glory,
            // camp and team data. Every other mode takes the full set in the else branch.
            if (GameSceneManager.mode == SceneMode.CrossGuild || GameSceneManager.mode == SceneMode.CrossFight)
            {
                BindPropManager.BindProp(mObj, "Name", SetInfo);

                if (GameSceneManager.mode == SceneMode.CrossGuild)
                {
                    BindPropManager.BindProp(this.mObj, "GuildName", SetGuildInfo);

                    BindPropManager.BindProp(mObj, "GVG_GuildRank", this.SetGuildInfo);

                    BindPropManager.BindProp(mObj, "GVG_GloryLevel", this.SetGloryInfo);

                    // Camp changes in cross-guild scenes rebuild the HP bar, because GetHPState
                    // picks the bar colour from camp relations there.
                    BindPropManager.BindProp(this.mObj, "Camp", this.ShowHP, false);
                    BindPropManager.BindProp(this.mObj, "WantedEffect", this.SetKillerEffect);
                }

                if (GameSceneManager.mode == SceneMode.CrossFight)
                {
                    BindPropManager.BindProp(mObj, "RoomUnitName", SetCrossServerFightTeamName);
                    BindPropManager.BindProp(mObj, "RoomUnitFlag", SetCrossServerFightTeamBorder);
                }
            }
            else
            {
                // The full binding set for normal scenes. Each property is wired to the setter
                // that redraws the part of the head that depends on it.
                BindPropManager.BindProp(this.mObj, "Level", SetInfo, false);
                BindPropManager.BindProp(this.mObj, "Camp", SetInfo, false);
                BindPropManager.BindProp(this.mObj, "ConvoyPlayer", SetInfo, false);
                BindPropManager.BindProp(this.mObj, "PK", this.SetPKInfo, true);

                BindPropManager.BindProp(this.mObj, "PublicOfficeShow", SetOfficeInfo, false);
                BindPropManager.BindProp(this.mObj, "PublicOfficeCurrentLevel", SetOfficeInfo);

                BindPropManager.BindProp(this.mObj, "GuildPosition", SetGuildInfo, false);
                BindPropManager.BindProp(this.mObj, "GuildName", SetGuildInfo);
                BindPropManager.BindProp(this.mObj, "StatueGuild", SetGuildInfo);
                BindPropManager.BindProp(this.mObj, "GuildResBattleGuildNameColor", SetGuildNameColor);

                BindPropManager.BindProp(this.mObj, "NationPost", this.SetNationPostInfo);
                BindPropManager.BindProp(this.mObj, "VipLevel", this.SetVipLevelInfo);
                BindPropManager.BindProp(this.mObj, "Nation", SetInfo);
                BindPropManager.BindProp(this.mObj, "Name", SetInfo, false);
                BindPropManager.BindProp(this.mObj, "WantedEffect", this.SetKillerEffect);
                BindPropManager.BindProp(this.mObj, "CurTitle", SetDesignation);
                BindPropManager.BindProp(this.mObj, "ShowTitle", SetRankAndTitle);
                BindPropManager.BindProp(this.mObj, "LoverLevel", SetLoverShow);
                BindPropManager.BindProp(this.mObj, "LoverName", SetDesignation);
                BindPropManager.BindProp(this.mObj, "MasterName", SetDesignation);
                BindPropManager.BindProp(this.mObj, "Identification", SetSexIcon);
                BindPropManager.BindProp(this.mObj, "NameState", SetNameTextBlink);
                BindPropManager.BindProp(this.mObj, "RebirthType", SetInfo);
                BindPropManager.BindProp(this.mObj, "Quality", SetInfo);
                BindPropManager.BindProp(this.mObj, "PVESkillType", ShowSkillTypeIcon);
            }
            // A non-role head also listens to the local role's Camp, because its name colour,
            // guild colour and bar colour are all judged relative to the player's own camp.
            if (ObjectManager.mRole != null && mIsRole == false)
            {
                BindPropManager.BindProp(ObjectManager.mRole, "Camp", SetInfo, false);

                if (GameSceneManager.mode == SceneMode.CrossGuild)
                {
                    BindPropManager.BindProp(ObjectManager.mRole, "Camp", SetGuildInfo, false);

                    BindPropManager.BindProp(ObjectManager.mRole, "Camp", ShowHP, false);
                }
            }
            // Subscribed so a change of image quality re-runs ShowHeadInfo. The direct call
            // applies the current quality straight away, because GetHeadTypeEnabled hides most
            // lines at MIN.
            SystemSetting.imageQualityCallback.AppendCalls(EffectLevel);
            EffectLevel();

            // Special statue, king and flower NPCs get a fixed icon in the nation-post slot,
            // whatever their nation post.
            Set_DiaoXiang_Icon(ref cObj);
            return true;
        }


        /// <summary>
        /// 设置一个特定选项是否显示
        /// </summary>
        /// <param name="hType"></param>
        /// <param name="gQuality"></param>
        /// <returns></returns>
        bool GetHeadTypeEnabled(PlayerHeadControl.HeadType hType, GameQuality gQuality)
        {
            // Unknown or NONE types stay enabled; the name is always enabled; every other line is
            // hidden only at GameQuality.MIN.
            bool bEnable = true;
            switch (hType)
            {
                case PlayerHeadControl.HeadType.Name:
                    bEnable = this.GetNameEabled(gQuality);
                    break;

                case PlayerHeadControl.HeadType.NationPos:
                    bEnable = this.GetNationPosEabled(gQuality);
                    break;

                case PlayerHeadControl.HeadType.Guild:
                    bEnable = this.GetGuildEabled(gQuality);
                    break;

                case PlayerHeadControl.HeadType.Rank:
                    bEnable = this.GetRankEabled(gQuality);
                    break;

                case PlayerHeadControl.HeadType.Designation:
                    bEnable = this.GetDesignEabled(gQuality);
                    break;
            }

            return bEnable;
        }

        bool GetNameEabled(GameQuality gQuality)
        {
            return true;
        }

        /// <summary>
        /// Guild, nation post, rank and designation all share the same rule: visible at any quality
        /// except MIN.
        /// </summary>
        bool GetGuildEabled(GameQuality gQuality)
        {
            return gQuality != GameQuality.MIN;
        }

        bool GetNationPosEabled(GameQuality gQuality)
        {
            return gQuality != GameQuality.MIN;
        }

        bool GetRankEabled(GameQuality gQuality)
        {
            return gQuality != GameQuality.MIN;
        }

        bool GetDesignEabled(GameQuality gQuality)
        {
            return gQuality != GameQuality.MIN;
        }

        /// <summary>
        /// 显示HP
        /// </summary>
        public void ShowHP(ZenvaLor.Interface.IGameSceneObj sceneObj = null)
        {
            // Outside cross-fight and cross-guild scenes, role objects never get an HP bar.
            if (!CrossServerFightManager.IsCheckCrossFightScene() && !GuildCrossData.BInCrossGuildScene() && mIsRole)
            {
                return;
            }

            if (this.mObj == null)
            {
                return;
            }
            // Pet NPCs (Script "PetNpc") and god objects get no HP bar, whatever their relation to
            // the player.
            if (mObj.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
            {
                CNpcObject cNpcObj = this.mObj as CNpcObject;
                string strScript = "";
                cNpcObj.mDataObject.QueryPropString("Script", ref strScript);
                if (strScript.Equals("PetNpc") || CNpcObject.bObjIsGod(this.mObj))
                {
                    return;
                }
            }
            // GetHPState gives 0 for no bar, or 1, 2 or 3 for the bar style. The bar is rebuilt
            // only when that style changes, or when the state is 0, which tears down any bar and
            // returns.
            int state = this.GetHPState();
            if (state != miSliderColor || state == 0)
            {
                // Sliders come from the panel, so without the panel there is nothing to attach and
                // the existing bar is left alone.
                PlayerHeadControl phC = Instance.Get<PlayerHeadControl>();
                if (null == phC || null == phC.mPlayerHead)
                {
                    return;
                }
                // A slider taken under a non-zero style is handed back to the panel under that
                // same style. With style 0 it was never issued under a style, so it is destroyed
                // directly.
                if (null != this.mSlider)
                {
                    if (this.miSliderColor != 0)
                    {
                        phC.mPlayerHead.DelectSlider(this.mSlider, this.miSliderColor);
                    }
                    else
                    {
                        DestroyUtils.GameDestory(this.mSlider);
                    }
                }

				if (null != this.mGuardSlider)
				{
					if (this.miSliderColor != 0)
					{
						phC.mPlayerHead.DelectGuardSliders(this.mGuardSlider);
					}
					else
					{
						DestroyUtils.GameDestory(this.mGuardSlider);
					}
				}

                // The new style is recorded before the state-0 return, so the next call compares
                // against it.
                this.miSliderColor = state;
                if (state == 0)
                {
                    return;
                }
                UISlider header = phC.mPlayerHead.GetSlider(this.miSliderColor);
                if (null == header)
                {
                    return;
                }
                // The bar hangs 17 UI units below the name label and follows it, because
                // SetPostion only moves the label.
                header.transform.parent = this.mNameTxt.transform;

                header.transform.localPosition = -Vector3.up * 17f;
                header.transform.localScale = Vector3.one;

				// hp receives ShieldHP and shieldhp receives MaxShieldHP; a shield counts as
				// present only when both are above zero.
				long hp = 0L;
				long shieldhp = 0L;
				if (mObj != null && mObj.mDataObject != null)
				{
					mObj.mDataObject.QueryPropInt64("ShieldHP", ref hp);
					mObj.mDataObject.QueryPropInt64("MaxShieldHP", ref shieldhp);
				}

				// Both branches fetch and attach a guard slider in the same way; without a shield
				// the bar is hidden until SetGuardHPInfo sees ShieldHP above zero.
				if (hp > 0L && shieldhp > 0L)
				{
					GameObject objShield = phC.mPlayerHead.GetGuardSlider();
					if (null != objShield)
					{
						objShield.transform.parent = this.mNameTxt.transform;
						objShield.transform.localPosition = -Vector3.up * 17f;
						objShield.transform.localScale = Vector3.one;
						objShield.transform.localRotation = Quaternion.identity;
						mGuardSlider = objShield;
					}
				}
				else
				{
					GameObject objShield = phC.mPlayerHead.GetGuardSlider();
					if (null != objShield)
					{
						objShield.transform.parent = this.mNameTxt.transform;
						objShield.transform.localPosition = -Vector3.up * 17f;
						objShield.transform.localScale = Vector3.one;
						objShield.transform.localRotation = Quaternion.identity;

						mGuardSlider = objShield;
					}
					if (mGuardSlider != null)
					{
						mGuardSlider.SetActive(false);
					}
				}
                // Cross-guild turrets, bases and bosses get a bar stretched to 3 by 1.5;
                // GVGBatmanNpc gets a shorter bar, 0.8 high.
                if (GuildCrossData.BInCrossGuildScene())
                {
                    CNpcObject cNpcObj = null;
                    if (mObj is CNpcObject)
                    {
                        cNpcObj = mObj as CNpcObject;
                    }

                    if (cNpcObj != null && cNpcObj.mNpcInfo != null)
                    {
                        string strScript = cNpcObj.mNpcInfo.strScript;
                        if (strScript.Equals("GVGTurretNpc") || strScript.Equals("GVGBaseNpc") || strScript.Equals("GVGBoss"))
                        {
                            header.transform.localScale = new Vector3(3, 1.5f, 1);
                        }
                        else if (strScript.Equals("GVGBatmanNpc"))
                        {
                            header.transform.localScale = new Vector3(1, 0.8f, 1);
                        }
                    }
                }
                header.transform.localRotation = Quaternion.identity;
                this.mSlider = header;

                // HP and shield bindings are made after the slider exists, so their callbacks
                // always have a bar to write to.
                BindPropManager.BindProp(this.mObj, "HP", this.SetHPInfo, false);
                BindPropManager.BindProp(this.mObj, "MaxHP", this.SetHPInfo);

				BindPropManager.BindProp(this.mObj, "ShieldHP", this.SetGuardHPInfo, false);
				BindPropManager.BindProp(this.mObj, "MaxShieldHP", this.SetGuardHPInfo);
            }
        }

        /// <summary>
        /// 获取血条状态
        /// </summary>
        /// <returns></returns>
        int GetHPState()
        {
            if (mObj == null || ObjectManager.mRole == null)
            {
                return 0;
            }

            if (mObj is CRoleObject)
            {
                return 3;
            }

            // Camp 0 means no camp, so only a positive camp that differs from the role's camp
            // counts as hostile here.
            if ((mObj.mCamp > 0) && (mObj.mCamp != ObjectManager.mRole.mCamp))
            {
                // While watching a league war in a cross-guild scene, the role's own camp does not
                // decide; MapData judges camp allegiance, so allied objects get the style-2 bar.
                if (GuildCrossManager.IsLeagueWarWatch && GuildCrossData.BInCrossGuildScene())
                {
                    if (MapData.RelaSameCampByRole(mObj.mCamp))
                    {
                        return 2;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }

            if (mObj.miPK == PKMode.PK)
            {
                return 1;
            }

            if (SkillDetermination.CheckIsEnemy(mObj) == NationData.NationRela.NATION_BATTLE_ENEMY)
            {
                return 1;
            }

            return 2;
        }

        /// <summary>
        /// 删除HP
        /// </summary>
        public void DeleteHP()
        {
            if (this.mObj != null)
            {
                BindPropManager.UnBindProp(this.mObj, "HP", this.SetHPInfo);
                BindPropManager.UnBindProp(this.mObj, "MaxHP", this.SetHPInfo);
				BindPropManager.UnBindProp(this.mObj, "ShieldHP", this.SetGuardHPInfo);
				BindPropManager.UnBindProp(this.mObj, "MaxShieldHP", this.SetGuardHPInfo);
            }

            // Without the panel the slider cannot be handed back, so it is destroyed outright.
            if ((null != this.mSlider) && (null != this.mSlider.gameObject))
            {
                PlayerHeadControl phC = Instance.Get<PlayerHeadControl>();
                if (null == phC || null == phC.mPlayerHead)
                {
                    DestroyUtils.GameDestory(this.mSlider);
                }
                else
                {
                    phC.mPlayerHead.DelectSlider(this.mSlider, this.miSliderColor);
                }
                this.mSlider = null;
            }

            if ((null != this.mGuardSlider) && (null != this.mGuardSlider.gameObject))
            {
                PlayerHeadControl phC = Instance.Get<PlayerHeadControl>();
                if (null == phC || null == phC.mPlayerHead)
                {
                    DestroyUtils.GameDestory(this.mGuardSlider);
                }
                else
                {
                    phC.mPlayerHead.DelectGuardSliders(this.mGuardSlider);
                }
                this.mGuardSlider = null;
            }

            this.miSliderColor = 0;
        }

        /// <summary>
        /// 初始化物品
        /// </summary>
        public void InitItem(Transform Target, UILabel Label)
        {
            this.Type = 2;
            this.mTarget = Target;

            this.mNameTxt = Label;
        }

        /// <summary>
        /// 删除绑定数据
        /// </summary>
        public void RemoveInfo()
        {
            if (mObj != null)
            {
                BindPropManager.UnBindProp(mObj, "Nation", SetInfo);
                BindPropManager.UnBindProp(mObj, "Level", SetInfo);
                BindPropManager.UnBindProp(mObj, "ConvoyPlayer", SetInfo);
                BindPropManager.UnBindProp(mObj, "PublicOfficeShow", SetOfficeInfo);
                BindPropManager.UnBindProp(mObj, "PublicOfficeCurrentLevel", SetOfficeInfo);
                BindPropManager.UnBindProp(mObj, "Name", this.SetInfo);
                BindPropManager.UnBindProp(mObj, "GuildPosition", SetGuildInfo);
                BindPropManager.UnBindProp(mObj, "GuildName", SetGuildInfo);
                BindPropManager.UnBindProp(mObj, "GuildResBattleGuildNameColor", SetGuildNameColor);
                BindPropManager.UnBindProp(mObj, "Camp", SetInfo);
                BindPropManager.UnBindProp(mObj, "NationPost", this.SetNationPostInfo);
                BindPropManager.UnBindProp(mObj, "PK", this.SetPKInfo);
                BindPropManager.UnBindProp(mObj, "VipLevel", this.SetVipLevelInfo);
                BindPropManager.UnBindProp(mObj, "GVG_GloryLevel", SetGloryInfo);
                BindPropManager.UnBindProp(this.mObj, "GVG_GuildRank", this.SetGuildInfo);
                BindPropManager.UnBindProp(this.mObj, "Camp", this.ShowHP);
                BindPropManager.UnBindProp(mObj, "WantedEffect", this.SetKillerEffect);
                BindPropManager.UnBindProp(mObj, "CurTitle", SetDesignation);
                BindPropManager.UnBindProp(mObj, "ShowTitle", SetRankAndTitle);
                BindPropManager.UnBindProp(mObj, "LoverLevel", SetLoverShow);
                BindPropManager.UnBindProp(mObj, "LoverName", SetDesignation);
                BindPropManager.UnBindProp(mObj, "MasterName", SetDesignation);
                BindPropManager.UnBindProp(mObj, "Identification", SetSexIcon);
                BindPropManager.UnBindProp(mObj, "NameState", SetNameTextBlink);
                BindPropManager.UnBindProp(mObj, "RebirthType", SetInfo);
                BindPropManager.UnBindProp(mObj, "Quality", SetInfo);
                BindPropManager.UnBindProp(mObj, "PVESkillType", ShowSkillTypeIcon);
                BindPropManager.UnBindProp(mObj, "CarryOres", SetChestShow);
                BindPropManager.UnBindProp(mObj, "AmuckLevel", SetInfo);
                BindPropManager.UnBindProp(mObj, "RoomUnitName", SetCrossServerFightTeamName);
                BindPropManager.UnBindProp(mObj, "RoomUnitFlag", SetCrossServerFightTeamBorder);
            }

            if (mIsRole == false && ObjectManager.mRole != null)
            {
                BindPropManager.UnBindProp(ObjectManager.mRole, "Camp", SetInfo);
                BindPropManager.UnBindProp(ObjectManager.mRole, "Camp", SetGuildInfo);

                BindPropManager.UnBindProp(ObjectManager.mRole, "Camp", ShowHP);
            }

            SystemSetting.imageQualityCallback.RemoveCalls( EffectLevel);
            this.DeleteHP();

            // SetDesignIcon starts this timer under the same fixed name for every head; destroying
            // it here cancels a pending resize of the designation sprite.
            TimerManager.DestroyTimer("SetDesignRect");
        }

        /// <summary>
        /// 获取国籍属性
        /// </summary>
        /// <param name="cobj"></param>
        /// <returns></returns>
        string GetNation(CGameObject cobj)
        {
            if (this.mObj == null)
            {
                return string.Empty;
            }

            // 不需要国家名字
            if (this.mObj is CNpcObject)
            {
                CNpcObject cNpcObj = this.mObj as CNpcObject;
                if (cNpcObj != null && cNpcObj.mNpcInfo != null)
                {
                    if (cNpcObj.mNpcInfo.strScript.Equals("ConvoyNpc")
                        || cNpcObj.mNpcInfo.strScript.Equals("GuideNationBattleAIReviveNpc"))
                    {
                        return string.Empty;
                    }
                }
            }

            string res = NationData.GetNationName((NationData.Nation)this.mObj.Nation);

            if (string.IsNullOrEmpty(res))
            {
                return string.Empty;
            }

            return Brackets(res);
        }

        /// <summary>
        /// 画质变化时刷新头顶显示
        /// </summary>
        private void EffectLevel( params object[] args)
        {
            ShowHeadInfo();
        }


        /// <summary>
        /// Shows the PVE skill-type icon left of a non-NPC name. Default x is -((44 + width) / 2)
        /// in integer maths: a 100-wide name gives -72, and a 101-wide name also gives -72. When
        /// the lover badge is visible with a sprite, the icon goes 34 units left of that badge
        /// instead.
        /// </summary>
        public void ShowSkillTypeIcon(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (sceneObj == null)
            {
                this.m_SKillTypeSprite.gameObject.SetActive(false);
                return;
            }
            if (mObj is CNpcObject)
            {
                this.m_SKillTypeSprite.gameObject.SetActive(false);
                return;
            }
            int skillType = -1;
            sceneObj.QueryPropInt("PVESkillType", ref skillType);
            if (skillType <= 0)
            {
                this.m_SKillTypeSprite.gameObject.SetActive(false);
            }
            string spriteName = CrossTeamBossData.GetSKillTypeIconBySkillid(skillType);

            if (string.IsNullOrEmpty(spriteName))
            {
                this.m_SKillTypeSprite.gameObject.SetActive(false);
                return;
            }
            // The "guan" sprite name returned by the lookup is swapped for "guan1" before use.
            if (spriteName.Equals("guan"))
            {
                spriteName = "guan1";
            }
            this.m_SKillTypeSprite.spriteName = spriteName;
            this.m_SKillTypeSprite.gameObject.SetActive(true);
            var nameLength = this.mNameTxt.width;

            Vector3 pos = Vector3.zero;
            pos.x = -((44 + nameLength) / 2);
            if (this.mLoverIcon.gameObject.activeInHierarchy && !string.IsNullOrEmpty(this.mLoverIcon.spriteName))
            {
                pos.x = this.mLoverIcon.transform.localPosition.x - 34;
            }
            this.m_SKillTypeSprite.transform.localPosition = pos;

        }

        /// <summary>
        /// mTitleType chooses the title slot: 0 hides both the rank and the designation, 1 shows
        /// the rank through SetOfficeInfo, and 2 shows the designation through SetDesignation. Any
        /// other value leaves both as they were.
        /// </summary>
        public void SetRankAndTitle(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mObj == null)
            {
                return;
            }

            int showTitleType = this.mObj.mTitleType;
            if (showTitleType == 0)
            {
                this.mbShowDesignIcon = false;
                this.mbShowRankIcon = false;
                SetGoActive(mDesignIcon, this.mbShowDesignIcon);
                SetGoActive(this.mIcon, this.mbShowRankIcon);
                SetHeadPosition();
            }
            else if (showTitleType == 1)
            {
                this.mbShowDesignIcon = false;
                SetGoActive(mDesignIcon, this.mbShowDesignIcon);
                SetOfficeInfo(null);
            }
            else if (showTitleType == 2)
            {
                this.mbShowRankIcon = false;
                SetGoActive(this.mIcon, this.mbShowRankIcon);
                SetDesignation(null);
            }
        }


        /// <summary>
        /// Identification 0 hides the sex icon and 1 or 2 shows it; any other value keeps the
        /// previous flag. setNameLeftPos then picks the "sex_" sprite and moves the badges.
        /// </summary>
        public void SetSexIcon(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            int iSex = 0;

            if (this.mObj == null || this.mObj.mDataObject == null)
            {
                return;
            }

            this.mObj.mDataObject.QueryPropInt("Identification",ref iSex);
			if (iSex == 0)
			{
				mbShowSexIcon = false;
			}
			else if (iSex == 1 || iSex == 2) {
				mbShowSexIcon = true;
			}
            this.setNameLeftPos();
        }

        /// <summary>
        /// 设置称号
        /// </summary>
        /// <param name="sceneObj"></param>
        public void SetDesignation(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (CrossServerFightManager.IsCheckCrossFightScene() || GuildCrossData.BInCrossGuildScene())
            {
                this.mbShowDesignIcon = false;
            }
            else if (this.GetHeadTypeEnabled(PlayerHeadControl.HeadType.Designation, SystemSetting.ImageQuality))
            {
                int curValue = 0;

                if (this.mObj == null || this.mObj.mDataObject == null)
                {
                    return;
                }
                this.mObj.mDataObject.QueryPropInt("CurTitle",ref curValue);

                if (mObj != null && AssemblerControl.IsAssmbler((int)mObj.miType, mObj.mDataObject)
                    && curValue != 0 && mObj.mTitleType == 2)
                {
                    this.mbShowDesignIcon = true;
                    SetDesignIcon(mDesignIcon, mObj);
                }
                else
                {
                    this.mbShowDesignIcon = false;
                }
            }
            else
            {
                this.mbShowDesignIcon = false;
            }
            SetGoActive(mDesignIcon, this.mbShowDesignIcon);
            SetHeadPosition();
        }

        /// <summary>
        /// Shows the army rank icon under the same scene and quality rules as the designation, but
        /// only for title type 1; the sprite comes from mArmyRank through SetRankIcon.
        /// </summary>
        private void SetOfficeInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (CrossServerFightManager.IsCheckCrossFightScene() || GuildCrossData.BInCrossGuildScene())
            {
                this.mbShowRankIcon = false;
            }
            else if (this.GetHeadTypeEnabled(PlayerHeadControl.HeadType.Rank, SystemSetting.ImageQuality))
            {
                if (mObj != null && AssemblerControl.IsAssmbler((int)mObj.miType, mObj.mDataObject) && mObj.mTitleType == 1)
                {
                    this.mbShowRankIcon = true;
                    SetRankIcon(this.mIcon, this.mObj.mArmyRank);
                }
                else
                {
                    this.mbShowRankIcon = false;
                }
            }
            else
            {
                this.mbShowRankIcon = false;
            }
            SetGoActive(this.mIcon, this.mbShowRankIcon);
            SetHeadPosition();
        }

        /// <summary>
        /// The glory badge shows only for non-NPC objects inside the cross-guild scene, with
        /// mGloryLevel written through UINumLabel in the "RY" style; everything else hides it.
        /// </summary>
        private void SetGloryInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (mObj == null || null == this.mGloryObject || null == this.mGloryLevel)
            {
                this.mbShowGloryLevel = false;
            }
            else if (mObj is CNpcObject)
            {
                this.mbShowGloryLevel = false;
            }
            else if(GuildCrossData.BInCrossGuildScene())
            {
                this.mbShowGloryLevel = true;
                mGloryLevel.WriteConstomNumText(mObj.mGloryLevel.ToString(), "RY", string.Empty);
            }
            else
            {
                this.mbShowGloryLevel = false;
            }
            SetGoActive(this.mGloryObject, this.mbShowGloryLevel);
            SetHeadPosition();
        }

        /// <summary>
        /// 设置帮派名字的颜色
        /// </summary>
        /// <param name="sceneObj"></param>
        private void SetGuildNameColor(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mlabGuildName != null)
            {
                if (GuildCrossData.BInCrossGuildScene())
                {
                    if (MapData.RelaSameCampByRole(mObj.mCamp))
                    {                        
                        this.mlabGuildName.text = LabelTool.BlueString(this.mObj.mstrGuildName);
                    }
                    else
                    {
                        this.mlabGuildName.text = LabelTool.RedString(this.mObj.mstrGuildName);
                    }
                }
                else
                {
                    // Positions from MEMBER up to, but not including, COUNT have a "GuildLevelN"
                    // text key and use the two-argument format; any other position shows the guild
                    // name alone.
                    if (this.mObj.miGuildPosition >= (int)GuildDataDefine.GuildPosition.MEMBER && this.mObj.miGuildPosition < (int)GuildDataDefine.GuildPosition.COUNT)
                    {
                        string strKey = "GuildLevel" + this.mObj.miGuildPosition;
                        string strPosi = TextManager.GetString(strKey);
                        string sGuildFormat = TextManager.GetString("UI220001");
                        this.mlabGuildName.text = string.Format(sGuildFormat, this.mObj.mstrGuildName, strPosi);
                    }
                    else
                    {
                        string sGuildFormat = TextManager.GetString("UI220005");
                        this.mlabGuildName.text = string.Format(sGuildFormat, this.mObj.mstrGuildName);
                    }
                }

                int NameColor = 0;
                mObj.mDataObject.QueryPropInt("GuildResBattleGuildNameColor", ref NameColor);
                if (NameColor == 0 || NameColor == 1)
                {
                    this.mlabGuildName.text = LabelTool.Quality(this.mlabGuildName.text, 0);
                }
                else
                {
                    this.mlabGuildName.text = LabelTool.Quality(this.mlabGuildName.text, NameColor - 1);
                }
            }
        }

        /// <summary>
        /// Redraws the guild line and, in the cross-guild scene, the guild rank sprite. Cross-fight
        /// scenes return at once and leave the line untouched. A statue NPC first copies its
        /// StatueGuild into mstrGuildName, so the emptiness check below sees the statue's guild.
        /// Statues are the only NPCs that show a guild line.
        /// </summary>
        private void SetGuildInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (CrossServerFightManager.IsCheckCrossFightScene())
            {
                return;
            }

            //是否有帮派信息
            if ((this.mObj != null) && this.mObj.mstrScript.Equals("StatueNpc"))
            {
                string strGuood = string.Empty;
                this.mObj.mDataObject.QueryPropStringW("StatueGuild", ref strGuood);
                this.mObj.mstrGuildName = strGuood;
            }
            // Hidden when there is no label or guild name, or when the quality is MIN.
            if (this.mObj == null || (null == this.mlabGuildName || string.IsNullOrEmpty(this.mObj.mstrGuildName) || !this.GetHeadTypeEnabled(PlayerHeadControl.HeadType.Guild, SystemSetting.ImageQuality)))
            {
                this.mbShowGuildName = false;
            }
            else if (this.mObj is CNpcObject)
            {
                this.mbShowGuildName = false;

                if (mObj != null && mObj.mstrScript.Equals("StatueNpc"))
                {
                    this.mbShowGuildName = true;
                }
            }
            else
            {
                this.mbShowGuildName = true;
                if (null != this.mlabGuildName)
                {
                    if (GuildCrossData.BInCrossGuildScene())
                    {
                        if (this.msprGuildRank != null)
                        {
                            if (mObj.mGuildRank > 0)
                            {
                                // The rank sprite name is set only while the sprite is being
                                // switched on; an already visible sprite keeps its current name.
                                if (!msprGuildRank.gameObject.activeSelf)
                                {
                                    msprGuildRank.gameObject.SetActive(true);

                                    msprGuildRank.spriteName = "GVG_GuildRank" + mObj.mGuildRank;
                                    msprGuildRank.MakePixelPerfect();
                                }
                            }
                            else
                            {
                                if (msprGuildRank.gameObject.activeSelf)
                                {
                                    msprGuildRank.gameObject.SetActive(false);
                                }
                            }
                        }

                        if (MapData.RelaSameCampByRole(mObj.mCamp))
                        {
                            this.mlabGuildName.text = LabelTool.BlueString(mObj.mstrGuildName);
                        }
                        else
                        {
                            this.mlabGuildName.text = LabelTool.RedString(mObj.mstrGuildName);
                        }

                        // The rank sprite sits left of the centred guild label: x = -labelWidth/2
                        // - spriteWidth/2 + 8. For a 120-wide label and a 40-wide sprite that is
                        // -60 - 20 + 8 = -72.
                        Vector3 pos = Vector3.zero;
                        pos.x = -mlabGuildName.width * 0.5f - msprGuildRank.width * 0.5f + 8f;
                        msprGuildRank.transform.localPosition = pos;
                    }
                    else
                    {

                        if (this.mObj.miGuildPosition >= (int)GuildDataDefine.GuildPosition.MEMBER && this.mObj.miGuildPosition < (int)GuildDataDefine.GuildPosition.COUNT)
                        {
                            string strKey = "GuildLevel" + this.mObj.miGuildPosition;
                            string strPosi = TextManager.GetString(strKey);
                            string sGuildFormat = TextManager.GetString("UI220001");
                            this.mlabGuildName.text = string.Format(sGuildFormat, this.mObj.mstrGuildName, strPosi);
                        }
                        else
                        {
                            string sGuildFormat = TextManager.GetString("UI220005");
                            this.mlabGuildName.text = string.Format(sGuildFormat, this.mObj.mstrGuildName);
                        }

                        // Outside the cross-guild scene the rank sprite is always hidden.
                        if (this.msprGuildRank != null && msprGuildRank.gameObject.activeSelf)
                        {
                            msprGuildRank.gameObject.SetActive(false);
                        }

                        int NameColor = 0;
                        mObj.mDataObject.QueryPropInt("GuildResBattleGuildNameColor", ref NameColor);
                        if (NameColor == 0 || NameColor == 1)
                        {
                            this.mlabGuildName.text = LabelTool.Quality(this.mlabGuildName.text, 0);
                        }
                        else
                        {
                            this.mlabGuildName.text = LabelTool.Quality(this.mlabGuildName.text, NameColor - 1);
                        }
                    }

                }
            }
            SetGoActive(this.mlabGuildName, this.mbShowGuildName);
            SetHeadPosition();
        }
        /// <summary>
        /// 显示vip信息
        /// </summary>
        /// <param name="sceneObj"></param>
        private void SetVipLevelInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            int viplevel=0;
            mObj.mDataObject.QueryPropInt("VipLevel",ref viplevel);
            
            if (viplevel > 0)
            {
                SceneMode sceneMode = NationData.GetSceneMode();
                if (sceneMode.Equals(SceneMode.OneOnOne))
                {
                    mVipObject.SetActive(false);
                    return;
                }
                mVipObject.SetActive(true);
		UINumLabel viplaber=IView.GetChild<UINumLabel>("Viplevel",mVipObject);
                viplaber.WriteConstomNumText(viplevel.ToString(), "hvip", string.Empty);
                UISprite backSprite=IView.GetChild<UISprite>("Back", mVipObject);
                if (viplevel <= 4)
                {	
			backSprite.spriteName="vipback_0";
                }
                else if(viplevel <= 9)
                {
			backSprite.spriteName="vipback_1";
                }
                else if(viplevel <= 12)
                {
			backSprite.spriteName="vipback_2";
                }
                else if (viplevel >= 13)
                {
			backSprite.spriteName="vipback_3";
                }
                SetHeadNameXOffset();
            }
            else
            {
                mVipObject.SetActive(false);
            }
        }

        /// <summary>
        /// Puts the VIP badge 15 units in from the name's right edge, using integer maths: a
        /// 100-wide name gives x = 50 - 15 = 35. It does nothing while the badge is inactive.
        /// </summary>
        private void SetHeadNameXOffset()
        {
            if (mVipObject.activeInHierarchy)
            {
                int length = mNameTxt.width;
                Vector3 vipPos = Vector3.zero;
                vipPos.x =  length / 2 - 15;
                mVipObject.transform.localPosition = vipPos;
            }
        }
        /// <summary>
        /// 设置官职信息
        /// </summary>
        /// <param name="sceneObj"></param>
        private void SetNationPostInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (CrossServerFightManager.IsCheckCrossFightScene() || GuildCrossData.BInCrossGuildScene())
            {
                this.mbShowNationPost = false;
            }
            else if (((this.mObj == null) || (this.mObj.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_buyi)) || ((this.mObj.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_max) || !(this.GetHeadTypeEnabled(PlayerHeadControl.HeadType.NationPos, SystemSetting.ImageQuality))))
            {
                this.mbShowNationPost = false;
            }
            else
            {
                this.mbShowNationPost = true;
                if (null != this.msprNationPost)
                {
                    SetNationPostIcon(this.msprNationPost, this.mObj.mOfficial);
                    Set_DiaoXiang_Icon(ref mObj);

                }
            }
            SetGoActive(this.msprNationPost, this.mbShowNationPost);
            SetHeadPosition();
        }

        /// <summary>
        /// PK
        /// </summary>
        /// <param name="sceneObj"></param>
        private void SetPKInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            this.DeleteHP();
            this.SetInfo(sceneObj);

            if (this.mObj is CRoleObject)
            {
                PlayerHeadControl phC = Instance.Get<PlayerHeadControl>();
                if (phC != null)
                {
                    phC.RefreshHPInfo();
                }
            }
        }

        /// <summary>
        /// Callback for the sign effect created in SetInfo; it passes the new object to the panel's
        /// saveSignEffect.
        /// </summary>
        private void saveEffect(GameObject obj)
        {
            if (GUIManager.HasView<PlayerHeadPanel>())
            {
                PlayerHeadPanel panel = GUIManager.GetViewRuning<PlayerHeadPanel>("PlayerHeadPanel");
                if (panel != null)
                {
                    panel.saveSignEffect(obj);
                }
            }
        }

        /// <summary>
        /// Fills resuleName with the display name. Non-god objects use their Name property. A god
        /// object shows its master's name with the god's NPC name coloured by god quality + 1,
        /// through "uiRelife_petHead". If the master cannot be found, the caller's value stays as
        /// it was.
        /// </summary>
        private void GetObjNameByProp(ref string resuleName)
        {
            if (mObj == null)
            {
                return;
            }
            if (!CNpcObject.bObjIsGod(mObj))
            {
                mObj.mDataObject.QueryPropStringW("Name", ref resuleName);
            }
            else
            {
                SysUtils.ObjectID retGuid = SysUtils.ObjectID.zero;
                mObj.mDataObject.QueryPropObject("Master",ref  retGuid);

                CGameObject retGo = ObjectManager.FindObject(retGuid);

                CNpcObject npc = mObj as CNpcObject;
                if (retGo != null && npc != null)
                {
                    string strPlayerName = retGo.Name;
                    string npcId = npc.mNpcInfo.strID;
                    string npcName = TextManager.GetNameString(npcId);
                    int godQuality = LegendGodConfigManager.GetGodQualityByNpcId(npcId);
                    npcName = LabelTool.Quality(npcName, godQuality + 1);
                    resuleName = TextManager.GetString("uiRelife_petHead", strPlayerName, npcName);
                }
            }
        }


        /// <summary>
        /// Rebuilds the name line. OfficeStr gathers the text and containerText holds the
        /// colour/format key, which starts at "PlayerHeadText_2" and is changed by the relation
        /// checks. Named objects branch on pet, god and other, where the other branch adds a nation
        /// or server suffix and picks a colour. Unnamed objects use their Config name with door,
        /// convoy and nation rules. Cross-guild rules may then override the key, and the final line
        /// formats OfficeStr into it.
        /// </summary>
        public void SetInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mObj == null || this.mObj.mDataObject == null || sceneObj == null || ObjectManager.mRole == null)
            {
                return;
            }

            if (mTextureCrossServerFightTeamBorder != null)
            {
                this.mTextureCrossServerFightTeamBorder.gameObject.SetActive(false);
            }

            if (mTextureCrossServerFightTeamBorder != null)
            {
                this.mTextureCrossServerFightTeamBorder.gameObject.SetActive(false);
            }

            string OfficeStr = string.Empty;
            string containerText = "PlayerHeadText_2";
            // GetObjNameByProp leaves OfficeStr empty when there is no name, which sends the
            // object to the Config-name branch below.
            GetObjNameByProp(ref OfficeStr);

            CNpcObject cNpcObj = CNpcObject.CObjAsCNpc(mObj);

            bool bIsLover = false;
            if (string.IsNullOrEmpty(OfficeStr) == false)
            {
                // Pet names arrive as comma-separated parts. With two or more parts they are
                // rebuilt: unevolved pets (RebirthType 0) use "UI210085" with the first two parts,
                // and evolved pets get a quality prefix and a colour. Font size 16 set here stays
                // after the final reformat.
                if (cNpcObj != null && CNpcObject.bObjIsPet(cNpcObj))
                {
                    
                    //当宠物没有进化的时候显示"法力2级"
                    int Rebirthtype = 0;
                    mObj.mDataObject.QueryPropInt("RebirthType", ref Rebirthtype);
                    string[] arr= UtilTools.Split(OfficeStr, ',');
                    if (arr.Length > 1)
                    {
                        if (Rebirthtype == 0)
                        {
                            OfficeStr =TextManager.GetString("UI210085",arr[0],arr[1]);
                        }
                        else
                        {
                            int quality=0;
                            cNpcObj.mDataObject.QueryPropInt("Quality",ref  quality);
                            string res=TextManager.GetUIString("uiReLife_quailty_"+quality);
                            int colortype=PetConfigManager.GetPetColorByQuailty(quality.ToString());
                            string name=TextManager.GetNameString(arr[1]);
                            string petName=res+name;
                            string colorname=LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)colortype,petName);
							OfficeStr = TextManager.GetString("uiRelife_petHead", arr[0], colorname);
                        }
                    }
					string type = string.Empty;
					// If the first part holds exactly three underscore-separated fields, the third
					// field becomes the first argument of "UI210085". For example "a_b_c,x" gives
					// type "c" with "x", replacing the earlier result.
					if(arr.Length > 0 && arr[0].Contains("_"))
					{
						string [] arrtype = arr[0].Split('_');
						if(arrtype.Length == 3)
						{
							type = arrtype[2];
						    OfficeStr = TextManager.GetString("UI210085",type,arr[1]);
						}
					}
                    this.mNameTxt.fontSize = 16;
					this.mNameTxt.text = OfficeStr;
                }
				else if (cNpcObj != null && CNpcObject.bObjIsGod(cNpcObj))
				{
					this.mNameTxt.fontSize = 16;
					this.mNameTxt.text = OfficeStr;
				}
                else
                {
					// In nation-war fight scenes the nation suffix is added unless this is a cross
					// war. Statues add their server name in parentheses. UnitStatueNpc shows its
					// guild as a team label with the badge and border textures. Everything else
					// adds the nation.
					if (NationData.BInNationWarFightScene())
					{
						if (!ActiveFunctionPrompt.bIsCrossWar)
						{
							OfficeStr += this.GetNation(mObj);
						}
					}
					else if (cNpcObj != null && cNpcObj.mstrScript.Equals("StatueNpc"))
					{                        
                        int serverid = 0;
                        cNpcObj.mDataObject.QueryPropInt("StatueServerID", ref serverid);
                        OfficeStr += "(" + ServerStateManager.GetHeadServerNameByID(serverid.ToString()) + ")";
					}
					else if (cNpcObj != null && cNpcObj.mstrScript.Equals("UnitStatueNpc"))
					{
                        string strGuood = string.Empty;
                        cNpcObj.mDataObject.QueryPropStringW("StatueGuild", ref strGuood);
                        this.mlblCrossServerFightTeamName.text = TextManager.GetString("PlayerHeadText_6", strGuood);
                        this.mlblCrossServerFightTeamName.gameObject.SetActive(true);
                        // The border sits left of the centred team label: x = -labelWidth/2 -
                        // borderWidth/2 + 8. UnitFlag must hold exactly two comma-separated parts,
                        // badge then border, for the textures to load.
                        float x = this.mlblCrossServerFightTeamName.width * -0.5f;
                        x += mTextureCrossServerFightTeamBorder.width * -0.5f + 8f;
                        var localPos = Vector3.zero;
                        localPos.x = x;
                        localPos.y = this.mlblCrossServerFightTeamName.transform.localPosition.y;
                        localPos.z = 0;
                        this.mTextureCrossServerFightTeamBorder.transform.localPosition = localPos;
                        cNpcObj.mDataObject.QueryPropString("UnitFlag", ref strGuood);
                        string[] args = strGuood.Split(',');
                        if (args != null && args.Length == 2)
                        {
                            UtilTools.SetMainTexture(mTextureCrossServerFightTeamBadge, ResourceDefine.IconCrossServerFightTeamPath + args[0]);

                            UtilTools.SetMainTexture(mTextureCrossServerFightTeamBorder, ResourceDefine.IconCrossServerFightTeamPath + args[1]);
                        }
                        this.mTextureCrossServerFightTeamBorder.gameObject.SetActive(true);
					}
					else
					{
						OfficeStr += this.GetNation(mObj);
					}
	                

                    // For a same-nation object in PK mode the key becomes "PlayerHeadText_6",
                    // except in CrossResourceWar with AmuckLevel above 1, where it becomes "_1".
                    // For a nation enemy it becomes "_1". In CrossResourceWar that only applies
                    // when AmuckLevel is above 1; level 1 gives "_6", and 0 or below keeps "_2".
                    if (mObj.Nation == ObjectManager.mRole.Nation && mObj.miPK == PKMode.PK)
                    {
                        if (GameSceneManager.mode == SceneMode.CrossResourceWar)
                        {
                            int value = 0;
                            mObj.mDataObject.QueryPropInt("AmuckLevel", ref value);
                            if (value > 1)
                            {
                                containerText = "PlayerHeadText_1";
                            }
                            else
                            {
                                containerText = "PlayerHeadText_6";
                            }
                        }
                        else
                        {
                            containerText = "PlayerHeadText_6";
                        }
                    }
                    else if (SkillDetermination.CheckIsEnemy(this.mObj) == NationData.NationRela.NATION_BATTLE_ENEMY)
                    {
                        if (GameSceneManager.mode == SceneMode.CrossResourceWar)
                        {
                            int value = 0;
                            mObj.mDataObject.QueryPropInt("AmuckLevel", ref value);
                            if (value > 1)
                            {
                                containerText = "PlayerHeadText_1";
                            }
                            else if (value == 1)
                            {
                                containerText = "PlayerHeadText_6";
                            }
                        }
                        else
                        {
                            containerText = "PlayerHeadText_1";
                        }

                        // Enemy players at or below the protection level get "PlayerHeadText_7",
                        // whatever was picked above.
                        if (mObj.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER && mObj.mLevel <= SkillDetermination.PlayersProtectionRating)
                        {
                            containerText = "PlayerHeadText_7";
                        }
                    }
                }
            }
            else
            {
                // An unnamed object shows its Config entry resolved through
                // TextManager.GetNameString, which the branches below may format further.
                this.mObj.mDataObject.QueryPropString("Config",ref OfficeStr);
                OfficeStr = TextManager.GetNameString(OfficeStr);

                bool isSpecialText = false;
                if (cNpcObj != null)
                {
                    if ("DoorNpc".Equals(cNpcObj.mNpcInfo.strScript))
                    {
                        // For a door NPC, type 256 names the other of nations 1 and 2: scene
                        // nation 1 gives 2, any other gives 1. Type 255 names the scene nation,
                        // and other types pass 0. The name goes into the format only outside mid
                        // scenes.
                        int nationFormat = 0;
                        if (cNpcObj.mNpcInfo.iNpcType == 256)
                        {
                            if (GameSceneManager.miNation == 1)
                            {
                                nationFormat = 2;
                            }
                            else
                            {
                                nationFormat = 1;
                            }

                        }
                        else if (cNpcObj.mNpcInfo.iNpcType == 255)
                        {
                            nationFormat = GameSceneManager.miNation;
                        }

                        string nationName = NationData.GetNationName(nationFormat);
                        if (!MapConfigManager.IsMidScene(GameSceneManager.sceneID))
                        {
                            OfficeStr = string.Format(OfficeStr, nationName);
                        }
                    }
                    else if ("ConvoyNpc".Equals(cNpcObj.mNpcInfo.strScript))
                    {
                        // Convoy text uses its own format and is kept out of the enemy recolour
                        // below. Keys: "UI10094" for an enemy, "UI10095" when the local role is
                        // the escort, and "UI10093" otherwise. The escort case also hangs the
                        // panel's sign effect, or a newly made one, under the name.
                        isSpecialText = true;
                        string ConvoyPlayer = string.Empty;
                        sceneObj.QueryPropStringW("ConvoyPlayer", ref ConvoyPlayer);
                        string refStrKey = "UI10093";
                        if (SkillDetermination.CheckIsEnemy(mObj) == NationData.NationRela.NATION_BATTLE_ENEMY)
                        {
                            refStrKey = "UI10094";
                        }
                        else
                        {
                            CRoleObject Role = ObjectManager.mRole;
                            if (Role == null)
                            {
                                return;
                            }

                            if (ConvoyPlayer.Equals(Role.Name))
                            {
                                bIsLover = true;
                                refStrKey = "UI10095";

                                if (GUIManager.HasView<PlayerHeadPanel>())
                                {
                                    PlayerHeadPanel panel = GUIManager.GetViewRuning<PlayerHeadPanel>("PlayerHeadPanel");
                                    if (panel != null)
                                    {
                                        GameObject mSignEffect = panel.mSignEffect;
                                        if (mSignEffect != null)
                                        {
                                            mSignEffect.SetActive(true);
                                            mSignEffect.transform.parent = mNameTxt.transform;
                                            mSignEffect.transform.localScale = Vector3.one * 100;
                                            mSignEffect.transform.localPosition = new Vector3(0, -20, 0);
                                        }
                                        else
                                        {
                                            UtilTools.InstantiateUIEffectLayer(mNameTxt.transform, "E6000601_05", Vector3.one * 100, new Vector3(0f, -20f, 0f), saveEffect, LayerMask.NameToLayer("UI"), 1);
                                        }
                                    }
                                }
                            }
                        }
                        OfficeStr = string.Format(TextManager.GetUIString(refStrKey), ConvoyPlayer, OfficeStr);
                    }
                    else if (5 == cNpcObj.mNpcInfo.iNpcType)
                    {
                        OfficeStr += this.GetNation(cNpcObj);
                    }
                }

                // Non-special enemy NPCs take "PlayerHeadText_1". In outside scenes, NPCs other
                // than BattleNpc and PetNpc take "PlayerHeadText_8".
                if (!isSpecialText && SkillDetermination.CheckIsEnemy(this.mObj) == NationData.NationRela.NATION_BATTLE_ENEMY)
                {
                    containerText = "PlayerHeadText_1";
                    if (GameSceneManager.bSceneInOutside)
                    {
                        if (cNpcObj != null &&
                            (!"BattleNpc".Equals(cNpcObj.mNpcInfo.strScript)) &&
                            (!"PetNpc".Equals(cNpcObj.mNpcInfo.strScript)))
                        {
                            containerText = "PlayerHeadText_8";
                        }
                    }
                }
            }

            // Cross-guild overrides run last: GVGBatmanNpc names shrink to 0.8 scale, and while
            // watching a league war, allied camps get "PlayerHeadText_3" and all others "_1".
            if (GuildCrossData.BInCrossGuildScene())
            {
                CNpcObject cNpcObjGVGBatman = null;
                if (mObj is CNpcObject)
                {
                    cNpcObjGVGBatman = mObj as CNpcObject;
                }

                if (cNpcObjGVGBatman != null && cNpcObjGVGBatman.mNpcInfo != null && cNpcObjGVGBatman.mNpcInfo.strScript.Equals("GVGBatmanNpc"))
                {
                    mNameTxt.transform.localScale = Vector3.one * 0.8f;
                }

                if (GuildCrossManager.IsLeagueWarWatch)
                {
                    //是不是同阵营 
                    if (MapData.RelaSameCampByRole(mObj.mCamp))
                    {
                        containerText = "PlayerHeadText_3";
                    }
                    else
                    {
                        containerText = "PlayerHeadText_1";
                    }
                }
            }

            this.mNameTxt.text = TextManager.GetString(containerText, OfficeStr);
            // A sign effect left under this label is hidden unless the escort branch set bIsLover
            // on this pass.
            if (!bIsLover)
            {
                Transform signEffect = mNameTxt.transform.FindChild("signEffect");
                if (signEffect != null && signEffect.gameObject.activeSelf)
                {
                    signEffect.gameObject.SetActive(false);
                }
            }

            // In CVCWar every SetInfo call also turns on the camp flag badge.
            if (GameSceneManager.mode == SceneMode.CVCWar)
            {
                SetFlagShow(sceneObj);
            }
        }

        //外部显示头顶控件
        public void ShowHeadInfo()
        {
            SetOfficeInfo(null);
            SetDesignation(null);
            SetGuildInfo(null);
            SetNationPostInfo(null);
            SetSexIcon(null);
            SetLoverShow(null);
            SetKillerEffect(null);
        }

        /// <summary>
        /// Toggles only on a real change and skips a missing component, so repeated calls cost
        /// nothing.
        /// </summary>
        private void SetGoActive(Component mono, bool flag)
        {
            if ((mono != null) && mono.gameObject != null && mono.gameObject.activeSelf != flag)
            {
                mono.gameObject.SetActive(flag);
            }
        }

        /// <summary>
        /// Stacks the visible lines upward from the top of the name label, in this order: glory,
        /// guild, designation, rank, nation post, each with a 5-unit gap. Example: a 24-high name
        /// starts at 12; a 20-high guild line is centred at 12 + 10 + 5 = 27 and raises the top to
        /// 37; a 40-high rank icon is then centred at 37 + 20 + 5 = 62.
        /// </summary>
        public void SetHeadPosition()
        {
            float height = this.mNameTxt.height * 0.5f;

            //争霸荣耀称号
            if (this.mbShowGloryLevel && this.mGloryObject != null)
            {
                height += this.mGloryObject.height * 0.5f + 5f;
                Vector3 pos = Vector3.zero;
                pos.x = 0;
                pos.y = height;
                pos.z = 0;
                this.mGloryObject.transform.localPosition = pos;

                height += this.mGloryObject.height * 0.5f;
            }

            //帮派
            if (this.mbShowGuildName && this.mlabGuildName != null)
            {
                height += this.mlabGuildName.height * 0.5f + 5f;

                Vector3 pos = Vector3.zero;
                pos.x = 0;
                pos.y = height;
                pos.z = 0;
                this.mlabGuildName.transform.localPosition = pos;

                height += this.mlabGuildName.height * 0.5f;
            }

            //头衔
            if (this.mbShowDesignIcon && this.mDesignIcon != null)
            {
                // The designation reserves 0.4 of its height below its centre and 0.3 above, so it
                // overlaps its neighbours more than the other lines do.
                height += this.mDesignIcon.height * 0.4f + 5f;
                Vector3 pos = Vector3.zero;
                pos.x = 0;
                pos.y = height;
                pos.z = 0;
                this.mDesignIcon.transform.localPosition = pos;

                height += this.mDesignIcon.height * 0.3f;
            }
            
            //军衔
            if (this.mbShowRankIcon && this.mIcon != null)
            {
                height += this.mIcon.height * 0.5f + 5f;
                Vector3 pos = Vector3.zero;
                pos.x = 0;
                pos.y = height;
                pos.z = 0;
                this.mIcon.transform.localPosition = pos;

                height += this.mIcon.height * 0.5f;
            }

            //国籍
            if (this.mbShowNationPost && this.msprNationPost != null)
            {
                height += this.msprNationPost.height * 0.5f + 5f;
                Vector3 pos = Vector3.zero;
                pos.x = 0;
                pos.y = height;
                pos.z = 0;
                this.msprNationPost.transform.localPosition = pos;

                height += this.msprNationPost.height * 0.5f;

                // A cross-server-fight statue's post icon is raised a further 25 units without
                // moving the running height.
                if (CNpcObject.bCrossServerFightStatueNpc(mObj))
                {
                    Vector3 localPos = msprNationPost.transform.localPosition;
                    localPos.y = msprNationPost.transform.localPosition.y + 25f;
                    msprNationPost.transform.localPosition = localPos;
                }
            }
        }


        /// <summary>
        /// 设置血量信息
        /// </summary>
        /// <param name="sceneObj"></param>
        private void SetHPInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            long hp = 0;
            long maxhp = 0;

            if (sceneObj != null)
            {
                sceneObj.QueryPropInt64("HP", ref hp);
                sceneObj.QueryPropInt64("MaxHP", ref maxhp);
            }
            if (null != this.mSlider)
            {
                if (hp == 0)
                {
                    this.mSlider.value = hp / (float)maxhp;
                    this.mSlider.gameObject.SetActive(false);
                }
                else
                {
                    this.mSlider.gameObject.SetActive(true);
                    this.mSlider.value = hp / (float)maxhp;
                }
            }
        }

		/// <summary>
		/// The shield bar is hidden at 0 or below. Otherwise the fill sprite's width is ShieldHP /
		/// MaxShieldHP, clamped to 0..1, times 90, with the fraction cut off: 300 of 1200 gives
		/// 0.25 × 90 = 22.
		/// </summary>
		private void SetGuardHPInfo(ZenvaLor.Interface.IGameSceneObj sceneObj)
		{
			long curShieldHP = 0;
			long maxShieldHP = 0;

			if (sceneObj != null)
			{
				sceneObj.QueryPropInt64("ShieldHP", ref curShieldHP);
				sceneObj.QueryPropInt64("MaxShieldHP", ref maxShieldHP);
			}

			if (null != mGuardSlider)
			{
                if (curShieldHP <= 0)
				{
					mGuardSlider.SetActive(false);
				}
				else
				{
					mGuardSlider.SetActive(true);

					float curPencent = Mathf.Clamp01(curShieldHP / (float)maxShieldHP);
					UISprite spr = mGuardSlider.GetComponentInChildren<UISprite>();
					if (spr != null)
					{
						spr.width = (int)(curPencent * 90);
					}
				}
			}
		}

        private string Brackets(string res)
        {
            return "(" + res + ")";
        }


        /// <summary>
        /// 军衔
        /// </summary>
        /// <param name="tex"></param>
        /// <param name="ArmyRank"></param>
        private void SetRankIcon(UISprite tex, int ArmyRank)
        {
            if (null != tex)
            {
                if (ArmyRank < 0)
                {
                    ArmyRank = 0;
                }
                else if (ArmyRank > RankConfigData.RankMaxCount)
                {
                    ArmyRank = RankConfigData.RankMaxCount;
                }

                RankUnit unit = RankConfigData.GetRankUnit(ArmyRank);
                if (unit == null)
                {
                    return;
                }
                RankConfigData.SetRankSprite(tex, unit.lv);
                SetSpriteSize(tex);
            }
        }

        /// <summary>
        /// 自定义称号
        /// </summary>
        /// <param name="tex"></param>
        /// <param name="obj"></param>
        private void SetDesignIcon(UISprite tex, CGameObject obj)
        {
            if (null != tex)
            {
                int curTitle =0;
                obj.mDataObject.QueryPropInt("CurTitle",ref curTitle);
                string strDesignationID = curTitle.ToString();

                DesignationDataInfo info = ItemManager.GetDesignationDataByID(strDesignationID);

                if (info == null)
                {
                    return;
                }
                
                tex.spriteName = info.PicName;

                Transform labelTransform = tex.transform.FindChild("Label");
                if (labelTransform == null)
                {
                    return;
                }

                UILabel labelComp = labelTransform.GetComponent<UILabel>();
                if (labelComp == null)
                {
                    return;
                }

                if (strDesignationID.Equals("302"))
                {
                    string strPlayerName = string.Empty;
                    obj.mDataObject.QueryPropStringW("MasterName", ref strPlayerName);
                    labelComp.text = TextManager.GetString("UITitle007", strPlayerName);

                    tex.type = UISprite.Type.Sliced;

                    TimerManager.AddTimer("SetDesignRect", 0f, SetDesignRect, tex);
                }
                else if (strDesignationID.Equals("501"))//情侣称号
                {
                    string strName = string.Empty;
                    obj.mDataObject.QueryPropStringW("LoverName", ref strName);
                    labelComp.text = TextManager.GetString("UITitle008", strName);

                    tex.type = UISprite.Type.Sliced;

                    TimerManager.AddTimer("SetDesignRect", 0f, SetDesignRect, tex);
                }
                else
                {
                    labelComp.text = string.Empty;
                    tex.type = UISprite.Type.Simple;
                    tex.width = 140;
                    tex.height = 70;
                }
            }
        }
        /// <summary>
        /// 延迟为设置
        /// </summary>
        private void SetDesignRect(params object[] args)
        {

            UISprite tex = args[0] as UISprite;
            if (tex == null)
            {
                return;
            }

            Transform labelTransform = tex.transform.FindChild("Label");
            if (labelTransform == null)
            {
                return;
            }

            UILabel labelComp = labelTransform.GetComponent<UILabel>();
            if (labelComp == null)
            {
                return;
            }

            tex.width = labelComp.width + 60;
            tex.height = 54;
        }

        /// <summary>
        /// 官职图标
        /// </summary>
        /// <param name="tex"></param>
        /// <param name="nationPost"></param>
        private void SetNationPostIcon(UISprite tex, NationData.ENationOfficialType nationPost)
        {
            if (null != tex)
            {
				tex.spriteName = "NationPost" + (int)nationPost;
                this.SetSpriteSize(tex);
            }
        }

        private void SetNationPostIcon2(UISprite tex, string strSpriteName)
        {
            if (null != tex)
            {
                tex.spriteName = strSpriteName;
                this.SetSpriteSize(tex);
            }
        }

        /// <summary>
        /// Puts a fixed icon in the nation-post slot for special NPCs and marks it shown so
        /// SetHeadPosition places it. The king check does not return, so a later match can replace
        /// its icon; each of the other matches returns after the first hit.
        /// </summary>
        private void Set_DiaoXiang_Icon(ref CGameObject cObj)
        {
            if (CNpcObject.bKingNpc(cObj))
            {
                SetNationPostIcon2(this.msprNationPost, "NationPost5_1");
                SetGoActive(msprNationPost, true);
                this.mbShowNationPost = true;
                SetHeadPosition();
            }


            if (CNpcObject.bFlowerNpc(cObj) == CNpcObject.NpcType.FlowerSendNPC)
            {
                SetNationPostIcon2(this.msprNationPost, "yizhiqianjin");
                SetGoActive(msprNationPost, true);
                this.mbShowNationPost = true;
                SetHeadPosition();
                return;
            }

            if (CNpcObject.bFlowerNpc(cObj) == CNpcObject.NpcType.FlowerGetNPC)
            {
                SetNationPostIcon2(this.msprNationPost, "qingguo");
                SetGoActive(msprNationPost, true);
                this.mbShowNationPost = true;
                SetHeadPosition();
                return;
            }

            if (CNpcObject.bGuildStatueNpc(cObj))
            {
                int value=0;
                cObj.mDataObject.QueryPropInt("Rank",ref value);
                SetNationPostIcon2(this.msprNationPost, GuildCrossData.GetStatueTile(value));
                SetGoActive(msprNationPost, true);
                this.mbShowNationPost = true;
                SetHeadPosition();
                return;
            }

            if (CNpcObject.bCrossServerFightStatueNpc(cObj))
            {
                SetNationPostIcon2(this.msprNationPost, CrossServerFightManager.GetStatueTile());
                SetGoActive(msprNationPost, true);
                this.mbShowNationPost = true;
                SetHeadPosition();
                return;
            }
        }

        /// <summary>
        /// Sets the sprite to its pixel size, then divides by 0.9 to enlarge it by about 11%: 45 ×
        /// 45 becomes 50 × 50. An active "icon" child is scaled the same way and its local position
        /// divided by 0.9 too, so it stays in line with the grown parent.
        /// </summary>
        private void SetSpriteSize(UISprite tex)
        {
            if (tex != null)
            {
                tex.MakePixelPerfect();

                float factor = 0.9f;

                tex.width = System.Convert.ToInt32(tex.width / factor);
                tex.height = System.Convert.ToInt32(tex.height / factor);

                Transform icon = tex.transform.FindChild("icon");
                if (icon != null && icon.gameObject.activeSelf)
                {
                    UISprite sprite = icon.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        sprite.MakePixelPerfect();
                        sprite.width = System.Convert.ToInt32(sprite.width / factor);
                        sprite.height = System.Convert.ToInt32(sprite.height / factor);

                        float x = sprite.transform.localPosition.x / factor;
                        float y = sprite.transform.localPosition.y / factor;

                        Vector3 pos = Vector3.zero;
                        pos.x = x;
                        pos.y = y;
                        pos.z = sprite.transform.localPosition.z;
                        sprite.transform.localPosition = pos;
                    }
                }
            }
        }

        /// <summary>
        /// 被通缉效果
        /// </summary>
        /// <param name="sceneObj"></param>
        public void SetKillerEffect(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (mObj == null || mObj.mDataObject == null || ObjectManager.mRole == null)
            {
                return;
            }
            if (mObj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                return;
            }

            int effectId = 0;
            mObj.mDataObject.QueryPropInt("WantedEffect", ref effectId);
            if (effectId <= 0)
            {
                this.DestroyKillerEffect();
                return;
            }

            string effectName = string.Empty;
            string strScale = string.Empty;
            int nOffestY=0;
            KillerEffectCfg.GetKillerEffect(GameSceneManager.sceneID, effectId, ref effectName, ref strScale, ref nOffestY);

            if (!string.IsNullOrEmpty(effectName) && mNameTxt != null)
            {
                mbShowKillIcon = true;
                this.setNameLeftPos();

                if (this.mObj.mKillerEffectId != effectId || this.mObj.mKillerEffect == null || this.mObj.mKillerEffect.gameObject.activeSelf == false)
                {
                    this.mObj.mKillerEffectId = effectId;

                    AddKillerEffect(effectName, UtilTools.FloatParse(strScale), nOffestY);
                }
            }
            else
            {
                this.DestroyKillerEffect();
            }
        }
        /// <summary>
        /// 设置跨服战斗队名称
        /// </summary>
        /// <param name="sceneObj"></param>
        public void SetCrossServerFightTeamName(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mObj == null || this.mObj.mDataObject == null)
            {
                return;
            }
            if (this.mObj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                return;
            }

            this.mShowCrossServerFightTeamName = true;
            this.setNameLeftPos();
        }
        /// <summary>
        /// 设置跨服战斗队旗帜
        /// </summary>
        /// <param name="sceneObj"></param>
        public void SetCrossServerFightTeamBorder(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mObj == null || this.mObj.mDataObject == null)
            {
                return;
            }
            if (this.mObj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                return;
            }

            this.mShowCrossServerFightTeamBorder = true;
            this.setNameLeftPos();
        }
        /// <summary>
        /// 资源争夺矿宝箱
        /// </summary>
        /// <param name="sceneObj"></param>
        public void SetChestShow(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mObj == null || this.mObj.mDataObject == null)
            {
                return;
            }
            if (this.mObj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                return;
            }
            int ores=0;
            string strValue = GameConfigManager.GetConfigDataById("CrossResourceWarCarryOres");
            string[] arr= strValue.Split(',');
            if(arr==null || arr.Length!=4)
            {
                return;
            }
            this.mObj.mDataObject.QueryPropInt("CarryOres",ref ores);
            float cout=ores/UtilTools.FloatParse(arr[3]);
            if (cout >= UtilTools.FloatParse(arr[0]))
            {
                this.mShowChestIcon = true;
            }
            else
            {
                mShowChestIcon = false;
            }
            this.setNameLeftPos();
        }
        /// <summary>
        /// 资源争夺旗子
        /// </summary>
        /// <param name="sceneObj"></param>
        public void SetFlagShow(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mObj == null || this.mObj.mDataObject == null)
            {
                return;
            }
            if (this.mObj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                return;
            }
            this.mShowFlagIcon = true;
            this.setNameLeftPos();
        }

        /// <summary>
        /// Stretches the effect horizontally to the name's width, with fScale as the y scale. An
        /// effect already named KILLER_EFFECT_NAME under the label is rescaled and reused;
        /// otherwise a new one is made, and CreateUIEffectCallback names and records it. The
        /// position passed is the label's world position raised by nOffsetY.
        /// </summary>
        public void AddKillerEffect(string strEffectName, float fScale = 1.0f, int nOffsetY = 0)
        {
            Vector3 localPos = Vector3.zero;
            localPos.x = this.mNameTxt.transform.position.x;
            localPos.y = this.mNameTxt.transform.position.y + nOffsetY;
            localPos.z = this.mNameTxt.transform.position.z;

            Vector3 scale = Vector3.one;
            scale.x = mNameTxt.width;
            scale.y = fScale;
            scale.z = this.mNameTxt.transform.localScale.z;

            Transform triKillerEffect = this.mNameTxt.transform.FindChild(KILLER_EFFECT_NAME);
            if (triKillerEffect != null)
            {
                triKillerEffect.localScale = scale;
                CreateUIEffectCallback(triKillerEffect.gameObject);
            }
            else
            {
                UtilTools.InstantiateUIEffectLayer(this.mNameTxt.transform, strEffectName, scale, localPos, CreateUIEffectCallback, LayerMask.NameToLayer("UI"), 1);
            }
        }
        /// <summary>
        /// 被通缉消息被广播至场景内，其它无关玩家及通缉目标本身头部图标及姓名发光闪烁的显示情况
        /// </summary>
        /// <param name="sceneObj"></param>
        private void SetNameTextBlink(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            if (this.mObj == null || this.mObj.mDataObject == null || ObjectManager.mRole == null)
            {
                return;
            }
            if (this.mObj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                return;
            }

            int _nameState = 0;
            this.mObj.mDataObject.QueryPropInt("NameState", ref _nameState);

            HijackActivity.NameState nameState = (HijackActivity.NameState)_nameState;
            if (nameState == HijackActivity.NameState.NAME_TWINKLE)
            {
                Color oldColor = mNameTxt.color;
                Color newColor = new Color(128, 128, oldColor.b, 0);
                TweenColor twColor = TweenColor.Begin(this.mNameTxt.gameObject, 0.5f, newColor);
                if (twColor != null)
                {
                    twColor.from = mNameTxt.color;
                    twColor.to = newColor;
                    twColor.style = UITweener.Style.PingPong;
                }

                HijackActivity.HideCallHelpBtn();
                HijackActivity.HideArrow();

                // The delay timer uses one fixed ID, so a second twinkle, or the cancel in the
                // else branch, acts on the same timer.
                TimerManager.AddDelayTimer("TimerHijackFailDelay", 10, RemoveNameTextBlink);
            }
            else
            {
                TimerManager.DestroyTimer("TimerHijackFailDelay");
                RemoveNameTextBlink();
            }
        }

        /// <summary>
        /// Restores the tween's starting colour and destroys the tween immediately, so it cannot
        /// write the name colour again afterwards.
        /// </summary>
        private void RemoveNameTextBlink()
        {
            if (mNameTxt == null)
            {
                return;
            }
            TweenColor twColor = mNameTxt.GetComponent<TweenColor>();
            if (twColor != null)
            {
                Color newColor = twColor.from;
                GameObject.DestroyImmediate(twColor);
                mNameTxt.color = newColor;
            }
        }
        /// <summary>
        /// 情侣称号
        /// </summary>
        /// <param name="sceneObj"></param>
        public void SetLoverShow(ZenvaLor.Interface.IGameSceneObj sceneObj)
        {
            int loverLevel = 0;
            if (this.mObj == null || this.mObj.mDataObject == null)
            {
                return;
            }
            this.mObj.mDataObject.QueryPropInt("LoverLevel",ref  loverLevel);
            if (loverLevel == 0)
            {
                this.mbShowLoverIcon = false;
            }
            else
            {
                this.mbShowLoverIcon = true;
            }
            this.setNameLeftPos();
        }
        /// <summary>
        /// Lays badges leftward from the name's left edge at x = -width/2, in this order: chest,
        /// sex, lover, wanted, flag. Each step adds -w/2 plus a gap, places the icon's centre
        /// there, then adds another -w/2. Example: a 100-wide name gives x = -50. A 20-wide sex
        /// icon with gap 4 is centred at -56, and x moves to -66. A 30-wide lover badge with gap 12
        /// is then centred at -69.
        /// </summary>
        private void setNameLeftPos()
        {
            float x = 0;

            //前置性别图标
            {
                x = mNameTxt.width * -0.5f;

                //性别图标
                if (mSexIcon != null)
                {
                    this.mSexIcon.gameObject.SetActive(mbShowSexIcon);
                }

                //情侣标签
                if (mLoverIcon != null)
                {
                    this.mLoverIcon.gameObject.SetActive(mbShowLoverIcon);
                }
                //被通缉打标签
                if (mKillIcon != null)
                {
                    this.mKillIcon.gameObject.SetActive(mbShowKillIcon);
                }

                //资源争夺战旗子
                if (mFlag != null)
                {
                    mFlag.gameObject.SetActive(mShowFlagIcon);
                }


                //资源争夺战矿宝箱
                if (mChest != null)
                {
                    // The chest tier is chosen from the same config: ratio in [first, second)
                    // gives "tong", [second, third) gives "yin", and third or more gives "jin".
                    // With "1,3,5,10" and 25 ores the ratio 2.5 gives "tong". A malformed config
                    // value returns here and skips the rest of the layout.
                    if (mShowChestIcon)
                    {
                        string strValue = GameConfigManager.GetConfigDataById("CrossResourceWarCarryOres");
                        string[] arr = strValue.Split(',');
                        if (arr == null || arr.Length != 4)
                        {
                            return;
                        }

                        int ores = 0;
                        this.mObj.mDataObject.QueryPropInt("CarryOres", ref ores);
                        float fDevisor = UtilTools.FloatParse(arr[3]);
                        float cout = ores / fDevisor;
                        float fRatio0 = UtilTools.FloatParse(arr[0]);
                        if (cout >= fRatio0)
                        {
                            float fRatio1 = UtilTools.FloatParse(arr[1]);
                            float fRatio2 = UtilTools.FloatParse(arr[2]);
                            mShowChestIcon = true;
                            if (cout >= fRatio0 && cout < fRatio1)
                            {
                                 mChest.spriteName = "tong";
                            }
                            else if (cout >= fRatio1 && cout < fRatio2)
                            {
                                mChest.spriteName = "yin";
                            }
                            else if (cout >= fRatio2)
                            {
                                mChest.spriteName = "jin";
                            }

                            x += mChest.width * -0.5f + 12f;
                            var localPos = Vector3.zero;
                            localPos.x = x;
                            localPos.y = 0f;
                            localPos.z = 0;
                            mChest.transform.localPosition = localPos;

                            x += mChest.width * -0.5f;
                        }
                        else
                        {
                            mShowChestIcon = false;
                        }
                    }
                    mChest.gameObject.SetActive(mShowChestIcon);
                }
            }

            //计算性别偏移值，如果有性别图标
            if (this.mbShowSexIcon && this.mSexIcon != null)
            {
                // The sex sprite is "sex_" plus Identification. It sits only 4 units in, closer to
                // the name than the other badges, which use 12.
                int sex = 0;
                this.mObj.mDataObject.QueryPropInt("Identification", ref sex);
                this.mSexIcon.spriteName = "sex_"+sex.ToString();

                //后退偏移量
                x += this.mSexIcon.width * -0.5f + 4f;
                Vector3 pos = Vector3.zero;
                pos.x = x;
                pos.y = 0;
                pos.z = 0;
                this.mSexIcon.transform.localPosition = pos;
                x += mSexIcon.width * -0.5f;
            }
            //计算情侣偏移值，如果有情侣标签
            if (this.mbShowLoverIcon && this.mLoverIcon != null)
            {
                int level = 0;
                this.mObj.mDataObject.QueryPropInt("LoverLevel",ref level);
                this.mLoverIcon.spriteName = _LoverLevel+level.ToString();
                //后退偏移量
                x += this.mLoverIcon.width * -0.5f + 12f;
                Vector3 pos = Vector3.zero;
                pos.x = x;
                pos.y = 0;
                pos.z = 0;
                this.mLoverIcon.transform.localPosition = pos;

                x += mLoverIcon.width * -0.5f;
            }

            //计算被通缉打偏移值，如果有被通缉打标签
            if (this.mbShowKillIcon && this.mKillIcon != null)
            {
                // The wanted badge sprite is "killerPic" plus the WantedEffect value, so each
                // effect ID needs a matching sprite.
                int wanted = 0;

                if (mObj != null)
                {
                    mObj.mDataObject.QueryPropInt("WantedEffect", ref wanted);
                }
                this.mKillIcon.spriteName = "killerPic" + wanted;
                //后退偏移量
                x += this.mKillIcon.width * -0.5f + 12f;
                Vector3 pos = Vector3.zero;
                pos.x = x;
                pos.y = 0;
                pos.z = 0;
                this.mKillIcon.transform.localPosition = pos;

                x += mKillIcon.width * -0.5f;
            }

            //计算资源争夺战旗子偏移值，如果有资源争夺战旗子标签
            if (this.mShowFlagIcon && this.mFlag != null)
            {
                int camp = 0;
                if (mObj != null)
                {
                    mObj.mDataObject.QueryPropInt("Camp", ref camp);
                }
                // Camp 1 shows "hongqi" and camp 2 "lvqi"; any other camp keeps the previous
                // sprite.
                if (camp == 1)
                {
                    mFlag.spriteName = "hongqi";
                }
                else if(camp==2)
                {
                     mFlag.spriteName = "lvqi";
                }

                //后退偏移量
                x += this.mFlag.width * -0.5f + 12f;
                Vector3 pos = Vector3.zero;
                pos.x = x;
                pos.y = 0;
                pos.z = 0;
                this.mFlag.transform.localPosition = pos;

                x += mFlag.width * -0.5f;
            }

            //跨服战斗队名称
            if(this.mShowCrossServerFightTeamName)
            {
                string name = string.Empty;
                this.mObj.mDataObject.QueryPropStringW("RoomUnitName", ref name);
                int camp = 0;
                this.mObj.mDataObject.QueryPropInt("Camp", ref camp);
                this.mlblCrossServerFightTeamName.gameObject.SetActive(true);
                // Camp 1 uses format "ItemPickUp_2"; every other camp uses "ItemPickUp_3".
                if (camp == 1)
                {
                    mlblCrossServerFightTeamName.text = TextManager.GetString("ItemPickUp_2", name);
                }
                else
                {
                    mlblCrossServerFightTeamName.text = TextManager.GetString("ItemPickUp_3", name);
                }
            }
            //计算跨服战斗队旗帜偏移值，如果有跨服战斗队旗帜标签
            if (this.mShowCrossServerFightTeamBorder)
            {
                string url = string.Empty;
                this.mObj.mDataObject.QueryPropString("RoomUnitFlag", ref url);
                string[] args = url.Split(',');
                if (args != null && args.Length == 2)
                {
                    UtilTools.SetMainTexture(mTextureCrossServerFightTeamBadge, ResourceDefine.IconCrossServerFightTeamPath + args[0]);

                    UtilTools.SetMainTexture(mTextureCrossServerFightTeamBorder, ResourceDefine.IconCrossServerFightTeamPath + args[1]);
                }
                this.mTextureCrossServerFightTeamBorder.gameObject.SetActive(true);

                // The border goes left of the team label: x = -teamLabelWidth/2 - borderWidth/2 +
                // 8.
                float x1 = this.mlblCrossServerFightTeamName.width * -0.5f;
                x1 += mTextureCrossServerFightTeamBorder.width * -0.5f + 8f;
                var localPos = Vector3.zero;
                localPos.x = x1;
                localPos.y = this.mlblCrossServerFightTeamName.transform.localPosition.y;
                localPos.z = 0;
                this.mTextureCrossServerFightTeamBorder.transform.localPosition = localPos;
            }
        }
        /// <summary>
        /// 被通缉玩家 状态结束，UI会自动消失销毁
        /// </summary>
        public void DestroyKillerEffect()
        {
            if (mObj == null || mObj.mKillerEffect == null)
            {
                return;
            }

            GameObject.Destroy(mObj.mKillerEffect);
            mObj.mKillerEffect = null;
            mObj.mKillerEffectId = 0;

            mbShowKillIcon = false;
            this.setNameLeftPos();
        }

        /// <summary>
        /// Runs for both reused and newly made effects. It names the effect so AddKillerEffect can
        /// find it later, shows it, stores it on the scene object for DestroyKillerEffect, and
        /// shows the wanted badge.
        /// </summary>
        public void CreateUIEffectCallback(GameObject effect)
        {
            if (effect != null && mObj != null)
            {
                mbShowKillIcon = true;
                this.setNameLeftPos();

                effect.name = KILLER_EFFECT_NAME;
                effect.SetActive(true);
                mObj.mKillerEffect = effect;
            }
        }

        /// <summary>
        /// Only drops references when the object is collected; widgets and bindings are released by
        /// RemoveInfo and DeleteHP.
        /// </summary>
        ~HeadInfo()
        {
            mKillIcon = null;
            mLoverIcon = null;
            mSexIcon = null;
            mFlag = null;
            this.mTarget = null;
            this.mNameTxt = null;
            this.mGuildLab = null;
            this.mIcon = null;
            this.mDesignIcon = null;
            this.mlabGuildName = null;
            this.msprNationPost = null;
            this.mObj = null;
            if (this.mHurtList != null)
            {
                this.mHurtList.Clear();
            }
            this.mSlider = null;
        }

    }

    #region 界面初始化

    /// <summary>
    /// 摄象机
    /// </summary>
    private Camera mMainCamera;

    /// <summary>
    /// Found by the "UICamera" tag; WorldToView turns screen points into UI-space positions through
    /// it.
    /// </summary>
    private Camera mGuiCamera;

    /// <summary>
    /// 头部版
    /// </summary>
    public PlayerHeadPanel mPlayerHead;

    /// <summary>
    /// 显示血值条目
    /// </summary>
    private DictionaryEx<SysUtils.ObjectID, HeadInfo> mDicHeadInfo = new DictionaryEx<SysUtils.ObjectID, HeadInfo>(SysUtils.ObjectID.objectIDComparer);
    /// <summary>
    /// Item labels keyed by caller-chosen strings; they hold Type 2 heads and are moved by
    /// SetItemPostion.
    /// </summary>
    private DictionaryEx<string, HeadInfo> mDicItemHeadInfo = new DictionaryEx<string, HeadInfo>();
    /// <summary>
    /// 伤害
    /// </summary>
    private DictionaryEx<Transform, Vector3> mDicHeadHurt = new DictionaryEx<Transform, Vector3>();

    /// <summary>
    /// Reused offset vector for WorldToView; only y is ever set, so x and z stay 0.
    /// </summary>
    private Vector3 vTemp = Vector3.zero;
    /// <summary>
    /// 游戏的中间绘制高度 Half
    /// </summary>
    private int miGameHeightHalf;

    /// <summary>
    /// 暴击时头顶 y 轴偏移值
    /// </summary>
    private int miHeightCritOffsetY = -170;

    /// <summary>
    /// Style keys passed to WriteConstomNumText to choose the art of each kind of floating number;
    /// playerHurt picks among them by hit type, Self/Other and pet/god flags.
    /// </summary>
    private string CritHurtType = "^";

	private string GodCritHurtType = "bgod";

	private string CritBHurtPet = "cwbjsh";

    private string BCritHurtType = "b";

    private string NormalHurtType = "`";

    private string NormalOtherHurtType = "#";
	private string NormalOtherHurtPet = "cwptsh";
    private string NormalOtherHurtGod = "god";
    /// <summary>
    /// 血回复
    /// </summary>
    private string AddHPType = "a";

    #region

    /// <summary>
    /// Countdown to the next release of queued hurts; it starts at 0, so the first Update releases
    /// at once.
    /// </summary>
    private float m_timer = 0f;

    /// <summary>
    /// 隔多少时间显示伤害
    /// </summary>
    private float mRepeatTime = 0.2f;

    #endregion

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        Instance.Set<PlayerHeadControl>(this, true);
        InitPanel();
    }

    /// <summary>
    /// Stores the panel handed back by GUIManager.CallViewFunc; until it arrives, most entry points
    /// return early.
    /// </summary>
    private void OnCallPlayerHeadPanel(IView view, params object[] args)
    {
        if (view == null)
            return;

        mPlayerHead = view as PlayerHeadPanel;
    }

    /// <summary>
    /// Destroys the PlayerHeadPanel view through GUIManager; nothing in this method clears the head
    /// tables.
    /// </summary>
    public void Destroy()
    {
        GUIManager.DestroyView<PlayerHeadPanel>();
    }

    /// <summary>
    /// 初始化部件
    /// </summary>
    public void InitPanel()
    {
        if (!GUIManager.HasView<PlayerHeadPanel>())
            GUIManager.ShowView<PlayerHeadPanel>();

        GUIManager.CallViewFunc<PlayerHeadPanel>(OnCallPlayerHeadPanel);

        mMainCamera = Camera.main;

        GameObject guiRoot = GameObject.FindGameObjectWithTag("UICamera");

        if (guiRoot != null)
        {
            this.mGuiCamera = guiRoot.GetComponent<Camera>();

            this.miGameHeightHalf = System.Convert.ToInt32(GUIManager.ScreenHeight * 0.5f);
        }
        else
        {
            LogSystem.LogWarning("UICamera can not Found");
        }
    }

    #endregion

    #region 显示

    /// <summary>
    /// 增加道具
    /// </summary>
    /// <param name="strIdent"></param>
    /// <param name="trans"></param>
    /// <param name="txt"></param>
    /// <returns></returns>
    public bool AddItem(string strIdent, Transform trans,string txt)
    {
        if (this.mPlayerHead == null || trans == null)
        {
            return false;
        }

        if (this.mDicItemHeadInfo.ContainsKey(strIdent) == false)
        {
            HeadInfo info = new HeadInfo();
            UILabel label = this.mPlayerHead.GetText();
            if (null == label)
            {
                return false;
            }
            label.text = txt;
            Transform headPoint = trans.FindChild(HEAD_POINT);
            if (null == headPoint)
            {
                return false;
            }


            info.InitItem(headPoint, label);


            this.mDicItemHeadInfo.Add(strIdent, info);

            return true;
        }

        return false;
    }

    /// <summary>
    /// 在头顶显示血量
    /// </summary>
    /// <param name="cObj"></param>
    /// 
    public bool ShowPlayerHP(CGameObject cObj)
    {
        if (this.mPlayerHead == null)
        {
            return false;
        }

        if (cObj.Dead)
        {
            return false;
        }

        if (!CrossServerFightManager.IsCheckCrossFightScene() && !GuildCrossData.BInCrossGuildScene() && cObj is CRoleObject)
        {
            return false;
        }

        HeadInfo info;
        if (this.mDicHeadInfo.TryGetValue(cObj.mstrIdent, out info))
        {
            if (info != null)
            {
                info.ShowHP();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 添加头顶物件
    /// </summary>
    /// <param name="cObj"></param>
    public bool AddPlayer(CGameObject cObj)
    {
        if (cObj != null && cObj.FBX != null)
        {
            if ((cObj.mstrScript == "DoorNpc") || cObj.mstrScript.Equals("CSSDoorNpc"))
            {
                this.AddDicInfo(cObj, cObj.mVisualTrans);
            }
			else if (cObj.mstrScript == "GuildResBattleMineNpc")
			{
				return false;
            }
            else
            {
                if (cObj.mFbxHeadPoint == null)
                {
                    return false;
                }


                Transform headPoint = cObj.mFbxHeadPoint.transform;
                if (null == headPoint)
                {
                    return false;
                }


                this.AddDicInfo(cObj, headPoint);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 删除头顶物件
    /// </summary>
    /// <param name="cObj"></param>
    public bool DelPlayer(CGameObject cObj)
    {
        if (cObj == null)
        {
            return false;
        }

        return this.DelDicInfo(cObj.mstrIdent);
    }


    #endregion

    #region 头上伤害相关 #
    /// <summary>
    /// Zero or empty damage is dropped only for normal and VA hits; other types still show their
    /// text. Normal, heal and GAINT hits are queued for Update to release one by one. Miss, VA,
    /// attack-up, resist and absorb show at once.
    /// </summary>
    public void DisPlayHurtInfo(CGameObject cObj, string hurt, HurtType type, SkillDefine.EHIT_TYPE damageType, bool camerShake = false,
                                bool bPetHit = false,bool bGodHit =false)
    {
        if (cObj == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(hurt) || hurt.Equals("0"))
        {
            if (damageType == SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_NORMAL
                || damageType == SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA)
            {
                return;
            }
        }
        //取得头信息结构
        HeadInfo info = GetDicInfo(cObj);
        if (info == null)
        {
            return;
        }

        // The oldest entry is dropped before the add, so a burst of hits keeps the newest ones.
        if (info.mHurtList.Count > MaxList)
        {
            info.mHurtList.RemoveAt(0);
        }
        switch (damageType)
        {
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_NORMAL: // 普通伤害 会在队列 去显示
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_ADDHP: // 加血
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_GAINT: // 暴击
                info.mHurtList.Add(new THurt(hurt, type, damageType, false, bPetHit, bGodHit));
                break;
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_MISS: // 闪避
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA: // 剩余生命伤害
            case SkillDefine.EHIT_TYPE.ATTACK_POWER_RISE:// 攻击力提升
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_Resist://抵抗
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_absorb://吸收
                this.playerHurt(info, new THurt(hurt, type, damageType, false, bPetHit, bGodHit));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Parents the panel's level-up sprite 80 units above the name. It fades in over 0.5 s; a timer
    /// at 0.5 s fades it out over 1 s and another at 1.5 s destroys it. Both timers get random IDs
    /// so that overlapping upgrades on many objects do not share one.
    /// </summary>
    public void DisplayUpgrade(CGameObject cObj)
    {
        if (this.mPlayerHead == null)
        {
            return;
        }

        if (cObj == null)
        {
            return;
        }

        //取得头信息结构
        HeadInfo info = GetDicInfo(cObj);
        if (info == null)
        {
            return;
        }

        UISprite upSprte = this.mPlayerHead.GetLevelUp();
        if (upSprte == null)
        {
            return;
        }

        if (info.mNameTxt == null)
        {
            return;
        }

        upSprte.gameObject.SetActive(true);

        upSprte.transform.parent = info.mNameTxt.transform;
        Vector3 localPos = Vector3.zero;
        localPos.y = LevelUpOffsetY;
        upSprte.transform.localPosition = localPos;
        upSprte.transform.localScale = Vector3.one;
        upSprte.transform.localRotation = Quaternion.identity;


        CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(upSprte.gameObject, 0.5f, 1.0f);
        cTweenAlpha.from = 0;
        string timerId = UnityEngine.Random.Range(0, int.MaxValue).ToString();
        TimerManager.AddTimer(timerId, 0.5f, OnDisplayUpgrade1, upSprte);
        timerId = UnityEngine.Random.Range(0, int.MaxValue).ToString();
        TimerManager.AddTimer(timerId, 1.5f, OnDisplayUpgrade2, upSprte);
    }

    private void OnDisplayUpgrade1(params object[] args)
    {
        UISprite upSprte = args[0] as UISprite;
        if (upSprte != null)
        {
            CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(upSprte.gameObject, 1.0f, 0.0f);
        }
    }


    private void OnDisplayUpgrade2(params object[] args)
    {
        UISprite upSprte = args[0] as UISprite;
        if (upSprte != null)
        {
            upSprte.transform.parent = null;
            GameObject.Destroy(upSprte.gameObject);
        }
    }


    //设置头上伤害位置到列表
    void AddHeadHurtList(Transform trans, Vector3 vWorldPos)
    {
        if (trans == null)
        {
            return;
        }

        if (ObjectManager.mRole != null)
        {
            Vector3 vRolePos = ObjectManager.mRole.Position;
            if (vWorldPos.y > vRolePos.y + mfMaxTargetHeight)
            {
                vWorldPos.y = vRolePos.y + mfMaxTargetHeight;
            }

            if (!MathUtils.Distance2DLessEqual(vRolePos, vWorldPos, 8))
            {
                Vector3 vDis = vWorldPos - vRolePos;
                vWorldPos = vRolePos + vDis.normalized * 8;
            }
        }

        if (!mDicHeadHurt.ContainsKey(trans))
        {
            mDicHeadHurt.Add(trans, vWorldPos);
        }
        else
        {
            mDicHeadHurt[trans] = vWorldPos;
        }
    }

    /// <summary>
    /// Takes a hurt text from the panel, records the target's world position so SetPostion projects
    /// it every frame, then styles and animates it by hit type. A text without a label is handed
    /// straight back. Camera shake only runs for THurt entries that ask for it.
    /// </summary>
    private void playerHurt(HeadInfo info, THurt thurt)
    {
        if (info == null || thurt == null)
        {
            return;
        }

        if (info.mTarget == null)
        {
            return;
        }

        if (thurt.CameraShake)
        {
            PlayEffectContorl.ShakeCamera(0.1f, 5f, 0.2f);
        }

        SysUtils.ObjectID strident = SysUtils.ObjectID.zero;
        if (info.mObj != null)
        {
            strident = info.mObj.mstrIdent;
        }

        TextHurtLabel htText = this.mPlayerHead.GetHurtText();
        if (null == htText || null == htText.label)
        {
            if (null != htText)
            {
                this.mPlayerHead.DestoryHurtLabel(htText);
            }
            return;
        }
        this.AddHeadHurtList(htText.transform, info.mTarget.position);
        switch (thurt.DamageType)
        {
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA:
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_NORMAL:
                // Self VA hits use the BCritHurtType style at depth 100 with the crit animation;
                // Self normal hits use NormalHurtType and rise for 1.0 s.
                if (thurt.Type == HurtType.Self)
                {
                    if (thurt.DamageType == SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA)
                    {
                        htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), BCritHurtType, string.Empty);
                        if (thurt.bPetHit)
                        {
                            htText.label.fontSize = PetVAFontSize;
                        }
						else if(thurt.bGodHit)
						{
							htText.label.fontSize = PetVAFontSize;
						}
                        else
                        {
                            htText.label.fontSize = RoleDefalutFontSize;
                        }
                        htText.label.depth = 100;
                        this.DisPlayHurt2(htText, strident);
                    }
                    else
                    {
                        htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), this.NormalHurtType, string.Empty);
                        if (thurt.bPetHit)
                        {
                            htText.label.fontSize = PetDefalutFontSize;
                        }
						else if(thurt.bGodHit)
						{
							htText.label.fontSize = PetDefalutFontSize;
						}
                        else
                        {
                            htText.label.fontSize = RoleDefalutFontSize;
                        }

                        DisPlayHurt1(htText, strident, thurt.DamageType, 1.0f);
                    }
                }
                else
                {
					// Other-type hits pick a pet, god or plain style. VA hits are scaled to 2× at
					// depth 100 and normal hits to 1.5×; DisPlayHurt4 then grows the text from 1×
					// back up to that scale.
					if (thurt.DamageType == SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA)
					{
						if (thurt.bPetHit)
						{
							htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), this.CritBHurtPet, string.Empty);
							htText.label.fontSize = PetVAFontSize;
						}
						else if (thurt.bGodHit)
						{
							htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), this.GodCritHurtType, string.Empty);
							htText.label.fontSize = PetVAFontSize;
						}
						else
						{
							htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), this.CritHurtType, string.Empty);
							htText.label.fontSize = RoleDefalutFontSize;
						}

						htText.label.depth = 100;
						Vector3 localScale = Vector3.zero;
						localScale.x = 2f;
						localScale.y = 2f;
						localScale.z = 1f;
						htText.label.transform.localScale = localScale;
					}
					else
					{
						if (thurt.bPetHit)
						{
							htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), NormalOtherHurtPet, string.Empty);
							htText.label.fontSize = PetVAFontSize;
						}
						else if (thurt.bGodHit)
						{
							htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), this.NormalOtherHurtGod, string.Empty);
							htText.label.fontSize = PetVAFontSize;
						}
						else
						{
							htText.label.WriteConstomNumText(UtilTools.StringBuilder("-", thurt.Hurt), this.NormalOtherHurtType, string.Empty);
							htText.label.fontSize = RoleDefalutFontSize;
						}

						Vector3 localScale = Vector3.zero;
						localScale.x = 1.5f;
						localScale.y = 1.5f;
						localScale.z = 1f;
						htText.label.transform.localScale = localScale;
					}
                    this.DisPlayHurt4(htText, strident);
                }
                break;
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_ADDHP:
                htText.label.WriteConstomNumText(UtilTools.StringBuilder("+", thurt.Hurt), this.AddHPType, string.Empty);
                htText.label.fontSize = RoleDefalutFontSize;
                this.DisPlayHurt1(htText, strident, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_ADDHP, 1.5f);
                break;
            // MISS shows the "sb" special text and GAINT the "my" special text. Other-type targets
            // use the side-flying animation and Self targets the centre one.
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_MISS:
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_GAINT:
                string langState = "";
                if (thurt.DamageType == SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_MISS)
                {
                    langState = "sb"; //src_Text_16 闪避
                }
                else
                {
                    langState = "my";//src_Text_17 免疫
                }
                htText.label.SpecialText(langState);
                if (thurt.Type == HurtType.Other)
                {
                    this.DisPlayHurt4(htText, strident);
                }
                else
                {
                    this.DisPlayHurt3(htText, strident);
                }
                break;
            case SkillDefine.EHIT_TYPE.ATTACK_POWER_RISE: // src_PlayHeadInfo_2 攻击力加成
                htText.label.SpecialText(GongJingLi);
                this.DisPlayHurt3(htText, strident);
                break;
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_Resist:
                string langResist = "dikang";
                htText.label.SpecialText(langResist);
                this.DisPlayHurt3(htText, strident);
                break;
            case SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_absorb:
                string langAbsorb = "xishou";
                htText.label.SpecialText(langAbsorb);
                this.DisPlayHurt3(htText, strident);
                break;
        }
    }

    /// <summary>
    /// 类型1
    /// </summary>
    private void DisPlayHurt1(TextHurtLabel htText, SysUtils.ObjectID strident, SkillDefine.EHIT_TYPE eHitType, float time = 1.5f)
    {
        GameObject label = htText.label.gameObject;
        if ((eHitType == SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_ADDHP) && ObjectManager.IsMainRole(strident))
        {
            label.transform.localPosition = Vector3.zero;
            label.transform.localScale = Vector3.one;
        }
        Vector3 localPos = Vector3.zero;
        localPos.y = 150f;
        TweenerManager.Instance.BeginPosition(label, time, localPos);

        string timerId = UtilTools.StringBuilder(strident, UnityEngine.Random.Range(0, int.MaxValue));
        TimerManager.AddTimer(timerId, time, OnDisPlayHurt1Time, htText);
    }

    private void OnDisPlayHurt1Time(params object[] args)
    {
        this.OnComplete(args[0] as TextHurtLabel);
    }

    /// <summary>
    /// 类型2暴击
    /// </summary>
    /// <param name="htText"></param>
    /// <param name="strident"></param>
    private void DisPlayHurt2(TextHurtLabel htText, SysUtils.ObjectID strident)
    {
        GameObject label = htText.label.gameObject;
        htText.transform.localPosition = Vector3.zero;
        htText.transform.localScale = Vector3.one;
        htText.transform.localRotation = Quaternion.identity;

        CritHurt.Begin(label, this.CritFinished);
    }


    /// <summary>
    /// 类型3中心文字
    /// </summary>
    /// <param name="htText"></param>
    /// <param name="strident"></param>
    public void DisPlayHurt3(TextHurtLabel htText, SysUtils.ObjectID strident)
    {
        GameObject label = htText.label.gameObject;
        Vector3 localPos = Vector3.zero;
        localPos.x = 110;
        label.transform.localPosition = localPos;
        localPos.x = 3f;
        localPos.y = 3f;
        localPos.z = 1f;
        label.transform.localScale = localPos;
        CTweenScale cTweenScale = TweenerManager.Instance.BeginScale(label, 0.3f, Vector3.one);
        cTweenScale.method = CTweener.Method.EaseOut;
        localPos.x = 110;
        localPos.y = 0f;
        localPos.z = 0f;
        SpringPosition.Begin(label, localPos, 8);
        string timerId = UtilTools.StringBuilder(strident, UnityEngine.Random.Range(0, int.MaxValue));
        TimerManager.AddTimer(timerId, 0.3f, OnDisPlayHurt3_1, label, localPos);
        timerId = UtilTools.StringBuilder(strident, UnityEngine.Random.Range(0, int.MaxValue));
        TimerManager.AddTimer(timerId, 1.0f, OnDisPlayHurt3_2, htText);
    }

    private void OnDisPlayHurt3_1(params object[] args)
    {
        if (args.Length < 2)
        {
            return;
        }
        GameObject lab = args[0] as GameObject;
        Vector3 localPos = (Vector3)args[1];
        if (lab == null)
        {
            return;
        }
        localPos.x = 300;

        SpringPosition.Begin(lab, localPos, 8);
        TweenerManager.Instance.BeginAlpha(lab, 0.3f, 0);
    }

    private void OnDisPlayHurt3_2(params object[] args)
    {
        if (args.Length < 1)
        {
            return;
        }
        this.OnComplete(args[0] as TextHurtLabel);
    }

    /// <summary>
    /// 类型4其它
    /// </summary>
    /// <param name="htText"></param>
    /// <param name="strident"></param>
    public void DisPlayHurt4(TextHurtLabel htText, SysUtils.ObjectID strident)
    {
        GameObject labelObject = htText.label.gameObject;
        Vector3 localPos = Vector3.zero;
        localPos.x = 60;
        localPos.y = 10;
        labelObject.transform.localPosition = localPos;
        var localScale = labelObject.transform.localScale;
        labelObject.transform.localScale = Vector3.one;
        TweenerManager.Instance.BeginScale(labelObject, 0.1f, localScale);
        string timerId = UtilTools.StringBuilder(strident, UnityEngine.Random.Range(0, int.MaxValue));
        TimerManager.AddTimer(timerId, 0.1f, DisPlayHurt4_1, labelObject, localPos);
        timerId = UtilTools.StringBuilder(strident, UnityEngine.Random.Range(0, int.MaxValue));
        TimerManager.AddTimer(timerId, 0.8f, DisPlayHurt4_2, htText);
    }

    /// <summary>
    /// Shrinks the label to 0.5 over 0.8 s and moves it by an offset that ends up (100, 0.5, 0),
    /// because x is written twice and y keeps the scale value.
    /// </summary>
    private void DisPlayHurt4_1(params object[] args)
    {
        GameObject lab = args[0] as GameObject;
        Vector3 curPos = (Vector3)args[1];
        if (lab == null)
        {
            return;
        }
        Vector3 localScale = Vector3.zero;
        localScale.x = 0.5f;
        localScale.y = 0.5f;
        localScale.z = 1;
        CTweenScale cTweenScale = TweenerManager.Instance.BeginScale(lab, 0.8f, localScale);
        cTweenScale.method = CTweener.Method.EaseIn;
        localScale.x = -120;
        localScale.x = 100;
        localScale.z = 0;
        CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(lab, 0.8f, curPos + localScale);
        cTweenPosition.method = CTweener.Method.EaseIn;

    }

    private void DisPlayHurt4_2(params object[] args)
    {
        TextHurtLabel htText = (TextHurtLabel)args[0];
        this.OnComplete(htText);
    }

    /// <summary>
    /// Labels in the upper half of the screen get the extra offset. With miGameHeightHalf 360, a y
    /// of 320 is at least 310, so the result is up × (-170 + 20) = -150; a y of 200 gives up × 20.
    /// </summary>
    private Vector3 GetHurtTextY(Vector3 screenPos, float offsetY)
    {
        if (screenPos.y >= miGameHeightHalf - 50)
        {
            return Vector3.up * (offsetY + HurtTextOffsetY);
        }

        return Vector3.up * HurtTextOffsetY;
    }

    /// <summary>
    /// Drops the text's anchor so SetPostion stops moving it, then hands the text back to the
    /// panel.
    /// </summary>
    private void OnComplete(TextHurtLabel htText)
    {
        if (htText != null)
        {
            if (mDicHeadHurt.ContainsKey(htText.transform))
            {
                mDicHeadHurt.Remove(htText.transform);
            }

            this.mPlayerHead.DestoryHurtLabel(htText);
        }
        else
        {
            LogSystem.LogWarning("htText is null");
        }
    }

    /// <summary>
    /// 暴击
    /// </summary>
    /// <param name="info"></param>
    /// <param name="hurt"></param>
    private void PlayCritHurt(HeadInfo info, THurt hurt)
    {
        if (null == this.mPlayerHead || null == info || null == info.mNameTxt)
        {
            return;
        }

        TextHurtLabel htText = this.mPlayerHead.GetHurtText();
        if (null == htText)
        {
            return;
        }
        htText.label.WriteConstomNumText("-" + hurt.Hurt, ((hurt.Type == HurtType.Other) ? CritHurtType : BCritHurtType), string.Empty);
        htText.label.fontSize = RoleDefalutFontSize;


        GameObject hurtObject = htText.gameObject;
        htText.transform.parent = info.mNameTxt.transform;

        htText.transform.localPosition = GetHurtTextY(info.mNameTxt.transform.localPosition, this.miHeightCritOffsetY);
        htText.transform.localScale = Vector3.one * 0.7f;
        htText.transform.localRotation = Quaternion.identity;

        CritHurt.Begin(hurtObject, this.CritFinished);
    }

    /// <summary>
    /// CritHurt runs on the label child, so the TextHurtLabel to return is found on the parent.
    /// </summary>
    private void CritFinished(CritHurt ch)
    {
        if (null != ch && null != ch.transform && null != ch.transform.parent)
        {
            this.OnComplete(ch.transform.parent.GetComponent<TextHurtLabel>());
        }
    }
    #endregion

    /// <summary>
    /// 刷新血条信息
    /// </summary>
    public void RefreshHPInfo()
    {
        int iCount = 0;
        SysUtils.ObjectID key;
        HeadInfo value;

        iCount = this.mDicHeadInfo.Count;

        for (int i = 0; i < iCount; i++)
        {
            key = mDicHeadInfo.GetKey(i);
            value = mDicHeadInfo[key];
            if (value == null || value.mObj == null || value.mObj.mDataObject == null)
            {
                continue;
            }

            if(value.mSlider != null)
            {
                value.ShowHP(value.mObj.mDataObject);
            }

            value.SetInfo(value.mObj.mDataObject);
        }
    }

    /// <summary>
    /// Every 0.2 s, each head with queued hurts shows its oldest one. Five hits queued at once on
    /// one target therefore appear over about 0.8 to 1.0 s, while different targets play in
    /// parallel.
    /// </summary>
    private void Update()
    {
        this.m_timer -= Time.deltaTime;

        if (this.m_timer <= 0f)
        {
            int iCount = mDicHeadInfo.Count;
            for (int i = 0; i < iCount; i++)
            {
                HeadInfo value = mDicHeadInfo[mDicHeadInfo.GetKey(i)];
                if (value != null && value.mHurtList.Count != 0)
                {
                    THurt hurt = value.mHurtList[0];

                    value.mHurtList.RemoveAt(0);

                    playerHurt(value, hurt);
                }
            }

            this.m_timer = this.mRepeatTime;
        }
    }

    /// <summary>
    /// UPDATE
    /// </summary>
    public void OnUpdate()
    {
        this.SetPostion();
        this.SetItemPostion();

        HeadManager.Update(ref this.mMainCamera, ref this.mGuiCamera);
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    public void SetPostion()
    {
        int iCount = this.mDicHeadInfo.Count;

        for (int i = iCount - 1; i >= 0; i--)
        {
            HeadInfo value = this.mDicHeadInfo[this.mDicHeadInfo.GetKey(i)];

            if (value == null || value.mTarget == null)
            {
                this.DelDicInfo(this.mDicHeadInfo.GetKey(i));
            }
            else if (value.mTarget.gameObject.activeInHierarchy)
            {
                Vector3 res = WorldToView(value.mTarget.position, Height);
                if (value.Type == 1)                                // 玩家类型
                {
                    if (value.mObj != null && ((value.mObj.mstrScript == "DoorNpc") || (value.mObj.mstrScript.Equals("CSSDoorNpc"))))
                    {
                        res.y += 0.5f;
                    }
                }
                if (value.mNameTxt != null)
                {
                    if(!value.mNameTxt.gameObject.activeSelf)
                    {
                        value.mNameTxt.gameObject.SetActive(true);
                    }
                    
                    value.mNameTxt.transform.position = res;
                }
            }
            else
            {
                if (value.mNameTxt != null)
                {
                    value.mNameTxt.gameObject.SetActive(false);
                }
            }
        }

        iCount = this.mDicHeadHurt.Count;
        for (int i = iCount - 1; i >= 0; i--)
        {
            Transform trans = this.mDicHeadHurt.GetKey(i);
            if (trans == null || !trans.gameObject.activeSelf)
            {
                if (trans != null)
                {
                    mDicHeadHurt.Remove(trans);
                }

                continue;
            }

            Vector3 vWorldPos = mDicHeadHurt[trans];
            trans.position = WorldToView(vWorldPos, Height);
        }
    }

    /// <summary>
    /// Same walk for item labels. Item heads have Type 2 and no mObj, so the door raise never
    /// applies to them.
    /// </summary>
    public void SetItemPostion()
    {
        int iCount = this.mDicItemHeadInfo.Count;

        for (int i = iCount - 1; i >= 0; i--)
        {
            HeadInfo value = this.mDicItemHeadInfo.GetValue(i);

            if (value == null || value.mTarget == null)
            {
                this.DelDicItemInfo(this.mDicItemHeadInfo.GetKey(i));
            }
            else if (value.mTarget.gameObject.activeInHierarchy)
            {
                Vector3 res = WorldToView(value.mTarget.position, Height);
                if (value.Type == 1)                                // 玩家类型
                {
                    if (value.mObj != null && ((value.mObj.mstrScript == "DoorNpc") || (value.mObj.mstrScript == "GuideDoorNpc") || (value.mObj.mstrScript.Equals("CSSDoorNpc"))))
                    {
                        res.y += 0.5f;
                    }
                }

                if (value.mNameTxt != null)
                {
                    if (!value.mNameTxt.gameObject.activeSelf)
                    {
                        value.mNameTxt.gameObject.SetActive(true);
                    }
                    value.mNameTxt.transform.position = res;
                }
            }
            else
            {
                if (value.mNameTxt != null)
                {
                    value.mNameTxt.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 世界坐标转换到本地坐标
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    private Vector3 WorldToView(Vector3 worldPos, float Yoffset = 0)
    {
        if (null == this.mMainCamera || null == this.mGuiCamera)
        {
            return Vector3.zero;
        }

        Vector3 screenPos = this.mMainCamera.WorldToScreenPoint(worldPos);
        screenPos = this.mGuiCamera.ScreenToWorldPoint(screenPos);

        if (Yoffset != 0)
        {
            vTemp.y = Yoffset;
            screenPos += vTemp;
        }

        screenPos.z = 0;

        return screenPos;
    }

    /// <summary>
    /// Returns the name label's local x and y, with Yoffset added to y and z set to 0; without a
    /// label it returns the origin.
    /// </summary>
    private Vector3 GetNamelabelPos(HeadInfo info, float Yoffset = 0)
    {
        if (info != null && info.mNameTxt != null)
        {
            Vector3 namePos = info.mNameTxt.transform.localPosition;
            Vector3 pos = Vector3.zero;
            pos.x = namePos.x;
            pos.y = namePos.y + Yoffset;
            pos.z = 0;
            return pos;
        }
        return Vector3.zero;
    }

    #region 数据处理

    /// <summary>
    /// Creates and stores a head on first sight; if Init fails, the label goes back to the panel.
    /// New heads show their HP bar at once in cross-fight, cross-guild, enemy-camp CVC-war and
    /// guild-battle scenes. A head already stored is redrawn and its label re-enabled, undoing
    /// HidePlayer.
    /// </summary>
    private bool AddDicInfo(CGameObject cObj, Transform target)
    {
        if (this.mPlayerHead == null || cObj == null)
        {
            return false;
        }

        HeadInfo value;

        if (this.mDicHeadInfo.TryGetValue(cObj.mstrIdent, out value) == false)
        {
            HeadInfo info = new HeadInfo();

            UILabel label = this.mPlayerHead.GetText();
            if (info.Init(cObj, target, label))
            {
                this.mDicHeadInfo.Add(cObj.mstrIdent, info);
                if (CrossServerFightManager.IsCheckCrossFightScene() || GuildCrossData.BInCrossGuildScene() || (CVCWarManager.IsCVCWarScene() && (cObj.mCamp != ObjectManager.mRole.mCamp)) || CrossTeamBossData.IsGuildBattleScene())
                {
                    cObj.ShowObjHP();
                }
            }
            else
            {
                this.mPlayerHead.DestroyText(label);
            }
        }
        else
        {
            value.ShowHeadInfo();
            if (value.mNameTxt != null)
            {
                if (!(value.mNameTxt.enabled))
                {
                    value.mNameTxt.enabled = true;
                }
                if (!value.mNameTxt.gameObject.activeSelf)
                {
                    value.mNameTxt.gameObject.SetActive(true);
                }
            }
        }

        return true;
    }

    //刷新玩家名称-姓名变化后调用
    public void RefreshSceneDicInfo()
    {
        int iCount = this.mDicHeadInfo.Count;
        SysUtils.ObjectID key;

        for (int i = 0; i < iCount; i++)
        {
            key = this.mDicHeadInfo.GetKey(i);

            if (!key.IsNull())
            {
                CGameObject hObj = ObjectManager.FindObject(key);

                if (hObj != null)
                {
                    HeadInfo value = this.mDicHeadInfo.GetValue(i);

                    if (value != null)
                    {
                        value.SetInfo(hObj.mDataObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="cObj"></param>
    /// <returns></returns>
    HeadInfo GetDicInfo(CGameObject cObj)
    {
        HeadInfo info;
        if (this.mDicHeadInfo.TryGetValue(cObj.mstrIdent, out info))
        {
            return info;
        }

        return null;
    }

    /// <summary>
    /// Hides the name label's GameObject only; bindings and the table entry remain.
    /// </summary>
    public void HideText(SysUtils.ObjectID id)
    {
        HeadInfo info;
        if (this.mDicHeadInfo.TryGetValue(id, out info))
        {
            if (info.mNameTxt != null)
            {
                info.mNameTxt.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when a head exists, even if it has no label to show.
    /// </summary>
    public bool ShowText(SysUtils.ObjectID id)
    {
        HeadInfo info;
        if (this.mDicHeadInfo.TryGetValue(id, out info))
        {
            if (info.mNameTxt != null)
            {
                info.mNameTxt.gameObject.SetActive(true);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="id"></param>
    public bool DelDicItemInfo(string id)
    {
        HeadInfo info;
        if (this.mDicItemHeadInfo.TryGetValue(id, out info))
        {
            if (this.mPlayerHead != null)
            {
                this.mPlayerHead.DestroyText(info.mNameTxt);
            }
            this.mDicItemHeadInfo.Remove(id);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes only the HP and shield bars; the head and its other bindings remain.
    /// </summary>
    public bool DelPlayerHp(SysUtils.ObjectID id)
    {
        HeadInfo info;
        if (this.mDicHeadInfo.TryGetValue(id, out info))
        {
            info.DeleteHP();

            return true;
        }

        return false;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="id"></param>
    public void HidePlayer(SysUtils.ObjectID id)
    {
        HeadInfo info;
        if (this.mDicHeadInfo.TryGetValue(id, out info))
        {
            if (info.mNameTxt != null)
            {
                info.mNameTxt.enabled = false;
            }
            if (info.mIcon != null)
            {
                info.mIcon.gameObject.SetActive(false);
            }
            if (info.mDesignIcon != null)
            {
                info.mDesignIcon.gameObject.SetActive(false);
            }
            if (info.mlabGuildName != null)
            {
                info.mlabGuildName.gameObject.SetActive(false);
            }
            if (info.msprNationPost != null)
            {
                info.msprNationPost.gameObject.SetActive(false);
            }

            if (CrossServerFightManager.IsCheckCrossFightScene() || GuildCrossData.BInCrossGuildScene())
            {
                return;
            }

            info.DeleteHP();
        }
    }

    /// <summary>
    /// The label goes back to the panel before RemoveInfo unbinds the properties and releases the
    /// bars. Returns false when no head is stored for the ID.
    /// </summary>
    private bool DelDicInfo(SysUtils.ObjectID id)
    {
        HeadInfo info;
        if (this.mDicHeadInfo.TryGetValue(id, out info))
        {
            if (this.mPlayerHead != null)
            {
                this.mPlayerHead.DestroyText(info.mNameTxt);
            }
            this.mDicHeadInfo.Remove(id);

            info.RemoveInfo();

            return true;
        }

        return false;
    }


    #endregion
}
