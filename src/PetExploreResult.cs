/*
 * Shows one treasure found on the pet exploration map. A config ID passed to OnShow loads a
 * treasure config, and that config fills the title, the condition text and up to three reward
 * slots. The confirm button opens a pet list built from the pets that pass CheckExploreCondition.
 * Picking a pet raises a confirmation box, and its OK callback sends that pet's unique ID to the
 * server and destroys the view. Give-up and close both raise a prompt whose OK refreshes the main
 * exploration view, destroys this view and sends a give-up message. OnShow must set
 * tempTreasureConfig before the reward, condition and final-reward paths can work, and
 * baseClipRegion keeps the list's original clip so it can be grown and later restored.
 */
using UnityEngine;
using System.Collections.Generic;
/**
 * @desc  精灵探寻地图 ，精灵探宝结果界面
 */
public class PetExploreResult : IView
{
    private UILabel leftAwardLabel;
    private UILabel midAwardLabel;
    private UILabel rightAwardLabel;

    /// <summary>
    /// Reward slot transforms in left, middle, right order; ShowRewardItems indexes them by
    /// position and OnClickItem uses membership to recognise a reward click.
    /// </summary>
    private List<Transform> rewardTrans = new List<Transform>();

    private UILabel treasureNameLabel;
    private GameObject giveUpBtn;
    private GameObject confirmTreasureBtn;
    private GameObject closeBtn;
    private UILabel exploreCondition;
    private GameObject petListPanel;
    private UIGrid petSelectGrid;
    private UIPanel petSelectPanel;
    private UISprite petSelectBg;
    private UITexture bgTexture;
    private GameObject closePetSelectBtn;
    private GameObject finalReward;

    /// <summary>
    /// Background height read once in OnStart; AdjustPetList adds to this original value rather
    /// than to the current height, so reopening the list doesn't stack growth.
    /// </summary>
    private int petSelectBgHeight;

    /// <summary>
    /// Set by OnShow and null when the ID lookup fails, in which case CheckExploreCondition rejects
    /// every pet and a final-reward click does nothing.
    /// </summary>
    private PetTreasureConfig tempTreasureConfig;
    private Vector4 baseClipRegion = Vector4.zero;
    public PetExploreResult() :
        base("PetExploreResult")
    {
        bEarlyZ = true;
        maskSize = new Vector3(1010f, 550f, 0);
        isDefault = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        treasureNameLabel = GetChild<UILabel>("BackgroundLayer/Title");

        giveUpBtn = GetChild("Main/GiveBtn");
        confirmTreasureBtn = GetChild("Main/ConfirmBtn");

        exploreCondition = GetChild<UILabel>("Main/TipsLabel");
        //宠物列表
        petListPanel = GetChild("SelectPetPanel");
        petListPanel.SetActive(false);
        petSelectGrid = GetChild<UIGrid>("SelectPetPanel/FightList/UIGrid");
        petSelectPanel = GetChild<UIPanel>("SelectPetPanel/FightList");

        if(petSelectPanel != null)
        {
            // Captured before any resize, so AdjustPetList always works from the prefab size and
            // OnHide can restore it.
            baseClipRegion = petSelectPanel.baseClipRegion;
        }

        petSelectBg = GetChild<UISprite>("SelectPetPanel/BgSprite");
        petSelectBgHeight = petSelectBg.height;
        closePetSelectBtn = GetChild("SelectPetPanel/BtnClose");
        // The grid is driven by custom data: OnPetSelectGridUpdate fills each row and ClickPetItem
        // handles selection, and both hooks are bound before StartCustom.
        petSelectGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(OnPetSelectGridUpdate));
        petSelectGrid.SelectItem = ClickPetItem;
        petSelectGrid.StartCustom();

        // The order added here fixes the index mapping: slot 0 pairs with leftAwardLabel, 1 with
        // midAwardLabel and 2 with rightAwardLabel in OnShowAwardLabel.
        Transform rewardTran = GetChild("Main/RewardItem/RewardItem1").transform;
        rewardTrans.Add(rewardTran);
        rewardTran = GetChild("Main/RewardItem/RewardItem2").transform;
        rewardTrans.Add(rewardTran);
        rewardTran = GetChild("Main/RewardItem/RewardItem3").transform;
        rewardTrans.Add(rewardTran);

        leftAwardLabel = GetChild<UILabel>("Main/RewardItem/RewardItem1/LabelDics");
        midAwardLabel = GetChild<UILabel>("Main/RewardItem/RewardItem2/LabelDics");
        rightAwardLabel = GetChild<UILabel>("Main/RewardItem/RewardItem3/LabelDics");

        finalReward = GetChild("Main/RewardItem/FinalRewardItem");//ui上的最终奖励，避免调整ui移位 
        // The final reward node is optional; when present its label is set once here, and clicks
        // on it open the final reward description in OnClick.
        if(finalReward != null)
        {
            UILabel finalRewardDesc = GetChild<UILabel>("Main/RewardItem/FinalRewardItem/LabelDics");
            finalRewardDesc.text = TextManager.GetUIString("UIPExplore039");//最终奖励
        }

        closeBtn = GetChild("BackgroundLayer/BtnClose");

        bgTexture = GetChild<UITexture>("BackgroundLayer/Sprite/Texture");
        if(bgTexture != null)
        {
            UtilTools.SetMainTexture(bgTexture,UtilTools.StringBuilder(ResourceDefine.UITexPath,"BackGrounds/tanchuangditu"));
        }

    }

    private void Clear()
    {
        // With this reference dropped, OnClick can no longer match the final reward node.
        finalReward = null;
    }

    public override void OnShow(object obj)
    {
        // The argument must be a boxed int config ID; if no config matches, the labels and reward
        // slots keep whatever they showed before.
        int treasureConfigID = (int)obj;
        tempTreasureConfig = PetTreasureManager.GetTreasureConfigByID(treasureConfigID);
        if(tempTreasureConfig == null)
        {
            LogSystem.LogWarning("treasureID is error!", treasureConfigID);
            return;
        }

        // The title is the quality string derived from maxVacancy followed by the treasure name
        // derived from location.
        treasureNameLabel.text = UtilTools.StringBuilder(PetTreasureManager.GetTreasureQualityStr(tempTreasureConfig.maxVacancy), PetTreasureManager.GetTreasureName(tempTreasureConfig.location));
        exploreCondition.text = PetTreasureManager.GetConditionStr(tempTreasureConfig);

        //显示奖励道具
        ShowRewardItems();

    }




    public override void OnClick(GameObject sender, object param)
    {
        // Give-up and close share the same prompt, so closing the view means abandoning the
        // treasure.
        if(sender.Equals(giveUpBtn))
        {
            GiveUpPrompt();
        }
        else if(sender.Equals(closeBtn))
        {
            GiveUpPrompt();
        }
        else if(sender.Equals(confirmTreasureBtn))
        {
            //弹出选宠物进行探宝界面
            ShowPetList();
        }
        else if(sender.Equals(closePetSelectBtn))
        {
            ClosePetListPanel();
        }
        else if(sender.Equals(finalReward) && tempTreasureConfig != null)
        {
            // Any open description panel is destroyed first, so the panel is created fresh with
            // this treasure's final reward list.
            if(GUIManager.HasView<AwardDescriptionPanel>())
            {
                GUIManager.DestroyView<AwardDescriptionPanel>();
            }
            GUIManager.ShowView<AwardDescriptionPanel>(new object[] { TextManager.GetString("UIPExplore036"),
                                                       TextManager.GetString("UIPExplore035"),
                                                       tempTreasureConfig.mListFinalRewards });
        }
    }

    /**---------------------确认/取消-----------------*/
    /// <summary>
    /// 点击放弃提示框
    /// </summary>
    private void GiveUpPrompt()
    {
        // The prompt parameter is taken from an object pool, and only the OK callback is bound
        // here, to GiveUpConfirm.
        PromptType param = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        param.style = PromptType.Style.CANCEL;
        param.layer = 3;
        param.title = string.Empty;
        param.content = TextManager.GetUIString("ExplorePromot002");
        param.callback_ok = GiveUpConfirm;
        param.okParam = null;
        GUIManager.ShowView<SystemPrompt>(param);
    }

    /// <summary>
    /// 确定放弃探宝
    /// </summary>
    /// <param name="obj">Object.</param>
    private void GiveUpConfirm(object obj)
    {
        // The main exploration view is refreshed only if an instance exists; either way this view
        // is destroyed and a message whose first value is 1 is sent.
        PetExploreMain mainView = PetExploreMain.GetInstance();
        if(mainView != null)
        {
            mainView.UpdateExploreProcess();
        }
        GUIManager.DestroyView<PetExploreResult>();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { 1 });

    }

    public override void OnHide()
    {
        if (petSelectPanel != null)
        {
            // Restores the clip region that AdjustPetList may have widened; the background height
            // is not reset here.
            petSelectPanel.baseClipRegion = baseClipRegion;
        }    
    }

    public override void OnDestroy()
    {
        treasureNameLabel = null;

        giveUpBtn = null;
        confirmTreasureBtn = null;
        closeBtn = null;
        exploreCondition = null;
        petListPanel = null;
        // The grid's custom data is cleared before its reference is dropped, and once rewardTrans
        // is emptied ShowRewardItems has no slots until OnStart adds them again.
        petSelectGrid.ClearCustomData();
        petSelectGrid = null;
        petSelectPanel = null;
        petSelectBg = null;
        bgTexture = null;
        rewardTrans.Clear();
    }

    /// <summary>
    /// 显示宠物列表
    /// </summary>
    private void ShowPetList()
    {
        // Every owned pet is checked against the current treasure's conditions; if none qualifies,
        // only a system text appears and the list stays hidden.
        Dictionary<string,PetInfoVo> allPetInfoDic = Instance.Get<PetDataManager>().petVoDic;
        List<PetInfoVo> availablePetList = new List<PetInfoVo>();
        foreach(var item in allPetInfoDic)
        {
            if(CheckExploreCondition(item.Value))
            {
                availablePetList.Add(item.Value);
            }
        }
        if(availablePetList.Count > 0)//有满足条件的宠物
        {
            petListPanel.SetActive(true);
            for(int i = 0; i < availablePetList.Count; i++)
            {
                petSelectGrid.AddCustomData(availablePetList[i]);
            }
            // Sizing happens after the rows are added and before the view refresh.
            AdjustPetList(availablePetList);//调整宠物显示列表长树
            petSelectGrid.UpdateCustomView();
        }
        else//没有满足的条件的宠物
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot003"));
        }
    }

    /// <summary>
    /// 宠物选择列表回调
    /// </summary>
    /// <param name="item">Item.</param>
    private void OnPetSelectGridUpdate(UIGridItem item)
    {
        // Rows without scripts or data are skipped; mScripts[0] is read as the icon texture.
        if(item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        PetInfoVo petInfoVo = item.oData as PetInfoVo;
        UITexture petIcon = item.mScripts[0] as UITexture;
        PetStarUp starPetInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petInfoVo.petID,petInfoVo.starLevel);
        if(starPetInfo == null)
        {
            LogSystem.Log("Pet Config Error,Not Found",petInfoVo.starLevel,"Star Pet");
            return;
        }
        // The icon is reloaded only when it has no texture or the texture name differs from the
        // star config's headPic, so a row that already shows this pet skips the load.
        bool isNeedResetIcon = false;
        if(petIcon.mainTexture == null)
        {
            isNeedResetIcon = true;
        }
        else if(!petIcon.mainTexture.name.Equals(starPetInfo.headPic))
        {
            isNeedResetIcon = true;
        }
        if(isNeedResetIcon)
        {
            UtilTools.SetMainTexture(petIcon,UtilTools.StringBuilder(ResourceDefine.IconPeteadPath,starPetInfo.headPic));
        }
    }

 	private void ClickPetItem(int selectedItem, bool active, bool select)
    {
		// Only a click that leaves the row both active and selected leads to the confirmation box.
		if (!active||!select) 
        {
			return;
		}
		UIGridItem item = petSelectGrid.GetCustomGridItem(selectedItem);
		if (item != null) 
        {
			PetInfoVo petInfoVo = item.oData as PetInfoVo;
			OnSelectPetItem(petInfoVo);
		}
	}

    /// <summary>
    /// 调整宠物显示列表长树
    /// </summary>
    /// <param name="petList">Pet list.</param>
    private void AdjustPetList(List<PetInfoVo> petList)
    {
        // Worked numbers with maxPerLine 4: 9 pets give 9/4 = 2 rows, which is not above 3, so
        // pRow = 1 and the list grows by one cellHeight. 16 pets give 4 rows, which is above 3, so
        // pRow is capped at 2. 3 pets give 0 rows, so pRow = -1 and nothing changes. Integer
        // division drops any partial row.
        int MaxPetCount = 3;
        int maxPerRow = petSelectGrid.maxPerLine;
        int petCount = petList.Count;
        float perHieght = petSelectGrid.cellHeight;

        int pRow = petCount / maxPerRow;//显示宠物的行数（除开第一行）
        pRow = pRow > MaxPetCount ? MaxPetCount - 1 : pRow - 1;
        if(pRow > 0)
        {
            Vector4 adjustClipRegion = baseClipRegion;
            float adjH = perHieght * pRow;
            adjustClipRegion.w += adjH;
            // The size grows by adjH and the centre moves down by half of it, so the top edge
            // stays put and only the bottom extends.
            adjustClipRegion.y -= adjH * 0.5f;//y坐标改变半个高度坐标
            petSelectPanel.baseClipRegion = adjustClipRegion;

            int bgUItHeight = petSelectBgHeight;
            bgUItHeight += (int)adjH;
            // The background grows by the same amount as the clip region, counted from its
            // original height.
            petSelectBg.height = bgUItHeight;
        }

    }

    /// <summary>
    /// A pet qualifies only when fightState is 0. If qualityLimit is positive, its item's colour
    /// level must reach that limit, and starLevelLimit is then ignored. Otherwise, if
    /// starLevelLimit is positive, the pet's star level must reach it. With both limits at zero, no
    /// pet qualifies.
    /// </summary>
    private bool CheckExploreCondition(PetInfoVo petVo)
    {
        if(tempTreasureConfig == null)
        {
            return false;
        }
        if(petVo.fightState != 0)
        {
            return false;
        }
        if(tempTreasureConfig.qualityLimit > 0)
        {
            ItemInfo petItem = ItemManager.GetItemInfo(petVo.activeItem);
            int pQuality = petItem.iColorLevel;
            if(pQuality >= tempTreasureConfig.qualityLimit)
            {
                return true;
            }
        }
        else if(tempTreasureConfig.starLevelLimit > 0)
        {
            if(petVo.starLevel >= tempTreasureConfig.starLevelLimit)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 关闭宠物选择列表面板
    /// </summary>
    private void ClosePetListPanel()
    {
        // Clearing the grid data means the next ShowPetList rebuilds the rows from the current
        // pets instead of appending to old ones.
        petSelectGrid.ClearCustomGrid();
        petListPanel.SetActive(false);
    }

    private void ShowRewardItems()
    {
        int rewardCount = rewardTrans.Count;
        for(int i = 0; i < rewardCount; i++)
        {
            rewardTrans[i].gameObject.SetActive(false);//先全部隐藏
        }
        // The number of visible slots is treasureQuality capped at the slot count: 2 shows the
        // left and middle slots, and 5 shows all three. Every shown slot gets the same baseOutput
        // item and count.
        for (int i = 0; i < tempTreasureConfig.treasureQuality;i++)
        {
            if (i >= rewardCount)
                break;
            rewardTrans[i].gameObject.SetActive(true);
            OnShowAwardLabel(i);
            PackItemInfo packItem = Instance.Get<ShowTip>().GetItemInfo(tempTreasureConfig.baseOutput, tempTreasureConfig.baseOutputCount);
            ItemObjectShow.SingleItemShow(packItem, rewardTrans[i], 0, null, false);
            UIEventListener.Get(rewardTrans[i].gameObject).onClick = OnClickItem;
        }
    }

    private void OnShowAwardLabel(int index)
    {
        if(index < 0)
        {
            return;
        }
        // Each shown slot gets the same title text, and indexes above 2 set nothing.
        string turnOverRewardTitle = TextManager.GetUIString("UIPExplore038");
        switch(index)
        {
            case 0:
                leftAwardLabel.text = turnOverRewardTitle;
                break;
            case 1:
                midAwardLabel.text = turnOverRewardTitle;
                break;
            case 2:
                rightAwardLabel.text = turnOverRewardTitle;
                break;
        }
    }

    private void OnClickItem(GameObject go)
    {
        // Clicks from objects other than the reward slots are ignored; the tip always shows the
        // base output item.
        if(rewardTrans.Contains(go.transform))
        {
            PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(tempTreasureConfig.baseOutput, tempTreasureConfig.baseOutputCount);
            if (info != null)
            {
                GUIManager.ShowView<ItemTipPanel>(info);
            }
        }
    }

    private void OnSelectPetItem(PetInfoVo petVo)
    {
        // The pet ID is passed as the OK parameter, and ConfirmTreasureHunt reads it back from
        // okParam.
        SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetUIString("UIPExplore032"), PromptType.Style.CANCEL, ConfirmTreasureHunt, petVo.petID, null);
    }

    private void ConfirmTreasureHunt(PromptType data = null)
    {
        PetDataManager petDataManager = Instance.Get<PetDataManager>();
        if(petDataManager != null)
        {
            string petID = string.Empty;
            petID = data.okParam.ToString();
            // The pet is looked up again by ID, so if it is no longer found nothing is sent and
            // the view stays open.
            PetInfoVo curSelectPet = petDataManager.GetPetInfoVoByPetID(petID);
            if(curSelectPet != null)//向服务器发送选择的宠物
            {
                // The first value is 2 and the second is the pet's uniqueID, not the petID that
                // was passed through the prompt.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { 2, curSelectPet.uniqueID });//uniqueID
                GUIManager.DestroyView<PetExploreResult>();
            }
        }      
    }

}
