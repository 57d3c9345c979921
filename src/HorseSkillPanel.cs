/*
 * Drives the mount skill tab of a larger mounts view. It looks up its widgets under a root object,
 * then shows either a locked view with the unlock condition or an open view with the mount's
 * active and passive skills, a passive skill preview list and a reset cost slot. The constructor
 * wires the widgets and grid callbacks once, and OnSetCurrent (also reached through Init) refills
 * the displayed data for a mount. OnClick routes button presses, then refreshes the preview
 * container and the description popup. A reset request is sent as a custom ride message and sets a
 * flag, so the next OnSetCurrent call plays the sprite effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorseSkillPanel
{
    private GameObject mRoot;
    /// <summary>
    /// Remote data passed to OnSetCurrent and may be null. A null value keeps the panel locked and
    /// makes IsHighQuality return false.
    /// </summary>
    private MountsPanel.RemoteRideVo mCurRemoteRideVo;
    /// <summary>
    /// Skill config for the shown mount from MountManager.GetRideSkillInfo. It may be null, so each
    /// use is guarded either by a null check or by an item lookup that depends on it.
    /// </summary>
    private RideSkillInfo mRideSkill;
    /// <summary>
    /// Index of the highlighted preview grid entry. It is -1 until the first OnSetCurrent sets it
    /// to 0, and it changes when a grid item is selected.
    /// </summary>
    private int mCurrentSelect = -1;
    /// <summary>
    /// True only when the owned reset item count covers the cost. RestPanel clears it and
    /// OnSetCurrent sets it, and it decides whether a reset click sends the request or shows the
    /// shortage alert.
    /// </summary>
    private bool bCanUp;

    // OpenPart 和
    //LockPart 选一个
    private bool close = false;
    /// <summary>
    /// Set once a reset request is sent, and cleared by PlayEffect. OnClick also clears it at the
    /// start of each click, so it only survives until the next click or refresh.
    /// </summary>
    private bool onclickrest = false;
    /// <summary>
    /// OnClick sets this only for the preview button. It decides whether the preview container
    /// toggles or is closed.
    /// </summary>
    public bool bpreclose = false;

    private bool bunlock = false;

    /// <summary>
    /// Setting this property also switches which of the two parts is visible. RestPanel writes the
    /// backing field directly, so the parts keep their state until OnSetCurrent assigns the
    /// property.
    /// </summary>
    private bool bUnLock
    {
        get { return bunlock; }
        set {
            bunlock = value; 
       if(mOpenPart!=null)
            mOpenPart.SetActive(bunlock);
            if(mLockPart!=null)
            mLockPart.SetActive(!bunlock); }
    }

    private bool binitiativeskill = true;

    /// <summary>
    /// Setting false swaps the lock-view skill icon to the WenHao texture. Setting true only stores
    /// the value.
    /// </summary>
    private bool bInitiativeSkill
    {
        get { return binitiativeskill; }
        set { binitiativeskill = value;
            if(!binitiativeskill&& mLockSkillIcon!=null)
                UtilTools.SetMainTexture(mLockSkillIcon, UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath, "WenHao")); }
    }
    #region UI

    private GameObject mLockPart;
    private UILabel mlabOpenCondition;

    private UITexture mLockSkillIcon;
    private GameObject mInitiativeSkillBtn;
    private GameObject mPassivitySkillBtn;

    private GameObject mSingleSkillObj;
    private UILabel mlabSkillDesLabel;

    private GameObject mOpenPart;
    private UILabel mlabInitiativeSkillName;
    private UILabel mlabInitiativeSkillDes;
    private UITexture mInitiativeSkillIcon;

    private UILabel mlabPassivitySkillName;
    private UILabel mlabPassivitySkillDes;
    private UISprite mlabPassivitySkillIcon;
    private UISprite mlabPassivitySkillFrame;

    private GameObject mPreViewBtn;

    private GameObject mRestBtn;
    private GameObject mRestSolt;
    private UITexture mRestItemIcon;
    private UISprite mRestItemQuality;
    private UILabel mRestItemCount;
    private UILabel mRestItemName;
    private string strResetItmeID = string.Empty;

    private GameObject mPreViewContainer;
    private UIGrid mPreGrid;
    private UILabel mSkillName;
    private UILabel mSkillDes;
    private UISpriteAnimation mSpriteEffect;
    private UIScrollView mScrollview;

    /// <summary>
    /// Preview entries, each a RideSkillQuality, handed to the grid as custom data. A grid index
    /// selects the entry at the same list index.
    /// </summary>
    private List<object> mPassivitySkills = new List<object>();
    #endregion
    #region DataDefine
    //开启高品质属性时弹出确认窗口
    private int HightQuality = 4;

    /// <summary>
    /// Passive skill IDs from MountManager. They are loaded once in OnStart and merged into the
    /// preview list on every unlocked OnSetCurrent.
    /// </summary>
    private List<string> mPassiveSkills = new List<string>();

    //按钮按下间隔
    private float buttonClickInterval = 0.5f*1;
    #endregion

    /// <summary>
    /// All widget lookups run immediately, so the root must already contain the Lock and Open
    /// hierarchies named by the paths.
    /// </summary>
    public HorseSkillPanel(GameObject go)
    {
        mRoot = go;
        OnStart();
    }
    /// <summary>
    /// 开始对每一个属性进行赋值
    /// </summary>
    void OnStart()
    {

        mLockPart = IView.GetChild("Lock", mRoot);
        mlabOpenCondition = IView.GetChild<UILabel>("Lock/Label", mRoot);
        mSingleSkillObj = IView.GetChild("Lock/SkillDes", mRoot);
        mlabSkillDesLabel = IView.GetChild<UILabel>("Lock/SkillDes/Label", mRoot);
        mLockSkillIcon = IView.GetChild<UITexture>("Lock/InitiativeSkill/Icon", mRoot);
        mInitiativeSkillBtn = IView.GetChild("Lock/InitiativeSkill", mRoot);
        mPassivitySkillBtn = IView.GetChild("Lock/PassivitySkill", mRoot);

        mOpenPart = IView.GetChild("Open", mRoot);

        //主动技能
        mlabInitiativeSkillName = IView.GetChild<UILabel>("Open/InitiativePart/Name", mRoot);
        mlabInitiativeSkillDes = IView.GetChild<UILabel>("Open/InitiativePart/GameObject/Des", mRoot);
        mInitiativeSkillIcon = IView.GetChild<UITexture>("Open/InitiativePart/icon", mRoot);

        //被动技能
        mlabPassivitySkillName = IView.GetChild<UILabel>("Open/PassivityPart/Name", mRoot);
        mlabPassivitySkillDes = IView.GetChild<UILabel>("Open/PassivityPart/GameObject/Des", mRoot);
        mlabPassivitySkillIcon = IView.GetChild<UISprite>("Open/PassivityPart/icon", mRoot);
        mlabPassivitySkillFrame = IView.GetChild<UISprite>("Open/PassivityPart/Sprite", mRoot);

        mPreViewBtn = IView.GetChild("Open/PassivityPart/PreviewBtn", mRoot);

        mRestBtn = IView.GetChild("Open/RestBtn", mRoot);
        mRestSolt = IView.GetChild("Open/Solt", mRoot);
        mRestItemIcon = IView.GetChild<UITexture>("Open/Solt/icon", mRoot);
        mRestItemQuality = IView.GetChild<UISprite>("Open/Solt/Quality", mRoot);
        mRestItemCount = IView.GetChild<UILabel>("Open/Solt/stackNumber", mRoot);
        mRestItemName = IView.GetChild<UILabel>("Open/Solt/ItemName", mRoot);

        mPreViewContainer = IView.GetChild("Open/PassivityContainer", mRoot);
        mPreGrid = IView.GetChild<UIGrid>("Open/PassivityContainer/UIScorllView/PassivityUIGrid", mRoot);

        mSkillDes = IView.GetChild<UILabel>("Open/PassivityContainer/SkillIntroduce/GameObject/Label", mRoot);
        mSkillName = IView.GetChild<UILabel>("Open/PassivityContainer/SkillIntroduce/Tile", mRoot);

        mScrollview = IView.GetChild<UIScrollView>("Open/PassivityContainer/SkillIntroduce/GameObject", mRoot);

        mSpriteEffect = IView.GetChild<UISpriteAnimation>("Open/PassivityPart/Effect", mRoot);

        // The grid draws items with OnItemGridChange and reports selection changes to
        // OnSelectoticGridItem.
        mPreGrid.BindCustomCallBack(OnItemGridChange);
        mPreGrid.SelectItem = OnSelectoticGridItem;
        mPreGrid.StartCustom();

        // The finish callback hides and rewinds the effect. OnDestroy removes this subscription.
        mSpriteEffect.m_callBack += OnFinishEffect;

        mPassiveSkills = MountManager.GetRidePassiveSkills();
    }

    /// <summary>
    /// Draws one grid item from its RideSkillQuality. Scripts 0, 1 and 2 are the icon, the
    /// selection marker and the frame, and the marker shows only when the item index equals
    /// mCurrentSelect. The frame sprite is Frame followed by the quality, so quality 3 gives
    /// Frame3.
    /// </summary>
    private void OnItemGridChange(UIGridItem item)
    {
        RideSkillQuality mRideSkillQuality = (RideSkillQuality)item.oData;
        if (mRideSkillQuality != null)
        {
            int mIndex = item.GetIndex();
            UISprite mUISprite = (UISprite)item.mScripts[0];
            UISprite mUISpriteSelect = (UISprite)item.mScripts[1];
            UISprite mUISpriteFrame = (UISprite)item.mScripts[2];
            mUISprite.spriteName = mRideSkillQuality.SkillPhoto;
            mUISpriteSelect.gameObject.SetActive(mIndex == mCurrentSelect);
            mUISpriteFrame.spriteName = UtilTools.StringBuilder("Frame", mRideSkillQuality.SkillQuality);
        }
    }
    //选中或者取消选中每一个技能框
    private void OnSelectoticGridItem(int iSelectIndex, bool active, bool select)
    {
        // Nothing can be selected while the list is empty, and the grid item lookup may also
        // return null.
        if (mPassivitySkills.Count == 0) return;
        UIGridItem item = mPreGrid.GetCustomGridItem(iSelectIndex);
        if (item == null) return;
        UISprite mUISpriteSelect = (UISprite)item.mScripts[1];
        // A deselect or inactive call only hides the marker; the current selection and the text
        // stay as they were.
        if (!active || !select)
        {
            mUISpriteSelect.gameObject.SetActive(false);
        }
        else
        {
            mCurrentSelect = iSelectIndex;
            mUISpriteSelect.gameObject.SetActive(true);
            // The grid index is used directly as the list index.
            var rideSkillQuality = (RideSkillQuality)mPassivitySkills[mCurrentSelect];
            if (rideSkillQuality != null)
            {
                mSkillDes.text = TextManager.GetUIString(UtilTools.StringBuilder("MountSkillDes", rideSkillQuality.SkillID));
                mSkillName.text = LabelTool.Quality(
                    TextManager.GetNameString(UtilTools.StringBuilder("MountSkillName", rideSkillQuality.SkillID)),
                    rideSkillQuality.SkillQuality);
            }
            // Scrolls the description view back to its start for the newly selected skill.
            mScrollview.ResetPosition();
        }
    }

    /// <summary>
    /// With onclick true, it toggles the container, and on opening it reloads the grid from
    /// mPassivitySkills and selects entry 0. With onclick false, it always closes the container.
    /// OnClick passes bpreclose, so every other click closes the preview.
    /// </summary>
    private void OpenPreSkillContainer(bool onclick)
    {
        bool openstate = mPreViewContainer.gameObject.activeSelf;
        if (onclick)
        {
            mPreViewContainer.gameObject.SetActive(!openstate);
            if (!openstate)
            {
                mPreGrid.ClearCustomData();
                mPreGrid.AddCustomDataList(mPassivitySkills);
                mPreGrid.SetSelect(0);
            }
        }
        else
        {
            mPreViewContainer.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clears per-mount state before OnSetCurrent fills it again. Hiding the preview container and
    /// the popup means a mount switch does not leave the previous mount's lists open.
    /// </summary>
    private void RestPanel()
    {
        bunlock = false;
        mPassivitySkills.Clear();
        strResetItmeID = string.Empty;
        bCanUp = false;
        mPreViewContainer.gameObject.SetActive(false);
        mSingleSkillObj.SetActive(false);
        mCurrentSelect = 0;
    }
    /// <summary>
    /// With isshow true, the popup toggles: shown becomes hidden and hidden becomes shown. With
    /// isshow false, it is hidden. Nothing happens until a skill config has been loaded.
    /// </summary>
    public void ShowNoneOpenSkillDes(bool isshow)
    {
        if (mRideSkill == null)
            return;
        close = false;
        if (isshow)
        {
            close = !mSingleSkillObj.activeSelf;
        }
        if (close)
        {
            // A mount without an active skill has no text to show, so the popup stays hidden.
            if (string.IsNullOrEmpty(mRideSkill.ActiveSkill))
            {
                mlabSkillDesLabel.text = string.Empty;
                mSingleSkillObj.SetActive(false);
                return;
            }
            mlabSkillDesLabel.text = TextManager.GetUIString(UtilTools.StringBuilder("MountSkillDes", mRideSkill.ActiveSkill));
            mSingleSkillObj.SetActive(true);
            // Sizes the background to the label's drawn size plus margins. For example,
            // drawingDimensions z=200 and y=-60 give a background of 220 by 100.
            Vector4 drawvec = mlabSkillDesLabel.drawingDimensions;
            int bgw = (int)Mathf.Abs(drawvec.z) + 20;
            int bgh = (int)Mathf.Abs(drawvec.y) + 40;
            //sprite
            UISprite sp = mSingleSkillObj.GetComponentInChildren<UISprite>();
            sp.SetDimensions(bgw,bgh);
            // The same size is applied again when a 0.1 second timer fires.
            TimerManager.AddTimer("WaitOneFrame", 0.1f, delegate () { sp.SetDimensions(bgw, bgh); });
        }
        else
        {   mlabSkillDesLabel.text = string.Empty;
            mSingleSkillObj.SetActive(false);
        }
    }
    public void Init(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
    {
        OnSetCurrent(rideVo, remote);
    }

    /// <summary>
    /// 设置精灵属性，若精灵存在且解锁则读取此精灵已有技能
    /// </summary>
    /// <param name="rideVo">本地坐骑配置</param>
    /// <param name="remote">服务器坐骑数据，可能为空</param>
    public void OnSetCurrent(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
    {
        // Resetting first means a failed config lookup below leaves no data from the previous
        // mount.
        RestPanel();
        mCurRemoteRideVo = remote;
        // Without a max quality entry, the method logs and stops, leaving the panel in its cleared
        // state.
        RideMaxInfo maxlevel = MountManager.GetRideMaxQualityLevel(rideVo.id);
        if (maxlevel == null)
        {
            LogSystem.Log("Get RideMaxInfo fail " + rideVo.id);
            return;
        }
        //技能配置
        mRideSkill = MountManager.GetRideSkillInfo(rideVo.id);
        //设置技能图标
        if (mRideSkill != null)
        {
            UtilTools.SetMainTexture(mLockSkillIcon,
                UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath,
               string.IsNullOrEmpty(mRideSkill.ActiveSkill) ? "wu" : UtilTools.StringBuilder("MountSkill", mRideSkill.ActiveSkill)));
        }
        //获取解锁技能的等阶
        int restqulityLevel = MountManager.GetRideQualityLevel(rideVo.id, maxlevel.MaxQulityLevel, 1);
        //精灵解锁状态
        bUnLock = mCurRemoteRideVo != null && !(mCurRemoteRideVo.qualityLevel < restqulityLevel);
        //如果精灵已被解锁，则显示开启界面，否则显示解锁条件界面

        if (bUnLock)
        {
            if (!string.IsNullOrEmpty(mCurRemoteRideVo.ActiveSkill))
            {
                // The active skill name has the UIMount0050 text appended.
                mlabInitiativeSkillName.text = UtilTools.StringBuilder(
                     TextManager.GetNameString(UtilTools.StringBuilder("MountSkillName", mCurRemoteRideVo.ActiveSkill)), TextManager.GetUIString("UIMount0050"));
                mlabInitiativeSkillDes.text = TextManager.GetUIString(UtilTools.StringBuilder("MountSkillDes", mCurRemoteRideVo.ActiveSkill));
                UtilTools.SetMainTexture(mInitiativeSkillIcon,
                    UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath,
                UtilTools.StringBuilder("MountSkill", mCurRemoteRideVo.ActiveSkill)));
            }
            else
            {
                mlabInitiativeSkillName.text = string.Empty;
                mlabInitiativeSkillDes.text = string.Empty;
                UtilTools.SetMainTexture(mInitiativeSkillIcon,
                       UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath, "WenHao"));
            }
            // A known passive skill shows its quality-colored name, icon and matching frame. An
            // empty passive skill shows the WenHao placeholder and the plain Frame sprite.
            if (!string.IsNullOrEmpty(mCurRemoteRideVo.PassiveSkill))
            {
                RideSkillQuality qua = MountManager.GetRideSkillQuality(mCurRemoteRideVo.PassiveSkill);
                if (qua != null)
                {
                    mlabPassivitySkillName.text = LabelTool.Quality(
                        TextManager.GetNameString(UtilTools.StringBuilder("MountSkillName", mCurRemoteRideVo.PassiveSkill)),
                        qua.SkillQuality);
                    mlabPassivitySkillDes.text = TextManager.GetUIString(UtilTools.StringBuilder("MountSkillDes", mCurRemoteRideVo.PassiveSkill));
                    mlabPassivitySkillIcon.spriteName = qua.SkillPhoto;
                    mlabPassivitySkillFrame.spriteName = UtilTools.StringBuilder("Frame", qua.SkillQuality);
                    // The current passive skill is added first, so it becomes entry 0, which is
                    // selected when the preview opens.
                    mPassivitySkills.Add(qua);
                }
            }
            else
            {
                mlabPassivitySkillName.text = string.Empty;
                mlabPassivitySkillDes.text = string.Empty;
                mlabPassivitySkillIcon.spriteName = "WenHao";
                mlabPassivitySkillFrame.spriteName = "Frame";
            }

            // Config passive skills follow, skipping empty IDs, IDs with no quality entry and any
            // entry already in the list according to Contains.
            foreach (var item in mPassiveSkills)
            {
                if (string.IsNullOrEmpty(item))
                { }
                else {
                    RideSkillQuality qulity = MountManager.GetRideSkillQuality(item);
                    if (qulity != null && !mPassivitySkills.Contains(qulity))
                        mPassivitySkills.Add(qulity);
                }
            }

            // The cost slot is filled only when both the skill config and its cost item info
            // exist.
            ItemInfo info = mRideSkill != null ? ItemManager.GetItemInfo(mRideSkill.CostItemID) : null;
            if (info != null)
            {
                strResetItmeID = info.strID;
                UtilTools.SetItemTexture(mRestItemIcon, info.strID);
                mRestItemQuality.spriteName = UtilTools.StringBuilder("quality", info.iColorLevel.ToString());
                int itemcount = PackageDataManager.Instance.GetItemCountByItemId(mRideSkill.CostItemID);
                // For example, owning 3 items against a cost of 5 shows a red 3 in 3/5 and leaves
                // bCanUp false.
                bCanUp = itemcount >= mRideSkill.CostItemCount;
                string countText = bCanUp ? itemcount.ToString() : LabelTool.RedString(itemcount.ToString());
                mRestItemCount.text = UtilTools.StringBuilder(countText, "/", mRideSkill.CostItemCount);
                mRestItemName.text = TextManager.GetString(info.strID);
            }
        }
        else
        {
            mlabOpenCondition.text = string.Empty;

            // The locked view shows UIMount0046 filled with the ui_DataNums_ text for the unlock
            // level.
            mlabOpenCondition.text = TextManager.GetString("UIMount0046", TextManager.GetUIString(UtilTools.StringBuilder("ui_DataNums_", restqulityLevel)));
        }
        // Plays the reset effect when a reset request was sent before this refresh.
        if (onclickrest)
        {
            PlayEffect();
        }

    }

    /// <summary>
    /// Returns true only when remote data exists and its current passive skill's quality reaches
    /// HightQuality. Missing data or an unknown skill gives false.
    /// </summary>
    private bool IsHighQuality()
    {

        if (mCurRemoteRideVo == null)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(mCurRemoteRideVo.PassiveSkill))
        {
            RideSkillQuality qua = MountManager.GetRideSkillQuality(mCurRemoteRideVo.PassiveSkill);
            if (qua != null)
            {
                if (qua.SkillQuality >= HightQuality)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the click flags, handles the sender, then calls OpenPreSkillContainer and
    /// ShowNoneOpenSkillDes. This means only the preview button can open the preview and only the
    /// initiative button can show the popup. Clicks on grid children, and reset clicks rejected by
    /// the cooldown, return before that refresh.
    /// </summary>
    public void OnClick(GameObject sender)
    {
        close = false;
        onclickrest = false;
        bpreclose = false;
        if (sender.transform.parent.name.Equals("PassivityUIGrid"))//点击选择技能时因为父节点是UIGrid所以跳出函数
        {
            return;
        }
        if (sender == mPreViewBtn)
        {
            //进行技能预览
            bpreclose = true;
        }
        else if (sender == mRestBtn)//进行洗练技能
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mRestBtn, buttonClickInterval))
            {
                return;
            }
            // bCanUp can only be true after the unlocked branch of OnSetCurrent, so
            // mCurRemoteRideVo is non-null here.
            if (bCanUp)
            {
                if (IsHighQuality())
                {
                    string strMessageInfo = string.Empty;
                    strMessageInfo = TextManager.GetUIString("UIMount0060");
                    // For a high-quality passive, the request is sent from the prompt's OK
                    // callback. Any SystemPrompt already open is destroyed first so this prompt
                    // replaces it.
                    PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    pt.layer = 3;
                    pt.title = TextManager.GetUIString("UI50022");
                    pt.content = strMessageInfo;
                    pt.style = PromptType.Style.CANCEL;
                    pt.callback_ok = delegate (PromptType data)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 9, mCurRemoteRideVo.index);
                        //洗练技能后的效果音和动画
                        onclickrest = true;
                    };
                    if (GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.DestroyView<SystemPrompt>();
                    }
                    GUIManager.ShowView<SystemPrompt>(pt);
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 9, mCurRemoteRideVo.index);
                    //洗练技能后的效果音和动画
                    onclickrest = true;
                }
            }
            else
            {
                // On a shortage, shows an alert and then offers a type 1 link for the cost item
                // when one exists.
                MountsPanel.Alert(TextManager.GetUIString("UIGuildBuild053"));
                //使用跳转
                LinkVo link = mRideSkill != null ? LinkDataManager.GetLinkByTypeAndConfigID(1, mRideSkill.CostItemID) : null;
                if(link!=null)
                    LinkTipPanel.Show(link, mRestBtn.transform.position, "HorseSkillPanel", true);
            }
        }
        else if (sender == mInitiativeSkillBtn)
        {
            close = true;
        }
        else if (sender == mPassivitySkillBtn)
        {
            MountsPanel.Alert(TextManager.GetUIString("UIMount0058"));
        }
        else if (sender == mRestSolt)
        {
            ShowItemInfo(strResetItmeID);
        }
        OpenPreSkillContainer(bpreclose);
        ShowNoneOpenSkillDes(close);
    }

    /// <summary>
    /// Opens the item tip for the reset cost item only when an ID is set, no tip is already open
    /// and the item info exists.
    /// </summary>
    private void ShowItemInfo(string itemID)
    {
        if (string.IsNullOrEmpty(itemID))
        {
            return;
        }

        if (!GUIManager.HasView<ItemTipPanel>())
        {
            var info = new PackItemInfo();
            var item = ItemManager.GetItemInfo(itemID);
            if (item == null)
            {
                info = null;
                return;
            }
            info.itemId = itemID;
            info.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, item.strPhoto);
            info.quality = item.iColorLevel;
            GUIManager.ShowView<ItemTipPanel>(info);
        }
    }
    /// <summary>
    /// Shows the effect and clears onclickrest, so each request plays it once; OnFinishEffect hides
    /// it again.
    /// </summary>
    public void PlayEffect()
    {
        mSpriteEffect.gameObject.SetActive(true);
        onclickrest = false;
    }
    /// <summary>
    /// Runs when the effect animation reports completion; it hides the effect and rewinds it so the
    /// next PlayEffect starts from the beginning.
    /// </summary>
    private void OnFinishEffect()
    {
        mSpriteEffect.gameObject.SetActive(false);
        //可以重用
        mSpriteEffect.Reset(1);
    }
    /// <summary>
    /// release referenced gameobjects
    /// </summary>
    public void OnDestroy()
    {
        // Unhooking must happen before mSpriteEffect is set to null below, because after that
        // there is no reference left to unhook from.
        mSpriteEffect.m_callBack -= OnFinishEffect;

        mCurRemoteRideVo = null;
        mRideSkill = null;

        mLockPart = null;
        mlabOpenCondition = null;

        mLockSkillIcon = null;
        mInitiativeSkillBtn = null;
        mPassivitySkillBtn = null;

        mSingleSkillObj = null;
        mlabSkillDesLabel = null;

        mOpenPart = null;
        mlabInitiativeSkillName = null;
        mlabInitiativeSkillDes = null;
        mInitiativeSkillIcon = null;

        mlabPassivitySkillName = null;
        mlabPassivitySkillDes = null;
        mlabPassivitySkillIcon = null;
        mlabPassivitySkillFrame = null;

        mPreViewBtn = null;

        mRestBtn = null;
        mRestSolt = null;
        mRestItemIcon = null;
        mRestItemQuality = null;
        mRestItemCount = null;
        mRestItemName = null;

        mPreViewContainer = null;
        mPreGrid = null;
        mSkillDes = null;
        mScrollview = null;
        mSpriteEffect = null;

        // The list is cleared in place, not replaced.
        mPassivitySkills.Clear();
    }

}
