/*
 * Shows the equipment in slot 11 in a two-sided panel. The left side holds cloud, order and level
 * labels, an upgrade cost bar, a skill icon, a 3D model and eight hole buttons with star counts.
 * The right side switches between a node with three property grids and a per-hole star-up view
 * that slides in over it. InitPanel wires things up in a fixed order: ClearAll drops earlier
 * registrations, GetPerfabsPath finds every widget by path, GridBind hooks the row callbacks, and
 * then the role property bindings and the handler for custom message 622 are attached and a
 * subtype 3 request is sent. Replies fill mAttachInfoDic, which every display method reads
 * together with mFaBaoLvInfo, mNowSelectAttachIdx and isUseFloorItem. OnClick routes taps and
 * sends star-up requests back with the same message header.
 */
using ZenvaLor.Interface;
using SysUtils;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Not a MonoBehaviour: it receives its root Transform through the constructor, and taps reach it
/// only through the public OnClick, since nothing in this class registers click listeners.
/// </summary>
public class MagicWeaponPanel
{
    /// <summary>
    /// Cached cloud, order and level copied from the role's TalismanCloud, TalismanOrder and
    /// TalismanLevel properties by the three change handlers; -1 in any field means that value has
    /// not been received since the last ClearData.
    /// </summary>
    private class FaBaoLvInfo
    {
        public int mSkyLv = -1;

        public int mStepLv = -1;

        public int mLv = -1;

        /// <summary>
        /// The bar and level grid look up config by the full triple, so they wait for all three
        /// values; for example, after only the cloud and order callbacks have run, mLv is still -1
        /// and this returns false.
        /// </summary>
        public bool isOk()
        {
            return this.mSkyLv != -1 && this.mStepLv != -1 && this.mLv != -1;
        }

        /// <summary>
        /// Called from ClearDicData so a re-initialised panel waits for fresh property callbacks
        /// before it draws level data.
        /// </summary>
        public void ClearData()
        {
            this.mSkyLv = -1;
            this.mStepLv = -1;
            this.mLv = -1;
        }

        /// <summary>
        /// True only past the last level of the last order of the last cloud: mLv has to exceed
        /// MaxLevel, not equal it, while cloud and order equal their maxima.
        /// </summary>
        public bool IsMaxLevel()
        {
            return this.mSkyLv == FaBaoConfigManager.MaxCloud && this.mStepLv == FaBaoConfigManager.MaxOrder && this.mLv > FaBaoConfigManager.MaxLevel;
        }
    }

    /// <summary>
    /// One row of a property grid; the two strings are copied into the row's first and second
    /// UILabel and may carry NGUI colour tags such as [00FF00]...[-].
    /// </summary>
    private class PropGridInfo
    {
        public string strName = string.Empty;

        public string strValue = string.Empty;
    }

    /// <summary>
    /// Per-hole data from the server. mIdx equals the HoleNo value and the dictionary key, and
    /// mSuccessPer has already been divided by 100, so a raw 7500 is stored as 75.
    /// </summary>
    private class AttachNodeInfo
    {
        public int mIdx;

        public int mStarNums;

        public int mSuccessPer;
    }

    /// <summary>
    /// Widgets found under one left-side AttachBtn_n node: the star count label, the star sprite
    /// and the marker that shows which hole is selected.
    /// </summary>
    private class LeftStarInfo
    {
        public UILabel mlbStarNum;

        public UISprite mspStar;

        public UISprite mspChoose;

        /// <summary>
        /// Shows the marker only when a hole is selected and it is this entry's hole; with no
        /// selection (NULL) every marker is hidden.
        /// </summary>
        public void SetChooseSp(MagicWeaponPanel.HoleNo fNowSelectIdx, MagicWeaponPanel.HoleNo fNowKeyIdx)
        {
            if (fNowSelectIdx == MagicWeaponPanel.HoleNo.NULL || fNowSelectIdx != fNowKeyIdx)
            {
                this.mspChoose.gameObject.SetActive(false);
            }
            else
            {
                this.mspChoose.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Writes the plain star number, with no colour or suffix.
        /// </summary>
        public void SetStarNum(int fNums)
        {
            this.mlbStarNum.text = fNums.ToString();
        }
    }

    /// <summary>
    /// The four phases of the hole view slide. SetTweenObjAct uses them to decide which nodes are
    /// active when a move starts and when its timer fires.
    /// </summary>
    private enum FabaoTweenType
    {
        Left_To_Right_Begin,
        Left_To_Right_End,
        Right_To_Left_Begin,
        Right_To_Left_End
    }

    /// <summary>
    /// One to Eight equal the mAttachInfoDic keys and the n in AttachBtn_n, so a cast to int goes
    /// straight into lookups and requests. NULL (-1) means no hole is selected and matches no key,
    /// so lookups with it find nothing.
    /// </summary>
    private enum HoleNo
    {
        NULL = -1,
        One = 1,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight
    }

    /// <summary>
    /// Whether the protect item is spent on a star-up. Cast to int (No is 0, Use is 1), it becomes
    /// the third value of the subtype 4 request.
    /// </summary>
    private enum UseFloorItem
    {
        No,
        Use
    }

    /// <summary>
    /// Hex colours in the form NGUI colour tags take; AddBaseData writes the same values as string
    /// literals.
    /// </summary>
    private const string COLOR_SP = "FF8000";

    private const string COLOR_RICE = "E8D9BC";

    private const string COLOR_GREEN = "00FF00";

    private const string COLOR_WHITE = "FFFFFF";

    private const int succcessP = 100;

    /// <summary>
    /// Root that every widget path in GetPerfabsPath is resolved against.
    /// </summary>
    private Transform m_fatherTrans;

    private UILabel mlbTianLv;

    private UISprite mspStepLv;

    private UINumLabel mLv;

    private UILabel mlbStrengthLv;

    private UIButton mspStrengthArr;

    private UISprite mbtnUp;

    private UITexture mtxSkillInfo;

    private UISprite mbtnPreView;

    private UISprite mHole_1;

    private UISprite mHole_2;

    private UISprite mHole_3;

    private UISprite mHole_4;

    private UISprite mHole_5;

    private UISprite mHole_6;

    private UISprite mHole_7;

    private UISprite mHole_8;

    private UISlider mSlider;

    private UILabel mlbItemNum;

    private UINumLabel mlbFabaoLv;

    private GameObject model;

    private GameObject modelParent;

    private UITexture mtxLeftBackBagua;

    private UIButton mbtnStarUp;

    private UISprite succeedSprite;

    private UILabel mlbNextPropTitle;

    private UILabel mblNowPropTitle;

    private UISprite mspStarUpMax;

    private UITexture mLeftLevelUpItemIcon;

    private UISprite mLeftLevelUpItemQuality;

    private UILabel mlbLeftItemNums;

    private UILabel mlbLeftItemName;

    private UITexture mRightLevelUpItemIcon;

    private UISprite mRightLevelUpItemQuality;

    private UILabel mlbRightItemNums;

    private UILabel mlbRightItemName;

    private UILabel mlbSuccessPer;

    private UILabel mlbProtStr;

    private UILabel mlbNoProtStr;

    private UIGrid mgdNowProp;

    private UILabel mlbStarsName;

    private GameObject mLeftItemNode;

    private GameObject mRightItemNode;

    private UIButton mbtnFastFight;

    private UISprite mspFastFigth;

    private GameObject objCloseHoleInfo;

    private UIGrid mgdBaseProp;

    private UIGrid mgdLvProp;

    private UIGrid mgdAllHoleProp;

    private UIButton mbtnAllStarAdd;

    private GameObject objAllStarAddInfos;

    private GameObject objAllStarAddPanel;

    private GameObject SkillInfoObj;

    private UILabel SkillInfo;

    private UILabel mlblShowTotalDamage;

    private GameObject mobjHoleNode;

    private GameObject mobjFaBaoNode;

    /// <summary>
    /// Set only by a tap on the skill icon. OnClick clears it at the start of every tap, so the
    /// final OpenOrCloseSkillDes call hides the description after any other tap.
    /// </summary>
    private bool bclickskll;

    /// <summary>
    /// Star_0 to Star_19 of the hole view in order, so star n is at index n-1. ShowStarNums and
    /// ShowShineStarEffect index into it.
    /// </summary>
    private List<UISprite> mStarsList = new List<UISprite>();

    /// <summary>
    /// Hole whose details the right-side view shows. It is NULL while that view is closed, and
    /// HoleInfoToRight relies on this to decide whether to slide the view in.
    /// </summary>
    private MagicWeaponPanel.HoleNo mNowSelectAttachIdx = MagicWeaponPanel.HoleNo.NULL;

    /// <summary>
    /// Hole data by hole number. Message subtype 3 replaces entries and subtype 4 updates them; the
    /// dictionary stays empty until the server answers.
    /// </summary>
    private Dictionary<int, MagicWeaponPanel.AttachNodeInfo> mAttachInfoDic = new Dictionary<int, MagicWeaponPanel.AttachNodeInfo>();

    /// <summary>
    /// Starts as Use, is set to No by ClearDicData and by confirming the cancel prompt, and is set
    /// back to Use whenever another hole is chosen.
    /// </summary>
    private MagicWeaponPanel.UseFloorItem isUseFloorItem = MagicWeaponPanel.UseFloorItem.Use;

    /// <summary>
    /// Shared level cache; the three property handlers write it, and ShowBarPer and AddLvData read
    /// it only once isOk holds.
    /// </summary>
    private MagicWeaponPanel.FaBaoLvInfo mFaBaoLvInfo = new MagicWeaponPanel.FaBaoLvInfo();

    /// <summary>
    /// Left-side widgets keyed 1 to MaxHoleNums, built in GetPerfabsPath. Holes that have data but
    /// no entry here are skipped by the left-side display.
    /// </summary>
    private Dictionary<int, MagicWeaponPanel.LeftStarInfo> mLeftStarNumDic = new Dictionary<int, MagicWeaponPanel.LeftStarInfo>();

    /// <summary>
    /// Up to 22 labels added in pairs: index 2k is lblinfo(k+1) and 2k+1 is its child of the same
    /// name. ShowAllStartAddInfos colours them pair by pair.
    /// </summary>
    private List<UILabel> AllStarLabelList = new List<UILabel>();

    /// <summary>
    /// Totals keyed by the property names in this job's config. Only these names are summed into
    /// the all-hole grid or shown in the per-hole grid.
    /// </summary>
    private Dictionary<string, int> mAllHolePropDic = new Dictionary<string, int>();

    /// <summary>
    /// Sums used by ShowAllStartAddDamage; the dictionary is cleared before each rebuild, and
    /// GetStarAllDamage adds into it.
    /// </summary>
    private Dictionary<string, int> dicStarAll = new Dictionary<string, int>();

    /// <summary>
    /// Cool time in seconds passed to ButtonCoolTimerManager.Click for the buttons that OnClick
    /// rate-limits.
    /// </summary>
    private float btnCoolTime = 0.3f;

    /// <summary>
    /// Equipment slot read for base properties, skill info and the strengthen panel tab;
    /// LoadFaBaoModel reads the same slot through the literal 11.
    /// </summary>
    private int mFaBaoEquIdx = 11;

    /// <summary>
    /// Type name that UtilsProp.GetEquipPosition turns into the position whose strengthen box level
    /// is shown.
    /// </summary>
    private string mFaBaoEquipType = "Wing";

    private int mMyJob = -1;

    /// <summary>
    /// Local x of the hole view when it is slid out to the left; both slides tween between this
    /// value and mHolePart_Right_X.
    /// </summary>
    private float mHolePart_Left_X = -475.6f;

    /// <summary>
    /// Nothing in this class assigns it, so the slide-in ends at x 0.
    /// </summary>
    private float mHolePart_Right_X;

    /// <summary>
    /// Slide duration in seconds. The finish timers use the same delay, so the end-state node
    /// changes apply when the move completes.
    /// </summary>
    private float mTweenTransTime = 0.6f;

    /// <summary>
    /// Timer names. DestroyTimerManger removes both before a new slide, so at most one finish
    /// callback is pending.
    /// </summary>
    private string mToRightTimerName = "holeToRight";

    private string mToLeftTimerName = "holeToLeft";

    /// <summary>
    /// X of the left cost slot when the protect slot is shown beside it; InitPanel sets it to -30.
    /// </summary>
    private float leftItemPos_x;

    /// <summary>
    /// Added to leftItemPos_x when the protect slot is hidden, which moves the lone cost slot to x
    /// 70.
    /// </summary>
    private float leftItemOffest_x = 100f;

    /// <summary>
    /// Positions of the now-property title and grid. The plain pair is used while the next-star
    /// column is visible, and the AddOffset pair is used at max star when that column is hidden.
    /// </summary>
    private float holeNowTitle_X = 33.3f;

    private float holeNowTitle_X_AddOffsetX = 142.1f;

    private float holeNowGrid_X = -120f;

    private float holeNowGrid_X_AddOffset = -10f;

    /// <summary>
    /// All setup happens in InitPanel, which can be called again later with a new root.
    /// </summary>
    public MagicWeaponPanel(Transform trans)
    {
        this.InitPanel(trans);
    }

    /// <summary>
    /// Runs the steps in dependency order. ClearAll drops earlier state and callbacks so a repeat
    /// call does not stack handlers. GetPerfabsPath fills the widget fields before GridBind and the
    /// Show methods use them. AddAllHoleProp seeds the property names before any hole reply can be
    /// summed. The property bindings then feed mFaBaoLvInfo as the three values arrive.
    /// </summary>
    public void InitPanel(Transform trans)
    {
        this.ClearAll();
        this.m_fatherTrans = trans;
        // The job picks the per-job config keys for hole properties, level rows and model
        // placement.
        this.mMyJob = ObjectManager.mRole.job;
        this.GetPerfabsPath();
        // Set before any hole is shown because DisShowProtInfo positions the left cost slot from
        // it.
        this.leftItemPos_x = -30f;
        this.AddAllHoleProp();
        this.GridBind();
        this.OnRegisterMsg();
        // Starts on the property side; the hole view stays hidden until a hole is tapped.
        this.ShowRight_FaBaoOrHole(true);
        this.ShowFaBaoAllLeft();
        this.BindFaBaoProp();
        this.AddBaseData();
    }

    /// <summary>
    /// Reads a comma list of property names for this job and seeds each with 0. Dictionary.Add
    /// throws if a name appears twice. A missing or empty config value leaves the set empty, so the
    /// all-hole grid has no rows and the per-hole grid filters out every property.
    /// </summary>
    private void AddAllHoleProp()
    {
        string configValue = GameConfigManager.GetConfigDataById("FaBaoPanel_AllHoleProp_job" + this.mMyJob);
        if (!string.IsNullOrEmpty(configValue))
        {
            string[] propNames = UtilTools.Split(configValue, ',', 0);
            for (int i = 0; i < propNames.Length; i++)
            {
                this.mAllHolePropDic.Add(propNames[i], 0);
            }
        }
    }

    /// <summary>
    /// Subscribes to the three level properties on the current role. Each handler redraws its own
    /// label and then the bar and level grid, which fill only after all three values have arrived.
    /// </summary>
    private void BindFaBaoProp()
    {
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            BindPropManager.BindProp(role, "TalismanCloud", new BindCallBackDelelage(this.OnTalismanCloudChanged), true);
            BindPropManager.BindProp(role, "TalismanOrder", new BindCallBackDelelage(this.OnTalismanOrderChanged), true);
            BindPropManager.BindProp(role, "TalismanLevel", new BindCallBackDelelage(this.OnTalismanLevelChanged), true);
        }
    }

    /// <summary>
    /// Fresh delegate instances still match the bound ones, because delegate equality compares the
    /// target and the method.
    /// </summary>
    private void UnBindFaBaoProp()
    {
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            BindPropManager.UnBindProp(role, "TalismanCloud", new BindCallBackDelelage(this.OnTalismanCloudChanged));
            BindPropManager.UnBindProp(role, "TalismanOrder", new BindCallBackDelelage(this.OnTalismanOrderChanged));
            BindPropManager.UnBindProp(role, "TalismanLevel", new BindCallBackDelelage(this.OnTalismanLevelChanged));
        }
    }

    /// <summary>
    /// If the read leaves -1, nothing changes. Otherwise the handler stores the cloud and redraws
    /// the sky label, bar text, bar fill and level grid; the last two do nothing until isOk holds.
    /// </summary>
    private void OnTalismanCloudChanged(IGameSceneObj sceneObj)
    {
        if (sceneObj != null)
        {
            int cloud = -1;
            sceneObj.QueryPropInt("TalismanCloud", ref cloud);
            if (cloud != -1)
            {
                this.mFaBaoLvInfo.mSkyLv = cloud;
                this.ShowFaBaoSkyInfo(this.mFaBaoLvInfo.mSkyLv);
                this.ShowBarLv(this.mFaBaoLvInfo.mLv);
                this.ShowBarPer();
                this.AddLvData();
            }
        }
    }

    /// <summary>
    /// Same flow as the cloud handler, but for the order, which drives the step sprite.
    /// </summary>
    private void OnTalismanOrderChanged(IGameSceneObj sceneObj)
    {
        if (sceneObj != null)
        {
            int order = -1;
            sceneObj.QueryPropInt("TalismanOrder", ref order);
            if (order != -1)
            {
                this.mFaBaoLvInfo.mStepLv = order;
                this.ShowFaBaoStep(this.mFaBaoLvInfo.mStepLv);
                this.ShowBarLv(this.mFaBaoLvInfo.mLv);
                this.ShowBarPer();
                this.AddLvData();
            }
        }
    }

    /// <summary>
    /// A level above MaxLevel is displayed as received but stored clamped to MaxLevel. For example,
    /// MaxLevel+1 appears on both level labels while mLv holds MaxLevel, so ShowBarPer looks up the
    /// last real level's cost.
    /// </summary>
    private void OnTalismanLevelChanged(IGameSceneObj sceneObj)
    {
        if (sceneObj != null)
        {
            int level = -1;
            sceneObj.QueryPropInt("TalismanLevel", ref level);
            if (level != -1)
            {
                this.mFaBaoLvInfo.mLv = level;
                if (this.mFaBaoLvInfo.mLv > FaBaoConfigManager.MaxLevel)
                {
                    this.ShowFaBaoLv(this.mFaBaoLvInfo.mLv);
                    this.ShowBarLv(this.mFaBaoLvInfo.mLv);
                    this.mFaBaoLvInfo.mLv = FaBaoConfigManager.MaxLevel;
                }
                else
                {
                    this.ShowFaBaoLv(this.mFaBaoLvInfo.mLv);
                    this.ShowBarLv(this.mFaBaoLvInfo.mLv);
                }
                this.ShowBarPer();
                this.AddLvData();
            }
        }
    }

    /// <summary>
    /// Each grid gets its row callback and enters custom mode before any rows are added. All four
    /// callbacks copy strName and strValue into a row's first two labels.
    /// </summary>
    private void GridBind()
    {
        this.mgdBaseProp.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.OnBasePropGridChange));
        this.mgdBaseProp.StartCustom();
        this.mgdLvProp.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.OnLvPropGridChange));
        this.mgdLvProp.StartCustom();
        this.mgdAllHoleProp.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.OnAllHolePropGridChange));
        this.mgdAllHoleProp.StartCustom();
        this.mgdNowProp.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.OnNowHolePropGridChange));
        this.mgdNowProp.StartCustom();
    }

    /// <summary>
    /// Shortcut skill callbacks refresh the skill icon. Handler 622 receives every talisman reply,
    /// and the request with subtype 3 asks for all hole data so mAttachInfoDic gets filled.
    /// </summary>
    private void OnRegisterMsg()
    {
        Instance.Get<SkillManager>().RegistShortCutSkillCompleteCallBack(new UserDelegate.OnCallBack(this.LoadShortCutRecordCallBack));
        Instance.Get<SkillManager>().RegistShortCutSkillModifyCallBack(new UserDelegate.OnCallBack(this.ShortCutPropChangeCallBack));
        CustomSystem.RegistCustomCallback(622, new CustomSystem.OnCustom(this.OnFaBaoMsg));
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TALISMAN, new object[]
        {
            3
        });
    }

    /// <summary>
    /// Null argument arrays are ignored; otherwise the callback goes to the shared slot check.
    /// </summary>
    private void LoadShortCutRecordCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        this.OnSkillRecordChange(args);
    }

    private void ShortCutPropChangeCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        this.OnSkillRecordChange(args);
    }

    /// <summary>
    /// Only shortcut slot 5 matters, the slot ShowFabaoSkillIcon reads. args[0] has to be a boxed
    /// int, or the cast throws.
    /// </summary>
    private void OnSkillRecordChange(params object[] args)
    {
        int slot = (int)args[0];
        if (slot == 5)
        {
            this.ShowFabaoSkillIcon();
        }
    }

    /// <summary>
    /// Removes the three callbacks registered in OnRegisterMsg; ClearAll calls this before each
    /// InitPanel registers them again.
    /// </summary>
    private void OnUnRegisterMsg()
    {
        CustomSystem.UnRegistCustomCallback(622, new CustomSystem.OnCustom(this.OnFaBaoMsg));
        Instance.Get<SkillManager>().UnRegistShortCutSkillCompleteCallBack(new UserDelegate.OnCallBack(this.LoadShortCutRecordCallBack));
        Instance.Get<SkillManager>().UnRegistShortCutSkillModifyCallBack(new UserDelegate.OnCallBack(this.ShortCutPropChangeCallBack));
    }

    /// <summary>
    /// Reading starts at index 2, past the first two values, with a subtype. Subtypes 1, 2 and 5
    /// carry a result where 0 means success. Subtype 3 carries the full hole list and subtype 4 the
    /// outcome of one star-up. Unknown subtypes are ignored.
    /// </summary>
    private void OnFaBaoMsg(VarList args)
    {
        int index = 2;
        int msgType = args.GetInt(index++);
        switch (msgType)
        {
            case 1:
            {
                int result = args.GetInt(index++);
                if (result == 0)
                {
                    this.SetBlingEffect_LvProp();
                }
                break;
            }
            case 2:
            {
                int result = args.GetInt(index++);
                if (result == 0)
                {
                    this.SetBlingEffect_LvProp();
                }
                break;
            }
            case 3:
                // Each hole takes three ints: number, stars and raw rate. For example, 2, 5, 6000
                // stores hole 2 with 5 stars and 60 percent. An existing key is replaced, so a
                // repeated list refreshes entries instead of duplicating them.
                while (index < args.GetCount())
                {
                    MagicWeaponPanel.AttachNodeInfo attachNodeInfo = new MagicWeaponPanel.AttachNodeInfo();
                    attachNodeInfo.mIdx = args.GetInt(index++);
                    attachNodeInfo.mStarNums = args.GetInt(index++);
                    int successValue = args.GetInt(index++);
                    attachNodeInfo.mSuccessPer = successValue / 100;
                    if (!this.mAttachInfoDic.ContainsKey(attachNodeInfo.mIdx))
                    {
                        this.mAttachInfoDic.Add(attachNodeInfo.mIdx, attachNodeInfo);
                    }
                    else
                    {
                        this.mAttachInfoDic[attachNodeInfo.mIdx] = attachNodeInfo;
                    }
                }
                // Redraws the left counts and markers, the all-hole totals grid and the all-star
                // summary from the new data.
                this.ShowLeftStarInfo();
                this.AddAllHoleData();
                this.ShowAllStartAddDamage();
                break;
            case 4:
            {
                // Four ints follow: success flag, hole number, star count after the attempt, and
                // raw rate, which is divided by 100 as in subtype 3.
                int isSuccess = args.GetInt(index++);
                int holeIdx = args.GetInt(index++);
                int starNums = args.GetInt(index++);
                int successPer = args.GetInt(index++);
                successPer /= 100;
                // A flag of 1 plays the success sprite, a burst on the star just reached, and a
                // flash on the hole grid; any other value shows the failure sprite.
                if (isSuccess == 1)
                {
                    this.ShowSucceedSprite("shengxingchenggong");
                    this.ShowShineStarEffect(starNums);
                    this.SetBlingEffect_HoleUpProp();
                }
                else
                {
                    this.ShowSucceedSprite("shengxingshibai");
                }
                // A changed star count redraws stars, the hole grid, the totals and the left
                // count. An unchanged count only updates the shown rate. Holes not in the
                // dictionary are ignored apart from the sprite.
                if (this.mAttachInfoDic.ContainsKey(holeIdx))
                {
                    if (starNums != this.mAttachInfoDic[holeIdx].mStarNums)
                    {
                        this.mAttachInfoDic[holeIdx].mStarNums = starNums;
                        this.mAttachInfoDic[holeIdx].mSuccessPer = successPer;
                        this.ShowStarNums();
                        this.ShowHoleProp();
                        this.AddAllHoleData();
                        this.ShowLeftStarNumsInfo();
                    }
                    else
                    {
                        this.mAttachInfoDic[holeIdx].mSuccessPer = successPer;
                        this.ShowSuccessPercent(this.mAttachInfoDic[holeIdx].mSuccessPer);
                    }
                    this.ShowStarUpInfo();
                    this.ShowAllStartAddDamage();
                }
                break;
            }
            case 5:
            {
                int result = args.GetInt(index++);
                if (result == 0)
                {
                    // On success the skill icon and model are refreshed, since both depend on the
                    // current level data.
                    this.ShowFabaoSkillIcon();
                    this.LoadFaBaoModel();
                    this.SetBlingEffect_LvProp();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Loads the burst effect asynchronously and parents it to star starLv, counted from 1, at
    /// local z -100 (Vector3.back times 100). A count of 0 loads nothing, and the effect is
    /// parented only when starLv is within mStarsList.
    /// </summary>
    private void ShowShineStarEffect(int starLv)
    {
        if (starLv != 0)
        {
            ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
            {
                ResourceDefine.UIEffectPath,
                "chongwu_star_boom_1"
            }), delegate(VarStore args)
            {
                UnityEngine.Object original = args[0] as UnityEngine.Object;
                GameObject effectObj = CacheObjects.Instantiate(original) as GameObject;
                if (starLv <= this.mStarsList.Count)
                {
                    effectObj.transform.parent = this.mStarsList[starLv - 1].transform;
                    effectObj.transform.localPosition = Vector3.back * 100f;
                    // Adds a render queue component or refreshes an existing one, so the effect
                    // sorts against the UI it sits under.
                    AdaptiveRenderQueue adaptiveRenderQueue = effectObj.GetComponent<AdaptiveRenderQueue>();
                    if (adaptiveRenderQueue == null)
                    {
                        adaptiveRenderQueue = effectObj.AddComponent<AdaptiveRenderQueue>();
                    }
                    else
                    {
                        adaptiveRenderQueue.RefreshRenderer();
                    }
                    // The watcher is created if absent and reset, so a reused instance replays
                    // from the start.
                    EffectWatcher effectWatcher = effectObj.GetComponent<EffectWatcher>();
                    if (effectWatcher == null)
                    {
                        effectWatcher = effectObj.AddComponent<EffectWatcher>();
                    }
                    effectWatcher.ResetEffect();
                }
                // Releases the loaded asset once the instance has been created from it.
                ResourceManager.UnloadAsset(args);
            }, null);
        }
    }

    /// <summary>
    /// Draws the parts of the left side that do not wait for the property callbacks.
    /// </summary>
    private void ShowFaBaoAllLeft()
    {
        this.ShowStrengthLv();
        this.ShowFabaoSkillIcon();
        this.LoadFaBaoModel();
    }

    /// <summary>
    /// Looks up the skill in shortcut slot 5 and sets its icon. When no skill is found, the
    /// previous texture stays.
    /// </summary>
    private void ShowFabaoSkillIcon()
    {
        string shortCutSkill = SkillData.GetShortCutSkill(5);
        SkillData.WingSkill wingSkill = SkillData.GetWingSkill(shortCutSkill);
        if (wingSkill != null)
        {
            UtilTools.SetMainTexture(this.mtxSkillInfo, UtilTools.StringBuilder(new object[]
            {
                ResourceDefine.WingSkillIconPath,
                wingSkill.path
            }));
        }
    }

    /// <summary>
    /// Writes the level through the number label's custom text with the "lv" prefix.
    /// </summary>
    private void ShowBarLv(int flv)
    {
        this.mlbFabaoLv.WriteConstomNumText(flv.ToString(), "lv", string.Empty);
    }

    /// <summary>
    /// For example, 3 owned of 10 needed sets the slider to 0.3 and the text to 3/10. With a need
    /// of 0 the slider keeps its last value and only the text changes. Nothing happens until all
    /// three level values are known, or when the level config has no item id.
    /// </summary>
    private void ShowBarPer()
    {
        if (this.mFaBaoLvInfo != null && this.mFaBaoLvInfo.isOk())
        {
            FaBaoUpLevelInfo upLevelInfo = FaBaoConfigManager.GetUpLevelInfoByLevel(this.mFaBaoLvInfo.mSkyLv, this.mFaBaoLvInfo.mStepLv, this.mFaBaoLvInfo.mLv);
            if (upLevelInfo != null)
            {
                string needItemId = upLevelInfo.NeedItemId;
                if (!string.IsNullOrEmpty(needItemId))
                {
                    int haveCount = PackageDataManager.Instance.GetItemCountByItemId(needItemId);
                    int needItemCount = upLevelInfo.NeedItemCount;
                    string countText = UtilTools.StringBuilder(new object[]
                    {
                        haveCount,
                        "/",
                        needItemCount
                    });
                    if (needItemCount != 0)
                    {
                        this.mSlider.value = haveCount / (float)needItemCount;
                    }
                    this.mlbItemNum.text = countText;
                }
            }
        }
    }

    /// <summary>
    /// Joins two UI strings with the strengthen box level of the position derived from
    /// mFaBaoEquipType.
    /// </summary>
    private void ShowStrengthLv()
    {
        int equipPosition = UtilsProp.GetEquipPosition(this.mFaBaoEquipType);
        int boxLevel = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(equipPosition);
        this.mlbStrengthLv.text = UtilTools.StringBuilder(new object[]
        {
            TextManager.GetUIString("UIWing0028"),
            TextManager.GetUIString("UI210026"),
            boxLevel
        });
    }

    /// <summary>
    /// Redraws both star counts and selection markers on the left.
    /// </summary>
    private void ShowLeftStarInfo()
    {
        this.ShowLeftStarNumsInfo();
        this.ShowLeftStarChooseInfo();
    }

    /// <summary>
    /// Loops over holes with data only, so left widgets for holes without data keep their old text.
    /// </summary>
    private void ShowLeftStarNumsInfo()
    {
        foreach (KeyValuePair<int, MagicWeaponPanel.AttachNodeInfo> entry in this.mAttachInfoDic)
        {
            if (this.mLeftStarNumDic.ContainsKey(entry.Key))
            {
                this.mLeftStarNumDic[entry.Key].SetStarNum(entry.Value.mStarNums);
            }
        }
    }

    /// <summary>
    /// The cast works because dictionary keys equal HoleNo values.
    /// </summary>
    private void ShowLeftStarChooseInfo()
    {
        foreach (KeyValuePair<int, MagicWeaponPanel.AttachNodeInfo> entry in this.mAttachInfoDic)
        {
            if (this.mLeftStarNumDic.ContainsKey(entry.Key))
            {
                this.mLeftStarNumDic[entry.Key].SetChooseSp(this.mNowSelectAttachIdx, (MagicWeaponPanel.HoleNo)entry.Key);
            }
        }
    }

    /// <summary>
    /// Clouds below 1 leave the label unchanged. Otherwise the number word from ui_DataNums_n is
    /// placed into the sky label format.
    /// </summary>
    private void ShowFaBaoSkyInfo(int fLv)
    {
        if (fLv >= 1)
        {
            string skyLvText = TextManager.GetUIString("ui_DataNums_" + fLv);
            this.mlbTianLv.text = TextManager.GetString("ui_FaBaoInfo_SkyLv", new object[]
            {
                skyLvText
            });
        }
    }

    private void ShowFaBaoLv(int fLv)
    {
        this.mLv.WriteConstomNumText(fLv.ToString(), "lv", string.Empty);
    }

    /// <summary>
    /// The sprite name is the order followed by _step; order 3 uses 3_step.
    /// </summary>
    private void ShowFaBaoStep(int fLv)
    {
        this.mspStepLv.spriteName = UtilTools.StringBuilder(new object[]
        {
            fLv,
            "_step"
        });
    }

    /// <summary>
    /// Exactly one of the two right-side nodes is active afterwards.
    /// </summary>
    private void ShowRight_FaBaoOrHole(bool iShowFaBao)
    {
        this.mobjFaBaoNode.SetActive(iShowFaBao);
        this.mobjHoleNode.SetActive(!iShowFaBao);
    }

    /// <summary>
    /// Builds one row per base property of the equip in slot mFaBaoEquIdx. The value is
    /// rice-coloured. When the box level is above 0 and the property is not BreakDefendRate, the
    /// strengthen increment at the same index is appended in green inside white brackets, so the
    /// increment list has to share the base list's order. For example, 120 with an increment of 30
    /// reads " 120 (+30)".
    /// </summary>
    private void AddBaseData()
    {
        RoleEquipmentInfo roleEquipmentInfo = Instance.Get<RoleEquipmentInfo>();
        if (roleEquipmentInfo != null)
        {
            PackItemInfo faBaoEquip = roleEquipmentInfo.GetEquipDataByIndex(this.mFaBaoEquIdx);
            List<object> rows = new List<object>();
            rows.Clear();
            List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(faBaoEquip.itemId, faBaoEquip.quality);
            if (equipBaseProperty != null && equipBaseProperty.Count > 0)
            {
                int count = equipBaseProperty.Count;
                for (int i = 0; i < count; i++)
                {
                    MagicWeaponPanel.PropGridInfo propGridInfo = new MagicWeaponPanel.PropGridInfo();
                    BasePackInfo basePackInfo = equipBaseProperty[i] as BasePackInfo;
                    if (basePackInfo != null)
                    {
                        string propName = TextManager.GetUIString(RoleRefinProInfo.GetIngOrStr(ObjectManager.mRole.job, basePackInfo.ValueName));
                        string valueText = UtilTools.StringBuilder(new object[]
                        {
                            " ",
                            basePackInfo.ValueNum
                        });
                        string bonusText = string.Empty;
                        if (!string.Equals(basePackInfo.ValueName, "BreakDefendRate"))
                        {
                            int equipPosition = UtilsProp.GetEquipPosition(this.mFaBaoEquipType);
                            int boxLevel = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(equipPosition);
                            if (boxLevel > 0)
                            {
                                List<object> strengthenIncrements = UtilsProp.GetEquipStrengthenIncrementByLv(faBaoEquip, boxLevel);
                                if (strengthenIncrements != null && i < strengthenIncrements.Count)
                                {
                                    BasePackInfo incrementInfo = strengthenIncrements[i] as BasePackInfo;
                                    bonusText = UtilTools.StringBuilder(new object[]
                                    {
                                        "[",
                                        "FFFFFF",
                                        "]",
                                        TextManager.GetUIString("BracketL"),
                                        "[-]",
                                        "[",
                                        "00FF00",
                                        "]",
                                        "+",
                                        incrementInfo.ValueNum,
                                        "[-]",
                                        "[",
                                        "FFFFFF",
                                        "]",
                                        TextManager.GetUIString("BracketR")
                                    });
                                }
                            }
                        }
                        propGridInfo.strName = LabelTool.GreenString(propName);
                        propGridInfo.strValue = UtilTools.StringBuilder(new object[]
                        {
                            "[",
                            "E8D9BC",
                            "]",
                            valueText,
                            "[-]",
                            bonusText
                        });
                        rows.Add(propGridInfo);
                    }
                }
            }
            // Clearing first makes the call replace the rows instead of appending to them.
            this.mgdBaseProp.ClearCustomGrid();
            this.mgdBaseProp.AddCustomDataList(rows);
        }
    }

    /// <summary>
    /// Called by the grid for each row. mScripts[0] and [1] should be the name and value labels; a
    /// row whose data is not a PropGridInfo is left untouched.
    /// </summary>
    private void OnBasePropGridChange(UIGridItem item)
    {
        if (object.ReferenceEquals(item, null) || item.mScripts == null || item.oData == null)
        {
            return;
        }
        MagicWeaponPanel.PropGridInfo propGridInfo = item.oData as MagicWeaponPanel.PropGridInfo;
        if (propGridInfo != null)
        {
            int scriptIndex = 0;
            UILabel nameLabel = item.mScripts[scriptIndex++] as UILabel;
            UILabel valueLabel = item.mScripts[scriptIndex++] as UILabel;
            if (nameLabel != null)
            {
                nameLabel.text = propGridInfo.strName;
            }
            if (valueLabel != null)
            {
                valueLabel.text = propGridInfo.strValue;
            }
        }
    }

    /// <summary>
    /// Keeps only entries whose value parses to more than 0, so zero, negative or unparsable values
    /// produce no rows. ValueNum keeps the value's original text.
    /// </summary>
    private List<object> GetProps(PropPack package)
    {
        List<object> props = new List<object>();
        foreach (string propName in package.Keys)
        {
            string propValue = package.GetPropValue(propName).ToString();
            if (UtilTools.FloatParse(propValue, 0f) > 0f)
            {
                props.Add(new BasePackInfo
                {
                    ValueName = propName,
                    ValueNum = propValue
                });
            }
        }
        return props;
    }

    /// <summary>
    /// Adds the positive values of one pack into dicStarAll, creating keys as needed. Calling it
    /// once per pack sums the packs. A null pack adds nothing.
    /// </summary>
    private void GetStarAllDamage(PropPack package)
    {
        int value = 0;
        if (package == null)
        {
            return;
        }
        foreach (string propName in package.Keys)
        {
            float propValue = package.GetPropValue(propName);
            string valueText = propValue.ToString();
            if (!string.IsNullOrEmpty(valueText) && UtilTools.FloatParse(valueText, 0f) > 0f)
            {
                if (this.dicStarAll.ContainsKey(propName))
                {
                    value = UtilTools.IntParse(valueText, 0);
                    this.dicStarAll[propName] += value;
                }
                else
                {
                    this.dicStarAll.Add(propName, UtilTools.IntParse(valueText, 0));
                }
            }
        }
    }

    /// <summary>
    /// Reads TalismanLevel straight from the role instead of from mLv, so a level above MaxLevel is
    /// used unclamped for the package id. Rows from that pack come first, then rows for the clouds
    /// above the current one from the job config.
    /// </summary>
    private void AddLvData()
    {
        if (this.mFaBaoLvInfo != null && this.mFaBaoLvInfo.isOk())
        {
            List<object> rows = new List<object>();
            rows.Clear();
            int talismanLevel = 0;
            CGameObject role = ObjectManager.mRole;
            if (role != null && role.mDataObject != null)
            {
                role.mDataObject.QueryPropInt("TalismanLevel", ref talismanLevel);
                PropPack faBaoPropPack = PropManager.GetFaBaoPropPack(FaBaoConfigManager.GetGetLevlPackgeIDByLevel(this.mFaBaoLvInfo.mSkyLv, this.mFaBaoLvInfo.mStepLv, talismanLevel, this.mMyJob).ToString());
                if (faBaoPropPack != null)
                {
                    List<object> props = this.GetProps(faBaoPropPack);
                    if (props != null && props.Count > 0)
                    {
                        int count = props.Count;
                        for (int i = 0; i < count; i++)
                        {
                            MagicWeaponPanel.PropGridInfo propGridInfo = new MagicWeaponPanel.PropGridInfo();
                            BasePackInfo basePackInfo = props[i] as BasePackInfo;
                            if (basePackInfo != null)
                            {
                                string strName = LabelTool.GreenString(TextManager.GetUIString(RoleRefinProInfo.GetIngOrStr(ObjectManager.mRole.job, basePackInfo.ValueName)));
                                string strValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
                                {
                                    TextManager.GetUIString("ui_FaBaoInfo_add"),
                                    basePackInfo.ValueNum
                                }));
                                propGridInfo.strName = strName;
                                propGridInfo.strValue = strValue;
                                rows.Add(propGridInfo);
                            }
                        }
                    }
                    // The config holds one ';' entry per cloud, each a ',' list of keys. Entries
                    // from index mSkyLv up to MaxCloud-1 are added; with MaxCloud 3 and mSkyLv 1,
                    // entries 1 and 2 are added. Nothing is added at cloud 0, at the top cloud, or
                    // when the entry count differs from MaxCloud.
                    string configValue = GameConfigManager.GetConfigDataById("FaBaoLvProp_Name_job" + this.mMyJob);
                    string[] tierEntries = UtilTools.Split(configValue, ';', 0);
                    if (tierEntries.Length == FaBaoConfigManager.MaxCloud && this.mFaBaoLvInfo.mSkyLv < FaBaoConfigManager.MaxCloud && this.mFaBaoLvInfo.mSkyLv > 0)
                    {
                        for (int j = this.mFaBaoLvInfo.mSkyLv; j < FaBaoConfigManager.MaxCloud; j++)
                        {
                            string[] tierProps = UtilTools.Split(tierEntries[j], ',', 0);
                            for (int k = 0; k < tierProps.Length; k++)
                            {
                                MagicWeaponPanel.PropGridInfo tierRow = new MagicWeaponPanel.PropGridInfo();
                                // Each key k becomes two text lookups, k_Name and k_Value, shown
                                // without colour.
                                string nameKey = UtilTools.StringBuilder(new object[]
                                {
                                    tierProps[k],
                                    "_Name"
                                });
                                string valueKey = UtilTools.StringBuilder(new object[]
                                {
                                    tierProps[k],
                                    "_Value"
                                });
                                tierRow.strName = TextManager.GetUIString(nameKey);
                                tierRow.strValue = TextManager.GetUIString(valueKey);
                                rows.Add(tierRow);
                            }
                        }
                    }
                    // The grid is rewritten only when the level pack exists; otherwise the old
                    // rows stay.
                    this.mgdLvProp.ClearCustomGrid();
                    this.mgdLvProp.AddCustomDataList(rows);
                }
            }
        }
    }

    /// <summary>
    /// Same row binding as the base grid, for level rows.
    /// </summary>
    private void OnLvPropGridChange(UIGridItem item)
    {
        if (object.ReferenceEquals(item, null) || item.mScripts == null || item.oData == null)
        {
            return;
        }
        MagicWeaponPanel.PropGridInfo propGridInfo = item.oData as MagicWeaponPanel.PropGridInfo;
        if (propGridInfo != null)
        {
            int scriptIndex = 0;
            UILabel nameLabel = item.mScripts[scriptIndex++] as UILabel;
            UILabel valueLabel = item.mScripts[scriptIndex++] as UILabel;
            if (nameLabel != null)
            {
                nameLabel.text = propGridInfo.strName;
            }
            if (valueLabel != null)
            {
                valueLabel.text = propGridInfo.strValue;
            }
        }
    }

    /// <summary>
    /// Recomputes all totals from scratch on every call, then rebuilds the grid with one row per
    /// configured property.
    /// </summary>
    private void AddAllHoleData()
    {
        int job = ObjectManager.mRole.job;
        List<object> rows = new List<object>();
        // Keys are copied first because assigning through the indexer while enumerating the same
        // dictionary throws.
        List<string> keys = new List<string>();
        foreach (KeyValuePair<string, int> entry in this.mAllHolePropDic)
        {
            keys.Add(entry.Key);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            if (this.mAllHolePropDic.ContainsKey(keys[i]))
            {
                this.mAllHolePropDic[keys[i]] = 0;
            }
        }
        // Each hole's star package is found by hole number, star count and job, and its positive
        // properties are added to the matching totals. Names outside the config set are dropped.
        // For example, two holes giving 10 and 15 of a listed property total 25.
        foreach (KeyValuePair<int, MagicWeaponPanel.AttachNodeInfo> holeEntry in this.mAttachInfoDic)
        {
            int starPackageId = FaBaoConfigManager.GetStarPackgeIDByStar(holeEntry.Value.mIdx, holeEntry.Value.mStarNums, job);
            if (starPackageId != -1)
            {
                PropPack faBaoPropPack = PropManager.GetFaBaoPropPack(starPackageId.ToString());
                if (faBaoPropPack != null)
                {
                    List<object> props = this.GetProps(faBaoPropPack);
                    for (int j = 0; j < props.Count; j++)
                    {
                        BasePackInfo basePackInfo = props[j] as BasePackInfo;
                        if (basePackInfo != null)
                        {
                            int value = UtilTools.IntParse(basePackInfo.ValueNum, 0);
                            if (this.mAllHolePropDic.ContainsKey(basePackInfo.ValueName))
                            {
                                this.mAllHolePropDic[basePackInfo.ValueName] += value;
                            }
                        }
                    }
                }
            }
        }
        // Rows follow the dictionary's order. Non-zero totals are green with the add prefix; zero
        // totals show the no-property text without colour.
        foreach (KeyValuePair<string, int> propEntry in this.mAllHolePropDic)
        {
            MagicWeaponPanel.PropGridInfo propGridInfo = new MagicWeaponPanel.PropGridInfo();
            if (propEntry.Value != 0)
            {
                propGridInfo.strName = LabelTool.GreenString(TextManager.GetUIString(RoleRefinProInfo.GetIngOrStr(ObjectManager.mRole.job, propEntry.Key)));
                propGridInfo.strValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
                {
                    TextManager.GetUIString("ui_FaBaoInfo_add"),
                    propEntry.Value
                }));
            }
            else
            {
                propGridInfo.strName = TextManager.GetUIString(RoleRefinProInfo.GetIngOrStr(ObjectManager.mRole.job, propEntry.Key));
                propGridInfo.strValue = UtilTools.StringBuilder(new object[]
                {
                    TextManager.GetUIString("ui_FaBaoInfo_add"),
                    TextManager.GetUIString("ui_FaBaoInfo_NoProp")
                });
            }
            rows.Add(propGridInfo);
        }
        this.mgdAllHoleProp.ClearCustomGrid();
        this.mgdAllHoleProp.AddCustomDataList(rows);
    }

    /// <summary>
    /// Same row binding, for the all-hole totals grid.
    /// </summary>
    private void OnAllHolePropGridChange(UIGridItem item)
    {
        if (object.ReferenceEquals(item, null) || item.mScripts == null || item.oData == null)
        {
            return;
        }
        MagicWeaponPanel.PropGridInfo propGridInfo = item.oData as MagicWeaponPanel.PropGridInfo;
        if (propGridInfo != null)
        {
            int scriptIndex = 0;
            UILabel nameLabel = item.mScripts[scriptIndex++] as UILabel;
            UILabel valueLabel = item.mScripts[scriptIndex++] as UILabel;
            if (nameLabel != null)
            {
                nameLabel.text = propGridInfo.strName;
            }
            if (valueLabel != null)
            {
                valueLabel.text = propGridInfo.strValue;
            }
        }
    }

    /// <summary>
    /// Redraws the whole hole view for mNowSelectAttachIdx.
    /// </summary>
    private void ShowRightHoleInfo()
    {
        this.ShowStarName();
        this.ShowStarNums();
        this.ShowHoleProp();
        this.ShowStarUpInfo();
    }

    /// <summary>
    /// Looks up the cost of the next star; a hole at 4 stars uses GetStarUpKey(hole, 5). At
    /// MaxStarLv the cost widgets hide and the max sprite shows. With no config for the next star,
    /// the widgets keep their previous state. A NULL selection matches no key and does nothing.
    /// </summary>
    private void ShowStarUpInfo()
    {
        if (this.mAttachInfoDic.ContainsKey((int)this.mNowSelectAttachIdx))
        {
            MagicWeaponPanel.AttachNodeInfo attachNodeInfo = this.mAttachInfoDic[(int)this.mNowSelectAttachIdx];
            if (attachNodeInfo.mStarNums + 1 <= FaBaoConfigManager.MaxStarLv)
            {
                int starUpKey = FaBaoConfigManager.GetStarUpKey((int)this.mNowSelectAttachIdx, attachNodeInfo.mStarNums + 1);
                FaBaoHoleStarUpInfo upStarInfo = FaBaoConfigManager.GetUpStarInfo(starUpKey);
                if (upStarInfo != null)
                {
                    this.DisShowStarUp(true);
                    // A protect cost of 0 hides the protect slot and its text, leaving only the
                    // upgrade item.
                    if (upStarInfo.mProtectNeedNums == 0)
                    {
                        this.DisShowProtInfo(false);
                    }
                    else
                    {
                        this.DisShowProtInfo(true);
                    }
                    this.ShowConsumeInfo(upStarInfo);
                    this.ShowSuccessPercent(attachNodeInfo.mSuccessPer);
                }
            }
            else
            {
                this.DisShowStarUp(false);
            }
        }
    }

    /// <summary>
    /// The rate is already a whole percent, divided by 100 when the message was read.
    /// </summary>
    private void ShowSuccessPercent(int fSuccessP)
    {
        this.mlbSuccessPer.text = TextManager.GetString("uiReLife_successPercent", new object[]
        {
            fSuccessP
        });
    }

    /// <summary>
    /// Toggles the whole cost area together, with the max sprite shown as its opposite.
    /// </summary>
    private void DisShowStarUp(bool ishow)
    {
        this.mbtnStarUp.gameObject.SetActive(ishow);
        this.mRightItemNode.gameObject.SetActive(ishow);
        this.mLeftItemNode.gameObject.SetActive(ishow);
        this.mlbSuccessPer.gameObject.SetActive(ishow);
        this.mlbProtStr.gameObject.SetActive(ishow);
        this.mlbNoProtStr.gameObject.SetActive(ishow);
        this.SetStarUpMax(!ishow);
    }

    /// <summary>
    /// With protection off, the no-protect text shows regardless of isShow; otherwise isShow picks
    /// between the two texts. The left slot sits at leftItemPos_x (-30) beside the protect slot, or
    /// 100 further right at 70 when it stands alone.
    /// </summary>
    private void DisShowProtInfo(bool isShow)
    {
        if (this.isUseFloorItem == MagicWeaponPanel.UseFloorItem.No)
        {
            this.mlbProtStr.gameObject.SetActive(false);
            this.mlbNoProtStr.gameObject.SetActive(true);
        }
        else
        {
            this.mlbProtStr.gameObject.SetActive(isShow);
            this.mlbNoProtStr.gameObject.SetActive(!isShow);
        }
        this.mRightItemNode.gameObject.SetActive(isShow);
        if (isShow)
        {
            Vector3 localPosition = Vector3.zero;
            localPosition.x = this.leftItemPos_x;
            localPosition.y = this.mLeftItemNode.transform.localPosition.y;
            localPosition.z = this.mLeftItemNode.transform.localPosition.z;
            this.mLeftItemNode.transform.localPosition = localPosition;
        }
        else
        {
            Vector3 localPosition2 = Vector3.zero;
            localPosition2.x = this.leftItemPos_x + this.leftItemOffest_x;
            localPosition2.y = this.mLeftItemNode.transform.localPosition.y;
            localPosition2.z = this.mLeftItemNode.transform.localPosition.z;
            this.mLeftItemNode.transform.localPosition = localPosition2;
        }
    }

    /// <summary>
    /// The left slot shows the upgrade item and the right slot the protect item, each with its own
    /// need.
    /// </summary>
    private void ShowConsumeInfo(FaBaoHoleStarUpInfo fHoleUpInfo)
    {
        this.ShowItemInfo(fHoleUpInfo.mUpItemId, fHoleUpInfo.mUpItemNeedNums, this.mlbLeftItemNums, this.mLeftLevelUpItemIcon, this.mLeftLevelUpItemQuality, this.mlbLeftItemName, true);
        this.ShowItemInfo(fHoleUpInfo.mProtectItemId, fHoleUpInfo.mProtectNeedNums, this.mlbRightItemNums, this.mRightLevelUpItemIcon, this.mRightLevelUpItemQuality, this.mlbRightItemName, false);
    }

    /// <summary>
    /// Unknown item ids return early and leave the slot unchanged. The owned count is red when
    /// short (2 of 5 reads 2/5 in red) and green otherwise. The quality sprite is "quality" plus
    /// the colour level. The icon reloads only when the current texture's name differs from
    /// strPhoto, which skips reloads on each refresh.
    /// </summary>
    private void ShowItemInfo(string fItemId, int fNeedNums, UILabel flb, UITexture fTex, UISprite fQuality, UILabel fLbItemName, bool isLeft)
    {
        ItemInfo itemInfo = ItemManager.GetItemInfo(fItemId);
        if (itemInfo == null)
        {
            return;
        }
        fLbItemName.text = LabelTool.Quality(TextManager.GetNameString(fItemId), itemInfo.iColorLevel);
        int haveCount = PackageDataManager.Instance.GetItemCountByItemId(fItemId);
        int needCount = fNeedNums;
        string haveText = haveCount.ToString();
        if (haveCount < needCount)
        {
            haveText = LabelTool.RedString(haveText);
        }
        else
        {
            haveText = LabelTool.GreenString(haveText);
        }
        flb.text = UtilTools.StringBuilder(new object[]
        {
            haveText,
            "/",
            needCount
        });
        fQuality.spriteName = UtilTools.StringBuilder(new object[]
        {
            "quality",
            itemInfo.iColorLevel
        });
        string strPhoto = itemInfo.strPhoto;
        if (fTex.mainTexture != null)
        {
            if (fTex.mainTexture.name != strPhoto)
            {
                UtilTools.SetMainTexture(fTex, UtilTools.StringBuilder(new object[]
                {
                    ResourceDefine.IconItemPath,
                    strPhoto
                }));
            }
        }
        else
        {
            UtilTools.SetMainTexture(fTex, UtilTools.StringBuilder(new object[]
            {
                ResourceDefine.IconItemPath,
                strPhoto
            }));
        }
    }

    /// <summary>
    /// The title text key ends with the hole number, e.g. ui_FaBaoInfo_HoleName_3.
    /// </summary>
    private void ShowStarName()
    {
        this.mlbStarsName.text = TextManager.GetUIString(UtilTools.StringBuilder(new object[]
        {
            "ui_FaBaoInfo_HoleName_",
            ((int)this.mNowSelectAttachIdx).ToString()
        }));
    }

    /// <summary>
    /// PetTool.ShowStars receives the star count, MaxStarLv and the star sprite list.
    /// </summary>
    private void ShowStarNums()
    {
        if (this.mAttachInfoDic.ContainsKey((int)this.mNowSelectAttachIdx))
        {
            MagicWeaponPanel.AttachNodeInfo attachNodeInfo = this.mAttachInfoDic[(int)this.mNowSelectAttachIdx];
            if (attachNodeInfo != null)
            {
                PetTool.ShowStars(attachNodeInfo.mStarNums, FaBaoConfigManager.MaxStarLv, ref this.mStarsList);
            }
        }
    }

    /// <summary>
    /// true means max star: the next-property title hides and the now title and grid move to the
    /// AddOffset x values. Only x changes; y and z are kept.
    /// </summary>
    private void SetPropMaxStarProp(bool bl)
    {
        this.mlbNextPropTitle.gameObject.SetActive(!bl);
        Vector3 localPosition = Vector3.zero;
        localPosition.y = this.mblNowPropTitle.transform.localPosition.y;
        localPosition.z = this.mblNowPropTitle.transform.localPosition.z;
        Vector3 localPosition2 = Vector3.zero;
        localPosition2.y = this.mgdNowProp.transform.localPosition.y;
        localPosition2.z = this.mgdNowProp.transform.localPosition.z;
        if (!bl)
        {
            localPosition.x = this.holeNowTitle_X;
            localPosition2.x = this.holeNowGrid_X;
        }
        else
        {
            localPosition.x = this.holeNowTitle_X_AddOffsetX;
            localPosition2.x = this.holeNowGrid_X_AddOffset;
        }
        this.mblNowPropTitle.transform.localPosition = localPosition;
        this.mgdNowProp.transform.localPosition = localPosition2;
    }

    /// <summary>
    /// Shown while the star-up controls are hidden at max star.
    /// </summary>
    private void SetStarUpMax(bool bl)
    {
        this.mspStarUpMax.gameObject.SetActive(bl);
    }

    /// <summary>
    /// Builds two columns for the selected hole, current star and next star, each filtered to the
    /// properties in mAllHolePropDic, then pads and interleaves them for the grid.
    /// </summary>
    private void ShowHoleProp()
    {
        if (this.mAttachInfoDic.ContainsKey((int)this.mNowSelectAttachIdx))
        {
            MagicWeaponPanel.AttachNodeInfo attachNodeInfo = this.mAttachInfoDic[(int)this.mNowSelectAttachIdx];
            // Current-star rows are uncoloured with the add prefix; a star package id of -1 yields
            // none.
            List<object> currentRows = new List<object>();
            int starPackageId = FaBaoConfigManager.GetStarPackgeIDByStar(attachNodeInfo.mIdx, attachNodeInfo.mStarNums, this.mMyJob);
            if (starPackageId != -1)
            {
                PropPack faBaoPropPack = PropManager.GetFaBaoPropPack(starPackageId.ToString());
                if (faBaoPropPack != null)
                {
                    List<object> props = this.GetProps(faBaoPropPack);
                    for (int i = 0; i < props.Count; i++)
                    {
                        BasePackInfo basePackInfo = props[i] as BasePackInfo;
                        MagicWeaponPanel.PropGridInfo propGridInfo = new MagicWeaponPanel.PropGridInfo();
                        if (basePackInfo != null && this.mAllHolePropDic.ContainsKey(basePackInfo.ValueName))
                        {
                            string propName = TextManager.GetUIString(RoleRefinProInfo.GetIngOrStr(ObjectManager.mRole.job, basePackInfo.ValueName));
                            string valueText = UtilTools.StringBuilder(new object[]
                            {
                                " ",
                                basePackInfo.ValueNum
                            });
                            propGridInfo.strName = propName;
                            propGridInfo.strValue = UtilTools.StringBuilder(new object[]
                            {
                                TextManager.GetUIString("ui_FaBaoInfo_add"),
                                valueText
                            });
                            currentRows.Add(propGridInfo);
                        }
                    }
                }
            }
            // Next-star rows use the same filter but are green. Their plain names are kept for the
            // zero-star case below.
            List<object> nextRows = new List<object>();
            List<string> nextNames = new List<string>();
            int nextStar = attachNodeInfo.mStarNums + 1;
            if (nextStar <= FaBaoConfigManager.MaxStarLv)
            {
                this.SetPropMaxStarProp(false);
                int nextStarPackageId = FaBaoConfigManager.GetStarPackgeIDByStar(attachNodeInfo.mIdx, attachNodeInfo.mStarNums + 1, this.mMyJob);
                PropPack nextStarPack = PropManager.GetFaBaoPropPack(nextStarPackageId.ToString());
                if (nextStarPack != null)
                {
                    List<object> nextProps = this.GetProps(nextStarPack);
                    for (int j = 0; j < nextProps.Count; j++)
                    {
                        BasePackInfo nextPackInfo = nextProps[j] as BasePackInfo;
                        MagicWeaponPanel.PropGridInfo nextRow = new MagicWeaponPanel.PropGridInfo();
                        if (nextPackInfo != null && this.mAllHolePropDic.ContainsKey(nextPackInfo.ValueName))
                        {
                            string propName = TextManager.GetUIString(RoleRefinProInfo.GetIngOrStr(ObjectManager.mRole.job, nextPackInfo.ValueName));
                            string valueText = UtilTools.StringBuilder(new object[]
                            {
                                " ",
                                nextPackInfo.ValueNum
                            });
                            nextNames.Add(propName);
                            nextRow.strName = LabelTool.GreenString(propName);
                            nextRow.strValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
                            {
                                TextManager.GetUIString("ui_FaBaoInfo_add"),
                                valueText
                            }));
                            nextRows.Add(nextRow);
                        }
                    }
                }
            }
            else
            {
                this.SetPropMaxStarProp(true);
            }
            // A hole at 0 stars has no current rows, so each next-star property gets a row with
            // value 0 that lines up with it.
            if (currentRows.Count == 0)
            {
                for (int k = 0; k < nextNames.Count; k++)
                {
                    MagicWeaponPanel.PropGridInfo zeroRow = new MagicWeaponPanel.PropGridInfo();
                    zeroRow.strName = nextNames[k];
                    zeroRow.strValue = UtilTools.StringBuilder(new object[]
                    {
                        TextManager.GetUIString("ui_FaBaoInfo_add"),
                        "0"
                    });
                    currentRows.Add(zeroRow);
                }
            }
            // The shorter list is padded with blank rows so both have rowCount entries; 1 current
            // and 3 next rows add 2 blanks to the current list.
            int count = currentRows.Count;
            int nextCount = nextRows.Count;
            int rowCount = (count >= nextCount) ? count : nextCount;
            if (count > nextCount)
            {
                for (int l = 0; l < count - nextCount; l++)
                {
                    MagicWeaponPanel.PropGridInfo blankRow = new MagicWeaponPanel.PropGridInfo();
                    blankRow.strName = string.Empty;
                    blankRow.strValue = string.Empty;
                    nextRows.Add(blankRow);
                }
            }
            else if (count < nextCount)
            {
                for (int m = 0; m < nextCount - count; m++)
                {
                    MagicWeaponPanel.PropGridInfo blankRow = new MagicWeaponPanel.PropGridInfo();
                    blankRow.strName = string.Empty;
                    blankRow.strValue = string.Empty;
                    currentRows.Add(blankRow);
                }
            }
            // Rows are interleaved current, next, current, next, so each pair sits side by side;
            // the example above yields 6 items.
            List<object> gridRows = new List<object>();
            for (int n = 0; n < rowCount; n++)
            {
                gridRows.Add(currentRows[n]);
                gridRows.Add(nextRows[n]);
            }
            this.mgdNowProp.ClearCustomGrid();
            this.mgdNowProp.AddCustomDataList(gridRows);
        }
    }

    /// <summary>
    /// Same row binding, for the per-hole grid; blank padding rows write empty strings.
    /// </summary>
    private void OnNowHolePropGridChange(UIGridItem item)
    {
        if (object.ReferenceEquals(item, null) || item.mScripts == null || item.oData == null)
        {
            return;
        }
        MagicWeaponPanel.PropGridInfo propGridInfo = item.oData as MagicWeaponPanel.PropGridInfo;
        if (propGridInfo != null)
        {
            int scriptIndex = 0;
            UILabel nameLabel = item.mScripts[scriptIndex++] as UILabel;
            UILabel valueLabel = item.mScripts[scriptIndex++] as UILabel;
            if (nameLabel != null)
            {
                nameLabel.text = propGridInfo.strName;
            }
            if (valueLabel != null)
            {
                valueLabel.text = propGridInfo.strValue;
            }
        }
    }

    /// <summary>
    /// Slides only when the previous selection was NULL, meaning the hole view was closed.
    /// Switching between holes while the view is open only redraws.
    /// </summary>
    private void HoleInfoToRight(MagicWeaponPanel.HoleNo fSelect)
    {
        if (fSelect == MagicWeaponPanel.HoleNo.NULL)
        {
            this.SetTweenObjAct(MagicWeaponPanel.FabaoTweenType.Left_To_Right_Begin);
            Vector3 rightPos = Vector3.zero;
            rightPos.x = this.mHolePart_Right_X;
            rightPos.y = this.mobjHoleNode.transform.localPosition.y;
            rightPos.z = this.mobjHoleNode.transform.localPosition.z;
            Vector3 leftPos = Vector3.zero;
            leftPos.x = this.mHolePart_Left_X;
            leftPos.y = this.mobjHoleNode.transform.localPosition.y;
            leftPos.z = this.mobjHoleNode.transform.localPosition.z;
            // The tween is started toward rightPos, then from and to are set and played forward,
            // so the move begins at the left position whatever x the node had.
            CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(this.mobjHoleNode, this.mTweenTransTime, rightPos, string.Empty, 0f);
            cTweenPosition.from = leftPos;
            cTweenPosition.to = rightPos;
            cTweenPosition.PlayForward();
            // Any pending finish timer is removed so an earlier slide's end state cannot apply
            // after this one.
            this.DestroyTimerManger();
            TimerManager.AddDelayTimer(this.mToRightTimerName, this.mTweenTransTime, new TimerManager.TimerManagerHandler(this.OnFinishRightMove));
        }
    }

    /// <summary>
    /// Fires mTweenTransTime after the slide-in starts.
    /// </summary>
    private void OnFinishRightMove()
    {
        this.SetTweenObjAct(MagicWeaponPanel.FabaoTweenType.Left_To_Right_End);
    }

    /// <summary>
    /// Reverse of HoleInfoToRight, started by the close catcher; it runs regardless of the
    /// selection.
    /// </summary>
    private void HoleInfoToLeft()
    {
        this.SetTweenObjAct(MagicWeaponPanel.FabaoTweenType.Right_To_Left_Begin);
        Vector3 leftPos = Vector3.zero;
        leftPos.x = this.mHolePart_Left_X;
        leftPos.y = this.mobjHoleNode.transform.localPosition.y;
        leftPos.z = this.mobjHoleNode.transform.localPosition.z;
        Vector3 rightPos = Vector3.zero;
        rightPos.x = this.mHolePart_Right_X;
        rightPos.y = this.mobjHoleNode.transform.localPosition.y;
        rightPos.z = this.mobjHoleNode.transform.localPosition.z;
        CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(this.mobjHoleNode, this.mTweenTransTime, leftPos, string.Empty, 0f);
        cTweenPosition.from = rightPos;
        cTweenPosition.to = leftPos;
        cTweenPosition.PlayForward();
        this.DestroyTimerManger();
        TimerManager.AddDelayTimer(this.mToLeftTimerName, this.mTweenTransTime, new TimerManager.TimerManagerHandler(this.OnFinishLeftMove));
    }

    /// <summary>
    /// Fires when the slide-out should be done, then applies the closed state.
    /// </summary>
    private void OnFinishLeftMove()
    {
        this.SetTweenObjAct(MagicWeaponPanel.FabaoTweenType.Right_To_Left_End);
    }

    /// <summary>
    /// During both moves both nodes are active and the close catcher is off, so taps on it cannot
    /// restart a slide midway.
    /// </summary>
    private void SetTweenObjAct(MagicWeaponPanel.FabaoTweenType fType)
    {
        switch (fType)
        {
            case MagicWeaponPanel.FabaoTweenType.Left_To_Right_Begin:
                this.mobjHoleNode.SetActive(true);
                this.objCloseHoleInfo.SetActive(false);
                this.mobjFaBaoNode.SetActive(true);
                break;
            // Fully open: the property node is hidden behind the hole view and the close catcher
            // takes taps.
            case MagicWeaponPanel.FabaoTweenType.Left_To_Right_End:
                this.mobjHoleNode.SetActive(true);
                this.objCloseHoleInfo.SetActive(true);
                this.mobjFaBaoNode.SetActive(false);
                break;
            case MagicWeaponPanel.FabaoTweenType.Right_To_Left_Begin:
                this.mobjHoleNode.SetActive(true);
                this.objCloseHoleInfo.SetActive(false);
                this.mobjFaBaoNode.SetActive(true);
                break;
            // Closing clears the selection, so the next hole tap slides the view in again, and the
            // markers are redrawn as all hidden.
            case MagicWeaponPanel.FabaoTweenType.Right_To_Left_End:
                this.mobjHoleNode.SetActive(false);
                this.objCloseHoleInfo.SetActive(false);
                this.mobjFaBaoNode.SetActive(true);
                this.SetHoleSelectIdx(MagicWeaponPanel.HoleNo.NULL);
                this.ShowLeftStarChooseInfo();
                break;
        }
    }

    /// <summary>
    /// Stops both slide timers if present; ClearAll also calls it so no timer reaches a cleared
    /// panel.
    /// </summary>
    private void DestroyTimerManger()
    {
        if (TimerManager.IsHaveTimer(this.mToRightTimerName))
        {
            TimerManager.DestroyTimer(this.mToRightTimerName);
        }
        if (TimerManager.IsHaveTimer(this.mToLeftTimerName))
        {
            TimerManager.DestroyTimer(this.mToLeftTimerName);
        }
    }

    private void SetHoleSelectIdx(MagicWeaponPanel.HoleNo fNo)
    {
        this.mNowSelectAttachIdx = fNo;
    }

    /// <summary>
    /// Tapping the selected hole again does nothing. Protection resets to Use, and the new hole's
    /// right side is drawn at once. The slide and marker refresh run one frame later with the old
    /// selection passed along, so HoleInfoToRight can tell whether the view was closed.
    /// </summary>
    private void ClickHole(MagicWeaponPanel.HoleNo fNo)
    {
        if (fNo != this.mNowSelectAttachIdx)
        {
            MagicWeaponPanel.HoleNo hole = this.mNowSelectAttachIdx;
            this.InitProtectBtn();
            this.SetHoleSelectIdx(fNo);
            this.ShowRightHoleInfo();
            VarStore varStore = VarStore.CreateVarStore();
            varStore.PushParams(new object[]
            {
                hole
            });
            AsyncTrigger.CreateFrameTrigger(1, new AsyncTrigger.OnTrigger(this.SetHoleGridShow), varStore);
        }
    }

    /// <summary>
    /// Reads the previous selection stored by ClickHole and returns the VarStore to its pool
    /// afterwards.
    /// </summary>
    private void SetHoleGridShow(VarStore args)
    {
        if (args != null && args.GetParamsCount() != 0)
        {
            MagicWeaponPanel.HoleNo fSelect = (MagicWeaponPanel.HoleNo)args[0];
            this.HoleInfoToRight(fSelect);
            this.ShowLeftStarInfo();
        }
        args.Collect();
    }

    /// <summary>
    /// Puts the protect toggle back to on: checkmark shown, protect text on, no-protect text off.
    /// </summary>
    private void InitProtectBtn()
    {
        this.isUseFloorItem = MagicWeaponPanel.UseFloorItem.Use;
        this.mspFastFigth.enabled = true;
        this.mlbProtStr.gameObject.SetActive(true);
        this.mlbNoProtStr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turning protection off goes through a cancel-style prompt; only its OK callback, Confirm,
    /// changes the state.
    /// </summary>
    private void TipCancalProt()
    {
        string content = string.Format(TextManager.GetUIString("ui_FaBaoInfo_quxiaoBaodi"), new object[0]);
        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.style = PromptType.Style.CANCEL;
        promptType.layer = 3;
        promptType.title = string.Empty;
        promptType.callback_ok = new PromptType.CallFunction(this.Confirm);
        promptType.content = content;
        GUIManager.ShowView<SystemPrompt>(promptType);
    }

    /// <summary>
    /// Sets protection off and hides the checkmark; the next star-up request sends 0 for it.
    /// </summary>
    private void Confirm(PromptType data)
    {
        this.isUseFloorItem = MagicWeaponPanel.UseFloorItem.No;
        this.mlbProtStr.gameObject.SetActive(false);
        this.mspFastFigth.enabled = false;
        this.mlbNoProtStr.gameObject.SetActive(true);
    }

    /// <summary>
    /// While protection is off, a tap tries to turn it back on. It is refused with a message when
    /// the rate is already 100, opens the item source panel when protect items are short, and
    /// otherwise sets Use. While protection is on, the tap asks whether to turn it off.
    /// </summary>
    private void ClickProtectBtn()
    {
        if (this.isUseFloorItem == MagicWeaponPanel.UseFloorItem.No)
        {
            MagicWeaponPanel.AttachNodeInfo attachNodeInfo = this.mAttachInfoDic[(int)this.mNowSelectAttachIdx];
            if (attachNodeInfo != null)
            {
                int starUpKey = FaBaoConfigManager.GetStarUpKey((int)this.mNowSelectAttachIdx, attachNodeInfo.mStarNums + 1);
                FaBaoHoleStarUpInfo upStarInfo = FaBaoConfigManager.GetUpStarInfo(starUpKey);
                if (upStarInfo != null)
                {
                    int protectItemCount = PackageDataManager.Instance.GetItemCountByItemId(upStarInfo.mProtectItemId);
                    int protectNeedCount = upStarInfo.mProtectNeedNums;
                    if (attachNodeInfo.mSuccessPer == 100)
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("ui_FaBaoInfo_notUseBaoDiItem"));
                    }
                    else if (protectItemCount < protectNeedCount)
                    {
                        this.PopLinkPanel(upStarInfo.mProtectItemId, this.mbtnFastFight.gameObject.transform.position);
                    }
                    else
                    {
                        this.mlbProtStr.gameObject.SetActive(true);
                        this.isUseFloorItem = MagicWeaponPanel.UseFloorItem.Use;
                        this.mspFastFigth.enabled = true;
                        this.mlbNoProtStr.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            this.TipCancalProt();
        }
    }

    /// <summary>
    /// Compares the tapped object with each known widget in turn, and most branches are
    /// rate-limited by ButtonCoolTimerManager.Click with btnCoolTime. bclickskll is cleared on
    /// entry, so the final OpenOrCloseSkillDes call toggles the description only after a skill icon
    /// tap and hides it after any other.
    /// </summary>
    public void OnClick(GameObject fobj)
    {
        this.bclickskll = false;
        if (fobj == this.mHole_1.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.One);
            }
        }
        else if (fobj == this.mHole_2.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.Two);
            }
        }
        else if (fobj == this.mHole_3.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.Three);
            }
        }
        else if (fobj == this.mHole_4.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.Four);
            }
        }
        else if (fobj == this.mHole_5.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.Five);
            }
        }
        else if (fobj == this.mHole_6.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.Six);
            }
        }
        else if (fobj == this.mHole_7.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.Seven);
            }
        }
        else if (fobj == this.mHole_8.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickHole(MagicWeaponPanel.HoleNo.Eight);
            }
        }
        else if (fobj == this.mbtnStarUp.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                // Without protection only the upgrade items are checked; with protection both
                // counts have to cover the need. A shortfall opens the item source panel at the
                // button instead of sending. The request carries subtype 4, the hole number and
                // the protection flag as 0 or 1, and the outcome returns as message subtype 4.
                MagicWeaponPanel.AttachNodeInfo attachNodeInfo = this.mAttachInfoDic[(int)this.mNowSelectAttachIdx];
                int starUpKey = FaBaoConfigManager.GetStarUpKey((int)this.mNowSelectAttachIdx, attachNodeInfo.mStarNums + 1);
                FaBaoHoleStarUpInfo upStarInfo = FaBaoConfigManager.GetUpStarInfo(starUpKey);
                if (upStarInfo != null)
                {
                    string upItemId = upStarInfo.mUpItemId;
                    int upItemCount = PackageDataManager.Instance.GetItemCountByItemId(upItemId);
                    int upItemNeedCount = upStarInfo.mUpItemNeedNums;
                    if (this.isUseFloorItem == MagicWeaponPanel.UseFloorItem.No)
                    {
                        if (upItemCount < upItemNeedCount)
                        {
                            this.PopLinkPanel(upItemId, this.mbtnStarUp.gameObject.transform.position);
                        }
                        else if (this.mNowSelectAttachIdx != MagicWeaponPanel.HoleNo.NULL)
                        {
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TALISMAN, new object[]
                            {
                                4,
                                (int)this.mNowSelectAttachIdx,
                                (int)this.isUseFloorItem
                            });
                        }
                    }
                    else
                    {
                        int protectItemCount = PackageDataManager.Instance.GetItemCountByItemId(upStarInfo.mProtectItemId);
                        int protectNeedCount = upStarInfo.mProtectNeedNums;
                        if (upItemCount < upItemNeedCount)
                        {
                            this.PopLinkPanel(upItemId, this.mbtnStarUp.gameObject.transform.position);
                        }
                        else if (protectItemCount < protectNeedCount)
                        {
                            this.PopLinkPanel(upStarInfo.mProtectItemId, this.mbtnStarUp.gameObject.transform.position);
                        }
                        else if (this.mNowSelectAttachIdx != MagicWeaponPanel.HoleNo.NULL)
                        {
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TALISMAN, new object[]
                            {
                                4,
                                (int)this.mNowSelectAttachIdx,
                                (int)this.isUseFloorItem
                            });
                        }
                    }
                }
            }
        }
        else if (fobj == this.mbtnFastFight.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.ClickProtectBtn();
            }
        }
        else if (fobj == this.mspStrengthArr.gameObject)
        {
            // Not rate-limited. If no strengthen panel is open, the character panel is closed and
            // the strengthen tab opens on slot mFaBaoEquIdx.
            if (!GUIManager.HasView<StrengthenPanel>())
            {
                GUIManager.DestroyView<CharacterPanel>();
                StrengthenPanel.PanelOpenParam panelOpenParam = new StrengthenPanel.PanelOpenParam();
                panelOpenParam.tab = StrengthenPanel.TABNAME.STRENGTHEN;
                panelOpenParam.index = this.mFaBaoEquIdx;
                GUIManager.ShowView<StrengthenPanel>(panelOpenParam);
            }
        }
        else if (fobj == this.mbtnUp.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                // At the top cloud and order with the level past MaxLevel, only a notice is shown;
                // otherwise the upgrade panel opens unless it is already shown.
                int cloud = 0;
                int order = 0;
                int level = 0;
                this.GetRealData(ref cloud, ref order, ref level);
                if (this.IsMaxLevel(cloud, order, level))
                {
                    this.NoticeStr(TextManager.GetUIString("ui_FaBao_MaxLevel"));
                    return;
                }
                if (!GUIManager.HasView<MagicUpPanel>())
                {
                    GUIManager.ShowView<MagicUpPanel>(null);
                }
            }
        }
        else if (fobj == this.objCloseHoleInfo)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.HoleInfoToLeft();
            }
        }
        else if (fobj == this.mtxSkillInfo.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                this.bclickskll = true;
            }
        }
        else if (fobj == this.mbtnAllStarAdd.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                // The lowest star count across holes decides how many bonus lines are lit.
                int minStar = this.GetMinStar();
                this.ShowAllStartAddInfos(minStar);
            }
        }
        else if (fobj == this.objAllStarAddPanel)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                // Slides the info down and hides the panel in the tween's finish callback.
                this.TweenInOut(false, this.objAllStarAddInfos, delegate
                {
                    this.objAllStarAddPanel.SetActive(false);
                });
            }
        }
        else if (fobj == this.mbtnPreView.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(fobj, this.btnCoolTime))
            {
                // Destroying an open preview first makes the tap reopen it fresh.
                if (GUIManager.HasView<MagicWeaponPreview>())
                {
                    GUIManager.DestroyView<MagicWeaponPreview>();
                }
                GUIManager.ShowView<MagicWeaponPreview>(null);
            }
        }
        else if (this.mAttachInfoDic.ContainsKey((int)this.mNowSelectAttachIdx))
        {
            // Fallback for taps on the parent slot objects of the two cost icons; it opens item
            // tips for the upgrade or protect item of the selected hole's next star.
            MagicWeaponPanel.AttachNodeInfo attachNodeInfo = this.mAttachInfoDic[(int)this.mNowSelectAttachIdx];
            if (attachNodeInfo != null)
            {
                int starUpKey = FaBaoConfigManager.GetStarUpKey((int)this.mNowSelectAttachIdx, attachNodeInfo.mStarNums + 1);
                FaBaoHoleStarUpInfo upStarInfo = FaBaoConfigManager.GetUpStarInfo(starUpKey);
                if (upStarInfo != null && !object.ReferenceEquals(this.mLeftLevelUpItemIcon.transform.parent, null) && !object.ReferenceEquals(this.mRightLevelUpItemIcon.transform.parent, null))
                {
                    if (fobj == this.mLeftLevelUpItemIcon.transform.parent.gameObject)
                    {
                        this.ShowItemInfo(upStarInfo.mUpItemId);
                    }
                    else if (fobj == this.mRightLevelUpItemIcon.transform.parent.gameObject)
                    {
                        this.ShowItemInfo(upStarInfo.mProtectItemId);
                    }
                }
            }
        }
        this.OpenOrCloseSkillDes(this.bclickskll);
    }

    /// <summary>
    /// Releases widget references and the model, stops slide timers, empties state, then removes
    /// the message and property callbacks. InitPanel calls it first.
    /// </summary>
    public void ClearAll()
    {
        this.SetNullPath();
        this.DestroyTimerManger();
        this.ClearDicData();
        this.OnUnRegisterMsg();
        this.UnBindFaBaoProp();
    }

    private void SetNullPath()
    {
        this.mlbTianLv = null;
        this.mspStepLv = null;
        this.mLv = null;
        this.mbtnUp = null;
        this.mbtnStarUp = null;
        this.mLeftLevelUpItemIcon = null;
        this.mLeftLevelUpItemQuality = null;
        this.mlbLeftItemNums = null;
        this.mRightLevelUpItemIcon = null;
        this.mRightLevelUpItemQuality = null;
        this.mlbRightItemNums = null;
        this.mlbSuccessPer = null;
        this.mlbProtStr = null;
        this.mtxLeftBackBagua = null;
        // The model is destroyed through AssemblerControl before its reference is dropped.
        AssemblerControl.DestoryAssembleModel(this.model);
        this.modelParent = null;
        this.model = null;
        this.objAllStarAddInfos = null;
        this.objAllStarAddPanel = null;
        this.mbtnAllStarAdd = null;
        this.mlblShowTotalDamage = null;
        // Entries are set to null before the list is cleared, so GetPerfabsPath can refill it from
        // index 0.
        for (int i = 0; i < this.mStarsList.Count; i++)
        {
            this.mStarsList[i] = null;
        }
        this.mStarsList.Clear();
        for (int j = 0; j < this.AllStarLabelList.Count; j++)
        {
            this.AllStarLabelList[j] = null;
        }
        this.AllStarLabelList.Clear();
        this.dicStarAll.Clear();
    }

    /// <summary>
    /// Protection ends up No here; a hole tap sets it back to Use.
    /// </summary>
    private void ClearDicData()
    {
        this.mAttachInfoDic.Clear();
        this.mLeftStarNumDic.Clear();
        this.mAllHolePropDic.Clear();
        this.mNowSelectAttachIdx = MagicWeaponPanel.HoleNo.NULL;
        this.isUseFloorItem = MagicWeaponPanel.UseFloorItem.No;
        if (this.mFaBaoLvInfo != null)
        {
            this.mFaBaoLvInfo.ClearData();
        }
    }

    /// <summary>
    /// Resolves widgets under m_fatherTrans by fixed paths in a set order. The first missing path
    /// returns at once and leaves that field and all later ones unassigned, so the hierarchy must
    /// contain every node. Some GetComponent results are checked too, and a null one stops the
    /// lookup the same way.
    /// </summary>
    private void GetPerfabsPath()
    {
        Transform child = this.m_fatherTrans.FindChild("LeftPartNode/fabaoInfoNode/chongTianLv");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbTianLv = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/fabaoInfoNode/stepLv");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mspStepLv = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/fabaoInfoNode/LvSprite/lvLabel");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mLv = child.GetComponent<UINumLabel>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/StrengthNode/lv");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbStrengthLv = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/StrengthNode/SkillInfoBtn");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mspStrengthArr = child.GetComponent<UIButton>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/percentNode/LevelUpBtn");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mbtnUp = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/PreviewBtn");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mbtnPreView = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mbtnAllStarAdd = child.GetComponent<UIButton>();
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.objAllStarAddInfos = child.gameObject;
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.objAllStarAddPanel = child.gameObject;
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo1");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        // Labels are added in pairs, lblinfoN and then its child of the same name, giving 22
        // entries for N from 1 to 11.
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo1/lblinfo1");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo2");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo2/lblinfo2");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo3");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo3/lblinfo3");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo4");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo4/lblinfo4");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo5");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo5/lblinfo5");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo6");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo6/lblinfo6");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo7");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo7/lblinfo7");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo8");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo8/lblinfo8");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo9");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo9/lblinfo9");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo10");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo10/lblinfo10");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo11");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/AllStartAddInfos/Panel/Infos/lblinfo11/lblinfo11");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.AllStarLabelList.Add(child.GetComponent<UILabel>());
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/AllStarAddBtn/lblShowTotalDamage");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlblShowTotalDamage = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/UpBtn");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mbtnStarUp = child.GetComponent<UIButton>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/starUpMax");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mspStarUpMax = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarPropNode/rightLb");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbNextPropTitle = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarPropNode/leftLb");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mblNowPropTitle = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/SucceedSprite");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.succeedSprite = child.GetComponent<UISprite>();
        // The success or failure sprite starts hidden until ShowSucceedSprite runs.
        this.succeedSprite.gameObject.SetActive(false);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltLeft/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mLeftLevelUpItemIcon = child.GetComponent<UITexture>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltLeft/Quality");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mLeftLevelUpItemQuality = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltLeft/name");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbLeftItemNums = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltLeft/itemName");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbLeftItemName = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltRight/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mRightLevelUpItemIcon = child.GetComponent<UITexture>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltRight/Quality");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mRightLevelUpItemQuality = child.GetComponent<UISprite>();
        // The slot roots are what DisShowStarUp and DisShowProtInfo toggle and move, and what
        // OnClick matches as the item tip targets.
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltLeft");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mLeftItemNode = child.gameObject;
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltRight");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mRightItemNode = child.gameObject;
        // Close catcher; it is active only while the hole view is fully open.
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/dianJiShouHui");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.objCloseHoleInfo = child.gameObject;
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltRight/name");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbRightItemNums = child.GetComponent<UILabel>();
        if (object.ReferenceEquals(this.mlbRightItemNums, null))
        {
            return;
        }
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltRight/itemName");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbRightItemName = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltRight/ChooseToggle");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mbtnFastFight = child.GetComponent<UIButton>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/SoltRight/ChooseToggle/Checkmark");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mspFastFigth = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/successPerLb");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbSuccessPer = child.GetComponent<UILabel>();
        if (object.ReferenceEquals(this.mlbSuccessPer, null))
        {
            return;
        }
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/baodiLb");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbProtStr = child.GetComponent<UILabel>();
        if (object.ReferenceEquals(this.mlbProtStr, null))
        {
            return;
        }
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarUpNode/baodiLb_2");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbNoProtStr = child.GetComponent<UILabel>();
        if (object.ReferenceEquals(this.mlbNoProtStr, null))
        {
            return;
        }
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarPropNode/NowScrollView/Grid");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mgdNowProp = child.GetComponent<UIGrid>();
        // The two right-side roots switched by ShowRight_FaBaoOrHole and SetTweenObjAct.
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mobjHoleNode = child.gameObject;
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mobjFaBaoNode = child.gameObject;
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/basePropNode/ScrollView/Grid");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mgdBaseProp = child.GetComponent<UIGrid>();
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/lvPropNode/ScrollView/Grid");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mgdLvProp = child.GetComponent<UIGrid>();
        child = this.m_fatherTrans.FindChild("RightPartNode/FaBaoInfoNode/baGuaPropNode/ScrollView/Grid");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mgdAllHoleProp = child.GetComponent<UIGrid>();
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_0");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        // Star_0 to Star_19 are added in order, so list index equals the number in the node name.
        UISprite starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_1");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_2");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_3");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_4");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_5");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_6");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_7");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_8");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_9");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_10");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_11");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_12");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_13");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_14");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_15");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_16");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_17");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_18");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/Stars/Star_19");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        starSprite = child.GetComponent<UISprite>();
        this.mStarsList.Add(starSprite);
        // Keys 1 to MaxHoleNums match the HoleNo values. A missing child ends the lookup and
        // leaves later holes and the remaining widgets unset.
        for (int i = 1; i <= FaBaoConfigManager.MaxHoleNums; i++)
        {
            MagicWeaponPanel.LeftStarInfo leftStarInfo = new MagicWeaponPanel.LeftStarInfo();
            child = this.m_fatherTrans.FindChild(UtilTools.StringBuilder(new object[]
            {
                "LeftPartNode/attachNode/AttachBtn_",
                i,
                "/starNums"
            }));
            if (object.ReferenceEquals(child, null))
            {
                return;
            }
            leftStarInfo.mlbStarNum = child.GetComponent<UILabel>();
            if (object.ReferenceEquals(leftStarInfo.mlbStarNum, null))
            {
                return;
            }
            child = this.m_fatherTrans.FindChild(UtilTools.StringBuilder(new object[]
            {
                "LeftPartNode/attachNode/AttachBtn_",
                i,
                "/StarSp"
            }));
            if (object.ReferenceEquals(child, null))
            {
                return;
            }
            leftStarInfo.mspStar = child.GetComponent<UISprite>();
            if (object.ReferenceEquals(leftStarInfo.mspStar, null))
            {
                return;
            }
            child = this.m_fatherTrans.FindChild(UtilTools.StringBuilder(new object[]
            {
                "LeftPartNode/attachNode/AttachBtn_",
                i,
                "/chooseSp"
            }));
            if (object.ReferenceEquals(child, null))
            {
                return;
            }
            leftStarInfo.mspChoose = child.GetComponent<UISprite>();
            if (object.ReferenceEquals(leftStarInfo.mspChoose, null))
            {
                return;
            }
            this.mLeftStarNumDic.Add(i, leftStarInfo);
        }
        // The icon under each AttachBtn_n is the tap target that OnClick compares against for hole
        // n.
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_1/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_1 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_2/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_2 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_3/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_3 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_4/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_4 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_5/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_5 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_6/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_6 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_7/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_7 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/attachNode/AttachBtn_8/icon");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mHole_8 = child.GetComponent<UISprite>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/SkillInfoBtn");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mtxSkillInfo = child.GetComponent<UITexture>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/percentNode/PowerPercent");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mSlider = child.GetComponent<UISlider>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/percentNode/lbItem");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbItemNum = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/percentNode/LvSprite/lvLabel");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbFabaoLv = child.GetComponent<UINumLabel>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/fabaoModelNode");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.modelParent = child.gameObject;
        child = this.m_fatherTrans.FindChild("RightPartNode/holeInfoNode/StarNode/titleNode/AddProplLabel");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        this.mlbStarsName = child.GetComponent<UILabel>();
        child = this.m_fatherTrans.FindChild("LeftPartNode/leftBack/back1");
        if (object.ReferenceEquals(child, null))
        {
            return;
        }
        // Container and label of the skill description that OpenOrCloseSkillDes toggles and fills.
        this.SkillInfoObj = this.m_fatherTrans.FindChild("LeftPartNode/MagicSkillDes").gameObject;
        this.SkillInfo = this.m_fatherTrans.FindChild("LeftPartNode/MagicSkillDes/MagicSkillDes").GetComponent<UILabel>();
        this.mtxLeftBackBagua = child.GetComponent<UITexture>();
        // Loads the left background texture by name from the UI background path.
        UtilTools.SetMainTexture(this.mtxLeftBackBagua, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.UIBGTexPath,
            "baguabeijing"
        }));
    }

    /// <summary>
    /// Holes at 3, 5 and 2 stars return 2. No hole data returns 0. The start value 100 caps the
    /// result.
    /// </summary>
    private int GetMinStar()
    {
        if (this.mAttachInfoDic == null || this.mAttachInfoDic.Count == 0)
        {
            return 0;
        }
        int minStar = 100;
        foreach (KeyValuePair<int, MagicWeaponPanel.AttachNodeInfo> entry in this.mAttachInfoDic)
        {
            if (minStar > entry.Value.mStarNums)
            {
                minStar = entry.Value.mStarNums;
            }
        }
        return minStar;
    }

    /// <summary>
    /// Below 1 star it shows 0 and 0 in grey. Otherwise every package configured for the minimum
    /// star is summed, and DecHurtRate and AddHurtRate are shown divided by 100 in red; 250 is
    /// shown as 2.5. With no config for that star the label is left as it was.
    /// </summary>
    private void ShowAllStartAddDamage()
    {
        int minStar = this.GetMinStar();
        if (minStar < 1)
        {
            this.mlblShowTotalDamage.text = TextManager.GetString("ui_FaBaoInfo_xingjishuxing", new object[]
            {
                0,
                0
            });
            this.mlblShowTotalDamage.color = ColorDefine.Grey;
            return;
        }
        List<FaBaoStarAll> faBaoStarAll = FaBaoConfigManager.GetFaBaoStarAll(minStar);
        if (faBaoStarAll == null || faBaoStarAll.Count < 1)
        {
            return;
        }
        PropPack package = null;
        this.dicStarAll.Clear();
        for (int i = 0; i < faBaoStarAll.Count; i++)
        {
            package = PropManager.GetFaBaoPropPack(faBaoStarAll[i].strPropNum);
            this.GetStarAllDamage(package);
        }
        int decHurtRate = 0;
        int addHurtRate = 0;
        if (this.dicStarAll != null && this.dicStarAll.Count > 0)
        {
            if (this.dicStarAll.ContainsKey("DecHurtRate"))
            {
                decHurtRate = this.dicStarAll["DecHurtRate"];
            }
            if (this.dicStarAll.ContainsKey("AddHurtRate"))
            {
                addHurtRate = this.dicStarAll["AddHurtRate"];
            }
            this.mlblShowTotalDamage.text = TextManager.GetString("ui_FaBaoInfo_xingjishuxing", new object[]
            {
                decHurtRate * 0.01f,
                addHurtRate * 0.01f
            });
            this.mlblShowTotalDamage.color = ColorDefine.Red;
        }
    }

    /// <summary>
    /// Labels turn green in pairs up to the minimum star rounded up to even: 3 gives 3 + 1 = 4
    /// labels (two pairs) and 4 gives 4. At 20 the last pair, indexes 20 and 21, is lit as well. At
    /// 0 the colours are left as they were. The info then slides in.
    /// </summary>
    private void ShowAllStartAddInfos(int iMinStar)
    {
        if (iMinStar > 0)
        {
            int litCount = iMinStar % 2;
            litCount += iMinStar;
            for (int i = 0; i < this.AllStarLabelList.Count; i++)
            {
                if (i < litCount)
                {
                    this.AllStarLabelList[i].color = ColorDefine.Green;
                }
                else
                {
                    this.AllStarLabelList[i].color = ColorDefine.Grey;
                }
            }
            if (iMinStar == 20)
            {
                this.AllStarLabelList[20].color = ColorDefine.Green;
                this.AllStarLabelList[21].color = ColorDefine.Green;
            }
        }
        this.TweenInOut(true, this.objAllStarAddInfos, null);
    }

    /// <summary>
    /// Tweening in activates the panel and moves obj to y 339 over 0.4 seconds. Tweening out moves
    /// it to y -400 and runs del when the tween finishes.
    /// </summary>
    private void TweenInOut(bool tweenIn, GameObject obj, EventDelegate.Callback del = null)
    {
        Vector3 targetPos = Vector3.zero;
        if (tweenIn)
        {
            targetPos.y = 339f;
            this.objAllStarAddPanel.SetActive(true);
            TweenerManager.Instance.BeginPosition(obj, 0.4f, targetPos, string.Empty, 0f);
        }
        else
        {
            targetPos.y = -400f;
            CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(obj, 0.4f, targetPos, string.Empty, 0f);
            cTweenPosition.callback = del;
        }
    }

    /// <summary>
    /// With ock true the description toggles: a visible one is cleared and hidden, and a hidden one
    /// is built from the current and next skill and shown. With ock false it is cleared and hidden.
    /// </summary>
    private void OpenOrCloseSkillDes(bool ock)
    {
        if (ock)
        {
            bool activeSelf = this.SkillInfoObj.activeSelf;
            if (activeSelf)
            {
                this.SkillInfo.text = string.Empty;
            }
            else
            {
                int cloud = 0;
                int order = 0;
                int level = 0;
                this.GetRealData(ref cloud, ref order, ref level);
                // Cloud and order are clamped to their maxima before the skill lookup.
                if (cloud > FaBaoConfigManager.MaxCloud)
                {
                    cloud = FaBaoConfigManager.MaxCloud;
                }
                if (order > FaBaoConfigManager.MaxOrder)
                {
                    order = FaBaoConfigManager.MaxOrder;
                }
                bool nextCloud = false;
                bool nextOrder = false;
                this.BCloudOrder(ref nextCloud, ref nextOrder);
                string skillText = string.Empty;
                RoleEquipmentInfo roleEquipmentInfo = Instance.Get<RoleEquipmentInfo>();
                if (roleEquipmentInfo != null)
                {
                    PackItemInfo faBaoEquip = roleEquipmentInfo.GetEquipDataByIndex(this.mFaBaoEquIdx);
                    if (faBaoEquip == null)
                    {
                        LogSystem.Log(new object[]
                        {
                            "itemifo is null"
                        });
                        return;
                    }
                    FaBaoSkillInfo faBaoSkillInfo = FaBaoConfigManager.GetFaBaoSkillInfo(faBaoEquip.itemId, cloud, order);
                    if (faBaoSkillInfo == null)
                    {
                        LogSystem.LogWarning(new object[]
                        {
                            string.Concat(new object[]
                            {
                                "ReadPropPack is faild ",
                                faBaoEquip.itemId,
                                "mSkyLv",
                                cloud,
                                "mStepLv",
                                order
                            })
                        });
                        return;
                    }
                    PropPack skillDescPropPack = PropManager.GetSkillDescPropPack(faBaoSkillInfo.MagicSkillID);
                    if (skillDescPropPack == null)
                    {
                        LogSystem.LogWarning(new object[]
                        {
                            "ReadPropPack is faild " + faBaoSkillInfo.MagicSkillID
                        });
                        return;
                    }
                    // The next skill comes from GetNextSkillID, using BCloudOrder's flag for a
                    // cloud step. Any missing info or pack logs a message and returns before the
                    // view is shown.
                    FaBaoSkillInfo nextSkillInfo = this.GetNextSkillID(nextCloud, faBaoEquip.itemId, cloud, order);
                    if (nextSkillInfo == null)
                    {
                        LogSystem.LogWarning(new object[]
                        {
                            string.Concat(new object[]
                            {
                                "ReadPropPack is faild ",
                                faBaoEquip.itemId,
                                "mSkyLv",
                                cloud,
                                "mStepLv",
                                order
                            })
                        });
                        return;
                    }
                    PropPack nextSkillDescPack = PropManager.GetSkillDescPropPack(nextSkillInfo.MagicSkillID);
                    if (nextSkillDescPack == null)
                    {
                        LogSystem.LogWarning(new object[]
                        {
                            "ReadPropPack is faild " + nextSkillInfo.MagicSkillID
                        });
                        return;
                    }
                    // Builds a yellow current header, the current description, a blank line, a
                    // yellow next header and the next description. The next description gets order
                    // 1 after a cloud step and order+1 otherwise.
                    skillText = UtilTools.StringBuilder(new object[]
                    {
                        LabelTool.YellowString(TextManager.GetUIString("UI234103")),
                        "\n",
                        this.ShowSkillDes(TextManager.GetUIString(faBaoSkillInfo.UIdes), skillDescPropPack, cloud, order),
                        "\n\n",
                        LabelTool.YellowString(TextManager.GetUIString("UI234104")),
                        "\n",
                        this.ShowSkillDes(TextManager.GetUIString(nextSkillInfo.UIdes), nextSkillDescPack, cloud, nextCloud ? 1 : (order + 1))
                    });
                    this.SkillInfo.text = skillText;
                }
            }
            // Toggles on the state read before building, so a visible description is hidden and a
            // hidden one shown.
            this.SkillInfoObj.gameObject.SetActive(!activeSelf);
        }
        else
        {
            this.SkillInfo.text = string.Empty;
            this.SkillInfoObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A cloud step or an order at MaxOrder moves to the next cloud with order 1 while the cloud is
    /// below MaxCloud; otherwise the order goes up by 1. At the top cloud with order at MaxOrder,
    /// the current cloud and order are looked up unchanged.
    /// </summary>
    private FaBaoSkillInfo GetNextSkillID(bool bcloud, string equipid, int cloud, int order)
    {
        FaBaoSkillInfo faBaoSkillInfo = null;
        if (bcloud)
        {
            if (cloud < FaBaoConfigManager.MaxCloud)
            {
                cloud++;
                order = 1;
            }
        }
        else if (order >= FaBaoConfigManager.MaxOrder)
        {
            if (cloud < FaBaoConfigManager.MaxCloud)
            {
                cloud++;
                order = 1;
            }
        }
        else
        {
            order++;
        }
        faBaoSkillInfo = FaBaoConfigManager.GetFaBaoSkillInfo(equipid, cloud, order);
        return faBaoSkillInfo;
    }

    /// <summary>
    /// Only a level of exactly MaxLevel+1 sets flags. bo is set, but at MaxOrder it is cleared
    /// again, and bc is set when the cloud is from 0 up to below MaxCloud. At MaxOrder with such a
    /// cloud the result is bc true and bo false.
    /// </summary>
    private void BCloudOrder(ref bool bc, ref bool bo)
    {
        int cloud = 0;
        int order = 0;
        int level = 0;
        this.GetRealData(ref cloud, ref order, ref level);
        if (level == FaBaoConfigManager.MaxLevel + 1)
        {
            bo = true;
            if (order == FaBaoConfigManager.MaxOrder)
            {
                if (cloud > -1 && cloud < FaBaoConfigManager.MaxCloud)
                {
                    bc = true;
                }
                bo = false;
            }
        }
    }

    /// <summary>
    /// Format arguments are cloud, order, then each pack value in red in key order, so the template
    /// uses {0} and {1} for cloud and order and {2} upward for values. A pack with 2 keys gives 4
    /// arguments. A null pack gives an empty string.
    /// </summary>
    private string ShowSkillDes(string uistring, PropPack currentPack, int cloud, int order)
    {
        string result = string.Empty;
        if (currentPack != null && currentPack.Keys != null)
        {
            int count = currentPack.Keys.Count;
            count += 2;
            string[] formatArgs = new string[count];
            int index = 0;
            formatArgs[index++] = cloud.ToString();
            formatArgs[index++] = order.ToString();
            foreach (string propName in currentPack.Keys)
            {
                formatArgs[index] = LabelTool.RedString(currentPack.GetPropValue(propName).ToString());
                index++;
            }
            result = string.Format(uistring, formatArgs);
        }
        int currentCloud = 0;
        int currentOrder = 0;
        int currentLevel = 0;
        this.GetRealData(ref currentCloud, ref currentOrder, ref currentLevel);
        // Applies only when the role is at the absolute top and the passed order exceeds MaxOrder,
        // which happens for the next description built with order+1.
        if (this.IsMaxLevel(currentCloud, currentOrder, currentLevel) && order > FaBaoConfigManager.MaxOrder)
        {
            result = TextManager.GetUIString("ui_FaBao_MaxLevel");
        }
        return result;
    }

    /// <summary>
    /// Makes sure the SystemText view exists, then hands it the text through OnCallSystemText1.
    /// </summary>
    public void NoticeStr(string text)
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>(null);
        }
        GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(this.OnCallSystemText1), new object[]
        {
            text
        });
    }

    /// <summary>
    /// Pushes a pooled, non-top prompt with no style; args[0] has to be the string.
    /// </summary>
    public void OnCallSystemText1(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        string content = (string)args[0];
        if (systemText != null)
        {
            PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            promptType.top = false;
            promptType.content = content;
            promptType.style = PromptType.Style.NONE;
            systemText.AddText(promptType);
        }
    }

    /// <summary>
    /// Same test as FaBaoLvInfo.IsMaxLevel, applied to values read fresh from the role.
    /// </summary>
    private bool IsMaxLevel(int cloud, int order, int level)
    {
        return cloud == FaBaoConfigManager.MaxCloud && order == FaBaoConfigManager.MaxOrder && level > FaBaoConfigManager.MaxLevel;
    }

    /// <summary>
    /// Reads the three values straight from the role data. Each starts at -1 and is returned as the
    /// query leaves it.
    /// </summary>
    private void GetRealData(ref int c, ref int o, ref int l)
    {
        int cloud = -1;
        int order = -1;
        int level = -1;
        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanLevel", ref level);
        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanOrder", ref order);
        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanCloud", ref cloud);
        c = cloud;
        o = order;
        l = level;
    }

    /// <summary>
    /// Returns only when the data object is null and the model name is empty together. Slot 11
    /// supplies the item id. A model already loaded under the same wing model name is kept;
    /// otherwise a load starts and OnFaBaoModeComplete places the result.
    /// </summary>
    private void LoadFaBaoModel()
    {
        IGameSceneObj dataObject = ObjectManager.mRole.mDataObject;
        string modelName = ObjectManager.mRole.mstrModel;
        if (dataObject == null && string.IsNullOrEmpty(modelName))
        {
            return;
        }
        string itemId = string.Empty;
        PackItemInfo faBaoEquip = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(11);
        itemId = faBaoEquip.itemId;
        if (string.IsNullOrEmpty(itemId))
        {
            return;
        }
        string wingModel = AssemblerControl.GetWingModel(modelName, itemId);
        if (string.IsNullOrEmpty(wingModel))
        {
            return;
        }
        if (this.model != null)
        {
            if (!string.Equals(this.model.name, wingModel))
            {
                ResourceManager.LoadModel(UtilTools.StringBuilder(new object[]
                {
                    ResourceDefine.WeaponPath,
                    wingModel
                }), wingModel, new ResourceManager.ModelCallBackArgs(this.OnFaBaoModeComplete), true, new object[]
                {
                    wingModel
                });
            }
            return;
        }
        ResourceManager.LoadModel(UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.WeaponPath,
            wingModel
        }), wingModel, new ResourceManager.ModelCallBackArgs(this.OnFaBaoModeComplete), true, new object[]
        {
            wingModel
        });
    }

    /// <summary>
    /// Replaces the old model and names the new one after the wing model, which is the name
    /// LoadFaBaoModel compares against. Placement comes from a job config written as
    /// x,y,z;sx,sy,sz. Without two parts of three numbers each, the model stays unplaced but is
    /// still parented and shown.
    /// </summary>
    private void OnFaBaoModeComplete(GameObject go, params object[] args)
    {
        if (args == null || args.Length < 1)
        {
            return;
        }
        string modelName = args[0] as string;
        if (go == null || string.IsNullOrEmpty(modelName))
        {
            return;
        }
        if (this.model != null)
        {
            DestroyUtils.GameDestory(this.model);
        }
        this.model = go;
        this.model.name = modelName;
        // The scale the model loaded with, used later to size particles; values below 0.01 count
        // as 1.
        float loadedScale = this.model.transform.localScale.x;
        if (loadedScale < 0.01f)
        {
            loadedScale = 1f;
        }
        this.model.transform.parent = this.modelParent.transform;
        string configValue = GameConfigManager.GetConfigDataById("FaBaoPanel_Pos_Scale_job_" + this.mMyJob);
        string[] parts = UtilTools.Split(configValue, ';', 0);
        if (parts.Length == 2)
        {
            string[] position = UtilTools.Split(parts[0], ',', 0);
            string[] scale = UtilTools.Split(parts[1], ',', 0);
            if (position.Length == 3 && scale.Length == 3)
            {
                Vector3 localPosition = Vector3.zero;
                Vector3 localScale = Vector3.zero;
                localPosition.x = UtilTools.FloatParse(position[0], 0f);
                localPosition.y = UtilTools.FloatParse(position[1], 0f);
                localPosition.z = UtilTools.FloatParse(position[2], 0f);
                localScale.x = UtilTools.FloatParse(scale[0], 0f);
                localScale.y = UtilTools.FloatParse(scale[1], 0f);
                localScale.z = UtilTools.FloatParse(scale[2], 0f);
                this.model.transform.localPosition = localPosition;
                // Only the x component of the configured scale is used, as a uniform scale.
                this.model.transform.localScale = Vector3.one * localScale.x;
                AnimationProxy animationProxy = this.model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(animationProxy, ActionName.AC_STAND, string.Empty, null);
                UtilTools.ChangeShader(this.model);
                Instance.Get<LightShaderConst>().SetLightConst(4);
                // scaleFactor is the model's world x scale relative to its loaded scale, so
                // particles shrink or grow with it. Effects that finish loading later receive the
                // same factor in their completion callback.
                float scaleFactor = Mathf.Abs(this.model.transform.localToWorldMatrix.m00) / loadedScale;
                NGUITools.AdjustParticlesToUI(this.model, scaleFactor);
                ModelLoadEffect[] loadEffects = this.model.GetComponentsInChildren<ModelLoadEffect>(true);
                if (loadEffects != null && loadEffects.Length > 0)
                {
                    for (int i = 0; i < loadEffects.Length; i++)
                    {
                        loadEffects[i].LoadModelComplete = delegate(GameObject effect)
                        {
                            if (effect)
                            {
                                NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                UtilTools.SetModelEffectRenderQueneByUI(effect, 2);
                            }
                        };
                    }
                }
                // Layer and render queue settings place the model with the UI effects.
                UtilTools.SetLayer(this.model, LayerMask.NameToLayer("UIEffect"));
                UtilTools.SetModelEffectRenderQueneByUI(this.model, 1);
            }
        }
        // Hidden now and shown one frame later by RefreshModel.
        this.model.SetActive(false);
        AsyncTrigger.CreateFrameTrigger(1, new AsyncTrigger.OnTrigger(this.RefreshModel), null);
    }

    private void RefreshModel(VarStore args)
    {
        this.model.SetActive(true);
    }

    /// <summary>
    /// Registers a creation callback that keeps the tip's model visible, then opens the tip for the
    /// item. Unknown ids open nothing.
    /// </summary>
    private void ShowItemInfo(string itemID)
    {
        GUIManager.CallCreateViewFunc<ItemTipPanel>(new GUIManager.OnCallView(this.OnCallCreateViewFunc), new object[0]);
        PackItemInfo packItemInfo = new PackItemInfo();
        ItemInfo itemInfo = ItemManager.GetItemInfo(itemID);
        if (itemInfo != null)
        {
            packItemInfo.itemId = itemID;
            packItemInfo.iconPath = UtilTools.StringBuilder(new object[]
            {
                ResourceDefine.IconItemPath,
                itemInfo.strPhoto
            });
            packItemInfo.quality = itemInfo.iColorLevel;
            GUIManager.ShowView<ItemTipPanel>(packItemInfo);
        }
    }

    private void OnCallCreateViewFunc(IView pView, params object[] args)
    {
        ItemTipPanel itemTipPanel = pView as ItemTipPanel;
        if (itemTipPanel != null)
        {
            itemTipPanel.bHideModel = false;
        }
    }

    /// <summary>
    /// Looks up a link of type 1 for the item. Without one, an alert about the missing item shows
    /// instead of the link panel.
    /// </summary>
    private void PopLinkPanel(string itemID, Vector3 clickPos)
    {
        LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(1, itemID);
        if (linkVo == null)
        {
            PetTool.Alert(TextManager.GetUIString("ui_fabao_needProtItem"));
            return;
        }
        LinkTipPanel.Show(linkVo, clickPos, "MagicWeaponPanel", true);
    }

    /// <summary>
    /// Plays the scale tween from the start, then ShowSucceedSpriteEnd fades the sprite out when
    /// the tween finishes.
    /// </summary>
    private void ShowSucceedSprite(string spriteName)
    {
        this.succeedSprite.spriteName = spriteName;
        this.succeedSprite.MakePixelPerfect();
        this.succeedSprite.alpha = 1f;
        this.succeedSprite.gameObject.SetActive(true);
        TweenScale tweenScale = this.succeedSprite.GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        tweenScale.SetOnFinished(new EventDelegate.Callback(this.ShowSucceedSpriteEnd));
    }

    /// <summary>
    /// The fade runs only if the sprite has a TweenAlpha component.
    /// </summary>
    private void ShowSucceedSpriteEnd()
    {
        TweenAlpha tweenAlpha = this.succeedSprite.GetComponent<TweenAlpha>();
        if (tweenAlpha)
        {
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }

    /// <summary>
    /// Flashes the name and value labels of every row in the level grid. Rows with fewer than two
    /// scripts, or labels without LabelBlingEffect, are skipped.
    /// </summary>
    private void SetBlingEffect_LvProp()
    {
        int count = this.mgdLvProp.mDataSource.Count;
        if (this.mgdLvProp != null)
        {
            for (int i = 0; i < count; i++)
            {
                UIGridItem customGridItem = this.mgdLvProp.GetCustomGridItem(i);
                if (customGridItem != null && customGridItem.mScripts.Length >= 2)
                {
                    UILabel nameLabel = customGridItem.mScripts[0] as UILabel;
                    UILabel valueLabel = customGridItem.mScripts[1] as UILabel;
                    if (nameLabel != null && valueLabel != null)
                    {
                        LabelBlingEffect nameBling = nameLabel.GetComponent<LabelBlingEffect>();
                        if (nameBling != null)
                        {
                            nameBling.PlayEffect(0);
                        }
                        LabelBlingEffect valueBling = valueLabel.GetComponent<LabelBlingEffect>();
                        if (valueBling != null)
                        {
                            valueBling.PlayEffect(0);
                        }
                    }
                }
            }
        }
    }

    private void SetBlingEffect_AllHoleProp()
    {
    }

    /// <summary>
    /// Same flash as SetBlingEffect_LvProp, applied to the per-hole property grid after a
    /// successful star-up.
    /// </summary>
    private void SetBlingEffect_HoleUpProp()
    {
        int count = this.mgdNowProp.mDataSource.Count;
        if (this.mgdNowProp != null)
        {
            for (int i = 0; i < count; i++)
            {
                UIGridItem customGridItem = this.mgdNowProp.GetCustomGridItem(i);
                if (customGridItem != null && customGridItem.mScripts.Length >= 2)
                {
                    UILabel nameLabel = customGridItem.mScripts[0] as UILabel;
                    UILabel valueLabel = customGridItem.mScripts[1] as UILabel;
                    if (nameLabel != null && valueLabel != null)
                    {
                        LabelBlingEffect nameBling = nameLabel.GetComponent<LabelBlingEffect>();
                        if (nameBling != null)
                        {
                            nameBling.PlayEffect(0);
                        }
                        LabelBlingEffect valueBling = valueLabel.GetComponent<LabelBlingEffect>();
                        if (valueBling != null)
                        {
                            valueBling.PlayEffect(0);
                        }
                    }
                }
            }
        }
    }
}
