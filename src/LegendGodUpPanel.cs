/*
 * Drives a pop-up panel that spends one kind of item on a god: to activate it, step it up, raise
 * its relation or level it. OnShow takes a GodUpInfo and looks up the level and step configs.
 * ShowTypeInfo then records the consume type and the owned and needed counts, and fills the item
 * slot, title, button label and button visibility. A max-level flag shows only the cap texture
 * instead. OnClick reads that recorded state to send a custom request or open an item link panel,
 * and a callback registered in OnShow and removed in OnHide closes the panel after an activation
 * reply.
 */
using System;
using System.Text;
using UnityEngine;
using ZenvaLor.Interface;

public class LegendGodUpPanel : IView
{
    #region Data

    /// <summary>
    /// Argument for OnShow: the god, whether it is at max level, and which consume operation to
    /// show. mType defaults to Active.
    /// </summary>
    public class GodUpInfo
    {
        public LegendGodInfo mGodInfo;
        public bool mIsMaxLv;
        public LegendGodUpPanel.ConsumeType mType = LegendGodUpPanel.ConsumeType.Active;//默认激活
    }

    public enum ConsumeType
    {
        Break = 0,//栏位进阶
        UpRelate = 1,//提升羁绊
        Active = 2,//激活
        UpLevel = 3,//神技升级
    }

    /// <summary>
    /// The enum value itself, 1 or 10, is sent as the last argument of the level-up request.
    /// </summary>
    enum LevelUpType
    {
        One = 1,
        Ten = 10,
    }


    private UIButton mbtnLvStepClose;

    private UILabel mlbUpBtn;
    private UILabel levelUpTitle;

    private UITexture levelUpItemIcon;
    private UISprite levelUpItemQuality;
    private UILabel levelUp_ItemName_ItemCount;
    private UIButton btnLevelUp;
    private UIButton btnTen_OneUp;
    private UIButton btnTen_TenUp;

    private UITexture spMaxLv;

    private GameObject mInfoNode;//升级与表面板 body 


    /// <summary>
    /// The fields from infoVo down are filled by OnShow and the refresh helpers and are read by
    /// OnClick, so every click acts on the counts from the most recent refresh.
    /// </summary>
    private GodUpInfo infoVo;
    int mNeedNums;
    int mHasNums;
    private LegendGodLvClass mLevelUpInfo;
    private LegendGodStepClass mStepUpInfo;
    #endregion

    /// <summary>
    /// Clicks that the cooldown manager rejects within this interval return without doing anything.
    /// </summary>
    float buttonClickInterval = 0.5f;//按钮冷却时间

    /// <summary>
    /// Overwritten by ShowTypeInfo on every refresh below max level; this default only holds before
    /// the first one.
    /// </summary>
    ConsumeType mConsumeType = ConsumeType.UpRelate;

    public LegendGodUpPanel()
        : base("LegendGodUpPanel")
    {
        isHideMainView = true;
        bAdaptUIZ = true;
        isPop = true;
    }

    public override void OnStart()
    {
        // Children are found by path under the panel's prefab. spMaxLv gets its texture once here
        // and becomes visible only through ShowMaxLv.
        mbtnLvStepClose = this.GetChild<UIButton>("nodeLvStep/close1");
        levelUpTitle = this.GetChild<UILabel>("LevelUp/Title");
        mInfoNode = this.GetChild("LevelUp");

        levelUpItemIcon = this.GetChild<UITexture>("LevelUp/OperaPart/Solt/icon");
        levelUpItemQuality = this.GetChild<UISprite>("LevelUp/OperaPart/Solt/Quality");

        btnLevelUp = this.GetChild<UIButton>("LevelUp/OperaPart/LevelUpBtn");
        btnTen_OneUp = this.GetChild<UIButton>("LevelUp/OperaPart/LevelOneUpBtn");
        btnTen_TenUp = this.GetChild<UIButton>("LevelUp/OperaPart/LevelTenUpBtn");

        levelUp_ItemName_ItemCount = this.GetChild<UILabel>("LevelUp/OperaPart/Solt/name");

        mlbUpBtn = this.GetChild<UILabel>("LevelUp/OperaPart/LevelUpBtn/Label");

        spMaxLv = this.GetChild<UITexture>("spMaxLv");
		UtilTools.SetMainTexture(spMaxLv, UtilTools.StringBuilder(ResourceDefine.UITexPath,"BackGrounds/dengjidadaoshangxian") );

    }

    public override void OnShow(object arge)
    {
        // With no argument the panel keeps whatever it showed last.
        if (arge == null)
        {
            return;
        }

        infoVo = arge as GodUpInfo;

        if (infoVo == null || infoVo.mGodInfo == null)
        {
            GUIManager.DestroyView<LegendGodUpPanel>();
        }

        RefreshShowAllInfo(infoVo);

		// Registered on each show and removed in OnHide, so each registration is paired with one
		// removal.
		CustomSystem.RegistCustomCallback( 621, ShapeChangeListen );
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnLvStepClose.gameObject)
        {
            GUIManager.DestroyView<LegendGodUpPanel>();
        }
        else if (sender == btnLevelUp.gameObject)
        {
            if( Instance.Get<ButtonCoolTimerManager>().Click( btnLevelUp.gameObject , buttonClickInterval ) == false )
            {
                return;
            }

            // Each mode sends its request only when the owned count reaches the needed count. For
            // example, 5 owned with 5 needed sends the request, while 4 owned opens the item link
            // panel instead. UpLevel has no case because ShowBtn hides this button in that mode.
            switch (mConsumeType)
            {
                case ConsumeType.Break:
                    if (mHasNums >= mNeedNums)
                    {
                        GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_ORDER_UP, infoVo.mGodInfo.mGodId);
                    }
                    else
                    {
                        PopLinkPanel(mStepUpInfo.mStepItemId,btnLevelUp.transform.position);
                    }

                    break;
                case ConsumeType.UpRelate:
                    if (mHasNums >= mNeedNums)
                    {
                        GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_ADD_PRIVITY, infoVo.mGodInfo.mGodId);
                    }
                    else
                    {
                        PopLinkPanel(mStepUpInfo.mRelateItemId,btnLevelUp.transform.position);
                    }
                    break;
                case ConsumeType.Active:
                    if (mHasNums >= mNeedNums)
                    {
                        GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_ACTIVATE, infoVo.mGodInfo.mGodId);
                    }
                    else
                    {
                        PopLinkPanel(infoVo.mGodInfo.mActiveItemId,btnLevelUp.transform.position);
                    }
                    break;
                default:
                    break;
            }

        }
        else if (sender == btnTen_OneUp.gameObject)
        {
            // The one-level and ten-level buttons are only visible in UpLevel mode, so the missing
            // item comes from mLevelUpInfo.
            if (Instance.Get<ButtonCoolTimerManager>().Click(btnTen_OneUp.gameObject, buttonClickInterval) == false)
            {
                return;
            }
            if (mHasNums >= mNeedNums)
            {
                // GetRoleLevel returns 0 when there is no current player, so any god level then
                // counts as having reached the role level.
                if (infoVo.mGodInfo.mLv >= GetRoleLevel())
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_FengShen_dengjishangxian"));
                }
                GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_LEVEL_UP, infoVo.mGodInfo.mGodId, (int)LevelUpType.One);
            }
            else
            {
                PopLinkPanel(mLevelUpInfo.mNeedItemId,btnTen_OneUp.transform.position);
            }

        }
        else if (sender == btnTen_TenUp.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(btnTen_TenUp.gameObject, buttonClickInterval) == false)
            {
                return;
            }
            if (mHasNums >= mNeedNums)
            {
                if (infoVo.mGodInfo.mLv >= GetRoleLevel())
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_FengShen_dengjishangxian"));
                }
                GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_LEVEL_UP, infoVo.mGodInfo.mGodId, (int)LevelUpType.Ten);
            }
            else
            {
                PopLinkPanel(mLevelUpInfo.mNeedItemId,btnTen_TenUp.transform.position);
            }
        }
        //材料 按钮响应
        else if (levelUpItemIcon.transform.parent != null && sender == levelUpItemIcon.transform.parent.gameObject)
        {
            // The slot that was clicked is the icon's parent. Break and UpLevel both show the item
            // from the level-up config for the god's current level. UpRelate shows nothing.
            switch (mConsumeType)
            {
                case ConsumeType.Active:
                    ShowItemInfo(infoVo.mGodInfo.mActiveItemId);
                    break;
                case ConsumeType.Break:
                case ConsumeType.UpLevel:
                    LegendGodLvClass config = LegendGodConfigManager.GetGodLevelUpInfo(infoVo.mGodInfo.mGodId, infoVo.mGodInfo.mLv);
                    if (config != null)
                    {
                        ShowItemInfo(config.mNeedItemId);
                    }
                    break;
                case ConsumeType.UpRelate:
                    //提升缘分不提供详细信息
                    break;
                default:
                    break;
            }
        }
    }
    public override void OnHide()
    {
		// Removes the callback added in OnShow, so replies stop reaching a hidden panel.
		CustomSystem.UnRegistCustomCallback( 621, ShapeChangeListen );
        base.OnHide();
    }

    private int GetRoleLevel()
    {
        // Reads the current player's Level property. The result stays 0 when there is no current
        // player.
        int mRoleLevel = 0;
        IGameSceneObj pIGameSceneObj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (pIGameSceneObj != null)
        {
            pIGameSceneObj.QueryPropInt(LegendGodTool.prop_lv, ref mRoleLevel);
        }
        return mRoleLevel;

    }

    #region 初始化数据及显示数据
    public void RefreshShowAllInfo(GodUpInfo finfoVo)
    {
        // Below max level, the configs are refreshed before ShowTypeInfo because the count and
        // item helpers read mLevelUpInfo and mStepUpInfo. At max level, the operation part is
        // hidden and only the cap texture is shown.
        if (finfoVo != null && finfoVo.mGodInfo != null)
        {
            if (!finfoVo.mIsMaxLv)
            {
                RefreshData(finfoVo.mGodInfo);//刷新与显示的数据
                ShowTypeInfo(finfoVo);//刷新 当前操作的消耗类型
            }
            else
            {
                ShowMaxLv();
            }
        }
    }


    //及外部刷新
    private void RefreshData(LegendGodInfo info)
    {
        if (info != null)
        {
            // Either lookup may return null. The helpers then skip their config-based updates and
            // keep the earlier values.
            mLevelUpInfo = LegendGodConfigManager.GetGodLevelUpInfo(info.mGodId, info.mLv);//等级信息
            mStepUpInfo = LegendGodConfigManager.GetGodStepUpInfo(info.mGodId, info.mStepLv);//进阶信息
        }
    }
    #endregion


    /// <summary>
    /// true shows the single action button and false shows the one-level and ten-level pair, so the
    /// two sets are never visible together.
    /// </summary>
    void SetBtnShow(bool bl)
    {
        btnLevelUp.gameObject.SetActive(bl);
        btnTen_OneUp.gameObject.SetActive(!bl);
        btnTen_TenUp.gameObject.SetActive(!bl);
    }


    void ShowBtn(ConsumeType type)
    {
        // Break, UpRelate and Active use the single button, and UpLevel uses the pair. Any other
        // value leaves visibility as it was.
        switch (type)
        {
            case ConsumeType.Break://栏位进阶
            case ConsumeType.UpRelate://提升羁绊
            case ConsumeType.Active://激活
                SetBtnShow(true);
                break;
            case ConsumeType.UpLevel:
                SetBtnShow(false);
                break;
            default:
                break;
        }
    }

    void ShowMaxLv()
    {

        mInfoNode.SetActive(false);//等级信息面板
        spMaxLv.gameObject.SetActive(true);

    }

    //item 信息显示
    void ShowInfo( String needItemId)
    {

        // The slot text is built from mHasNums and mNeedNums, so both must be set before this
        // runs. UpRelate shows only the owned count, and the other modes show owned/needed. For
        // example, 3 owned with 5 needed gives "3/5" in red, and 5 with 5 gives "5/5" in green.
        String mColorNumber = String.Empty; //红色or绿色的数量
        String mItemFullName = String.Empty;//道具名称

        String mItemCountColorStr = String.Empty;

        //缘分不用显示分子分母 直接显示数量
        if (mConsumeType == ConsumeType.UpRelate)
        {
            mItemCountColorStr = mHasNums.ToString();
        }
        else
        {
            mItemCountColorStr = UtilTools.StringBuilder(mHasNums,"/",mNeedNums);
        }

        if (mNeedNums > mHasNums)
        {
            mColorNumber = LabelTool.RedString(mItemCountColorStr);
        }
        else
        {
            mColorNumber = LabelTool.GreenString(mItemCountColorStr);
        }


        // The item info supplies the quality level and the photo name; quality level 4, for
        // example, gives the sprite name "quality4".
        ItemInfo itemInfo = ItemManager.GetItemInfo(needItemId);

        mItemFullName = LabelTool.Quality(TextManager.GetNameString(needItemId), itemInfo.iColorLevel);

        levelUpItemQuality.spriteName = UtilTools.StringBuilder( "quality",itemInfo.iColorLevel.ToString());//显示质量颜色
        string path = itemInfo.strPhoto;
        levelUp_ItemName_ItemCount.text = UtilTools.StringBuilder( mItemFullName,mColorNumber);

        // Skips reloading when the current texture's name already equals the photo name.
        if (levelUpItemIcon.mainTexture != null && levelUpItemIcon.mainTexture.name == path) ///优化刷新
            return;

        UtilTools.SetMainTexture(levelUpItemIcon,UtilTools.StringBuilder(ResourceDefine.IconItemPath,path));
    }


    //消息监听
    private void ShapeChangeListen(SysUtils.VarList args)
    {

		// Index 2 holds the message type and index 3 the result string. The first two entries are
		// not read here.
		int nIndex = 2;
		int nType = args.GetInt( nIndex ++ );

		LegendGodTool.LegendGodMsg mMsg = (LegendGodTool.LegendGodMsg)nType;

		switch(mMsg)
		{
			case LegendGodTool.LegendGodMsg.LEGEND_GOD_ACTIVATE: 		//激活
			{	
				string mResult = args.GetString( nIndex ++ );

				// Only an activation reply with a non-empty result closes the panel; every other
				// message type is ignored.
				if(string.IsNullOrEmpty(mResult) != true)
				{
					GUIManager.DestroyView<LegendGodUpPanel>();		
				}

				break;
			}
			default:
				break;
		}
    }


    //弹出物品购买提示面板
    void PopLinkPanel(String itemID, Vector3 clickPos)
    {
        // Looks up a link of type 1 for the item. If there is none, an alert text is shown;
        // otherwise the tip panel opens at the clicked button's position.
        LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(1, itemID);
        if (linkVo == null)
        {
            PetTool.Alert(TextManager.GetUIString("UI210110"));
            return;
        }
        LinkTipPanel.Show(linkVo,clickPos, "LegendGodUpPanel,LegendGodUpPanel", true); 
    }


    #region 不同情况下 数据及显示 刷新与初始化
    void ShowTypeInfo(GodUpInfo fbreakInfo)
    {
        if (fbreakInfo != null && fbreakInfo.mGodInfo != null)
        {
            // Each case sets mConsumeType, then the owned count, then the needed count, and only
            // then the item slot, title and button label, because ShowInfo reads both counts.
            ConsumeType ftype = fbreakInfo.mType;//操作类型
            ShowBtn(ftype);//刷新本次操作所需要的按钮
            switch (ftype)
            {
                case ConsumeType.Break://栏位进阶
                    mConsumeType = ConsumeType.Break;
                    SetHasNums(fbreakInfo);
                    SetNeedNums(fbreakInfo);

                    if (mStepUpInfo != null)
                    {
                        ShowInfo(mStepUpInfo.mStepItemId);
                    }

                    ShowTitle("UI_FengShen_StepUp");//进阶信息
                    ShowBtnName("UI250007");//确认进阶

                    break;
                case ConsumeType.UpRelate://提升羁绊

                    mConsumeType = ConsumeType.UpRelate;
                    SetHasNums(fbreakInfo);
                    SetNeedNums(fbreakInfo);

                    if (mStepUpInfo != null)
                    {
                        // The second ShowInfo call overwrites the slot, so the relation item is
                        // the one left shown.
                        ShowInfo(mStepUpInfo.mStepItemId);//这个需要显示
                        ShowInfo(mStepUpInfo.mRelateItemId);
                    }

                    ShowTitle("UI_FengShen_RelateUp");//缘分
                    ShowBtnName("UI_FengShen_useAll");//全部使用

                    break;
                case ConsumeType.Active://激活
                    mConsumeType = ConsumeType.Active;
                    SetHasNums(fbreakInfo);
                    SetNeedNums(fbreakInfo);

                    ShowInfo(fbreakInfo.mGodInfo.mActiveItemId);

                    ShowTitle("UI10103");//激活
                    ShowBtnName("UI10103");

                    break;
                case ConsumeType.UpLevel://升级信息
                    mConsumeType = ConsumeType.UpLevel;
                    SetHasNums(fbreakInfo);
                    SetNeedNums(fbreakInfo);

                    if (mLevelUpInfo != null)
                    {
                        ShowInfo(mLevelUpInfo.mNeedItemId);
                    }

                    ShowTitle("UI20038");//神技升级
                    ShowBtnName("UI20038");

                    break;
            }
        }
    }

    void SetHasNums(GodUpInfo fbreakInfo)
    {
        // When the needed config is null, the previous mHasNums stays. Active counts the god's own
        // activation item and needs no config.
        switch (fbreakInfo.mType)
        {
            case ConsumeType.Break://栏位进阶
                if (mStepUpInfo != null)
                {
                    mHasNums = PackageDataManager.Instance.GetItemCountByItemId(mStepUpInfo.mStepItemId);
                }
                break;
            case ConsumeType.UpRelate://提升羁绊
                if (mStepUpInfo != null)
                {
                    mHasNums = PackageDataManager.Instance.GetItemCountByItemId(mStepUpInfo.mRelateItemId);
                }
                break;
            case ConsumeType.Active://激活
                mHasNums = PackageDataManager.Instance.GetItemCountByItemId(fbreakInfo.mGodInfo.mActiveItemId);
                break;
            case ConsumeType.UpLevel://升级信息
                if (mLevelUpInfo != null)
                {
                    mHasNums = PackageDataManager.Instance.GetItemCountByItemId(mLevelUpInfo.mNeedItemId);
                }
                break;
            default:
                LogSystem.LogWarning("SetHasNums() type error!");
                break;
        }
    }
    void SetNeedNums(GodUpInfo fbreakInfo)
    {
        // Uses the same mapping as SetHasNums, taking the needed amount from the config or, for
        // Active, from the god info.
        switch (fbreakInfo.mType)
        {
            case ConsumeType.Break://栏位进阶
                if (mStepUpInfo != null)
                {
                    mNeedNums = mStepUpInfo.mStepItemNeedNums;
                }
                break;
            case ConsumeType.UpRelate://提升羁绊
                if (mStepUpInfo != null)
                {
                    mNeedNums = mStepUpInfo.mRelateNeedNums;
                }
                break;
            case ConsumeType.Active://激活
                mNeedNums = fbreakInfo.mGodInfo.mActiveItemNums;
                break;
            case ConsumeType.UpLevel://升级信息
                if (mLevelUpInfo != null)
                {
                    mNeedNums = mLevelUpInfo.mNeedItemNums;
                }
                break;
            default:
                LogSystem.LogWarning("SetHasNums() type error!");
                break;
        }
    }

    void ShowTitle(String fName)
    {
        levelUpTitle.text = TextManager.GetUIString(fName);
    }

    void ShowBtnName(String fName)
    {
        mlbUpBtn.text = TextManager.GetUIString(fName);
    }

    #endregion

    public override void OnDestroy()
    {
        // Drops the references to the cached widgets before the base view's OnDestroy runs.
        mbtnLvStepClose = null;
        levelUpTitle = null;
        levelUpItemIcon = null;
        levelUpItemQuality = null;
        levelUp_ItemName_ItemCount = null;
        btnLevelUp = null;

        spMaxLv = null;

        mInfoNode = null;

        base.OnDestroy();
    }
    #region logic method
    private void ShowItemInfo(string itemID)
    {
        // The create callback is set before ShowView, and it sets bHideModel to false on the
        // ItemTipPanel it receives. The tip gets the item id, an icon path built from the item's
        // photo, and its quality level.
        GUIManager.CallCreateViewFunc<ItemTipPanel>(OnCallCreateViewFunc);
        PackItemInfo itemInfo = new PackItemInfo();
        ItemInfo config = ItemManager.GetItemInfo(itemID);
        itemInfo.itemId = itemID;
        itemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, config.strPhoto);
        itemInfo.quality = config.iColorLevel;
        GUIManager.ShowView<ItemTipPanel>(itemInfo);
    }
    private void OnCallCreateViewFunc(IView pView, params object[] args)
    {
        ItemTipPanel tip = pView as ItemTipPanel;
        if (tip != null)
        {
            tip.bHideModel = false;
        }
    }
    #endregion
}
