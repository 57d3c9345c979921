/*
 * Drives a mount training panel that shows one of four states for the selected ride: locked, star
 * upgrade, quality upgrade with an experience bar, or maxed out. The constructor binds every
 * widget by path under the root, so the other methods depend on that binding having succeeded.
 * OnSetCurrent (directly or through Init) resets the per-ride state, decides which part is shown,
 * fills the star grid and loads the cost item for the next step. Clicks come in through OnClick
 * and lead to training or quality requests, a flip animation that swaps the grid to a full-star
 * preview, or an item picker. The picker's choice fills mUpQualitySendSerData and the projected
 * bar. The flags onclickupstar and onclickupquality are set when a request is sent and are read by
 * the next OnSetCurrent to play the star shine or the bar effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 坐骑-更多面板
/// </summary>
public class HorseTrainPanel
{
    #region Variables
    /// <summary>
    /// Every widget lookup in OnStart is relative to this root; if it is null, OnStart logs a
    /// warning and leaves all widgets unbound.
    /// </summary>
    GameObject mRoot = null;
    /// <summary>
    /// Owning mounts panel: the bPreview setter calls ShowModel on it, and OnSetCurrent triggers
    /// its success effects.
    /// </summary>
    MountsPanel mMounts;
    /// <summary>
    /// Holds the item id and count committed from the item picker; UpQuality sends them when
    /// IsNull() is false and otherwise sends the plain request. It is reset on every new ride, on
    /// opening the picker and before each commit.
    /// </summary>
    CSUpQualityData mUpQualitySendSerData = new CSUpQualityData(); //发送 包

    /// <summary>
    /// Local ride data; GetProps reads its id to look up star rows.
    /// </summary>
    LocalRideVo curRideVo;
    /// <summary>
    /// Server-side ride state (level, rideId, qualityLevel, starLvel, RideExp, index); it stays
    /// null when no remote data was passed, which keeps the panel locked.
    /// </summary>
    MountsPanel.RemoteRideVo mCurRemoteRideVo;

    /// <summary>
    /// Loaded asynchronously by ShowEffectBar and parented under mEffectRoot, so it is null until
    /// the load callback runs.
    /// </summary>
    GameObject mEffect;              // 进度条特效
    GameObject mEffectRoot;          // 进度条特效的根节点
    /// <summary>
    /// Particle system found inside mEffect; null until the load finishes, which is why Play and
    /// Stop are guarded.
    /// </summary>
    ParticleSystem ParticEffect;

    /// <summary>
    /// Index shared by mHorseCanAddItems and the item grid's data list, which OpenItemPanel builds
    /// in parallel so one index names the same entry in both.
    /// </summary>
    int mLastSelectItemIndex = 0;    // 当前选择的物品索引
    /// <summary>
    /// Full width and height of the projection bar, captured once in OnStart before SetSliderBar
    /// ever resizes it.
    /// </summary>
    int mSliderBgWidth;
    int mSliderBgHeigh;
    /// <summary>
    /// Set by SetSliderBar when the projected width reaches the full width; AddItem then refuses
    /// further increments.
    /// </summary>
    bool isfull = false;             // 进度条是否已满
    /// <summary>
    /// Set only after a train request is sent; SetScrollData reads it to play BlingEffect, and both
    /// OnClick and BlingEffect clear it.
    /// </summary>
    bool onclickupstar = false;      // 是否点击了升星
    /// <summary>
    /// Set only after a quality request is sent; PlayEffectUpQuality runs the bar tween only while
    /// it is true, and EndPlay clears it.
    /// </summary>
    bool onclickupquality = false;   // 是否点击了升质量
    /// <summary>
    /// Set from outside this class; OnSetCurrent consumes it by scheduling the mount success
    /// effects and then clearing it.
    /// </summary>
    public bool bUpQualitySccueed = false;

	#region Binding UI
	/// <summary>
	/// All widget fields from here down are looked up by path under mRoot in OnStart.
	/// </summary>
	UILabel mlabOpenCondition;
    GameObject mLockPart;
    GameObject mOpenPart;
    UILabel mlabTilelabel;

    // UI
    GameObject mUpQualityPart;
    GameObject mUpStarPart;

    UIGrid mStarGrid;
    UISlider mSlider;
    UIScrollView mScrollView;
    GameObject mPreviewBtn;
    GameObject mTrainBtn;

    // 下面是 下部分， 升星
    GameObject mUpStarItem;
    UITexture mUpStarItemIcon;
    UISprite mUpStarItemQuality;
    UILabel mlabUpStarItemCount;
    UILabel mlabUpStarItemName;

    // 上部分， 升质量
    GameObject mUpQualityItem;
    GameObject mUpQualityBtn;
    UITexture mUpQualityItemIcon;
    UISprite mUpQualityItemQuality;
    UILabel mUpQualityItemCount;
    UILabel mUpQualityItemName;
    UISlider mSliderBar;
    UISprite mSliderBg1;
    UILabel mlabSliderLable;

    //  满级 Panel
    GameObject mMaxLevel;

    UILabel mlabPreviewLabel; // 预览的文本

    GameObject mAddItemBtn;
    GameObject mAddItemJiaSprite;
    UITexture mAddItemIcon;
    UISprite mAddItemFrame;
    UILabel mAddItemNumLable;

    GameObject mItemContainer;  // 可升质量的 道具的 面板
    UIGrid mItemGrid;           // 可升质量的 道具的 列表
    UILabel mlabRateLable;      // 元培率为 xx
    private GameObject mOkBtnAdd;
    UIGridItem mlastSelectedItem; // 上一次选择的 物品
    private GameObject mPlusBtn;
    private GameObject mMinusBtn;
    UILabel mAddItemCount;
    GameObject mCloseItemContainerBtn;

    #endregion

    /// <summary>
    /// Cost item of the next star step; used for the missing-material link and the tooltip.
    /// </summary>
    string strUpStarItemID = string.Empty;      // 升星 需要的 材料 ID
    /// <summary>
    /// Cost item of the next quality step; used for the missing-material link and the tooltip.
    /// </summary>
    string strUpQuallityItemID = string.Empty;  // 升质量需要的 材料 ID
    /// <summary>
    /// Backing field of CurrentAddItemCount. ResetPanel writes it directly so the reset does not
    /// run OnSelectChange.
    /// </summary>
    int _itemcount = 1;   // 添加的物品数量  拆分的物品数量
    /// <summary>
    /// Upper bound used by AddItem: the owned stack count for a "PartItem", otherwise 1 because
    /// each other unit gets its own cell.
    /// </summary>
    int mMaxItemCount = 1; // 当前物品的最大 数量

    /// <summary>
    /// Lower clamp in pixels for the projection bar's width, so a small projection still shows a
    /// visible sliver.
    /// </summary>
    int mSliderMinWidth = 26;    // 进度条的滚动  最小值

    /// <summary>
    /// One row per quality level reflecting the ride's real progress; this is the grid's normal
    /// content.
    /// </summary>
    List<object> mCurrentStarList = new List<object>();   // 当前数据列表
    /// <summary>
    /// The same rows with every quality at full stars, swapped into the grid by OnFinish while
    /// previewing.
    /// </summary>
    List<object> mFullStarList = new List<object>();   // 当前数据列表

    /// <summary>
    /// Property keys read from config in OnStart; OnGridChange shows their values as percentages
    /// and all other values as integers.
    /// </summary>
    List<string> mPrecentPropList = new List<string>(); // 百分比的属性
    /// <summary>
    /// 坐骑可被转化为 可升质量的物品
    /// </summary>
    List<RideQualityAddItemInfo> mHorseCanAddItems = new List<RideQualityAddItemInfo>();
	#endregion

	#region Property
	/// <summary>
	/// Minimum ride level for unlocking, parsed from config with a default of 0.
	/// </summary>
	int mOpenLevel;
    bool bunlock = false;
    bool bupquality = false;

    /// <summary>
    /// 是否可以解锁
    /// </summary>
    bool bUnLock
    {
        get { return bunlock; }
        // Setting this swaps the open part and the lock part; the getter only returns the backing
        // field.
        set
        {
            bunlock = value;
            if (mOpenPart != null)
                mOpenPart.SetActive(bunlock);
            if (mLockPart != null)
                mLockPart.SetActive(!bunlock);
        }
    }

    /// <summary>
    /// 是当前否 升阶质量
    /// </summary>
    bool bUpQuality
    {
        get { return bupquality; }
        // While ismaxlevel is true, both parts stay hidden whatever the value is. This is why
        // OnSetCurrent sets IsMaxLevel first: for example, not max and true shows the quality part
        // and hides the star part.
        set
        {
            bupquality = value;
            if (mUpQualityPart != null)
                mUpQualityPart.SetActive(ismaxlevel ? false : bupquality);
            if (mUpStarPart != null)
                mUpStarPart.SetActive(ismaxlevel ? false : !bupquality);
        }
    }

    /// <summary>
    /// Set by UpdateItemUI when the owned count covers the cost; it gates both the train request
    /// and the quality request.
    /// </summary>
    bool bCanUp = false; // 是否可以升

    bool bpreview = false;
    /// <summary>
    /// 是否是 预览状态
    /// </summary>
    bool bPreview
    {
        get { return bpreview; }
        // Switches the title and button label between their preview and normal text keys and tells
        // the mounts panel whether to show the model.
        set
        {
            bpreview = value;
            if (mlabTilelabel != null)
                mlabTilelabel.text = bpreview ? TextManager.GetUIString("UIMount0056") : TextManager.GetUIString("UIMount0033");
            if (mlabPreviewLabel != null)
                mlabPreviewLabel.text = bpreview ? TextManager.GetUIString("UI100003") : TextManager.GetUIString("UIMount0038");
            if (mMounts != null)
                mMounts.ShowModel(bpreview);
        }
    }

    /// <summary>
    /// 添加物品 的数量
    /// </summary>
    private int CurrentAddItemCount
    {
        get { return _itemcount; }
        // Routing writes through OnSelectChange keeps the count label, rate label and projected
        // bar in step with every change, including the += and -= in AddItem and MinusItem.
        set
        {
            _itemcount = value;
            OnSelectChange();
        }
    }

    /// <summary>
    /// Read by the bUpQuality setter and by UpdatePosition; IsMaxLevel below only writes it.
    /// </summary>
    bool ismaxlevel = false;
    /// <summary>
    /// 是当前星级 是否满级
    /// </summary>
    bool IsMaxLevel
    {
        // True shows the max-level part and hides both upgrade parts; false shows both, and the
        // later bUpQuality assignment then hides one of them.
        set
        {
            ismaxlevel = value;
            if (mMaxLevel != null)
                mMaxLevel.SetActive(ismaxlevel);
            if (mUpQualityPart != null)
                mUpQualityPart.SetActive(!ismaxlevel);
            if (mUpStarPart != null)
                mUpStarPart.SetActive(!ismaxlevel);
        }
    }
    #endregion

    #region Tools
    /// <summary>
    /// Refreshes the picker display for the current selection: the count label always, and the rate
    /// label and projected bar only when the index is valid. For example, Probability 250 and count
    /// 3 format as 2.5 × 3 = 7.5.
    /// </summary>
    void OnSelectChange()
    {
        // 获取 数量的 label 赋值 选择色到的 物品的数量
        if (mAddItemCount != null)
        {
            mAddItemCount.text = _itemcount.ToString();
        }
        // 获取到 选择 物品的信息
        if (mHorseCanAddItems.Count == 0 || mLastSelectItemIndex > mHorseCanAddItems.Count - 1)
            return;
        var info = mHorseCanAddItems[mLastSelectItemIndex];
        float rate = (info.Probability / 100f);
        mlabRateLable.text = string.Format(TextManager.GetUIString("UIMount0044"), (rate * CurrentAddItemCount));
        // 更改为 mRideQualityInfo
        RideQualityInfo mRideQualityInfo;
        // Fetches the quality row at qualityLevel + 1, the same row OnSetCurrent uses for the
        // cost display and the bar, so both use the same exp total.
        if (MountManager.TryGetRideQualityInfo(mCurRemoteRideVo.rideId, mCurRemoteRideVo.qualityLevel + 1, out mRideQualityInfo))
        {
            // 操作  进度条
            if (mRideQualityInfo != null)
                SetSliderBar(mRideQualityInfo.AllExp, CurrentAddItemCount, rate, mRideQualityInfo.AddExp, info.AddExp);
        }
    }

    /// <summary>
    /// 进度条 刷新UI
    /// </summary>
    /// <param name="maxexp"></param>
    /// <param name="addItemCount"></param>
    /// <param name="rate2"></param>
    /// <param name="qadd"></param>
    /// <param name="addvaule"></param>
    void SetSliderBar(int maxexp, int addItemCount, float rate2, float qadd, float addvaule)
    {
        // 进度条长度
        float barValue = (mCurRemoteRideVo.RideExp * 1.0f / maxexp * 1.0f);
        mSliderBar.value = barValue;

        // 假进度条长度
        int KeJiaBarWidth = (int)(mSliderBgWidth * (barValue + ((rate2 / 100f) * addItemCount)));
        // Fullness is judged before the minimum clamp, so clamping a tiny width up to 26 never
        // marks the bar full.
        isfull = KeJiaBarWidth >= mSliderBgWidth;
        if (KeJiaBarWidth < mSliderMinWidth)
            KeJiaBarWidth = mSliderMinWidth;
        // A full projection is drawn at exactly the background width, so the overlay never extends
        // past it.
        mSliderBg1.SetDimensions(isfull ? mSliderBgWidth : KeJiaBarWidth, mSliderBgHeigh);

        // 经验
        var current = mCurRemoteRideVo.RideExp;
        current += (int)qadd;
        current += (int)(addItemCount * addvaule);
        if (current > maxexp)
            current = maxexp;
        mlabSliderLable.text = TextManager.GetString("UIMount0040", current + "/" + maxexp);
    }

    /// <summary>
    /// 进度条的特效， 主界面传入 进度条的 进度 ，和 指定经验， 点击升级后会在进度条的最后开始播放进度条特效
    /// </summary>
    /// <param name="currentvaule">当前的进度</param>
    /// <param name="maxexp">指定的经验</param>
    void PlayEffectUpQuality(float currentvaule, float maxexp)
    {
        if (onclickupquality)
        {
            // Start and end are fractions of the bar, scaled to x offsets by 248. For example,
            // RideExp 60 of 120 with currentvaule 0.01 moves from 121.52 to 124.
            var endValueNum = mCurRemoteRideVo.RideExp * 1f / maxexp;
            var starValueNum = endValueNum - currentvaule;
            // A currentvaule larger than the filled fraction would start left of the bar, so the
            // start is clamped to 0.
            if (starValueNum < 0)
                starValueNum = 0;

            // 传递的 坐标
            var startVector = new Vector3(starValueNum * 248, 0, 0);
            var endVector = new Vector3(endValueNum * 248, 0, 0);

            mEffectRoot.transform.localPosition = startVector;
            mEffectRoot.SetActive(true);

            if (ParticEffect != null)
                ParticEffect.Play();
            // 特效开始
            CTweenPosition tweenpostion = TweenerManager.Instance.BeginPosition(mEffectRoot, 0.6f, endVector);
            tweenpostion.from = startVector;
            tweenpostion.to = endVector;
            tweenpostion.PlayForward();
            tweenpostion.callback = EndPlay;
            // The selection index returns to 0 once the bar effect starts.
            mLastSelectItemIndex = 0;
        }
        else
        {
            mEffectRoot.SetActive(false);
        }
        
    }

    /// <summary>
    /// Tween callback: stops and clears the particles, hides the root, and clears onclickupquality
    /// so a later refresh does not replay the effect.
    /// </summary>
    void EndPlay()
    {
        if (ParticEffect != null)
        {
            ParticEffect.Stop();
            ParticEffect.Clear();
        }
        mEffectRoot.SetActive(false);
        onclickupquality = false;
    }

    #region GridItem PackPanel

    /// <summary>
    /// Returns the add slot to its empty look (plus sign, no icon, frame "quality0", no count) and
    /// closes the picker.
    /// </summary>
    void RestAddItemPart()
    {
        mAddItemJiaSprite.SetActive(true);
        mAddItemIcon.mainTexture = null;
        mAddItemIcon.gameObject.SetActive(false);
        mAddItemFrame.spriteName = "quality0";
        mAddItemNumLable.text = string.Empty;
        mItemContainer.SetActive(false);
    }

    /// <summary>
    /// Shows the chosen item in the add slot; the count label appears only for counts above 1.
    /// </summary>
    void SetAddItemPart(string itemid, int quality)
    {
        // 关闭加号 按钮
        mAddItemJiaSprite.SetActive(false);
        // 替换贴图
        UtilTools.SetItemTexture(mAddItemIcon, itemid);
        // 运行Icon 显示
        mAddItemIcon.gameObject.SetActive(true);
        // 替换边框
        mAddItemFrame.spriteName = UtilTools.StringBuilder("quality", quality);
        // 替换数量
        mAddItemNumLable.text = CurrentAddItemCount > 1 ? CurrentAddItemCount.ToString() : string.Empty;

    }

    /// <summary>
    /// 在主界面部分展示数据
    /// </summary>
    void AddItemToMainUI()
    {
        // 清理数据
        mUpQualitySendSerData.Rest();
        float rate2 = 0;
        float addvaule = 0;
        // If nothing valid is selected, the send data stays reset and the bar is redrawn with zero
        // rate and zero item exp.
        if (mHorseCanAddItems.Count > 0 && mLastSelectItemIndex < mHorseCanAddItems.Count)
        {
            var info = mHorseCanAddItems[mLastSelectItemIndex];
            // The id sent to the server is the add-item entry's RideID, not the pack item's
            // itemId.
            mUpQualitySendSerData.ItemID = info.RideID; // 传递最新的  ID
            mUpQualitySendSerData.ItemCount = CurrentAddItemCount;
            mItemContainer.SetActive(false);
            // The cast relies on the grid's data list having the same order as mHorseCanAddItems.
            PackItemInfo iteminfo = (PackItemInfo)mItemGrid.GetCustomDataItem(mLastSelectItemIndex);  // 获取选择的 那个物品的信息
            SetAddItemPart(iteminfo.itemId, iteminfo.quality);

            rate2 = (info.Probability / 100f);
            addvaule = info.AddExp;
        }

        // 更改为 mRideQualityInfo
        RideQualityInfo mRideQualityInfo;
        // This uses the quality row at the current qualityLevel, whereas OnSelectChange and
        // OnSetCurrent use qualityLevel + 1.
        if (MountManager.TryGetRideQualityInfo(mCurRemoteRideVo.rideId, mCurRemoteRideVo.qualityLevel, out mRideQualityInfo))
        {
            // 操作  进度条
            if (mRideQualityInfo != null)
                SetSliderBar(mRideQualityInfo.AllExp, CurrentAddItemCount, rate2, mRideQualityInfo.AddExp, addvaule);
        }
    }

    /// <summary>
    /// Renders one picker cell. mScripts holds, in order: icon, quality frame, selection frame,
    /// stack label and tier sprite.
    /// </summary>
    void OnItemGridChange(UIGridItem item)
    {
        PackItemInfo data = (PackItemInfo)item.oData;
        // item.oData 是 PackItemInfo
        UITexture iconsprite = (UITexture)item.mScripts[0];
        UISprite qualitysprite = (UISprite)item.mScripts[1];
        SkillSelectFrame selectframe = (SkillSelectFrame)item.mScripts[2];

        UILabel mStackNumber = (UILabel)item.mScripts[3];
        UISprite mJie = (UISprite)item.mScripts[4];

        // 设置数量
        var count = data.itemType == "PartItem" ? PackageDataManager.Instance.GetItemCountByItemId(data.itemId) : 1;
        mStackNumber.text = count > 1 ? count.ToString() : string.Empty;
        // Every redraw hides the selection frame; OnSelectoticGridItem shows it again for the
        // selected cell.
        selectframe.gameObject.SetActive(false);

        UtilTools.SetItemTexture(iconsprite, data.itemId);
        qualitysprite.spriteName = UtilTools.StringBuilder("quality", data.quality);

        // 是否展示阶
        mJie.gameObject.SetActive(data.itemType == "PartItem");
    }

    /// <summary>
    /// 选择背包面板的 物品回掉
    /// </summary>
    /// <param name="iSelectIndex">选择的 index</param>
    /// <param name="active">是否可点</param>
    /// <param name="select">是否在点击模式</param>
    void OnSelectoticGridItem(int iSelectIndex, bool active, bool select)
    {
        // Ignores inactive cells and callbacks outside selection mode.
        if (!active || !select)
            return;
        if (mlastSelectedItem != null)
        {
            var script = (SkillSelectFrame)mlastSelectedItem.mScripts[2];
            script.gameObject.SetActive(false);   // 隐藏  上一个选择UI
        }
        mlastSelectedItem = mItemGrid.GetSelectedGridItem();   // 获取到当前选择的 UIGridItem
        // Without a selected grid item, the previous index and count stay unchanged.
        if (mlastSelectedItem == null)
            return;
        // 设置有效索引
        mLastSelectItemIndex = iSelectIndex;
        var mNewScript = (SkillSelectFrame)mlastSelectedItem.mScripts[2];
        mNewScript.gameObject.SetActive(true);   // 显示  当前选择UI
        PackItemInfo data = (PackItemInfo)mlastSelectedItem.oData;

        // 重置  该 物品的数量   ## 如果这个 物品是材料
        mMaxItemCount = data.itemType == "PartItem" ? PackageDataManager.Instance.GetItemCountByItemId(data.itemId) : 1;
        // Written through the property so OnSelectChange recomputes with the new index.
        CurrentAddItemCount = 1;
    }

    #endregion


    /// <summary>
    /// Renders one quality row of the star grid. mScripts holds the index label, the attribute
    /// label, and then the star sprites from position 2.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        TrainHorseData data = (TrainHorseData)item.oData;
        UILabel mIndex = (UILabel)item.mScripts[0];
        UILabel mAttribute = (UILabel)item.mScripts[1];
        var labeleffect = mAttribute.GetComponent<LabelBlingEffect>();
        // The label's blink effect is rewound on every redraw, so BlingEffect can replay it from a
        // fresh start.
        labeleffect.ResetToBeginning();
        labeleffect.SetStartToCurrentValue();

        // Preview rows are all red; otherwise reached qualities are green and later ones grey.
        if (bPreview)
        {
            mAttribute.color = Color.red;
        }
        else
        {
            if (data.bInQuality)
                mAttribute.color = Color.green;
            else
                mAttribute.color = Color.grey;
        }

        // Slot i is shown when i < MaxStarNum + 2 and lit when i − 2 < CurrentStarNum. For
        // example, with 5 max stars, 3 current stars and 7 slots, slots 2–4 are lit, 5–6 are dim,
        // and 7–8 are hidden.
        for (int i = 2; i < item.mScripts.Length; i++)
        {
            var star = (UISprite)item.mScripts[i];
            if (i < data.MaxStarNum + 2)
            {
                // 是否点亮 星星
                if (i - 2 < data.CurrentStarNum)
                {
                    star.spriteName = "xingji1";
                }
                else
                {
                    star.spriteName = "xingji2";
                }
                star.gameObject.SetActive(true);
            }
            else
            {
                star.gameObject.SetActive(false);
            }
        }
        mIndex.text = TextManager.GetString("UIMount0034", UtilTools.StringBuilder("ui_DataNums_", data.QualityLevel));
        string propText = string.Empty;
        // Only positive values are listed; a percentage key with value 1250 becomes 12.5 before
        // GetFloatOneLast and is shown with a "%".
        foreach (var v in data.mAttributeDic)
        {
            if (v.Value > 0)
            {
                if (!mPrecentPropList.Contains(v.Key))
                {
                    propText = UtilTools.StringBuilder(propText, TextManager.GetUIString(v.Key), "   +", v.Value, "\n");
                }
                else
                {
                    var floatValue = v.Value * 0.01f;
                    floatValue = UtilTools.GetFloatOneLast(floatValue);
                    propText = UtilTools.StringBuilder(propText, TextManager.GetUIString(v.Key), "   +", floatValue, "%", "\n");
                }
                
            }
        }
        // Drops the trailing newline appended after the last property.
        if (propText.Length > 0)
        {
            propText = propText.Remove(propText.Length - 1, 1);
        }
        mAttribute.text = propText;
    }

    /// <summary>
    /// Clears per-ride state before a new ride is applied. Setting IsMaxLevel false before
    /// bUpQuality false leaves the star part visible and the quality part hidden. mHorseCanAddItems
    /// and mLastSelectItemIndex are not cleared here.
    /// </summary>
    void ResetPanel()
    {
        mCurRemoteRideVo = null;
        curRideVo = null;
        bUnLock = false;
        mlabOpenCondition.text = string.Empty;
        IsMaxLevel = false;
        bUpQuality = false;
        mUpQualitySendSerData.Rest();
        bCanUp = false;
        bPreview = false;
        mCurrentStarList.Clear();
        mFullStarList.Clear();
        strUpStarItemID = string.Empty;
        strUpQuallityItemID = string.Empty;
        _itemcount = 1;
        mEffectRoot.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Reads the unlock level, binds the UI, then resets the send data.
    /// </summary>
    public HorseTrainPanel(GameObject go, MountsPanel mounts)
    {
        mRoot = go;
        mMounts = mounts;
        mOpenLevel = UtilTools.IntParse(GameConfigManager.GetConfigDataById("HorseTrainLimitLevel"), 0);
        OnStart();
        mUpQualitySendSerData.Rest();
    }

    /// <summary>
    /// 绑定界面控件
    /// </summary>
    void OnStart()
    {
        if (mRoot == null)
        {
            LogSystem.LogWarning("HorseTrainPanel's mRoot is null");
            return;
        }
        mLockPart = IView.GetChild("Lock", mRoot);
        mlabOpenCondition = IView.GetChild<UILabel>("Lock/Label", mRoot);
        mOpenPart = IView.GetChild("Open", mRoot);
        mUpQualityPart = IView.GetChild("Open/UpQuality", mRoot);
        mUpStarPart = IView.GetChild("Open/UpStar", mRoot);
        mStarGrid = IView.GetChild<UIGrid>("Open/StarInfo/UIScrollView/UIGrid", mRoot);
        mScrollView = IView.GetChild<UIScrollView>("Open/StarInfo/UIScrollView", mRoot);
        mSlider = IView.GetChild<UISlider>("Open/StarInfo/Slider", mRoot);
        mPreviewBtn = IView.GetChild("Open/UpStar/PreviewTrain/PreviewBtn", mRoot);
        mlabTilelabel = IView.GetChild<UILabel>("Open/StarInfo/line/Tile", mRoot);
        mTrainBtn = IView.GetChild("Open/UpStar/TrainBtn", mRoot);
        mUpStarItem = IView.GetChild("Open/UpStar/Solt", mRoot);
        mUpStarItemIcon = IView.GetChild<UITexture>("Open/UpStar/Solt/icon", mRoot);
        mUpStarItemQuality = IView.GetChild<UISprite>("Open/UpStar/Solt/Quality", mRoot);
        mlabUpStarItemCount = IView.GetChild<UILabel>("Open/UpStar/Solt/stackNumber", mRoot);
        mlabUpStarItemName = IView.GetChild<UILabel>("Open/UpStar/Solt/ItemName", mRoot);
        mUpQualityItem = IView.GetChild("Open/UpQuality/Solt", mRoot);
        mUpQualityBtn = IView.GetChild("Open/UpQuality/UpQualityBtn", mRoot);
        mAddItemBtn = IView.GetChild("Open/UpQuality/AddItemBtn", mRoot);
        mAddItemJiaSprite = IView.GetChild("Open/UpQuality/AddItemBtn/jiaIcon", mRoot);
        mAddItemIcon = IView.GetChild<UITexture>("Open/UpQuality/AddItemBtn/icon", mRoot);
        mAddItemFrame = IView.GetChild<UISprite>("Open/UpQuality/AddItemBtn/qualityFrame", mRoot);
        mAddItemNumLable = IView.GetChild<UILabel>("Open/UpQuality/AddItemBtn/Count", mRoot);
        mUpQualityItemIcon = IView.GetChild<UITexture>("Open/UpQuality/Solt/icon", mRoot);
        mEffectRoot = IView.GetChild("Open/UpQuality/ExpPart/Effect", mRoot);
        mUpQualityItemQuality = IView.GetChild<UISprite>("Open/UpQuality/Solt/Quality", mRoot);
        mUpQualityItemCount = IView.GetChild<UILabel>("Open/UpQuality/Solt/stackNumber", mRoot);
        mUpQualityItemName = IView.GetChild<UILabel>("Open/UpQuality/Solt/ItemName", mRoot);
        mSliderBar = IView.GetChild<UISlider>("Open/UpQuality/ExpPart/ProgressBar", mRoot);
        mSliderBg1 = IView.GetChild<UISprite>("Open/UpQuality/ExpPart/ProgressBar/Foreground1", mRoot);
        mlabSliderLable = IView.GetChild<UILabel>("Open/UpQuality/ExpPart/Exp", mRoot);
        mMaxLevel = IView.GetChild("Open/MaxLevel", mRoot);
        mItemContainer = IView.GetChild("Open/ItemContainer", mRoot);
        mCloseItemContainerBtn = IView.GetChild("Open/ItemContainer/Bg/CloseBtn", mRoot);
        mItemGrid = IView.GetChild<UIGrid>("Open/ItemContainer/Bg/UIScorllView/UIGrid", mRoot);
        mlabRateLable = IView.GetChild<UILabel>("Open/ItemContainer/Bg/Rate", mRoot);
        mOkBtnAdd = IView.GetChild("Open/ItemContainer/Bg/OkBtn", mRoot);
        mPlusBtn = IView.GetChild("Open/ItemContainer/Bg/PlusBtn", mRoot);
        mMinusBtn = IView.GetChild("Open/ItemContainer/Bg/MinusBtn", mRoot);
        mAddItemCount = IView.GetChild<UILabel>("Open/ItemContainer/Bg/Count/Label", mRoot);
        mlabPreviewLabel = IView.GetChild<UILabel>("Open/UpStar/PreviewTrain/PreviewBtn/Label", mRoot);

        // 进度条的尺寸
        mSliderBgWidth = mSliderBg1.width;
        mSliderBgHeigh = mSliderBg1.height;

        mStarGrid.BindCustomCallBack(OnGridChange);
        // Each grid's callbacks are bound before StartCustom.
        mStarGrid.StartCustom();
        mItemGrid.BindCustomCallBack(OnItemGridChange);
        mItemGrid.SelectItem = OnSelectoticGridItem;
        mItemGrid.StartCustom();

        ShowEffectBar();

        // 百分比显示的属性
        string precentProps = GameConfigManager.GetConfigDataById("PetWanLingPrecentProp");
        // With no config value, the percentage list stays empty and every property is shown as an
        // integer.
        if (string.IsNullOrEmpty(precentProps))
            return;
        string[] props = UtilTools.Split(precentProps, ',');
        for (int i = 0; i < props.Length; i++)
        {
            mPrecentPropList.Add(props[i]);
        }
    }

    #region 外部接口

    /// <summary>
    /// Applies a ride as a different ride, so SetScrollData replaces the grid data through
    /// UpdateCustomDataList.
    /// </summary>
    public void Init(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
    {
        OnSetCurrent(rideVo, remote, false);
    }

    /// <summary>
    /// Chooses between adding and updating grid data in SetScrollData and, when true, allows
    /// BlingEffect after a star-up.
    /// </summary>
    bool isSameRide = false; // 是否是当前骑乘
    /// <summary>
    /// 设置当前选择 选择的坐骑Vo
    /// </summary>
    /// <param name="rideVo"></param>
    /// <param name="sameride">是否是在同一坐骑</param>
    public void OnSetCurrent(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote, bool sameride)
    {
        isSameRide = sameride;
        ResetPanel();

        mCurRemoteRideVo = remote;
        curRideVo = rideVo;
        int mLevel = 0;
        if (mCurRemoteRideVo != null)
            mLevel = mCurRemoteRideVo.level;
        else
        {
            mLevel = rideVo.defaultLevel;
        }
        // 是否解锁
        bUnLock = mCurRemoteRideVo == null ? false : mLevel < mOpenLevel ? false : true;
        if (!bUnLock)
        {
            mlabOpenCondition.text = string.Format(TextManager.GetUIString("UIMount0032"), mOpenLevel);
        }
        else
        {
            // 数据
            RideStarInfo starinfo = MountManager.GetRideStarInfo(mCurRemoteRideVo.rideId, mCurRemoteRideVo.qualityLevel, mCurRemoteRideVo.starLvel);
            RideMaxInfo info = MountManager.GetRideMaxQualityLevel(mCurRemoteRideVo.rideId);

            // If the star row for the current quality and star is missing, none of the open-state
            // UI is filled.
            if (starinfo != null)
            {
                // Max means both the quality and the star are at their caps; reaching the star cap
                // alone switches to the quality part.
                IsMaxLevel = mCurRemoteRideVo.qualityLevel == info.MaxQulityLevel && mCurRemoteRideVo.starLvel == info.MaxStarLevel;
                bUpQuality = mCurRemoteRideVo.starLvel == info.MaxStarLevel;
                // 设置 Scroll 数据 ,传入当前的 质量 和 星级 等级
                SetScrollData(info, mCurRemoteRideVo.qualityLevel, mCurRemoteRideVo.starLvel);

                // 进度条
                if (bUpQuality)
                {
                    // 获取 升质的材料的 消耗
                    RideQualityInfo qualityinfo;

                    if (MountManager.TryGetRideQualityInfo(mCurRemoteRideVo.rideId, mCurRemoteRideVo.qualityLevel + 1, out qualityinfo))
                    {
                        UpdateItemUI(qualityinfo);
                        strUpQuallityItemID = qualityinfo.CostItemId;

                        // With no picked entries, the effect slides back by 0.01 of the bar.
                        // Otherwise it slides back by Probability / 10000 of the entry at
                        // mLastSelectItemIndex, which survives from the picker because ResetPanel
                        // does not clear the list.
                        if (mHorseCanAddItems.Count == 0)
                        {
                            PlayEffectUpQuality(0.01f, qualityinfo.AllExp);
                            // Draws the bar with no additions, so the text shows only the real exp
                            // over the row total.
                            SetSliderBar(qualityinfo.AllExp, 0, 0, 0, 0);
                        }
                        else
                        {
                            var addinfo = mHorseCanAddItems[mLastSelectItemIndex];
                            var rate = (addinfo.Probability / 10000f);
                            PlayEffectUpQuality(rate, qualityinfo.AllExp);
                           SetSliderBar(qualityinfo.AllExp,0,0,0,0);
                        }
                    }
                }
                else
                {
                    // The next star's row supplies the cost of the next star-up.
                    var startinfo = MountManager.GetRideStarInfo(mCurRemoteRideVo.rideId, mCurRemoteRideVo.qualityLevel, mCurRemoteRideVo.starLvel + 1); // 多获取一次 顾得到星级上限
                    if (startinfo != null)
                    {
                        UpdateItemUI(startinfo);
                        strUpStarItemID = startinfo.CostItemId;
                    }
                }
            }
        }

        // 清理 添加的 物品 数据
        isfull = false;
        bPreview = false;
        mUpQualitySendSerData.Rest();
        RestAddItemPart();

        // The one-second timer is named, so OnDestroy can cancel it if the panel closes first.
        if (mMounts != null && bUpQualitySccueed)
        {
            // 打开模型部分进阶成功，变大
            TimerManager.AddDelayTimer("bUpQualitySccueed", 1.0f, () =>
            {
                mMounts.OpenBattleSucceed();
                mMounts.OpenSkillSucceed();
                mMounts.OpenMaxSucceed();
            });
            bUpQualitySccueed = false;
        }
    }

    /// <summary>
    /// 获取 加成数据
    /// </summary>
    /// <param name="QulityLevel">质量</param>
    /// <param name="starLevel">星级</param>
    /// <param name="MaxStarNum">质量对应的 满星级数</param>
    Dictionary<string, int> GetProps(int QulityLevel, int starLevel, int MaxStarNum)
    {
        Dictionary<string, int> kep = new Dictionary<string, int>();
        if (QulityLevel == 1)
        {
            var info = MountManager.GetRideStarInfo(curRideVo.id, QulityLevel, starLevel);
            if (info != null)
            {
                PropPack p = PropManager.GetRideStarPropPack(info.PackageName);
                if (p != null)
                {
                    for (int i = 0; i < p.Keys.Count; i++)
                    {
                        // When a key repeats in a pack, its first value is kept.
                        if (!kep.ContainsKey(p.Keys[i]))
                        {
                            kep.Add(p.Keys[i], (int)p.GetPropValue(p.Keys[i]));
                        }
                    }
                }

            }
        }
        else
        {
            var info = MountManager.GetRideStarInfo(curRideVo.id, QulityLevel, starLevel);
            var prevQualityInfo = MountManager.GetRideStarInfo(curRideVo.id, QulityLevel - 1, MaxStarNum);
            //以下两部分累加，作为属性集  根据前端需求做处理.
            if (info != null && prevQualityInfo != null)
            {
                PropPack p = PropManager.GetRideStarPropPack(info.PackageName);
                PropPack prevQualityPack = PropManager.GetRideStarPropPack(prevQualityInfo.PackageName);
                if (p != null)
                {
                    for (int i = 0; i < p.Keys.Count; i++)
                    {
                        if (!kep.ContainsKey(p.Keys[i]))
                        {
                            kep.Add(p.Keys[i], (int)p.GetPropValue(p.Keys[i]));
                        }
                    }
                }
                if (prevQualityPack != null)
                {
                    for (int i = 0; i < prevQualityPack.Keys.Count; i++)
                    {
                        // Only keys present in both packs are reduced; keys found only in the
                        // previous pack are ignored.
                        if (kep.ContainsKey(prevQualityPack.Keys[i]))
                        {
                            kep[prevQualityPack.Keys[i]] -= (int)prevQualityPack.GetPropValue(prevQualityPack.Keys[i]);
                        }
                    }
                }
            }
        }
        return kep;
    }

    /// <summary>
    /// 设置 Scroll 的 数据
    /// </summary>
    /// <param name="currentquality">坐骑当前品质</param>
    /// <param name="currentstar">坐骑当前星级</param>
    void SetScrollData(RideMaxInfo maxinfo, int currentquality, int currentstar)
    {
        // 品质, 如果不存在，则进行生成
        {
            mCurrentStarList.Clear();
            mFullStarList.Clear();
            for (int i = 1; i < maxinfo.MaxQulityLevel + 1; i++)
            {
                TrainHorseData data = new TrainHorseData();
                if (i == currentquality)       // 当前品质
                {
                    data.bInQuality = true;
                    data.CurrentStarNum = currentstar;
                }
                else if (i < currentquality)   // 以前的品质, 都
                {
                    data.bInQuality = true;
                    data.CurrentStarNum = maxinfo.MaxStarLevel;
                }
                else                           // 后续的品质
                {
                    data.bInQuality = false;
                    data.CurrentStarNum = 0;
                }
                data.MaxStarNum = maxinfo.MaxStarLevel;
                data.QualityLevel = i;
                data.mAttributeDic = GetProps(i, data.CurrentStarNum, data.MaxStarNum);

                mCurrentStarList.Add(data);
                TrainHorseData full = new TrainHorseData();
                full.MaxStarNum = maxinfo.MaxStarLevel;
                full.QualityLevel = i;
                full.bInQuality = true;
                full.CurrentStarNum = maxinfo.MaxStarLevel;
                full.mAttributeDic = GetProps(i, full.CurrentStarNum, full.MaxStarNum);
                mFullStarList.Add(full);
            }
        }
        if (isSameRide)
        {
            // Same-ride refreshes add to the grid; a ride change updates it through
            // UpdateCustomDataList.
            mStarGrid.AddCustomDataList(mCurrentStarList);
        }
        else
        {
            mStarGrid.UpdateCustomDataList(mCurrentStarList);
        }
        UpdatePosition(mCurRemoteRideVo.qualityLevel, maxinfo.MaxQulityLevel);
        // The shine only follows a train click on the same ride with at least one star.
        if (isSameRide && mCurRemoteRideVo.starLvel != 0 && onclickupstar)
        {
            // 刷新标签 升级特效
            BlingEffect();
        }
    }

    /// <param name="current">当前的品质总数  ## (Slider进度条,) </param>
    /// <param name="max">最大总数 ## (Slider进度条)</param>
    void UpdatePosition(int current, int max)
    {
        if (mScrollView != null)
        {
            UIPanel panel = mScrollView.transform.GetComponent<UIPanel>();
            panel.clipOffset = Vector2.zero;
            mScrollView.transform.localPosition = Vector3.zero;
            if (ismaxlevel)
            {
                panel.baseClipRegion = new Vector4(-22, -56, 296, 472);
            }
            else
            {
                panel.baseClipRegion = new Vector4(-22, 46, 296, 276);
            }
            mScrollView.ResetPosition();
            if (!ismaxlevel)
            {
                mSlider.value = (current - 1) * 1.0f / (max - 1) * 1.0f;
                mScrollView.UpdatePosition();
            }
        }
    }

    /// <summary>
    /// 升级 、 满级 两种状态
    /// </summary>
    /// <param name="arg"></param>
    void UpdateItemUI(object arg)
    {
        if (arg == null)
        {
            LogSystem.LogWarning("arg is null");
            return;
        }
        ItemInfo mNeedItemInfo = null;
        if (bUpQuality)
        {
            RideQualityInfo pinzhi = (RideQualityInfo)arg;
            mNeedItemInfo = ItemManager.GetItemInfo(pinzhi.CostItemId);
            // If the cost item is unknown, bCanUp keeps its earlier value, which ResetPanel set to
            // false.
            if (mNeedItemInfo != null)
            {
                // icon
                UtilTools.SetItemTexture(mUpQualityItemIcon, mNeedItemInfo.strID);
                // bark 
                mUpQualityItemQuality.spriteName = UtilTools.StringBuilder("quality", mNeedItemInfo.iColorLevel);
                // 所需要的 材料数量
                int haveCount = PackageDataManager.Instance.GetItemCountByItemId(pinzhi.CostItemId);

                bCanUp = haveCount >= pinzhi.CostItemCount ? true : false;
                // 修改当前的数量
                string countstr = bCanUp ? haveCount.ToString() : LabelTool.RedString(haveCount.ToString());
                mUpQualityItemCount.text = UtilTools.StringBuilder(countstr, "/", pinzhi.CostItemCount);
                // 名称
                mUpQualityItemName.text = LabelTool.Quality(TextManager.GetNameString(mNeedItemInfo.strID), mNeedItemInfo.iColorLevel);
            }
        }
        else
        {
            RideStarInfo xingji = (RideStarInfo)arg;
            mNeedItemInfo = ItemManager.GetItemInfo(xingji.CostItemId);
            if (mNeedItemInfo != null)
            {
                // icon
                UtilTools.SetItemTexture(mUpStarItemIcon, mNeedItemInfo.strID);
                // bark 
                mUpStarItemQuality.spriteName = UtilTools.StringBuilder("quality", mNeedItemInfo.iColorLevel);
                // 所需要的 材料数量
                int haveCount = PackageDataManager.Instance.GetItemCountByItemId(xingji.CostItemId);
                /// 可以升级
                bCanUp = haveCount >= xingji.CostItemCount ? true : false;
                // 修改当前的数量
                string countstr = bCanUp ? haveCount.ToString() : LabelTool.RedString(haveCount.ToString());
                mlabUpStarItemCount.text = UtilTools.StringBuilder(countstr, "/", xingji.CostItemCount);
                // 名称
                mlabUpStarItemName.text = LabelTool.Quality(TextManager.GetNameString(mNeedItemInfo.strID), mNeedItemInfo.iColorLevel);
            }
        }
    }

    /// <summary>
    /// Opens the item tip only when none is already shown; an empty or unknown id does nothing.
    /// </summary>
    void ShowItemInfo(string itemID)
    {
        if (string.IsNullOrEmpty(itemID))
            return;
		if (!GUIManager.HasView<ItemTipPanel>())
        {
            PackItemInfo packItem = new PackItemInfo();
            var info = ItemManager.GetItemInfo(itemID);
            if (info == null)
            {
                packItem = null;
            }
            else
            {
                packItem.itemId = itemID;
                packItem.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, info.strPhoto);
                packItem.quality = info.iColorLevel;
                GUIManager.ShowView<ItemTipPanel>(packItem);
            }
        }
    }


    /// <summary>
    /// Plays the label blink on the current quality's row and the star shine on the newest star,
    /// then clears onclickupstar. For example, quality 2 at 3 stars uses row 1 and mScripts[4].
    /// </summary>
    public void BlingEffect()
    {
        // 点击升级 之后会 播放 辉光 和 光效
        // 播放星级 那时的光特效  get
        var startIndex = mCurRemoteRideVo.qualityLevel - 1;
        UIGridItem starItem = mStarGrid.GetCustomGridItem(startIndex);
        if (starItem != null)
        {
            var labEffect = ((UILabel)starItem.mScripts[1]).GetComponent<LabelBlingEffect>();
            if (labEffect != null)
            {
                labEffect.PlayEffect();
            }
            // 显示星星特效
            int starInex = mCurRemoteRideVo.starLvel - 1;          // 定位0
            // At zero stars there is no star sprite to highlight.
            if (starInex > -1)
            {
                ShowShineStarEffect(((UISprite)starItem.mScripts[starInex + 2]).transform);
            } 
        }
        onclickupstar = false;
    }

    /// <summary>
    /// Loads the star burst asynchronously, parents it under the star sprite 100 units toward the
    /// camera, sets its lifetime to 1 when it has DestroyForTime, resets its watcher, then releases
    /// the loaded asset.
    /// </summary>
    private void ShowShineStarEffect(Transform trans)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIEffectPath, "chongwu_star_boom_1"), (VarStore args) =>
        {
            Object go = args[0] as Object;
            GameObject effect = CacheObjects.Instantiate(go) as GameObject;
            effect.transform.parent = trans;
            effect.transform.localPosition = Vector3.back * 100;

            var _AdaptiveRenderQueue = effect.GetComponent<AdaptiveRenderQueue>();
            // The render-queue component is added when missing; an existing one is refreshed
            // instead.
            if (_AdaptiveRenderQueue == null)  // 以防预制中没有添加组件
            {
                _AdaptiveRenderQueue = effect.AddComponent<AdaptiveRenderQueue>();
            }
            else // 在默认界面开启的时候 调用
            {
                _AdaptiveRenderQueue.RefreshRenderer();
            }

            var destroy = effect.GetComponent<DestroyForTime>();
            if (destroy != null)
            {
                destroy.time = 1;
            }
            var edit = effect.GetComponent<EffectWatcher>();
            if (edit == null)
            {
                edit = effect.AddComponent<EffectWatcher>();
            }
            edit.ResetEffect();
            ResourceManager.UnloadAsset(args);
        });
    }
    #endregion

    /// <summary>
    /// Loads the bar effect once at bind time, places it at x −124 under mEffectRoot on the
    /// "UIEffect" layer, and caches its particle system. Visibility is then controlled through
    /// mEffectRoot.
    /// </summary>
    void ShowEffectBar()
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIPath, "SoulEffect"), (VarStore args) =>
        {
            if (args[0] != null)
            {
            mEffect = UnityEngine.Object.Instantiate(args[0] as GameObject) as GameObject;
            if (mEffect != null)
            {
                mEffect.transform.parent = mEffectRoot.transform;
                mEffect.transform.localPosition = new Vector3(-124, 0, 0);
                mEffect.transform.localScale = Vector3.one;
                int mlayer = LayerMask.NameToLayer("UIEffect");
                UtilTools.SetLayer(mEffect, mlayer);
                mEffect.SetActive(true);
                ParticEffect = mEffect.GetComponentInChildren<ParticleSystem>();
            }
            }
            ResourceManager.UnloadAsset(args);
        });
    }

    #region 点击事件

    /// <summary>
    /// Raises the count by one while below the cap; once the projection is full, it alerts instead
    /// of raising.
    /// </summary>
    void AddItem()
    {
        if (CurrentAddItemCount < mMaxItemCount)
        {
            if (isfull)
                MountsPanel.Alert(TextManager.GetUIString("UIMount0045"));
            else
                CurrentAddItemCount += 1;  // set 入口
        }
    }

    /// <summary>
    /// Lowers the count by one, never below 1.
    /// </summary>
    void MinusItem()
    {
        if (CurrentAddItemCount > 1)
        {
            CurrentAddItemCount -= 1;
        }
    }

    /// <summary>
    /// 打开背包界面， 可以选择 界面中 可以增加 进阶的 物品
    /// </summary>
    void OpenItemPanel()
    {
        mHorseCanAddItems.Clear();
        var canAddDataList = new List<object>();   // 背包查找物品， 首字母为T,则是新增加的物品（碎片拆分出来的物品）
        foreach (var entry in MountManager.GetAllRideAddItemDic())
        {
            var info = PackageDataManager.Instance.GetItemByItemType(entry.Key);
            if (info != null)
            {
                if (info.itemType == "PartItem")
                {
                    canAddDataList.Add(info);
                    mHorseCanAddItems.Add(entry.Value);
                }
                else
                {
                    int count = PackageDataManager.Instance.GetItemCountByItemId(info.itemId);
                    for (int i = 0; i < count; i++)  // 添加 物品数量
                    {
                        PackItemInfo temp = new PackItemInfo();
                        temp.stackNumber = 1;
                        temp.uniqueId = info.uniqueId; //
                        temp.itemId = info.itemId;
                        temp.quality = info.quality;
                        temp._iconPath = info._iconPath;   // Icon
                        canAddDataList.Add(temp);
                        mHorseCanAddItems.Add(entry.Value);
                    }
                }
            }
        }
        // With nothing to add, the rate, count, plus, minus and OK controls are hidden, and only
        // the empty container shows.
        if (canAddDataList.Count == 0)
        {
            LogSystem.LogWarning("None sui item");
            mlabRateLable.gameObject.SetActive(false);
            mMinusBtn.SetActive(false);
            mPlusBtn.SetActive(false);
            mOkBtnAdd.SetActive(false);
            mAddItemCount.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            mlabRateLable.gameObject.SetActive(true);
            mMinusBtn.SetActive(true);
            mPlusBtn.SetActive(true);
            mOkBtnAdd.SetActive(true);
            mAddItemCount.transform.parent.gameObject.SetActive(true);
        }
        // 清理数据
        mUpQualitySendSerData.Rest();
        mItemGrid.AddCustomDataList(canAddDataList);
        // 设置成选择模式
        mItemGrid.SetSelect(0);
        mItemContainer.SetActive(true);
        CurrentAddItemCount = 1;
    }

    /// <summary>
    /// 预览 点击事件
    /// </summary>
    void OnPreview()
    {
        //基本点击事件
        //1.现在未播动画时的状态为  预览 未激活
        //2.如果点击则 左侧的属性显示为激活，右侧的预览部分显示为，只预览，不提供坐骑信息
        //3.  播放动画
        //切换状态
        bPreview = !bPreview;

        if (bPreview)
        {
            CTweenRotation cTweenRotation = TweenerManager.Instance.BeginRotation(mStarGrid.gameObject, 0.6f, new Quaternion(0, 90, 0, 1));
            cTweenRotation.from = new Vector3(0, 0, 0);
            cTweenRotation.to = new Vector3(0, 90, 0);
            cTweenRotation.PlayForward();
            cTweenRotation.callback = OnFinish;
        }
        else
        {
            CTweenRotation cTweenRotation = TweenerManager.Instance.BeginRotation(mStarGrid.gameObject, 0.6f, new Quaternion(0, 180, 0, 1));
            cTweenRotation.from = new Vector3(0, 180, 0);
            cTweenRotation.to = new Vector3(0, 90, 0);
            cTweenRotation.PlayForward();
            cTweenRotation.callback = OnFinish;
        }
    }

    /// <summary>
    /// Swaps the grid content while it is edge-on. In preview it turns on to 180° with x scale −1,
    /// which cancels the mirroring of the half turn; otherwise it returns to 0° with normal scale.
    /// </summary>
    void OnFinish()
    {
        mStarGrid.ClearCustomGrid();
        if (bPreview)
        {
            mStarGrid.AddCustomDataList(mFullStarList);


            mStarGrid.transform.localScale = new Vector3(-1, 1, 1);
            CTweenRotation cTweenRotation = TweenerManager.Instance.BeginRotation(mStarGrid.gameObject, 0.6f, new Quaternion(0, 90, 0, 1));
            cTweenRotation.from = new Vector3(0, 90, 0);
            cTweenRotation.to = new Vector3(0, 180, 0);
            cTweenRotation.PlayForward();
            cTweenRotation.callback = null;

        }
        else
        {
            mStarGrid.AddCustomDataList(mCurrentStarList);

            mStarGrid.transform.localScale = new Vector3(1, 1, 1);
            CTweenRotation cTweenRotation = TweenerManager.Instance.BeginRotation(mStarGrid.gameObject, 0.6f, new Quaternion(0, 90, 0, 1));
            cTweenRotation.from = new Vector3(0, 90, 0);
            cTweenRotation.to = new Vector3(0, 0, 0);
            cTweenRotation.PlayForward();
            cTweenRotation.callback = null;
        }
    }

    /// <summary>
    /// 进阶按钮 点击事件
    /// </summary>
    void UpQuality()
    {
        // qualityLevel   
        /// 特殊处理 ，如果是第一阶段 一星 和没有经验 的情况下 ，提升进阶属性需要特殊处理
        /// 则先提示，再点击提升
        if (mCurRemoteRideVo.qualityLevel == 1 && mCurRemoteRideVo.RideExp == 0)
        {
            string content = null;
            content = TextManager.GetUIString("UIMount0051");
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;

            data.title = TextManager.GetUIString("UI50022");
            data.content = content;
            data.style = PromptType.Style.CANCEL;
            //判定提示界面的确认按钮回调  
            data.callback_ok = (PromptType thisdata) =>
            {
                if (bCanUp)
                {
                    if (!mUpQualitySendSerData.IsNull())
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 8, mCurRemoteRideVo.index, 1, mUpQualitySendSerData.ItemCount, mUpQualitySendSerData.ItemID);
                    }
                    else
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 8, mCurRemoteRideVo.index, 0);
                    }
                    onclickupquality = true;
                }
                else // 不可升级
                {
                    MountsPanel.Alert(TextManager.GetUIString("UIGuildBuild053"));
                    LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(1, strUpQuallityItemID); // 这里都是直接找到 LinkVO的
                    if (linkVo != null)
                        LinkTipPanel.Show(linkVo, mTrainBtn.transform.position, "HorseTrainPanel", true);
                }
            };

            // Any prompt already open is destroyed before the new one is shown.
            if (GUIManager.HasView<SystemPrompt>())
                GUIManager.DestroyView<SystemPrompt>();
            GUIManager.ShowView<SystemPrompt>(data);

        }
        else
        {
            if (bCanUp)
            {
                // A 0.2-second per-button cooldown; the request is sent only when Click returns
                // true.
                if (Instance.Get<ButtonCoolTimerManager>().Click(mUpQualityBtn, 0.2f))
                {
                    if (!mUpQualitySendSerData.IsNull())
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 8, mCurRemoteRideVo.index, 1, mUpQualitySendSerData.ItemCount, mUpQualitySendSerData.ItemID);
                    }
                    else
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 8, mCurRemoteRideVo.index, 0);
                    }

                    onclickupquality = true;
                }
            }
            else // 不可升级
            {
                MountsPanel.Alert(TextManager.GetUIString("UIGuildBuild053"));
                LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(1, strUpQuallityItemID); // 这里都是直接找到 LinkVO的
                if (linkVo != null)
                    LinkTipPanel.Show(linkVo, mTrainBtn.transform.position, "HorseTrainPanel", true);
            }
        }
    }

    /// <summary>
    /// 按键点击事件
    /// </summary>
    /// <param name="sender"></param>
    public void OnClick(GameObject sender)
    {
        onclickupstar = false;
        onclickupquality = false;
        if (sender == mTrainBtn) // 点击训练按钮进行 升级
        {
            if (bCanUp)
            {
                // The train button has a 1-second cooldown before request 7 is sent.
                if (Instance.Get<ButtonCoolTimerManager>().Click(mTrainBtn.gameObject, 1.0f))
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 7, mCurRemoteRideVo.index);
                    onclickupstar = true;
                }
            }
            else // 不可升级
            {
                MountsPanel.Alert(TextManager.GetUIString("UIGuildBuild053"));
                LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(1, strUpStarItemID); // 这里都是直接找到 LinkVO的
                if (linkVo != null)
                    LinkTipPanel.Show(linkVo, mTrainBtn.transform.position, "HorseTrainPanel", true);
            }
        }
        else if (sender == mUpQualityBtn) // 提升品质,
        {
            UpQuality();
        }
        else if (sender == mPreviewBtn)// 点击预览按钮
        {
            OnPreview();
        }
        else if (sender == mAddItemBtn)     // 添加加号点击事件
        {
            ///打开背包界面
            OpenItemPanel();
        }
        else if (sender == mPlusBtn)        // 添加数量
        {
            AddItem();
        }
        else if (sender == mMinusBtn)       // 减少数量
        {
            MinusItem();
        }
        else if (sender == mOkBtnAdd)       // 选择数量
        {
            AddItemToMainUI();
        }
        else if (sender == mCloseItemContainerBtn) // 关闭按钮
        {
            // Closing the picker redraws the bar from the row at the current qualityLevel and
            // forgets the candidates. The clearing and slot reset happen only when that row is
            // found.
            mItemContainer.SetActive(false);
            // 重置 进度条的状态
            RideQualityInfo mRideQualityInfo;
            if (MountManager.TryGetRideQualityInfo(mCurRemoteRideVo.rideId, mCurRemoteRideVo.qualityLevel, out mRideQualityInfo) && mRideQualityInfo != null)
            {
                SetSliderBar(mRideQualityInfo.AllExp, 0, 0, 0, 0);
                mHorseCanAddItems.Clear();  // 清理数据
                RestAddItemPart();
            }
        }
        else if (sender == mUpStarItem) // 下部分进阶点击事件
        {
            ShowItemInfo(strUpStarItemID);  // 展示升阶信息
        }
		else if (sender == mUpQualityItem) // 上部分进阶点击事件
		{
			ShowItemInfo(strUpQuallityItemID);  // 展示升阶信息
		}
    }
    #endregion

    /// <summary>
    /// Cancels the named timers so no delayed callback reaches the panel after teardown, then drops
    /// references to the ride data and widgets.
    /// </summary>
    public void OnDestroy()
    {
        TimerManager.DestroyTimer("Play");
        TimerManager.DestroyTimer("bUpQualitySccueed");
        curRideVo = null;
        mCurRemoteRideVo = null;
        mUpQualitySendSerData = null;

        mlabOpenCondition = null;
        mUpQualityPart = null;
        mUpStarPart = null;
        mStarGrid = null;
        mPreviewBtn = null;
        mTrainBtn = null;
        mUpStarItemIcon = null;
        mUpStarItemQuality = null;
        mlabUpStarItemCount = null;
        mlabUpStarItemName = null;
        mUpStarItem = null;

        mSliderBar = null;
        mSliderBg1 = null;
        mlabSliderLable = null;

        mUpQualityBtn = null;
        mAddItemBtn = null;
        mUpQualityItemIcon = null;
        mUpQualityItemQuality = null;
        mUpQualityItemCount = null;
        mUpQualityItemName = null;
		mUpQualityItem = null;

        mlabPreviewLabel = null;
        mAddItemJiaSprite = null;
        mAddItemIcon = null;
        mAddItemFrame = null;
        mAddItemNumLable = null;

        mItemContainer = null;
        mItemGrid = null;
        
        mOkBtnAdd = null;
        mlastSelectedItem = null;
        mPlusBtn = null;
        mMinusBtn = null;
        mAddItemCount = null;
        mCloseItemContainerBtn = null;
        mCurrentStarList.Clear();
        mFullStarList.Clear();
        ParticEffect = null;
		mEffect = null;
		mEffectRoot = null;
		mLockPart = null;
        mOpenPart = null;
        mRoot = null;
    }
}
