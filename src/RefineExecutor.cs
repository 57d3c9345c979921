/*
 * Runs the equipment refine tab of the strengthen panel. Clicks routed through OnClick send
 * refine, save and lock requests to the server. Results come back through custom message 609
 * (OnTempRefineData), refine record changes (OnRefineRecordChanged), money record changes and the
 * role's BaptiseNum property. These handlers share state in mClickType, isAuto, blLockStates,
 * tempData, oldDataDict and nowEquIndex, which decides which buttons show and what a new result is
 * compared against. Auto refine is a loop: SrartAutoRefineExcutor schedules RepRefineExcutor after
 * one second, that sends a request, and OnTempRefineData starts the next round when the reply's
 * flag is 0. EquipRefineInfo keeps the per-line labels and arrows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaLor.Interface;
using UnityEngine;

public partial class StrengthenPanel : IView {

    //洗练界面的逻辑代码
    public partial class RefineExecutor : StrengthenPanel.IStrengthenPanelTab
    {
        /// <summary>
        /// 点击洗练时
        /// </summary>
        private void OnTempRefineData(SysUtils.VarList args)
        {
            // While a temporary result is on screen the lock buttons are disabled. ChickCancelBtn
            // and the save branch of OnClick enable them again.
            for(int i = 0; i< RoleRefinProInfo.lineSums; i++)
            {
                locks[i].isEnabled = false;
            }

            // EndRefineBtn marks that an unsaved result is showing. OnRefineRecordChanged checks
            // this value before it resets the buttons.
            mClickType = RefineClickType.EndRefineBtn;

            if (refineButton != null)
            {
                // In auto mode the refine and auto buttons stay visible and save/cancel stay
                // hidden, so the auto button remains reachable; clicking it while isAuto is set
                // stops the loop. In manual mode the player must choose save or cancel before
                // refining again.
                if (isAuto)
                {
                    autoRefineButton.gameObject.SetActive(true);
                    refineButton.gameObject.SetActive(true);
                }
                else
                {
                    autoRefineButton.gameObject.SetActive(false);
                    refineButton.gameObject.SetActive(false);
                }
            }

            if (saveButton != null)
            {
                if (isAuto)
                {
                    saveButton.gameObject.SetActive(false);
                }
                else
                {
                    saveButton.gameObject.SetActive(true);
                }
            }

            if (cancalButton != null)
            {
                if (isAuto)
                {
                    cancalButton.gameObject.SetActive(false);
                }
                else
                {
                    cancalButton.gameObject.SetActive(true);
                }
            }

            // Reads the payload in fixed positions. Position 2 is the equipment index and
            // positions 3 to 6 are the four line values. In auto mode, position 7 is the continue
            // flag read further down.
            int argsIdx = 2;    //由于前两个参数必定为0和0，所以从第三个开始读
            tempData.index = args.GetInt(argsIdx++);

            // Exactly four values are read, matching the four lock buttons handled in OnClick.
            tempData.refineData[0] = args.GetInt(argsIdx++);
            tempData.refineData[1] = args.GetInt(argsIdx++);
            tempData.refineData[2] = args.GetInt(argsIdx++);
            tempData.refineData[3] = args.GetInt(argsIdx++);

            originalEquipInfo.SetShowOnClickRefine(blLockStates);

            // Each line's change is the new value minus the saved value for this equipment, or the
            // new value itself when no saved record exists yet. Example: saved 120, new 95 gives
            // -25, which later shows a red arrow.
            int[] changedData = new int[RoleRefinProInfo.lineSums];
            if (oldDataDict.ContainsKey(nowEquIndex))
            {
                for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                {
                    changedData[i] = tempData.refineData[i] -
                        oldDataDict[nowEquIndex].refineData[i];
                }
            }
            else
            {
                for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                {
                    changedData[i] = tempData.refineData[i];
                }
            }
            originalEquipInfo.ShowRefineAndUpdata( nowEquIndex,oldDataDict, changedData, tempData, mClickType,blLockStates);


            // Negative changes get a red arrow and zero changes hide the arrow. Positive changes
            // get no call in this loop.
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                if (changedData[i] < 0)
                {
                    originalEquipInfo.ShowRedArrow(i);
                }
                else if (changedData[i] == 0)
                {
                    originalEquipInfo.HideArrow(i);
                }

            }

            originalEquipInfo.ShowisMan(mClickType);


            //自动洗练时触发下次洗练
            if (isAuto)
            {
                // The flag is consumed only here, after the four values. A flag of 0 starts the
                // next round. Any other value schedules no further round from this handler.
                if (originalEquipInfo.ClickRefine(mClickType, blLockStates))
                {
                    int flag = args.GetInt(argsIdx++);
                    if (flag == 0)
                    {
                        // The next round is started first. ChickCancelBtn then discards the
                        // unsaved result on the client side, without sending a save, and restores
                        // the before-refine buttons and locks.
                        SrartAutoRefineExcutor();
                        ChickCancelBtn();
                    }
                }
            }

        }

        /// <summary>
        /// Always removes the mask and re-enables the refine button. The auto-specific reset runs
        /// only if auto was active, so calling this outside auto mode only unmasks. Destroying the
        /// named timer cancels any RepRefineExcutor still pending.
        /// </summary>
        public void StopAutoRefineExcutor()
        {
            m_maskPanel.gameObject.SetActive(false);
            refineButton.isEnabled = true;
            if (isAuto)
            {
                isAuto = false;
                originalEquipInfo.SetTag(false);
                TimerManager.DestroyTimer("RepRefineExcutor");
                m_lblautoRefineButton.text = TextManager.GetUIString("UI170047");//"一键洗练";
            }     
        }


        /// <summary>
        /// The mask and the disabled refine button block manual input for the duration of auto
        /// mode. If ClickRefine refuses, a tip is shown and no timer is scheduled.
        /// </summary>
        private void SrartAutoRefineExcutor()
        {
            m_maskPanel.gameObject.SetActive(true);

            refineButton.isEnabled = false;
            if (originalEquipInfo.ClickRefine(mClickType, blLockStates))
            {
                if (isAuto)
                {
                    // The timer name must match the one StopAutoRefineExcutor destroys. The
                    // one-second delay sets the pace between auto rounds.
                    TimerManager.AddDelayTimer("RepRefineExcutor",
                        1.0f, new TimerManager.TimerManagerHandler(RepRefineExcutor));
                }
            }
            else
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UI170049"),
                PromptType.Style.OK);
            }
        }

        /// <summary>
        /// One auto round. It repeats the affordability check of the manual refine click but sends
        /// its own request layout: 3, the equipment index, then 1 for GaoJi or 2 for ZhiZun. Normal
        /// has no case in the send switch, so for Normal it only logs a warning and sends nothing.
        /// </summary>
        private void RepRefineExcutor()
        {
            m_lblautoRefineButton.text = TextManager.GetUIString("UI170048");//"停止洗练";
            if (isAuto && originalEquipInfo.ClickRefine(mClickType, blLockStates))
            {

                // Re-arms the save button for the result this request will produce.
                blIsFirstSaveBtn = true;
                bool blMoneyIsOk = true;     //需要的钱是否够
                // GaoJi needs both copper and item to be sufficient, ZhiZun needs only yuanbao,
                // and Normal is treated as always affordable.
                switch (mNowRefineType)
                {
                    case ChooseRefineType.Normal:
                        break;
                    case ChooseRefineType.GaoJi:
                        blMoneyIsOk = gaoJiCopperInfo.GetMoneyIsOK() && gaoJiItemInfo.GetMoneyIsOK();
                        break;
                    case ChooseRefineType.ZhiZun:
                        blMoneyIsOk = zhiZunYuanbaoInfo.GetMoneyIsOK();
                        break;
                    default:
                        LogSystem.LogWarning("not find  mNowRefineType ! StrengthenPanel.RefineExecutor.OnClick ");
                        break;

                }
                if (blMoneyIsOk)
                {

                    switch (mNowRefineType)
                    {
                        case ChooseRefineType.GaoJi:
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_Refine_Click, new object[] { 3, nowEquIndex, 1 });
                            break;
                        case ChooseRefineType.ZhiZun:
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_Refine_Click, new object[] { 3, nowEquIndex, 2 });
                            break;
                        default:
                            LogSystem.LogWarning("not find  mNowRefineType ! StrengthenPanel.RefineExecutor.OnClick ");
                            break;
                    }
                }
                else
                {
                    // On a shortage the player gets a tip and a link panel, and auto mode is
                    // stopped at the end of this branch. For GaoJi: if both are short, or only the
                    // item is short, the stone prompt is used; if only copper is short, the copper
                    // prompt and the copper link are used.
                    switch (mNowRefineType)
                    {
                        case ChooseRefineType.Normal:
                            Promote1();
                            PopLinkPanel(refineStroneID, refineButton.transform.position);
                            break;
                        case ChooseRefineType.GaoJi:
                            if (!gaoJiCopperInfo.GetMoneyIsOK() && !gaoJiItemInfo.GetMoneyIsOK())
                            {
                                Promote1();
                                PopLinkPanel(refineStroneID, refineButton.transform.position);
                            }
                            else if (!gaoJiCopperInfo.GetMoneyIsOK())
                            {
                                Promote();
                                PopLinkPanel(refineCopperID, refineButton.transform.position);
                            }
                            else
                            {
                                Promote1();
                                PopLinkPanel(refineStroneID, refineButton.transform.position);
                            }
                            break;
                        case ChooseRefineType.ZhiZun:
                            // ZhiZun shortage opens a cancel-style prompt whose OK callback opens
                            // the shop. Any existing SystemPrompt is destroyed first so the new
                            // one replaces it.
                            string str = string.Empty;
                            str = TextManager.GetUIString("UIpay000022");
                            PromptType okPT = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                            okPT.layer = 3;
                            okPT.title = TextManager.GetUIString("UI50022");
                            okPT.content = str;
                            okPT.style = PromptType.Style.CANCEL;
                            okPT.callback_ok = (data) => { GUIManager.ShowView<ShopUIPanel>(); };
                            if (GUIManager.HasView<SystemPrompt>())
                            {
                                GUIManager.DestroyView<SystemPrompt>();
                            }
                            GUIManager.ShowView<SystemPrompt>(okPT);
                            break;
                        default:
                            LogSystem.LogWarning("mNowRefineType:  RefineExecutor.cs ");
                            break;

                    }
                    StopAutoRefineExcutor();
                }
            }
            else
            {
                // Reached when auto was turned off before the timer fired or ClickRefine refuses.
                // The loop ends and the refuse tip is shown.
                StopAutoRefineExcutor();
                SystemText.ShowMsgTips(TextManager.GetUIString("UI170049"),
                PromptType.Style.OK);
            }
        }

        /// <summary>
        /// Discards the unsaved result on the client only. It restores the before-refine buttons,
        /// re-enables the locks and sets mClickType back to BeforeRefineBtn.
        /// </summary>
        private void ChickCancelBtn()
        {
            refineButton.gameObject.SetActive(true);
            autoRefineButton.gameObject.SetActive(true);
            saveButton.gameObject.SetActive(false);
            cancalButton.gameObject.SetActive(false);
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                locks[i].isEnabled = true;
            }
            mClickType = RefineClickType.BeforeRefineBtn;

            originalEquipInfo.SetHideOnClickCancel();
            originalEquipInfo.ShowisMan(mClickType);
        }
        /// <summary>
        /// 点击各个按钮的事件处理
        /// </summary>
        public void OnClick(GameObject sender, object param)
        {
            // The sender is compared against each stored button in turn, and the first match wins.
            // Every branch dereferences its button, so all of them must still be assigned, which
            // Dispose no longer guarantees.
            if (sender == cancalButton.gameObject)
            {
                ChickCancelBtn();
            }
            else if (sender == saveButton.gameObject)
            {
                // blIsFirstSaveBtn lets each result be saved only once. Every refine request sets
                // it back to true.
                if (blIsFirstSaveBtn)
                {
                    // The save sends the equipment index followed by the four temporary line
                    // values, in line order.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_Refine_SAVE_Click,
                        new object[] { nowEquIndex, tempData.refineData[0], tempData.refineData[1], tempData.refineData[2], tempData.refineData[3] });
                    originalEquipInfo.SetHideOnClickCancel();
                    blIsFirstSaveBtn = false;

                    refineButton.gameObject.SetActive(true);
                    autoRefineButton.gameObject.SetActive(true);
                    saveButton.gameObject.SetActive(false);
                    cancalButton.gameObject.SetActive(false);
                    for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                    {
                        locks[i].isEnabled = true;
                    }
                }

            }
            else if (sender == autoRefineButton.gameObject)
            {
                // The same button toggles auto mode on and off. SetTag keeps the display side
                // informed of the mode.
                if (!isAuto)
                {
                    isAuto = true;
                    originalEquipInfo.SetTag(true);
                    SrartAutoRefineExcutor();

                }
                else
                {
                    StopAutoRefineExcutor();
                }


            }
            else if (sender == refineButton.gameObject)
            {
                blIsFirstSaveBtn = true;
                bool blMoneyIsOk = true;     //需要的钱是否够
                switch (mNowRefineType)
                {
                    case ChooseRefineType.Normal:
                        break;
                    case ChooseRefineType.GaoJi:
                        blMoneyIsOk = gaoJiCopperInfo.GetMoneyIsOK() && gaoJiItemInfo.GetMoneyIsOK();
                        break;
                    case ChooseRefineType.ZhiZun:
                        blMoneyIsOk = zhiZunYuanbaoInfo.GetMoneyIsOK();
                        break;
                    default:
                        LogSystem.LogWarning("not find  mNowRefineType ! StrengthenPanel.RefineExecutor.OnClick ");
                        break;

                }
                if (blMoneyIsOk)
                {

                    // A manual request sends the numeric value of the chosen refine type and the
                    // equipment index. It checks the same affordability rules as RepRefineExcutor.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_Refine_Click, new object[] { (int)mNowRefineType, nowEquIndex });
                }
                else
                {
                    switch (mNowRefineType)
                    {
                        case ChooseRefineType.Normal:
                            Promote1();
                            PopLinkPanel(refineStroneID, refineButton.transform.position);
                            break;
                        case ChooseRefineType.GaoJi:
                            if (!gaoJiCopperInfo.GetMoneyIsOK() && !gaoJiItemInfo.GetMoneyIsOK())
                            {
                                Promote1();
                                PopLinkPanel(refineStroneID, refineButton.transform.position);
                            }
                            else if (!gaoJiCopperInfo.GetMoneyIsOK())
                            {
                                Promote();
                                PopLinkPanel(refineCopperID, refineButton.transform.position);

                            }
                            else
                            {
                                Promote1();
                                PopLinkPanel(refineStroneID, refineButton.transform.position);
                            }
                            break;
                        case ChooseRefineType.ZhiZun:
                            string str = string.Empty;
                            str = TextManager.GetUIString("UIpay000022");
                            PromptType okPT = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                            okPT.layer = 3;
                            okPT.title = TextManager.GetUIString("UI50022");
                            okPT.content = str;
                            okPT.style = PromptType.Style.CANCEL;
                            okPT.callback_ok = (data) => { GUIManager.ShowView<ShopUIPanel>(); };
                            if (GUIManager.HasView<SystemPrompt>())
                            {
                                GUIManager.DestroyView<SystemPrompt>();
                            }
                            GUIManager.ShowView<SystemPrompt>(okPT);
                            break;
                        default:
                            LogSystem.LogWarning("mNowRefineType:  RefineExecutor.cs ");
                            break;

                    }
                }
            }
            else if (sender == locks[0].gameObject)
            {
                if (isAuto)
                {
                    StopAutoRefineExcutor();
                }
                OnclickLockEvent(1);

            }
            else if (sender == locks[1].gameObject)
            {
                if (isAuto)
                {
                    StopAutoRefineExcutor();
                }
                OnclickLockEvent(2);

            }
            else if (sender == locks[2].gameObject)
            {
                if (isAuto)
                {
                    StopAutoRefineExcutor();
                }
                OnclickLockEvent(3);

            }
            else if (sender == locks[3].gameObject)
            {
                if (isAuto)
                {
                    StopAutoRefineExcutor();
                }
                OnclickLockEvent(4);
            }
            else if (sender == guangHuansBtn[0].gameObject) //普通洗练按钮
            {
                // Changing the refine type stops auto mode before the type changes.
                // SetGuangHuanShow then refreshes the highlight and the ranges for the new type.
                if (isAuto)
                {
                    StopAutoRefineExcutor();
                }
                mNowRefineType = ChooseRefineType.Normal;
                SetGuangHuanShow(0);
            }
            else if (sender == guangHuansBtn[1].gameObject) //高级洗练按钮
            {
                if (isAuto)
                {
                    StopAutoRefineExcutor();
                }
                mNowRefineType = ChooseRefineType.GaoJi;
                SetGuangHuanShow(1);
            }
            else if (sender == guangHuansBtn[2].gameObject) //至尊洗练按钮
            {
                if (isAuto)
                {
                    StopAutoRefineExcutor();
                }
                mNowRefineType = ChooseRefineType.ZhiZun;
                SetGuangHuanShow(2);
            }
            else if (sender == m_itemSlot.gameObject)
            {
                // Any open tips panel is destroyed and recreated. OnCallEquipmentTipsPanel then
                // fills it for the current equipment.
                if (GUIManager.GetView<EquipmentTipsPanel>("EquipmentTipsPanel") != null)
                {
                    GUIManager.DestroyView<EquipmentTipsPanel>();
                }
                GUIManager.ShowView<EquipmentTipsPanel>();
                GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanel);
                SoundControl.PlayUIAudio((int)SoundControl.UIAudioName.UIButton);
            }
        }

        /// <summary>
        /// 显示装备详情界面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="args"></param>
        public void OnCallEquipmentTipsPanel(IView view, params object[] args)
        {
            // Fills the tips panel only when the view passed in is an EquipmentTipsPanel; any
            // other view is ignored.
            PackItemInfo info = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(nowEquIndex);
            EquipmentTipsPanel eTips = view as EquipmentTipsPanel;
            if (eTips != null)
                eTips.InitTipsPanel(info, 4);
        }

        /// <summary>
        /// idx is 1-based. Unlocking is always allowed. Locking is refused with one message when
        /// three lines are already locked, and otherwise allowed only while mCanLockNums exceeds
        /// the current count. Example: mCanLockNums 1 with one line locked gives 1 &gt; 1 false, so
        /// the VIP message is shown with the next threshold and 2.
        /// </summary>
        private void OnclickLockEvent(int idx)
        {
            if (blLockStates[idx - 1] == 1)
            {
                // blIsClickLock tells OnRefineRecordChanged that the coming record change came
                // from a lock toggle, so it must not reset the buttons.
                blIsClickLock = true;
                SendLockMsgToServer(idx);
            }
            else if (GetLockNums() == 3 && blLockStates[idx - 1] == 0)
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("UI170044"));
            }
            else if (mCanLockNums > GetLockNums())
            {
                blIsClickLock = true;
                SendLockMsgToServer(idx);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("UI170045",GetNextVipLevel(), mCanLockNums + 1));
            }
        }

        /// <summary>
        /// Exactly one of the three refine-type highlights is shown. The ranges are then recomputed
        /// for the selected type.
        /// </summary>
        private void SetGuangHuanShow(int idx)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == idx)
                {
                    _guangHuanSprites[i].gameObject.SetActive(true);
                }
                else
                {
                    _guangHuanSprites[i].gameObject.SetActive(false);

                }
            }
            originalEquipInfo.OnSetRangeData(nowEquIndex,mNowRefineType,tempData, mClickType);
        }
        private void SendLockMsgToServer(int idx)
        {
            // Turns the current state into the requested one: 1 becomes 0 (unlock) and 0 becomes 1
            // (lock).
            int sendIdxState = Math.Abs(blLockStates[idx - 1] - 1);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_Refine_LOCK_Click, new object[] { (int)mNowRefineType, nowEquIndex, idx, sendIdxState });
        }
        /// <summary>
        /// Sets the locked sprite (suoStr) for state 1 and the open sprite (kaiStr) otherwise.
        /// Normal and hover sprites are set as well, so hovering keeps the right image.
        /// </summary>
        private void ShowAllLock()
        {
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                UISprite spriteLock = locks[i].gameObject.GetComponent<UISprite>();
                if (String.Equals(blLockStates[i].ToString(), "1"))
                {
                    spriteLock.spriteName = suoStr;
                    locks[i].normalSprite = suoStr;
                    locks[i].hoverSprite = suoStr;
                }
                else
                {
                    spriteLock.spriteName = kaiStr;
                    locks[i].normalSprite = kaiStr;
                    locks[i].hoverSprite = kaiStr;
                }
            }
        }
        public TABNAME GetTabType
        {
            get { return TABNAME.REFINE; }
        }
        /// <summary>
        /// Hides the prefab and drops every UI reference. It also unregisters every callback this
        /// tab's handlers rely on, so no handler runs on a disposed tab. The locks, guangHuansBtn
        /// and _guangHuanSprites arrays are cleared slot by slot and must themselves be non-null.
        /// </summary>
        public void Dispose()
        {
            m_prefab.SetActive(false);
            m_prefab = null;

            canRefinePart = null;
            canNotRefinePart = null;
            originalEquipObj = null;
            gaoJiCopperConsume = null;
            gaoJiItemConsume = null;
            zhizunYuanBaoConsume = null;
            m_itemSlot = null;
            refineButton = null;
            saveButton = null;
            cancalButton = null;

            for (int i = 0; i < locks.Length; i++)
            {
                locks[i] = null;
            }
            for (int i = 0; i < guangHuansBtn.Length; i++)
            {
                guangHuansBtn[i] = null;
            }
            for (int i = 0; i < _guangHuanSprites.Length; i++)
            {
                _guangHuanSprites[i] = null;
            }
            lbRefineTimes = null;

            if (originalEquipInfo != null)
            {
                // OnDestroy is called before the reference is dropped, so the display object can
                // release its own UI.
                originalEquipInfo.OnDestroy();
                originalEquipInfo = null;
            }

            if (oldDataDict != null)
            {
                oldDataDict.Clear();
                oldDataDict = null;

            }

            if (tempData != null)
            {
                tempData = null;
            }

            if (gaoJiCopperInfo != null)
            {
                gaoJiCopperInfo = null;
            }

            if (gaoJiItemInfo != null)
            {
                gaoJiItemInfo = null;
            }

            if (zhiZunYuanbaoInfo != null)
            {
                zhiZunYuanbaoInfo = null;
            }
            lockConsumeRates = null;
            lockVipLevels = null;
            blLockStates = null;

            Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);

            if (mRefineRecord != null)
            {
                mRefineRecord.UnRegistCallback(OnRefineRecordChanged);
                mRefineRecord = null;
            }

            // Message 609 carries a temporary refine result and 610 carries the save result.
            CustomSystem.UnRegistCustomCallback(609, OnTempRefineData);
            CustomSystem.UnRegistCustomCallback(610, OnSaveSuccessData);
            PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);

            BindPropManager.UnBindProp(ObjectManager.mRole, "BaptiseNum", OnGetEveryDayRefineNums);
        }

        /// <summary>
        /// Treats lockVipLevels as three ascending thresholds and returns the first one above the
        /// role's VIP level. It returns -1 at or above the third. Example: thresholds 3, 6, 9 and
        /// VIP 5 give 6.
        /// </summary>
        private int GetNextVipLevel()
        {
            int vipLevel = ObjectManager.mRole.VipLevel;
            if (vipLevel < UtilTools.IntParse(lockVipLevels[0]))
            {
                return UtilTools.IntParse(lockVipLevels[0]);
            }
            else if (vipLevel >= UtilTools.IntParse(lockVipLevels[0])  && vipLevel < UtilTools.IntParse(lockVipLevels[1]))
            {
                return UtilTools.IntParse(lockVipLevels[1]);
            }
            else if (vipLevel >= UtilTools.IntParse(lockVipLevels[1]) && vipLevel < UtilTools.IntParse(lockVipLevels[2]))
            {
                return UtilTools.IntParse(lockVipLevels[2]);
            }

            return -1;
        }


        /// <summary>
        /// Uses the same thresholds: below the first allows 0 locks, then 1 and 2, and at or above
        /// the third allows 3. Example: thresholds 3, 6, 9 and VIP 5 give 1.
        /// </summary>
        private int GetCanLockNums()
        {
            int vipLevel = ObjectManager.mRole.VipLevel;
            if (vipLevel < UtilTools.IntParse(lockVipLevels[0]))
            {
                return 0;
            }
            else if (vipLevel >= UtilTools.IntParse(lockVipLevels[0]) && vipLevel < UtilTools.IntParse(lockVipLevels[1]))
            {
                return 1;
            }
            else if (vipLevel >= UtilTools.IntParse(lockVipLevels[1]) && vipLevel < UtilTools.IntParse(lockVipLevels[2]))
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// lockConsumeRates is indexed by the current lock count. Example: two locked lines use
        /// entry 2. It falls back to 1 when the table is missing or too short.
        /// </summary>
        private int GetLockConsumeRate()
        {
            int nums = GetLockNums();
            if (lockConsumeRates != null && nums < lockConsumeRates.Length)
            {
                return UtilTools.IntParse(lockConsumeRates[nums]);
            }
            return 1;
        }

        /// <summary>
        /// 得到锁定的属性数量
        /// </summary>
        /// <returns></returns>
        private int GetLockNums()
        {
            // Counts lines whose state is exactly 1.
            int data = 0;
            for(int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                if(blLockStates[i] == 1)
                {
                    data++;
                }
            }
            return data;
        }

        /// <summary>
        /// mRefineNum is stored as the number of the next refine, that is used count + 1, while the
        /// label shows the used count. Example: BaptiseNum 4 with max 10 gives mRefineNum 5, label
        /// "4/10", and costs for the fifth refine. At or above max it is clamped to max, the label
        /// shows "10/10" and auto mode stops.
        /// </summary>
        private void OnGetEveryDayRefineNums(IGameSceneObj sceneObj)
        {

            if (sceneObj.QueryPropInt("BaptiseNum", ref mRefineNum))
            {
                if (mRefineNum >= mMaxRefineTimes)
                {
                    mRefineNum = mMaxRefineTimes;
                    lbRefineTimes.text = UtilTools.StringBuilder(mRefineNum + "/" + mMaxRefineTimes);
                    //达到最大洗炼次数，停止自动洗练
                    StopAutoRefineExcutor();
                }
                else
                {
                    mRefineNum = mRefineNum + 1;
                    lbRefineTimes.text = UtilTools.StringBuilder((mRefineNum - 1) + "/" + mMaxRefineTimes);
                }
                if (mRefineNum - 1 < mMaxRefineTimes)
                {
                    //高级洗练相关
                    gaoJiItemInfo.GetConsumeByTimes(mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiStone);
                    // Base costs come from the refine number and are then adjusted by the lock
                    // rate. Each cost display is compared with what the player holds: bag stone
                    // count, MGold for copper and MIngot for yuanbao.
                    gaoJiCopperInfo.GetConsumeByTimes(mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiCopper);
                    zhiZunYuanbaoInfo.GetConsumeByTimes(mRefineNum, ChooseRefineType.ZhiZun, RefineConsumeType.ZhiZunYuanBao);

                    gaoJiCopperInfo.SetNeedCountByLockNums(GetLockConsumeRate(), mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiCopper);
                    gaoJiItemInfo.SetNeedCountByLockNums(GetLockConsumeRate(), mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiStone);
                    zhiZunYuanbaoInfo.SetNeedCountByLockNums(GetLockConsumeRate(), mRefineNum, ChooseRefineType.ZhiZun, RefineConsumeType.ZhiZunYuanBao);

                    gaoJiItemInfo.ShowConsumeNums(PackageDataManager.Instance.GetItemCountByItemId(refineStroneID));
                    gaoJiCopperInfo.ShowConsumeNums(Instance.Get<MoneyData>().MGold);
                    zhiZunYuanbaoInfo.ShowConsumeNums(Instance.Get<MoneyData>().MIngot);
                }
            }
        }


        private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
        {
            // CLEAR events and null rows are ignored. m_flag 0 refreshes the copper display from
            // MGold, and 1 refreshes the ZhiZun display from MIngot.
            if (this == null) return;
            if (mode == RecordMode.CLEAR) return;
            if (unit == null) return;
            if (unit.m_flag == 0)
            {
                if (gaoJiCopperInfo != null)
                {
                    gaoJiCopperInfo.ShowConsumeNums(Instance.Get<MoneyData>().MGold);
                }
            }
            else if (unit.m_flag == 1)
            {
                if (zhiZunYuanbaoInfo != null)
                {
                    zhiZunYuanbaoInfo.ShowConsumeNums(Instance.Get<MoneyData>().MIngot);
                }
            }
        }

        private void RefreshItemConsume()
        {
            // Refreshes only the GaoJi item display with the current bag count of the refine
            // stone.
            int data = PackageDataManager.Instance.GetItemCountByItemId(refineStroneID);

            gaoJiItemInfo.ShowConsumeNums(data);
        }

        private void OnRefineRecordChanged(RecordMode mode, Record<RefineMemberData> joinData, RefineMemberData item, int row)
        {
            if (this == null)
            {
                return;
            }

            //重新更新数据
            oldDataDict.Clear();
            for (int i = 0; i < mRefineRecord.Data.Count; i++)
            {
                oldDataDict.Add(mRefineRecord.Data[i].equIndex, mRefineRecord.Data[i]);
            }


            PackItemInfo equInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(nowEquIndex);           
            originalEquipInfo.OnSetEquInfo(nowEquIndex, equInfo, oldDataDict, false, mNowRefineType, mClickType);

            int lockNums = GetLockNums();
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                // Takes lock states from the saved row for the current equipment, which must exist
                // in the map. Lock counts taken before and after decide whether costs need
                // recomputing.
                blLockStates[i] = oldDataDict[nowEquIndex].lockData[i];
            }
            int lockNumsAfter = GetLockNums();
            ShowAllLock();

            // Costs depend on the lock rate, so they are recomputed only when the number of locked
            // lines changed.
            if (lockNums != lockNumsAfter)
            {
                gaoJiCopperInfo.SetNeedCountByLockNums(GetLockConsumeRate(), mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiCopper);
                gaoJiCopperInfo.ShowConsumeNums(Instance.Get<MoneyData>().MGold);

                gaoJiItemInfo.SetNeedCountByLockNums(GetLockConsumeRate(), mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiStone);
                gaoJiItemInfo.ShowConsumeNums(PackageDataManager.Instance.GetItemCountByItemId(refineStroneID));

                zhiZunYuanbaoInfo.SetNeedCountByLockNums(GetLockConsumeRate(), mRefineNum, ChooseRefineType.ZhiZun, RefineConsumeType.ZhiZunYuanBao);
                zhiZunYuanbaoInfo.ShowConsumeNums(Instance.Get<MoneyData>().MIngot);
            }

            // A record change while a result is showing, and not caused by a lock click, is
            // treated as a completed save, so the buttons return to the before-refine state.
            // blIsClickLock is cleared afterwards in either case.
            if (mClickType == RefineClickType.EndRefineBtn && !blIsClickLock)
            {
                refineButton.gameObject.SetActive(true);
                autoRefineButton.gameObject.SetActive(true);
                saveButton.gameObject.SetActive(false);
                cancalButton.gameObject.SetActive(false);

                originalEquipInfo.SetLabelEffect();

                mClickType = RefineClickType.BeforeRefineBtn;

                blIsFirstSaveBtn = true;
            }
            blIsClickLock = false;

        }

        private void OnCallSystemText(IView view, params object[] args)
        {
            // Expects exactly one argument, the message text; anything else is ignored.
            if (args == null || args.Length != 1)
            {
                return;
            }
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.title = TextManager.GetUIString("UI170040");
            pt.content = (string)args[0];
            pt.style = PromptType.Style.OK;
            SystemText st = view as SystemText;
            if (st != null)
            {
                st.AddText(pt);
            }
        }

        /// <summary>
        /// Opens SystemText if needed and queues one tip. Callers use Promote for a copper shortage
        /// and Promote1 for stone or Normal shortages.
        /// </summary>
        private void Promote()
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI170041"));

        }

        private void Promote1()
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI170042"));

        }

        private void PopLinkPanel(string itemID, UnityEngine.Vector3 clickPos)
        {
            // Looks up the item link for the given item id and shows it at the click position.
            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(link_type.ITEM_BASE, itemID);
            LinkTipPanel.Show(link, clickPos, "StrengthenPanel", true);
        }
    }

    //所有的装备信息
    public partial class EquipRefineInfo
    {
        private const int maxRedStarLv = 10;   //超过这个数改为红色星星

        /// <summary>
        /// When true, SetHideOnClickCancel keeps change labels and arrows visible, so auto rounds
        /// keep showing results after each discard.
        /// </summary>
        private bool autoTag = false;    //是否为自动洗练
        private GameObject m_prefab;

        private UILabel mEquipName;

        private List<UISprite> starList = new List<UISprite>();

        private UILabel mCastLv;
        private Transform equipTrans;
        /// <summary>
        /// Every per-line array is sized lineSums and indexed by the same line index as the lock
        /// states.
        /// </summary>
        private UILabel[] mPropName = new UILabel[RoleRefinProInfo.lineSums];
        private UILabel[] mPropValue = new UILabel[RoleRefinProInfo.lineSums];
        private UILabel[] mPropUpValue = new UILabel[RoleRefinProInfo.lineSums];
        private UILabel[] mPropRange = new UILabel[RoleRefinProInfo.lineSums];
        private UISprite[] mPropArrow = new UISprite[RoleRefinProInfo.lineSums];
        private UISprite[] mMan = new UISprite[RoleRefinProInfo.lineSums];
        private int[] mMaxRange = new int[RoleRefinProInfo.lineSums];
        private int[] mNowPropValue = new int[RoleRefinProInfo.lineSums];

        public EquipRefineInfo(GameObject go)
        {
            // A null object leaves m_prefab unset and skips OnStart entirely.
            if (go == null) return;
            m_prefab = go;
            OnStart();
        }


        /// <summary>
        /// 点击取消按钮时调用
        /// </summary>
        public void SetHideOnClickCancel()
        {
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                if (autoTag)
                {
                    mPropUpValue[i].transform.gameObject.SetActive(true);
                    mPropArrow[i].transform.gameObject.SetActive(true);               
                }
                else
                {
                    mPropUpValue[i].transform.gameObject.SetActive(false);
                    mPropArrow[i].transform.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// 点击洗练按钮时调用
        /// </summary>
        public void SetShowOnClickRefine(Int32[] lockStates)
        {
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {                
                // Only lines whose lock state is not 1 show a change label and arrow. Locked lines
                // hide them.
                if(lockStates[i] != 1)
                {
                    mPropUpValue[i].transform.gameObject.SetActive(true);
                    mPropArrow[i].transform.gameObject.SetActive(true);
                }
                else
                {
                    mPropUpValue[i].transform.gameObject.SetActive(false);
                    mPropArrow[i].transform.gameObject.SetActive(false);
                }
            }
        }

    }
}
