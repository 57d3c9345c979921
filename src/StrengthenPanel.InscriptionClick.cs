/*
 * Handles the inscription tab's bag grid, slot clicks, filter and suit buttons, and stat totals
 * for InscriptionExecutor. Two filters are shared: _curSelectedEquipType (slot) and
 * mSelectSuitType (suit), each -1 when off. Buttons set them, PickUIGridData or
 * PiackSameEquipPartData refills bagUIGrid from the bag list, and OnUpdateBagUIGridItem draws each
 * cell. Selecting a cell or slot opens InscriptionTipPanel, plus InscriptionTipLittlePanel for an
 * equipped item of the same slot, and suit unlocks go through a prompt and ConfirmOpenSuit.
 * GetAllPropData merges what GetAllMainPropData and GetAllAddPropData last left in their
 * dictionaries, so those two run first for current totals.
 */
using System;
using System.Collections.Generic;
using ZenvaLor;
using ZenvaLor.Interface;
using UnityEngine;

public partial class StrengthenPanel : IView
	{
		public partial class InscriptionExecutor : IStrengthenPanelTab
		{
		    /// <summary>
		    /// Draws one bag grid cell from its InscriptionBagInfo. Cells missing scripts or data
		    /// are left untouched.
		    /// </summary>
		    private void OnUpdateBagUIGridItem(UIGridItem item)
		    {
		        if (item == null || item.mScripts == null || item.oData == null)
		            return;

		        // Child widgets are looked up by name on each draw, and a missing sprite or label
		        // is skipped below.
		        UISprite icon = GetChild<UISprite>("icon", item.gameObject);
		        UILabel lv = GetChild<UILabel>("lv", item.gameObject);
		        UISprite Quality = GetChild<UISprite>("Quality", item.gameObject);
		        Transform effect = GetChild("effect", item.gameObject).transform;
		        Transform Effect = GetChild("Effect", item.gameObject).transform;
		        UISprite leixingbiaoshi = GetChild<UISprite>("script", item.gameObject);
		        UISprite background = GetChild<UISprite>("quan", item.gameObject);
		        UISprite prop = GetChild<UISprite>("prop", item.gameObject);
		        
		        // Data that is not an InscriptionBagInfo gives null and leaves every widget as it
		        // was.
		        InscriptionBagInfo info = item.oData as InscriptionBagInfo;
		        if (info != null)
		        {
		            if (icon != null)
		            {
		                // The icon sprite is set but then hidden. The cell is shown through its
		                // badge, background and prop sprite instead.
		                icon.spriteName = suitNames[info.suitType];
		                icon.gameObject.SetActive(false);
		            }

		            if (lv != null)
		            {
		                // The strength level shows as "+N", so level 3 gives "+3". Level 0 or
		                // below hides the label.
		                if (info.strengthLevel > 0)
		                {
		                    lv.gameObject.SetActive(true);
		                    lv.text = "+" + info.strengthLevel;
		                }
		                else
		                {
		                    lv.gameObject.SetActive(false);
		                }
		            }

		            if (Quality != null)
		            {
		                // The quality sprite is always set to quality1 and then hidden.
		                Quality.spriteName = "quality" + 1;
		                Quality.gameObject.SetActive(false);
		            }

		            if (Effect != null)
		            {
		                // A missing pack gives mark 0, which hides the rare effect. Any marker
		                // other than 0 or 1 leaves the effect as it already was.
		                int mark = -1;
		                // The rare marker comes from the grow pack of the item's mainPropPack id.
		                Add_grow_packDataVo packDataVo = InscriptionDataManager.GetInscriptionpack(info.mainPropPack);
		                if (packDataVo != null)
		                {
		                    mark = packDataVo.RareMarker;
		                }
		                else
		                    mark = 0;

		                if (mark == 1)
		                {
		                    Effect.gameObject.SetActive(true);
		                }
		                else if (mark == 0)
		                {
		                    Effect.gameObject.SetActive(false);
		                }
		            }
		            if (effect != null)
		            {
		                // The effect prefab name comes from the inscription config for configID.
		                // An unknown config leaves the effect child unchanged.
		                InscriptionDataVo inscriptionVo = InscriptionDataManager.GetInscriptionConfigByID(info.configID);
                        if (inscriptionVo != null)
                        {              
                            // Instantiated effects carry Unity's "(Clone)" suffix. The name check
                            // recreates the effect only when the configured one has changed, so a
                            // reused grid cell does not stack copies.
                            string effectName = inscriptionVo.Effect + "(Clone)";
		                    // Only the first child is compared. A cell with no child gets the
		                    // effect created directly.
		                    int childCount = effect.childCount;
		                    if (childCount >= 1)
		                    {
		                        Transform tsferm = effect.GetChild(0);
		                        if (tsferm.name != effectName)
		                        {
		                            // The old effect is removed before the configured one is
		                            // created in its place.
		                            DelegateProxy.DestroyObjectImmediate(tsferm.gameObject);
                                    // The arguments match the no-child branch below, so both paths
                                    // build the same effect.
                                    UtilTools.InstantiateUIPanelEffect(effect, background,
                                        inscriptionVo.Effect,
                                        Vector3.one * 120,
                                        Vector3.one,
                                        null,
                                        LayerMask.NameToLayer("UI"),
                                        1,
                                        1,
                                        true);
		                        }
		                    }
		                    else
		                    {
                                UtilTools.InstantiateUIPanelEffect(effect, background,
                                        inscriptionVo.Effect,
                                        Vector3.one * 120,
                                        Vector3.one,
                                        null,
                                        LayerMask.NameToLayer("UI"),
                                        1,
                                        1,
                                        true);
		                    }
		                }
		            }
		            if (leixingbiaoshi != null)
		            {
		                leixingbiaoshi.gameObject.SetActive(true);
		                // The badge follows the state: 0 shows "xin", 1 shows "locked" and 2 hides
		                // it. Any other value stays visible with its previous sprite.
		                if (info.curInsState == 0)
		                {
		                    leixingbiaoshi.spriteName = "xin";
		                }
		                else if (info.curInsState == 1)
		                {
		                    leixingbiaoshi.spriteName = "locked";
		                }
		                else if (info.curInsState == 2)
		                {
		                    leixingbiaoshi.gameObject.SetActive(false);
		                }
	                    leixingbiaoshi.MakePixelPerfect();
		            }

                    if (background != null)
                    {
                        background.gameObject.SetActive(true);
                    }
		            if (prop != null)
		            {
		                // equipType and suitType index straight into the name tables, so
		                // out-of-range config values throw.
		                prop.spriteName = _equipNames[info.equipType];
		            }
		        }
		    }
		    /// <summary>
		    /// Handles a tap on the bag grid. Besides opening tips, it may send the new-flag
		    /// message for the tapped item.
		    /// </summary>
		    void OnSelectGridItem(int iSelectIndex, bool active, bool select)
		    {
		        // While a suit slider is open, a grid tap only closes it and does not select an
		        // item. One slider is closed per tap.
		        if (secondSuitSliderPanel.activeInHierarchy)
		        {
		            IsShowSecondSuitSliderPanel(false);
		            return;
		        }
		        else if (firstSuitSliderPanel.activeInHierarchy)
		        {
		            IsShowFirstSuitSliderPanel(false);
		            return;
		        }
		        // Only a tap that leaves the cell active and selected opens tips.
		        if (!active || !select)
		            return;

                // The grid's selected data, not the index argument, decides which item is shown.
                selectedInfo = bagUIGrid.GetSelected() as InscriptionBagInfo;
		        if (selectedInfo != null)
		        {
                    // curInsState -1 marks an entry that opens no tooltips.
                    if (selectedInfo.curInsState == -1)
                    {
                        return;
                    }
                    // State 0 is the "xin" (new) badge. Selecting such an item sends the get-flag
                    // message for it in the bag viewport.
                    if(selectedInfo != null && selectedInfo.curInsState == 0)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, (int)IINSCRIPTIONMSG.INSCRIPTION_GET_FLAG,
                            InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG, selectedInfo.uniqueID);
                    }
                    // Set once an equipped item shares the selection's slot, and it decides
                    // whether the small tip is shown.
                    bool twoTips = false;
		            InscriptionTipLittlePanel.TipArguInfo arguInfo = new InscriptionTipLittlePanel.TipArguInfo();

                    // Equipped items are fetched once and used both for the slot comparison and
                    // for the suit loop below.
                    List<InscriptionBagInfo> boxList = inscriptionDataManagerObj.GetInscriptionBoxInfos();

                    // This finds the equipped inscription in the same slot as the selection. When
                    // one exists, a second small tooltip with it is shown next to the main one.
                    if (boxList != null && boxList.Count > 0)
                    {
                        for (int i = 0; i < boxList.Count; i++)
                        {
                            InscriptionBagInfo info = boxList[i];
                            // Matching is by slot. The equipped item whose equipType equals the
                            // tapped item's fills the small tip's arguments.
                            if (info.equipType == selectedInfo.equipType)
                            {
                                arguInfo.mInfo = info;
                                arguInfo.mcontainerNum = InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX;
                                // Example: a max-level count of 1 becomes 0, and a count of 3
                                // stays 3.
                                int maxLvSuitCount = GetSameSuitTypeMaxLvNum(info.suitType);
                                // A max-level suit count below 2 is passed on as 0.
                                if (maxLvSuitCount >= 2)
                                {
                                    arguInfo.maxLvSuitNums = maxLvSuitCount;
                                }
                                else
                                {
                                    arguInfo.maxLvSuitNums = 0;
                                }
                                // Suit counts come from suitTypeDic, and a suit type missing from
                                // it counts as 0.
                                if (suitTypeDic.ContainsKey(info.suitType))
                                {
                                    arguInfo.suitNums = suitTypeDic[info.suitType];
                                }
                                else
                                {
                                    arguInfo.suitNums = 0;
                                }
                                twoTips = true;
                                // Only the first equipped item of that slot is used.
                                break;
                            }
                        }
                    }

		            // The main tip always describes the tapped bag item in the bag container.
		            InscriptionTipLittlePanel.TipArguInfo bagArguInfo = new InscriptionTipLittlePanel.TipArguInfo();
		            bagArguInfo.mInfo = selectedInfo;
		            bagArguInfo.mcontainerNum = InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG;
		            // The bag tip applies the same below-2-becomes-0 rule to the tapped item's
		            // suit.
		            int bagMaxLvSuitCount = GetSameSuitTypeMaxLvNum(selectedInfo.suitType);
		            if (bagMaxLvSuitCount >= 2)
		            {
		                bagArguInfo.maxLvSuitNums = bagMaxLvSuitCount;
		            }
		            else
		            {
		                bagArguInfo.maxLvSuitNums = 0;
		            }

		            // boxList is not null-checked here, even though the check above allows it to
		            // be null.
		            for (int i = 0; i < boxList.Count; i++)
		            {
                        InscriptionBagInfo info = boxList[i];
                        if (info.suitType == selectedInfo.suitType)
                        {
                            // When several equipped items share the suit, the last match sets
                            // maxLvNums.
                            int ccNum = GetSameTypeMaxLvNum(info.suitType);
                            bagArguInfo.maxLvNums = ccNum;
                        }
		            }
		            if (suitTypeDic.ContainsKey(selectedInfo.suitType))
		            {
		                bagArguInfo.suitNums = suitTypeDic[selectedInfo.suitType];
		            }
		            else
		            {
		                bagArguInfo.suitNums = 0;
		            }
		            int curSameSuitNum = GetSameSuitTotalNum(selectedInfo.suitType);
		            bagArguInfo.curSameSuitNum = curSameSuitNum;
		            bagArguInfo.isTwoTips = twoTips ? true : false;
		            // An already open tip panel is not replaced, so a tap while it is open shows
		            // nothing new.
		            if (!GUIManager.HasView<InscriptionTipPanel>())
		            {
		                GUIManager.ShowView<InscriptionTipPanel>(bagArguInfo);
		            }

		            if (twoTips)
		            {
                        // Both arguments carry isTwoTips true in this case. Otherwise the bag
                        // tip's flag stays false.
                        arguInfo.isTwoTips = true;
		                if (!GUIManager.HasView<InscriptionTipLittlePanel>())
		                {
                            // Like the main tip, the small tip opens only when it is not already
                            // open.
                            GUIManager.ShowView<InscriptionTipLittlePanel>(arguInfo);
		                }
		            }
		        }

		    }

		    public void OnSelectItem(int index, PackItemInfo packinfo)
		    {
		    }

		    /// <summary>
		    /// Returns the first equipped entry whose equipType equals index. It returns null when
		    /// there is none or the list is empty or null.
		    /// </summary>
		    private InscriptionBagInfo GetInscriptionBoxDataByIndex(int index)
		    {
		        List<InscriptionBagInfo> boxList = inscriptionDataManagerObj.GetInscriptionBoxInfos();
		        if (boxList != null && boxList.Count > 0)
		        {
		            for (int i = 0; i < boxList.Count; i++)
		            {
		                if (boxList[i].equipType == index)
		                {
		                    return boxList[i];
		                }
		            }
		        }
		        return null;
		    }

		    private int GetItemSlotIndex(Transform value)
		    {
		        int index = 0;
		        // Returns the key of the slot dictionary entry whose transform is this one. When
		        // nothing matches it returns 0, which is the same as the first key.
		        foreach (KeyValuePair<int, Transform> slotEntry in itemSlotsDic)
		        {
		            if (slotEntry.Value == value)
		            {
		                return slotEntry.Key;
		            }
		        }
		        return index;
		    }

		    private void OnSlotItemClick(GameObject go)
		    {
		        Transform slot = go.transform;
		        if (slot != null)
		        {
		            // A slot click leaves the soul crystal view and puts the selection frame on
		            // the clicked slot.
		            SetSoulCrystalParentState(false);
		            SetSelectShow(true);
		            SetSelectFramePos(slot);
		            int slotIndex = GetItemSlotIndex(slot);
		            // The clicked slot becomes the equip-type filter. PiackSameEquipPartData then
		            // reduces the grid to bag items of that slot.
		            _curSelectedEquipType = slotIndex;
		            InscriptionBagInfo info = GetInscriptionBoxDataByIndex(slotIndex);
		            if (info != null)
		            {
		                // The equipped item's tip stands alone, with isTwoTips false and no bag
		                // item beside it.
		                InscriptionTipLittlePanel.TipArguInfo arguInfo = new InscriptionTipLittlePanel.TipArguInfo();
		                arguInfo.mInfo = info;
		                arguInfo.mcontainerNum = InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX;
		                int maxLvSuitCount = GetSameSuitTypeMaxLvNum(info.suitType);
		                if (maxLvSuitCount >= 2)
		                {
		                    arguInfo.maxLvSuitNums = maxLvSuitCount;
		                }
		                else
		                {
		                    arguInfo.maxLvSuitNums = 0;
		                }
		                if (suitTypeDic.ContainsKey(info.suitType))
		                {
		                    arguInfo.suitNums = suitTypeDic[info.suitType];
		                }
		                else
		                {
		                    arguInfo.suitNums = 0;
		                }
		                arguInfo.isTwoTips = false;
		                if (desc != null)
		                {
		                    // With an equipped item, the description is keyed by its equipType. An
		                    // empty slot uses the slot index.
		                    string descText = UILabel.ForceBR(TextManager.GetUIString(descNames[info.equipType]));
		                    if (!string.IsNullOrEmpty(descText))
		                    {
		                        desc.text = descText;
		                    }
		                }
		                // The grid is filtered to this slot before the tip opens.
		                PiackSameEquipPartData();
		                // As in OnSelectGridItem, an open tip panel is left as it is.
		                if (!GUIManager.HasView<InscriptionTipPanel>())
		                {
		                    GUIManager.ShowView<InscriptionTipPanel>(arguInfo);
		                }
		            }
		            else
		            {
		                // An empty slot still filters the grid but opens no tip.
		                PiackSameEquipPartData();
		                if (desc != null)
		                {
		                    string descText = UILabel.ForceBR(TextManager.GetUIString(descNames[slotIndex]));
		                    if (!string.IsNullOrEmpty(descText))
		                    {
		                        // descText has already been resolved from the UI string table, and
		                        // here it is looked up a second time.
		                        desc.text = TextManager.GetUIString(descText);
		                    }
		                }
		            }
		        }
		    }

		    /// <summary>
		    /// Unlike the all button, this does not refill the grid, so the grid keeps its last
		    /// filtered items.
		    /// </summary>
		    private void HandleGetNewStrengthLv()
		    {
		        // This resets both filters and the selection and returns to the soul crystal view.
		        _curSelectedEquipType = -1;
		        mSelectSuitType = -1;
		        SetFreshBtnLabel();
		        isClickRefreshBtn = false;
		        SetSelectShow(false);
		        SetSoulCrystalParentState(true);
		        if (desc != null)
		        {
		            desc.text = string.Empty;
		        }
		    }

			public void OnClick(GameObject sender, object param)
			{                
				// Buttons are tested in order and only the first match runs. A sender matching
				// none does nothing.
				if (sender.Equals(allPropBtn.gameObject))
				{
				    OnClickBtnShowPropLabels();
				}
				else if (sender.Equals(suitBtn.gameObject))
				{
				    // As with grid taps, an open suit slider is closed first, and the suit panel
				    // is not opened in that tap.
				    if (secondSuitSliderPanel.activeInHierarchy)
				    {
				        IsShowSecondSuitSliderPanel(false);
				        return;
				    }
				    else if (firstSuitSliderPanel.activeInHierarchy)
				    {
				        IsShowFirstSuitSliderPanel(false);
				        return;
				    }
					if (!GUIManager.HasView<InscriptionSuitPanel>())
					{
						// The suit panel receives the box count, suitDataDic and the max-level
						// flag, in that order, as one object array.
						GUIManager.ShowView<InscriptionSuitPanel>(new object[]
						{
							GetCurInscriptionBoxNum(),
							suitDataDic,
							IsMaxLvTotalBox()
						});
					}
				}
				else if (sender.Equals(freshBtn.gameObject))
				{
				    // This toggles the filter popup. When closing, the shrink tween starts and the
				    // root is deactivated right away.
				    isClickRefreshBtn =!isClickRefreshBtn;
				    if (tsRoot != null)
				    {
				        if (isClickRefreshBtn)
				        {
				            tsRoot.SetActive(true);
				            // Opening shows the root first, then scales it up to full size over
				            // 0.2 seconds.
				            TweenerManager.Instance.BeginScale(tsRoot, 0.2f, Vector3.one);
				        }
				        else
				        {
				            TweenerManager.Instance.BeginScale(tsRoot, 0.2f, Vector3.zero);
				            tsRoot.SetActive(false);
				            isClickRefreshBtn = false;
				        }
				    }
				}
				else if (sender.Equals(allBtn.gameObject))
				{
                    // Clears both the suit filter and the slot filter, then refills the grid with
                    // every bag item.
                    _curSelectedEquipType = -1;
				    mSelectSuitType = -1;
				    SetFreshBtnLabel();
				    isClickRefreshBtn = false;
				    SetSelectShow(false);
                    SetSoulCrystalParentState(true);
				    if (desc != null)
				    {
				        desc.text = string.Empty;
				    }
				    // The all button lists the whole bag in its stored order.
				    List<InscriptionBagInfo> bagList = inscriptionDataManagerObj.GetInscriptionBagInfos();
                    if (bagList != null && bagList.Count > 0)
				    {
				        // The grid is cleared before adding, and UpdateCustomView runs once after
				        // every item is added.
				        bagUIGrid.ClearCustomGrid();
				        for (int i = 0, count1 = bagList.Count; i < count1; i++)
				        {
				            bagUIGrid.AddCustomData(bagList[i]);
				        }
				        bagUIGrid.UpdateCustomView();
				        // The count label shows the whole bag size.
				        SetLabelNum(bagList.Count);
                    }
                    else
				    {
                        // SetLabelNum is not called when the bag is empty, so the count label
                        // keeps its previous value.
                        bagUIGrid.ClearCustomGrid();
				    }
				    if (tsRoot != null)
				    {
				        // The filter popup is closed after the grid is refilled.
				        TweenerManager.Instance.BeginScale(tsRoot, 0.2f, Vector3.zero);
				        tsRoot.SetActive(false);
				    }
				}
				else if (sender.Equals(hundunBtn.gameObject))
				{
				    // Suit buttons map to suit types 1 to 4. Each clears the slot filter before
				    // refiltering.
				    mSelectSuitType = 1;
                    _curSelectedEquipType = -1;
                    // The grid is refiltered right after the filter changes, so it shows only this
                    // suit at once.
                    PickUIGridData();
					SetFreshBtnLabel();
					isClickRefreshBtn = false;
					SetSelectShow(false);
                    // Suit buttons hide both the soul crystal view and the selection frame, while
                    // the all button brings the soul crystal view back.
                    SetSoulCrystalParentState(false);
				}
				else if (sender.Equals(qiongqiBtn.gameObject))
				{
				    mSelectSuitType = 2;
                    _curSelectedEquipType = -1;
                    PickUIGridData();
					SetFreshBtnLabel();
					isClickRefreshBtn = false;
					SetSelectShow(false);
                    SetSoulCrystalParentState(false);
				}
				else if (sender.Equals(taotieBtn.gameObject))
				{
				    mSelectSuitType = 3;
                    _curSelectedEquipType = -1;
                    PickUIGridData();
					SetFreshBtnLabel();
					isClickRefreshBtn = false;
					SetSelectShow(false);
                    SetSoulCrystalParentState(false);
				}
				else if (sender.Equals(taowuBtn.gameObject))
				{
				    mSelectSuitType = 4;
                    _curSelectedEquipType = -1;
                    PickUIGridData();
					SetFreshBtnLabel();
					isClickRefreshBtn = false;
					SetSelectShow(false);
                    SetSoulCrystalParentState(false);
				}
				else if (sender.Equals(boxCollider.gameObject))
				{
				    // Closes the filter popup the same way the fresh button's closing branch does.
				    isClickRefreshBtn = false;
                    TweenerManager.Instance.BeginScale(tsRoot, 0.2f, Vector3.zero);
                    tsRoot.SetActive(false);
				}
				else if (sender.Equals(boxcolider1.gameObject))
				{
                    // This collider only hides allPropPanel, without a tween.
                    allPropPanel.gameObject.SetActive(false);
				}
                else if (sender == mHelpBtn)
                {
                    GUIManager.ShowView<HelpPanel>("MingWenHelp");
                }
				else if (sender.Equals(decomposeBtn.gameObject))
				{                    
					if (!GUIManager.HasView<InscriptionSoulCrystalPanel>())
					{
						// The decompose panel works on the bag container and gets the current
						// suitNums and autoDecompose values.
						GUIManager.ShowView<InscriptionSoulCrystalPanel>(new InscriptionSoulCrystalPanel.InscriptionParameter() 
						{ 
							containerNum = InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG,
							suitNums = suitNums,
							autoDecompose = autoDecompose
						});
					}
				}
                else if (sender.Equals(sealSoulSuitBtn.gameObject))
                {
                    // Clicks are throttled by btnClickInterval. A click that comes too soon does
                    // nothing.
                    if (!Instance.Get<ButtonCoolTimerManager>().Click(sealSoulSuitBtn.gameObject, btnClickInterval)) { return; }

                    // At stage 1 the first slider is toggled, and at stage 2 or above the second
                    // one. Stage 0 does nothing.
                    if (curSuitStage.Equals(1))
		            {
		                if (firstSuitSliderPanel.activeInHierarchy)
		                {
		                    IsShowFirstSuitSliderPanel(false);
		                }
                        else
		                {
                           IsShowFirstSuitSliderPanel(true);
		                }
		            }
                    else if (curSuitStage >= 2)
		            {
                       if (secondSuitSliderPanel.activeInHierarchy)
		                {
		                    IsShowSecondSuitSliderPanel(false);
		                }
                        else
		                {
                           IsShowSecondSuitSliderPanel(true);
		                }
		            }
                }
                else if (sender.Equals(boxcolider4.gameObject))
                {
                    if (firstSuitSliderPanel.activeInHierarchy)
                    {
                        IsShowFirstSuitSliderPanel(false);
                    }
                }
                else if (sender.Equals(boxcolider2.gameObject))
                {
                    if (secondSuitSliderPanel.activeInHierarchy)
                    {
                        IsShowSecondSuitSliderPanel(false);
                    }
                }
                else if (sender.Equals(firstSuitSliderPanelPlusSp.gameObject))
                {
                    // Before the unlock prompt, the slot and suit filters, popup flag and
                    // selection frame are reset and the soul crystal view returns, as with the all
                    // button but without refilling the grid.
                    _curSelectedEquipType = -1;
                    mSelectSuitType = -1;
                    SetFreshBtnLabel();
                    isClickRefreshBtn = false;
                    SetSelectShow(false);
                    SetSoulCrystalParentState(true);
                    if (desc != null)
                    {
                        desc.text = string.Empty;
                    }
                    if (firstSuitSliderPanel.activeInHierarchy)
                    {
                        IsShowFirstSuitSliderPanel(false);
                    }

                    // A missing consume entry "1" ends the click after the reset, with no prompt.
                    Open_suit_consumeDataVo openSuitCousumeVo = InscriptionDataManager.GetOpenSuitConsumeDataVoByID("1");
                    if (openSuitCousumeVo == null)
                    {
                        return;
                    }
                    // The prompt text is ui_Inscription_046 with the entry's Consume value
                    // formatted in.
                    string prompt = string.Format(TextManager.GetUIString("ui_Inscription_046"), openSuitCousumeVo.Consume);
                    // The OK parameter 2 tells ConfirmOpenSuit to price the unlock with consume
                    // entry "1". The second slider's plus button uses parameter 3 with entry "2".
                    SystemPrompt.ShowMsgBox(string.Empty, prompt, PromptType.Style.CANCEL, new PromptType.CallFunction(ConfirmOpenSuit), 2);
                }
                else if (sender.Equals(secondSuitSliderPanelNodeSpOne.gameObject))
                {
                    _curSelectedEquipType = -1;
                    mSelectSuitType = -1;
                    SetFreshBtnLabel();
                    isClickRefreshBtn = false;
                    SetSelectShow(false);
                    SetSoulCrystalParentState(true);
                    if (desc != null)
                    {
                        desc.text = string.Empty;
                    }
                    if (secondSuitSliderPanel.activeInHierarchy)
                    {
                        IsShowSecondSuitSliderPanel(false);
                    }
                    // The tip argument sent depends on which suit is current and which node was
                    // tapped.
                    if (suitName.Equals("fenghuntaoyi"))
                    {
                        // Node one sends 2 for fenghuntaoyi and 1 for fenghuntaoer or
                        // fenghuntaosan. Any other suit name sends nothing.
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, (int)IINSCRIPTIONMSG.INSCRIPTION_TIP, 2);
                    }
                    else if (suitName.Equals("fenghuntaoer") || suitName.Equals("fenghuntaosan"))
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, (int)IINSCRIPTIONMSG.INSCRIPTION_TIP, 1);
                    }
                }
                else if (sender.Equals(secondSuitSliderPanelNodeSpTwo.gameObject))
                {
                    // Both nodes reset the filters, view and slider the same way the plus buttons
                    // do before sending their tip request.
                    _curSelectedEquipType = -1;
                    mSelectSuitType = -1;
                    SetFreshBtnLabel();
                    isClickRefreshBtn = false;
                    SetSelectShow(false);
                    SetSoulCrystalParentState(true);
                    if (desc != null)
                    {
                        desc.text = string.Empty;
                    }
                    if (secondSuitSliderPanel.activeInHierarchy)
                    {
                        IsShowSecondSuitSliderPanel(false);
                    }
                    // Node two sends 3 for fenghuntaoyi or fenghuntaoer and 2 for fenghuntaosan.
                    // Other names send nothing.
                    if (suitName.Equals("fenghuntaoyi") || suitName.Equals("fenghuntaoer"))
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, (int)IINSCRIPTIONMSG.INSCRIPTION_TIP, 3);
                    }
                    else if (suitName.Equals("fenghuntaosan"))
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, (int)IINSCRIPTIONMSG.INSCRIPTION_TIP, 2);
                    }                   
                }
                else if (sender.Equals(secondSuitSliderPanelPlusSp.gameObject))
                {
                    _curSelectedEquipType = -1;
                    mSelectSuitType = -1;
                    SetFreshBtnLabel();
                    isClickRefreshBtn = false;
                    SetSelectShow(false);
                    SetSoulCrystalParentState(true);
                    if (desc != null)
                    {
                        desc.text = string.Empty;
                    }
                    if (secondSuitSliderPanel.activeInHierarchy)
                    {
                        IsShowSecondSuitSliderPanel(false);
                    }

                    // The second plus button prices its unlock with consume entry "2", and if that
                    // entry is missing it shows no prompt.
                    Open_suit_consumeDataVo openSuitCousumeVo = InscriptionDataManager.GetOpenSuitConsumeDataVoByID("2");
                    if (openSuitCousumeVo == null)
                    {
                        return;
                    }
                    string prompt = string.Format(TextManager.GetUIString("ui_Inscription_046"), openSuitCousumeVo.Consume);
                    SystemPrompt.ShowMsgBox(string.Empty, prompt, PromptType.Style.CANCEL, new PromptType.CallFunction(ConfirmOpenSuit), 3);
                }
			}

            /// <summary>
            /// Runs when the unlock prompt's OK is pressed, with okParam set by the plus button
            /// that opened the prompt.
            /// </summary>
            void ConfirmOpenSuit(PromptType data)
		    {
		        // The ingot balance is checked on the client before the request is sent. Any other
		        // okParam is sent without a cost check.
		        int okParam = (int)data.okParam;
		        // Parameter 2 reads consume entry "1" and parameter 3 reads entry "2". A missing
		        // entry ends the call without sending.
		        if (okParam.Equals(2))
		        {
		            Open_suit_consumeDataVo openSuitCousumeVo = InscriptionDataManager.GetOpenSuitConsumeDataVoByID("1");
		            if (openSuitCousumeVo == null)
		            {
		                return;
		            }
		            if (curIngotNum < openSuitCousumeVo.Consume)
		            {
		                SystemText.ShowMsgTips(TextManager.GetUIString("UI110021"), PromptType.Style.OK);
		                return;
		            }
		        }
		        else if (okParam.Equals(3))
		        {
		            Open_suit_consumeDataVo openSuitCousumeVo = InscriptionDataManager.GetOpenSuitConsumeDataVoByID("2");
		            if (openSuitCousumeVo == null)
		            {
		                return;
		            }
		            if (curIngotNum < openSuitCousumeVo.Consume)
		            {
		                SystemText.ShowMsgTips(TextManager.GetUIString("UI110021"), PromptType.Style.OK);
		                return;
		            }
		        }
		        // The message carries okParam unchanged, so the two unlock buttons send 2 and 3.
		        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, (int)IINSCRIPTIONMSG.INSCRIPTION_OPENSUIT, okParam);
		    }


		    /// <summary>
		    /// Refills the grid with bag items of the selected slot, narrowed by the suit filter
		    /// when one is set. Any empty result, an empty bag included, clears the grid and sets
		    /// the count to 0.
		    /// </summary>
		    void PiackSameEquipPartData()
		    {
                // Without the data manager, the grid is left unchanged.
                if (inscriptionDataManagerObj == null)
                {
		            return;
                }
		        List<InscriptionBagInfo> bagList = inscriptionDataManagerObj.GetInscriptionBagInfos();
                if (bagList != null && bagList.Count > 0)
		        {
		            List<InscriptionBagInfo> boxList = new List<InscriptionBagInfo>();

		            for (int i = 0; i < bagList.Count; i++)
		            {
		                InscriptionBagInfo info = bagList[i];
		                if (info != null)
		                {
		                    // With a suit filter set, both suit and slot must match. Otherwise
		                    // only the slot is matched.
		                    if (mSelectSuitType != -1)
		                    {
                                // Example: slot 2 with suit 3 keeps only slot-2 items of suit 3,
                                // and with suit -1 every slot-2 item stays.
                                if (_curSelectedEquipType == info.equipType && info.suitType == mSelectSuitType)
                                {
                                    boxList.Add(bagList[i]);
                                }
		                    }
		                    else
		                    {
		                        if (_curSelectedEquipType == info.equipType)
		                        {
                                    boxList.Add(bagList[i]);
		                        }
		                    }
		                }
		            }
		            if (boxList.Count > 0)
                   
		            {
		                // With matches, the grid is cleared, filled in bag order and redrawn once,
		                // and the label shows how many matched.
		                bagUIGrid.ClearCustomGrid();
		                for (int i = 0, count1 = boxList.Count; i < count1; i++)
		                {
		                    bagUIGrid.AddCustomData(boxList[i]);
		                }
		                bagUIGrid.UpdateCustomView();
                        SetLabelNum(boxList.Count);
                    }
                    else
		            {
                        bagUIGrid.ClearCustomGrid();
                        SetLabelNum(0);
                    }
		        }
		        else
		        {
                    bagUIGrid.ClearCustomGrid();
                    SetLabelNum(0);
		        }
		    }

			/// <summary>
			/// Refills the grid with bag items of mSelectSuitType, narrowed by the slot filter when
			/// one is set, and sets the count label to the number kept.
			/// </summary>
			private void PickUIGridData()
			{
                if (inscriptionDataManagerObj == null)
                {
					return;
                }
				List<InscriptionBagInfo> bagList = inscriptionDataManagerObj.GetInscriptionBagInfos();
                if (bagList != null && bagList.Count > 0)
				{
					List<InscriptionBagInfo> twList = new List<InscriptionBagInfo>();

					for (int i = 0; i < bagList.Count; i++)
					{
					    InscriptionBagInfo info = bagList[i];
					    if (info != null)
					    {
                            // With no slot selected (-1), the suit alone filters the grid.
                            if (_curSelectedEquipType != -1)
                            {
                                if (info.suitType == mSelectSuitType && _curSelectedEquipType == info.equipType)
                                {
                                    twList.Add(bagList[i]);
                                }
					        }
					        else
					        {
                                if (info.suitType == mSelectSuitType)
                                {
                                    twList.Add(bagList[i]);
                                }
					        }
					    }
					}
					if (twList.Count > 0)
					{
					    bagUIGrid.ClearCustomGrid();
					    for (int i = 0, count1 = twList.Count; i < count1; i++)
					    {
					        bagUIGrid.AddCustomData(twList[i]);
					    }
					    bagUIGrid.UpdateCustomView();
						SetLabelNum(twList.Count);
                    }
                    else
					{
					    // No match clears the grid and shows 0, the same as an empty bag.
					    SetLabelNum(0);
                        bagUIGrid.ClearCustomGrid();
					}
				}
				else
				{
					SetLabelNum(0);
                    bagUIGrid.ClearCustomGrid();
				}

				// The filter popup closes after any suit change.
				if (tsRoot != null && tsRoot.gameObject.activeInHierarchy)
				{
				    TweenerManager.Instance.BeginScale(tsRoot, 0.2f, Vector3.zero);
                    tsRoot.SetActive(false);
				}
			}

			/// <summary>
			/// The all-props panel is hidden when the move-in tween ends and shown when the
			/// move-out tween ends.
			/// </summary>
			private void OnMoveInEnd()
			{
                allPropPanel.SetActive(false);
			}

			private void OnMoveOutEnd()
			{
                allPropPanel.SetActive(true);
			}

			private void GetAllMainPropData()
			{
				// Cleared on every call, so the totals cover only the inscriptions equipped right
				// now and never pile up across repeated opens.
				tmpAllPropDic.Clear();
				float mainValue = 0;
                // Only equipped items are summed, and bag items are not counted.
                List<InscriptionBagInfo> boxList = inscriptionDataManagerObj.GetInscriptionBoxInfos();
                if (boxList != null && boxList.Count > 0)
				{
                    for (int i = 0; i < boxList.Count; i++)
					{
                        // Each item's main stats come from the prop pack named by its mainPropPack
                        // id. A missing pack skips that item, bonus included.
                        PropPack prop = PropManager.GetInscriptionPropPack(boxList[i].mainPropPack.ToString());
					    if (prop != null)
					    {
					        foreach (string propKey in prop.Keys)
					        {
					            string fName = propKey;
					            if (string.IsNullOrEmpty(fName))
					                continue;

					            float fVal = prop.GetPropValue(propKey);
					            if (!tmpAllPropDic.ContainsKey(fName))
					            {
					                tmpAllPropDic.Add(fName, fVal);
					            }
					            else
					            {
					                // Same-named stats from different items add up, so two items
					                // with attack 20 and 15 give 35.
					                tmpAllPropDic[fName] = tmpAllPropDic[fName] + fVal;
					            }
					        }
                            //额外属性
                            PropPack addpack = PropManager.GetInscriptionPropPack(InscriptionDataManager.GetInscriptionpack(boxList[i].mainPropPack).AddPack.ToString());
					        if (addpack != null)
					        {
					            foreach (string addKey in addpack.Keys)
					            {
					                string name = addKey;
					                if (string.IsNullOrEmpty(name))
					                    continue;
					                // mainValue is overwritten for each bonus key and is not a
					                // running total.
					                mainValue = addpack.GetPropValue(addKey);
					                if (tmpAllPropDic.ContainsKey(name))
					                {
					                    // Only stat names already added from the main packs get
					                    // the growth bonus, so a bonus stat absent from every main
					                    // pack is dropped. Example: an attack value of 5 at
					                    // strength level 3 adds 15.
					                    tmpAllPropDic[name] = tmpAllPropDic[name] + mainValue*boxList[i].strengthLevel;
                                    }
					            }	                        
					        }
					    }
					}
                }
			}

		    /// <summary>
		    /// Sums the sub-prop packs recorded on each equipped inscription, plus their
		    /// level-scaled bonuses, into tmpAllAddPropDic, which is cleared first.
		    /// </summary>
		    private void GetAllAddPropData()
		    {
                tmpAllAddPropDic.Clear();

                List<InscriptionBagInfo> boxList = inscriptionDataManagerObj.GetInscriptionBoxInfos();
                if (boxList != null && boxList.Count > 0)
                {
                    for (int i = 0; i < boxList.Count; i++)
                    {
                        // Each equipped inscription's sub-props are read from its view object,
                        // looked up by the box entry's index in view 24. Entries with no view
                        // object contribute nothing.
                        IGameViewObj gameViewObj = Instance.Get<Game>().mGameClient.GetViewObj(24, boxList[i].index);
                        if (gameViewObj != null)
                        {
                           // The rows are copied into a fresh list for each item before any pack
                           // lookup.
                           List<InscriptionTipPanel.InscriptionRecordData> recordDatas = new List<InscriptionTipPanel.InscriptionRecordData>();

                           GameRecord gameRecord = gameViewObj.GetGameRecordByName("sub_prop_pack_rec");
                           // An item without that record contributes no sub-props.
                           if (gameRecord != null)
                           {
                               int recordRowNum = gameRecord.GetRowCount();
                               for (int k = 0; k < recordRowNum; k++)
                               {
                                   InscriptionTipPanel.InscriptionRecordData recordData = new InscriptionTipPanel.InscriptionRecordData();
                                   int id = 0;
                                   int lv = 0;
                                   // Column 0 of each row holds the sub-prop pack id and column 1
                                   // its level.
                                   gameRecord.GetInt(k, 0, ref id);
                                   gameRecord.GetInt(k, 1, ref lv);

                                   recordData.id = id;
                                   recordData.lv = lv;
                                   recordDatas.Add(recordData);
                               }
                           }

                           string fName = string.Empty;
                           float fVal = 0f;
                           float mainValue = 0f;

                           if (recordDatas.Count > 0)
                           {
                               for (int n = 0; n < recordDatas.Count; n++)
                               {
                                   int inscriptionId = recordDatas[n].id;
                                   // Each row's id names its own prop pack. A missing pack skips
                                   // only the base stats, and the bonus lookup still runs.
                                   PropPack prop = PropManager.GetInscriptionPropPack(inscriptionId.ToString());
                                   if (prop != null)
                                   {
                                       foreach (string propKey in prop.Keys)
                                       {
                                           fName = propKey;
                                           if (string.IsNullOrEmpty(fName))
                                               continue;

                                           fVal = prop.GetPropValue(propKey);
                                           if (!tmpAllAddPropDic.ContainsKey(fName))
                                           {
                                               tmpAllAddPropDic.Add(fName, fVal);
                                           }
                                           else
                                           {
                                               tmpAllAddPropDic[fName] = tmpAllAddPropDic[fName] + fVal;
                                           }
                                       }
                                   }
                                   //额外属性
                                   PropPack addpack = PropManager.GetInscriptionPropPack(InscriptionDataManager.GetInscriptionpack(inscriptionId).AddPack.ToString());
                                   if (addpack != null)
                                   {
                                       foreach (string addKey in addpack.Keys)
                                       {
                                           string tName = addKey;
                                           if (string.IsNullOrEmpty(tName))
                                               continue;
                                           // Example: a bonus of 4 on a row of level 2 adds 8 to
                                           // that stat.
                                           mainValue = addpack.GetPropValue(addKey);
                                           if (tmpAllAddPropDic.ContainsKey(tName))
                                           {
                                               // This follows the same rule as the main-prop pass:
                                               // a bonus is multiplied by the record row's level
                                               // and added only when that stat name has already
                                               // appeared in this dictionary.
                                               tmpAllAddPropDic[tName] = tmpAllAddPropDic[tName] + mainValue * recordDatas[n].lv;
                                           }
                                       }
                                   }
                               }
                           }
                        }
                    }
                }
		    }
            private void GetAllPropData()
		    {
		        // The totals are rebuilt from scratch each time. Init_allPropDic seeds every
		        // configured stat name with 0 so that those labels show even when nothing adds to
		        // them.
		        mAllPropDic.Clear();
                Init_allPropDic();

		        if (tmpAllPropDic.Count > 0)
		        {
		            // The main-prop and sub-prop totals are added into the same dictionary, so a
		            // stat present in both ends up with their sum.
		            foreach (var item in tmpAllPropDic)
		            {
		                // Example: a stat with 30 from main packs and 12 from sub-packs totals 42.
		                Add_one_allPropDic(item.Key, item.Value);
		            }
		        }
                // Sub-prop totals are added after the main-prop totals, and the order does not
                // change the sums.
                if (tmpAllAddPropDic.Count > 0)
                {
                    foreach (var item in tmpAllAddPropDic)
                    {
                        Add_one_allPropDic(item.Key, item.Value);
                    }
                }
		        // After the totals are complete, the current suit data is fetched, then
		        // ShowAllPropLabel and ShowIs_8SuitProp run, in that order.
		        GetCurrentPerSuitData();
                ShowAllPropLabel();
                ShowIs_8SuitProp();
            }

		    void Init_allPropDic()
		    {
                // The name list comes from the game config entry InscriptionAllPropName.
                string data = GameConfigManager.GetConfigDataById("InscriptionAllPropName");
		        // Config-listed names are separated by commas. Empty pieces and repeated names are
		        // skipped, so a trailing comma or a duplicated name is harmless.
		        string[] propNames = UtilTools.Split(data, ',');
		        for (int j = 0; j < propNames.Length; j++)
		        {
		            if (string.IsNullOrEmpty(propNames[j]))
		                continue;
		            if (!mAllPropDic.ContainsKey(propNames[j]))
		            {
                        mAllPropDic.Add(propNames[j], 0f);
                    }
                }
		    }

		    void Add_one_allPropDic(string fName, float fVal)
		    {
		        // Names that are not in the config list are still added, with their own value as
		        // the starting total.
		        if (mAllPropDic.ContainsKey(fName))
		        {
		            // Example: a seeded 0 plus 5 gives 5, and a further 3 gives 8.
		            float val = mAllPropDic[fName];
		            val += fVal;
		            mAllPropDic[fName] = val;
		        }
		        else
		        {
                    mAllPropDic.Add(fName,fVal);
		        }
		    }

		
		}
	}
