/*
 * Drives two child controllers of the strengthen panel. SoulPackController rebuilds the soul grid
 * for one equipment slot: it filters pack souls by what is mounted and by equip type, sorts them,
 * splits each stack into single cells, pads the grid to four cells and raises OnSoulPackChanged.
 * StrengthenExecutor runs the strengthen tab: its constructor finds the UI children and registers
 * server, equipment, money and pack callbacks. OnSelectItem picks the detail page or the empty
 * page, OnClick checks the costs and sends the request, and the server reply plays the result
 * effects. Dispose must be called to remove the callbacks registered in OnStart.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class StrengthenPanel : IView
{
    #region 灵魂弹框
    private partial class SoulPackController : StrengthenPanel.IStrenChildPanelController
    {
        /// <summary>
        /// Handler shape for picking a soul slot, carrying the soul's id and a unique id.
        /// </summary>
        public delegate void OnSelectSoulSlot(string soulId, string uid);

        /// <summary>
        /// Rebuilds the grid for slot m_equipIndex and sets isMounted, curEquipType and
        /// hasValidSoul as side effects. If the slot has no equipment, or the pack has no soul
        /// category, it returns early after clearing soulsData. In that case the grid keeps its old
        /// cells and OnSoulPackChanged is not raised.
        /// </summary>
        private void RefreshPackData()
        {
            // An empty id means nothing is mounted. The lookup below may then return null, which
            // the next check allows for.
            string boxSoulId = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(m_equipIndex);
            SoulItemInfo mountSoulInfo = ItemManager.GetSoulItemInfo(boxSoulId);
            bool isSoulMax = false;
            // A soul counts as capped only when it is noble class and at least level 35. A noble
            // soul at 35 gives true, while one at 34, or a level-40 soul of another class, gives
            // false.
            if(mountSoulInfo != null && mountSoulInfo.iSoulClass == (int)SoulItemInfo.SoulClass.SOUL_CLASS_NOBLE && mountSoulInfo.iLevel >= 35)
            {
                isSoulMax = true;
            }
            // Any non-empty id counts as mounted, even when the config lookup above returned null.
            isMounted = string.IsNullOrEmpty(boxSoulId) ? false : true;

            if (soulsData == null)
            {
                soulsData = new List<object>();
            }
            // The list is reused and emptied on each refresh.
            soulsData.Clear();

            PackItemInfo equipData = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(m_equipIndex);
            if (equipData == null)
            {
                LogSystem.Log("no equip on this part of body,equipIndex:", m_equipIndex);
                return;
            }

            // additional holds either an EquipmentInfo or the equip type string itself. The cast
            // on the else branch throws if it holds any other type.
            EquipmentInfo additional = equipData.additional as EquipmentInfo;
            if (additional != null)
            {
                curEquipType = additional.strEquipType;
            }
            else
            {
                curEquipType = (string)equipData.additional;
            }
            // Only the values of this dictionary are used. Its iteration order does not matter
            // because the result is sorted afterwards.
            Dictionary<string, PackItemInfo> gemPackInfo = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
            if (gemPackInfo == null)
            {
                LogSystem.Log("gem pack data is null");
                return;
            }

            List<object> tempSouls = new List<object>();
            int spaceCount = 0;
            foreach (KeyValuePair<string, PackItemInfo> kp in gemPackInfo)
            {
                PackItemInfo gemInfo = kp.Value;
                SoulItemInfo gemItemInfo = ItemManager.GetSoulItemInfo(gemInfo.itemId);
                // Pack souls with no soul config are left out of the grid.
                if (gemItemInfo != null)
                {
                    // Capped mount: only noble souls for the same equip type are offered.
                    if(isSoulMax)
                    {
                        if(gemItemInfo.iSoulClass == (int)SoulItemInfo.SoulClass.SOUL_CLASS_NOBLE && curEquipType == gemItemInfo.strEquipType)
                        {
                            tempSouls.Add(kp.Value);
                        }
                    }
                    else
                    {
                        // Nothing mounted: only souls whose strSoulType is SOUL_TYPR_WEAPON and
                        // whose equip type matches the current equipment are offered.
                        if (!isMounted)
                        {
                            if (gemItemInfo.strSoulType != (int)SoulItemInfo.SoulType.SOUL_TYPR_WEAPON)
                            {
                                continue;
                            }

                            if(curEquipType == gemItemInfo.strEquipType)
                            {
                                tempSouls.Add(kp.Value);
                            }
                        }
                        else
                        {
                            // A mounted soul below the cap lets every configured soul in the pack
                            // through, whatever its type.
                            tempSouls.Add(kp.Value);
                        }
                    }           
                }
            }
            // This counts stacks, not cells, so one stack of five still gives a count of 1.
            hasValidSoul = tempSouls.Count > 0 ? true : false;
            SortSoulPackItems(tempSouls);
            // The old cells are cleared before the new list is added, so the cells from the last
            // refresh do not remain.
            m_gridView.ClearCustomGrid();
            List<object> gridData = new List<object>();
            // Each stack of N becomes N entries with stackNumber 1 that share uniqueId, so a stack
            // of 3 fills three cells. Only uniqueId, itemId, iconPath and quality are copied onto
            // each entry.
            for (int i = 0; i < tempSouls.Count; i++)
            {
                PackItemInfo soul = tempSouls[i] as PackItemInfo;
                if(soul != null)
                {
                    for(int j = 0;j < soul.stackNumber;j++)
                    {
                        PackItemInfo singleSoul = new PackItemInfo();
                        singleSoul.uniqueId = soul.uniqueId;
                        singleSoul.itemId = soul.itemId;
                        singleSoul.iconPath = soul.iconPath;
                        singleSoul.quality = soul.quality;
                        singleSoul.stackNumber = 1;
                        gridData.Add(singleSoul);
                        spaceCount++;
                    }
                }
            }
            // Blank PackItemInfo cells pad the grid to at least four. One soul adds three blanks,
            // none adds four, and five or more add none.
            if(spaceCount < 4)
            {
                for(int i = 0;i < 4 - spaceCount;i++)
                {
                    gridData.Add(new PackItemInfo());
                }
            }
            m_gridView.AddCustomDataList(gridData);
            // Listeners are told only after the grid data has been replaced.
            if(OnSoulPackChanged != null)
            {
                OnSoulPackChanged();
            }
        }

        /// <summary>
        /// Sorts in place with SoulSortFunction. Lists that are null or hold fewer than two items
        /// are left as they are.
        /// </summary>
        private void SortSoulPackItems(List<object> list)
        {
            if (list == null || list.Count < 2)
            {
                return;
            }
            list.Sort(SoulSortFunction);
        }

        //1.品质高的在前
        //2.品质相同则对应武器部位的宝石在前
        //4.等级高的在前
        private int SoulSortFunction(object s_1, object s_2)
        {
            // Orders souls by higher iSoulClass first. Within a class, souls whose strEquipType
            // equals curEquipType come first, then the higher iLevel. For example, two class-3
            // souls, one matching at level 10 and one not matching at level 20, put the matching
            // one first. Any exception, such as one from a missing config, is logged and the pair
            // is treated as equal.
            try
            {
                // Null entries compare as equal to anything.
                if (s_1 == null || s_2 == null)
                {
                    return 0;
                }
                // Entries must be PackItemInfo. Any other type throws here and falls into the
                // catch below.
                PackItemInfo info1 = (PackItemInfo)s_1;
                PackItemInfo info2 = (PackItemInfo)s_2;

                SoulItemInfo bItemInfo1 = ItemManager.GetSoulItemInfo(info1.itemId);
                SoulItemInfo bItemInfo2 = ItemManager.GetSoulItemInfo(info2.itemId);
    
                // A negative result moves s_1 earlier, because List.Sort orders ascending by this
                // result.
                if (bItemInfo1.iSoulClass > bItemInfo2.iSoulClass)
                {
                    return -1;
                }
                else if(bItemInfo1.iSoulClass == bItemInfo2.iSoulClass)
                {
                    // A match on the equipped type outranks level, but only within the same class.
                    if(bItemInfo1.strEquipType.Equals(curEquipType) && !bItemInfo2.strEquipType.Equals(curEquipType))
                    {
                        return -1;
                    }
                    else if(!bItemInfo1.strEquipType.Equals(curEquipType) && bItemInfo2.strEquipType.Equals(curEquipType))
                    {
                        return 1;
                    }
                    else
                    {
                        // When both souls match or both do not, the higher level comes first and
                        // equal levels tie.
                        if (bItemInfo1.iLevel > bItemInfo2.iLevel)
                        {
                            return -1;
                        }
                        else if (bItemInfo1.iLevel < bItemInfo2.iLevel)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }
            catch (Exception e)
            {
                LogSystem.LogError(e.ToString());
            }
            return 0;
        }


        /// <summary>
        /// Selects cell 0 from code. packClickSound is set to false before OnSelectGridItem runs,
        /// so that call sees it switched off.
        /// </summary>
        public void SelectFirstItem()
        {
            m_gridView.miSelectIndex = 0;
            packClickSound = false;
            OnSelectGridItem(0, true,true);
        }

        /// <summary>
        /// Only hides the selection frame. The grid's miSelectIndex stays as it was.
        /// </summary>
        public void CancelSelect()
        {
            if (m_selectFrame != null)
            {
                m_selectFrame.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object. It drops UI references but
        /// does not unregister callbacks; Dispose does that.
        /// </summary>
        ~SoulPackController()
        {
            m_leftArrow = null;
            m_rightArrow = null;
            m_selectFrame = null;
            m_gridView = null;
            if (soulsData != null)
            {
                soulsData.Clear();
            }
        }

        /// <summary>
        /// Returns false for every sender.
        /// </summary>
        public override bool OnClick(GameObject sender, object param)
        {
            return false;
        }

        /// <summary>
        /// Removes the pack update callback and the m_OnChangeEquipment handler, so events stop
        /// reaching this controller. It must run before the controller is discarded.
        /// </summary>
        public override void Dispose()
        {
            PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= OnSoulMountChanged;
        }

    }
    #endregion

    #region 强化弹框面板
    private partial class StrengthenExecutor : StrengthenPanel.IStrengthenPanelTab
    {
        #region 成员变量
        /// <summary>
        /// Passed to ShowStars, which does not read it. How many stars are drawn depends only on
        /// starList.
        /// </summary>
        const int maxRedStarLv = 10;

        private Transform m_MainTransform;
        private PackItemInfo m_info;
        private Transform m_itemSlot;
        private UILabel m_itemName;
        private UILabel m_itemLvNum;

        /// <summary>
        /// Filled in OnPage1 with the five star sprites of the item slot when an orange-quality
        /// item is shown.
        /// </summary>
        private List<UISprite> starList = new List<UISprite>();

        private UILabel m_strengthenLvNum;
        private UISprite m_strengthenLvNumArrow;
        private UILabel m_strengthenLvToNum;

        private UILabel m_costNum;
        private UILabel m_costmaterialNum;

        private UIButton m_StrengthenBtn;
        private UIButton m_EasyStrengthenBtn;
        /// <summary>
        /// Holds three property rows. InitComponent assigns a new array, and missing rows stay null
        /// and are skipped.
        /// </summary>
        private Transform[] propFields = new Transform[3];
        private Transform strengthenPage1;
        private Transform strengthenPage2;
        UILabel lb_btnName;
        /// <summary>
        /// Slot index of the equipment now shown, set at the end of OnPage1.
        /// </summary>
        private int m_selectedIndex;
        /// <summary>
        /// Slot index of the last request sent. OnStrenghtenRefresh redraws only when this equals
        /// m_selectedIndex. Both start at 0.
        /// </summary>
        private int m_selectedStrengthenIndex;
        private ZenvaLor.Interface.IGameSceneObj mPlayer;
        /// <summary>
        /// Compared against curReqStoneCount before a request is sent.
        /// </summary>
        private int strengthenStoneLeft;
        /// <summary>
        /// Stone and gold costs for the next level. Both are 0 when the item is at its maximum
        /// level or the next level has no config.
        /// </summary>
        private int curReqStoneCount;
        private int curReqMoneyCount;
        private GameObject artCritLabelObj;
        private GameObject objEasyStrength;
        private GameObject artStrenLabelObj;
        /// <summary>
        /// When either flag is true, the strengthen buttons open a link tip instead of sending a
        /// request.
        /// </summary>
        private bool b_moneyRequired = false;
        private bool b_stoneRequired = false;
        #endregion
        #region 构造函数
        /// <summary>
        /// A null transform is logged and construction stops there, so no components are found and
        /// no callbacks are registered. Otherwise the root is shown, its children are found, the
        /// callbacks are hooked, and the empty page is shown.
        /// </summary>
        public StrengthenExecutor(Transform strengthenTran)
        {
            if (strengthenTran == null)
            {
                LogSystem.Log("transform is null");
                return;
            }
            m_MainTransform = strengthenTran;
            m_MainTransform.gameObject.SetActive(true);
            InitComponent();
            OnStart();
        }
        #endregion

        #region 回调注册
        /// <summary>
        /// Registers four handlers: the server reply, equipment change, money change and pack
        /// update. Dispose removes the same four. The empty page stays shown until OnSelectItem
        /// receives an item.
        /// </summary>
        private void OnStart()
        {
            CustomSystem.RegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_EQUIP_STRENGTHEN, this.StrengthenCallBack);
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += OnStrenghtenRefresh;
            Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
            PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
            OnPage2();
        }

        /// <summary>
        /// Only the update type is examined. Any add, remove or change in the pack refreshes the
        /// stone cost, and other types are ignored.
        /// </summary>
        public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
        {
            switch (updataType)
            {
                case UpdataType.ADD:
                case UpdataType.REMOVE:
                case UpdataType.CHANAGE:
                    RefreshStoneCost();
                    break;
            }
        }
        #endregion

        #region 组件初始化
        /// <summary>
        /// Paths are relative to the strengthen root. Page1 is the detail view, Page2 the empty
        /// view, and StrenArtLabel holds the result labels. Most lookups leave a field null when
        /// the child is missing.
        /// </summary>
        private void InitComponent()
        {
            m_itemSlot = m_MainTransform.transform.FindChild("Page1/itemSlot");
            Transform itemNameTransform = m_MainTransform.FindChild("Page1/Labels/itemName");
            m_itemName = itemNameTransform == null ? null : itemNameTransform.GetComponent<UILabel>();
            lb_btnName = m_MainTransform.FindChild("Page1/StrengthenBtn/Label").GetComponent<UILabel>();
            Transform itemLvNumTransform = m_MainTransform.FindChild("Page1/Labels/itemLvNum");
            m_itemLvNum = itemLvNumTransform == null ? null : itemLvNumTransform.GetComponent<UILabel>();

            Transform strengthenLvNumTransform = m_MainTransform.FindChild("Page1/Labels/strengthenLabelObj/strengthenLvNum");
            m_strengthenLvNum = strengthenLvNumTransform == null ? null : strengthenLvNumTransform.GetComponent<UILabel>();
            Transform strengthenLvToNumTransform = m_MainTransform.FindChild("Page1/Labels/strengthenLabelObj/strengthenLvToNum");
            m_strengthenLvToNum = strengthenLvToNumTransform == null ? null : strengthenLvToNumTransform.GetComponent<UILabel>();
            Transform arrowTransform = m_MainTransform.FindChild("Page1/Labels/strengthenLabelObj/arrow");
            m_strengthenLvNumArrow = arrowTransform == null ? null : arrowTransform.GetComponent<UISprite>();

            // Assigns a new array and fills it in order prop_1 to prop_3. A missing row leaves a
            // null entry, which EquipPropShow and SetPropSlotContent skip.
            propFields = new UnityEngine.Transform[3];
            Transform propSlotTransform = m_MainTransform.FindChild("Page1/Labels/propSlots/prop_1");
            propFields[0] = propSlotTransform;
            propSlotTransform = m_MainTransform.FindChild("Page1/Labels/propSlots/prop_2");
            propFields[1] = propSlotTransform;
            propSlotTransform = m_MainTransform.FindChild("Page1/Labels/propSlots/prop_3");
            propFields[2] = propSlotTransform;

            Transform costNumTransform = m_MainTransform.FindChild("Page1/Cost/costNum");
            m_costNum = costNumTransform == null ? null : costNumTransform.GetComponent<UILabel>();
            Transform costmaterialNumTransform = m_MainTransform.FindChild("Page1/Cost/costmaterialNum");
            m_costmaterialNum = costmaterialNumTransform == null ? null : costmaterialNumTransform.GetComponent<UILabel>();

            Transform StrengthenBtnTransform = m_MainTransform.FindChild("Page1/StrengthenBtn");
            m_StrengthenBtn = StrengthenBtnTransform == null ? null : StrengthenBtnTransform.GetComponent<UIButton>();
            StrengthenBtnTransform = m_MainTransform.FindChild("Page1/EasyStrengthenBtn");
            m_EasyStrengthenBtn = StrengthenBtnTransform == null ? null : StrengthenBtnTransform.GetComponent<UIButton>();

            Transform artLabel = m_MainTransform.FindChild("StrenArtLabel/CritLabel");
            artCritLabelObj = artLabel == null ? null : artLabel.gameObject;
            artLabel = m_MainTransform.FindChild("StrenArtLabel/NormalLabel");
            artStrenLabelObj = artLabel == null ? null : artLabel.gameObject;
            artLabel = m_MainTransform.FindChild("StrenArtLabel/EasyStrengthen");
            objEasyStrength = artLabel == null ? null : artLabel.gameObject;

            strengthenPage1 = m_MainTransform.FindChild("Page1");
            strengthenPage2 = m_MainTransform.FindChild("Page2");
            // Caches the current player, whose Level property StrengthenRequest reads for the wing
            // cap.
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (strengthenPage1 != null)
            {
                Transform m_moneyNumTransform = strengthenPage1.FindChild("Cost/materialstone");
                UITexture coinText = m_moneyNumTransform.GetComponent<UITexture>();
                if (coinText != null)
                {
                    // Loads a fixed icon into the material texture under Cost.
                    UtilTools.SetMainTexture(coinText, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "201/PItem2010001"));
                }
            }
        }
        #endregion

        #region 数据刷新
        /// <summary>
        /// Stores the item in m_info, which the tips panel and StrengthenRequest read later. A null
        /// item shows the empty page, and a non-null one draws the detail page.
        /// </summary>
        public void OnSelectItem(int index, PackItemInfo packinfo)
        {
            m_info = packinfo;
            if (packinfo == null)
            {
                OnPage2();
            }
            else
            {
                OnPage1(packinfo);
            }
        }

        /// <summary>
        /// Builds a pooled OK prompt with text UI110020 and adds it to the given view. Nothing is
        /// added if the view is not a SystemText.
        /// </summary>
        public void OnCallSystemText(IView view, params object[] args)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = false;
            data.content = TextManager.GetString("UI110020");
            data.style = PromptType.Style.OK;
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            SystemText systemText = view as SystemText;
            if (systemText != null)
            {
                systemText.AddText(data);
            }
        }

        /// <summary>
        /// Fills the tips panel with m_info at the Over position. Other view types are ignored.
        /// </summary>
        public void OnCallEquipmentTipsPanel(IView view, params object[] args)
        {
            EquipmentTipsPanel oldGemTips = view as EquipmentTipsPanel;
            if (oldGemTips != null)
            {
                oldGemTips.InitTipsPanel(m_info, (int)BaseTipsPanel.TipsPosition.Over, new object[0]);
            }
        }
        #endregion

        //传一个参数，第一个参数为点击的对象
        private void Execu_CallBack_LinkTipPanel(IView view, params object[] args)
        {
            // Needs a view and at least one argument. The first argument must be the clicked
            // UIButton, whose world position anchors the link panel.
            if (view == null || args == null)
                return;

            if (args.Length < 1)
            {
                return;
            }

            LinkTipPanel panel = view as LinkTipPanel;
            UIButton btn = args[0] as UIButton;

            if (panel != null && btn != null)
            {
                panel.ClickPositon = btn.transform.position;
                panel.SourcePaneName = "StrengthenPanel";
            }
        }

        /// <summary>
        /// 点击按钮back事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="param"></param>
        public void OnClick(GameObject sender, object param)
        {
            // Both strengthen buttons share a 0.3 s cooldown check. If a shortage flag is set, a
            // link tip opens instead of a request. A stone shortage takes precedence over a gold
            // shortage, and a gold shortage also shows prompt UI110020. Without shortages, the
            // normal button sends type 0 and the easy button sends type 1.
            if (sender == m_StrengthenBtn.gameObject || sender == m_EasyStrengthenBtn.gameObject)
            {
                UIButton sendBtn = sender.GetComponent<UIButton>();
                if (Instance.Get<ButtonCoolTimerManager>().Click(sendBtn, 0.3f))
                {
                    LinkVo linkData = null;
                    if (b_moneyRequired || b_stoneRequired)
                    {
                        if (b_stoneRequired)
                        {
                            // Stone shortage: looks up the link for a fixed item id.
                            linkData = LinkDataManager.GetLinkByTypeAndConfigID((int)LinkType.ITEM, "Item2010001");
                        }
                        else if (!b_stoneRequired && b_moneyRequired)
                        {
                            // Gold shortage: looks up the link for refineCopperID and also shows
                            // the text prompt.
                            linkData = LinkDataManager.GetLinkByTypeAndConfigID((int)LinkType.ITEM, refineCopperID);
                            if (!GUIManager.HasView<SystemText>())
                            {
                                GUIManager.ShowView<SystemText>();
                            }
                            GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                        }
                        // With no link data the click ends here, before the button sound plays.
                        if (linkData == null)
                        {
                            return;
                        }
                        // The create callback is queued with the button as its argument, so a
                        // newly created LinkTipPanel gets its position and source name.
                        GUIManager.CallCreateViewFunc<LinkTipPanel>(Execu_CallBack_LinkTipPanel, sendBtn);

                        if (!GUIManager.HasView<LinkTipPanel>())
                        {
                            GUIManager.ShowView<LinkTipPanel>(linkData);
                        }
                    }
                    else
                    {
                        // Request type 0 is sent for the normal button and 1 for the easy one.
                        if (sender == m_StrengthenBtn.gameObject)
                        {
                            StrengthenRequest(0);
                        }
                        else if (sender == m_EasyStrengthenBtn.gameObject)
                        {
                            StrengthenRequest(1);
                        }
                    }
                    SoundControl.PlayUIAudio((int)SoundAudioID.COMMON_BUTTON);
                }
            }
            else if (sender == m_itemSlot.gameObject)
            {
                // Any open tips panel is destroyed first, so the panel is rebuilt and then filled
                // with m_info.
                if (GUIManager.GetView<EquipmentTipsPanel>("EquipmentTipsPanel") != null)
                {
                    GUIManager.DestroyView<EquipmentTipsPanel>();
                }
                GUIManager.ShowView<EquipmentTipsPanel>();
                GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanel);
                SoundControl.PlayUIAudio((int)SoundAudioID.WEAPON_TIPS);
            }
        }

        #region 功能实现
        /// <summary>
        /// Identifies this tab as STRENGTHEN.
        /// </summary>
        public TABNAME GetTabType
        {
            get
            {
                return TABNAME.STRENGTHEN;
            }
        }
        /// <summary>
        /// Removes the four handlers added in OnStart and hides the root. It pairs with a
        /// constructor call that completed; a constructor that stopped on a null transform
        /// registered nothing.
        /// </summary>
        public void Dispose()
        {
            CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_EQUIP_STRENGTHEN, this.StrengthenCallBack);
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= OnStrenghtenRefresh;
            Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
            PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
            m_MainTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Draws the detail page for one item. Orange quality shows the red stage sprite and stars,
        /// and other qualities hide both. Then it shows the name, the maximum level, the current
        /// level and the next level, along with costs and properties. At or above the maximum,
        /// costs are 0 and the next level is hidden. m_selectedIndex is set last.
        /// </summary>
        private void OnPage1(PackItemInfo packinfo)
        {
            strengthenPage1.gameObject.SetActive(true);
            strengthenPage2.gameObject.SetActive(false);
            ItemObjectShow.SingleItemShow(packinfo, m_itemSlot);

            if (packinfo.quality == (int)ItemQuality.orange)
            {
                Transform scriptTransform = m_itemSlot.FindChild("script");
                if (scriptTransform != null)
                {
                    // The sprite is named by the stage number, so stage 3 selects sprite "3".
                    // Stage 0 hides the sprite.
                    if (packinfo.redStageLevel > 0)
                    {
                        scriptTransform.gameObject.SetActive(true);
                        UISprite spriteScript = scriptTransform.FindChild("jieshu").GetComponent<UISprite>();
                        if (spriteScript != null)
                        {
                            spriteScript.spriteName = packinfo.redStageLevel.ToString();
                            spriteScript.MakePixelPerfect();
                        }
                    }
                    else
                    {
                        scriptTransform.gameObject.SetActive(false);
                    }
                }
                Transform starTransform = m_itemSlot.FindChild("Star");
                if (starTransform != null)
                {
                    starTransform.gameObject.SetActive(true);
                    // starList is rebuilt with five sprites only when the Star child exists.
                    // Otherwise it keeps what it held before, and nothing is drawn while it is
                    // empty.
                    starList.Clear();
                    UISprite star = starTransform.FindChild("star1").GetComponent<UISprite>();
                    starList.Add(star);
                    star = starTransform.FindChild("star2").GetComponent<UISprite>();
                    starList.Add(star);
                    star = starTransform.FindChild("star3").GetComponent<UISprite>();
                    starList.Add(star);
                    star = starTransform.FindChild("star4").GetComponent<UISprite>();
                    starList.Add(star);
                    star = starTransform.FindChild("star5").GetComponent<UISprite>();
                    starList.Add(star);
                }
                if (starList.Count > 0)
                {
                    ShowStars(packinfo.redStarLevel, maxRedStarLv, starList);
                }
            }
            else
            {
                Transform scriptTransform = m_itemSlot.FindChild("script");
                if (scriptTransform != null)
                {
                    scriptTransform.gameObject.SetActive(false);
                }

                Transform starTransform = m_itemSlot.FindChild("Star");
                if (starTransform != null)
                {
                    starTransform.gameObject.SetActive(false);
                }
            }

            m_itemName.text = LabelTool.Quality(TextManager.GetNameString(packinfo.itemId), packinfo.quality);
            // The level cap comes from the item id and quality.
            int maxStrenLvByRoleLv = EquipStrengthenConfiger.GetEquipStrenMaxLv(packinfo.itemId, packinfo.quality);
            m_itemLvNum.text = string.Format(TextManager.GetUIString("UI600026"), maxStrenLvByRoleLv.ToString());
            // The current level belongs to the equipment box at packinfo.index, not to the item
            // itself.
            int currentLv = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(packinfo.index);
            // For example, a cap of 30 with a current level of 30 takes this branch, zeroes the
            // costs and hides the arrow and the next level.
            if (currentLv >= maxStrenLvByRoleLv)
            {
                curReqMoneyCount = 0;
                curReqStoneCount = 0;
                RefreshCoinCost();
                RefreshStoneCost();

                m_strengthenLvNum.text = string.Format(TextManager.GetUIString("UI600026"), currentLv.ToString());
                m_strengthenLvNumArrow.gameObject.SetActive(false);
                m_strengthenLvToNum.gameObject.SetActive(false);

                EquipPropShow(packinfo, currentLv, true);
            }
            else
            {
                m_strengthenLvNumArrow.gameObject.SetActive(true);
                m_strengthenLvToNum.gameObject.SetActive(true);

                m_strengthenLvNum.text = string.Format(TextManager.GetUIString("UI600026"), currentLv.ToString());
                // For example, a current level of 12 shows 12 with an arrow to 13.
                m_strengthenLvToNum.text = string.Format(TextManager.GetUIString("UI600026"), (currentLv + 1).ToString());

                EquipPropShow(packinfo, currentLv, false);
                // Costs are keyed by the target level. Level 12 reads the config for 13, and a
                // missing entry gives zero costs.
                EquipStrengthenData strenData = EquipStrengthenConfiger.GetStrengthenInfo(currentLv + 1);
                if (strenData != null)
                {
                    curReqMoneyCount = strenData.reqMoney;
                    curReqStoneCount = strenData.reqMaterial;
                }
                else
                {
                    curReqMoneyCount = 0;
                    curReqStoneCount = 0;
                }

                RefreshCoinCost();
                RefreshStoneCost();
            }

            m_selectedIndex = packinfo.index;
        }

        /// <summary>
        /// Null checks let this run even when InitComponent found no pages.
        /// </summary>
        private void OnPage2()
        {
            if (strengthenPage1 != null)
            {
                strengthenPage1.gameObject.SetActive(false);
            }
            if (strengthenPage2 != null)
            {
                strengthenPage2.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Every sprite is reset to xing1 first, then the first curStarLv sprites are set to xing3.
        /// For example, curStarLv 2 gives two xing3 and three xing1. Levels beyond
        /// starList.Count are not drawn. maxStarLv is not read.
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
        /// Hides all three rows, then shows up to three base properties. Each one adds the
        /// strengthen bonus for currentLv and for currentLv + 1. Attack "100~120" with bonuses 5
        /// and 8 shows "105-125" and "108-128". Other properties are integers plus the bonus. The
        /// loop stops as soon as a bonus list runs short, leaving earlier rows drawn. At max level
        /// the next value is blanked.
        /// </summary>
        private void EquipPropShow(PackItemInfo packinfo, int currentLv, bool isMaxLv)
        {
            for (int i = 0; i < propFields.Length; i++)
            {
                if (propFields[i] != null)
                {
                    propFields[i].gameObject.SetActive(false);
                }
            }
            //装备基础属性
            List<object> basePropLists = UtilsProp.GetEquipBaseProperty(packinfo.itemId, packinfo.quality);
            //现有强化属性
            List<object> curPropLists = UtilsProp.GetEquipStrengthenIncrementByLv(packinfo, currentLv);
            //下一级强化属性
            List<object> nextPropLists = UtilsProp.GetEquipStrengthenIncrementByLv(packinfo, currentLv + 1);
            // An item with no base properties keeps every row hidden.
            if (basePropLists.Count == 0)
            {
                LogSystem.Log("equip does not have base prop.");
                return;
            }
            int propCount = basePropLists.Count;
            if (propCount >= 3)
            {
                propCount = 3;
            }

            // At level 0 the current bonus stays 0 and the current bonus list is not read.
            bool isLv1 = currentLv == 0 ? true : false;
            for (int i = 0; i < propCount; i++)
            {
                if (i >= propFields.Length)
                {
                    break;
                }
                BasePackInfo baseProp = (BasePackInfo)basePropLists[i];
                string propName = UtilTools.StringBuilder(TextManager.GetUIString(baseProp.ValueName), TextManager.GetUIString("Colon"));
                string curPropValue = baseProp.ValueNum;
                int curAddInStrenProp = 0;
                if (!isLv1)
                {
                    if (curPropLists.Count <= i)
                    {
                        // A short current bonus list ends the loop, so only earlier rows stay
                        // shown.
                        break;
                    }
                    BasePackInfo curProp = (BasePackInfo)curPropLists[i];
                    curAddInStrenProp = UtilTools.IntParse(curProp.ValueNum);
                }
                // A short next bonus list ends the method with the same effect.
                if (i >= nextPropLists.Count)
                {
                    return;
                }
                BasePackInfo nextProp = (BasePackInfo)nextPropLists[i];
                int nextAddInStrenProp = UtilTools.IntParse(nextProp.ValueNum);
                string curPropEffect = string.Empty;
                string nextPropEffect = string.Empty;
                if (baseProp.ValueName.Equals("Attack"))
                {
                    // Attack must hold exactly two parts split by '~'. Any other form leaves both
                    // values empty, so only the name and an empty number are shown.
                    string[] arr = curPropValue.Split('~');
                    if (arr.Length == 2)
                    {
                        int curMin = UtilTools.IntParse(arr[0]) + curAddInStrenProp;
                        int curMax = UtilTools.IntParse(arr[1]) + curAddInStrenProp;
                        curPropEffect = UtilTools.StringBuilder(curMin.ToString(), "-", curMax.ToString());

                        int nextMin = UtilTools.IntParse(arr[0]) + nextAddInStrenProp;
                        int nextMax = UtilTools.IntParse(arr[1]) + nextAddInStrenProp;
                        nextPropEffect = UtilTools.StringBuilder(nextMin.ToString(), "-", nextMax.ToString());
                    }
                }
                else
                {
                    curPropEffect = (UtilTools.IntParse(curPropValue) + curAddInStrenProp).ToString();
                    nextPropEffect = (UtilTools.IntParse(curPropValue) + nextAddInStrenProp).ToString();
                }
                if (isMaxLv)
                {
                    nextPropEffect = string.Empty;
                }
                SetPropSlotContent(propFields[i], propName, curPropEffect, nextPropEffect);
            }
        }

        /// <summary>
        /// Shows a row with its name and current value. An empty next value hides both the arrow
        /// and the next label; otherwise both are shown with that value.
        /// </summary>
        private void SetPropSlotContent(Transform slot, string propName, string curPropValue, string nextPropValue)
        {
            if (slot == null)
            {
                return;
            }
            slot.gameObject.SetActive(true);
            UILabel propLb = slot.FindChild("propLabel").GetComponent<UILabel>();
            propLb.text = propName;
            propLb.gameObject.SetActive(true);
            UILabel curPropLb = slot.FindChild("propNum").GetComponent<UILabel>();
            curPropLb.text = curPropValue;
            UISprite arrow = slot.FindChild("arrow").GetComponent<UISprite>();
            UILabel nextProplb = slot.FindChild("propAddNum").GetComponent<UILabel>();
            if (string.IsNullOrEmpty(nextPropValue))
            {
                arrow.gameObject.SetActive(false);
                nextProplb.gameObject.SetActive(false);
            }
            else
            {
                arrow.gameObject.SetActive(true);
                nextProplb.gameObject.SetActive(true);
                nextProplb.text = nextPropValue;
            }
        }

        /// <summary>
        /// Prompt UI600011 under title UI600010, shown by ShowMaxLvErrorTip when the level cap
        /// blocks a request.
        /// </summary>
        private void OnCallSystemText1(IView view, params object[] args)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = false;
            data.title = TextManager.GetUIString("UI600010");
            data.content = TextManager.GetUIString("UI600011");
            data.style = PromptType.Style.OK;
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            SystemText systemText = view as SystemText;
            if (systemText != null)
            {
                systemText.AddText(data);
            }
        }

        /// <summary>
        /// Prompt UI600027, shown when there are not enough stones.
        /// </summary>
        private void OnCallSystemText2(IView view, params object[] args)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = false;
            data.title = TextManager.GetUIString("UI600010");
            data.content = TextManager.GetUIString("UI600027");
            data.style = PromptType.Style.OK;
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            SystemText systemText = view as SystemText;
            if (systemText != null)
            {
                systemText.AddText(data);
            }
        }

        /// <summary>
        /// Prompt UI600012, shown when there is not enough gold.
        /// </summary>
        private void OnCallSystemText3(IView view, params object[] args)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = false;
            data.title = TextManager.GetUIString("UI600010");
            data.content = TextManager.GetUIString("UI600012");
            data.style = PromptType.Style.OK;
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            SystemText systemText = view as SystemText;
            if (systemText != null)
            {
                systemText.AddText(data);
            }
        }

        /// <summary>
        /// Makes sure a SystemText view exists, then adds the level cap prompt to it.
        /// </summary>
        private void ShowMaxLvErrorTip()
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
        }

        /// <summary>
        /// Checks in order: a selected item, an equipment config, the level cap, stones, then gold.
        /// The first check that fails stops the request. Wings are capped at the player's level, so
        /// a wing at 40 with a player at 40 is blocked. Other types use CanStrenEquip. Only when
        /// all checks pass is the message sent and the slot recorded.
        /// </summary>
        private void StrengthenRequest(int nStrengthenType)
        {
            if (m_info == null)
            {
                return;
            }
            int mLevel = 0;
            mPlayer.QueryPropInt("Level", ref mLevel);
            int currentLv = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(m_selectedIndex);
            EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(m_info.itemId);
            if (equipInfo == null)
            {
                return;
            }
            if (equipInfo.strEquipType.Equals("Wing"))
            {
                if (currentLv >= mLevel)
                {
                    ShowMaxLvErrorTip();
                    return;
                }
            }
            else
            {
                string strTipText = string.Empty;
                if (!EquipStrengthenConfiger.CanStrenEquip(equipInfo.iLimitLevel, m_info.quality, currentLv, ref strTipText))
                {
                    ShowMaxLvErrorTip();
                    return;
                }
            }
            // These are the cached costs from the last OnPage1 and the last stone refresh.
            if (strengthenStoneLeft < curReqStoneCount)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
                return;
            }
            if (Instance.Get<MoneyData>().MGold < curReqMoneyCount)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText3);
                return;
            }
            // The message carries the request type (0 normal, 1 easy) and the equipment slot
            // index.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_EQUIP_STRENGTHEN, nStrengthenType, m_selectedIndex);
            m_selectedStrengthenIndex = m_selectedIndex;
        }

        /// <summary>
        /// Reads four ints in the order StrengthenCallBack passes them: the reply count, normalVal,
        /// yun_mo and sheng_cun. On success, normalVal 1 shows the one-level label and a larger
        /// value shows the crit label. When actionVal is above 4, the easy display runs instead.
        /// The upgrade effect is spawned under the item slot either way.
        /// </summary>
        private void CallSystemTextStrengthenCallBack(IView view, params object[] args)
        {
            if (args != null)
            {
                // StrengthenCallBack always passes four boxed ints, so these unboxing casts match.
                int actionVal = (int)args[0];
                int normalVal = (int)args[1];
                int yun_mo = (int)args[2];
                int sheng_cun = (int)args[3];
                SystemText systemText = view as SystemText;
                if (systemText != null)
                {
                    if (actionVal == (int)CustomDef.SResult.GD_Strengthen_Success)
                    {
                        if (normalVal == 1)
                        {
                            DisplayStrenOneLv();
                        }
                        else if (normalVal > 1)
                        {
                            DisplayStrenCritLabel(normalVal);
                        }

                        SoundControl.PlayUIAudio((int)SoundAudioID.STRENGTHEN);
                    }
                    else if (actionVal > 4)
                    {
                        EasyStrengthDisplay(yun_mo, sheng_cun);
                    }

                    Vector3 position = Vector3.zero;
                    position.x = 300;
                    position.y = 300;
                    position.z = 300;
                    UtilTools.InstantiateUIEffectLayer(m_itemSlot, "UI_shengji", position);
                }
            }
        }

        /// <summary>
        /// Reads the server reply. Three entries fill only normalVal from index 2, and more than
        /// four also fill yun_mo and sheng_cun from indexes 3 and 4. Four entries, or fewer than
        /// three, leave all three at 0. The entry count is then passed on as the first argument.
        /// </summary>
        private void StrengthenCallBack(SysUtils.VarList args)
        {
            if (args == null)
            {
                return;
            }
            int length = args.GetCount();
            int normalVal = 0;
            int yun_mo = 0;
            int sheng_cun = 0;
            if (length == 3)
            {
                normalVal = args.GetInt(2);
            }
            else if (length > 4)
            {
                normalVal = args.GetInt(2);
                yun_mo = args.GetInt(3);
                sheng_cun = args.GetInt(4);
            }
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(CallSystemTextStrengthenCallBack, length, normalVal, yun_mo, sheng_cun);
        }

        /// <summary>
        /// The index argument is not read. Only a redraw for the slot of the last request goes
        /// ahead, and missing equipment switches to the empty page.
        /// </summary>
        private void OnStrenghtenRefresh(int index)
        {
            if (m_selectedStrengthenIndex != m_selectedIndex)
            {
                return;
            }
            PackItemInfo info = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(m_selectedIndex);
            if (info == null)
            {
                OnPage2();
                return;
            }
            OnPage1(info);
        }

        /// <summary>
        /// Any change to a money record refreshes the gold cost.
        /// </summary>
        private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
        {
            if (this == null)
            {
                return;
            }
            RefreshCoinCost();
        }
        #endregion
    }
    #endregion
}
