/*
 * Drives the gem part of the strengthen panel through three child controllers. Each controller's
 * OnClick override returns whether it handled the click. GemSlotsPanelController reacts to clicks
 * on an equipment's gem slots and the equipment icon; it raises a slot-selection callback and
 * shows a cost prompt for the locked fifth slot. GemPackController fills a grid with the player's
 * jewel items, grouped and sorted against the current equipment box, and reports the chosen gem's
 * id and uid. ActionPanelController takes a selection through SetDataInfo, shows the gem's
 * properties and cost, and binds its two buttons to upgrade, remove or mount requests. Those
 * requests check conditions locally before sending a custom command or opening the upgrade panel.
 */
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

/// <summary>
/// 装备面板
/// </summary>
public partial class StrengthenPanel : IView {

    /// <summary>
    /// 宝石孔面板
    /// </summary>
    partial class GemSlotsPanelController : IStrenChildPanelController {
        /// <summary>
        /// Callback signature for slot selection; it receives the selected slot index after OnClick
        /// has assigned SelectIndex.
        /// </summary>
        public delegate void OnSelectGemSlot(int index);

        /// <summary>
        /// LOCK makes any slot click reset SelectIndex to 0 instead of selecting; NORMAL lets
        /// clicks on filled slots change the selection.
        /// </summary>
        public enum STATE {
            /// <summary>
            /// 未合成第二颗宝石
            /// </summary>
            LOCK,

            /// <summary>
            /// 可操作状态
            /// </summary>
            NORMAL
        }

        /// <summary>
        /// Per-slot data keyed by the slot's Transform in m_DicSlotInfo: the slot index and the
        /// pack item sitting in it, which OnClick treats as an empty slot when null.
        /// </summary>
        private struct SlotInfo {
            public int index;
            public PackItemInfo itemInfo;
        }

        /// <summary>
        /// Returns true when the click belongs to this panel (a gem slot or the equipment icon),
        /// and false otherwise so another controller can take it. A fifth-slot click runs its own
        /// branch first and then still falls through to the slot lookup below.
        /// </summary>
        public override bool OnClick(GameObject sender, object param) {
            if (sender == m_gemSolt_5.gameObject) {
                // GemPackController.RefreshPackData reads this flag to pick the special-first
                // sort, so it must be set before the refresh on the next line. Any other sender
                // clears it in the else branch without rebuilding the grid.
                isClickFifthGem = true;
                //更新左侧全部宝石
                gemPackController.RefreshPackData();
                // An active backPic1 under the slot's itemFrame marks the fifth slot as still
                // locked; only then is the unlock cost prompt shown.
                Transform k_gemSolt5_locked = sender.transform.FindChild("itemFrame/backPic1");
                if (k_gemSolt5_locked.gameObject.activeSelf) {
                    string k_specialGemCost = GameConfigManager.GetConfigDataById("SpecialGemCost");
                    string[] i_specialGemCosts = k_specialGemCost.Split(',');
                    // The config value must split into exactly 11 comma-separated costs, one per
                    // equipment index; otherwise the click is reported as unhandled and no prompt
                    // appears.
                    if (i_specialGemCosts == null || i_specialGemCosts.Length != 11) {
                        return false;
                    }
                    string content = string.Empty;
                    // Costs are picked by equipment index counted from 1, so i_equipIndex 3 reads
                    // entry [2]; i_equipIndex has to lie in 1 to 11 here.
                    content = TextManager.GetString("UI19011", i_specialGemCosts[i_equipIndex - 1]);
                    // The prompt object is taken from the pool, filled with title, content and a
                    // cancel style, and handed to SystemPrompt; ConfirmQuit runs when the player
                    // confirms.
                    PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    prompt.layer = 3;
                    prompt.title = TextManager.GetUIString("UI50022");
                    prompt.content = content;
                    prompt.style = PromptType.Style.CANCEL;
                    prompt.callback_ok = new PromptType.CallFunction(ConfirmQuit);//点击确定后回调的方法                
                    // An already open SystemPrompt is destroyed first so that ShowView builds it
                    // afresh with this prompt.
                    if (GUIManager.HasView<SystemPrompt>()) {
                        GUIManager.DestroyView<SystemPrompt>();
                    }
                    GUIManager.ShowView<SystemPrompt>(prompt);
                }
            } else {
                isClickFifthGem = false;
            }
            //点击的是宝石孔
            if (m_DicSlotInfo.ContainsKey(sender.transform)) {
                SoundControl.PlayUIAudio(1); 
                // Slot clicks always play the click sound, even in LOCK state or when the slot is
                // already selected.
                switch (state_GemSlots) {
                    case STATE.LOCK:
                        SelectIndex = 0;
                        break;
                    case STATE.NORMAL:
                        SlotInfo slotInfo = m_DicSlotInfo[sender.transform];
                        PackItemInfo itemInfo = slotInfo.itemInfo;

                        // Re-clicking the selected slot does nothing. Clicking an empty slot
                        // records its Transform in m_selectedSlotTrans but returns before
                        // SelectIndex changes or the callback fires, so the previous selection
                        // index stays in effect.
                        if (SelectIndex != slotInfo.index) {
                            m_selectedSlotTrans = sender.transform;

                            if (itemInfo == null) {
                                return true;
                            }
                            SelectIndex = slotInfo.index;
                            if (null != onSelectGemSlot) {
                                // Listeners receive m_selectedSlotIndex, read after SelectIndex
                                // has been assigned, not slotInfo.index directly.
                                onSelectGemSlot(m_selectedSlotIndex);
                            }
                        }
                        break;
                }
                return true;
            }
            //点击的是装备
            if (sender == m_mainEquip.gameObject) {
                // Without equipment data the click is still claimed by returning true, but no tips
                // panel opens.
                if (null != m_equipData) {
                    // Any open tips panel is destroyed and shown again; its content is filled by
                    // OnCallEquipmentTipsPanel through CallViewFunc once the view exists.
                    if (null != GUIManager.GetView<EquipmentTipsPanel>("EquipmentTipsPanel")) {
                        GUIManager.DestroyView<EquipmentTipsPanel>();
                    }
                    GUIManager.ShowView<EquipmentTipsPanel>();
                    GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanel);
                    SoundControl.PlayUIAudio(1);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// CallViewFunc callback that fills the tips panel with the current equipment and the mode
        /// value 4; it does nothing if the view is not an EquipmentTipsPanel.
        /// </summary>
        public void OnCallEquipmentTipsPanel(IView view, params object[] args) {
            EquipmentTipsPanel panel = view as EquipmentTipsPanel;
            if (null != panel) {
                panel.InitTipsPanel(m_equipData, 4);
            }
        }

        /// <summary>
        /// Removes the equipment-change handler. The finalizer below only drops references, so the
        /// event subscription ends only through Dispose.
        /// </summary>
        public override void Dispose() {
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= OnDataChange;
        }
        /// <summary>
        /// Runs on garbage collection; it only nulls cached widget references and empties the slot
        /// dictionary.
        /// </summary>
        ~GemSlotsPanelController() {
            m_gemSlot_1 = null;
            m_gemSlot_2 = null;
            m_gemSlot_3 = null;
            m_gemSlot_4 = null;
            m_gemSolt_5 = null;
            lb_equipName = null;
            m_mainEquip = null;
            m_selectFrame = null;
            if (m_DicSlotInfo != null) m_DicSlotInfo.Clear();
            m_selectedSlotTrans = null;
        }
    }


    /// <summary>
    /// 操作面板
    /// </summary>
    class ActionPanelController : IStrenChildPanelController {

        /// <summary>
        /// Chooses which actions SetDataInfo binds: GEMSLOT pairs upgrade with removal of a gem in
        /// the equipment, GEMPACK pairs upgrade with mounting a pack gem. NONE leaves the buttons,
        /// handlers and cost from the previous call untouched while still redrawing the info and
        /// cost labels.
        /// </summary>
        public enum STYLE {
            NONE,
            GEMSLOT, //镶嵌
            GEMPACK, //合成
        }

        /// <summary>
        /// Raised by OnMountRequst with the slot index the mount targeted, which is 5 for special
        /// gems and otherwise the first empty slot.
        /// </summary>
        public delegate void OnMountEvent(int mountIndex);
        public OnMountEvent onMountEvent;

        /// <summary>
        /// Parameterless handler type for the two function buttons.
        /// </summary>
        delegate void OnBtnClick();

        private Transform m_Btn_1;
        private UILabel lb_Btn_1;
        private Transform m_Btn_2;
        private UILabel lb_Btn_2;

        private Transform m_InfoLabelObj;
        private UILabel lb_InfoLabel;
        private Transform m_CostLabelObj;
        private UILabel lb_CostLabel;

        /// <summary>
        /// Handlers assigned by SetDataInfo according to STYLE and called from OnClick; they stay
        /// null until the first GEMSLOT or GEMPACK call.
        /// </summary>
        private OnBtnClick eventBtn_1;
        private OnBtnClick eventBtn_2;

        /// <summary>
        /// Current selection stored by SetDataInfo: jewel config id, slot position within the
        /// equipment box and pack unique id. The request handlers read these fields instead of
        /// taking parameters, and the removal check treats a slot position of 0 as no selection.
        /// </summary>
        private string m_gemId;
        private int m_gemIndex;
        private string m_gemUid;

        /// <summary>
        /// If the root is null or a child lookup fails, the error is logged and the object stays
        /// with whatever fields were assigned. Later calls that touch those widgets need them to be
        /// present.
        /// </summary>
        public ActionPanelController(Transform t) : base(t) {
            if (t == null || !AssignTransform()) {
                LogSystem.Log("GemMountExecutor init error;");
                return;
            }
        }

        /// <summary>
        /// 分配控件对象
        /// </summary>
        /// <returns></returns>
        bool AssignTransform() {
            if (m_MainTransform == null) return false;

            // A missing child makes FindChild return null, and the next FindChild or GetComponent
            // call on it throws NullReferenceException; the catch turns that into false. Fields
            // found before the failure stay assigned.
            try {
                m_Btn_1 = m_MainTransform.FindChild("FunBtn_1");
                m_Btn_2 = m_MainTransform.FindChild("FunBtn_2");

                lb_Btn_1 = m_Btn_1.FindChild("Label").GetComponent<UILabel>();
                lb_Btn_2 = m_Btn_2.FindChild("Label").GetComponent<UILabel>();

                m_InfoLabelObj = m_MainTransform.FindChild("InfoLabel");
                lb_InfoLabel = m_InfoLabelObj.FindChild("PropLabel").GetComponent<UILabel>();
                m_CostLabelObj = m_MainTransform.FindChild("CostLabel");
                lb_CostLabel = m_CostLabelObj.FindChild("coinNum").GetComponent<UILabel>();
            }
            catch {
                LogSystem.Log("GemMountExecutor AssignTransform error;");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Equipment box index used by removal, mounting and the equipment upgrade panel; a value
        /// of 0 makes OnExtirpationRequst refuse.
        /// </summary>
        private int m_equipIndex;
        /// <summary>
        /// Cost of the action bound to button 2. It is recomputed only for GEMSLOT or GEMPACK and
        /// compared with the player's gold by the request handlers.
        /// </summary>
        private int operationCost;
        
        /// <summary>
        /// 当前装备的index
        /// </summary>
        public void SetEquipIndex(int equipIndex) {
            m_equipIndex = equipIndex;
        }

        /// <summary>
        /// 宝石信息
        /// </summary>
        /// <param name="gemId">id</param>
        /// <param name="index">宝石位置</param>
        public void SetDataInfo(STYLE style, string gemId = "", int index = 0,string uid = "") {
            // Stores the selection first so that the handlers bound below act on this gem; this
            // must be called before any button click has meaning.
            m_gemId = gemId;
            m_gemIndex = index;
            m_gemUid = uid;

            // itemInfo is null when the id has no jewel entry, and in that case both style
            // branches fall back to a cost of 0.
            JewelItemInfo itemInfo = ItemManager.GetJewelItemInfo(m_gemId);
            // With no gem, only the cost line stays visible; both branches keep the cost label
            // shown.
            if (string.IsNullOrEmpty(gemId)) {
                m_InfoLabelObj.gameObject.SetActive(false);
                m_CostLabelObj.gameObject.SetActive(true);
            }
            else {
                m_InfoLabelObj.gameObject.SetActive(true);
                m_CostLabelObj.gameObject.SetActive(true);

                string gemDes = string.Empty;
                string propsText = string.Empty;
                // Ordinary gems (isSpecial 0) list each base property as name+value. Special gems
                // take their whole property text from TextManager.GetPropsString.
                if (itemInfo.isSpecial == 0) {
                    List<object> propList = UtilsProp.GetJewelBaseProperty(m_gemId);
                    if(propList != null && propList.Count > 0)
                    {
                        for (int i = 0; i < propList.Count; i++)
                        {
                            BasePackInfo propInfo = propList[i] as BasePackInfo;
                            // Damage-rate properties are stored scaled by 100 and shown as
                            // percentages: a ValueNum of 250 becomes 2.5 and the text +2.5%. Other
                            // properties show the raw value.
                            if (propInfo.ValueName == "AddDamageRate" ||
                                propInfo.ValueName == "DecDamageRate")
                            {
                                string propValue = (UtilTools.FloatParse(propInfo.ValueNum) / 100f).ToString();
                                propsText = propsText + TextManager.GetUIString(propInfo.ValueName) + "+" + propValue + "%" + " ";
                            }
                            else {
                                propsText = propsText + TextManager.GetUIString(propInfo.ValueName) + "+" + propInfo.ValueNum + " ";
                            }
                        }
                    }
                    
                } else {
                    propsText = TextManager.GetPropsString(m_gemId);
                }
                // The final text is the gem name, a space, then the property text, with a trailing
                // space after each property.
                gemDes = gemDes + TextManager.GetNameString(m_gemId) + " " + propsText;
                lb_InfoLabel.text = gemDes;
            }

            // Button 1 opens the upgrade panel in both styles. Button 2 removes a gem from the
            // equipment or mounts a pack gem, and the cost shown is that action's cost.
            if (style == STYLE.GEMSLOT) {
                lb_Btn_1.text = TextManager.GetUIString("UI600034");
                eventBtn_1 = OnCompoundEquipGem;

                lb_Btn_2.text = TextManager.GetUIString("UI600033");
                eventBtn_2 = OnExtirpationRequst;

                if (itemInfo != null) {
                    operationCost = itemInfo.iExtirpateCost;
                } else {
                    operationCost = 0;
                }
            } else if (style == STYLE.GEMPACK) {
                lb_Btn_1.text = TextManager.GetUIString("UI600034");
                eventBtn_1 = OnCompoundPackGem;

                eventBtn_2 = OnMountRequst;
                lb_Btn_2.text = TextManager.GetUIString("UI600030");
                if (itemInfo != null) {
                    operationCost = itemInfo.iMountCost;
                } else {
                    operationCost = 0;
                }
            }

            // A shortfall is marked by prefixing the amount with the NGUI red color tag: a cost of
            // 500 with 300 gold shows [FF0000]500 after the label text.
            string moneyStr = operationCost.ToString();
            if (Instance.Get<MoneyData>().MGold < operationCost) {
                moneyStr = "[FF0000]" + moneyStr;
            }
            lb_CostLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI100005"),moneyStr);
        }

        /// <summary>
        /// CallViewFunc callback that posts one message to the SystemText view. It needs exactly
        /// one argument, the message string, which ends up as the prompt content because it is
        /// assigned after the default text.
        /// </summary>
        void OnCallSystemText(IView view, params object[] args) {
            if (args == null || args.Length != 1) return;
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.top = false;
            prompt.content = TextManager.GetString("UI600041");
            prompt.content = (string)args[0];
            prompt.style = PromptType.Style.OK;
            SystemText panel = view as SystemText;
            if (panel != null) {
                panel.AddText(prompt);
            }
        }

        /// <summary>
        /// 卸下宝石请求
        /// </summary>
        void OnExtirpationRequst() {
            // All three selection values must be set. Otherwise a hint is shown through
            // SystemText, which is opened first if needed so that CallViewFunc has a view to call
            // into; the same pattern repeats in every handler below.
            if (m_equipIndex == 0 || m_gemIndex == 0 || string.IsNullOrEmpty(m_gemId)) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI600041"));
                return;
            }

            // With too little gold, the coin source link and a message are both shown, and nothing
            // is sent.
            if (Instance.Get<MoneyData>().MGold < operationCost) {
                OnFetchCoin();
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI110020"));
                return;
            }

            // Sends the inlay command with sub-code 3, followed by the equipment box index and the
            // gem slot index.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY, 3, m_equipIndex, m_gemIndex);
        }

        /// <summary>
        /// 巩固请求
        /// </summary>
        void OnCompoundEquipGem() {
            // Upgrading a gem in the equipment checks three things in order: the gem has a jewel
            // entry, it has an upgrade target (strUpItem neither empty nor "0"), and the player
            // level reaches iUpLevel. Each failure shows its own message and stops.
            JewelItemInfo jewelInfo = ItemManager.GetJewelItemInfo(m_gemId);
            if (jewelInfo == null) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI600071"));
                return;
            }

            if (jewelInfo.strUpItem == "0" || string.IsNullOrEmpty(jewelInfo.strUpItem)) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI600048"));
                return;
            }

            IGameSceneObj cPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            // Starts at 1 and is passed by ref for QueryPropInt to fill with the player's Level
            // property.
            int playerLevel = 1;
            cPlayer.QueryPropInt("Level", ref playerLevel);
            if (playerLevel < jewelInfo.iUpLevel) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, string.Format(TextManager.GetUIString("UI600079"), jewelInfo.iUpLevel.ToString()));
                return;
            }

            // Copies the upgrade recipe from the jewel entry. EQUIP mode also passes the equipment
            // box and slot so the upgrade panel can address the gem in the equipment.
            GemUpInfo upInfo = new GemUpInfo();
            upInfo.gemId = jewelInfo.strID;
            upInfo.upGemId = jewelInfo.strUpItem;
            upInfo.upAmount = jewelInfo.iUpAmount;
            upInfo.upMoney = jewelInfo.iUpMoney;
            upInfo.iGemType = jewelInfo.isSpecial;

            GUIManager.ShowView<GemUpgradePanel>(new GemUpgradeParm() { mode = GemUpgradeParm.UPGRADEMODE.EQUIP, upInfo = upInfo,equipBoxIndex = m_equipIndex,equipGemIndex = m_gemIndex });
        }

        /// <summary>
        /// Same as OnCompoundEquipGem but for a pack gem: there is no level check, and the upgrade
        /// panel gets PACK mode with the gem's pack uid instead of equipment positions.
        /// </summary>
        void OnCompoundPackGem() {
            JewelItemInfo jewelInfo = ItemManager.GetJewelItemInfo(m_gemId);
            if (jewelInfo == null) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI600071"));
                return;
            }

            if (jewelInfo.strUpItem == "0" || string.IsNullOrEmpty(jewelInfo.strUpItem)) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI600048"));
                return;
            }

            GemUpInfo upInfo = new GemUpInfo();
            upInfo.gemId = jewelInfo.strID;
            upInfo.upGemId = jewelInfo.strUpItem;
            upInfo.upAmount = jewelInfo.iUpAmount;
            upInfo.upMoney = jewelInfo.iUpMoney;
            upInfo.iGemType = jewelInfo.isSpecial;

            GUIManager.ShowView<GemUpgradePanel>(new GemUpgradeParm() { mode = GemUpgradeParm.UPGRADEMODE.PACK, upInfo = upInfo, packUid = m_gemUid });
        }

        /// <summary>
        /// 跳转宝石背包请求
        /// </summary>
        void OnMountRequst() {
            // Mounting checks, in order, the selection, the player level, that no gem of the same
            // item type is already in the box, that a slot is free, and that gold suffices; only
            // then is the inlay command sent.
            JewelItemInfo jewelInfo = ItemManager.GetJewelItemInfo(m_gemId);
            if (jewelInfo == null) {
                // Without a valid selection, an empty or missing jewel pack leads to the gem
                // source link, while a non-empty pack only shows a hint.
                Dictionary<string, PackItemInfo> gemPack = PackageDataManager.Instance.GetCertainKindOfItems("Jewel");
                if (gemPack == null || gemPack.Count == 0) {
                    OnFetchGem();
                } else {
                    if (!GUIManager.HasView<SystemText>()) {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI600044"));
                }
                return;
            }

            IGameSceneObj cPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            int playerLevel = 1;
            cPlayer.QueryPropInt("Level", ref playerLevel);
            if (playerLevel < jewelInfo.iUpLevel) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, string.Format(TextManager.GetUIString("UI600081"), jewelInfo.iUpLevel.ToString()));
                return;
            }

            List<string> gemIdList = Instance.Get<RoleEquipmentInfo>().GetBoxGemList(m_equipIndex);
            if (gemIdList == null) {
                LogSystem.Log("can not get gemIdList");
                return;
            }

            // Only one gem per iItemType may sit in a box: any gem already in the box with the
            // same type as the selection blocks mounting.
            for (int i = 0; i < gemIdList.Count; i++) {
                JewelItemInfo itemInfo = ItemManager.GetJewelItemInfo(gemIdList[i]);
                if (itemInfo == null) continue;
                if (jewelInfo.iItemType == itemInfo.iItemType) {
                    if (!GUIManager.HasView<SystemText>()) {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI600043"));
                    return;
                }
            }

            // Takes the first empty entry in the box list and converts it to a slot number counted
            // from 1. For entries gem, empty, empty it yields 2; 0 means every slot is filled.
            int iSlotIndex = 0;
            for (int i = 0; i < gemIdList.Count; i++) {
                if (string.IsNullOrEmpty(gemIdList[i])) {
                    iSlotIndex = i + 1;
                    break;
                }
            }
            if (iSlotIndex == 0) {
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI600070"));
                return;
            }

            // Unlike removal, a gold shortfall here only shows the coin source link, with no text
            // message.
            if (Instance.Get<MoneyData>().MGold < operationCost) {
                OnFetchCoin();
                return;
            }

            PackItemInfo gemInfo = PackageDataManager.Instance.GetItemByUID(m_gemUid);
            if (gemInfo != null) {
                // Special gems (isSpecial 1) always go to slot 5, overriding the empty slot found
                // above, although the free-slot check still had to pass.
                if (jewelInfo.isSpecial == 1)
                {
                    iSlotIndex = 5;
                }
                // Sub-code 1 carries the gem's pack index, the equipment box index and the target
                // slot; nothing is sent if the uid no longer resolves to a pack item.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_JEWELINLAY, 1, gemInfo.index, m_equipIndex, iSlotIndex);
            }
            // Listeners are told the target slot after the send step, and also when the uid lookup
            // returned null.
            if (onMountEvent != null) onMountEvent(iSlotIndex);
        }

        /// <summary>
        /// 跳转宝石获取方式
        /// </summary>
        void OnFetchGem() {
            // Shows a link tip for a fixed jewel config id, anchored at button 2; if no link is
            // found, nothing happens.
            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, "Jewel2410407");
            if (link == null) return;

            LinkTipPanel.Show(link, lb_Btn_2.transform.position, "StrengthenPanel", true);
        }

        void OnFetchCoin() {
            // Shows the link tip for refineCopperID at the same anchor; removal and mounting use
            // it when gold is short.
            LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID(1, refineCopperID);
            if (link == null) return;

            LinkTipPanel.Show(link, lb_Btn_2.transform.position, "StrengthenPanel", true);
        }

        /// <summary>
        /// Runs whichever handler SetDataInfo bound and plays the button sound even when none is
        /// bound; returns true to claim clicks on either button.
        /// </summary>
        public override bool OnClick(GameObject sender, object param) {
            if (sender == m_Btn_1.gameObject) {
                if (eventBtn_1 != null) {
                    eventBtn_1();
                }
                // 按钮音效
                SoundControl.PlayUIAudio(7);
                return true;
            }

            if (sender == m_Btn_2.gameObject) {
                if (eventBtn_2 != null) {
                    eventBtn_2();
                }
                // 按钮音效
                SoundControl.PlayUIAudio(7);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This controller registers no callbacks, so there is nothing to release.
        /// </summary>
        public override void Dispose() {
        }

        /// <summary>
        /// The finalizer only drops the cached widget references.
        /// </summary>
        ~ActionPanelController() {
            m_Btn_1 = null;
            lb_Btn_1 = null;
            m_Btn_2 = null;
            lb_Btn_2 = null;

            m_InfoLabelObj = null;
            lb_InfoLabel = null;

            m_CostLabelObj = null;
            lb_CostLabel = null;
        }

    }

    /// <summary>
    /// 背包
    /// </summary>
    class GemPackController : IStrenChildPanelController {
        /// <summary>
        /// 左箭头
        /// </summary>
        private Transform m_leftArrow;

        /// <summary>
        /// 右箭头
        /// </summary>
        private Transform m_rightArrow;

        /// <summary>
        /// Icon框
        /// </summary>
        private Transform m_selectFrame;
        /// <summary>
        /// Grid that shows the pack gems; its custom callbacks are bound once in OnStart.
        /// </summary>
        private UIGrid m_gridView;

        /// <summary>
        /// Equipment box whose gems decide which pack gems are grouped as unusable in
        /// RefreshPackData; it is changed through SetIndex.
        /// </summary>
        private int m_equipIndex = 0;

        /// <summary>
        /// Reports the selected grid item's item id and unique id to the listener.
        /// </summary>
        public delegate void OnSelectGemSlot(string gemId, string uid);
        public OnSelectGemSlot onSelectGemSlot;

        /// <summary>
        /// OnStart runs only when every widget is found, so a failed construction leaves the grid
        /// unbound and the pack callback unregistered.
        /// </summary>
        public GemPackController(Transform t) : base(t) {
            if (t == null || !AssignTransform()) {
                LogSystem.Log("GemPackController init error;");
                return;
            }

            OnStart();
        }

        /// <summary>
        /// 函数用于分配Transform部件对象
        /// </summary>
        bool AssignTransform() {
            // Each lookup must succeed; the first missing child makes this return false.
            m_leftArrow = m_MainTransform.FindChild("Arrows/leftArrow");
            if (m_leftArrow == null) return false;
            m_rightArrow = m_MainTransform.FindChild("Arrows/rightArrow");
            if (m_rightArrow == null) return false;

            m_selectFrame = m_MainTransform.FindChild("Container/SelectFrame");
            if (m_selectFrame == null) return false;
            Transform gridTrans = m_MainTransform.FindChild("Container/Grid");
            m_gridView = gridTrans != null ? gridTrans.GetComponent<UIGrid>() : null;
            if (m_gridView == null) return false;

            return true;
        }


        /// <summary>
        /// 函数用于Start()中的执行代码
        /// </summary>
        void OnStart() {
            // Binds the row renderer and the selection handler before StartCustom, then subscribes
            // to pack updates; Dispose removes that subscription.
            m_gridView.enabled = true;
            m_gridView.BindCustomCallBack(OnUpdateDataRow);
            m_gridView.SelectItem = OnSelectGridItem;
            m_gridView.StartCustom();
            PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        }

        /// <summary>
        /// Dispatches pack updates. All three handled kinds end in the same full rebuild when the
        /// affected item is a jewel, and any other kind is ignored.
        /// </summary>
        public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name) {
            switch (updataType) {
                case UpdataType.CHANAGE:
                    on_view_object_property_change(obj_index, name);
                    break;
                case UpdataType.ADD:
                    on_view_add(obj_index);
                    break;
                case UpdataType.REMOVE:
                    on_view_remove(obj_index);
                    break;
                default:
                    break;
            }
        }

        public void on_view_add(int index) {
            // Looks the item up in pack view 18 at the reported index; missing or non-jewel items
            // leave the grid unchanged.
            PackItemInfo itemInfo = PackageDataManager.Instance.GetItemByIndex(18, index);
            if (itemInfo == null) return;
            if (itemInfo.itemType != "Jewel") return;
            OnGemPackChange();
        }

        public void on_view_remove(int index) {
            PackItemInfo itemInfo = PackageDataManager.Instance.GetItemByIndex(18, index);
            if (itemInfo == null) return;
            if (itemInfo.itemType != "Jewel") return;
            OnGemPackChange();
        }

        public void on_view_object_property_change(int index, string name) {
            PackItemInfo itemInfo = PackageDataManager.Instance.GetItemByIndex(18, index);
            if (itemInfo == null) return;
            if (itemInfo.itemType != "Jewel") return;
            OnGemPackChange();
        }

        /// <summary>
        /// 当前装备box的index
        /// </summary>
        public void SetIndex(int index) {
            // Switching equipment rebuilds the grid and reselects the first cell, since the
            // grouping depends on the gems in that box.
            m_equipIndex = index;
            OnGemPackChange();
        }

        /// <summary>
        /// Row renderer called by the grid. It skips items without a transform or data and draws
        /// the PackItemInfo into the cell.
        /// </summary>
        public void OnUpdateDataRow(UIGridItem item) {
            if (item == null || item.transform == null || item.oData == null) return;

            Transform selfTransform = item.transform;
            PackItemInfo data = item.oData as PackItemInfo;
            ItemObjectShow.SingleItemShow(data, selfTransform);
        }

        /// <summary>
        /// Selection handler for both user clicks and SelectFirstItem. Notifications that are
        /// inactive or unselected are ignored, and the click sound is skipped once after
        /// SelectFirstItem cleared packClickSound.
        /// </summary>
        void OnSelectGridItem(int iSelectIndex, bool active, bool select) {
            if (!active)
                return;

            if (!select)
                return;
            if (packClickSound) {
                SoundControl.PlayUIAudio(1);
            } else {
                packClickSound = true;

            }
            // A selected cell with an empty item id hides the frame; otherwise the frame moves
            // onto that cell and the tips sound plays. The listener is notified in both cases.
            PackItemInfo itemInfo = m_gridView.GetSelected() as PackItemInfo;
            if (string.IsNullOrEmpty(itemInfo.itemId)) {
                m_selectFrame.gameObject.SetActive(false);
            } else {
                Transform t = m_gridView.GetCustomTransItem(iSelectIndex);
                m_selectFrame.gameObject.SetActive(true);
                m_selectFrame.position = t.position;
                //播放选中宝石的配音
                SoundControl.PlayUIAudio(UIPlaySound.SoundMode.TipsEject);
            }            
            if (null != onSelectGemSlot) {
                onSelectGemSlot(itemInfo.itemId, itemInfo.uniqueId);
            }
        }

        /// <summary>
        /// Cleared by SelectFirstItem so that its programmatic selection plays no click sound; the
        /// next OnSelectGridItem sets it back to true.
        /// </summary>
        private bool packClickSound = true;

        /// <summary>
        /// 改变左侧宝石数据
        /// </summary>
        public void OnGemPackChange() {
            // The rebuild resets the grid, so the first cell is selected again and a selection is
            // reported to the listener.
            RefreshPackData();
            SelectFirstItem();
        }

        /// <summary>
        /// Backing list reused on every rebuild and handed to the grid.
        /// </summary>
        private List<object> gemsData;

        /// <summary>
        /// 更新数据
        /// </summary>
        public void RefreshPackData() {
            // Clears the grid first; if the box list or the jewel pack cannot be read, the grid
            // stays empty.
            m_gridView.ClearCustomGrid();
            if (gemsData == null) gemsData = new List<object>();
            gemsData.Clear();


            List<string> gemIdList = Instance.Get<RoleEquipmentInfo>().GetBoxGemList(m_equipIndex);
            if (gemIdList == null) {
                LogSystem.Log("can not get gemIdList");
                return;
            }

            Dictionary<string, PackItemInfo> gemPack = PackageDataManager.Instance.GetCertainKindOfItems("Jewel");
            if (gemPack == null) {
                LogSystem.Log("gem pack data is null");
                return;
            }
            List<PackItemInfo> nullObjs = new List<PackItemInfo>();
            // Counts the pack jewels so that the list can be padded with blank PackItemInfo
            // objects up to 10; for example, 7 jewels get 3 blanks, and 12 jewels get none.
            int objNum = 0;
            foreach (PackItemInfo info in gemPack.Values) {
                nullObjs.Add(info);
                objNum++;
            }
            if (objNum < 10)//保证界面有10个框，不足10个的，以空对象补齐
            {
                for (int i = 0; i < 10 - objNum; i++) {
                    nullObjs.Add(new PackItemInfo());
                }
            }
            // Groups items by jewel iItemType. Items without a jewel entry go under key -100 and
            // are appended only at the end, among the unusable ones.
            Dictionary<int, List<PackItemInfo>> gemInfoListDict = new Dictionary<int, List<PackItemInfo>>();
            for (int i = 0; i < nullObjs.Count; i++) {
                PackItemInfo info = nullObjs[i];
                JewelItemInfo jewelItemInfo = ItemManager.GetJewelItemInfo(info.itemId);
                if (jewelItemInfo == null) {
                    if (gemInfoListDict.ContainsKey(-100) == false) {
                        gemInfoListDict.Add(-100, new List<PackItemInfo>());
                    }
                    gemInfoListDict[-100].Add(info);

                    continue;
                }
                if (gemInfoListDict.ContainsKey(jewelItemInfo.iItemType) == false) {
                    gemInfoListDict.Add(jewelItemInfo.iItemType, new List<PackItemInfo>());
                }
                gemInfoListDict[jewelItemInfo.iItemType].Add(info);

            }

            //排序
            foreach (var infos in gemInfoListDict) {
                // Each real group is sorted by level and stack before being split.
                if (infos.Key == -100) continue;
                infos.Value.Sort(SortGemFunction);
            }
            List<PackItemInfo> resultList = new List<PackItemInfo>();
            List<PackItemInfo> unSatisfyList = new List<PackItemInfo>();
            CRoleObject player = ObjectManager.mRole;
            foreach (var infos in gemInfoListDict) {
                if (infos.Key == -100) continue;

                // A group whose item type already sits in the equipment box goes entirely to
                // unSatisfyList, matching the rule OnMountRequst enforces; other groups go to
                // resultList.
                bool isExist = false;
                for (int i = 0; i < gemIdList.Count; i++) {
                    JewelItemInfo jewelItemInfo = ItemManager.GetJewelItemInfo(gemIdList[i]);
                    if (jewelItemInfo == null) {
                        continue;
                    }
                    if (infos.Key == jewelItemInfo.iItemType) {
                        unSatisfyList.AddRange(infos.Value);
                        isExist = true;
                        break;
                    }
                }
                if (!isExist) {
                    resultList.AddRange(infos.Value);
                }
                // Any gem that needs a higher level than the player is moved from resultList to
                // unSatisfyList, without adding it there twice.
                List<PackItemInfo> jewels = infos.Value;
                for (int i = 0; i < jewels.Count; i++) {
                    JewelItemInfo info = ItemManager.GetJewelItemInfo(jewels[i].itemId);
                    // info is non-null here because only items with a jewel entry reach groups
                    // other than -100.
                    if (info.iUpLevel> player.mLevel)
                    {
                        if (!unSatisfyList.Contains(jewels[i]))
                        {
                            unSatisfyList.Add(jewels[i]);
                        }
                        if (resultList.Contains(jewels[i]))
                        {
                            resultList.Remove(jewels[i]);
                        }
                    }
                }
            }

            if (gemInfoListDict.ContainsKey(-100)) {
                unSatisfyList.AddRange(gemInfoListDict[-100]);
            }
            // Usable gems are placed before unusable ones and the -100 bucket, and then the whole
            // list is sorted once more: special gems first after a fifth-slot click, otherwise by
            // level and stack.
            resultList.AddRange(unSatisfyList);
            if (GemSlotsPanelController.isClickFifthGem)
            {
                resultList.Sort(SortOwnGemList);
            }else
            {
                resultList.Sort(SortGemFunction);
            }
            for (int i = 0; i < resultList.Count; i++) {
                gemsData.Add(resultList[i]);
            }
            m_gridView.AddCustomDataList(gemsData);
        }

        /// <summary>
        /// Orders special gems (higher isSpecial) first and items without a jewel entry last; all
        /// other pairs compare equal.
        /// </summary>
        private int SortOwnGemList(PackItemInfo gem_1, PackItemInfo gem_2)
        {
            JewelItemInfo cSortInfo_1 = ItemManager.GetJewelItemInfo(gem_1.itemId);
            JewelItemInfo cSortInfo_2 = ItemManager.GetJewelItemInfo(gem_2.itemId);

            if (cSortInfo_1 == null && cSortInfo_2 == null) return 0;
            if (cSortInfo_1 == null) return 1;
            if (cSortInfo_2 == null) return -1;

            if (cSortInfo_1.isSpecial < cSortInfo_2.isSpecial) return 1;
            else if (cSortInfo_1.isSpecial > cSortInfo_2.isSpecial) return -1;

            return 0;
        }

        /// <summary>
        /// Higher iLevel comes first and items without a jewel entry go last. At equal level, gem_1
        /// comes first when its stack is larger, otherwise the result is 0. Example: levels 3 and 2
        /// give -1, so the level 3 gem leads. Exceptions are logged and the pair counts as equal.
        /// </summary>
        int SortGemFunction(PackItemInfo gem_1, PackItemInfo gem_2) {
            try {
                JewelItemInfo cSortInfo_1 = ItemManager.GetJewelItemInfo(gem_1.itemId);
                JewelItemInfo cSortInfo_2 = ItemManager.GetJewelItemInfo(gem_2.itemId);

                

                if (cSortInfo_1 == null && cSortInfo_2 == null) return 0;
                if (cSortInfo_1 == null) return 1;
                if (cSortInfo_2 == null) return -1;

                

                if (cSortInfo_1.iLevel > cSortInfo_2.iLevel) return -1;
                else if (cSortInfo_1.iLevel == cSortInfo_2.iLevel) {
                    if (gem_1.stackNumber > gem_2.stackNumber) return -1;
                    else return 0;
                } else
                    return 1;
            } catch (System.Exception e) {
                LogSystem.LogError(e.ToString());
            }
            return 0;
        }



        /// <summary>
        /// Marks cell 0 as selected and calls the handler directly, silencing the click sound for
        /// this one call.
        /// </summary>
        public void SelectFirstItem() {
            m_gridView.miSelectIndex = 0;
            packClickSound = false;
            OnSelectGridItem(0, true, true);
        }

        /// <summary>
        /// Hides the selection frame without changing the grid's selected index.
        /// </summary>
        public void CancelSelect() {
            if (m_selectFrame != null) {
                m_selectFrame.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The finalizer only drops widget references and empties the cached data list.
        /// </summary>
        ~GemPackController() {
            m_leftArrow = null;
            m_rightArrow = null;
            m_selectFrame = null;
            m_gridView = null;
            if (gemsData != null) {
                gemsData.Clear();
            }
        }

        /// <summary>
        /// Selection goes through the grid callback bound in OnStart; OnClick claims no clicks.
        /// </summary>
        public override bool OnClick(GameObject sender, object param) {
            return false;
        }

        /// <summary>
        /// Undoes the pack-update subscription made in OnStart.
        /// </summary>
        public override void Dispose() {
            PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        }
    }

}
