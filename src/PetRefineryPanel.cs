/*
 * Drives a pet refinery sub-panel: it shows the pet's growth-value tier with five jewel diamonds,
 * its base and added properties with their increases, an owned soul count against the tier's
 * required sum, and the material needed to refine, and it sends rebirth custom messages for
 * single, automatic and quality-raise requests. OnStart caches widgets by hierarchy path; OnShow
 * stores the PetInfoVo and the next quality id, then Init fills every section and registers the
 * soul binding and the package callback. Automatic mode is a loop: StartAutooRefinery sends one
 * request, a package update calls RefreshRefinery, which arms the "StartAutooRefinery" delay
 * timer, whose callback calls StartAutooRefinery again while isAuto holds. mBeforeGrowValue and
 * mIsUp carry the last growth change from the growth refresh to PropPlayBlingEffect, which
 * consumes it.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class PetRefineryPanel : SubUIObject
{
	#region 私有变量

	/// <summary>
	/// Diamond sprites under Item2, filled in OnStart in slot order 1 to 5; ShowDiamonds writes to
	/// them only in the tier-change branch of RefreshGrowUpValueAndProp.
	/// </summary>
	private List<UISprite> mNextGrowDiamList = new List<UISprite>();
	/// <summary>
	/// Diamond sprites under Item1 in slot order 1 to 5; the normal branch of
	/// RefreshGrowUpValueAndProp and OnTweenFinish pass them to ShowDiamonds.
	/// </summary>
	private List<UISprite> mCurGrowDiamList = new List<UISprite>();
	
	/// <summary>
	/// The three base-property lists are filled in the same row order (BaseProp1..3), so index i in
	/// RefreshBaseProperty addresses one row across the title, value and increase labels.
	/// </summary>
	private List<UILabel> mBasePropNameList = new List<UILabel>();
	private List<UILabel> mBasePropValueList = new List<UILabel>();
	private List<UILabel> mBasePropValueList_add = new List<UILabel>(); //颜色最后代表的是增加的值

	/// <summary>
	/// The added-property lists all hold nine rows (Prop1..9) in the same order; index j in
	/// RefreshAddProp addresses the row object and its title, value and increase labels together.
	/// </summary>
	private List<UILabel> mAddPropNameList = new List<UILabel>();
	private List<GameObject> mAddObjList = new List<GameObject>();
	private List<UILabel> mAddPropValueList = new List<UILabel>();
	private List<UILabel> mAddPropValueList_add = new List<UILabel>(); //颜色最后代表的是增加的值

	/// <summary>
	/// Sprites from each row's "Up" child, gathered in OnStart in the same row order as the name
	/// and value lists.
	/// </summary>
	private List<UISprite> mBasePropArrowList = new List<UISprite>();
	private List<UISprite> mAddPropArrowList = new List<UISprite>();

	/// <summary>
	/// Sprite names set on mGrowArrow when the growth value rises (UP_ARROW) or falls (DOWN_ARROW)
	/// since the last refresh.
	/// </summary>
	const string UP_ARROW = "lvjiantou";
	const string DOWN_ARROW = "hongjiantou";

	/// <summary>
	/// Root object of the material display; OnClick compares the clicked object with it to open the
	/// item tip.
	/// </summary>
	private GameObject mRefineryMaterail;
	private GameObject mPreviewBtn;
	private GameObject mGrowUpItems;
	/// <summary>
	/// Label in Item2 that, in the tier-change branch, shows the tier after the next one, or the
	/// "uiReLife_next_grow_none" text when there is none.
	/// </summary>
	private UILabel mDoubleNextGrowValue;
	private UILabel mCurGrowValue;
	private UILabel mNextGrowValue;
	/// <summary>
	/// Hidden in OnStart, shown at depth 500 while automatic mode runs, and hidden again by
	/// StopAutooRefinery.
	/// </summary>
	private UIPanel mPanMask;
	private UITable addUITable; //附加属性变化时会添加新的属性需要重新布局
	private UISlider mSoulSlider;
	private UILabel mSoulValue;
	private UIButton mGrowQualityBtn;
    private UITexture mRefineryMaterailIcon;
    private UISprite mRefineryMaterailQuality;
    private UILabel mRefineryMaterailName;
    private UILabel mRefineryMaterailNum;
    private UIButton mRefineryBtn;
    private UIButton mAutoRefineryBtn;
    private UILabel mAutoRefineryLbl;
    /// <summary>
    /// Set by OnShow; nearly every refresh and click path checks it for null before reading the
    /// pet.
    /// </summary>
    private PetInfoVo mPetInfoVo;

    private UISprite mGrowArrow;
    /// <summary>
    /// Growth value seen by the last normal-branch refresh; it starts at 0, so the first refresh
    /// with a positive value counts as a rise and shows the up arrow.
    /// </summary>
    private float mBeforeGrowValue;
    /// <summary>
    /// Direction of the last growth change; written by RefreshGrowUpValueAndProp and reset to None
    /// by PropPlayBlingEffect after it plays, so one change drives one colored effect.
    /// </summary>
    private ArrowType mIsUp;
    /// <summary>
    /// Cooldown interval passed to ButtonCoolTimerManager.Click for the quality and manual refinery
    /// clicks.
    /// </summary>
    private float buttonClickInterval = 0.5f;
    /// <summary>
    /// Soul count last read from the role's "PetSoulAll" property by the bound callback; the
    /// parameterless RefreshImmortalSoul redraws from this cached value without querying.
    /// </summary>
    private int ownSoul = 0;
    /// <summary>
    /// True while automatic refinery runs; OnPetTrainDelayTimer reads it to decide whether to send
    /// the next request, and the manual refinery click clears it.
    /// </summary>
    private bool isAuto = false;
    /// <summary>
    /// Whether the owned material count covers the tier's required count, as computed by
    /// RefreshRefinery; it starts true, so before the first refresh a request is allowed.
    /// </summary>
    private bool isRefinerySatisfy = true;
    /// <summary>
    /// Minimum pet level for automatic mode, read from the "PetLianHuaLv" config in OnStart; it
    /// stays 0 when that config is empty, so every level passes.
    /// </summary>
    public int mLianHuaMinLv;
    /// <summary>
    /// Id of the tier the panel expects next; empty until OnShow sets it, and
    /// RefreshGrowUpValueAndProp and OnTweenFinish return early while it is empty. The tier-change
    /// branch advances it one tier.
    /// </summary>
    private string mNextQualityId = string.Empty;

    /// <summary>
    /// The numeric sign matches the direction of the growth change; None means no change is waiting
    /// for PropPlayBlingEffect.
    /// </summary>
    private enum ArrowType
    {
        DOWN = -1,
        None = 0,
        UP = 1
    }
	#endregion

    #region 公有方法
    /// <summary>
    /// The panel starts inactive; the host shows it later through OnShow.
    /// </summary>
    public PetRefineryPanel(GameObject go)
        : base(go)
    {
        Active = false;
    }

	/// <summary>
	/// Caches widgets by child path. Lists must be filled in row order, because refresh methods
	/// index the parallel lists with one shared counter; adding a row means adding its entries to
	/// every matching list at the same position.
	/// </summary>
	public override void OnStart()
	{
		mPreviewBtn = GetChild ("GrowUpValue/PreviewBtn");
        
		// The Items node is expected to carry a TweenPosition, since the result is used directly;
		// OnTweenFinish runs after the tier-change slide ends and resets the node's position.
		mGrowUpItems = GetChild("GrowUpValue/ScrollView/Items");
        mGrowUpItems.GetComponent<TweenPosition>().AddOnFinished(OnTweenFinish);

		mDoubleNextGrowValue = GetChild<UILabel> ("GrowUpValue/ScrollView/Items/Item2/Value");
		mCurGrowValue = GetChild<UILabel> ("GrowUpValue/ScrollView/Items/Item1/CurValue");

		UISprite diam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item1/Diamonds/Diamond1");
		mCurGrowDiamList.Add (diam1);

		diam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item1/Diamonds/Diamond2");
		mCurGrowDiamList.Add (diam1);
		diam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item1/Diamonds/Diamond3");
		mCurGrowDiamList.Add (diam1);
		diam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item1/Diamonds/Diamond4");
		mCurGrowDiamList.Add (diam1);
		diam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item1/Diamonds/Diamond5");
		mCurGrowDiamList.Add (diam1);

		mNextGrowValue = GetChild<UILabel> ("GrowUpValue/ScrollView/Items/Item1/NextValue");
		UISprite doubleDiam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item2/Diamonds/Diamond1");
		mNextGrowDiamList.Add (doubleDiam1);
		doubleDiam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item2/Diamonds/Diamond2");
		mNextGrowDiamList.Add (doubleDiam1);
		doubleDiam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item2/Diamonds/Diamond3");
		mNextGrowDiamList.Add (doubleDiam1);
		doubleDiam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item2/Diamonds/Diamond4");
		mNextGrowDiamList.Add (doubleDiam1);
		doubleDiam1 = GetChild<UISprite> ("GrowUpValue/ScrollView/Items/Item2/Diamonds/Diamond5");
		mNextGrowDiamList.Add (doubleDiam1);

		// Base rows: each BaseProp child supplies a Value label and an add label, and the titles
		// follow below in the same order.
		UILabel propLabel = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp1/Value");
		mBasePropValueList.Add(propLabel);
		propLabel = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp2/Value");
		mBasePropValueList.Add(propLabel);
		propLabel = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp3/Value");
		mBasePropValueList.Add(propLabel);
		propLabel = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp1/add");
		mBasePropValueList_add.Add(propLabel);
		propLabel = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp2/add");
		mBasePropValueList_add.Add(propLabel);
		propLabel = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp3/add");
		mBasePropValueList_add.Add(propLabel);

		UILabel title1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp1/Title");
		mBasePropNameList.Add(title1);
		title1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp2/Title");
		mBasePropNameList.Add(title1);
		title1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/BaseProp3/Title");
		mBasePropNameList.Add(title1);
		// The table that lays out the rows; RefreshAddProp repositions it after showing or hiding
		// rows.
		addUITable = GetChild<UITable> ("Property/propScoll/PropInfo");	

		// Nine added-property row roots; RefreshAddProp hides them all and re-enables only as many
		// as there are entries to show.
		GameObject addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop1");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop2");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop3");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop4");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop5");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop6");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop7");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop8");
		mAddObjList.Add (addObj1);
		addObj1 = GetChild ("Property/propScoll/PropInfo/Node/Prop9");
		mAddObjList.Add (addObj1);

		UILabel addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop1/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop2/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop3/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop4/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop5/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop6/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop7/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop8/Value");
		mAddPropValueList.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop9/Value");
		mAddPropValueList.Add (addValue1);

		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop1/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop2/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop3/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop4/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop5/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop6/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop7/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop8/add");
		mAddPropValueList_add.Add (addValue1);
		addValue1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop9/add");
		mAddPropValueList_add.Add (addValue1);

		UILabel addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop1/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop2/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop3/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop4/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop5/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop6/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop7/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop8/Title");
		mAddPropNameList.Add (addTitle1);
		addTitle1 = GetChild<UILabel> ("Property/propScoll/PropInfo/Node/Prop9/Title");
		mAddPropNameList.Add (addTitle1);

		// Soul progress widgets filled by RefreshImmortalSoul; the quality button sends rebirth
		// request type 2.
		mSoulSlider = GetChild<UISlider> ("ImmortalSoul/Slider");
		mSoulValue = GetChild<UILabel> ("ImmortalSoul/Value");
		mGrowQualityBtn = GetChild<UIButton> ("ImmortalSoul/GrowQualityBtn");

        mRefineryMaterailIcon = GetChild<UITexture>("Refinery/Materail/Icon");
        mRefineryMaterailQuality = GetChild<UISprite>("Refinery/Materail/Quality");
        mRefineryMaterailName = GetChild<UILabel>("Refinery/Materail/Desc/Name");
        mRefineryMaterailNum = GetChild<UILabel>("Refinery/Materail/Desc/Num");
        mRefineryMaterail = GetChild("Refinery/Materail");
        mRefineryBtn = GetChild<UIButton>("Refinery/RefineryBtn");
        mAutoRefineryBtn = GetChild<UIButton>("Refinery/AutoRefineryBtn");
        mAutoRefineryLbl = GetChild<UILabel>("Refinery/AutoRefineryBtn/Label");

        // Arrow beside the current growth value; its sprite and TweenAlpha are driven by the
        // normal branch of RefreshGrowUpValueAndProp.
        mGrowArrow = GetChild<UISprite>("GrowUpValue/ScrollView/Items/Item1/Up");

        UISprite arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/BaseProp1/Up");
        mBasePropArrowList.Add(arrow1);

        arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/BaseProp2/Up");
        mBasePropArrowList.Add(arrow1);

        arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/BaseProp3/Up");
        mBasePropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop1/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop2/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop3/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop4/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop5/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop6/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop7/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop8/Up");
        mAddPropArrowList.Add(arrow1);

		arrow1 = GetChild<UISprite>("Property/propScoll/PropInfo/Node/Prop9/Up");
        mAddPropArrowList.Add(arrow1);
		// The mask starts hidden so the panel accepts clicks until automatic mode shows it.
		mPanMask = GetChild<UIPanel>("Mask");
		mPanMask.gameObject.SetActive(false);

        // Parsed only when present; otherwise mLianHuaMinLv keeps its default of 0.
        string minLevelConfig = GameConfigManager.GetConfigDataById("PetLianHuaLv");
        if (!string.IsNullOrEmpty(minLevelConfig))
        {
            mLianHuaMinLv = UtilTools.IntParse(minLevelConfig);
        }
    }

	/// <summary>
	/// args[0] is read directly, so callers must pass at least one argument. A non-null argument
	/// that is not a PetInfoVo leaves mPetInfoVo null, and Init then runs with every refresh
	/// returning early.
	/// </summary>
	public override void OnShow(params object[] args)
	{
		if (args[0] != null)
		{
            mPetInfoVo = args[0] as PetInfoVo;
            if (mPetInfoVo != null)
            {
                // The current tier's nextQualityId seeds mNextQualityId, which the growth refresh
                // compares against to detect reaching a new tier.
                PetGrowupRangeInfo curGrowupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(mPetInfoVo.mGroupValue);
                mNextQualityId = curGrowupRangeInfo.nextQualityId;
            }
            
			// Init runs on every show with a pet, binding the soul property and adding the package
			// callback each time.
			Init ();
		}
	}


	/// <summary>
	/// Sends one automatic request per call. It sets the mode flag, raises the mask to depth 500,
	/// swaps the auto label to the stop text and disables the manual button. With enough material
	/// and fewer than five jewels it sends request type 1; at five jewels or short of material it
	/// stops the mode instead.
	/// </summary>
	private void StartAutooRefinery()
	{
        isAuto = true;
        // The mask reference is looked up again when OnDestroy has cleared it.
        if (mPanMask == null)
        {
            mPanMask = GetChild<UIPanel>("Mask");
        }

		mPanMask.gameObject.SetActive (true);
		mPanMask.depth = 500;

        mAutoRefineryLbl.text = TextManager.GetUIString("uiPetRelife_Stop");


        mRefineryBtn.isEnabled = false;


        if (mPetInfoVo != null)
        {
            if (isRefinerySatisfy)
            {
                   float groupValue = mPetInfoVo.mGroupValue;
                    PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
                    PetJewelInfo curJewelInfo = PetConfigManager.GetReLifeJewelInfoByGrowValue(groupValue);
                    // Five jewels fill every diamond slot, so automatic mode ends there with the
                    // tip instead of sending another request.
                    if (curJewelInfo.jewelLv >= 5)
                    {
                        StopAutooRefinery();
                        SystemText.ShowMsgTips(TextManager.GetUIString("uiPetRelife_AutoTip"), PromptType.Style.OK);
                    }
                    else
                    {
                        // Same request type 1 as the manual refinery button; the next automatic
                        // request comes only after RefreshRefinery re-arms the delay timer and
                        // OnPetTrainDelayTimer finds isAuto still true.
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, new object[] { 1, mPetInfoVo.uniqueID });
                    }
            }
            else
            {
                    // Stopping first resets the mask and buttons, so the link panel opened next is
                    // not covered by the auto-mode mask.
                    StopAutooRefinery();
                    float groupValue = mPetInfoVo.mGroupValue;
                    PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
                    if (growupRangeInfo != null)
                    {
                        // The link panel opens at the material count label's position, offering
                        // ways to obtain the missing material.
                        PopLinkPanel(growupRangeInfo.juLingLvId, mRefineryMaterailNum.transform.position);
                    }
            }
        }
	}

    /// <summary>
    /// Does nothing unless automatic mode is on, so the growth refreshes can call it on every
    /// five-jewel result without repeating the tip outside auto mode. It clears the flag, removes
    /// the delay timer, re-enables the manual button, restores the auto label and hides the mask.
    /// </summary>
    public void StopAutooRefinery()
    {
		if (isAuto)
		{
            isAuto = false;
            TimerManager.DestroyTimer("StartAutooRefinery");
            mRefineryBtn.isEnabled = true;
            mAutoRefineryLbl.text = TextManager.GetUIString("uiPetRelife_Auto");
            mPanMask.gameObject.SetActive(false);
            TimerManager.DestroyTimer("StartAutooRefinery");
            
                // The jewel level is looked up again here so that stopping at five jewels tells
                // the player why.
                float groupValue = mPetInfoVo.mGroupValue;
                PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
                PetJewelInfo curJewelInfo = PetConfigManager.GetReLifeJewelInfoByGrowValue(groupValue);
                if (curJewelInfo.jewelLv >= 5)
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("uiPetRelife_AutoTip"), PromptType.Style.OK);
                }
            
		}
    }
    
	/// <summary>
	/// Matches the clicked object against each control in turn. It returns true only when a quality
	/// or manual refinery request is actually sent; every other path, including a click refused by
	/// the cooldown, returns false.
	/// </summary>
	public override bool OnClick (GameObject go)
	{
        if (go == mGrowQualityBtn.gameObject)
        {
            if (mPetInfoVo != null)
            {
                //按钮点击保护检测
                if (!Instance.Get<ButtonCoolTimerManager>().Click(mGrowQualityBtn.gameObject, buttonClickInterval))
                {
                    return false;
                }

                // Request type 2 goes with the quality button; the pet is identified by its
                // uniqueID.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, new object[] { 2, mPetInfoVo.uniqueID });
                return true;
            }   
        }
        else if (go == mAutoRefineryBtn.gameObject)
        {
            // The auto button toggles: when idle it starts the mode if the pet meets the level
            // limit, when running it stops it.
            if (!isAuto)
            {
                //等级限制
                if (mPetInfoVo.level < mLianHuaMinLv)
                {
                    // Below mLianHuaMinLv the player only gets a system text and the mode stays
                    // off.
                    SystemText.ShowNoneSystemText(TextManager.GetSysString("sys_petrebirth_019"));
                }
                else
                {
                    isAuto = true;
                    StartAutooRefinery();
                }
            }
            else
            {
                StopAutooRefinery();
            }
        }
        else if (go == mRefineryBtn.gameObject)
        {
            // Clearing isAuto here keeps a pending delay timer callback from sending an automatic
            // request after this manual one.
            isAuto = false;
            if (mPetInfoVo != null)
            {
                if (isRefinerySatisfy)
                {
                    //按钮点击保护检测
                    if (!Instance.Get<ButtonCoolTimerManager>().Click(mGrowQualityBtn.gameObject, buttonClickInterval))
                    {
                        return false;
                    }

                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, new object[] { 1, mPetInfoVo.uniqueID });
                    return true;
                }
                else
                {
                    // Short of material, the click opens the link panel for the tier's material
                    // instead of sending a request.
                    float groupValue = mPetInfoVo.mGroupValue;
                    PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
                    if (growupRangeInfo != null)
                    {
                        PopLinkPanel(growupRangeInfo.juLingLvId, mRefineryMaterailNum.transform.position);
                    }
                }
            }
        }
		else if (go == mPreviewBtn.gameObject)
		{
            // The preview panel opens only when no instance of it is already shown.
            if (!GUIManager.HasView("PetRelifeAllQualityPanel"))
            {
                GUIManager.ShowView("PetRelifeAllQualityPanel", null);
            }
		}
		else if (go == mRefineryMaterail.gameObject)
		{
			if (mPetInfoVo != null)
			{
				// Clicking the material opens the item tip for the current tier's material id.
				float groupValue = mPetInfoVo.mGroupValue;
				PetGrowupRangeInfo growupRangeInfo=  PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
				if(growupRangeInfo!=null)
                {
					ShowItemInfo(growupRangeInfo.juLingLvId);
				}
            }
		}
		return false;
	}
	/// <summary>
	/// Stops the automatic loop and removes the delay timer before clearing references, so no later
	/// timer or callback reaches the nulled widgets; it also unbinds the soul property and removes
	/// the package callback.
	/// </summary>
	public override void OnDestroy()
	{
		isAuto = false;
		TimerManager.DestroyTimer("StartAutooRefinery");
		CGameObject objManager = ObjectManager.mRole;
		if(objManager!=null)
		{
			BindPropManager.UnBindProp (objManager, "PetSoulAll", new BindCallBackDelelage (RefreshImmortalSoul));
		}

        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);

        mGrowUpItems = null;

        // List entries are nulled in place, so the lists keep their counts with empty slots.
        for (int i = 0; i < mNextGrowDiamList.Count; i++)
        {
            mNextGrowDiamList[i] = null;	
        }
        mDoubleNextGrowValue = null;

		mCurGrowValue = null;

        for (int i = 0; i < mCurGrowDiamList.Count; i++)
        {
            mCurGrowDiamList[i] = null;
        }

		mNextGrowValue = null;

        for (int i = 0; i < mBasePropValueList.Count; i++)
        {
            mBasePropValueList[i] = null;
        }

        for (int i = 0; i < mBasePropNameList.Count; i++)
        {
            mBasePropNameList[i] = null;
        }

        for (int i = 0; i < mAddPropValueList.Count; i++)
        {
            mAddPropValueList[i] = null;
        }

        for (int i = 0; i < mAddPropNameList.Count; i++)
        {
            mAddPropNameList[i] = null;
        }

		mSoulSlider = null;
		mSoulValue = null;
		mGrowQualityBtn = null;
        mRefineryMaterailIcon = null;
        mRefineryMaterailQuality = null;
        mRefineryMaterailName = null;
        mRefineryMaterailNum = null;
        mRefineryBtn = null;
        mAutoRefineryBtn = null;
        mRefineryMaterail = null;
		mPreviewBtn = null;
		mPanMask = null;
	}

    /// <summary>
    /// Hiding only calls the base; automatic mode, the delay timer and the registered callbacks
    /// stay as they are.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
    }

#endregion

    #region 私有方法

	/// <summary>
	/// Fills the panel in order: growth text and properties first, then the soul binding, then the
	/// material section, which also arms the delay timer, and last the package callback that keeps
	/// the material count current.
	/// </summary>
	private void Init()
	{
        RefreshGrowUpValueAndProp();

		CGameObject objManager = ObjectManager.mRole;
		if(objManager!=null)
		{
			BindPropManager.BindProp (objManager, "PetSoulAll", new BindCallBackDelelage (RefreshImmortalSoul), true);
		}
        RefreshRefinery();
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
	}

	/// <summary>
	/// Shows each base property as the value without the rebirth contribution plus the increase the
	/// rebirth adds. Two PropPacks are filled: one through the _NotWith_Relife getter and one
	/// through the full getter.
	/// </summary>
	public void RefreshBaseProperty()
	{
		if (mPetInfoVo == null)
        {
			return;
        }

		PropPack prePropPack = new PropPack ();
		PetConfigManager.GetFightPackageByPetInfo_NotWith_Relife (mPetInfoVo, ref prePropPack);
		PropPack curPropPack = new PropPack ();
		PetConfigManager.GetFightPackageByPetInfo (mPetInfoVo, ref curPropPack);

		if (prePropPack == null || curPropPack == null)
        {
			return;
	    }
		// If there are more keys than title or value labels, the method returns and leaves the
		// rows as they were.
		if (prePropPack.Keys == null || prePropPack.Keys.Count > mBasePropNameList.Count || prePropPack.Keys.Count > mBasePropValueList.Count)
        {
			return;
        }
	
		int i = 0;
		foreach(string key in prePropPack.Keys)
		{
			// The title text key is "uiRelife_zizhi_" followed by the property key.
			mBasePropNameList [i].text = TextManager.GetUIString (UtilTools.StringBuilder (new object[] { "uiRelife_zizhi_", key }));
            mBasePropValueList[i].text = prePropPack.GetPropValue(key).ToString();
            object curValue = curPropPack.GetPropValue(key);
            // Increase equals current minus the value without rebirth, both parsed as integers
            // with fallback 0; for example 150 and 120 give 30, passed to
            // "uiReLife_quality_kuoHao_add".
            int add = UtilTools.IntParse(curValue.ToString(), 0) - UtilTools.IntParse(prePropPack.GetPropValue(key).ToString(), 0);
            mBasePropValueList_add[i].text = TextManager.GetString("uiReLife_quality_kuoHao_add", add);
			i++;
		}
	}

	/// <summary>
	/// Lists added properties as rows: green rows from the pet's added-property pack, plus red rows
	/// for the red-star AddHurtRate and DecHurtRate when the pet has a rebirth level. Entries are
	/// merged by key in resultDic, then written into the first free rows.
	/// </summary>
	public void RefreshAddProp()
	{
		if (mPetInfoVo == null)
        {
			return;
        }

		// Every row is hidden first, so rows beyond the number of entries stay hidden after the
		// refresh.
		for(int k = 0; k < mAddObjList.Count;k++)
		{
			mAddObjList[k].gameObject.SetActive(false);
		}

        PropPack prePropPack = new PropPack();
        PetConfigManager.GetFightAddPackageByPetInfo_NoWithRelife(mPetInfoVo, ref prePropPack);
        PropPack curPropPack = new PropPack();
        PetConfigManager.GetFightAddPackageByPetInfo(mPetInfoVo, ref curPropPack);

        if (prePropPack == null || curPropPack == null)
        {
            return;
        }

        Dictionary<string, PetInfoTipsPanel.ShowAddDataInfo> resultDic = new Dictionary<string, PetInfoTipsPanel.ShowAddDataInfo>();

        // More keys than the nine rows makes the method return with all rows still hidden.
        if (prePropPack.Keys == null || prePropPack.Keys.Count > mAddObjList.Count)
        {
            return;
        }

        int i = 0;
        foreach (string key in prePropPack.Keys)
        {
            float dValue = prePropPack.GetPropValue(key);
            // A key seen again has its value summed into the existing entry, and the changed entry
            // is written back to the dictionary.
            if (!resultDic.ContainsKey(key))
            {
                PetInfoTipsPanel.ShowAddDataInfo showAddDataInfo = new PetInfoTipsPanel.ShowAddDataInfo();
                showAddDataInfo.dValue = dValue;
                showAddDataInfo.isRed = false;
                resultDic.Add(key, showAddDataInfo);
            }
            else
            {
                PetInfoTipsPanel.ShowAddDataInfo showAddDataInfo = resultDic[key];
                showAddDataInfo.dValue += dValue;
                resultDic[key] = showAddDataInfo;
            }
            i++;
        }

        //获取红星提供的增加伤害和减免伤害
        if (mPetInfoVo.reLifeLv != 0)
        {
            // The red-star table entry is looked up by the pet id and its red star level.
            PetStarUp curStarUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(mPetInfoVo.petID, mPetInfoVo.reRedStarLv);
            if (curStarUpInfo != null)
            {
                PropPack redStarPropPack = new PropPack();
                PetConfigManager.GetRedStarPackageByPackId(curStarUpInfo.redmasterWorkRedAP, ref redStarPropPack);
                object redStarValue = redStarPropPack.GetPropValue("AddHurtRate");
                if (redStarValue != null)
                {
                    // If AddHurtRate already came from the added-property pack, the red-star value
                    // is summed into that entry and it keeps isRed false, so it shows as a green
                    // row.
                    if (!resultDic.ContainsKey("AddHurtRate"))
                    {
                        PetInfoTipsPanel.ShowAddDataInfo showAddDataInfo = new PetInfoTipsPanel.ShowAddDataInfo();
                        showAddDataInfo.dValue = UtilTools.FloatParse(redStarValue.ToString(), 0);
                        showAddDataInfo.isRed = true;
                        resultDic.Add("AddHurtRate", showAddDataInfo);
                    }
                    else
                    {
                        PetInfoTipsPanel.ShowAddDataInfo showAddDataInfo = resultDic["AddHurtRate"];
                        showAddDataInfo.dValue = resultDic["AddHurtRate"].dValue + UtilTools.FloatParse(redStarValue.ToString(), 0);
                        resultDic["AddHurtRate"] = showAddDataInfo;
                    }
                }
                // DecHurtRate follows the same merge as AddHurtRate: a new red entry, or a sum
                // into an existing one.
                redStarValue = redStarPropPack.GetPropValue("DecHurtRate");
                if (redStarValue != null)
                {
                    if (!resultDic.ContainsKey("DecHurtRate"))
                    {
                        PetInfoTipsPanel.ShowAddDataInfo showAddDataInfo = new PetInfoTipsPanel.ShowAddDataInfo();
                        showAddDataInfo.dValue = UtilTools.FloatParse(redStarValue.ToString(), 0);
                        showAddDataInfo.isRed = true;
                        resultDic.Add("DecHurtRate", showAddDataInfo);
                    }
                    else
                    {
                        PetInfoTipsPanel.ShowAddDataInfo showAddDataInfo = resultDic["DecHurtRate"];
                        showAddDataInfo.dValue = resultDic["DecHurtRate"].dValue + UtilTools.FloatParse(redStarValue.ToString(), 0);
                        resultDic["DecHurtRate"] = showAddDataInfo;
                    }
                }
            }
        }

        // Rows are filled in dictionary enumeration order, and filling stops after nine rows.
        int j = 0;
        foreach (KeyValuePair<string, PetInfoTipsPanel.ShowAddDataInfo> kvPair in resultDic)
        {
            if (j >= mAddObjList.Count)
            {
                break;
            }
            mAddObjList[j].gameObject.SetActive(true);
            if (!kvPair.Value.isRed)
            {
                mAddPropNameList[j].text = LabelTool.GreenString(TextManager.GetUIString(kvPair.Key));
                mAddPropValueList[j].text = LabelTool.GreenString(kvPair.Value.dValue.ToString());
                // Green rows show the increase as current minus shown value, both parsed as
                // integers with fallback 0; a shown 40 with current 55 gives 15.
                object curValue = curPropPack.GetPropValue(kvPair.Key);
                int add = UtilTools.IntParse(curValue.ToString(), 0) - UtilTools.IntParse(kvPair.Value.dValue.ToString(), 0);
                mAddPropValueList_add[j].text = LabelTool.GreenString(TextManager.GetString("uiReLife_quality_kuoHao_add", add));
            }
            else
            {
                mAddPropNameList[j].text = LabelTool.RedString(TextManager.GetUIString(kvPair.Key));
                // Red rows append the "UI210030" text to the value and write no increase label.
                mAddPropValueList[j].text = LabelTool.RedString(UtilTools.StringBuilder(new object[] { kvPair.Value.dValue.ToString(), TextManager.GetUIString("UI210030") }));
            }
            j++;
        }
        
		if(addUITable != null)
		{
			// The table is repositioned and its parent panel refreshed so the newly shown or
			// hidden rows are laid out.
			addUITable.Reposition();
			UIPanel addUIPanel = addUITable.gameObject.transform.parent.GetComponent<UIPanel>();
			if(addUIPanel!=null)
			{
				addUIPanel.Refresh();
			}
            
		}
	}

	/// <summary>
	/// Updates the tier display from the pet's growth value and then refreshes both property
	/// sections. It returns early, skipping the properties too, when there is no pet or
	/// mNextQualityId is empty. There are two branches: reaching the tier stored in mNextQualityId
	/// plays the slide animation, and any other value redraws in place and sets the change arrow.
	/// </summary>
	public void RefreshGrowUpValueAndProp()
	{
        if(mPetInfoVo == null || string.IsNullOrEmpty(mNextQualityId))
        {
            return;
        }

		float groupValue = mPetInfoVo.mGroupValue;
		PetGrowupRangeInfo growupRangeInfo=  PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
		PetJewelInfo curJewelInfo= PetConfigManager.GetReLifeJewelInfoByGrowValue(groupValue);

		if(growupRangeInfo != null && curJewelInfo != null)
		{
            string qualityName = TextManager.GetUIString(UtilTools.StringBuilder(new object[] { "uiReLife_quailty_new_", growupRangeInfo.lv }));
            
            string growText = string.Empty;

            //紫色 系数*10000 进行转换
            if (UtilTools.IntParse(growupRangeInfo.nextQualityId, 0) < 0)
            {
                growText = TextManager.GetString("uiReLife_grow_value", new object[] { qualityName, groupValue.ToString(), growupRangeInfo.min, (int)growupRangeInfo.max });
            }
            else
            {
                growText = TextManager.GetString("uiReLife_grow_value", new object[] { qualityName, groupValue.ToString(), growupRangeInfo.min, growupRangeInfo.max });
            }


            PetGrowupRangeInfo nextRangeInfo = PetConfigManager.GetPetGrowupRangeInfoByID(mNextQualityId);
            //1品质等级= 5颗镶嵌宝石,且最后一个是绿色及以上品质，需要播放一次动画

            if (mNextQualityId.Equals(growupRangeInfo.lv) && nextRangeInfo != null)
            {
                // Advancing the stored id one tier means later refreshes inside this tier take the
                // normal branch.
                mNextQualityId = growupRangeInfo.nextQualityId;

                //显示当前值
                mNextGrowValue.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)growupRangeInfo.colorValue, growText);
                // The tier's lv, parsed as an integer, picks the diamond sprite color.
                ShowDiamonds(mNextGrowDiamList, curJewelInfo.jewelLv, UtilTools.IntParse(growupRangeInfo.lv));

                //如果已经是五颗宝石则修炼停止
                if (curJewelInfo.jewelLv >= 5)
                {
                    StopAutooRefinery();
                }

                // The tier after the one just reached goes into the Item2 label; its min is passed
                // both as the displayed value and as the lower bound.
                PetGrowupRangeInfo doubleRangeInfo = PetConfigManager.GetPetGrowupRangeInfoByID(growupRangeInfo.nextQualityId);

                if (doubleRangeInfo != null)
                {
                    string doubleText = TextManager.GetUIString(UtilTools.StringBuilder(new object[] { "uiReLife_quailty_new_", doubleRangeInfo.lv }));
                    string doubleValue = string.Empty;

                    //紫色 系数*10000 进行转换
                    if (UtilTools.IntParse(doubleRangeInfo.nextQualityId, 0) < 0)
                    {
                        doubleValue = TextManager.GetString("uiReLife_grow_value", new object[] { doubleText, doubleRangeInfo.min.ToString(), doubleRangeInfo.min, (int)doubleRangeInfo.max });
                    }
                    else
                    {
                        doubleValue = TextManager.GetString("uiReLife_grow_value", new object[] { doubleText, doubleRangeInfo.min.ToString(), doubleRangeInfo.min, doubleRangeInfo.max });
                    }

                    mDoubleNextGrowValue.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)doubleRangeInfo.colorValue, doubleValue);
                }
                else
                {
                    mDoubleNextGrowValue.text = TextManager.GetUIString("uiReLife_next_grow_none");
                }

                TweenPosition tweenPosition = mGrowUpItems.GetComponent<TweenPosition>();
                if (tweenPosition != null)
                {
                    // The slide restarts from its beginning; OnTweenFinish then rewrites Item1 and
                    // puts the items back at zero.
                    tweenPosition.ResetToBeginning();
                    tweenPosition.PlayForward();
                }
            }
            else
            {
                //显示当前值
                mCurGrowValue.text = LabelTool.SetPetReLifeColor(
                    (LabelTool.PetReLifeColorType)growupRangeInfo.colorValue, growText);
                ShowDiamonds(mCurGrowDiamList,
                    curJewelInfo.jewelLv, UtilTools.IntParse(growupRangeInfo.lv));

                //如果已经是五颗宝石则修炼停止
                if (curJewelInfo.jewelLv >= 5)
                {
                    StopAutooRefinery();
                }
            

            //设置箭头变化
            if (groupValue > mBeforeGrowValue)
            {
                mIsUp = ArrowType.UP;
                //arrow up
                mGrowArrow.spriteName = UP_ARROW;
                TweenAlpha tweenAlpha = mGrowArrow.GetComponent<TweenAlpha>();
                if (tweenAlpha != null)
                {
                    // The fade restarts from the beginning so every change flashes the arrow
                    // again.
                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.PlayForward();
                }

                mBeforeGrowValue = groupValue;
            }
            else if (groupValue < mBeforeGrowValue)
            {
                mIsUp = ArrowType.DOWN;
                //arrow down
                mGrowArrow.spriteName = DOWN_ARROW;
                TweenAlpha tweenAlpha = mGrowArrow.GetComponent<TweenAlpha>();
                if (tweenAlpha != null)
                {
                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.PlayForward();
                }
                mBeforeGrowValue = groupValue;
            }

            // The next tier's range, with its min both as the value and the lower bound, goes into
            // Item1's NextValue label, or the "none" text at the last tier.
            PetGrowupRangeInfo nextRangeInfo1 = PetConfigManager.GetPetGrowupRangeInfoByID(growupRangeInfo.nextQualityId);
                
            if (nextRangeInfo1 != null)
            {
                string nextQualityName = TextManager.GetUIString(UtilTools.StringBuilder(new object[] { "uiReLife_quailty_new_", nextRangeInfo1.lv }));
                string nextGrowText = string.Empty;

                //紫色 系数*10000 进行转换
                if (UtilTools.IntParse(nextRangeInfo1.nextQualityId, 0) < 0)
                {
                    nextGrowText = TextManager.GetString("uiReLife_grow_value", new object[] { nextQualityName, nextRangeInfo1.min.ToString(), nextRangeInfo1.min, (int)nextRangeInfo1.max });
                }
                else
                {
                    nextGrowText = TextManager.GetString("uiReLife_grow_value", new object[] { nextQualityName, nextRangeInfo1.min.ToString(), nextRangeInfo1.min, nextRangeInfo1.max });
                }

                mNextGrowValue.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)nextRangeInfo1.colorValue, nextGrowText);
            }
            else
            {
                mNextGrowValue.text = TextManager.GetUIString("uiReLife_next_grow_none");
            }
          }
		}
		// Properties refresh after the tier display in either branch.
		RefreshBaseProperty ();
		RefreshAddProp ();
	}

	/// <summary>
	/// Fills the first num slots with the sprite for color and the rest with "diamond_quality_0".
	/// For num 3 and color 2, slots 0 to 2 get "diamond_quality_2" and slots 3 and 4 get
	/// "diamond_quality_0"; num at or above the list count fills every slot, and num 0 or less
	/// fills none.
	/// </summary>
	private void ShowDiamonds(List<UISprite> DiamondList, int num, int color)
	{
		for (int i = 0; i < DiamondList.Count; i++) 
        {
			if (i < num) 
			{
                DiamondList[i].spriteName = UtilTools.StringBuilder(new object[] { "diamond_quality_", color });
			}
			else 
			{
                DiamondList[i].spriteName = "diamond_quality_0";
			}
		}
	}
    
	/// <summary>
	/// Called by the "PetSoulAll" property binding. It reads the property into ownSoul, then sets
	/// the slider to owned over required, capped at 1; for example 30 of 120 gives 0.25, and 150 of
	/// 120 gives 1.
	/// </summary>
	private void RefreshImmortalSoul(IGameSceneObj sceneObj)
	{
        if (mPetInfoVo == null)
        {
            return;
        }

        float groupValue = mPetInfoVo.mGroupValue;
        PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
        int sum = growupRangeInfo.xianHunSum;
		sceneObj.QueryPropInt("PetSoulAll",ref ownSoul);
		if(ownSoul > sum)
		{
			mSoulSlider.value = 1;
		}
		else
		{
			mSoulSlider.value = ownSoul / (float)sum;
		}
        //当前拥有/需计数量
        mSoulValue.text = TextManager.GetString("UI15036", ownSoul, sum );
	}
    
    /// <summary>
    /// Redraws the soul display from the cached ownSoul without querying the property, for callers
    /// that changed the pet or tier but not the soul count.
    /// </summary>
    public void RefreshImmortalSoul()
    {
        if (mPetInfoVo == null)
        {
            return;
        }

        float groupValue = mPetInfoVo.mGroupValue;
        PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
        int sum = growupRangeInfo.xianHunSum;
        if (ownSoul > sum)
        {
            mSoulSlider.value = 1;
        }
        else
        {
            mSoulSlider.value = ownSoul / (float)sum;
        }
        //当前拥有/需计数量
        mSoulValue.text = TextManager.GetString("UI15036", ownSoul, sum);
    }
    
    /// <summary>
    /// Shows the current tier's material: name, quality frame sprite "quality" plus the item's
    /// color level, icon, and owned over required count. It sets isRefinerySatisfy and re-arms the
    /// delay timer that continues automatic mode.
    /// </summary>
    private void RefreshRefinery()
    {
        if (mPetInfoVo == null )
            return;
        float groupValue = mPetInfoVo.mGroupValue;
        PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
        if (growupRangeInfo != null)
        {
            ItemInfo conf = ItemManager.GetItemInfo(growupRangeInfo.juLingLvId);
            mRefineryMaterailName.text = TextManager.GetNameString(growupRangeInfo.juLingLvId);
            mRefineryMaterailQuality.spriteName = UtilTools.StringBuilder(new object[]{"quality", conf.iColorLevel.ToString()});
            string item_chip_name = conf.strPhoto;
            // The icon texture is loaded only when its name differs from the item's photo, so
            // repeated refreshes do not reload it.
            if (mRefineryMaterailIcon.mainTexture == null || mRefineryMaterailIcon.mainTexture.name != item_chip_name)
            {
                UtilTools.SetMainTexture(mRefineryMaterailIcon, UtilTools.StringBuilder(new object[]{ResourceDefine.IconItemPath, item_chip_name}));
            }


            int sum = growupRangeInfo.juLingLvSum;
            int ownNum = PackageDataManager.Instance.GetItemCountByItemId(growupRangeInfo.juLingLvId);
            // Owned below required marks the refinery as not satisfied and shows the count in red;
            // for example 3 owned of 5 required is red and blocks requests, while 5 of 5 is green.
            if (sum > ownNum)
            {
                isRefinerySatisfy = false;
                mRefineryMaterailNum.text = LabelTool.RedString(TextManager.GetString("UI15036", ownNum, sum ));
            }
            else
            {
                isRefinerySatisfy = true;
                mRefineryMaterailNum.text = LabelTool.GreenString(TextManager.GetString("UI15036", ownNum, sum ));
            }
        }
        // The timer is armed on every refresh with a pet, but its callback only acts while isAuto
        // is true; a refresh with no pet returns before reaching this line and arms nothing.
        TimerManager.AddDelayTimer("StartAutooRefinery", 1,OnPetTrainDelayTimer);
    }

    /// <summary>
    /// Continues automatic mode only if it has not been stopped since the timer was armed.
    /// </summary>
    private void OnPetTrainDelayTimer()
    {
        if (isAuto) 
        {
            StartAutooRefinery();
        }
    }

    /// <summary>
    /// Any add, remove or change in a package refreshes the material count and re-arms the delay
    /// timer, so the server's item changes after a request drive the next automatic step; other
    /// update types are ignored.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        switch (updataType)
        {
            case UpdataType.ADD:
            case UpdataType.REMOVE:
            case UpdataType.CHANAGE:
                RefreshRefinery();
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// 重生界面播放特效
	/// </summary>
	public void RefineryPlayBlingEffect( )
	{
		// Only an active panel plays the growth label effect and then the property effects.
		if(Active)
		{
			mCurGrowValue.GetComponent<LabelBlingEffect>().PlayEffect();
			PropPlayBlingEffect();
		}
	}

	/// <summary>
	/// 属性刷新特效
	/// </summary>
	public void PropPlayBlingEffect()
	{
		// Colors follow mIsUp: red for a fall, green for a rise. With no pending change it returns
		// without playing anything.
		if(Active)
		{
			Color effectColor = Color.green;
			if (mIsUp == ArrowType.DOWN) 
			{
				effectColor = Color.red;
			}
			else if(mIsUp == ArrowType.UP)
			{
				effectColor  = Color.green;
			}

			if(mIsUp == ArrowType.None)
			{
				return;
			}


			// Each of the six label lists gets the color and plays its effect; labels without a
			// LabelBlingEffect are skipped.
			for(int i = 0;i<  mBasePropNameList.Count ; i++)
			{
				LabelBlingEffect labelEffect =  mBasePropNameList[i].GetComponent<LabelBlingEffect>();
				if( labelEffect != null)
				{
					labelEffect.effectColor = effectColor;
					labelEffect.PlayEffect();
				}
			}

			for(int i = 0;i<  mBasePropValueList.Count ; i++)
			{
				LabelBlingEffect labelEffect =  mBasePropValueList[i].GetComponent<LabelBlingEffect>();
				if( labelEffect != null)
				{
					labelEffect.effectColor = effectColor;
					labelEffect.PlayEffect();
				}
			}

			for(int i = 0;i<  mAddPropNameList.Count ; i++)
			{
				LabelBlingEffect labelEffect =  mAddPropNameList[i].GetComponent<LabelBlingEffect>();
				if( labelEffect != null)
				{
					labelEffect.effectColor = effectColor;
					labelEffect.PlayEffect();
				}
			}

			for(int i = 0;i<  mAddPropValueList.Count ; i++)
			{
				LabelBlingEffect labelEffect =  mAddPropValueList[i].GetComponent<LabelBlingEffect>();
				if( labelEffect != null)
				{
					labelEffect.effectColor = effectColor;
					labelEffect.PlayEffect();
				}
			}
			for(int i = 0;i<  mAddPropValueList_add.Count ; i++)
			{
				LabelBlingEffect labelEffect =  mAddPropValueList_add[i].GetComponent<LabelBlingEffect>();
				if( labelEffect != null)
				{
					labelEffect.effectColor = effectColor;
					labelEffect.PlayEffect();
				}
			}
			for(int i = 0;i<  mBasePropValueList_add.Count ; i++)
			{
				LabelBlingEffect labelEffect =  mBasePropValueList_add[i].GetComponent<LabelBlingEffect>();
				if( labelEffect != null)
				{
					labelEffect.effectColor = effectColor;
					labelEffect.PlayEffect();
				}
			}
			// The pending change is consumed, so a second call without a new growth change plays
			// nothing.
			mIsUp = ArrowType.None;
		}
	}

	/// <summary>
	/// 显示获取炼魂石渠道面板
	/// </summary>
	private void PopLinkPanel(string itemID, Vector3 clickPos)
	{   
		// The link entry is looked up with type 1 and the material id; with no entry no panel
		// opens.
		LinkVo linkInfo = LinkDataManager.GetLinkByTypeAndConfigID (1, itemID);
		if (linkInfo != null)
        {
            LinkTipPanel.Show(linkInfo, clickPos, "PetTrainPanel,PetPanel", true);
		}
	}

    /// <summary>
    /// Runs when the tier-change slide finishes: it writes the current tier text and diamonds into
    /// Item1, the next tier into Item1's NextValue label, stops automatic mode at five jewels, and
    /// puts the items back at the origin so the next slide starts from the same layout.
    /// </summary>
    private void OnTweenFinish()
    {
        if (mPetInfoVo == null || string.IsNullOrEmpty(mNextQualityId))
        {
            return;
        }

        float groupValue = mPetInfoVo.mGroupValue;
        PetGrowupRangeInfo growupRangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(groupValue);
        PetJewelInfo curJewelInfo = PetConfigManager.GetReLifeJewelInfoByGrowValue(groupValue);

        if (growupRangeInfo != null && curJewelInfo != null)
        {
            string qualityName = TextManager.GetUIString(UtilTools.StringBuilder(new object[] { "uiReLife_quailty_new_", growupRangeInfo.lv }));

            string growText = string.Empty;

            //紫色 系数*10000 进行转换
            if (UtilTools.IntParse(growupRangeInfo.nextQualityId, 0) < 0)
            {
                // Same truncating display as the growth refresh: with a negative next quality id
                // the max is cast to int.
                growText = TextManager.GetString("uiReLife_grow_value", new object[] { qualityName, groupValue.ToString(), growupRangeInfo.min, (int)growupRangeInfo.max });
            }
            else
            {
                growText = TextManager.GetString("uiReLife_grow_value", new object[] { qualityName, groupValue.ToString(), growupRangeInfo.min, growupRangeInfo.max });
            }


            // 过渡

            mCurGrowValue.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)growupRangeInfo.colorValue, growText);
            ShowDiamonds(mCurGrowDiamList, curJewelInfo.jewelLv, UtilTools.IntParse(growupRangeInfo.lv));

            //如果已经是五颗宝石则修炼停止
            if (curJewelInfo.jewelLv >= 5)
            {
                StopAutooRefinery();
            }

            
            PetGrowupRangeInfo nextRangeInfo = PetConfigManager.GetPetGrowupRangeInfoByID(growupRangeInfo.nextQualityId);

            if (nextRangeInfo != null)
            {
                string nextQualityName = TextManager.GetUIString(UtilTools.StringBuilder(new object[] { "uiReLife_quailty_new_", nextRangeInfo.lv }));
                string nextGrowText = string.Empty;

                //紫色 系数*10000 进行转换
                if (UtilTools.IntParse(nextRangeInfo.nextQualityId, 0) < 0)
                {
                    nextGrowText = TextManager.GetString("uiReLife_grow_value", new object[] { nextQualityName, nextRangeInfo.min.ToString(), nextRangeInfo.min, (int)nextRangeInfo.max });
                }
                else
                {
                    nextGrowText = TextManager.GetString("uiReLife_grow_value", new object[] { nextQualityName, nextRangeInfo.min.ToString(), nextRangeInfo.min, nextRangeInfo.max });
                }

                mNextGrowValue.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)nextRangeInfo.colorValue, nextGrowText);
            }
            else
            {
                mNextGrowValue.text = TextManager.GetUIString("uiReLife_next_grow_none");
            }
        }


        // The position reset runs even when the tier lookup fails, but the early return above
        // skips it when there is no pet or no stored next id.
        mGrowUpItems.transform.localPosition = Vector3.zero;
    }
	/// <summary>
	/// 显示炼魂石tips
	/// </summary>
	private void ShowItemInfo(string itemID)
	{
        // A tip opens only when no ItemTipPanel is shown; it carries the item id, its icon path
        // and its color level as the quality.
        if (!GUIManager.HasView<ItemTipPanel>())
        {
            PackItemInfo vo = new PackItemInfo();
            ItemInfo conf = ItemManager.GetItemInfo(itemID);
            vo.itemId = itemID;
            vo.iconPath = UtilTools.StringBuilder(new object[] { ResourceDefine.IconItemPath, conf.strPhoto });
            vo.quality = conf.iColorLevel;
            GUIManager.ShowView<ItemTipPanel>(vo);
        }
	}

    /// <summary>
    /// Loads the star effect asynchronously, instantiates it and, when showPos is a valid slot,
    /// parents it to that diamond with a local offset of Vector3.back * 100, adding or refreshing
    /// its AdaptiveRenderQueue. The loaded asset is unloaded after instantiation.
    /// </summary>
    private void ShowShineStarEffect(List<UISprite> diamonList, int showPos)
    {
        ResourceManager.LoadAsset(ResourceDefine.UIEffectPath + "chongwu_star_boom_1", (args) =>
        {
            UnityEngine.Object obj = args[0] as UnityEngine.Object;
            GameObject effect = CacheObjects.Instantiate(obj) as GameObject;

            if (showPos < diamonList.Count)
            {
                effect.transform.parent = diamonList[showPos].transform;
                effect.transform.localPosition = Vector3.back * 100;
                AdaptiveRenderQueue aRenderQueue = effect.GetComponent<AdaptiveRenderQueue>();
                if (aRenderQueue == null)
                {
                    aRenderQueue = effect.AddComponent<AdaptiveRenderQueue>();
                }
                else
                {
                    aRenderQueue.RefreshRenderer();
                }
            }

            ResourceManager.UnloadAsset(args);
        }, null);
    }

    /// <summary>
    /// 刷新炼魂
    /// </summary>
    public void RefreshRefineryProp()
    {
        // Refreshes both property sections and plays the colored effect for the last growth
        // change, without touching the tier display.
        RefreshBaseProperty();
        RefreshAddProp();
        PropPlayBlingEffect();
    }

	#endregion
}
