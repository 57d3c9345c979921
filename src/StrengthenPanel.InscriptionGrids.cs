/*
 * Builds and refreshes the inscription tab's UI from inscriptionDataManagerObj and the static
 * lookups on InscriptionDataManager and PropManager. That UI has four parts: the fixed box slots
 * keyed by equip type, the scrolling bag grid, the four per-suit counters and the suit bonus icon
 * grid. Each slot is a Transform whose named children (icon, lv, Quality, Effect, script, quan,
 * prop, effect) are shown, hidden and re-skinned. The container callbacks on_view_add,
 * on_view_remove and on_view_object_property_change redraw only the touched slot or grid entry.
 * They then run one rebuild group: suit data, then the cleared property dictionaries and destroyed
 * labels, then main, additional and combined property data.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

#endregion

public partial class StrengthenPanel : IView
{
    public partial class InscriptionExecutor : IStrengthenPanelTab
    {
        /// <summary>
        /// Draws every equipped (box) inscription into its fixed slot. InitSlots runs before the
        /// manager null check, so the slots are prepared even when there is no data. Only infos
        /// whose equipType has a slot are drawn. A slot with no matching info stays as InitSlots
        /// left it.
        /// </summary>
        private void ShowBoxItems()
        {
            InitSlots();
            if (inscriptionDataManagerObj == null)
            {
                return;
            }
            List<InscriptionBagInfo> boxInfos = inscriptionDataManagerObj.GetInscriptionBoxInfos();
            for (int i = 0; i < boxInfos.Count; i++)
            {
                // An equipType with no slot is skipped, because indexing itemSlotsDic with a
                // missing key would throw KeyNotFoundException.
                if (!itemSlotsDic.ContainsKey(boxInfos[i].equipType))
                {
                    continue;
                }
                Transform slotChild = itemSlotsDic[boxInfos[i].equipType];

                // The suit sprite name is assigned from suitNames by suitType while the icon
                // itself stays hidden.
                UISprite icon = slotChild.FindChild("icon").GetComponent<UISprite>();
                if(icon != null)
                {
                    icon.gameObject.SetActive(false);
                    icon.spriteName = suitNames[boxInfos[i].suitType];
                }
                UILabel lv = slotChild.FindChild("lv").GetComponent<UILabel>();
                if(lv != null)
                {
                    // The level badge shows only for a strengthLevel above zero, formatted as
                    // "+N": level 7 gives "+7", and level 0 hides the badge.
                    if (boxInfos[i].strengthLevel > 0)
                    {
                        lv.gameObject.SetActive(true);
                        lv.text = UtilTools.StringBuilder("+", boxInfos[i].strengthLevel.ToString());
                    }
                    else
                    {
                        lv.gameObject.SetActive(false);
                    }
                }
                UISprite Quality = slotChild.FindChild("Quality").GetComponent<UISprite>();
                if(Quality != null)
                {
                    Quality.gameObject.SetActive(false);
                    // The quality frame is hidden, and every item gets the same sprite name built
                    // from "quality" and 1.
                    Quality.spriteName = UtilTools.StringBuilder("quality", 1);
                }
                Transform Effect = slotChild.FindChild("Effect");
                if(Effect != null)
                {
                    // isShow never stays at -1: it becomes the pack's RareMarker, or 0 when the
                    // main property pack is not found. A RareMarker other than 0 or 1 leaves the
                    // Effect node active or inactive exactly as the previous draw left it.
                    int isShow = -1;
                    Add_grow_packDataVo vo = InscriptionDataManager.GetInscriptionpack(boxInfos[i].mainPropPack);
                    if(vo != null)
                    {
                        isShow = vo.RareMarker;
                    }
                    else
                    {
                        isShow = 0;
                    }
                    if (isShow == 1)
                        Effect.gameObject.SetActive(true);
                    else if (isShow == 0)
                        Effect.gameObject.SetActive(false);
                }

                UISprite script = slotChild.FindChild("script").GetComponent<UISprite>();
                if(script != null)
                {
                    script.gameObject.SetActive(true);
                    // curInsState picks the marker. States 0 and 1 select one of two sprites and
                    // resize with MakePixelPerfect, and state 2 hides the marker. Any other value
                    // leaves the marker active with whatever sprite it already had.
                    if (boxInfos[i].curInsState == 0)
                    {
                        script.spriteName = "xin";
                        script.MakePixelPerfect();
                    }
                    else if (boxInfos[i].curInsState == 1)
                    {
                        script.spriteName = "locked";
                        script.MakePixelPerfect();
                    }
                    else if (boxInfos[i].curInsState == 2)
                    {
                        script.gameObject.SetActive(false);
                    }
                }

                UISprite quan = slotChild.FindChild("quan").GetComponent<UISprite>();
                if(quan != null)
                {
                    quan.gameObject.SetActive(true);
                }
                UISprite prop = slotChild.FindChild("prop").GetComponent<UISprite>();
                if (prop != null)
                {
                    prop.gameObject.SetActive(true);
                    // The prop sprite comes from _equipNames indexed by equipType, the same key
                    // that chose the slot.
                    prop.spriteName = _equipNames[boxInfos[i].equipType];
                    prop.MakePixelPerfect();
                }
                Transform effect = slotChild.FindChild("effect");
                if(effect != null)
                {
                    // The effect node is activated even when no config is found; in that case no
                    // particle effect is removed or created.
                    effect.gameObject.SetActive(true);
                    InscriptionDataVo config = InscriptionDataManager.GetInscriptionConfigByID(boxInfos[i].configID);
                    if (config != null)
                    {
                        // Only the old effect named for this item's suitType is removed before
                        // config.Effect is instantiated at 120x scale on the UI layer, with quan
                        // also passed. UpdateSingleSlotData, by contrast, removes the effects of
                        // every suit.
                        DestroyOneEffect(effect, InscriptionDataManager.effectNames[boxInfos[i].suitType]);
                        UtilTools.InstantiateUIPanelEffect(effect, quan, config.Effect, Vector3.one * 120.0f,
                            Vector3.one, null, LayerMask.NameToLayer("UI"), 1, 1, false);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the bag grid from the full, unfiltered bag list, sets the count label to that
        /// list's size, then recounts the suits. An empty list clears the grid and shows 0.
        /// </summary>
        private void ShowBagItems()
        {
            if (inscriptionDataManagerObj == null)
            {
                return;
            }
            List<InscriptionBagInfo> bagInfos = inscriptionDataManagerObj.GetInscriptionBagInfos();
            if(bagInfos.Count > 0)
            {
                // The grid is cleared before adding so that entries from an earlier fill do not
                // accumulate. UpdateCustomView runs once, after all adds.
                bagUIGrid.ClearCustomGrid();
                for (int i = 0, length = bagInfos.Count; i < length; i++)
                {
                    bagUIGrid.AddCustomData(bagInfos[i]);
                }
                bagUIGrid.UpdateCustomView();

                SetLabelNum(bagInfos.Count);
            }
            else
            {
                bagUIGrid.ClearCustomGrid();
                SetLabelNum(0);
            }
            FindInscriptionSuitNum();
        }

        /// <summary>
        /// Recounts bag items, not box items, by suitType: 1 goes to hundunNum, 2 to qiongqiNum, 3
        /// to taotieNum and 4 to taowuNum. Other suit types are not counted. The counters are reset
        /// on every call, so they hold the latest totals even when the labels are missing.
        /// </summary>
        private void FindInscriptionSuitNum()
        {
            hundunNum = 0;
            qiongqiNum = 0;
            taotieNum = 0;
            taowuNum = 0;
            List<InscriptionBagInfo> bagInfos = inscriptionDataManagerObj.GetInscriptionBagInfos();
            if(bagInfos.Count > 0)
            {
                for (int i = 0; i < bagInfos.Count; i++)
                {
                    if (bagInfos[i].suitType.Equals(1))
                    {
                        hundunNum++;
                    }
                    else if (bagInfos[i].suitType == 2)
                    {
                        qiongqiNum++;
                    }
                    else if (bagInfos[i].suitType == 3)
                    {
                        taotieNum++;
                    }
                    else if (bagInfos[i].suitType == 4)
                    {
                        taowuNum++;
                    }
                }
            }

            // The labels are written only when all four exist. If any one is null, none of them is
            // updated.
            if (hundunLbl != null && qiongqiLbl != null && taotieLbl != null && taowuLbl != null)
            {
                hundunLbl.text = hundunNum.ToString();
                qiongqiLbl.text = qiongqiNum.ToString();
                taotieLbl.text = taotieNum.ToString();
                taowuLbl.text = taowuNum.ToString();
            }
        }

        /// <summary>
        /// Writes "count/capacity" with bagCount as the capacity: itemCount 12 and bagCount 60 give
        /// "12/60". ShowBagItems passes the total bag count, while OnRefreshUIGrid passes the
        /// filtered count.
        /// </summary>
        private void SetLabelNum(int itemCount)
        {
            if (numLbl != null)
            {
                numLbl.text = UtilTools.StringBuilder(itemCount, "/", bagCount);
            }
        }

        /// <summary>
        /// Redraws one slot from one info, so a single container change does not redraw every slot.
        /// A null info empties the slot, and a null _slotChild returns without any change.
        /// </summary>
        private void UpdateSingleSlotData(Transform _slotChild, InscriptionBagInfo _bagInfo)
        {
            if (_slotChild == null)
            {
                return;
            }
            // All eight children are looked up at the start. The null-info branch uses them
            // without null checks, while the filled branch checks each one.
            UISprite icon = _slotChild.FindChild("icon").GetComponent<UISprite>();
            UILabel lv = _slotChild.FindChild("lv").GetComponent<UILabel>();
            UISprite Quality = _slotChild.FindChild("Quality").GetComponent<UISprite>();
            Transform Effect = _slotChild.FindChild("Effect");
            UISprite script = _slotChild.FindChild("script").GetComponent<UISprite>();
            UISprite quan = _slotChild.FindChild("quan").GetComponent<UISprite>();
            UISprite prop = _slotChild.FindChild("prop").GetComponent<UISprite>();
            Transform effect = _slotChild.FindChild("effect");
            // An empty slot hides every child, and DestroyNodeEffect clears the effect node, so a
            // removed inscription leaves no icon, level badge or effect behind.
            if (_bagInfo == null)
            {
                icon.gameObject.SetActive(false);
                lv.gameObject.SetActive(false);
                Quality.gameObject.SetActive(false);
                Effect.gameObject.SetActive(false);
                script.gameObject.SetActive(false);
                quan.gameObject.SetActive(false);
                prop.gameObject.SetActive(false);
                effect.gameObject.SetActive(false);
                DestroyNodeEffect(effect);
            }
            else
            {
                if(icon != null)
                {
                    icon.gameObject.SetActive(false);
                    icon.spriteName = suitNames[_bagInfo.suitType];
                }
                if (lv != null)
                {
                    if (_bagInfo.strengthLevel > 0)
                    {
                        lv.gameObject.SetActive(true);
                        lv.text = UtilTools.StringBuilder("+", _bagInfo.strengthLevel.ToString());
                    }
                    else
                    {
                        lv.gameObject.SetActive(false);
                    }
                }
                if (Quality != null)
                {
                    Quality.gameObject.SetActive(false);
                    Quality.spriteName = UtilTools.StringBuilder("quality", 1);
                }
                if (Effect != null)
                {
                    int isShow = -1;
                    // Same rarity rule as ShowBoxItems: RareMarker 1 shows the Effect node, 0 or a
                    // missing pack hides it, and any other value leaves it unchanged.
                    Add_grow_packDataVo vo = InscriptionDataManager.GetInscriptionpack(_bagInfo.mainPropPack);
                    if (vo != null)
                    {
                        isShow = vo.RareMarker;
                    }
                    else
                    {
                        isShow = 0;
                    }
                    if (isShow == 1)
                        Effect.gameObject.SetActive(true);
                    else if (isShow == 0)
                        Effect.gameObject.SetActive(false);
                }
                if (script != null)
                {
                    script.gameObject.SetActive(true);
                    // Same marker rule as ShowBoxItems: states 0 and 1 pick sprites, state 2 hides
                    // the marker, and other values keep the current sprite.
                    if (_bagInfo.curInsState == 0)
                    {
                        script.spriteName = "xin";
                        script.MakePixelPerfect();
                    }
                    else if (_bagInfo.curInsState == 1)
                    {
                        script.spriteName = "locked";
                        script.MakePixelPerfect();
                    }
                    else if (_bagInfo.curInsState == 2)
                    {
                        script.gameObject.SetActive(false);
                    }
                }

                if (quan != null)
                {
                    quan.gameObject.SetActive(true);
                }

                if (prop != null)
                {
                    prop.gameObject.SetActive(true);
                    prop.spriteName = _equipNames[_bagInfo.equipType];
                    prop.MakePixelPerfect();
                }
                if (effect != null)
                {
                    effect.gameObject.SetActive(true);
                    InscriptionDataVo config = InscriptionDataManager.GetInscriptionConfigByID(_bagInfo.configID);
                    if(config != null)
                    {
                        // Every child named in effectNames is destroyed, not just the current
                        // suit's, so an effect left by another suit in this slot is removed too.
                        // Immediate destruction removes the old child before the new effect is
                        // parented here. A deferred Destroy would leave the old child findable by
                        // FindChild until the end of the frame.
                        for (int i = 0; i < InscriptionDataManager.effectNames.Length; i++)
                        {
                            Transform fx = effect.FindChild(InscriptionDataManager.effectNames[i]);
                            if (fx != null)
                            {
                                DelegateProxy.DestroyObjectImmediate(fx.gameObject);
                            }
                        }
                        UtilTools.InstantiateUIPanelEffect(effect, quan, config.Effect, Vector3.one*120.0f,
                            Vector3.one*1.0f, null, LayerMask.NameToLayer("UI"), 1, 1, true);
                    }
                }
            }
        }

        #region Command Monitor

        /// <summary>
        /// Container add callback: args[0] is the viewport id and args[1] the slot index, and both
        /// casts throw if the boxed values are not ints. For the box viewport, the index is used as
        /// the itemSlotsDic key, and the slot is redrawn from GetInscriptionBoxDataByIndex. The
        /// full rebuild in DelayExcuteAdd runs for every viewport.
        /// </summary>
        public void on_view_add(params object[] args)
        {
            int viewPort = (int)args[0];
            int index = (int)args[1];
            if (viewPort == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX && itemSlotsDic.ContainsKey(index))
            {
                InscriptionBagInfo info = GetInscriptionBoxDataByIndex(index);
                UpdateSingleSlotData(itemSlotsDic[index], info);
            }
            DelayExcuteAdd();
        }

        /// <summary>
        /// Removal follows the same flow as on_view_add. The box lookup decides the redraw, so a
        /// null result empties the slot before DelayExcuteRemove rebuilds the derived data.
        /// </summary>
        public void on_view_remove(params object[] args)
        {
            int viewPort = (int)args[0];
            int index = (int)args[1];
            if (viewPort == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX && itemSlotsDic.ContainsKey(index))
            {
                InscriptionBagInfo info = GetInscriptionBoxDataByIndex(index);
                UpdateSingleSlotData(itemSlotsDic[index], info);
            }
            DelayExcuteRemove();
        }

        /// <summary>
        /// Handles a property change on one item. In the box viewport it redraws every slot from a
        /// fresh box list, clears the property accumulators and their labels, and rebuilds suit and
        /// property data. In the bag viewport it refreshes only the grid entries whose index
        /// matches args[1].
        /// </summary>
        public void on_view_object_property_change(params object[] args)
        {
            /*强化石道具变化时，每次 重新获取套装数据*/
            int viewPort = (int)args[0];
            int index = (int)args[1];

            if (inscriptionDataManagerObj == null)
            {
                return;
            }
            if (viewPort == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
            {
                List<InscriptionBagInfo> boxList = inscriptionDataManagerObj.GetInscriptionBoxInfos();
                for (int i = 0; i < boxList.Count; i++)
                {
                    // Box infos are keyed by equipType here, matching ShowBoxItems.
                    if (!itemSlotsDic.ContainsKey(boxList[i].equipType))
                        continue;
                    UpdateSingleSlotData(itemSlotsDic[boxList[i].equipType], boxList[i]);
                }

                // The accumulators are cleared before the Get*Data calls below, so recomputed
                // totals do not stack on the previous ones.
                tmpAllPropDic.Clear();
                tmpAllAddPropDic.Clear();
                mAllPropDic.Clear();

                 // The label GameObjects are destroyed with the deferred Destroy. The two label
                 // lists themselves are not emptied here.
                 for (int i = 0; i < allPropLbNameList.Count; i++)
                 {
                     UILabel lbName = allPropLbNameList[i];
                     if (lbName != null)
                     {
                         UnityEngine.Object.Destroy(lbName.gameObject);
                     }
                 }
                 for (int i = 0; i < allPropLbValList.Count; i++)
                 {
                     UILabel lbVal = allPropLbValList[i];
                     if (lbVal != null)
                     {
                         UnityEngine.Object.Destroy(lbVal.gameObject);
                     }
                 }
                GetSuitData();
                GetAllMainPropData();
                GetAllAddPropData();
                GetAllPropData();
            }
            else if(viewPort == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
            {
                List<InscriptionBagInfo> bagInfos = inscriptionDataManagerObj.GetInscriptionBagInfos();
                List<object> objInfos = inscriptionDataManagerObj.GetInscriptionBagInfosObj();
                // curlist is the grid's live data source. Entries are matched first by index, then
                // by uniqueID against the freshly fetched bag list.
                List<object> curlist = bagUIGrid.mDataSource;
                for (int i = 0; i < curlist.Count; i++)
                {
                    InscriptionBagInfo data = curlist[i] as InscriptionBagInfo;
                    if (data != null && data.index.Equals(index))
                    {
                        for (int j = 0; j < bagInfos.Count; j++)
                        {
                            if (data.uniqueID == bagInfos[j].uniqueID)
                            {
                                // A changed strength level replaces the whole grid data set with
                                // objInfos through UpdateCustomDataListEx. Otherwise only
                                // curInsState and curStrExp are copied into the existing entry,
                                // and that single item is redrawn. Each break leaves only the
                                // inner loop, so the outer scan goes on over the remaining
                                // entries.
                                if (data.strengthLevel != bagInfos[j].strengthLevel)
                                {
                                    bagUIGrid.UpdateCustomDataListEx(objInfos);
                                    break;
                                }
                                else
                                {
                                    data.curInsState = bagInfos[j].curInsState;
                                    data.curStrExp = bagInfos[j].curStrExp;
                                    if (bagUIGrid != null)
                                    {
                                        bagUIGrid.UpdateCustomData(data);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Refills the bag grid with the infos matching _curSelectedEquipType and mSelectSuitType.
        /// The count label then shows that filtered count, not the full bag size, and an empty
        /// result clears the grid.
        /// </summary>
        private void OnRefreshUIGrid()
        {
            List<object> itemSlotFillList = inscriptionDataManagerObj.GetInscriptionBagInfosByType(_curSelectedEquipType, mSelectSuitType);
            
            if (itemSlotFillList.Count > 0)
            {
                // While InscriptionStrengPanel is open the grid is cleared, refilled and redrawn;
                // otherwise the grid data is replaced through UpdateCustomDataListEx.
                if (GUIManager.HasView<InscriptionStrengPanel>())
                {
                    bagUIGrid.ClearCustomGrid();
                    bagUIGrid.AddCustomDataList(itemSlotFillList);
                    bagUIGrid.UpdateCustomView();
                }
                else
                {
                    bagUIGrid.UpdateCustomDataListEx(itemSlotFillList);
                }
            }
            else
            {
                bagUIGrid.ClearCustomGrid();
            }
            SetLabelNum(itemSlotFillList.Count);
        }

        /// <summary>
        /// Rebuild after an add, run directly inside the caller. Suit data is rebuilt first, then
        /// the accumulators are cleared and the old labels destroyed. Main, additional and combined
        /// property data are then recomputed, the filtered bag grid is refilled and the suits are
        /// recounted. Box slots are not redrawn here, because on_view_add does that before calling.
        /// </summary>
        private void DelayExcuteAdd()
        {
            GetSuitData();

            tmpAllPropDic.Clear();
            tmpAllAddPropDic.Clear();
            mAllPropDic.Clear();

            for (int i = 0; i < allPropLbNameList.Count; i++)
            {
                UILabel lbName = allPropLbNameList[i];
                if (lbName != null)
                {
                    UnityEngine.Object.Destroy(lbName.gameObject);
                }
            }
            for (int i = 0; i < allPropLbValList.Count; i++)
            {
                UILabel lbVal = allPropLbValList[i];
                if (lbVal != null)
                {
                    UnityEngine.Object.Destroy(lbVal.gameObject);
                }
            }

            GetAllMainPropData();
            GetAllAddPropData();
            GetAllPropData();
            OnRefreshUIGrid();
            FindInscriptionSuitNum();
        }

        /// <summary>
        /// Same sequence as DelayExcuteAdd, step for step, used after removals. A change to one of
        /// the two paths needs the same change in the other to keep add and remove consistent.
        /// </summary>
        private void DelayExcuteRemove()
        {
            GetSuitData();

            tmpAllPropDic.Clear();
            tmpAllAddPropDic.Clear();
            mAllPropDic.Clear();

            for (int i = 0; i < allPropLbNameList.Count; i++)
            {
                UILabel lbName = allPropLbNameList[i];
                if (lbName != null)
                {
                    UnityEngine.Object.Destroy(lbName.gameObject);
                }
            }
            for (int i = 0; i < allPropLbValList.Count; i++)
            {
                UILabel lbVal = allPropLbValList[i];
                if (lbVal != null)
                {
                    UnityEngine.Object.Destroy(lbVal.gameObject);
                }
            }

            GetAllMainPropData();
            GetAllAddPropData();
            GetAllPropData();
            OnRefreshUIGrid();
            FindInscriptionSuitNum();
        }

        /// <summary>
        /// Moves the selection frame onto target by copying its localPosition, which lines up only
        /// when the frame and target share a parent space. It then plays the tips sound and returns
        /// true. A null target moves nothing, plays nothing and returns false.
        /// </summary>
        private bool SetSelectFramePos(Transform target)
        {
            if (target != null)
            {
                m_selectFrame.localPosition = target.localPosition;
                SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
                return true;
            }

            return false;
        }

        //获取当前同类的所有套装数据
        private Dictionary<int,List<InscriptionBagInfo>> GetCurrentSuitAllData()
        {
            // Returns null when there is no manager, and an empty dictionary when nothing is
            // equipped.
            if (inscriptionDataManagerObj == null)
                return null;
            Dictionary<int, List<InscriptionBagInfo>> suitAllData = new Dictionary<int, List<InscriptionBagInfo>>();
            List<InscriptionBagInfo> boxInfos = inscriptionDataManagerObj.GetInscriptionBoxInfos();
            if (boxInfos.Count > 0)
            {
                for (int i = 0; i < boxInfos.Count; i++)
                {
                    // A new list is allocated on every pass but stored only for a suit's first
                    // info. Later infos of that suit are appended to the stored list.
                    List<InscriptionBagInfo> mList = new List<InscriptionBagInfo>();
                    if (!suitAllData.ContainsKey(boxInfos[i].suitType))
                    {
                        mList.Add(boxInfos[i]);
                        suitAllData[boxInfos[i].suitType] = mList;
                    }
                    else
                    {
                        suitAllData[boxInfos[i].suitType].Add(boxInfos[i]);
                    }
                }
            }
            return suitAllData;
        }

        /// <summary>
        /// Comparison for List.Sort that orders by strengthLevel, highest first, by comparing info2
        /// to info1. Levels 15 and 10 give 10.CompareTo(15) = -1, so the level-15 item sorts first.
        /// Equal levels and null arguments return 0, and a null argument also logs a warning.
        /// </summary>
        private int SortStrengthLv(InscriptionBagInfo info1, InscriptionBagInfo info2)
        {
            int curAdd = 0;
            if (info1 == null || info2 == null)
            {
                LogSystem.LogWarning("Inscription not config info1 : ", info1, "  info2 : ", info2);
                return curAdd;
            }
            if (info1.strengthLevel != info2.strengthLevel)
            {
                curAdd = info2.strengthLevel.CompareTo(info1.strengthLevel);
            }
            return curAdd;
        }

        //遍历每个套装数据
        private void GetCurrentPerSuitData()
        {
            // For each equipped suit, chooses which suit bonus packs to add through
            // CombineSameSuitPropValue, each pack being a piece tier at level 0 or 15. The value
            // from GetSameSuitTypeMaxLvNum decides how many tiers use level 15. The remaining
            // tiers are added at level 0.
            Dictionary<int, List<InscriptionBagInfo>> suitAllData = GetCurrentSuitAllData();
            if (suitAllData != null && suitAllData.Count > 0)
            {
                foreach (KeyValuePair<int, List<InscriptionBagInfo>> kvp in suitAllData)
                {
                    List<InscriptionBagInfo> mList = kvp.Value;
                    if (mList == null || mList.Count <= 0)
                        continue;
                    // Exactly ten pieces: after the descending sort, indexes 8 and 9 hold the two
                    // lowest levels. If both equal maxLv, every piece is at maxLv.
                    if (mList.Count.Equals(10))
                    {     
                        mList.Sort(SortStrengthLv);
                        int maxSuitNum = GetSameSuitTypeMaxLvNum(kvp.Key);
                        if (maxSuitNum >= 8)
                        {
                            if (mList[8].strengthLevel.Equals(maxLv)
                                && mList[9].strengthLevel.Equals(maxLv))
                            {
                                //计算10件套的优先级  2/2/4/6/8
                                CombineSameSuitPropValue(kvp.Key, 2, 15);
                                // Following the 2/2/4/6/8 order, the two-piece tier is added a
                                // second time at level 15, so its values are counted twice.
                                CombineSameSuitPropValue(kvp.Key, 2, 15);
                                CombineSameSuitPropValue(kvp.Key, 4, 15);
                                CombineSameSuitPropValue(kvp.Key, 6, 15);
                                CombineSameSuitPropValue(kvp.Key, 8, 15);
                            }
                            else
                            {
                                //计算10件套的优先级  2/4/6/8/2
                                CombineSameSuitPropValue(kvp.Key, 2, 15);
                                CombineSameSuitPropValue(kvp.Key, 4, 15);
                                CombineSameSuitPropValue(kvp.Key, 6, 15);
                                CombineSameSuitPropValue(kvp.Key, 8, 15);

                                // Here the second two-piece tier is added at level 0 rather than
                                // 15.
                                CombineSameSuitPropValue(kvp.Key, 2, 0);
                            }
                        }
                        else if (maxSuitNum >= 6)
                        {
                            // With a value of 6 or 7, tiers 2, 4 and 6 are added at level 15 and
                            // tiers 2 and 8 at level 0, giving five packs for ten pieces.
                            CombineSameSuitPropValue(kvp.Key, 2, 15);
                            CombineSameSuitPropValue(kvp.Key, 4, 15);
                            CombineSameSuitPropValue(kvp.Key, 6, 15);

                            CombineSameSuitPropValue(kvp.Key, 2, 0);
                            CombineSameSuitPropValue(kvp.Key, 8, 0);
                        }
                        else if (maxSuitNum >= 4)
                        {
                            CombineSameSuitPropValue(kvp.Key, 2, 15);
                            CombineSameSuitPropValue(kvp.Key, 4, 15);

                            CombineSameSuitPropValue(kvp.Key, 2, 0);
                            CombineSameSuitPropValue(kvp.Key, 6, 0);
                            CombineSameSuitPropValue(kvp.Key, 8, 0);
                        }
                        else if (maxSuitNum >= 2)
                        {
                            CombineSameSuitPropValue(kvp.Key, 2, 15);

                            CombineSameSuitPropValue(kvp.Key, 2, 0);
                            CombineSameSuitPropValue(kvp.Key, 4, 0);
                            CombineSameSuitPropValue(kvp.Key, 6, 0);
                            CombineSameSuitPropValue(kvp.Key, 8, 0);
                        }
                        else if (maxSuitNum >= 0)
                        {
                            // A value of 0 or 1 adds all five tiers at level 0. A negative value
                            // matches no branch and adds nothing for this suit.
                            CombineSameSuitPropValue(kvp.Key, 2, 0);
                            CombineSameSuitPropValue(kvp.Key, 2, 0);
                            CombineSameSuitPropValue(kvp.Key, 4, 0);
                            CombineSameSuitPropValue(kvp.Key, 6, 0);
                            CombineSameSuitPropValue(kvp.Key, 8, 0);
                        }
                    }
                    else
                    {
                        // Not exactly ten pieces: tiers 1 up to the value are tried at level 15,
                        // odd tiers included. A tier with no pack adds nothing, because
                        // CombineSameSuitPropValue skips id -1.
                        int maxSuitNum = GetSameSuitTypeMaxLvNum(kvp.Key);
                        if (maxSuitNum >= 2)
                        {
                            for (int i = 1; i <= maxSuitNum; i++)
                            {
                                CombineSameSuitPropValue(kvp.Key, i, 15);
                            }
                            // Higher tiers that the piece count reaches are then added at level 0.
                            // With 7 pieces and value 4, tiers 1 to 4 are added at level 15, then
                            // tier 6 at level 0. With 9 pieces and value 4, tiers 6, 7 and 8 are
                            // added at level 0.
                            if (mList.Count >= 8)
                            {
                                if (maxSuitNum >= 6 && maxSuitNum < 8)
                                {
                                    CombineSameSuitPropValue(kvp.Key, 8, 0);
                                }
                                else if (maxSuitNum >= 4 && maxSuitNum < 8)
                                {
                                    for (int i = 6; i <= 8; i++)
                                    {
                                        CombineSameSuitPropValue(kvp.Key, i, 0);
                                    }
                                }
                                else if (maxSuitNum >= 2 && maxSuitNum < 8)
                                {
                                    for (int i = 4; i <= 8; i++)
                                    {
                                        CombineSameSuitPropValue(kvp.Key, i, 0);
                                    }
                                }
                            }
                            else if (mList.Count >= 6)
                            {
                                if (maxSuitNum >= 4 && maxSuitNum < 6)
                                {
                                    CombineSameSuitPropValue(kvp.Key, 6, 0);
                                }
                                else if (maxSuitNum >= 2 && maxSuitNum < 6)
                                {
                                    CombineSameSuitPropValue(kvp.Key, 4, 0);
                                    CombineSameSuitPropValue(kvp.Key, 6, 0);
                                }
                            }
                            else if (mList.Count >= 4)
                            {
                                if (maxSuitNum >= 2 && maxSuitNum < 4)
                                {
                                    CombineSameSuitPropValue(kvp.Key, 4, 0);
                                }
                            }
                        }
                        else
                        {
                            // Below a value of 2, every tier from 1 to the piece count is tried at
                            // level 0.
                            for (int i = 1; i <= mList.Count; i++)
                            {
                                CombineSameSuitPropValue(kvp.Key, i, 0);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Looks up the suit bonus pack for (suit type, piece count, level), where -1 means there
        /// is none and nothing is added. Each non-empty property key of the pack is passed, with
        /// its value, to Add_one_allPropDic.
        /// </summary>
        private void CombineSameSuitPropValue(int type, int pieceCount, int lv)
        {
            int packid = InscriptionDataManager.GetInscriptionSuitPackID(type, pieceCount, lv);
            if (packid != -1)
            {
                PropPack pack = PropManager.GetInscriptionPropPack(packid.ToString());
                if (pack != null)
                {
                    foreach (string key in pack.Keys)
                    {
                        string propKey = key;
                        if (!string.IsNullOrEmpty(propKey))
                        {
                            float val = pack.GetPropValue(key);
                            Add_one_allPropDic(propKey, val);
                        }
                    }
                }
            }
        }

        //计算所有套装属性
        private void GetSuitData()
        {
            // Rebuilds the suit icon display. Each field it fills is reset first, so suits from an
            // earlier call do not linger.
            suitIconList.Clear();
            suitTypeDic.Clear();
            suitDataDic.Clear();
            suitNums = 0;
            List<InscriptionBagInfo> boxInfos = inscriptionDataManagerObj.GetInscriptionBoxInfos();

            // Groups the box infos by suitType, in the order the manager returns them. The lists
            // are not sorted here.
            for (int i = 0; i < boxInfos.Count; i++)
            {
                List<InscriptionBagInfo> mList = new List<InscriptionBagInfo>();

                if (!suitDataDic.ContainsKey(boxInfos[i].suitType))
                {
                    mList.Add(boxInfos[i]);
                    suitDataDic[boxInfos[i].suitType] = mList;
                }
                else
                {
                    suitDataDic[boxInfos[i].suitType].Add(boxInfos[i]);
                }
            }

            if (boxInfos.Count > 0)
            {
                if (suitDataDic.Count > 0)
                {
                    int maxLV = -1;
                    foreach (KeyValuePair<int, List<InscriptionBagInfo>> kvp in suitDataDic)
                    {
                        List<InscriptionBagInfo> mList = kvp.Value;
                        // Probes tiers 1 to n, using level 15 when piece i-1 is at level 15 or
                        // above and level 0 otherwise. On the first tier with a pack, i jumps to
                        // the tier to display: n for an even count, 8 for exactly ten (setting
                        // bHasTenSuit), n-1 for an odd count. So 6 pieces give 6 and 5 pieces give
                        // 4. The loop's increment still runs: for an even count other than ten it
                        // ends the loop, while for ten or an odd count probing resumes at the next
                        // index.
                        for (int i = 1; i <= mList.Count; i++)
                        {
                            if (mList[i - 1].strengthLevel < 15)
                            {
                                maxLV = 0;
                            }
                            else
                            {
                                maxLV = 15;
                            }
                            int suitPackID = InscriptionDataManager.GetInscriptionSuitPackID(kvp.Key, i, maxLV);
                            if (suitPackID != -1)
                            {
                                bHasTenSuit = false;
                                if (mList.Count % 2 == 0)
                                {
                                    i = mList.Count;
                                    if (mList.Count == 10)
                                    {
                                        i = 8;
                                        bHasTenSuit = true;
                                    }
                                }
                                else
                                {
                                    i = mList.Count - 1;
                                }
                                // suitNums is overwritten for each suit, so after the loop it
                                // holds the value from the last suit that matched.
                                suitNums = i;
                                SuitData suitData = new SuitData();

                                InscriptionBagInfo bagInfo = mList[i - 1];
                                if (bagInfo != null)
                                {
                                    // A ten-piece suit becomes two icon entries, 8 and 2, while
                                    // suitTypeDic records 8 for it.
                                    if (bHasTenSuit)
                                    {
                                        suitData.suitName = suitIcons[bagInfo.suitType];
                                        suitData.num = 8;
                                        suitIconList.Add(suitData);

                                        SuitData suitDataTmp = new SuitData();
                                        suitDataTmp.suitName = suitIcons[bagInfo.suitType];
                                        suitDataTmp.num = 2;
                                        suitIconList.Add(suitDataTmp);
                                    }
                                    else
                                    {
                                        suitData.suitName = suitIcons[bagInfo.suitType];
                                        suitData.num = i;
                                        suitIconList.Add(suitData);
                                    }

                                    // suitTypeDic keeps the latest displayed tier for each suit
                                    // type.
                                    if (!suitTypeDic.ContainsKey(bagInfo.suitType))
                                    {
                                        suitTypeDic.Add(bagInfo.suitType, i);
                                    }
                                    else
                                    {
                                        suitTypeDic[bagInfo.suitType] = i;
                                    }
                                }
                            }
                        }
                    }
                }


                // The grid is cleared and then refilled, so old entries do not remain.
                // SetSuitGridPos receives the entry count, which can exceed the number of suits
                // when a ten-piece suit adds two entries.
                if (suitIconList != null && suitIconList.Count > 0)
                {
                    suitUIGrid.ClearCustomGrid();
                    for (int i = 0; i < suitIconList.Count; i++)
                    {
                        suitUIGrid.AddCustomData(suitIconList[i]);
                    }
                    suitUIGrid.UpdateCustomView();
                    SetSuitGridPos(suitIconList.Count);
                }
                else if (suitIconList.Count < 1)
                {
                    suitUIGrid.ClearCustomGrid();
                }
            }
            else if (boxInfos.Count <= 1)
            {
                suitUIGrid.ClearCustomGrid();
            }
        }

        /// <summary>
        /// Renders a grid item whose data is a SuitData, using mScripts[0] as the sprite and
        /// mScripts[1] as the label. A missing item, script array or data returns early, and a
        /// non-SuitData payload leaves the item untouched. The label text is formatted by
        /// TextManager with key "ui_Inscription_005" and the entry's piece count.
        /// </summary>
        private void OnUpdateUIGridItem(UIGridItem item)
        {
            if (item == null || item.mScripts == null || item.oData == null) return;

            UISprite suitIcon = item.mScripts[0] as UISprite;
            UILabel suitNum = item.mScripts[1] as UILabel;

            SuitData ID_data = item.oData as SuitData;
            if (ID_data != null)
            {
                if (suitIcon != null)
                {
                    suitIcon.spriteName = ID_data.suitName;
                }
                if (suitNum != null)
                {
                    suitNum.text = TextManager.GetString("ui_Inscription_005", ID_data.num);
                }
            }
        }
    }
}
