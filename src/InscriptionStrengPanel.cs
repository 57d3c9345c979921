/*
 * Runs a pop-up panel that strengthens one inscription by sacrificing other inscriptions from the
 * bag. OnShow receives the target item, its container number and a suit count. It then subscribes
 * to copper, server-message and container-change callbacks and draws the item, its properties and
 * a grid of eligible sacrifices. Selecting candidates, one by one or all at once, adds their
 * configured experience and copper cost to expSum and moneySum, and each change reruns a preview
 * that predicts the resulting level on the progress bar. The strengthen button sends the selected
 * unique IDs to the server, whose reply drives a chain of slider tweens, one per level gained plus
 * a final partial fill, after which the selection state is reset; OnDestroy removes the callbacks
 * and clears the bag items' selection flags.
 */
using System;
using ZenvaLor;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class InscriptionStrengPanel : IView 
{
	private static readonly string NAME = "InscriptionStrengPanel";

    public InscriptionStrengPanel() : base(NAME)
    {
        isPop = true;
        isSound = false;
        isShowBlackBg = true;
        isBgReceiveEvent = true;
    }

    public override void OnStart()
    {
        // Looks up the widgets by their hierarchy paths. The Add order fixes list indices that
        // later code relies on: propList[0] is the main property name, propList[1] the preview
        // value shown beside the arrow, and propList[2] to [5] the additional property names;
        // propValueList[0] to [3] hold the additional property values.
        closeBtn = GetChild<UIButton>("UIFrame/closeBtn");
        mSlot = UIprefab.transform.FindChild("Slot");
        curLv = GetChild<UILabel>("lbl1");
        nextLv = GetChild<UILabel>("lbl2");
        progress = GetChild<UISlider>("Progress");
        propList.Add(GetChild<UILabel>("Labels/baseProp1"));
        mainPropVal = GetChild<UILabel>("Labels/baseValProp1");
        propList.Add(GetChild<UILabel>("Labels/baseProp2"));
        propList.Add(GetChild<UILabel>("Labels/addProp1"));
        propList.Add(GetChild<UILabel>("Labels/addProp2"));
        propList.Add(GetChild<UILabel>("Labels/addProp3"));
        propList.Add(GetChild<UILabel>("Labels/addProp4"));
        propValueList.Add(GetChild<UILabel>("Labels/addValProp1"));
        propValueList.Add(GetChild<UILabel>("Labels/addValProp2"));
        propValueList.Add(GetChild<UILabel>("Labels/addValProp3"));
        propValueList.Add(GetChild<UILabel>("Labels/addValProp4"));
        arrow = GetChild<UISprite>("Labels/arrow");
        // Arrow and cursor stay hidden until the preview in OnClickBtnShowDynamicData finds that
        // the selected sacrifices raise the level.
        arrow.gameObject.SetActive(false);
        curseur = GetChild<UISprite>("Progress/Sprite1");
        curseur.gameObject.SetActive(false);
        inscriptionUIGrid = GetChild<UIGrid>("ContainerPanel/Grid");
        if (inscriptionUIGrid != null)
        {
            // The render callback and click handler are bound before StartCustom, so every grid
            // cell is drawn by OnUpdateUIGridItem and every cell click goes to OnClickSubItem.
            inscriptionUIGrid.enabled = true;
            inscriptionUIGrid.BindCustomCallBack(OnUpdateUIGridItem);
            inscriptionUIGrid.fnonClickSubItem = OnClickSubItem;
            inscriptionUIGrid.StartCustom();
        }
        panelBoxColider = GetChild<UIPanel>("Panel");
        if (panelBoxColider != null)
        {
            // This panel is activated while a strengthen request and its animation are in progress
            // and deactivated when the tween chain ends in OnTweenSilderComplete.
            panelBoxColider.gameObject.SetActive(false);
        }
        selectAll = GetChild<UIButton>("bottomParent/Btn");
        useSoulCrystalBtn = GetChild<UIButton>("bottomParent/UseBtn");
        costLbl = GetChild<UILabel>("bottomParent/cost");
        costSp = GetChild<UISprite>("bottomParent/Sprite");
        strengthenBtn = GetChild<UIButton>("bottomParent/StrengthBtn");
        // allSelectedBtn is bound to the same button path as selectAll; OnClick compares the
        // sender against selectAll.
        allSelectedBtn = GetChild<UIButton>("bottomParent/Btn");
        mAllSelectLb = GetChild<UILabel>("bottomParent/Btn/Label");
    }

    public override void OnShow(System.Object arge)
    {
        // Expects arge to be an object array of the target InscriptionBagInfo, the container
        // number as an int and the suit count as an int; any other shape throws on the casts. A
        // null argument returns before any callback is registered or anything is drawn.
        base.OnShow(arge);
        if (arge == null)
            return;
        copperMoneyNum = Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyData.CapitalType.CAPITAL_COPPER);
        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_INSCRIPTION, RegistCallBack);
        object[] args = (object[])arge;
        strengthInfoObj = args[0] as InscriptionBagInfo;
        containerNum = (int)args[1];
        suitNums = (int)args[2];
        if (strengthInfoObj != null)
        {
            // m_OldStrenLv is the baseline level from which animation rounds are counted when the
            // server reports a strengthen result.
            m_OldStrenLv = strengthInfoObj.strengthLevel;
        }
        CalculateRemainderExp();
        inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
        if (inscriptionDataManagerObj != null)
        {
            // Each delegate is attached only if it already exists; OnDestroy removes the same two
            // handlers.
            if (inscriptionDataManagerObj.onViewRemoveDelegate != null)
                inscriptionDataManagerObj.onViewRemoveDelegate.AppendCalls(on_view_remove_Strengthen);
            if (inscriptionDataManagerObj.onViewChangeDelegate != null)
                inscriptionDataManagerObj.onViewChangeDelegate.AppendCalls(on_view_object_property_change_Strengthen);
        }
        // The drawing calls run before totalExp is summed below; totalExp is read only later, by
        // the selection and strengthen handlers.
        ShowSlotPropData();
        ShowMainPropData();
        ShowAddPropData();
        OnRefreshUIGridData();
        ShowCopperIcon();
        // maxStrenLvExp is the MaxExp of the top level's config row; the preview uses it once the
        // accumulated experience passes every level.
        int maxLv = InscriptionStrengPanel.maxStrengthenLv;
        Strength_configDataVo strengthenInfo = InscriptionDataManager.GetInscriptionStrengthenInfo(maxLv.ToString());
        if (strengthenInfo != null)
        {
            maxStrenLvExp = strengthenInfo.MaxExp;
        }
        // totalExp becomes the sum of MaxExp over levels 0 to 15, the experience cap for selecting
        // sacrifices. For example, sixteen rows of 100 each give 1600. A missing row returns at
        // once, leaving the sum of the rows read so far.
        totalExp = 0;
        for (int i = 0; i <= InscriptionStrengPanel.maxStrengthenLv; i++)
        {
            Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(i.ToString());
            if (data == null)
                return;
            totalExp += data.MaxExp;
        }

    }
    //读取配置表总的剩余经验
    private void CalculateRemainderExp()
    {
        // Sums MaxExp from the item's current level through level 15 and subtracts the experience
        // already held. For example, at level 13 with rows 13, 14 and 15 holding 100, 200 and 300
        // and curStrExp 50, the result is 550. Missing rows are skipped, and at level 15 the
        // result is 0.
        remainderExpSum = 0;
        if (strengthInfoObj != null)
        {
            if (strengthInfoObj.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
            {
                remainderExpSum = 0;
            }
            else
            {
                for (int i = strengthInfoObj.strengthLevel; i <= InscriptionStrengPanel.maxStrengthenLv; i++)
                {
                    Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(i.ToString());
                    if (data != null)
                    {
                        remainderExpSum += data.MaxExp;
                    }
                }
                remainderExpSum -= strengthInfoObj.curStrExp;
            }
        }
    }
    private void RegistCallBack(VarList args)
    {
        // The message type is read from slot 2 of the argument list, and slots 0 and 1 are
        // skipped. index is advanced past it so the handler reads its payload from slot 3 on.
        // Other message types are ignored.
        int index = 2;
        InscriptionMsgDefine.InscriptionServerMsgToClient msgType = (InscriptionMsgDefine.InscriptionServerMsgToClient)args.GetInt(index++);
        switch (msgType)
        {
            case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_STRENGTH: /// 强化成功
                OnStrengthenSucced(args, index);
                break;
        }
    }
    private void OnStrengthenSucced(VarList args, int index)
    {
        // The payload is the new strengthen level followed by the experience held within that
        // level.
        int currentLevel = args.GetInt(index++);
        int currentExp = args.GetInt(index++);
        // dynamicInfo copies the target's identity and property fields and takes the server's new
        // level and experience; strengthInfoObj itself is updated by the container-change handler.
        dynamicInfo = new InscriptionBagInfo();
        dynamicInfo.index = strengthInfoObj.index;
        dynamicInfo.uniqueID = strengthInfoObj.uniqueID;
        dynamicInfo.configID = strengthInfoObj.configID;
        dynamicInfo.equipType = strengthInfoObj.equipType;
        dynamicInfo.strengthLevel = currentLevel;
        dynamicInfo.curStrExp = currentExp;
        dynamicInfo.curInsState = strengthInfoObj.curInsState;
        dynamicInfo.suitType = strengthInfoObj.suitType;
        dynamicInfo.mainPropPack = strengthInfoObj.mainPropPack;
        if (panelBoxColider != null)
        {
            panelBoxColider.gameObject.SetActive(true);
        }
        if (progress != null)
        {
            // Resets the bar to the pre-strengthen fraction that OnClickBtnShowDynamicData saved
            // in m_CurExp and m_MaxExp, so the tween starts from where the item stood before the
            // sacrifices were counted.
            progress.value = m_CurExp / (float)m_MaxExp;
        }
        if (curseur != null)
        {
            curseur.gameObject.SetActive(false);
        }
        // m_Data is the config row whose MaxExp is the target of the final partial fill: the next
        // level's row, or the level 15 row when the item is now at the cap.
        if (dynamicInfo.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
        {
            m_Data = InscriptionDataManager.GetInscriptionStrengthenInfo(dynamicInfo.strengthLevel.ToString());
        }
        else
        {
            m_Data = InscriptionDataManager.GetInscriptionStrengthenInfo((dynamicInfo.strengthLevel + 1).ToString());
        }
        PlayUISliderAni(dynamicInfo);
    }
    private int oldStrenLv;
    private int newStrenLv;
    private bool isFirstOpen = false;
	float tmpCurTotalExp;
    private int nextStrenLvExp;
    private int curStrenLvExp;
    private int curStrenLvMaxExp;
    private int maxStrenLvExp;
    //强化动画播放
    private void PlayUISliderAni(InscriptionBagInfo m_Info)
    {
        // Starts only when no tween is running, since tweenSlider is cleared only at the end of
        // the chain. The number of rounds is the level difference from m_OldStrenLv. With a
        // difference of 0 the bar fills once to curStrExp over m_Data.MaxExp, for example 30 over
        // 120 gives 0.25; otherwise the first round fills to 1.0 and OnTweenSilderComplete
        // schedules the rest.
        if (m_Info == null || progress == null)
            return;
        m_NewStrenLv = m_Info.strengthLevel;
        if (tweenSlider == null)
        {
            m_DiffRound = m_NewStrenLv - m_OldStrenLv;//强化时候的差值决定了动画进度条走的位置
            if (m_DiffRound == 0)
            {
                int curExp = m_Info.curStrExp;
                int maxExp = m_Data.MaxExp;
                float to = curExp / (float)maxExp;
                tweenSlider = TweenerManager.Instance.BeginSlider(progress.gameObject, 0.4f, to);
            }
            else
            {
                tweenSlider = TweenerManager.Instance.BeginSlider(progress.gameObject, 0.3f, 1.0f);
            }
            tweenSlider.callback = OnTweenSilderComplete;
        }
    }
    private void OnTweenSilderComplete()
    {
        // Each finished tween decrements m_DiffRound. Above zero another full 0 to 1 fill plays,
        // at exactly zero a last partial fill goes to the new experience fraction, and below zero
        // the chain ends. For example, going from level 3 to 5 gives 2, so the tweens are full,
        // full, partial, and the fourth callback finishes. A starting difference of 0 gives one
        // partial tween, and a negative one gives a single full tween before finishing.
        m_DiffRound--;
        if (m_DiffRound == 0)
        {
            float to = dynamicInfo.curStrExp / (float)m_Data.MaxExp;
            tweenSlider.from = 0;
            tweenSlider.to = to;
            tweenSlider.Play();
        }
        else if (m_DiffRound > 0)
        {
            tweenSlider.from = 0;
            tweenSlider.to = 1.0f;
            tweenSlider.Play();
        }
        else
        {
            // Finishing clears the tween reference so PlayUISliderAni can start again, zeroes the
            // preview and selection totals, hides the preview arrow and value, and leaves
            // all-select mode.
            tweenSlider = null;
            oldStrenLv = 0;
            newStrenLv = 0;
            nextStrenLvExp = 0;
            curStrenLvExp = 0;
            curStrenLvMaxExp = 0;
            expSum = 0;
            moneySum = 0;
			tmpCurTotalExp = 0.0f;
            if (costLbl != null)
            {
                costLbl.text = moneySum.ToString();
            }
            ShowCopperIcon();
            arrow.gameObject.SetActive(false);
            if (propList.Count >= 2)
            {
                propList[1].gameObject.SetActive(false);
            }
            isAllMarked = false;
            // Only the list is emptied here; the items' toggle flags keep their values.
            selectedList.Clear();
            if (panelBoxColider != null)
            {
                panelBoxColider.gameObject.SetActive(false);
            }
            ShowAllBtnLb(true);
            if (progress != null)
            {
                UILabel lblExp = progress.transform.FindChild("Label").GetComponent<UILabel>();
                if (lblExp != null)
                {
                    // At level 15 the label shows 0 over a UI text instead of a number; otherwise
                    // it shows the new experience over m_Data.MaxExp.
                    if (dynamicInfo.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
                    {
                        lblExp.text = UtilTools.StringBuilder(0, "/", TextManager.GetUIString("UIWing0038"));//额外的经验万一强化满级之后会显示异常
                    }
                    else
                    {
                        lblExp.text = UtilTools.StringBuilder(dynamicInfo.curStrExp, "/", m_Data.MaxExp);
                    }
                }
            }
        }
    }

    public void PlayUISliderAni()
    {
        // Starts a 0.4 second tween of the bar to 1.0 with from set to curStrExp, then
        // PlayUiSliderAniOver redraws the bar from the item's stored level and experience. Without
        // a target item it does nothing.
        if (strengthInfoObj == null)
            return;
        CTweenSlider tweener = TweenerManager.Instance.BeginSlider(progress.gameObject, 0.4f, 1.0f);
        if (tweener != null)
        {
            tweener.from = strengthInfoObj.curStrExp;
            tweener.to = 1.0f;
            tweener.callback = PlayUiSliderAniOver;
        }
    }
    private void PlayUiSliderAniOver()
    {
        // At level 15 the bar is full and the label shows 0 over a UI text. Below that, the label
        // is curStrExp over the next level's MaxExp and the bar shows the fraction, for example 30
        // over 120 gives 0.25. A missing next-level row leaves both unchanged.
        if (progress != null && strengthInfoObj != null)
        {
            UILabel lblExp = progress.transform.FindChild("Label").GetComponent<UILabel>();//滑动条显示值的左右显示值

            if (lblExp != null)
            {
                if (strengthInfoObj.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
                {

                    lblExp.text = UtilTools.StringBuilder(0, "/", TextManager.GetUIString("UIWing0038"));
                    progress.value = 1;
                }
                else
                {
                    Strength_configDataVo strenVo = InscriptionDataManager.GetInscriptionStrengthenInfo((strengthInfoObj.strengthLevel + 1).ToString());
                    if (strenVo != null)
                    {
                        lblExp.text = UtilTools.StringBuilder(strengthInfoObj.curStrExp, "/", strenVo.MaxExp);
                        if (strengthInfoObj.curStrExp == 0)
                        {
                            progress.value = 0;
                        }
                        else
                        {
                            progress.value = strengthInfoObj.curStrExp / (float)strenVo.MaxExp;
                        }
                    }
                }
            }
        }
    }
    private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        // Clear events and null units are ignored. Only the copper currency updates
        // copperMoneyNum, which the strengthen button compares with moneySum.
        if (mode == RecordMode.CLEAR)
            return;
        if (unit == null)
            return;
        if (unit.m_flag == (uint)MoneyData.CapitalType.CAPITAL_COPPER)
        {
            copperMoneyNum = unit.DataValue;
        }
    }

    //移除背包数据时更新强化的可用物品数据
    public void on_view_remove_Strengthen(params object[] args)
    {
        // args holds the viewport number and the slot index. Only removals from the bag rebuild
        // the grid, since the grid lists bag items; other viewports are ignored.
        int ViewPort = (int)args[0];
        int Index = (int)args[1];
        if (ViewPort == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
        {
            OnRefreshUIGridData();
        }
    }
    //属性改变时
    public void on_view_object_property_change_Strengthen(params object[] args)
    {
        // args holds the viewport number and the slot index of the changed object. In the bag, a
        // change at the target's index refreshes the target from the bag entry with the same
        // uniqueID, and a change elsewhere refreshes the matching grid candidate. In the box, the
        // target is refreshed from the box entry with its uniqueID.
        int ViewPort = (int)args[0];
        int index = (int)args[1];
        if (inscriptionDataManagerObj == null)
        {
            return;
        }
        if (ViewPort == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
        {
            List<InscriptionBagInfo> bagInfos = inscriptionDataManagerObj.GetInscriptionBagInfos();
            if (index.Equals(strengthInfoObj.index))//强化UI上的那件物品
            {
                // The loop has no break, so every bag entry with the target's uniqueID copies its
                // level, experience and state into the target and triggers a redraw.
                for (int i = 0; i < bagInfos.Count; i++)
                {
                    if (bagInfos[i].uniqueID.Equals(strengthInfoObj.uniqueID))//背包里面的该物品
                    {
                        strengthInfoObj.strengthLevel = bagInfos[i].strengthLevel;
                        strengthInfoObj.curStrExp = bagInfos[i].curStrExp;
                        strengthInfoObj.curInsState = bagInfos[i].curInsState;
                        ExcuteShowStrengthData();
                    }
                }
            }
            else
            {
                for (int j = 0; j < bagInfos.Count; j++)
                {
                    if (bagInfos[j].index.Equals(index))
                    {
                        InscriptionBagInfo tmpInfo = bagInfos[j];
                        if (tmpInfo != null)
                        {
                            // Matches by uniqueID against the objects the grid holds, so the new
                            // values land on the object the cell draws from and that
                            // selectedList.Contains is checked against.
                            List<object> tmpListInfos = inscriptionUIGrid.mDataSource;
                            for (int k = 0; k < tmpListInfos.Count; k++)
                            {
                                InscriptionBagInfo tmpObjInfo = tmpListInfos[k] as InscriptionBagInfo;
                                if (tmpObjInfo != null && tmpInfo.uniqueID.Equals(tmpObjInfo.uniqueID))
                                {
                                    string tmpStrLv = tmpObjInfo.strengthLevel.ToString();
                                    tmpObjInfo.strengthLevel = tmpInfo.strengthLevel;
                                    tmpObjInfo.curInsState = tmpInfo.curInsState;
                                    tmpObjInfo.curStrExp = tmpInfo.curStrExp;
                                    if (!string.IsNullOrEmpty(tmpStrLv) && selectedList.Contains(tmpObjInfo))
                                    {
                                        Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(tmpStrLv);
                                        if (data != null)
                                        {
                                            // A changed candidate is deselected, because its
                                            // sacrifice value depends on its level. The cost and
                                            // experience totals are reduced using the config for
                                            // the level it was selected at.
                                            CancelSelectedItem(data, tmpObjInfo);
                                        }
                                    }
                                    // The exp label is redrawn because a deselection may have
                                    // lowered expSum. It shows the target's experience plus the
                                    // remaining sacrifice experience over the next level's MaxExp,
                                    // or over the level 15 row's MaxExp at the cap.
                                    if (strengthInfoObj != null)
                                    {
                                        Strength_configDataVo strenVo;
                                        if (strengthInfoObj.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
                                        {
                                            strenVo = InscriptionDataManager.GetInscriptionStrengthenInfo(strengthInfoObj.strengthLevel.ToString());
                                        }
                                        else
                                        {
                                            strenVo = InscriptionDataManager.GetInscriptionStrengthenInfo((strengthInfoObj.strengthLevel + 1).ToString());
                                        }
                                        if (strenVo != null)
                                        {
                                            UILabel lblExp = progress.transform.FindChild("Label").GetComponent<UILabel>();
                                            if (lblExp != null)
                                            {
                                                lblExp.text = UtilTools.StringBuilder(strengthInfoObj.curStrExp + expSum, "/", strenVo.MaxExp);
                                            }
                                        }
                                    }
                                    if (inscriptionUIGrid != null)
                                    {
                                        // Redraws only this candidate's cell; break ends the
                                        // search of the grid's data once the match is handled.
                                        inscriptionUIGrid.UpdateCustomData(tmpObjInfo);
                                        break;
                                    }
                                }
                            }
                        }        
                    }
                }
            }
        }
        else if (ViewPort == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
        {
            // The box lookup stops at the first uniqueID match.
            List<InscriptionBagInfo> boxList = inscriptionDataManagerObj.GetInscriptionBoxInfos();
            for (int i = 0; i < boxList.Count; i++)
            {
                if (strengthInfoObj.uniqueID.Equals(boxList[i].uniqueID))
                {
                    strengthInfoObj.strengthLevel = boxList[i].strengthLevel;
                    strengthInfoObj.curStrExp = boxList[i].curStrExp;
                    strengthInfoObj.curInsState = boxList[i].curInsState;
                    ExcuteShowStrengthData();
                    break;
                }
            }
        }
    }
    private void ExcuteShowStrengthData()
    {
        // Redraws the slot, main property and additional properties from strengthInfoObj and
        // recomputes remainderExpSum. It is called after the target's level, experience or state
        // has been copied from a container.
        ShowSlotPropData();
        ShowMainPropData();
        ShowAddPropData();
        CalculateRemainderExp();
    }
    /// <summary>
    /// Config row of the level the target is working toward (its own row at level 15), set by
    /// OnClickBtnShowDynamicData; its MaxExp is the denominator of the exp label.
    /// </summary>
    private Strength_configDataVo curData;

    private void OnClickBtnShowDynamicData(InscriptionBagInfo mInfo)
    {
        // Previews the level the target would reach with the selected sacrifices. It turns the
        // target's experience into a total across levels, then walks the cumulative MaxExp of
        // levels 0 to 15 to find the resulting level. With that level it updates the next-level
        // label, exp label, bar, cursor, arrow and preview value. It also stores the baseline
        // level and experience that OnStrengthenSucced and PlayUISliderAni use for the animation.
        if (mInfo == null)
            return;
        if (mInfo.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
        {
            curData = InscriptionDataManager.GetInscriptionStrengthenInfo(mInfo.strengthLevel.ToString());
        }
        else
        {
            curData = InscriptionDataManager.GetInscriptionStrengthenInfo((mInfo.strengthLevel + 1).ToString());
        }

        if (curData == null)
            return;
        // These values are stored before the widget check, so the animation baseline is set even
        // when the preview cannot be drawn.
        oldStrenLv = mInfo.strengthLevel;
        m_OldStrenLv = oldStrenLv;
        curStrenLvExp = mInfo.curStrExp;
        m_CurExp = curStrenLvExp;
        m_MaxExp = curData.MaxExp;
        curStrenLvMaxExp = curData.MaxExp;
        nextStrenLvExp = 0;
        if (nextLv != null && arrow != null && propList[1] != null && progress != null)
        {
            UILabel lblExp = progress.transform.FindChild("Label").GetComponent<UILabel>();
            if (lblExp == null)
                return;
            // This local totalExp hides the field of the same name. It is the experience banked by
            // reaching the current level, the sum of MaxExp over levels 0 to the item's level, and
            // a missing row ends the preview.
            int totalExp = 0;
            for (int i = 0; i <= mInfo.strengthLevel; i++)
            {
                Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(i.ToString());
                if (data == null)
                    return;
                totalExp += data.MaxExp;//当前等级已经获得总经验
            }
            // tmpCurTotalExp is the overall experience after the sacrifices. Example with rows 0,
            // 1 and 2 holding 100, 200 and 300: a level 0 item with curStrExp 50 and expSum 300
            // gives 50 + 300 + 100 = 450.
            tmpCurTotalExp = strengthInfoObj.curStrExp + expSum + totalExp;
            float cptTotalExp = 0;
            int newLv = -1;
            // The walk stops at the first level whose cumulative sum reaches the total. In the
            // example the sums are 100, 300 and 600, and 450 first fits at i = 2, so newLv is 1,
            // nextStrenLvExp is 300 and tmpCurTotalExp becomes 300 - (600 - 450) = 150, the
            // experience inside the reached level. A total of exactly 600 would give newLv 2 and
            // 300.
            for (int i = 0; i <= InscriptionStrengPanel.maxStrengthenLv; i++)
            {
                Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(i.ToString());
                if (data == null)
                    return;
                cptTotalExp += data.MaxExp;
                if (tmpCurTotalExp <= cptTotalExp)
                {
                    if (tmpCurTotalExp.Equals(cptTotalExp))
                    {
                        newLv = i;
                    }
                    else
                    {
                        newLv = i - 1;
                    }

                    nextStrenLvExp = data.MaxExp;//获取此次强化最大的等级上限
                    tmpCurTotalExp = data.MaxExp - (cptTotalExp - tmpCurTotalExp);//当前激活等级的值
                    break;
                }
            }
            // -1 means the total passed every level's cumulative sum, so the preview caps at level
            // 15 and treats the top level as full.
            if (newLv == -1)
            {
                newLv = InscriptionStrengPanel.maxStrengthenLv;//满级后经验值的计算
                nextStrenLvExp = maxStrenLvExp;
                tmpCurTotalExp = maxStrenLvExp;
            }
            newStrenLv = newLv;
            nextLv.text = newStrenLv.ToString();
            // The label shows the target's experience plus expSum over curData.MaxExp and can
            // exceed the denominator; in the example it reads 350/200.
            lblExp.text = UtilTools.StringBuilder(strengthInfoObj.curStrExp + expSum, "/", curData.MaxExp);
            float valueTotalExp = 0;
            // Below one level's worth the bar shows that fraction and no cursor. Otherwise the bar
            // is full and the cursor marks how far into the reached level the total goes.
            // valueTotalExp is that fraction times 10, so in the example 150 / 300 * 10 = 5 places
            // the cursor at x = -36 + 5 * 43.7 - 10 = 172.5.
            if ((strengthInfoObj.curStrExp + expSum) / (float)curData.MaxExp < 1)
            {
                progress.value = (strengthInfoObj.curStrExp + expSum) / (float)curData.MaxExp;
                if (curseur != null)
                {
                    curseur.gameObject.SetActive(false);
                }
            }
            else
            {
                progress.value = 1;
                valueTotalExp = tmpCurTotalExp / nextStrenLvExp * 10;
                if (curseur != null)
                {
                    curseur.gameObject.SetActive(true);
                    curseur.transform.localPosition = new Vector3(-36 + valueTotalExp * 43.7f - 10, 0, 0);
                }
            }
            if (newLv > mInfo.strengthLevel)//强化等级是否增加了：得到的经验值是否升级
            {
                // With exactly one level gained, the cursor is hidden when the experience lands
                // exactly on curData.MaxExp and shown otherwise; a gain of two or more levels
                // always shows it.
                if (newLv - mInfo.strengthLevel == 1)
                {
                    if ((mInfo.curStrExp + expSum).Equals(curData.MaxExp))
                    {
                        if (curseur != null)
                        {
                            curseur.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (curseur != null)
                        {
                            curseur.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (curseur != null)
                    {
                        curseur.gameObject.SetActive(true);
                    }
                }
                // When the level rises, the arrow and propList[1] show the main property value at
                // the predicted level; otherwise both are hidden and the text is cleared.
                arrow.gameObject.SetActive(true);
                propList[1].gameObject.SetActive(true);
                propList[1].text = CalculateMainPropData(newLv);
            }
            else
            {
                arrow.gameObject.SetActive(false);
                propList[1].gameObject.SetActive(false);
                propList[1].text = string.Empty;
            }
        } 
    }
    //计算强化增加的属性值
    private string CalculateMainPropData(int strenLv)
    {
        // Computes the main property's value at strenLv: the base value plus the growth per level
        // times strenLv. The base and growth packs each contribute the value of the last key their
        // enumeration yields. Keys containing Rate are stored in hundredths and shown as a
        // percent. For example, base 500, growth 50 and level 4 give 700, shown as +7% for a Rate
        // key and +700 otherwise. Returns null with no target or no base key.
        if (strengthInfoObj != null)
        {
            string propKey = string.Empty;
            float propValue = 0;
            float addValue = 0;
            PropPack individualBase = PropManager.GetInscriptionPropPack(strengthInfoObj.mainPropPack.ToString());
            if (individualBase != null)
            {
                foreach (string key in individualBase.Keys)
                {
                    propKey = key;
                    if (!string.IsNullOrEmpty(propKey))
                    {
                        propValue = individualBase.GetPropValue(key);
                    }
                }
            }
            // The growth pack id is the AddPack field of the add-grow pack row keyed by the main
            // pack id.
            int idd = InscriptionDataManager.GetInscriptionpack(strengthInfoObj.mainPropPack).AddPack;
            PropPack growBase = PropManager.GetInscriptionPropPack(idd.ToString());
            if (growBase != null)
            {
                foreach (string key in growBase.Keys)
                {
                    addValue = growBase.GetPropValue(key);
                }
            }
            string result = string.Empty;
            if (string.IsNullOrEmpty(propKey))
                return null;
            if (propKey.Contains("Rate"))
            {
                result = UtilTools.StringBuilder("+", (propValue + addValue * strenLv) / 100.0f, "%");
            }
            else
            {
                result = UtilTools.StringBuilder("+", propValue + addValue * strenLv);
            }
            return result;
        }
        return null;
    }
    //显示物品
    private void ShowSlotPropData()
    {
        // Draws the target item in the slot from its config row: the state badge, equipment
        // sprite, suit effect, rare highlight, both level labels and the exp bar. The icon and
        // quality sprites are assigned but kept hidden.
        if (strengthInfoObj != null)
        {
            InscriptionDataVo slotVo = InscriptionDataManager.GetInscriptionConfigByID(strengthInfoObj.configID);
            if (slotVo != null)
            {
                if (mSlot == null)
                    return;
                UISprite icon = mSlot.transform.FindChild("icon").GetComponent<UISprite>();
                if (icon != null)
                {
                    icon.gameObject.SetActive(false);
                    icon.spriteName = slotVo.Photo;
                }
                UISprite quality = mSlot.FindChild("Quality").GetComponent<UISprite>();
                if (quality != null)
                {
                    quality.gameObject.SetActive(false);
                    quality.spriteName = UtilTools.StringBuilder("quality", 1);
                }
                UISprite mark = mSlot.FindChild("script").GetComponent<UISprite>();
                if (mark != null)
                {
                    mark.gameObject.SetActive(true);
                    // New and Locked each get their own badge sprite and None hides the badge; any
                    // other state keeps the badge visible with its previous sprite.
                    if (strengthInfoObj.curInsState == (int)itemState.New)
                    {
                        mark.spriteName = "xin";
                    }
                    else if (strengthInfoObj.curInsState == (int)itemState.Locked)
                    {
                        mark.spriteName = "locked";
                    }
                    else if (strengthInfoObj.curInsState == (int)itemState.None)
                    {
                        mark.gameObject.SetActive(false);
                    }
                    mark.MakePixelPerfect();
                }
                UISprite quan = mSlot.FindChild("quan").GetComponent<UISprite>();
                if (quan != null)
                {
                    quan.gameObject.SetActive(true);
                }
                UISprite prop = mSlot.FindChild("prop").GetComponent<UISprite>();
                if (prop != null)
                {
                    prop.gameObject.SetActive(true);
                    // equipType indexes _equipNames directly, so it must lie within that array's
                    // bounds.
                    prop.spriteName = _equipNames[strengthInfoObj.equipType];
                    prop.MakePixelPerfect();
                }
                Transform effect = mSlot.FindChild("effect");
                if (effect != null)
                {
                    // The effect child named after the item's suit type is destroyed before the
                    // config's effect is instantiated under the effect node, at 120 times unit
                    // scale on the UI layer.
                    Transform currentEffect = effect.FindChild(InscriptionDataManager.effectNames[strengthInfoObj.suitType]);
                    if (currentEffect != null)
                    {
                        DelegateProxy.DestroyObjectImmediate(currentEffect.gameObject);
                    }
                    UtilTools.InstantiateUIPanelEffect(effect
                          , quan
                          , slotVo.Effect
                          , Vector3.one * 120
                          , Vector3.one
                          , null
                          , LayerMask.NameToLayer("UI"));
                }
                Transform quanEffect = mSlot.FindChild("Effect");
                if (quanEffect != null)
                {
                    // RareMarker 1 shows the highlight, while 0 or a missing add-grow pack row
                    // hides it; any other value leaves it as it was.
                    int ret = -1;
                    Add_grow_packDataVo addGrowData = InscriptionDataManager.GetInscriptionpack(strengthInfoObj.mainPropPack);
                    if (addGrowData != null)
                    {
                        ret = addGrowData.RareMarker;
                    }
                    else
                    {
                        ret = 0;
                    }
                    if (ret == 1)
                    {
                        quanEffect.gameObject.SetActive(true);
                    }
                    else if (ret == 0)
                    {
                        quanEffect.gameObject.SetActive(false);
                    }
                }
                if (curLv != null)
                {
                    curLv.text = strengthInfoObj.strengthLevel.ToString();//物品的强化等级
                }
                if (nextLv != null)
                {
                    // nextLv starts out equal to the current level; the preview overwrites it with
                    // the predicted level.
                    nextLv.text = strengthInfoObj.strengthLevel.ToString();
                }
                if (progress != null)
                {
                    UILabel lblExp = progress.transform.FindChild("Label").GetComponent<UILabel>();
                    if (lblExp != null)
                    {
                        if (strengthInfoObj.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
                        {
                            lblExp.text = UtilTools.StringBuilder(0, "/", TextManager.GetUIString("UIWing0038"));
                            progress.value = 1;
                        }
                        else
                        {
                            Strength_configDataVo strenVo = InscriptionDataManager.GetInscriptionStrengthenInfo((strengthInfoObj.strengthLevel + 1).ToString());
                            if (strenVo != null)
                            {
                                lblExp.text = UtilTools.StringBuilder(strengthInfoObj.curStrExp, "/", strenVo.MaxExp);
                                if (strengthInfoObj.curStrExp == 0)
                                {
                                    progress.value = 0;
                                }
                                else
                                {
                                    progress.value = strengthInfoObj.curStrExp / (float)strenVo.MaxExp;
                                }
                            }
                        }
                    }
                }

            }
        }
    }
    //显示主属性
    private void ShowMainPropData()
    {
        // Uses the same computation as CalculateMainPropData, at the item's current level. The
        // localized key name goes into propList[0] and the value into mainPropVal, so a level 0
        // item shows the base value alone.
        if (strengthInfoObj != null)
        {
            string propKey = string.Empty;
            float propValue = 0;
            float addValue = 0;
            PropPack individualBase = PropManager.GetInscriptionPropPack(strengthInfoObj.mainPropPack.ToString());
            if (individualBase != null)
            {
                foreach (string key in individualBase.Keys)
                {
                    propKey = key;
                    if (!string.IsNullOrEmpty(propKey))
                    {
                        propValue = individualBase.GetPropValue(key);
                    }
                }
            }
            int idd = InscriptionDataManager.GetInscriptionpack(strengthInfoObj.mainPropPack).AddPack;
            PropPack growBase = PropManager.GetInscriptionPropPack(idd.ToString());
            if (growBase != null)
            {
                foreach (string key in growBase.Keys)
                {
                    addValue = growBase.GetPropValue(key);
                }
            }

            if (propList[0] != null)
            {
                if (propKey.Contains("Rate"))
                {
                    propList[0].text = TextManager.GetUIString(propKey);
                    mainPropVal.text = UtilTools.StringBuilder("+", (propValue + addValue * strengthInfoObj.strengthLevel) / 100.0f, "%");
                }
                else
                {
                    propList[0].text = TextManager.GetUIString(propKey);
                    mainPropVal.text = UtilTools.StringBuilder("+", propValue + addValue * strengthInfoObj.strengthLevel);
                }
            }
        }
    }
    //显示附加属性
    private void ShowAddPropData()
    {
        // Reads the target's additional properties from the sub_prop_pack_rec record of its game
        // view object; each row holds a pack id in column 0 and a level in column 1. Each value is
        // computed like the main property, base plus growth times the row's level, and written
        // into the label slots. A missing view object leaves the labels unchanged.
        IGameViewObj info = Instance.Get<Game>().mGameClient.GetViewObj(containerNum, strengthInfoObj.index);
        if (info != null) 
        {
            List<InscriptionTipPanel.InscriptionRecordData> ListObj = new List<InscriptionTipPanel.InscriptionRecordData>();
            GameRecord recordAddPropPack = info.GetGameRecordByName("sub_prop_pack_rec");
            int numAddPropPack = recordAddPropPack.GetRowCount();
            for (int i = 0; i < numAddPropPack; i++)
            {
                InscriptionTipPanel.InscriptionRecordData addPropData = new InscriptionTipPanel.InscriptionRecordData();
                int id = 0;
                recordAddPropPack.GetInt(i, 0, ref id);
                int lv = 0;
                recordAddPropPack.GetInt(i, 1, ref lv);
                addPropData.id = id;
                addPropData.lv = lv;
                ListObj.Add(addPropData);
            }
            string propKey = string.Empty;
            float propValue = 0;
            float addValue = 0;
            List<string> strPropNameList = new List<string>();
            // This local propValueList holds the value strings; the field of the same name holds
            // the labels and is reached through this.
            List<string> propValueList = new List<string>();
            // tmpAddVals keeps the first four computed values for comparison with the previous
            // draw; rows that do not exist stay 0.
            float[] tmpAddVals = new float[4];
            if (ListObj.Count > 0)
            {
                for (int j = 0; j < ListObj.Count; j++)
                {
                    int pack = ListObj[j].id;
                    PropPack individualBase = PropManager.GetInscriptionPropPack(pack.ToString());
                    if (individualBase != null)
                    {
                        foreach (string key in individualBase.Keys)
                        {
                            propKey = key;
                            if (!string.IsNullOrEmpty(propKey))
                            {
                                propValue = individualBase.GetPropValue(key);
                            }
                        }
                    }
                    int idd = InscriptionDataManager.GetInscriptionpack(pack).AddPack;
                    PropPack growBase = PropManager.GetInscriptionPropPack(idd.ToString());
                    if (growBase != null)
                    {
                        foreach (string key in growBase.Keys)
                        {
                            addValue = growBase.GetPropValue(key);
                        }
                    }
                    float realCurValue = 0;
                    string strPropName = string.Empty;
                    string strPropValue = string.Empty;
                    if (propKey.Contains("Rate"))
                    {
                        realCurValue = propValue + addValue * ListObj[j].lv;
                        strPropName = TextManager.GetUIString(propKey);
                        strPropValue = UtilTools.StringBuilder("+", realCurValue / 100, "%");
                    }
                    else
                    {
                        realCurValue = propValue + addValue * ListObj[j].lv;
                        strPropName = TextManager.GetUIString(propKey);
                        strPropValue = UtilTools.StringBuilder("+", realCurValue);
                    }
                    strPropNameList.Add(strPropName);
                    propValueList.Add(strPropValue);

                    if (j < tmpAddVals.Length)
                    {
                        tmpAddVals[j] = realCurValue;
                    }
                }
            }
            // Names go to propList[2] onwards, so at most four rows fit in the six name labels,
            // and more rows leave every name label unwritten. The value labels follow the same
            // rule with their four labels.
            if (strPropNameList.Count > 0 && strPropNameList.Count + 2 <= propList.Count)
            {
                for (int i = 0; i < strPropNameList.Count; i++)
                {
                    propList[i + 2].text = strPropNameList[i];
                }
            }
            if (this.propValueList.Count > 0 && propValueList.Count <= this.propValueList.Count)
            {
                for (int i = 0; i < propValueList.Count; i++)
                {
                    this.propValueList[i].text = propValueList[i];
                }
            }

            // The first draw only records the values. Later draws flash the name and value labels
            // of each row whose value rose, so a row going from 40 to 55 flashes while one staying
            // at 55 does not.
            if (!mIsFirstShowAddProp)
            {
                for (int i = 0; i < mOldAddVal.Length; ++i)
                {
                    if (tmpAddVals[i] > mOldAddVal[i])
                    {
                        if (i  + 2 < propList.Count && i < this.propValueList.Count)
                        {
                            BlingEffect(propList[i + 2].gameObject);
                            BlingEffect(this.propValueList[i].gameObject);
                        }                        
                    }
                }
            }
            else
            {
                mIsFirstShowAddProp = false;
            }
            for (int i = 0; i < tmpAddVals.Length; i++)
            {
                mOldAddVal[i] = tmpAddVals[i];
            }
        }
    }
    /// <summary>
    /// Values from the previous ShowAddPropData call, one per additional property slot.
    /// </summary>
    private float[] mOldAddVal = new float[4];
    private bool mIsFirstShowAddProp = true;
    /// <summary>
    /// Set true by OnUnSelectedAllItems when the target is at or below the experience cap.
    /// </summary>
    private bool isCanAllClick = true;

    //计算物品总经验
    private int OwnExpSum(InscriptionBagInfo _info)
    {
        // Experience banked by reaching the item's level: the sum of MaxExp over levels 0 to its
        // level, with missing rows skipped. For example, level 2 with rows of 100, 200 and 300
        // gives 600. Callers add curStrExp and expSum to it and compare the result with totalExp
        // to decide whether the sacrifices already fill every level.
        int ownExp = 0;
        for (int i = 0; i <= _info.strengthLevel; i++)
        {
            Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(i.ToString());
           
            if (data != null)
            {
                ownExp += data.MaxExp;
            }
        }
        return ownExp;
    }
    //属性特效
    private void BlingEffect(GameObject fgameobj)
    {
        // Plays the label flash if the object carries a LabelBlingEffect; objects without one are
        // left alone.
        LabelBlingEffect blingEff = fgameobj.GetComponent<LabelBlingEffect>();
        if (blingEff != null)
        {
            blingEff.PlayEffect();
        }
    }
    //刷新物品列表数据
    private void OnRefreshUIGridData()
    {
        // Rebuilds the candidate grid from the bag, leaving out locked items and the target
        // itself, matched by uniqueID. An empty or null bag clears the grid, while a bag holding
        // only excluded items passes an empty list. Nothing happens before a target and a
        // container manager are set.
        if (inscriptionDataManagerObj == null || strengthInfoObj == null)
        {
            return ;
        }
        List<InscriptionBagInfo> tmpLists = inscriptionDataManagerObj.GetInscriptionBagInfos();
        if (tmpLists != null && tmpLists.Count > 0)
        {
            List<object> data = new List<object>();
            for (int i = 0; i < tmpLists.Count; i++)
            {
                if (tmpLists[i].curInsState.Equals((int)itemState.Locked))//状态判断
                {
                    continue;
                }
                if (tmpLists[i].uniqueID.Equals(strengthInfoObj.uniqueID))//不显示当前强化的装备
                {
                    continue;
                }
                data.Add(tmpLists[i]);
            }
            ShowUIGridData(data);
        }
        else
        {
            inscriptionUIGrid.ClearCustomGrid();
        }
    }
    /// <summary>
    /// Indexed by an item's suitType to name the grid icon sprite.
    /// </summary>
    private readonly string[] _suitNames = new string[] {"None", "hundun", "qiongqi", "taotie", "taowu"};
    /// <summary>
    /// Filled once when the panel object is constructed and indexed by equipType.
    /// </summary>
    private readonly string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();
    private void ShowUIGridData(List<object> _objList)
    {
        inscriptionUIGrid.UpdateCustomDataListExForStrengthen(_objList);
    }
    private void OnUpdateUIGridItem(UIGridItem item)
    {
        // Draws one grid cell from its InscriptionBagInfo: level badge, suit effect, rare
        // highlight, new badge and selection marks. Cells without data or scripts are skipped. The
        // selection mark and mask follow the item's toggle flag, so a redrawn cell shows the
        // current selection.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        UISprite icon = GetChild<UISprite>("icon", item.gameObject);
        UILabel lv = GetChild<UILabel>("lv", item.gameObject);
        UISprite quality = GetChild<UISprite>("Quality", item.gameObject);
        Transform effect = GetChild("effect", item.gameObject).transform;
        Transform quanEffect = GetChild("Effect", item.gameObject).transform;
        UISprite mark = GetChild<UISprite>("script", item.gameObject);
        UISprite quan = GetChild<UISprite>("quan", item.gameObject);
        UISprite prop = GetChild<UISprite>("prop", item.gameObject);
        UISprite markSel = GetChild<UISprite>("mark", item.gameObject);
        UISprite markMask = GetChild<UISprite>("mask", item.gameObject);
        InscriptionBagInfo _info = item.oData as InscriptionBagInfo;
        if (_info != null && _info != null)
        {
            if (icon != null)
            {
                icon.spriteName = _suitNames[_info.suitType];
                icon.gameObject.SetActive(false);
            }
            //状态判断，被替换的物品不显示强化等级
            if (_info.curInsState.Equals((int)itemState.Locked))
            {
                if (lv != null)
                {
                    lv.gameObject.SetActive(false);
                }
            }
            else
            {
                if (lv != null)
                {
                    // Level 0 shows no badge; higher levels show a plus sign and the level.
                    if (_info.strengthLevel > 0)
                    {
                        lv.gameObject.SetActive(true);
                        lv.text = UtilTools.StringBuilder("+", _info.strengthLevel.ToString());
                    }
                    else
                    {
                        lv.gameObject.SetActive(false);
                    }

                }
            }
            if (quality != null)
            {
                quality.spriteName = UtilTools.StringBuilder("quality", 1);
                quality.gameObject.SetActive(false);
            }
            if (effect != null)
            {
                InscriptionDataVo inscriInfo = InscriptionDataManager.GetInscriptionConfigByID(_info.configID);
                if (inscriInfo != null)
                {
                    Transform tmpTf;
                    // Existing effect children are removed by every suit name from index 1 upward,
                    // index 0 excluded, and then the config's effect is instantiated fresh.
                    for (int i = 1; i < InscriptionDataManager.effectNames.Length; i++)
                    {
                        tmpTf = effect.FindChild(InscriptionDataManager.effectNames[i]);
                        if (tmpTf != null)
                        {
                            DelegateProxy.DestroyObjectImmediate(tmpTf.gameObject);
                        }
                    }
                    UtilTools.InstantiateUIPanelEffect(effect
                                                        , quan
                                                        , inscriInfo.Effect
                                                        , Vector3.one * 120
                                                        , Vector3.one
                                                        , null
                                                        , LayerMask.NameToLayer("UI"));
                }
            }
            if (quanEffect != null)
            {
                int ret = -1;
                Add_grow_packDataVo addGrowData = InscriptionDataManager.GetInscriptionpack(_info.mainPropPack);
                if (addGrowData != null)
                {
                    ret = addGrowData.RareMarker;
                }
                else
                {
                    ret = 0;
                }
                if (ret == 1)
                {
                    quanEffect.gameObject.SetActive(true);
                }
                else if (ret == 0)
                {
                    quanEffect.gameObject.SetActive(false);
                }
            }
            if (mark != null)
            {
                mark.gameObject.SetActive(false);
                // In all-select mode the new badge is hidden on every cell; otherwise only New
                // items show it.
                if (!isAllMarked)
                {
                    if (_info.curInsState.Equals((int)itemState.New))
                    {
                        mark.gameObject.SetActive(true);
                        mark.spriteName = "xin";
                    }
                    else if (_info.curInsState.Equals((int)itemState.None))
                    {
                        mark.spriteName = string.Empty;
                    }
                }
            }
            //状态判断
            if (_info.curInsState.Equals((int)itemState.Locked))//被替换的，锁定状态
            {
                // Locked items lose their effects, equipment sprite, marks and highlight. The cost
                // label is also redrawn from moneySum when the config row for the item's level
                // exists.
                Transform tmpTf;
                for (int i = 1; i < InscriptionDataManager.effectNames.Length; i++)
                {
                    tmpTf = effect.FindChild(InscriptionDataManager.effectNames[i]);
                    if (tmpTf != null)
                    {
                        DelegateProxy.DestroyObjectImmediate(tmpTf.gameObject);
                    }
                }
                if (quan != null)
                {
                    quan.gameObject.SetActive(false);
                }
                if (prop != null)
                {
                    prop.gameObject.SetActive(false);
                }
                if (markSel != null)
                {
                    markSel.gameObject.SetActive(false);
                }
                if (markMask != null)
                {
                    markMask.gameObject.SetActive(false);
                }
                if (quanEffect != null)
                {
                    quanEffect.gameObject.SetActive(false);
                }
                if (mark != null)
                {
                    mark.gameObject.SetActive(false);
                }
                Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(_info.strengthLevel.ToString());
                if (data != null)
                {
                    if (costLbl != null)
                    {
                        costLbl.text = moneySum.ToString();
                    }
                    ShowCopperIcon();
                }
            }
            else
            {
                if (quan != null)
                {
                    quan.gameObject.SetActive(true);
                }
                if (prop != null)
                {
                    prop.gameObject.SetActive(true);
                    prop.spriteName = _equipNames[_info.equipType];
                    prop.MakePixelPerfect();
                }
                if (markSel != null)
                {
                    markSel.gameObject.SetActive(_info.toggle);
                }
                if (markMask != null)
                {
                    markMask.gameObject.SetActive(_info.toggle);
                }
            }
        }
    }
    public enum itemState
    {
        /// <summary>
        /// Declared without explicit values, so New is 0, Locked is 1 and None is 2; these ints are
        /// compared with curInsState.
        /// </summary>
        New,
        Locked,
        None
    }
    //铜钱
    private void ShowCopperIcon()
    {
        // With no cost the copper sprite name is cleared and the amount hidden; any non-zero
        // moneySum shows both.
        if (costSp == null || costLbl == null)
        {
            return;
        }
        if (moneySum.Equals(0))
        {
            costSp.spriteName = string.Empty;
            costLbl.gameObject.SetActive(false);
        }
        else
        {
            costSp.spriteName = "tongqian";
            costLbl.gameObject.SetActive(true);
        }
    }
    //选中物品事件
    private void OnClickSubItem(UIGridItem item, GameObject subItem)
    {
        // Toggles one candidate as a sacrifice, and locked candidates are ignored. A candidate can
        // be added only while the target's experience plus the current sacrifices stays below
        // totalExp; removal is always allowed. Both paths update expSum, moneySum, selectedList
        // and the cell marks, then rerun the preview.
        if (strengthInfoObj == null || item == null)
        {
            return;
        }
        InscriptionBagInfo markInfo = item.oData as InscriptionBagInfo;
        if (markInfo != null)
        {
            if (markInfo.curInsState.Equals((int)itemState.Locked))              
            {
                return;
            }
            //祭品的经验已经满足最大经验值的规则
            int ownExpSum = OwnExpSum(strengthInfoObj);
            // isFull is judged before this click changes anything. For example, with totalExp
            // 1600, ownExpSum 1500, curStrExp 40 and expSum 60 the sum is 1600, so a further
            // selection is refused with a message.
            Boolean isFull = (strengthInfoObj.curStrExp + expSum + ownExpSum) >= totalExp;
            if (isFull && markInfo.toggle == false)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                return;
            }

            // The flag is flipped before the branches; the max-level branch below flips it back
            // when it refuses.
            markInfo.toggle = !markInfo.toggle;
            UISprite mark = GetChild<UISprite>("mark", item.gameObject);
            UISprite mask = GetChild<UISprite>("mask", item.gameObject);
            UISprite markObj = GetChild<UISprite>("script", item.gameObject);

            if (markInfo.toggle)
            {
                string curStrLv = markInfo.strengthLevel.ToString();
                if (!string.IsNullOrEmpty(curStrLv))
                {
                    Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(curStrLv);
                    if (data != null)
                    {
                        // A target already at level 15 cannot take sacrifices, so the tip panel is
                        // closed and the toggle reverted.
                        if (strengthInfoObj.strengthLevel >= maxStrengthenLv)
                        {//满级提示
                            if (GUIManager.HasView<InscriptionTipLittlePanel>())
                            {
                                GUIManager.DestroyView<InscriptionTipLittlePanel>();
                            }
                            SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                            markInfo.toggle = false;
                            return;
                        }
                        // The marks are shown only when OnSeletectItem accepts the candidate; it
                        // adds the Money and InscirptionExp of the config row for the candidate's
                        // level.
                        if (OnSeletectItem(data, markInfo))
                        {
                            mark.gameObject.SetActive(true);
                            mask.gameObject.SetActive(true);
                            markObj.gameObject.SetActive(false);
                        }
                        if (costLbl != null)
                        {
                            costLbl.text = moneySum.ToString();
                        }
                    }
                }

                OnClickBtnShowDynamicData(strengthInfoObj);
            }
            else
            {
                // Leaving the last selected cell while in all-select mode switches the mode off
                // and restores the button label.
                if (isAllMarked && IsAllDisSelect())
                {
                    isAllMarked = !isAllMarked;
                    ShowAllBtnLb(true);
                }
                string curStrLv = markInfo.strengthLevel.ToString();
                Strength_configDataVo strengthInfo = InscriptionDataManager.GetInscriptionStrengthenInfo(curStrLv);
                if (strengthInfo != null)
                {
                    // The subtraction uses the row for the candidate's current level. It is
                    // skipped with a warning when expSum is smaller than that row's experience,
                    // and moneySum is then left unchanged too.
                    if (expSum >= strengthInfo.InscirptionExp)
                    {
                        expSum -= strengthInfo.InscirptionExp;
                        moneySum -= strengthInfo.Money;
                    }
                    else
                    {
                        LogSystem.LogWarning("InscriptionStrengPanel::OnClickSubItem : expSum < data.InscirptionExp");
                    }
                    if (costLbl != null)
                    {
                        costLbl.text = moneySum.ToString();
                    }
                }
                mark.gameObject.SetActive(false);
                mask.gameObject.SetActive(false);
                markObj.gameObject.SetActive(true); //去掉选中标记

                if (selectedList.Contains(markInfo))
                {
                    selectedList.Remove(markInfo);
                }
                OnClickBtnShowDynamicData(strengthInfoObj);
            }
            //祭品经验够强化满的话不显示提示
            if (markInfo.toggle && !isFull)
            {
                // A tip panel for the newly selected candidate replaces any open one, with the box
                // container number mapped to the bag's. Deselecting, or selecting when the target
                // was already full, closes it instead.
                InscriptionTipLittlePanel.TipArguInfo o = new InscriptionTipLittlePanel.TipArguInfo();
                o.mInfo = markInfo;
                if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
                {
                    o.mcontainerNum = InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG;
                }
                else
                {
                    o.mcontainerNum = containerNum;
                }
                o.suitNums = suitNums;
                o.isTwoTips = false;
                if (GUIManager.HasView<InscriptionTipLittlePanel>())
                {
                    GUIManager.DestroyView<InscriptionTipLittlePanel>();
                }
                GUIManager.ShowView<InscriptionTipLittlePanel>(o);
            }
            else
            {
                if (GUIManager.HasView<InscriptionTipLittlePanel>())
                {
                    GUIManager.DestroyView<InscriptionTipLittlePanel>();
                }
            }
            ShowCopperIcon();
        }
    }
    //重置背包数据
    private void ResetInsciptionBagData()
    {
        // Clears the toggle flag on every bag item, so a later opening of the panel starts with no
        // candidate selected. OnDestroy calls it.
        if (inscriptionDataManagerObj == null)
        {
            return;
        }
        List<InscriptionBagInfo> bagInfos = inscriptionDataManagerObj.GetInscriptionBagInfos();
        if (bagInfos != null)
        {
            for (int i = 0; i < bagInfos.Count; i++)
            {
                bagInfos[i].toggle = false;
            }
        }
    }
    public override void OnClick(GameObject sender, System.Object param)
    {
        // Close destroys this view and any open tip panel.
        if (sender.Equals(closeBtn.gameObject))
        {
            if (GUIManager.HasView<InscriptionStrengPanel>())
            {
                GUIManager.DestroyView<InscriptionStrengPanel>();
            }
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
        }
        else if (sender.Equals(useSoulCrystalBtn.gameObject))//使用碎片
        {
            // Using crystals is refused at level 15 and needs the next level's config row. Any
            // current sacrifice selection is dropped first: the totals are zeroed, flags cleared,
            // cells redrawn and the preview rerun with no sacrifices.
            if (strengthInfoObj == null)
            {
                return;
            }
            if (strengthInfoObj.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                return;
            }
            Strength_configDataVo strenVo = InscriptionDataManager.GetInscriptionStrengthenInfo((strengthInfoObj.strengthLevel + 1).ToString());
            if (strenVo == null)
            {
                return;
            }
            if (selectedList != null && selectedList.Count > 0)
            {
                moneySum = 0;
                expSum = 0;
                if (progress != null)
                {
                    UILabel lblExp = progress.transform.FindChild("Label").GetComponent<UILabel>();
                    if (lblExp != null)
                    {
                        lblExp.text = UtilTools.StringBuilder(strengthInfoObj.curStrExp, "/", strenVo.MaxExp);
                        progress.value = strengthInfoObj.curStrExp / (float)strenVo.MaxExp;
                    }
                }
                ShowCopperIcon();
                for (int i = 0; i < selectedList.Count; i++)
                {
                    selectedList[i].toggle = false;
                }
                // Cells are redrawn while selectedList still lists them; the list is cleared only
                // afterwards.
                UpdateSelectedItems(selectedList);
                if (arrow != null && propList[1] != null)
                {
                    arrow.gameObject.SetActive(false);
                    propList[1].gameObject.SetActive(false);
                }

                OnClickBtnShowDynamicData(strengthInfoObj);
                if (GUIManager.HasView<InscriptionTipLittlePanel>())
                {
                    GUIManager.DestroyView<InscriptionTipLittlePanel>();
                }
                selectedList.Clear();

            }
            isAllMarked = false;
            ShowAllBtnLb(true);
            // allNeedExp is what the target lacks for the next level, for example MaxExp 200 minus
            // curStrExp 50 gives 150. It is passed with the target and container number, and the
            // crystal panel opens only if it is not already shown.
            int allNeedExp = strenVo.MaxExp - strengthInfoObj.curStrExp;
            object[] o = new object[3];
            o[0] = strengthInfoObj;
            o[1] = allNeedExp;
            o[2] = containerNum;
            if (!GUIManager.HasView<InscriptionSoulCrystalHandlePanel>())
            {
                GUIManager.ShowView<InscriptionSoulCrystalHandlePanel>(o);
            }
        }
        else if (sender.Equals(selectAll.gameObject))//全选
        {
            // Select-all is refused at level 15 and does nothing with an empty grid. The mode flag
            // flips first, and when it turns off expSum is zeroed so the cap check below ignores
            // the old selection. If the target is already full, the flag is restored and a message
            // shown.
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
            if (strengthInfoObj != null && strengthInfoObj.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                return;
            }
            List<object> allList = inscriptionUIGrid.GetActiveItems();
            if (allList != null)
            {
                if (allList.Count.Equals(0))
                {
                    return;
                }
            }
            isAllMarked = !isAllMarked;
            if (isAllMarked == false)
            {
                expSum = 0;
            }
            if (strengthInfoObj != null)
            {
                //祭品的经验已经满足最大经验值的规则
                int ownExpSum = OwnExpSum(strengthInfoObj);
                Boolean isFull = (strengthInfoObj.curStrExp + expSum + ownExpSum) >= totalExp;
                if (isFull)
                {
                    isAllMarked = false;
                    SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                    return;
                }
            }
            if (isAllMarked)
            {
                ShowAllBtnLb(false);
                OnSelectedAllItems();
            }
            else
            {
                ShowAllBtnLb(true);
                OnUnSelectedAllItems();
            }
        }
        else if (sender.Equals(strengthenBtn.gameObject))
        {
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
            if (strengthInfoObj != null && strengthInfoObj.strengthLevel == InscriptionStrengPanel.maxStrengthenLv)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                return;
            }
            // Strengthening needs copper covering moneySum and at least one selected candidate;
            // each failed check shows a message and stops.
            if (moneySum > copperMoneyNum)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UI110020"), PromptType.Style.OK);
                return;
            }
            if (selectedList.Count.Equals(0))
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_055"), PromptType.Style.OK);
                return;
            }
            // Only candidates whose toggle is still set are counted and joined into a
            // comma-separated uniqueID list; two toggled items give count 2 and their two ids with
            // a comma between. With none toggled the selection is cleared and nothing is sent.
            int count = 0;
            string mList = string.Empty;
            if (selectedList != null && selectedList.Count > 0)
            {
                for (int i = 0; i < selectedList.Count; i++)
                {
                    if (selectedList[i].toggle)
                    {
                        count++;
                        mList += UtilTools.StringBuilder(selectedList[i].uniqueID);
                        if (i != selectedList.Count - 1)
                        {
                            mList += ",";
                        }
                    }
                }
                if (count == 0)
                {
                    selectedList.Clear();
                }
                if (mList.Length > 0 && strengthInfoObj != null && count > 0)
                {
                    // The request carries the message type, the target's container, its uniqueID,
                    // the bag as the sacrifice container, the count and the list. The overlay
                    // panel is then activated, and the server reply handled in RegistCallBack
                    // starts the animation that ends by hiding it.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION,
                                                (int)InscriptionMsgDefine.InscriptionClientMsgToServer.C2S_INSCIPTION_MSG_STRENGTH,
                                                containerNum,///冲物品的容器
                                                strengthInfoObj.uniqueID,//uniqueID
                                                InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG,//背包ID
                                                count,//count
                                                mList);
                    if (panelBoxColider != null)
                    {
                        panelBoxColider.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    private void OnSelectedAllItems()
    {
        // Replaces any current selection with every selectable active grid item. Existing picks
        // are untoggled, the totals zeroed and their cells redrawn first. Locked items are
        // skipped, and the loop stops at the first candidate OnSeletectItem rejects, which happens
        // once the experience cap has been passed. The cost, preview and the new selection's cells
        // are redrawn afterwards.
        if (inscriptionUIGrid != null)
        {
            if (strengthInfoObj.strengthLevel >= maxStrengthenLv)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_043"), PromptType.Style.OK);
                return;
            }
            if (selectedList != null && selectedList.Count > 0)
            {
                for (int i = 0; i < selectedList.Count; i++)
                {
                    selectedList[i].toggle = false;
                }
                expSum = 0;
                moneySum = 0;
                UpdateSelectedItems(selectedList);
                selectedList.Clear();
            }
            List<object> allList = inscriptionUIGrid.GetActiveItems();
            if (allList != null && allList.Count > 0)
            {
                for (int i = 0; i < allList.Count; i++)
                {
                    InscriptionBagInfo info = allList[i] as InscriptionBagInfo;
                    if (info != null)
                    {
                        //只处理放进背包中的物品
                        if (info.curInsState.Equals((int)itemState.Locked))
                        {
                            continue;
                        }
                        string strenLv = info.strengthLevel.ToString();
                        Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(strenLv);
                        //经验值达到上限自动返回false
                        if (data != null && !OnSeletectItem(data, info))
                        {
                            break;
                        }
                    }
                }
                if (costLbl != null)
                {
                    costLbl.text = moneySum.ToString();
                }
                ShowCopperIcon();//显示铜钱
                OnClickBtnShowDynamicData(strengthInfoObj);
                UpdateSelectedItems(selectedList);
            }
        }
    }
    //选中物品
    public bool OnSeletectItem(Strength_configDataVo data, InscriptionBagInfo toggleInfo)
    {
        // Adds the candidate when the target's banked experience plus curStrExp plus expSum is at
        // most totalExp, checked before adding. The candidate that crosses the cap is still taken
        // and the next one refused: with totalExp 1600 and a running sum of 1550, a candidate
        // worth 100 brings it to 1650, and the next is rejected. On acceptance it adds Money and
        // InscirptionExp, sets toggle and appends to selectedList.
        int ownExpSum = OwnExpSum(strengthInfoObj);
        if (strengthInfoObj.curStrExp + expSum + ownExpSum <= totalExp)
        {
            moneySum += data.Money;
            expSum += data.InscirptionExp;
            toggleInfo.toggle = true;
            if (toggleInfo.toggle)
            {
                selectedList.Add(toggleInfo);
            }
            return true;
        }
        return false;
    }
    //取消选择
    private void CancelSelectedItem(Strength_configDataVo data, InscriptionBagInfo toggleInfo)
    {
        // Reverses OnSeletectItem for one candidate: clears its toggle, removes it from
        // selectedList and subtracts the given row's Money and InscirptionExp. The caller passes
        // the row for the level the candidate was selected at.
        if (selectedList != null)
        {
            toggleInfo.toggle = false;
            selectedList.Remove(toggleInfo);
            moneySum -= data.Money;
            expSum -= data.InscirptionExp;
        }
    }
    //取消全部选中
    private void OnUnSelectedAllItems()
    {
        // Untoggles every selected candidate, zeroes the totals, hides the preview arrow and
        // reruns the preview. Cells are redrawn through selectedList before it is cleared, because
        // UpdateSelectedItems redraws only the items it is given.
        if (inscriptionUIGrid != null)
        {
            if (selectedList != null && selectedList.Count > 0)
            {
                for (int i = 0; i < selectedList.Count; i++)
                {
                    selectedList[i].toggle = false;
                }
            }
            expSum = 0;
            moneySum = 0;
            int ownExpSum = OwnExpSum(strengthInfoObj);
            if (strengthInfoObj.curStrExp + expSum + ownExpSum <= totalExp)
            {
                isCanAllClick = true;
            }
            if (costLbl != null)
            {
                costLbl.text = moneySum.ToString();
            }
            ShowCopperIcon();
            if (arrow != null && propList[1] != null)
            {
                arrow.gameObject.SetActive(false);
                propList[1].gameObject.SetActive(false);
            }

            OnClickBtnShowDynamicData(strengthInfoObj);
            UpdateSelectedItems(selectedList);
            if (selectedList != null && selectedList.Count > 0)
            {
                selectedList.Clear();
            }

        }
    }
    /// <summary>
    /// Asks the grid to redraw each given item's cell; a null or empty list does nothing.
    /// </summary>
    private void UpdateSelectedItems(List<InscriptionBagInfo> selecteds)
    {
        if (selecteds != null && selecteds.Count > 0)
        {
            int count = selecteds.Count;
            for (int i = 0; i < count; ++i)
            {
              inscriptionUIGrid.UpdateCustomData(selecteds[i]);
            }
        }
    }
    //隐藏执行的事件
    public override void OnHide()
    {
        base.OnHide();
    }
    //离开执行的事件
    public override void OnDestroy()
    {
        // Undoes OnShow: removes the container, money and server-message callbacks, destroys any
        // timer named ExcuteShowStrengthData, clears the bag items' toggle flags and drops the
        // widget references. propList and propValueList are cleared because OnStart fills them
        // with Add, so a later OnStart begins again at index 0.
        if (inscriptionDataManagerObj != null)
        {
            if (inscriptionDataManagerObj.onViewRemoveDelegate != null)
                inscriptionDataManagerObj.onViewRemoveDelegate.RemoveCalls(on_view_remove_Strengthen);
            if (inscriptionDataManagerObj.onViewChangeDelegate != null)
                inscriptionDataManagerObj.onViewChangeDelegate.RemoveCalls(on_view_object_property_change_Strengthen);
        }
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_INSCRIPTION, RegistCallBack);
        TimerManager.DestroyTimer("ExcuteShowStrengthData");
        ResetInsciptionBagData();
        moneySum = 0;
        closeBtn = null;
        mSlot = null;
        curLv = null;
        nextLv = null;
        progress = null;
        propList.Clear();
        propValueList.Clear();
        inscriptionUIGrid = null;
        selectAll = null;
        useSoulCrystalBtn = null;
        costLbl = null;
        costSp = null;
        strengthenBtn = null;
        allSelectedBtn = null;
        curseur = null;
        panelBoxColider = null;
        selectedList.Clear();
        base.OnDestroy();
    }
    //是否所有都没有被选中
    private bool IsAllDisSelect()
    {
        // True when no active grid item is toggled, including when the grid has no active items.
        bool bRet = true;
        List<object> allList = inscriptionUIGrid.GetActiveItems();
        if (allList != null && allList.Count > 0)
        {
            for (int i = 0; i < allList.Count; i++)
            {
                InscriptionBagInfo info = allList[i] as InscriptionBagInfo;
                if (info != null && info.toggle == true)
                {
                    bRet = false;
                    break;
                }
            }
        }
        return bRet;
    }
    private bool IsAllSelect()
    {
        // True when every active grid item is toggled, including when the grid has no active
        // items.
        bool bRet = true;
        List<object> allList = inscriptionUIGrid.GetActiveItems();
        if (allList != null && allList.Count > 0)
        {
            for (int i = 0; i < allList.Count; i++)
            {
                InscriptionBagInfo info = allList[i] as InscriptionBagInfo;
                if (info != null && info.toggle == false)
                {
                    bRet = false;
                    break;
                }
            }
        }
        return bRet;
    }
    private void ShowAllBtnLb(bool fShowAllSel)
    {
        // true sets the all-select button label to the text under ui_Inscription_017 and false to
        // ui_Inscription_018; false is used while all-select mode is on.
        if (mAllSelectLb != null)
        {
            if (fShowAllSel)
            {
                mAllSelectLb.text = TextManager.GetUIString("ui_Inscription_017");
            }
            else
            {
                mAllSelectLb.text = TextManager.GetUIString("ui_Inscription_018");
            }
        }
    }
    private UIButton closeBtn;
    private Transform mSlot;
    private UILabel curLv;
    private UILabel nextLv;
    private UISlider progress;
    private List<UILabel> propList = new List<UILabel>();
    private UISprite arrow;
    private UILabel mainPropVal;
    private List<UILabel> propValueList = new List<UILabel>();
    private UIGrid inscriptionUIGrid;
    private UIButton selectAll;
    private UIButton useSoulCrystalBtn;
    private UILabel costLbl;
    private UISprite costSp;
    private UIButton strengthenBtn;
    private UIButton allSelectedBtn;
    private UILabel mAllSelectLb;
    private UISprite curseur;
    private UIPanel panelBoxColider;
    private CTweenSlider tweenSlider;//动态滑动条
    private InscriptionContainerManager inscriptionDataManagerObj;
    private int diffRound;
    /// <summary>
    /// Sum of MaxExp over levels 0 to 15, computed in OnShow; the selection checks compare against
    /// this cap.
    /// </summary>
    private int totalExp = 0;
    private long copperMoneyNum = 0;
    /// <summary>
    /// Copper cost of the selected sacrifices, summed from the config rows of their levels and
    /// zeroed whenever the selection is dropped.
    /// </summary>
    private long moneySum = 0;
    /// <summary>
    /// Experience of the selected sacrifices, kept in step with moneySum.
    /// </summary>
    private int expSum = 0;
    private long remainderExpSum = 0;
    /// <summary>
    /// Candidates currently chosen as sacrifices, in selection order; the strengthen request is
    /// built from it.
    /// </summary>
    private List<InscriptionBagInfo> selectedList = new List<InscriptionBagInfo>();
    /// <summary>
    /// Container of the target, taken from OnShow; it is sent with the request and passed to the
    /// tip and crystal panels.
    /// </summary>
    private int containerNum;
    private int suitNums;
    /// <summary>
    /// True while all-select mode is on; while it is set, grid cells hide their new badges.
    /// </summary>
    private bool isAllMarked = false;
    private InscriptionBagInfo strengthInfoObj; //当前处理的物品
    /// <summary>
    /// Copy of the target with the level and experience from the last server reply, read by the
    /// tween chain.
    /// </summary>
    private InscriptionBagInfo dynamicInfo;
    /// <summary>
    /// Animation state: the level before strengthening, the level reported back, the pre-strengthen
    /// experience and its level's MaxExp, and the tween rounds left.
    /// </summary>
    private int m_OldStrenLv;
    private int m_NewStrenLv;
    private int m_CurExp;
    private int m_MaxExp;
    private int m_DiffRound;
    /// <summary>
    /// Config row whose MaxExp the final partial fill uses.
    /// </summary>
    private Strength_configDataVo m_Data;
    /// <summary>
    /// Highest strengthen level; level loops run from 0 to it inclusive, over 16 rows.
    /// </summary>
    private static readonly int maxStrengthenLv = 15;
}
