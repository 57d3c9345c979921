/*
 * Drives a pop-up panel with two grids that list the same activated legend gods in objIndex order.
 * The fast-fight list shows each god's state and cooldown, and the pet list is used to pick a swap
 * partner. OnShow subscribes to the data manager's view add, remove and property-change delegates
 * and to custom message 621, fills both grids, and starts a one-second repeating timer; OnHide
 * undoes each of these steps. While a fast-fight cell is rendered in cooldown, its god is recorded
 * in timerList, and the timer walks that list. Button clicks, prompt confirmations and grid
 * selections send fight or shape-change commands to the server, each with a leading sub-code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LegendGodFightPanel : IView
{
    private const int PET_MAX_COUNT = 20;
    private UIGrid mFastFightGrid;
    private TweenPosition petListTween;
    /// <summary>
    /// Fast-fight cell that is currently selected. Its mScripts[2] sprite is the selection marker,
    /// and the pet list refuses any swap while this is null.
    /// </summary>
    private UIGridItem lastSelectedItem;
    private UIGrid mPetListGrid;
    /// <summary>
    /// Pet-list cell that was selected last. Its mScripts[1] sprite is its selection marker.
    /// </summary>
    private UIGridItem lastSelectedPetItem;
    /// <summary>
    /// God ids whose fast-fight cell last rendered in BeforeChange_HasCD. WorkCDTimer ticks only
    /// the gods in this list.
    /// </summary>
    private List<string> timerList = new List<string>();
    /// <summary>
    /// Keyed by the view object's Config string. OnShow loads it from the data manager's
    /// mLegendGodViewInfo.
    /// </summary>
    private DictionaryEx<string, LegendGodInfo> petVoDic = new DictionaryEx<string, LegendGodInfo>();
    /// <summary>
    /// Grid index of the selected fast-fight cell, or -1 when nothing is selected. A redraw uses it
    /// so that the marker stays only on that cell.
    /// </summary>
    private int lastSelectedIndex = -1;
    /// <summary>
    /// Backing lists for the two grids. The UpdateFastFightGrid(bool) and UpdatePetListGrid(bool)
    /// methods rebuild them in objIndex order.
    /// </summary>
    private List<object> petFightList = new List<object>();
    private List<object> petInfoList = new List<object>();

    public LegendGodFightPanel()
        : base("LegendGodFightPanel")
    {
        this.isPop = true;
    }

    public override void OnStart()
    {
        // Tween on the pet-list frame. PopPetList plays it to slide the list in.
        this.petListTween = this.GetChild<TweenPosition>("PetList/BgFrame");
        this.mFastFightGrid = this.GetChild<UIGrid>("LeftPart/FightList/UIGrid");
        if (this.mFastFightGrid != null)
        {
            // The grid calls UpdateFastFightGrid(UIGridItem) to render each cell and
            // ClickFastFightIconItem on selection. Both are bound before StartCustom begins the
            // grid.
            this.mFastFightGrid.BindCustomCallBack(UpdateFastFightGrid);
            this.mFastFightGrid.SelectItem = ClickFastFightIconItem;
            this.mFastFightGrid.StartCustom();
        }
        this.mPetListGrid = this.GetChild<UIGrid>("PetList/BgFrame/UIGrid");
        if (this.mPetListGrid != null)
        {
            this.mPetListGrid.BindCustomCallBack(UpdatePetListGrid);
            this.mPetListGrid.SelectItem = ClickPetListIconItem;
            this.mPetListGrid.StartCustom();
        }
    }
    public override void OnShow()
    {
        LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
        if (dataManager != null)
        {
            this.petVoDic = dataManager.mLegendGodViewInfo;
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_add));
            }
            if (dataManager.onViewRemoveDelegate != null)
            {
                dataManager.onViewRemoveDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_remove));
            }
            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_object_property_change));
            }
        }
        // Handler for custom message 621. OnHide unregisters the same id, so the two numbers must
        // stay equal.
        CustomSystem.RegistCustomCallback(621, new CustomSystem.OnCustom(OnLegendGodMsgCallback));
        GUIManager.NormalAddLayer(this);
        // Passing false makes both grids take their first data through AddCustomDataList. Later
        // refreshes from the view callbacks pass true instead.
        this.UpdateFastFightGrid(false);
        this.UpdatePetListGrid(false);
        // The timer name is also the key OnHide uses to destroy the timer. The timer ticks
        // WorkCDTimer every second.
        TimerManager.AddTimerRepeat("OnWorkCDTimer", 1f, WorkCDTimer);
    }

    public override void OnHide()
    {
        LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
        if (dataManager != null)
        {
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_add));
            }
            if (dataManager.onViewRemoveDelegate != null)
            {
                dataManager.onViewRemoveDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_remove));
            }
            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_object_property_change));
            }
        }
        CustomSystem.UnRegistCustomCallback(621, new CustomSystem.OnCustom(OnLegendGodMsgCallback));
        // Emptying the backing lists and the grids makes the next OnShow rebuild everything,
        // instead of appending onto old cells.
        this.petFightList.Clear();
        this.petInfoList.Clear();
        this.mFastFightGrid.ClearCustomGrid();
        this.mPetListGrid.ClearCustomGrid();
        TimerManager.DestroyTimer("OnWorkCDTimer");
    }

    public override void OnDestroy()
    {
        this.mFastFightGrid = null;
        this.petListTween = null;
        if (this.timerList != null)
        {
            this.timerList.Clear();
        }
        this.petVoDic = null;
        this.lastSelectedItem = null;
        this.mPetListGrid = null;
        this.lastSelectedPetItem = null;
        if (this.petFightList != null)
        {
            this.petFightList.Clear();
        }
        if (this.petInfoList != null)
        {
            this.petInfoList.Clear();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Rebuilds petFightList from petVoDic. It keeps non-null gods that have mIsAct set and sorts
    /// them by objIndex. It then either replaces all of the grid's data (update true) or appends to
    /// it (false, used for the first fill). For example, gods with objIndex 3, 1 and 2 reach the
    /// grid as 1, 2, 3.
    /// </summary>
    private void UpdateFastFightGrid(bool update)
    {
        this.petFightList.Clear();
        List<LegendGodInfo> list = new List<LegendGodInfo>();
        if (this.petVoDic != null)
        {
            foreach (KeyValuePair<string, LegendGodInfo> pair in this.petVoDic)
            {
                LegendGodInfo item = pair.Value;
                if ((item != null) && item.mIsAct)
                {
                    list.Add(item);
                }
            }
        }
        list.Sort(new Comparison<LegendGodInfo>(this.SortByIndex));
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                this.petFightList.Add(list[i]);
            }
        }
        if (update)
        {
            this.mFastFightGrid.UpdateCustomDataListAll(this.petFightList);
        }
        else
        {
            this.mFastFightGrid.AddCustomDataList(this.petFightList);
        }
    }

    /// <summary>
    /// Cell renderer for the fast-fight grid. The mScripts slots are, in order: icon texture, time
    /// label, selection sprite, status label and quality sprite. It returns early when the item,
    /// its scripts or its data are missing, or when the data is not a LegendGodInfo.
    /// </summary>
    private void UpdateFastFightGrid(UIGridItem item)
    {
        if ((item == null) || ((item.mScripts == null) || (item.oData == null)))
        {
            return;
        }
        LegendGodInfo oData = item.oData as LegendGodInfo;
        if (oData == null)
        {
            return;
        }
        UITexture img = item.mScripts[0] as UITexture;
        UILabel lbTime = item.mScripts[1] as UILabel;
        UISprite skillImg = item.mScripts[2] as UISprite;
        UILabel lbTime1 = item.mScripts[3] as UILabel;
        UISprite quaImg = item.mScripts[4] as UISprite;
        int index = item.GetIndex();
        // Grid cells are reused, so the marker is hidden on any cell whose index differs from
        // lastSelectedIndex. The selected cell keeps its current marker visibility.
        if (this.lastSelectedIndex != index)
        {
            skillImg.gameObject.SetActive(false);
        }
        if (img != null)
        {
            // The icon path is godSkillIconPath followed by the god's NPC id.
            UtilTools.SetMainTexture(img, UtilTools.StringBuilder(new object[] { ResourceDefine.godSkillIconPath, oData.mNpcId }));
        }
        if ((lbTime != null) && (lbTime1 != null))
        {
            // The god's state picks the label texts. BeforeAct leaves both labels as they are.
            switch (oData.GetGodState())
            {
                case LegendGodTool.ModelNowState.BeforeAct:
                    break;

                case LegendGodTool.ModelNowState.BeforeChange_NoCD:
                    lbTime.text = TextManager.GetUIString("UI210100");
                    lbTime1.text = TextManager.GetUIString("UI210093");
                    // With no cooldown, the id is dropped so that WorkCDTimer stops ticking this
                    // god.
                    if (this.timerList.Contains(oData.mGodId))
                    {
                        this.timerList.Remove(oData.mGodId);
                    }
                    break;

                case LegendGodTool.ModelNowState.BeforeChange_HasCD:
                    lbTime.text = oData.GetShowNormalCDTime();
                    lbTime1.text = TextManager.GetUIString("UI210095");
                    // In cross-fight scenes the countdown is hidden: the nearest parent sprite of
                    // the status label is deactivated and the time text is cleared. The id is
                    // still tracked.
                    if (CrossServerFightManager.IsCheckCrossFightScene())
                    {
                        UISprite sp = NGUITools.FindInParents<UISprite>(lbTime1.gameObject);
                        sp.gameObject.SetActive(false);
                        lbTime.text = string.Empty;
                    }
                    // Adding only when absent keeps each id in the list once, so repeated redraws
                    // never make the timer tick a god twice.
                    if (!this.timerList.Contains(oData.mGodId))
                    {
                        this.timerList.Add(oData.mGodId);
                    }
                    break;

                case LegendGodTool.ModelNowState.NowChange:
                    lbTime.text = TextManager.GetUIString("UI210099");
                    lbTime1.text = TextManager.GetUIString("UI210094");
                    break;

                default:
                    break;
            }
        }
        if (quaImg != null)
        {
            // mQuality is zero-based: quality 0 picks sprite "quality1" and quality 2 picks
            // "quality3".
            quaImg.spriteName = UtilTools.StringBuilder(new object[] { "quality", oData.mQuality + 1 });
        }
    }

    /// <summary>
    /// On an active selection, hides the previous cell's marker and shows the new cell's marker. It
    /// then remembers the new cell's index and slides the pet list in.
    /// </summary>
    private void ClickFastFightIconItem(int selectedItem, bool active, bool select)
    {
        if (active && select)
        {
            if (this.lastSelectedItem != null)
            {
                this.lastSelectedItem.mScripts[2].gameObject.SetActive(false);
            }
            this.lastSelectedItem = this.mFastFightGrid.GetSelectedGridItem();
            if (this.lastSelectedItem != null)
            {
                this.lastSelectedItem.mScripts[2].gameObject.SetActive(true);
                this.lastSelectedIndex = this.lastSelectedItem.GetIndex();
                this.PopPetList(true);
            }
        }
    }

    /// <summary>
    /// Handles OpeButton clicks. The button's direct parent must carry the UIGridItem whose data is
    /// the god, and that god's state picks the action.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender.name.Equals("OpeButton"))
        {
            UIGridItem parent = sender.transform.parent.GetComponent<UIGridItem>();
            if (parent != null)
            {
                LegendGodInfo oData = parent.oData as LegendGodInfo;
                if (oData != null)
                {
                    switch (oData.GetGodState())
                    {
                        case LegendGodTool.ModelNowState.BeforeAct:
                            break;

                        case LegendGodTool.ModelNowState.BeforeChange_NoCD:
                            // Sends sub-code 1 with the god id, then the panel hides itself.
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEGEND_GOD_FIGHT, new object[] { 1, oData.mGodId });
                            if (GUIManager.HasView<LegendGodFightPanel>())
                            {
                                GUIManager.HideView<LegendGodFightPanel>("LegendGodFightPanel");
                            }
                            break;

                        case LegendGodTool.ModelNowState.BeforeChange_HasCD:
                            // In cooldown, cross resource war and secret scenes only show a
                            // notice. Elsewhere a cancel-style prompt shows the reset cost.
                            if (CrossResourceWarManager.IsCrossResourceWarScene())
                            {
                                SystemText.ShowMsgTips(TextManager.GetString("sys_info_CrossResourceWar_LegInfo"), PromptType.Style.OK);
                                return;
                            }
                            if (CrossResourceWarManager.IsCrossSecretScene())
                            {
                                SystemText.ShowMsgTips(TextManager.GetString("sys_info_Secret_LegendGod"), PromptType.Style.OK);
                            }
                            else
                            {
                                int godCdTime = oData.GetResetCdNeedConsume();
                                string msg = string.Format(TextManager.GetUIString("UI210115"), godCdTime);
                                // Prompt objects come from the pool. On OK, callback_ok and
                                // okParam hand the god to ConfirmClearCD.
                                PromptType mCache = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                                mCache.style = PromptType.Style.CANCEL;
                                mCache.layer = 3;
                                mCache.title = string.Empty;
                                mCache.content = msg;
                                mCache.callback_ok = new PromptType.CallFunction(this.ConfirmClearCD);
                                mCache.okParam = oData;
                                GUIManager.ShowView<SystemPrompt>(mCache);
                            }
                            break;

                        case LegendGodTool.ModelNowState.NowChange:
                        {
                            // While the god is changed, a prompt offers a reset. Confirming calls
                            // RestLegendGodConfirm, which sends sub-code 2 with the god id.
                            string resetMsg = string.Format(TextManager.GetUIString("UI210114"), 10);
                            PromptType mPrompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                            mPrompt.style = PromptType.Style.CANCEL;
                            mPrompt.layer = 3;
                            mPrompt.title = string.Empty;
                            mPrompt.content = resetMsg;
                            mPrompt.callback_ok = new PromptType.CallFunction(this.RestLegendGodConfirm);
                            mPrompt.okParam = oData;
                            GUIManager.ShowView<SystemPrompt>(mPrompt);
                            break;
                        }
                        default:
                            break;
                    }
                }
            }
        }
    }

    private void RestLegendGodConfirm(PromptType data)
    {
        LegendGodInfo legendGodVo = data.okParam as LegendGodInfo;
        if (legendGodVo != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEGEND_GOD_FIGHT, new object[] { 2, legendGodVo.mGodId });
        }
    }

    /// <summary>
    /// Runs its checks when the OK button is pressed. It refuses in CrossGuild scenes, alerts if
    /// the cooldown is already zero or less, and refuses when the reset cost exceeds the MIngot
    /// balance. For example, a cost of 50 against 40 ingots shows UI210103, while against 50 ingots
    /// the command is sent.
    /// </summary>
    private void ConfirmClearCD(PromptType data)
    {
        if (NationData.GetSceneMode() == SceneMode.CrossGuild)
        {
            PetTool.Alert(TextManager.GetUIString("UIGVG_Star_004"));
        }
        else
        {
            LegendGodInfo legendGodVo = data.okParam as LegendGodInfo;
            if (legendGodVo != null)
            {
                if (legendGodVo.GetGodCd() <= 0f)
                {
                    PetTool.Alert(TextManager.GetUIString("UI210108"));
                }
                else
                {
                    int godCdTime = legendGodVo.GetResetCdNeedConsume();
                    if (godCdTime > Instance.Get<MoneyData>().MIngot)
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetUIString("UI210103"));
                    }
                    else
                    {
                        // Shape-change command with sub-code 10 and the god id.
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, new object[] { 10, legendGodVo.mGodId });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks timerList backwards so that RemoveAt never shifts entries that are still unvisited. A
    /// god is dropped once its remaining cooldown minus one is at most zero: with 0.8 left it is
    /// removed, with 5 left it stays. Every tracked god found in petVoDic, whether removed or not,
    /// is passed to the fast-fight grid's UpdateCustomData on that tick.
    /// </summary>
    private void WorkCDTimer()
    {
        for (int i = this.timerList.Count - 1; i >= 0; i--)
        {
            LegendGodInfo legendGodVo = this.petVoDic[this.timerList[i]];
            if (legendGodVo != null)
            {
                float lastTime = legendGodVo.GetGodCd();
                lastTime--;
                if (lastTime <= 0f)
                {
                    this.timerList.RemoveAt(i);
                }
                this.mFastFightGrid.UpdateCustomData(legendGodVo);
            }
        }
    }

    /// <summary>
    /// Uses the same filter and objIndex sort as UpdateFastFightGrid, but fills petInfoList for the
    /// pet grid.
    /// </summary>
    private void UpdatePetListGrid(bool update)
    {
        this.petInfoList.Clear();
        this.petInfoList = new List<object>(20);
        List<LegendGodInfo> list = new List<LegendGodInfo>();
        foreach (KeyValuePair<string, LegendGodInfo> pair in this.petVoDic)
        {
            LegendGodInfo item = pair.Value;
            if ((item != null) && item.mIsAct)
            {
                list.Add(item);
            }
        }
        list.Sort(new Comparison<LegendGodInfo>(this.SortByIndex));
        for (int i = 0; i < list.Count; i++)
        {
            this.petInfoList.Add(list[i]);
        }
        if (update)
        {
            this.mPetListGrid.UpdateCustomDataListAll(this.petInfoList);
        }
        else
        {
            this.mPetListGrid.AddCustomDataList(this.petInfoList);
        }
    }

    /// <summary>
    /// Orders by ascending objIndex. The same objIndex values are sent in the swap command.
    /// </summary>
    private int SortByIndex(LegendGodInfo leftInfo, LegendGodInfo rightInfo)
    {
        int result = 0;
        result = leftInfo.objIndex.CompareTo(rightInfo.objIndex);
        return result;
    }

    /// <summary>
    /// Pet-list renderer. Its slots are icon texture, selection sprite and quality sprite. Every
    /// render hides the marker; activated gods show icon and quality, and other gods hide both.
    /// </summary>
    private void UpdatePetListGrid(UIGridItem item)
    {
        if ((item == null) || ((item.mScripts == null) || (item.oData == null)))
        {
            return;
        }
        UITexture petImg = item.mScripts[0] as UITexture;
        UISprite skillImg = item.mScripts[1] as UISprite;
        UISprite quaImg = item.mScripts[2] as UISprite;
        skillImg.gameObject.SetActive(false);
        LegendGodInfo legendGodVo = item.oData as LegendGodInfo;
        if (legendGodVo.mIsAct)
        {
            if (quaImg != null)
            {
                quaImg.gameObject.SetActive(true);
                quaImg.spriteName = UtilTools.StringBuilder(new object[] { "quality", legendGodVo.mQuality + 1 });
            }
            if (petImg != null)
            {
                petImg.gameObject.SetActive(true);
                UtilTools.SetMainTexture(petImg, UtilTools.StringBuilder(new object[] { ResourceDefine.godSkillIconPath, legendGodVo.mNpcId }));
            }
        }
        else if ((petImg != null) && (quaImg != null))
        {
            petImg.gameObject.SetActive(false);
            quaImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Swap handler. It first needs a fast-fight cell to be selected, otherwise it shows alert
    /// UI210116. When the two selected cells hold different gods, it sends sub-code 3 with both
    /// objIndex values, then clears both selections and hides the fast-fight marker. Picking the
    /// same god leaves both cells selected.
    /// </summary>
    private void ClickPetListIconItem(int selectedItem, bool active, bool select)
    {
        if (active && select)
        {
            if (this.lastSelectedPetItem != null)
            {
                this.lastSelectedPetItem.mScripts[1].gameObject.SetActive(false);
            }
            this.lastSelectedPetItem = this.mPetListGrid.GetSelectedGridItem();
            if (this.lastSelectedPetItem == null)
            {
                return;
            }
            if (this.lastSelectedItem == null)
            {
                PetTool.Alert(TextManager.GetUIString("UI210116"));
                return;
            }
            LegendGodInfo legendGodVo = this.lastSelectedPetItem.oData as LegendGodInfo;
            if ((legendGodVo != null) && legendGodVo.mIsAct)
            {
                LegendGodInfo curGod = this.lastSelectedItem.oData as LegendGodInfo;
                if (curGod != null)
                {
                    this.lastSelectedPetItem.mScripts[1].gameObject.SetActive(true);
                    if (!curGod.mGodId.Equals(legendGodVo.mGodId))
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEGEND_GOD_FIGHT, new object[] { 3, curGod.objIndex, legendGodVo.objIndex });
                        this.lastSelectedPetItem = null;
                        this.lastSelectedItem.mScripts[2].gameObject.SetActive(false);
                        this.lastSelectedItem = null;
                    }
                }
            }
        }
    }

    private void PopPetList(bool direction)
    {
        // Plays the pet-list tween; every call here passes true.
        this.petListTween.Play(direction);
    }

    /// <summary>
    /// Reads the message type from argument 2. Only LEGEND_GOD_CLEAR_CD is handled, and it shows
    /// the UI210102 tip.
    /// </summary>
    private void OnLegendGodMsgCallback(SysUtils.VarList args)
    {
        int ptype = args.GetInt(2);
        switch (((LegendGodTool.LegendGodMsg)ptype))
        {
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_CLEAR_CD:
            {
                string msg = TextManager.GetUIString("UI210102");
                SystemText.ShowMsgTips(msg, PromptType.Style.OK);
                break;
            }
        }
    }

    /// <summary>
    /// Handles only model id 22. The view object's Config property is the key into the manager's
    /// dictionary, and a god found there is stored in petVoDic under that key. Both grids are then
    /// fully refreshed, even when no god was found.
    /// </summary>
    public void on_view_add(params object[] args)
    {
        int model_id = (int)args[0];
        int object_id = (int)args[1];
        if (model_id == 22)
        {
            ZenvaLor.Interface.IGameViewObj view_obj = Instance.Get<Game>().mGameClient.GetViewObj(model_id, object_id);
            if (view_obj != null)
            {
                string config = string.Empty;
                view_obj.QueryPropString("Config", ref config);
                LegendGodInfo legendGodVo = Instance.Get<LegendGodDataManager>().mLegendGodViewInfo[config];
                if (legendGodVo != null)
                {
                    this.petVoDic[config] = legendGodVo;
                }
                this.UpdateFastFightGrid(true);
                this.UpdatePetListGrid(true);
            }
        }
    }

    public void on_view_remove(params object[] args)
    {
    }

    /// <summary>
    /// Same steps as on_view_add, run on property changes so that both grids are rebuilt from the
    /// current god data.
    /// </summary>
    public void on_view_object_property_change(params object[] args)
    {
        int model_id = (int)args[0];
        int object_id = (int)args[1];
        if (model_id == 22)
        {
            ZenvaLor.Interface.IGameViewObj view_obj = Instance.Get<Game>().mGameClient.GetViewObj(model_id, object_id);
            if (view_obj != null)
            {
                string config = string.Empty;
                view_obj.QueryPropString("Config", ref config);
                LegendGodInfo legendGodVo = Instance.Get<LegendGodDataManager>().mLegendGodViewInfo[config];
                if (legendGodVo != null)
                {
                    this.petVoDic[config] = legendGodVo;
                }
                this.UpdateFastFightGrid(true);
                this.UpdatePetListGrid(true);
            }
        }
    }
}
