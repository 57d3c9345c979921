/*
 * Handles the forging tab of the strengthen panel: EquipCastInfo binds an equipment card's name,
 * icon and property labels from a prefab, and CastExecutor reacts to clicks on the forge,
 * star-raise, soul-change, save, cancel, soul-stone, help and tip controls. Action buttons pass a
 * per-button cooldown and a chain of resource checks. A failed check shows a prompt plus a link
 * panel and stops; otherwise the client sends one CLIENT_CUSTOMMSG_EQUIP_FORGING message with a
 * ClientMsgToServer sub-command and equipIndex. Money, package and equipment callbacks keep cached
 * amounts and views current. The flags isOpen, isClickStone, isAddSoulStoneActive and
 * changeSoulState carry state between clicks and the confirm handler. Dispose releases everything
 * and must undo every registration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using SysUtils;

public partial class StrengthenPanel : IView
{
    public partial class EquipCastInfo
    {
        /// <summary>
        /// Root of the card; it stays null when the constructor receives null, and in that case no
        /// child lookups run.
        /// </summary>
        private GameObject m_prefab;
        #region  SkillInfo
        private UILabel equipName;
        private Transform equipTrans;

        /// <summary>
        /// Each label is found under a fixed child path of m_prefab in OnStart and stays null until
        /// then.
        /// </summary>
        private UILabel basePropLabel;
        private UILabel basePropLabel2;
        private UILabel addPropLabel1;
        private UILabel addPropLabel2;
        private UILabel addPropLabel3;
        private UILabel addPropLabel4;

        /// <summary>
        /// Filled only by OnStart, so each extra call to OnStart appends the same four labels
        /// again.
        /// </summary>
        private List<UILabel> addPropList = new List<UILabel>();

        #endregion
        /// <summary>
        /// A null object returns at once, leaving every field unset, so callers must not use the
        /// labels of an instance built from null.
        /// </summary>
        public EquipCastInfo(GameObject go)
        {
            if (go == null) { return; }
            m_prefab = go;
            OnStart();
        }
        public void OnStart()
        {
            // All paths are relative to m_prefab; the icon is kept as the Transform of the
            // Item/Icon child rather than as a component.
            equipName = IView.GetChild<UILabel>("EquipName", m_prefab);
            equipTrans = IView.GetChild("Item/Icon", m_prefab).transform;
            basePropLabel = IView.GetChild<UILabel>("BasePropTitle/PropLabel", m_prefab);
            basePropLabel2 = IView.GetChild<UILabel>("BasePropTitle/PropLabel2", m_prefab);
            addPropLabel1 = IView.GetChild<UILabel>("AddPropTitle/1_PropLabel", m_prefab);
            addPropLabel2 = IView.GetChild<UILabel>("AddPropTitle/2_PropLabel", m_prefab);
            addPropLabel3 = IView.GetChild<UILabel>("AddPropTitle/3_PropLabel", m_prefab);
            addPropLabel4 = IView.GetChild<UILabel>("AddPropTitle/4_PropLabel", m_prefab);

            // Insertion order matches the numeric prefix of each child name, so list index 0 is
            // 1_PropLabel and index 3 is 4_PropLabel.
            this.addPropList.Add(addPropLabel1);
            this.addPropList.Add(addPropLabel2);
            this.addPropList.Add(addPropLabel3);
            this.addPropList.Add(addPropLabel4);
        }
    }

    public partial class CastExecutor : StrengthenPanel.IStrengthenPanelTab//装备锻造
    {
        /// <summary>
        /// Sub-command numbers sent as the first value after the header. OnClick appends equipIndex
        /// to each, and for CHANGE_SOUL it also appends 1 when a soul stone is selected and held,
        /// or 0 otherwise.
        /// </summary>
        public enum ClientMsgToServer
        {
            EQUIPT_FORGING_DO_FORGE = 1,      //锻造
            EQUIPT_FORGING_RISE_STAR = 2,       //血魂注入
            EQUIPT_FORGING_CHANGE_SOUL = 3,   //-- 灵魂置换  参数 [装备id], [紫装打开界面1/0]
            EQUIPT_FORGING_CHANGE_SOUL_SAVE = 4,           //-- 灵魂置换   参数 [装备id], 
        }

        /// <summary>
        /// Server-side codes that reuse the values 3 and 4 of the matching client requests.
        /// </summary>
        public enum ServerMsgToClient
        {
            EQUIPT_FORGING_CHANGE_SOUL = 3,           //-- 灵魂置换  参数重铸完成后的属性 [是否有增幅属性]      //服务器返回信息，会有一组增幅属性值
            EQUIPT_FORGING_CHANGE_SOUL_SAVE = 4,               //-- 灵魂置换   参数 , 重铸成功的装备属性，因为下标不定，所以只能发一条新协议过去
        }

        public enum CastMessageCS
        {
            CastRequest = 1,// 锻造请求
        }

        public enum CastMessageSC
        {
            CastResult = 1,// 锻造结果反馈
        }
        //增幅石
        public enum AddSoulStoneState
        {
            NONE = 0,    //未点击
            EXIST = 1,     //点击   
        }

        /// <summary>
        /// OnClick sets OnClickCancel after sending a save, and OnSelectSureHandler sets it again
        /// after a confirmed cancel.
        /// </summary>
        public enum ChangeSoulState
        {
            None = -1,
            OnClickChangeSoul = 0,
            OnClickSave = 1,
            OnClickCancel = 2,
        }

        /// <summary>
        /// Rebuilds the extra properties of the re-cast equipment and writes each one, with its
        /// change against the stored old value, into the matching changeNewList label. If the
        /// equipment config is not found, nothing is written.
        /// </summary>
        private void OnShowChangeSoulSaveProp(string modifyAddPackageStr, int selectedEquipIndex, string equipID, int quality)
        {
            EquipItemInfo baseInfo = ItemManager.GetEquipItemInfo(equipID);
            if (baseInfo != null)
            {
                // The add package is the config value plus quality times 1000. For example,
                // strAddPackage "120" with quality 5 gives 5120, and an unparsable config value
                // counts as 0, giving 5000. The server's modified string is passed as
                // modifyPackage.
                List<object> addPackages = UtilsProp.GetEquipExtraProp(new PackItemInfo { itemId = equipID, quality = quality, addPackage = UtilTools.IntParse(baseInfo.strAddPackage, 0) + quality * 1000, modifyPackage = modifyAddPackageStr });
                for (int j = 0; j < addPackages.Count; j++)
                {
                    BasePackInfo tmp = addPackages[j] as BasePackInfo;
                    // The property name is wrapped in an NGUI colour tag that [-] closes, so the
                    // text after it falls back to the label colour.
                    string propNameText = UtilTools.StringBuilder("[FEBE00]", TextManager.GetUIString(tmp.ValueName), "[-]");
                    string addStr = LabelTool.GreenString("  " + TextManager.GetString("UI210026") + tmp.ValueNum);
                    // Properties beyond the number of labels in changeNewList are skipped, so at
                    // most that many are shown.
                    if (j < changeNewList.Count)
                    {
                        int oldValue = 0;
                        int modifyValue = 0;
                        int valueDelta = 0;

                        // If the name is not in changeSoulDic, both values stay 0, and the label
                        // shows (+0) even when the new value is non-zero.
                        if (changeSoulDic.ContainsKey(tmp.ValueName))
                        {
                            string oldValueText;
                            changeSoulDic.TryGetValue(tmp.ValueName, out oldValueText);
                            if (!string.IsNullOrEmpty(oldValueText))
                            {
                                oldValue = UtilTools.IntParse(oldValueText, 0);
                            }
                            if (!string.IsNullOrEmpty(tmp.ValueNum))
                            {
                                modifyValue = UtilTools.IntParse(tmp.ValueNum, 0);
                            }
                        }
                        // Worked example: old "30" and new "45" give 15, shown as a green +15. A
                        // new value of "20" gives -10, shown in red, where ToString supplies the
                        // minus sign.
                        valueDelta = modifyValue - oldValue;
                        if (valueDelta > 0)
                        {
                            changeNewList[j].color = Color.white;
                            changeNewList[j].text = UtilTools.StringBuilder(propNameText, addStr, "  (", LabelTool.GreenString("+"), LabelTool.GreenString(valueDelta.ToString()), ")");
                        }
                        else if (valueDelta < 0)
                        {
                            changeNewList[j].color = Color.white;
                            changeNewList[j].text = UtilTools.StringBuilder(propNameText, addStr, "  (", LabelTool.RedString(valueDelta.ToString()), ")");
                        }
                        else
                        {
                            // Equal values print a literal "(+" followed by a white 0, so a zero
                            // change still reads as +0.
                            changeNewList[j].color = Color.white;
                            changeNewList[j].text = UtilTools.StringBuilder(propNameText, addStr, "  (+", LabelTool.WhiteString(valueDelta.ToString()), ")");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// All stars are first reset to the empty sprite and then the first curStarLv are lit, so a
        /// lower level never leaves stale lit stars behind. maxStarLv is not read. Levels beyond
        /// starList.Count are not drawn.
        /// </summary>
        private void ShowStars(int curStarLv, int maxStarLv, List<UISprite> starList)
        {
            for (int i = 0; i < starList.Count; i++)
            {
                starList[i].spriteName = "xing1";
            }
            for (int i = 0; i < curStarLv && i < starList.Count; i++)
            {
                starList[i].spriteName = "xing3";
            }
        }

        /// <summary>
        /// Plays the flash effect on every old and new base-property label; labels without a
        /// LabelBlingEffect component are skipped.
        /// </summary>
        private void BlingEffect()
        {
            for (int i = 0; i < oldBasePropList.Count; i++)
            {
                LabelBlingEffect tmpLabel = oldBasePropList[i].GetComponent<LabelBlingEffect>();
                if (tmpLabel != null)
                {
                    tmpLabel.PlayEffect();
                }
            }
            for (int i = 0; i < newBasePropList.Count; i++)
            {
                LabelBlingEffect tmpLabel = newBasePropList[i].GetComponent<LabelBlingEffect>();
                if (tmpLabel != null)
                {
                    tmpLabel.PlayEffect();
                }
            }
        }

        /// <summary>
        /// Dispatches on which stored control was clicked. The branches are tested in order and
        /// only the first match runs. Server actions first pass the cooldown gate, then resource
        /// checks in a fixed order, and send their message only if every check passes.
        /// </summary>
        public void OnClick(GameObject sender, object param)
        {
            if (sender.Equals(castButton))
            {
                // The cooldown manager returns false for a repeat click within BTN_CLICK_INTERVAL,
                // and the click is then ignored with no prompt.
                if (!Instance.Get<ButtonCoolTimerManager>().Click(castButton, BTN_CLICK_INTERVAL))
                {
                    return;
                }
                // The material item is checked before the smelt currency, so when both are short
                // only the item prompt and its link panel appear.
                if (!cosumeItemInfo.CheckCastCondition())
                {
                    Promote();
                    PopLinkPanel(castData.Accessory, castButton.transform.position);
                    return;
                }
                else if (!cosumeCorpperInfo.CheckCastCondition())
                {
                    Promote1();
                    PopLinkPanel("CapitalSmelt", castButton.transform.position);
                    return;
                }

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, (int)ClientMsgToServer.EQUIPT_FORGING_DO_FORGE, equipIndex);
            }
            else if (sender == raiseStarBtn.gameObject)
            {
                if (!Instance.Get<ButtonCoolTimerManager>().Click(raiseStarBtn.gameObject, BTN_CLICK_INTERVAL))
                {
                    return;
                }

                // The needed stone count is compared with the held count. For example, needing 3
                // while holding 2 shows a prompt, and needing 2 while holding 2 passes.
                if (curBloodCastStone > bloodCastStoneCount)
                {
                    Promote();
                    InfuseSoulPopLinkPanel(infuseSoulRedData.ConsumItem, raiseStarBtn.transform.position);
                    return;
                }
                // The capital cost is checked only after the stones pass. Its link panel uses the
                // configured capital id rather than an item id.
                if (mCapitalAmount > mBloodSoul)
                {
                    Promote2();
                    InfuseSoulPopLinkPanel(infuseSoulRedData.Capital, raiseStarBtn.transform.position);
                    return;
                }

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, (int)ClientMsgToServer.EQUIPT_FORGING_RISE_STAR, equipIndex);
            }
            else if (sender == changeSoulBtn.gameObject)
            {
                // Opens the soul-change view without any server request. isOpen is recorded so a
                // later confirmed cancel knows whether to show the arrow.
                isOpen = true;
                infuseSoulParent.SetActive(false);
                castParent.SetActive(false);
                parent.SetActive(true);

                // The view slides from x = -550 to x = 0 over 0.5 seconds while keeping its
                // current y and z. from and to are assigned again on the returned tweener before
                // it plays.
                Vector3 from = Vector3.zero;
                from.x = -550;
                from.y = changeSoulParent.transform.localPosition.y;
                from.z = changeSoulParent.transform.localPosition.z;

                Vector3 to = Vector3.zero;
                to.x = 0;
                to.y = changeSoulParent.transform.localPosition.y;
                to.z = changeSoulParent.transform.localPosition.z;

                CTweenPosition tp = TweenerManager.Instance.BeginPosition(changeSoulParent, 0.5f, from, string.Empty, 0);
                if (tp != null)
                {
                    tp.from = from;
                    tp.to = to;
                    tp.PlayForward();
                }

                if (ArrowBtn != null)
                {
                    ArrowBtn.gameObject.SetActive(true);
                }
            }
            else if (sender == changeBtn.gameObject)
            {
                if (!Instance.Get<ButtonCoolTimerManager>().Click(changeBtn.gameObject, BTN_CLICK_INTERVAL))
                {
                    return;
                }

                // Stone shortfall is checked before the flag is chosen, so a short stack never
                // reaches the server.
                if (changeSoulRedData.ConsumCount > StoneBag)
                {
                    Promote3();
                    InfuseSoulPopLinkPanel(changeSoulRedData.ConsumItem, changeBtn.transform.position);
                    return;
                }

                // The bag count is read again at send time. A stone selected earlier but no longer
                // held sends flag 0, even if isClickStone is still true.
                int count = PackageDataManager.Instance.GetItemCountByItemId(RedCfgManager.s_RedInfo.AddItem);
                if (isClickStone && count > 0)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, (int)ClientMsgToServer.EQUIPT_FORGING_CHANGE_SOUL, equipIndex, 1);
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, (int)ClientMsgToServer.EQUIPT_FORGING_CHANGE_SOUL, equipIndex, 0);
                }

            }
            else if (sender == sureBtn.gameObject)
            {
                // Saving has no cooldown gate or resource check. It sends only equipIndex and
                // moves the state to OnClickCancel.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, (int)ClientMsgToServer.EQUIPT_FORGING_CHANGE_SOUL_SAVE, equipIndex);
                changeSoulState = ChangeSoulState.OnClickCancel;
            }
            else if (sender == cancelBtn.gameObject)
            {
                // Only opens a confirm box with OnSelectSureHandler as its callback. No state
                // changes until that handler runs.
                SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UI_ChangeSoulTips"), PromptType.Style.CANCEL, OnSelectSureHandler, null);
            }
            else if (sender == addSoulStoneParent.gameObject)
            {
                // Toggles the soul-stone selection. With none held, it shows a tip and a link
                // panel for the stone item, placed at changeBtn, and leaves the selection flags as
                // they were.
                int count = PackageDataManager.Instance.GetItemCountByItemId(RedCfgManager.s_RedInfo.AddItem);
                if (count > 0)
                {
                    if (isAddSoulStoneActive)
                    {
                        // Deselecting restores the sprite, hides the stone texture and clears both
                        // flags, so the next change request sends 0.
                        if (addSoulStoneQuality != null)
                        {
                            addSoulStoneQuality.spriteName = "+ 1";
                        }

                        if (addSoulStoneTex != null)
                        {
                            addSoulStoneTex.gameObject.SetActive(false);
                        }
                        isAddSoulStoneActive = false;
                        isClickStone = false;
                    }
                    else
                    {
                        // Selecting sets both flags and passes the current count to
                        // OnShowAddSoulStone for display.
                        isAddSoulStoneActive = true;
                        isClickStone = true;
                        OnShowAddSoulStone(count);
                    }
                }
                else
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UI_AddSoulStoneLack"), PromptType.Style.OK);
                    InfuseSoulPopLinkPanel(RedCfgManager.s_RedInfo.AddItem, changeBtn.transform.position);
                }
            }
            else if (sender == mInfuseSoulHelpBtn.gameObject)
            {
                GUIManager.ShowView<HelpPanel>("InfuseSoul");
            }
            else if (sender == mChangeSoulHelpBtn.gameObject)
            {
                GUIManager.ShowView<HelpPanel>("ChangeSoul");
            }
            else if (sender == itemConsumeIcon.gameObject)
            {
                // Builds a tip item with count 1 for the consumed stone; no tip is shown if the
                // lookup returns null.
                PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(bloodCastStone, 1);
                if (itemInfo != null)
                {
                    Instance.Get<ShowTip>().ShowItemTip(itemInfo);
                }
            }
            else if (sender == changeSoulStone)
            {
                PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(changeSoulRedData.ConsumItem, 1);
                if (itemInfo != null)
                {
                    Instance.Get<ShowTip>().ShowItemTip(itemInfo);
                }
            }
            else if (sender == bloodCastBtn.gameObject)
            {
                // This branch repeats the red-cast checks and adds a max check after them. A maxed
                // item that is also short on resources gets the resource prompt, not the max
                // message.
                if (!Instance.Get<ButtonCoolTimerManager>().Click(bloodCastBtn.gameObject, BTN_CLICK_INTERVAL))
                {
                    return;
                }

                if (needConsume > bagHasCount)
                {
                    Promote();
                    // The link panel is positioned at redCastBtn even when bloodCastBtn was
                    // clicked.
                    InfuseSoulPopLinkPanel(bloodCastStone, redCastBtn.transform.position);
                    return;
                }
                if (mSmeltAmount > mSmeltValue)
                {
                    Promote1();
                    PopLinkPanel("CapitalSmelt", redCastBtn.transform.position);
                    return;
                }

                if (isMax)
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UI_MaxAdvanceTips"), PromptType.Style.OK);
                    return;
                }

                // Sends the same DO_FORGE sub-command as the cast and red-cast buttons.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, (int)ClientMsgToServer.EQUIPT_FORGING_DO_FORGE, equipIndex);
            }
            else if (sender == redCastBtn.gameObject)
            {
                if (!Instance.Get<ButtonCoolTimerManager>().Click(redCastBtn.gameObject, BTN_CLICK_INTERVAL))
                {
                    return;
                }

                if (needConsume > bagHasCount)
                {
                    Promote();
                    InfuseSoulPopLinkPanel(bloodCastStone, redCastBtn.transform.position);
                    return;
                }
                if (mSmeltAmount > mSmeltValue)
                {
                    Promote1();
                    PopLinkPanel("CapitalSmelt", redCastBtn.transform.position);
                    return;
                }

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, (int)ClientMsgToServer.EQUIPT_FORGING_DO_FORGE, equipIndex);
            }
            else if (sender == ArrowBtn.gameObject)
            {
                isOpen = false;

                Vector3 from = Vector3.zero;
                from.x = 0;
                from.y = changeSoulParent.transform.localPosition.y;
                from.z = changeSoulParent.transform.localPosition.z;

                Vector3 to = Vector3.zero;
                to.x = -550;
                to.y = changeSoulParent.transform.localPosition.y;
                to.z = changeSoulParent.transform.localPosition.z;

                arrowTP = TweenerManager.Instance.BeginPosition(changeSoulParent, 0.5f, from, string.Empty, 0);
                if (arrowTP != null)
                {
                    arrowTP.from = from;
                    arrowTP.to = to;
                    arrowTP.PlayForward();
                    arrowTP.callback = HideParentPanel;
                }
            }
        }
        /// <summary>
        /// Hides the three sub-panels and the arrow together. It is reached through the tween
        /// callback set in the arrow branch.
        /// </summary>
        private void HideParentPanel()
        {
            infuseSoulParent.SetActive(false);
            castParent.SetActive(false);
            parent.SetActive(false);
            ArrowBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs after a confirmed cancel. It hides the save and cancel buttons, shows the change
        /// button again and makes the arrow match isOpen. It then sets the state and redraws the
        /// properties of the current equipment with the final flag true.
        /// </summary>
        public void OnSelectSureHandler(PromptType data)
        {//确认属性置换操作，继续原来的逻辑
            btnParent.SetActive(false);
            parent.SetActive(true);
            changeBtn.gameObject.SetActive(true);

            if (isOpen)
            {
                ArrowBtn.gameObject.SetActive(true);
            }
            else
            {
                ArrowBtn.gameObject.SetActive(false);
            }
            changeSoulState = ChangeSoulState.OnClickCancel;
            OnShowChangeSoulProp(curEquipId, curQuality, equipIndex, true);
        }

        /// <summary>
        /// Identifies this executor as the cast tab to the owning panel.
        /// </summary>
        public TABNAME GetTabType
        {
            get
            {
                return TABNAME.CAST;
            }
        }

        /// <summary>
        /// Releases all references and registrations. m_prefab and the four helper infos must still
        /// be set when it is called, since it dereferences them, so it is meant to run once per
        /// executor.
        /// </summary>
        public void Dispose()
        {
            m_prefab.SetActive(false);
            m_prefab = null;
            this.originalEquipObj = null;
            this.outEquioObj = null;
            this.canCastPart = null;
            this.canNotCastPart = null;
            this.castButton = null;
            this.BgTexture = null;
            this.mat = null;
            this.canCastRedtPart = null;

            this.changeSoulBtn = null;
            this.infuseSoulParent = null;
            this.infuseSoulBtn = null;

            this.castParent = null;

            this.castOriginalAdd1 = null;
            this.castOriginalAdd2 = null;
            this.castOriginalAdd3 = null;
            this.castOriginalAdd4 = null;

            this.castNewAdd1 = null;
            this.castNewAdd2 = null;
            this.castNewAdd3 = null;
            this.castNewAdd4 = null;

            this.changeSoulParent = null;
            this.parent = null;

            this.addSoulStoneQuality = null;
            this.addSoulStoneTex = null;

            this.changeOriginalAdd1 = null;
            this.changeOriginalAdd2 = null;
            this.changeOriginalAdd3 = null;
            this.changeOriginalAdd4 = null;

            this.changeNewAdd1 = null;
            this.changeNewAdd2 = null;
            this.changeNewAdd3 = null;
            this.changeNewAdd4 = null;

            this.changeBtn = null;

            this.castCosumeItem = null;
            this.castCosumeCorpper = null;

            // OnDestroy is called on each helper before its reference is dropped, so the helpers
            // can release their own resources.
            this.originalEquipInfo.OnDestroy();
            this.originalEquipInfo = null;
            this.outEquipInfo.OnDestroy();
            this.outEquipInfo = null;
            this.cosumeItemInfo.OnDestroy();
            this.cosumeItemInfo = null;
            this.cosumeCorpperInfo.OnDestroy();
            this.cosumeCorpperInfo = null;
            this.redEquipParent = null;
            this.oldTran = null;
            this.oldTex = null;
            this.oldStackNum = null;
            this.oldStars = null;
            // The label lists are cleared rather than nulled, so the list objects themselves are
            // kept.
            this.oldStarList.Clear();
            this.oldSubScript = null;
            this.oldName = null;
            this.oldStage = null;
            this.oldBasePropList.Clear();
            this.oldBase1 = null;
            this.oldBase2 = null;
            this.oldBase3 = null;
            this.oldBase4 = null;
            this.oldAddPropList.Clear();
            this.oldAdd1 = null;
            this.oldAdd2 = null;
            this.oldAdd3 = null;
            this.oldAdd4 = null;
            this.oldAddDics = null;

            this.newTran = null;
            this.newTex = null;
            this.newStars = null;
            this.newStarList.Clear();
            this.newSubScript = null;
            this.newName = null;
            this.newStage = null;
            this.newBasePropList.Clear();
            this.newBase1 = null;
            this.newBase2 = null;
            this.newBase3 = null;
            this.newBase4 = null;
            this.newAddPropList.Clear();
            this.newAdd1 = null;
            this.newAdd2 = null;
            this.newAdd3 = null;
            this.newAdd4 = null;
            this.newAddDics = null;

            this.itemConsumeIcon = null;
            this.itemConsumeLabel = null;
            this.corpperIcon = null;
            this.corpperLabel = null;
            this.luckyLbl = null;
            this.xuehunTex = null;
            this.xuehunLbl = null;
            this.changeSoulBtn = null;
            this.raiseStarBtn = null;
            this.bloodCastBtn = null;
            this.redCastBtn = null;
            this.ArrowBtn = null;
            this.arrowTP = null;

            // Each removal must name the same handler method used at registration, or the callback
            // stays attached to the shared data source.
            Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
            Instance.Get<MoneyData>().UnRegistCallback(OnBloodSoulDataChanged);
            Instance.Get<MoneyData>().UnRegistCallback(OnSmeltValueChanged);
            // Both forging handlers are registered under the same header, so each must be removed
            // separately.
            CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, OnCastMessageCallback);
            CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_EQUIP_FORGING, ChangeSoulSuccessCallBack);
            PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
            PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnRefreshBloodCastStoneConsume);
            Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment -= this.RefreshEquipData;
            Instance.Get<RoleEquipmentInfo>().m_OnViewChange -= OnUpdateRedEquipData;

            // Removes any pending delayed UpdateEquipData queued by RefreshEquipData, so it cannot
            // run against the released fields.
            TimerManager.DestroyTimer("CastDelay");
        }
        //货币发生变化回调
        private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
        {
            if (this == null)
            {
                return;
            }

            if (mode == RecordMode.CLEAR)
            {
                return;
            }

            if (unit == null)
            {
                return;
            }

            if (unit.m_flag == (int)MoneyType.Smelt)
            {
                mSmelt = unit.DataValue;

                if (this.cosumeCorpperInfo != null)
                {
                    this.cosumeCorpperInfo.OnRefresh(this.mSmelt);
                }
            }
        }

        /// <summary>
        /// Caches the blood soul amount that the star-raise check compares against, then refreshes
        /// its display. Other money types are ignored.
        /// </summary>
        private void OnBloodSoulDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
        {
            if (this == null)
            {
                return;
            }

            if (mode == RecordMode.CLEAR)
            {
                return;
            }

            if (unit == null)
            {
                return;
            }

            if (unit.m_flag == (int)MoneyType.BLOODSOUL)
            {
                mBloodSoul = unit.DataValue;
                OnUpdateBloodSoulValue(mBloodSoul);
            }
        }

        /// <summary>
        /// Also reacts to the Smelt type but stores it in mSmeltValue, which the blood and red cast
        /// checks read. One Smelt change updates both caches when both callbacks are registered.
        /// </summary>
        private void OnSmeltValueChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
        {
            if (this == null)
            {
                return;
            }

            if (mode == RecordMode.CLEAR)
            {
                return;
            }

            if (unit == null)
            {
                return;
            }

            if (unit.m_flag == (int)MoneyType.Smelt)
            {
                mSmeltValue = unit.DataValue;
                OnUpdateSmeltValue(mSmeltValue);
            }
        }

        /// <summary>
        /// Counts the configured accessory in the bag and passes the required count and the held
        /// count to the consume display.
        /// </summary>
        private void RefreshItemConsume()
        {
            int currentHas = PackageDataManager.Instance.GetItemCountByItemId(castData.Accessory);
            cosumeItemInfo.OnRefresh(castData.Accessory, castData.AccessoryCount, currentHas);
        }

        /// <summary>
        /// Reacts to an equipment change at an index. Missing entries and quality 6 items are
        /// skipped. Other items queue a zero-delay timer named CastDelay and play the success
        /// effect on the output card at once.
        /// </summary>
        private void RefreshEquipData(int obj_index)
        {
            int index = obj_index;
            PackItemInfo packInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
            if (packInfo == null)
            {
                return;
            }
            if (packInfo.quality == 6)
            {
                return;
            }
            // Reusing the name CastDelay lets Dispose remove the pending call. The packInfo passed
            // here is not what UpdateEquipData uses.
            TimerManager.AddDelayTimer("CastDelay", 0, UpdateEquipData, new object[] { index, packInfo });

            this.outEquipInfo.OnSucceed();
        }

        private void UpdateEquipData(params object[] args)
        {
            // The index is recovered through ToString, and the equipment is fetched again, so the
            // selection uses the data current when the timer fires.
            int index = int.Parse(args[0].ToString());
            PackItemInfo packInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
            if (packInfo != null)
            {
                OnSelectItem(index, packInfo);
            }
        }

        /// <summary>
        /// Reads positional values from the forging reply: index 2 is the result code, 3 the
        /// success flag and 6 the cost coefficient. Nothing happens unless the result code is 1.
        /// </summary>
        private void OnCastMessageCallback(SysUtils.VarList args)
        {
            int ret = args.GetInt(2);
            if (ret == 1)
            {
                int isSucceed = args.GetInt(3);
                if (isSucceed == 1)
                {
                    SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_40);
                }
                float castCoefficient = args.GetFloat(6);
                // A coefficient below 1, for example 0.5, triggers the reduced-cost sprite. A
                // coefficient of 1 or more shows nothing.
                if (castCoefficient < 1)
                {
                    ShowHalfSprite();
                }
            }
        }

        /// <summary>
        /// Makes the sprite fully opaque and visible, then restarts its scale tween and chains the
        /// alpha tween to its end. Without a TweenScale component the sprite simply stays shown.
        /// </summary>
        private void ShowHalfSprite()
        {
            halfConsumeSprite.alpha = 1;
            halfConsumeSprite.gameObject.SetActive(true);
            TweenScale tween = halfConsumeSprite.GetComponent<TweenScale>();
            if (tween)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
                tween.SetOnFinished(ShowHalfSpriteEnd);
            }
        }
        /// <summary>
        /// Restarts the alpha tween from its beginning so each run of the chain starts from the
        /// same state.
        /// </summary>
        private void ShowHalfSpriteEnd()
        {
            TweenAlpha tween = halfConsumeSprite.GetComponent<TweenAlpha>();
            if (tween)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        /// <summary>
        /// Expects exactly one argument, the message text; any other count returns before a
        /// PromptType is taken from the pool.
        /// </summary>
        private void OnCallSystemText(IView view, params object[] args)
        {
            if (args == null || args.Length != 1)
            {
                return;
            }

            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = false;
            data.title = TextManager.GetUIString("UI50022");
            data.content = (string)args[0];
            data.style = PromptType.Style.OK;

            SystemText sys_text = view as SystemText;
            if (sys_text != null)
            {
                sys_text.AddText(data);
            }
        }

        /// <summary>
        /// Opens the system text view if needed, then queues a message. This variant is used for
        /// item shortfalls on forge, star raise and the blood or red cast.
        /// </summary>
        private void Promote()
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetSysString("sys_info_forging_103"));
        }

        /// <summary>
        /// Same flow, used for smelt currency shortfalls.
        /// </summary>
        private void Promote1()
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetSysString("sys_info_forging_102"));
        }

        /// <summary>
        /// Same flow, used when the blood soul amount is below the star-raise capital cost.
        /// </summary>
        private void Promote2()
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetSysString("sys_info_forging_110"));
        }
        /// <summary>
        /// Same flow, used when the soul-change stone count is too low.
        /// </summary>
        private void Promote3()
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetSysString("sys_info_forging_112"));
        }

        /// <summary>
        /// Looks up a type 1 link for the id and shows it at the click position, tagged with
        /// StrengthenPanel. A missing link shows an alert instead.
        /// </summary>
        private void PopLinkPanel(string itemID, Vector3 clickPos)
        {
            LinkVo linkObj = LinkDataManager.GetLinkByTypeAndConfigID(1, itemID);
            if (linkObj == null)
            {
                PetTool.Alert(TextManager.GetUIString("UI210110"));
                return;
            }
            LinkTipPanel.Show(linkObj, clickPos, "StrengthenPanel", true);
        }

        /// <summary>
        /// Same lookup and display, but a missing link returns silently with no alert.
        /// </summary>
        private void InfuseSoulPopLinkPanel(string itemID, Vector3 clickPos)
        {
            LinkVo linkObj = LinkDataManager.GetLinkByTypeAndConfigID(1, itemID);
            if (linkObj == null)
            {
                return;
            }
            LinkTipPanel.Show(linkObj, clickPos, "StrengthenPanel", true);
        }
    }
}
