/*
 * Shows one pet treasure hunt in a popup: its name sprite, entry condition, dig progress, up to
 * three team slots, the base and final rewards, and a countdown. OnStart resolves all child
 * widgets first. Callers then pass the treasure IDs to SetTreasureInfo, fill the list returned by
 * GetRoleExploreList, and call ShowExploreInfo to draw everything. Button clicks go through
 * OnClick to confirmation boxes whose callbacks send hunt or chat commands. The countdown timer,
 * keyed by EXPLOREREMAINTIME, refreshes the label and asks for the final reward when it reaches
 * zero. OnDestroy removes that timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetExploreDetail : IView
{
    private GameObject sendInviteBtn;
    private UILabel remainTimeLabel;
    private UILabel conditionLabel;
    private UISprite treasureNameSprite;
    private GameObject closeBtn;
    private GameObject closePetSelectBtn;
    private UILabel rewardPerHourLabel;
    private GameObject baseRewardItem;
    private GameObject finalRewardItem;
    private GameObject explorePart;
    private GameObject exploreFinishedPart;

    private GameObject petListPanel;
    private UIGrid petSelectGrid;
    private UIPanel petSelectPanel;
    private UISprite petSelectBg;
    private int petSelectBgHeight;
    private Vector4 petSelectClipRegion;

    private List<GameObject> rewardItems = new List<GameObject>();
    private List<GameObject> addBtns = new List<GameObject>();
    private List<GameObject> takeBackBtns = new List<GameObject>();
    private List<RoleExploreStruct> roleExploreList = new List<RoleExploreStruct>();
    private UISlider mProgress;
    private string EXPLOREREMAINTIME = "ExploreRemainTime";

    private UITexture bgTexture;
    private int mTreasureID;
    private long m_lTreasureUID;
    private long m_lProgress;
    private long remainTime;
    private bool exploreFinished;
    private PetTreasureConfig treasureConfig;

    /// <summary>
    /// Passes the prefab name to the base view, sets a 625x469 mask and hides the main view while
    /// this popup is open.
    /// </summary>
    public PetExploreDetail() : base("PetExploreDetail")
    {
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 625;
        size.y = 469;
        maskSize = size;
        isHideMainView = true;
    }
    public override void OnStart()
    {

        // Looks up child widgets by hierarchy path, so renaming a node in the prefab breaks the
        // lookup.
        sendInviteBtn = GetChild("Main/DownPart/ExploringPart/SendInviteBtn");
        remainTimeLabel = GetChild<UILabel>("Main/DownPart/ExploringPart/RemainTime");
        conditionLabel = GetChild<UILabel>("Main/TipsLabel");
        treasureNameSprite = GetChild<UISprite>("Main/TreasureName");
        closeBtn = GetChild("BackgroundLayer/BtnClose");
        rewardPerHourLabel = GetChild<UILabel>("Main/DownPart/BaseIncome");
        mProgress = GetChild<UISlider>("Main/DownPart/Progress");
        finalRewardItem = GetChild("Main/DownPart/FinalRewardItem");
        baseRewardItem = GetChild("Main/DownPart/RewardItem");

        // rewardItems, addBtns and takeBackBtns are filled in the same slot order (PetItem1..3).
        // Index i in each list, and in roleExploreList, refers to the same team slot.
        GameObject rewardItem1 = GetChild("Main/PetItems/PetItem1");
        rewardItems.Add(rewardItem1);
        GameObject rewardItem2 = GetChild("Main/PetItems/PetItem2");
        rewardItems.Add(rewardItem2);
        GameObject rewardItem3 = GetChild("Main/PetItems/PetItem3");
        rewardItems.Add(rewardItem3);

        GameObject addBtn1 = GetChild("Main/PetItems/PetItem1/AddBtn");
        addBtns.Add(addBtn1);
        GameObject addBtn2 = GetChild("Main/PetItems/PetItem2/AddBtn");
        addBtns.Add(addBtn2);
        GameObject addBtn3 = GetChild("Main/PetItems/PetItem3/AddBtn");
        addBtns.Add(addBtn3);

        GameObject takebackBtn1 = GetChild("Main/PetItems/PetItem1/TakeBackBtn");
        takeBackBtns.Add(takebackBtn1);
        GameObject takebackBtn2 = GetChild("Main/PetItems/PetItem2/TakeBackBtn");
        takeBackBtns.Add(takebackBtn2);
        GameObject takebackBtn3 = GetChild("Main/PetItems/PetItem3/TakeBackBtn");
        takeBackBtns.Add(takebackBtn3);

        explorePart = GetChild("Main/DownPart/ExploringPart");
        exploreFinishedPart = GetChild("Main/DownPart/ExploreFinished");

        petListPanel = GetChild("SelectPetPanel");
        // The pet picker starts hidden and only opens when ShowPetList finds at least one eligible
        // pet.
        petListPanel.SetActive(false);
        closePetSelectBtn = GetChild("SelectPetPanel/BtnClose");
        petSelectGrid = GetChild<UIGrid>("SelectPetPanel/FightList/UIGrid");
        petSelectPanel = GetChild<UIPanel>("SelectPetPanel/FightList");
        petSelectBg = GetChild<UISprite>("SelectPetPanel/BgSprite");
        // The original background height and clip region are saved once. AdjustPetList adds its
        // offset to these saved values, not to the current ones, so opening the picker again does
        // not keep growing it.
        petSelectBgHeight = petSelectBg.height;
        petSelectClipRegion = petSelectPanel.baseClipRegion;
        // Wires the pet grid: OnPetSelectGridUpdate draws each cell and ClickPetItem handles
        // selection.
        petSelectGrid.BindCustomCallBack(OnPetSelectGridUpdate);
        petSelectGrid.SelectItem = ClickPetItem;
        petSelectGrid.StartCustom();

        bgTexture = GetChild<UITexture>("BackgroundLayer/Sprite/Texture");
        // The background texture node is optional, so it is only set when it exists.
        if (bgTexture != null)
        {
            UtilTools.SetMainTexture(bgTexture, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/tanchuangditu"));
        }
    }

    public override void OnShow(object args)
    {
    }

    /// <summary>
    /// Returns the live list, not a copy. Whatever a caller adds is read by position in
    /// ShowExploreInfo and OnClick.
    /// </summary>
    public List<RoleExploreStruct> GetRoleExploreList()
    {
        return roleExploreList;
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Invite, take-back and pet selection all go through a confirm box first. The matching
        // Confirm* method runs only when the player accepts.
        if (sender.Equals(sendInviteBtn))
        {
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetUIString("UIPExplore037"), PromptType.Style.CANCEL, ConfirmInvite);
        }
        else if (addBtns.Contains(sender))
        {
            ShowPetList();
        }
        else if (takeBackBtns.Contains(sender))
        {
            // The take-back button's slot index is used as an index into the team list. A button
            // beyond the current team size, or a member with no pet UID, does nothing.
            int index = 0;
            index = takeBackBtns.IndexOf(sender);
            if (index >= roleExploreList.Count) return;
            string petUID = roleExploreList[index].petUID;
            if (string.IsNullOrEmpty(petUID)) return;
            // The pet UID travels as the box's OK parameter and is read back in ConfirmTakeback.
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetUIString("UIPExplore031"), PromptType.Style.CANCEL, ConfirmTakeback, petUID);
        }
        else if (sender.Equals(closeBtn))
        {
            GUIManager.DestroyView<PetExploreDetail>();
        }
        else if (sender.Equals(closePetSelectBtn))
        {
            ClosePetListPanel();
        }
        else if (sender.Equals(finalRewardItem))
        {
            //显示大奖预览
            if (GUIManager.HasView<AwardDescriptionPanel>())
                GUIManager.DestroyView<AwardDescriptionPanel>();
            // treasureConfig is set by ShowExploreInfo, so the final-reward preview depends on
            // that call having run. Any open preview is destroyed first so only one is shown.
            GUIManager.ShowView<AwardDescriptionPanel>(new object[] { TextManager.GetString(("UIPExplore036")), TextManager.GetString(("UIPExplore035")), treasureConfig.mListFinalRewards });
        }
    }

    public override void OnHide()
    {
    }

    public override void OnDestroy()
    {
        // Besides dropping references, the countdown timer is destroyed so its callback cannot
        // write to this view's label after the view is gone.
        sendInviteBtn = null;
        remainTimeLabel = null;
        conditionLabel = null;
        treasureNameSprite = null;
        closeBtn = null;
        rewardItems.Clear();
        addBtns.Clear();
        takeBackBtns.Clear();
        rewardPerHourLabel = null;
        explorePart = null;
        exploreFinishedPart = null;

        petListPanel = null;
        petSelectGrid = null;
        petSelectPanel = null;
        petSelectBg = null;
        TimerManager.DestroyTimer(EXPLOREREMAINTIME);
    }

    /// <summary>
    /// The create time is only used to work out the time left and is not stored. The progress is
    /// kept for SetDigProgress in ShowExploreInfo.
    /// </summary>
    public void SetTreasureInfo(int nTreasureID, long lTreasureUID, long lTreasureCreateTime , long lTreasureProgress)
    {
        mTreasureID = nTreasureID;
        m_lTreasureUID = lTreasureUID;
        m_lProgress = lTreasureProgress;
        remainTime = PetTreasureManager.CalculateTreasureLeftTime(nTreasureID , lTreasureCreateTime);
    }

    public void ShowExploreInfo()
    {
        string roleName = string.Empty;
        if (ObjectManager.mRole != null)
        {
            roleName = ObjectManager.mRole.Name;
        }
        // Every later step reads treasureConfig, so the treasure ID stored by SetTreasureInfo must
        // match a config entry.
        treasureConfig = PetTreasureManager.GetTreasureConfigByID(mTreasureID);
        int vacancyCount = treasureConfig.maxVacancy;
        treasureNameSprite.spriteName = PetTreasureManager.GetTreasureSpriteName(treasureConfig);//指定寻宝名称
        treasureNameSprite.MakePixelPerfect(); ;//适配
        conditionLabel.text = PetTreasureManager.GetConditionStr(treasureConfig);//指定条件
        SetDigProgress(treasureConfig.finalOutputTime, m_lProgress);

        // Hides slots beyond the treasure's vacancy. For example, maxVacancy 2 hides slot index 2
        // and leaves two slots visible.
        if (vacancyCount < rewardItems.Count)
        {
            for (int i = vacancyCount; i < rewardItems.Count; i++)
            {
                rewardItems[i].SetActive(false);
            }
        }

        // All add and take-back buttons are reset to hidden before the team loop turns on only the
        // ones that apply.
        for (int i = 0; i < addBtns.Count; i++)
        {
            addBtns[i].SetActive(false);
        }
        for (int i = 0; i < takeBackBtns.Count; i++)
        {
            takeBackBtns[i].SetActive(false);
        }
        int teamCount = roleExploreList.Count;
        bool isCurRoleInTeam = false;
        
        for (int i = 0; i < roleExploreList.Count; i++)
        {
            //队伍成员
            RoleExploreStruct vo = roleExploreList[i];
            // Team members are matched to the local player by role name. Only the player's own
            // slot gets a take-back button.
            if (vo.roleName.Equals(roleName))
            {
                takeBackBtns[i].SetActive(true);     //自己出现收回按钮
                isCurRoleInTeam = true;
                
            }
            //设置队伍宠物头像,队伍成员名称
            UILabel nameLabel = rewardItems[i].transform.Find("Info").GetComponent<UILabel>();
            if (nameLabel != null)
            {
                nameLabel.text = vo.roleName;
                nameLabel.gameObject.SetActive(true);
            }

            UITexture headTexture = rewardItems[i].transform.Find("icon").GetComponent<UITexture>();
            if (headTexture != null)
            {
                // The head icon always comes from the pet's star-level-1 config, whatever the
                // pet's actual star level.
                PetStarUp starUp = PetConfigManager.GetStarInfoByIDAndStarLevel(vo.petID, 1);
                if (starUp != null)
                {
                    UtilTools.SetMainTexture(headTexture, UtilTools.StringBuilder(ResourceDefine.IconPeteadPath, starUp.headPic));
                }
            }
        }

        // Fills the empty slots between the team size and the vacancy. For example, team 1 and
        // vacancy 3 fill slots 1 and 2 with the base reward preview. Their add buttons appear only
        // if the player is not already in the team. If the vacancy is larger than the slot count,
        // no empty slot is filled.
        if (teamCount < vacancyCount && vacancyCount <= rewardItems.Count)
        {
            for (int i = teamCount; i < vacancyCount; i++)
            {
                if (!isCurRoleInTeam)
                {
                    addBtns[i].SetActive(true); //自己在队伍中就不显示了
                }
                UILabel nameLabel = rewardItems[i].transform.Find("Info").GetComponent<UILabel>();
                if (nameLabel != null)
                {
                    nameLabel.gameObject.SetActive(false);
                }
                PackItemInfo reward = Instance.Get<ShowTip>().GetItemInfo(treasureConfig.baseOutput, treasureConfig.baseOutputCount);
                ItemObjectShow.SingleItemShow(reward, rewardItems[i].transform);
                // A click on an empty slot opens the base reward tip through OnClickItem.
                UIEventListener.Get(rewardItems[i]).onClick = this.OnClickItem;
            }
        }

        //基础奖励
        PackItemInfo baseReward = Instance.Get<ShowTip>().GetItemInfo(treasureConfig.baseOutput, treasureConfig.baseOutputCount);
        if (baseReward != null)
        {
            ItemObjectShow.SingleItemShow(baseReward, baseRewardItem.transform);
            UIEventListener.Get(baseRewardItem).onClick = this.OnClickItem;
        }
        // The per-hour income text is built from the config's base output count.
        rewardPerHourLabel.text = TextManager.GetString("UIPExplore011", treasureConfig.baseOutputCount);

        //寻宝时间
        if (remainTime <= 0)
        {
            exploreFinished = true;
        }
  
        if (!exploreFinished)
        {
            // The old timer is destroyed before a new one is added, so calling ShowExploreInfo
            // again does not stack countdowns.
            TimerManager.DestroyTimer(EXPLOREREMAINTIME);
            TimerManager.AddTimerCount(EXPLOREREMAINTIME, remainTime, RemainTimerCount);
        }
        //是否完成显示
        explorePart.SetActive(!exploreFinished);
        exploreFinishedPart.SetActive(exploreFinished);
    }
    /// <summary>
    /// Both branches open the same item tip, built from the config's base output and count.
    /// </summary>
    private void OnClickItem(GameObject go)
    {
        if (rewardItems.Contains(go))
        {
            PackItemInfo reward = Instance.Get<ShowTip>().GetItemInfo(treasureConfig.baseOutput, treasureConfig.baseOutputCount);
            if (reward != null)
            {
                GUIManager.ShowView<ItemTipPanel>(reward);
            }
        }
        else if (go == baseRewardItem)
        {
            PackItemInfo baseReward = Instance.Get<ShowTip>().GetItemInfo(treasureConfig.baseOutput, treasureConfig.baseOutputCount);
            if (baseReward != null)
            {
                GUIManager.ShowView<ItemTipPanel>(baseReward);
            }
        }
    }

    /// <summary>
    /// Each tick gets the remaining count and shows it through ConvertSecsToHours. At zero it marks
    /// the hunt finished and sends sub-command 8 with the treasure UID. The parts shown are not
    /// swapped here.
    /// </summary>
    private void RemainTimerCount(int count, params object[] args)
    {
        int time = count;
        remainTimeLabel.text = TextManager.GetString("UIPExplore013", GameDefine.ConvertSecsToHours(time));
        if (count <= 0)
        {
            exploreFinished = true;
            //请求领取大奖
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, 8, m_lTreasureUID, string.Empty);
        }
    }

    /// <summary>
    /// Sends sub-command 4 with the pet UID given by the take-back confirm box. It stops if the UID
    /// is missing.
    /// </summary>
    private void ConfirmTakeback(PromptType data)
    {
        string petUID = data.okParam as string;
        if (string.IsNullOrEmpty(petUID)) return;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, 4, petUID, 0);
    }




    /// <summary>
    /// Posts a chat link for this treasure. Its text combines a quality string, derived from
    /// maxVacancy, with the name, derived from location. Both are empty when there is no config.
    /// The link's value is the treasure UID and it is sent as chat action 4 in wide-string form.
    /// </summary>
    public void ConfirmInvite(PromptType data)
    {
        
        string treasureName = string.Empty;
        string qualityStr = string.Empty;
        if (treasureConfig != null)
        {
            treasureName = PetTreasureManager.GetTreasureName(treasureConfig.location);
            qualityStr = PetTreasureManager.GetTreasureQualityStr(treasureConfig.maxVacancy);
        }
        string desStr = TextManager.GetString("UIPExplore029", qualityStr, treasureName);
        string valueStr = UtilTools.StringBuilder(m_lTreasureUID);

        UrlData urlData = new UrlData(UrlData.UrlType.PetExplore, desStr, valueStr);
        urlData.quality = 3;

        string str = urlData.ToString();
        int actionType = 4;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, actionType, 0, WideString.ToWideString(str));
    }

    /// <summary>
    /// The slider shows the current progress divided by the length. For example, 1800 of 3600 gives
    /// 0.5. At or past the length it is set to 1 and the final reward's Status child is shown. The
    /// else branch does not hide Status again.
    /// </summary>
    public void SetDigProgress(float fLength, float fCurProgress)
    {
        if (fCurProgress >= fLength)
        {
            mProgress.value = 1.0f;
            //设置完成标签状态
            Transform statusSprite = finalRewardItem.transform.FindChild("Status");
            if (statusSprite != null)
            {
                statusSprite.gameObject.SetActive(true);
            }
        }
        else
        {
            mProgress.value = fCurProgress / fLength;
        }
        
    }

    #region PetChooseList
    //寻宝宠物选择列表
    private void ShowPetList()
    {
        // Lists every pet the player owns that passes CheckExploreCondition. With none, it shows a
        // prompt instead of opening the picker.
        Dictionary<string, PetInfoVo> dic = Instance.Get<PetDataManager>().petVoDic;
        List<PetInfoVo> filterList = new List<PetInfoVo>();
        PetInfoVo tmpVo = null;
        foreach (KeyValuePair<string, PetInfoVo> pair in dic)
        {
            tmpVo = pair.Value;
            if (CheckExploreCondition(tmpVo))
            {
                filterList.Add(tmpVo);
            }
        }
        if (filterList.Count > 0)
        {
            petListPanel.SetActive(true);

            for (int i = 0; i < filterList.Count; i++)
            {
                // Data is appended to the grid. ClosePetListPanel clears it, so closing the picker
                // prevents duplicates the next time it opens.
                petSelectGrid.AddCustomData(filterList[i]);
            }
            AdjustPetList(filterList);
            petSelectGrid.UpdateCustomView();
        }
        else
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot003"));
        }
    }
    /// <summary>
    /// Pets out fighting (fightState other than 0) never qualify. A quality limit above zero takes
    /// precedence and is checked against the item colour level. For example, limit 3 with colour
    /// level 4 passes. Otherwise a star limit above zero is checked. With both limits at zero, no
    /// pet qualifies.
    /// </summary>
    private bool CheckExploreCondition(PetInfoVo petVo)
    {
        if (petVo == null || treasureConfig == null)
        {
            return false;
        }

        if (petVo.fightState != 0)  //出战宠物不能寻宝
        {
            return false;
        }

        if (treasureConfig.qualityLimit > 0)    //品质没限制时是星级限制
        {
            ItemInfo itemInfo = ItemManager.GetItemInfo(petVo.activeItem);
            int qualityLevel = itemInfo.iColorLevel;
            if (qualityLevel >= treasureConfig.qualityLimit)
            {
                return true;
            }
        }
        else
        {
            if (treasureConfig.starLevelLimit > 0 && petVo.starLevel >= treasureConfig.starLevelLimit)
            {
                return true;
            }
        }
        return false;
    }

    //宠物列表自定义控制
    private void OnPetSelectGridUpdate(UIGridItem item)
    {
        // Grid cells without scripts or data are skipped. A pet whose star config is missing is
        // logged and left without an icon.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        PetInfoVo petVo = item.oData as PetInfoVo;
        UITexture mHead = item.mScripts[0] as UITexture;
        PetStarUp starInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
        if (starInfo == null)
        {
            LogSystem.Log("Pet Config Error,Not Found", petVo.starLevel, "Star Pet");
            return;
        }
        // The head texture is reloaded only when it is empty or has a different name, so recycled
        // cells that already show the right icon skip the load.
        bool isChange = false;
        if (mHead.mainTexture == null)
        {
            isChange = true;
        }
        else if (!mHead.mainTexture.name.Equals(starInfo.headPic))
        {
            isChange = true;
        }
        if (isChange == true)
        {
            UtilTools.SetMainTexture(mHead, UtilTools.StringBuilder(ResourceDefine.IconPeteadPath, starInfo.headPic));
        }
    }

    private void ClickPetItem(int selectedItem, bool active, bool select)
    {
        // Only a click that both activates and selects a cell counts.
        if (!active || !select)
        {
            return;
        }
        UIGridItem petItem = petSelectGrid.GetCustomGridItem(selectedItem);
        if (petItem != null)
        {
            PetInfoVo petVo = petItem.oData as PetInfoVo;
            OnSelectPetItem(petVo);
        }
    }

    //调整宠物列表显示
    private void AdjustPetList(List<PetInfoVo> petList)
    {
        // Integer division counts only full rows. For example, with maxPerLine 4: 9 pets give 2
        // rows and an extra height of one cell, 20 pets give 5 rows, capped at 2 extra cells, and
        // fewer than 8 pets change nothing.
        int showRowCount = 3; //滚动条高度 高于此数则滚动
        int maxPerRow = petSelectGrid.maxPerLine;   //每行数
        int totalcount = petList.Count;             //总数
        float cellHeightWidth = petSelectGrid.cellHeight;
        int rowCount = totalcount / maxPerRow;
        rowCount = rowCount > showRowCount ? showRowCount - 1 : rowCount - 1;
        if (rowCount > 0)
        {
            Vector4 petPanelSizes = petSelectClipRegion;//列表大小
            float offset = cellHeightWidth * rowCount;
            // The clip height grows by the offset and its centre moves down by half of it, so the
            // top edge stays where it was. The background grows by the same amount.
            petPanelSizes.w += offset;
            petPanelSizes.y -= offset * 0.5f;
            petSelectPanel.baseClipRegion = petPanelSizes;
            int petBgHeight = petSelectBgHeight;
            petBgHeight += (int)offset;
            petSelectBg.height = petBgHeight;
        }
    }

    private void ClosePetListPanel()
    {
        // Clears the grid data as well as hiding the panel, so the next ShowPetList starts from an
        // empty grid.
        petSelectGrid.ClearCustomGrid();
        petListPanel.SetActive(false);
    }

    private void OnSelectPetItem(PetInfoVo petVo)
    {
        // The pet ID, not its unique ID, is passed as the OK parameter. ConfirmTreasureHunt looks
        // the pet up again from it.
        SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetUIString("UIPExplore032"), PromptType.Style.CANCEL, ConfirmTreasureHunt,petVo.petID);

    }

    /// <summary>
    /// Looks the chosen pet up by ID and sends sub-command 6 with the treasure UID and the pet's
    /// unique ID, then closes this view. Nothing is sent if the pet is no longer found.
    /// </summary>
    private void ConfirmTreasureHunt(PromptType data = null)
    {
        PetDataManager petDM = Instance.Get<PetDataManager>();
        if (petDM != null)
        {
            string petKey = string.Empty;
            petKey = data.okParam.ToString();
            PetInfoVo petVo = petDM.GetPetInfoVoByPetID(petKey);
            if (petVo != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, 6, m_lTreasureUID, petVo.uniqueID);
                //关闭此界面
                GUIManager.DestroyView<PetExploreDetail>();
            }
        }
    }
    #endregion
}
