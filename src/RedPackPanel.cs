/*
 * Runs the red-pack pop-up in three modes and parses the server's red-pack messages. On each show
 * the panel hides its three parts and hands control to one IUiExecutor chosen from OpenParm.type.
 * GrabActor shows a pack to grab, RecvActor shows what was received, and SendActor lets the player
 * pick a pack size and count and send it. Clicks not taken by the close button go to the current
 * executor. The static OnRecvRedPackMsg reads incoming messages and opens this panel in grab mode
 * when a pack arrives. It also fills two static lists that it passes to the history and status
 * panels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SysUtils;

public class RedPackPanel : IView
{
    /// <summary>
    /// Client-to-server command ids, each sent as its int value (0 to 3), so the member order fixes
    /// what is sent.
    /// </summary>
    public enum CSRedPacketModuleMsg
    {
        CS_RED_PACKET_MODULE_give_out_red_packet,                                                     // 发送红包
        CS_RED_PACKET_MODULE_get_red_packet,                                                          // 抢红包
        CS_RED_PACKET_MODULE_lookup_red_packet,                                                       // 查看某个具体红包历史数据
        CS_RED_PACKET_MODULE_lookup_red_packet_history,                                                // 查看红包历史
    }

    /// <summary>
    /// Server-to-client message ids, matched against the message id read in OnRecvRedPackMsg; the
    /// member order sets their values.
    /// </summary>
    enum SCRedPacketModuleMsg
    {
        SC_RED_PACKET_MODULE_give_out_red_packet,                                                    // 广播红包
        SC_RED_PACKET_MODULE_get_red_packet,                                                         // 抢红包结果
        SC_RED_PACKET_MODULE_red_packet_info,                                                       // 服务器返回红包信息
        SC_RED_PACKET_MODULE_red_packet_history,                                                     // 红包历史
    }

    /// <summary>
    /// Pack sizes. The int values 0, 1 and 2 are the keys passed to RedPackConfiger.GetRedPackData
    /// and the size value sent with a give-out request.
    /// </summary>
    enum REDPACKTYPE
    {
        SMALL,
        MIDDLE,
        LARGE
    }

    /// <summary>
    /// Selects which executor Init builds for the panel.
    /// </summary>
    public enum TYPE
    {
        SENDPACK,
        GRABPACK,
        RECVPACK
    }

    /// <summary>
    /// Arguments for OnShow. OnRecvRedPackMsg fills every field for a grab, while SENDPACK uses
    /// only type.
    /// </summary>
    public class OpenParm
    {
        public TYPE type;
        public string redpackId = string.Empty;
        public int recvMoney = 0;
        public string senderName = string.Empty;
        public string recvMessage = string.Empty;
    }

    UISprite sp_Title = null;
    GameObject m_BigBtn = null;
    GameObject GrabPart = null;
    GameObject SendPart = null;
    GameObject RecvPart = null;
    GameObject m_CloseBtn = null;
    UISprite mRedPoint = null;
    /// <summary>
    /// The single active mode handler. Init and OnHide dispose it before replacing or dropping it,
    /// which hides its part.
    /// </summary>
    IUiExecutor executor = null;

    /// <summary>
    /// Shared by every panel instance and kept between messages, so entries accumulate until a
    /// message with sync flag 1 clears them.
    /// </summary>
    static List<RedPackHistoryInfo> m_redpackHistorys = new List<RedPackHistoryInfo>();
    static List<RedPackStatusInfo> m_redpackstatus = new List<RedPackStatusInfo>();
    public RedPackPanel()
        : base("RedPackPanel")
    {
        isEffect = true;
        isPop = true;
        uiFlag = UIFLAG.BACK;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        // Looks up the frame parts once; every mode reuses these same objects and the shared big
        // button.
        sp_Title = GetChild<UISprite>("UIFrame/TitleSprite");
        m_CloseBtn = GetChild("UIFrame/CloseButton");
        GrabPart = GetChild("GrabPart");
        SendPart = GetChild("SendPart");
        RecvPart = GetChild("RecvPart");
        m_BigBtn = GetChild("ConfirmBtn");

        GameObject historyLink = GetChild("SendPart/linkHistory");
        // The red-point marker is built at run time under the history link and borrows the atlas
        // of RecvPart/Sprite. It sits at an offset of 48 by 12, is 22 by 22 at depth 13, and
        // starts hidden; OnShow decides whether it appears.
        GameObject redpoint = new GameObject("redPoint");
        redpoint.transform.parent = historyLink.transform;
        Vector3 pos = Vector3.zero;
        pos.x = 48;
        pos.y = 12;
        redpoint.transform.localPosition = pos;
        redpoint.transform.localScale = Vector3.one;
        redpoint.transform.rotation = Quaternion.identity;
        mRedPoint = redpoint.AddComponent<UISprite>();
        UISprite spChild = GetChild<UISprite>("RecvPart/Sprite");
        mRedPoint.atlas = spChild.atlas;
        mRedPoint.spriteName = "tishitanhao1";
        mRedPoint.width = 22;
        mRedPoint.height = 22;
        mRedPoint.depth = 13;
        redpoint.SetActive(false);
    }

    public override void OnShow(object openParm)
    {
        base.OnShow();
        // All three parts are hidden first so that only the one activated by the new executor is
        // visible.
        RecvPart.gameObject.SetActive(false);
        SendPart.gameObject.SetActive(false);
        GrabPart.gameObject.SetActive(false);

        // The marker mirrors the shop panel's red-point flag and stays hidden when no shop view
        // exists.
        ShopUIPanel shop = GUIManager.GetView<ShopUIPanel>("ShopUIPanel");
        if (null != shop)
        {
            mRedPoint.gameObject.SetActive(shop.mIsHaveRedPoint);
        }
        else
        {
            mRedPoint.gameObject.SetActive(false);
        }
        
        // The argument is cast to OpenParm; an argument of any other type becomes null.
        Init(openParm as OpenParm);
    }

    void Init(RedPackPanel.OpenParm openParm)
    {
        // With no OpenParm nothing is built, so the panel shows only its frame with every part
        // hidden.
        if (openParm == null)
            return;

        // Disposing the previous executor hides its part before a new one is built. GrabActor
        // relies on this when it switches the panel to RECVPACK.
        if (executor != null)
        {
            executor.Dispose();
            executor = null;
        }

        // A type outside the three cases leaves executor null, so later clicks other than close
        // are ignored.
        switch(openParm.type)
        {
            case TYPE.GRABPACK:
                executor = new GrabActor(GrabPart.transform, m_BigBtn.transform, sp_Title, openParm);
                break;
            case TYPE.RECVPACK:
                executor = new RecvActor(RecvPart.transform, m_BigBtn.transform, sp_Title, openParm);
                break;
            case TYPE.SENDPACK:
                executor = new SendActor(SendPart.transform, m_BigBtn.transform, sp_Title);
                break;
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // Hiding the panel disposes the current executor, so the next show starts with a new one.
        if(executor != null)
        {
            executor.Dispose();
            executor = null;
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Close is checked first: it restores the back view and then destroys this panel. Any
        // other click goes to the executor, whose return value is not used here.
        if (m_CloseBtn == sender)
        {
            GUIBackManager.ShowBack();
            GUIManager.DestroyView<RedPackPanel>();        
        }
        else if (executor != null && executor.OnClick(sender, param))
        {}
    }

    /// <summary>
    /// Reads a VarList from the server in a fixed field order. Each read advances index, so fields
    /// must be read in exactly the order they appear. Messages whose module id is not 438 are
    /// ignored.
    /// </summary>
    public static void OnRecvRedPackMsg(VarList args)
    {
        // Element 0 is skipped; the module id is element 1 and the message id element 2.
        int index = 1;
        int modelId = args.GetInt(index++);
        if (modelId == 438)
        {
            int msgId = args.GetInt(index++);
            switch (msgId)
            {
                // A give-out broadcast is read no further and changes nothing.
                case (int)SCRedPacketModuleMsg.SC_RED_PACKET_MODULE_give_out_red_packet:
                    break;
                case (int)SCRedPacketModuleMsg.SC_RED_PACKET_MODULE_get_red_packet:
                    {
                        // Error code 0 ends handling with nothing shown, and 1 carries the grabbed
                        // pack's details. Any other code matches neither branch and is ignored.
                        int errorCode = args.GetInt(index++);
                        if (errorCode == 0)
                            return;
                        else if (errorCode == 1)
                        {
                            string roleName = args.GetWideStr(index++);
                            int money = args.GetInt(index++);
                            string redMsg = args.GetWideStr(index++);
                            string redId = args.GetString(index++);
                            // An open panel is destroyed first, so the panel is built again from
                            // this message's OpenParm.
                            if (GUIManager.HasView<RedPackPanel>())
                            {
                                GUIManager.DestroyView<RedPackPanel>();
                            }

                            GUIManager.ShowView<RedPackPanel>(new OpenParm() { type = TYPE.GRABPACK, senderName = roleName, recvMoney = money, recvMessage = redMsg, redpackId = redId });
                        }
                    }
                    break;
                case (int)SCRedPacketModuleMsg.SC_RED_PACKET_MODULE_red_packet_info:// history info
                    {
                        RedPackHistoryInfo history;
                        index++;//  红包之间用tableName 分割
                        int suncCMD = args.GetInt(index++);
                        // Flag 1 starts a fresh list and any other value appends. A flag-1 message
                        // with 3 entries followed by a flag-0 one with 2 leaves 5 entries.
                        if (suncCMD == 1)
                            m_redpackHistorys.Clear();
                        int counts = args.GetInt(index++);
                        // Each entry is eight fields in this order: name, nation, type, time, num,
                        // total, info text and uid.
                        for (int i = 0; i < counts; i++)
                        {
                            history = new RedPackHistoryInfo();
                            history.packName = args.GetWideStr(index++);
                            history.packNation = args.GetInt(index++);
                            history.packType = args.GetInt(index++);
                            history.packTime = args.GetInt64(index++);
                            history.packNum = args.GetInt(index++);
                            history.packTotal = args.GetInt(index++);
                            history.packInfo = args.GetWideStr(index++);
                            history.uid = args.GetString(index++);
                            m_redpackHistorys.Add(history);
                        }
                        // The history panel is recreated with the whole updated list rather than
                        // kept open.
                        if (GUIManager.HasView<RedPackHistoryPanel>())
                        {
                            GUIManager.DestroyView<RedPackHistoryPanel>();
                        }

                        GUIManager.ShowView<RedPackHistoryPanel>(m_redpackHistorys);
                    }
                    break;
                case (int)SCRedPacketModuleMsg.SC_RED_PACKET_MODULE_red_packet_history:// redpack history
                    {
                        index++;//  红包之间用tableName 分割
                        RedPackStatusInfo info;
                        int suncCMD = args.GetInt(index++);
                        if (suncCMD == 1)
                            m_redpackstatus.Clear();
                        // Each status entry is four fields in this order: name, nation, count and
                        // time.
                        int counts = args.GetInt(index++);
                        for (int i = 0; i < counts; i++)
                        {
                            info = new RedPackStatusInfo();
                            info.packName = args.GetWideStr(index++);
                            info.packNation = args.GetInt(index++);
                            info.packNum = args.GetInt(index++);
                            info.packTime = args.GetInt64(index++);
                            m_redpackstatus.Add(info);
                        }
                        // As with history, the status panel is recreated and handed the full
                        // shared list.
                        if (GUIManager.HasView<RedPackStatusPanel>())
                        {
                            GUIManager.DestroyView<RedPackStatusPanel>();
                        }

                        GUIManager.ShowView<RedPackStatusPanel>(m_redpackstatus);
                    }
                    break;
            }
        }
    }

    public override void OnDestroy()
    {
        sp_Title = null;
        m_BigBtn = null;
        GrabPart = null;
        SendPart = null;
        RecvPart = null;
        m_CloseBtn = null;
        mRedPoint = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Grab mode labels the big button and shows the sender's name. Pressing the big button turns
    /// the same panel into receive mode using the same OpenParm.
    /// </summary>
    class GrabActor : IUiExecutor
    {
        const string titleSpriteName = "qiang";

        Transform m_bigBtn = null;
        Transform mainTrans = null;
        OpenParm openParm = null;

        bool inited = false;

        public GrabActor(Transform mainTrans, Transform bigBtn, UISprite titleSp, OpenParm openParm)
        {
            // If any required argument is null, the actor stays uninitialised and every later call
            // on it does nothing.
            if (mainTrans == null || bigBtn == null || openParm == null)
                return;

            this.mainTrans = mainTrans;
            this.m_bigBtn = bigBtn;
            this.openParm = openParm;

            // Each actor sets the shared title sprite to its own sprite name and resizes it to
            // that sprite.
            if(titleSp != null)
            {
                titleSp.spriteName = titleSpriteName;
                titleSp.gameObject.SetActive(true);
                titleSp.MakePixelPerfect();
            }

            // The part and the big button become visible only when every lookup succeeded.
            inited = InitComponent();
            if (inited)
                OnStart();
        }

        ~GrabActor()
        {
            m_bigBtn = null;
            mainTrans = null;
        }

        bool InitComponent()
        {
            // A missing child makes FindChild return null and the chained GetComponent throw. The
            // catch logs the exception and reports failure instead of letting it escape the
            // constructor.
            try
            {
                UILabel label = m_bigBtn.FindChild("Name").GetComponent<UILabel>();
                if (label == null)
                    return false;
                label.text = TextManager.GetUIString("UI50111");
                
                label = mainTrans.FindChild("senderName").GetComponent<UILabel>();
                if (label == null)
                    return false;
                label.text = TextManager.GetString("UI50119", new object[] {openParm.senderName});
            }
            catch (Exception ex)
            {
                LogSystem.LogError(ex.ToString());
                return false;
            }

            return true;
        }

        void OnStart()
        {
            mainTrans.gameObject.SetActive(true);
            m_bigBtn.gameObject.SetActive(true);
        }

        #region IUiExecutor
        public bool OnClick(GameObject sender, object parm)
        {
            if (inited == false)
                return false;

            if (sender == m_bigBtn.gameObject)
            {
                if(openParm != null)
                {
                    // The panel is shown if it is absent, then CallViewFunc hands it to
                    // CreateRedPackPanelCallback.
                    if (!GUIManager.HasView<RedPackPanel>())
                        GUIManager.ShowView<RedPackPanel>();
                    GUIManager.CallViewFunc<RedPackPanel>(CreateRedPackPanelCallback);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Switches the shared OpenParm to RECVPACK and reruns Init on the panel. Init disposes
        /// this grab actor, hiding GrabPart, and builds a RecvActor from the same data.
        /// </summary>
        public void CreateRedPackPanelCallback(IView pView, params System.Object[] args)
        {
            RedPackPanel instanceView = pView as RedPackPanel;
            if (null != instanceView)
            {
                openParm.type = TYPE.RECVPACK;
                instanceView.Init(openParm);
            }
        }

        /// <summary>
        /// Returns 1, while SendActor and RecvActor return 0.
        /// </summary>
        public int TYPEFLAG
        {
            get { return 1; }
        }

        /// <summary>
        /// Only the actor's own part is hidden. The big button is shared by all modes, and each
        /// actor's OnStart shows it again.
        /// </summary>
        public void Dispose()
        {
            if (inited == false)
                return;

            mainTrans.gameObject.SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// Send mode: the player picks a pack size from a drop-down and sets a count clamped to that
    /// size's configured range. The total cost is shown before confirming, and the history link
    /// requests the history.
    /// </summary>
    class SendActor : IUiExecutor
    {
        const string titleSpriteName = "fei";

        Transform m_bigBtn = null;
        Transform mainTrans = null;
        UILabel lb_goldCount = null;
        UILabel lb_curItemName = null;
        UILabel lb_linkHistory = null;
        UIInput input_msg = null;
        UIInput input_setCount = null;
        REDPACKTYPE selectedType = REDPACKTYPE.SMALL;

        Transform btnDropDown = null;
        Transform dropDownItemParent = null;
        DROPSTATE dropState = DROPSTATE.CLOSED;
        /// <summary>
        /// The list sits at dropDownHiPos (0, 120, 0) when closed and tweens to dropDownLowPos, the
        /// origin, to open.
        /// </summary>
        Vector3 dropDownLowPos = Vector3.zero;
        Vector3 dropDownHiPos = new Vector3(0, 120, 0);

        /// <summary>
        /// Configuration of the selected size. When it is null, clamping and cost display are
        /// skipped.
        /// </summary>
        RedPackConfiger.RedPackData m_redData = null;
        /// <summary>
        /// Maps each drop-down slot object to its size's configuration, so a click can be matched
        /// by its sender.
        /// </summary>
        Dictionary<GameObject, RedPackConfiger.RedPackData> slotsData = null;
        bool inited = false;

        public SendActor(Transform mainTrans, Transform bigBtn, UISprite titleSp)
        {
            if (mainTrans == null || bigBtn == null)
                return;

            this.mainTrans = mainTrans;
            this.m_bigBtn = bigBtn;

            if(titleSp != null)
            {
                titleSp.spriteName = titleSpriteName;
                titleSp.gameObject.SetActive(true);
                titleSp.MakePixelPerfect();
            }

            inited = InitComponent();
            if (inited)
                OnStart();
        }

        ~SendActor()
        {
            m_bigBtn = null;
            mainTrans = null;
            lb_goldCount = null;
            lb_curItemName = null;
            lb_linkHistory = null;
            input_msg = null;
            input_setCount = null;

            btnDropDown = null;
            dropDownItemParent = null;
        }

        /// <summary>
        /// Every label, input and transform lookup must succeed or setup fails, while the three
        /// slot lookups are optional.
        /// </summary>
        bool InitComponent()
        {
            try
            {
                //确认发送
                UILabel label = m_bigBtn.FindChild("Name").GetComponent<UILabel>();
                if (label == null)
                    return false;
                label.text = TextManager.GetUIString("UI50110");

                //发送总金额
                lb_goldCount = mainTrans.FindChild("goldCount").GetComponent<UILabel>();
                if (lb_goldCount == null)
                    return false;

                // 查看历史的入口
                lb_linkHistory = mainTrans.FindChild("linkHistory").GetComponent<UILabel>();
                if (null == lb_linkHistory)
                    return false;

                // 当前选择的红包类型
                lb_curItemName = mainTrans.FindChild("DropDownMenu/curItemName").GetComponent<UILabel>();
                if (null == lb_curItemName)
                    return false;

                // 输入红包的寄语
                input_msg = mainTrans.FindChild("Input").GetComponent<UIInput>();
                if (input_msg == null)
                    return false;

                // 输入发送数量
                input_setCount = mainTrans.FindChild("SetCount").GetComponent<UIInput>();
                if (input_setCount == null)
                    return false;

                // 得到下拉列表实例
                dropDownItemParent = mainTrans.FindChild("DropDownMenu/dropDownPanel/objectParent");
                if (dropDownItemParent == null)
                    return false;

                // 下拉红包类型选择
                btnDropDown = mainTrans.FindChild("DropDownMenu/spreadBtn");
                if (btnDropDown == null)
                    return false;


                // 获取下拉列表配置数据
                slotsData = new Dictionary<GameObject, RedPackConfiger.RedPackData>();
                // A slot missing from the hierarchy or without configuration is left out of
                // slotsData, so clicking it does nothing.
                Transform trans = dropDownItemParent.FindChild("smallPack");
                if (trans != null)
                {
                    RedPackConfiger.RedPackData data = RedPackConfiger.GetRedPackData((int)REDPACKTYPE.SMALL);
                    if (data != null)
                    {
                        slotsData.Add(trans.gameObject, data);
                    }
                }

                trans = dropDownItemParent.FindChild("midPack");
                if (trans != null)
                {
                    RedPackConfiger.RedPackData data = RedPackConfiger.GetRedPackData((int)REDPACKTYPE.MIDDLE);
                    if (data != null)
                    {
                        slotsData.Add(trans.gameObject, data);
                    }
                }

                trans = dropDownItemParent.FindChild("largePack");
                if (trans != null)
                {
                    RedPackConfiger.RedPackData data = RedPackConfiger.GetRedPackData((int)REDPACKTYPE.LARGE);
                    if (data != null)
                    {
                        slotsData.Add(trans.gameObject, data);
                    }
                }
            }
            catch (Exception ex)
            {
                LogSystem.LogError(ex.ToString());
                return false;
            }

            return true;
        }

        void OnStart()
        {
            mainTrans.gameObject.SetActive(true);
            m_bigBtn.gameObject.SetActive(true);

            // The count is clamped both when the input gains focus and when it loses it.
            input_setCount.CustomOnSelectEvent = RestrictCountValue;
            input_setCount.CustomOnDeselectEvent = RestrictCountValue;
            // Starting with SMALL fills the count, cost and size name before the player touches
            // anything.
            SetRedPackType(REDPACKTYPE.SMALL);
        }

        #region IUiExecutor
        public bool OnClick(GameObject sender, object parm)
        {
            if (inited == false)
                return false;

            // While the list is tweening, the toggle does nothing.
            if (sender == btnDropDown.gameObject)
            {
                if (dropState == DROPSTATE.CLOSED)
                {
                    TweenDropList(true);
                }
                else if (dropState == DROPSTATE.OPENED)
                {
                    TweenDropList(false);
                }

                return true;
            }
            else if (DropDownSlotClick(sender, parm))
            { }
            else if (sender == m_bigBtn.gameObject)
            {                
                // The cost shown in lb_goldCount is compared with the player's ingots. A shortage
                // offers to go to the shop; otherwise a confirmation showing count, size name and
                // cost leads to OnSureBuyNum.
                long selfGold = Instance.Get<MoneyData>().MIngot;
                if (selfGold < UtilTools.IntParse(lb_goldCount.text))
                {
                    SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI50022"), TextManager.GetUIString("UIpay000022"), PromptType.Style.CANCEL, ConfirmQuit, null, null);
                }
                else
                {
                    //发红包
                    SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI50121", new object[] { UtilTools.IntParse(input_setCount.value), m_redData.desc, lb_goldCount.text }), PromptType.Style.CANCEL, OnSureBuyNum, null, null);
                }
            }
            else if (sender == lb_linkHistory.gameObject)
            {
                // Requests the history with only the command id.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RED_PACKET_MODULE, new object[] { (Int32)CSRedPacketModuleMsg.CS_RED_PACKET_MODULE_lookup_red_packet });
            }

            return false;
        }

        /// <summary>
        /// Closes this panel and opens the shop if it is not already open.
        /// </summary>
        void ConfirmQuit(PromptType data)
        {
            if (GUIManager.HasView<RedPackPanel>())
                GUIManager.DestroyView<RedPackPanel>();
            if (!GUIManager.HasView<ShopUIPanel>())
                GUIManager.ShowView<ShopUIPanel>();
        }

        /// <summary>
        /// The count is clamped again before sending, so the sent value is within range even if the
        /// input still holds an unclamped one. An empty message is replaced by a default text. The
        /// request carries the command id, the size as 0 to 2, the count and the message as a wide
        /// string, and the panel closes right after.
        /// </summary>
        void OnSureBuyNum(PromptType data = null)
        {
            SoundControl.PlayUIAudio(60);
            RestrictCountValue();
            string message = input_msg.value;
            if (string.IsNullOrEmpty(message))
            {
                message = TextManager.GetUIString("UI50116");
            }

            int cmd = (int)selectedType;
            GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_RED_PACKET_MODULE
                , new object[] { 
                    (Int32)CSRedPacketModuleMsg.CS_RED_PACKET_MODULE_give_out_red_packet,
                    cmd,
                    UtilTools.IntParse(input_setCount.value),
                    WideString.ToWideString(message) }
                );

            GUIManager.DestroyView<RedPackPanel>();
        }
        #endregion

        public int TYPEFLAG
        {
            get { return 0; }
        }

        public void Dispose()
        {
            if (inited == false)
                return;

            mainTrans.gameObject.SetActive(false);
        }

        #region DropDownFuck
        /// <summary>
        /// MOVING covers only the opening tween; closing is instant, so no moving state occurs on
        /// the way back.
        /// </summary>
        enum DROPSTATE
        {
            MOVING,
            CLOSED,
            OPENED
        }

        /// <summary>
        /// Slot clicks count only while the list is fully open. A match selects that size and
        /// closes the list.
        /// </summary>
        bool DropDownSlotClick(GameObject sender, object parm)
        {
            if (dropState != DROPSTATE.OPENED)
                return false;

            if (slotsData == null)
                return false;

            if (slotsData.ContainsKey(sender))
            {
                RedPackConfiger.RedPackData data = slotsData[sender];
                SetRedPackType((REDPACKTYPE)data.type);
                TweenDropList(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the count with numMax only when the input is empty; otherwise the existing count
        /// is kept unclamped until the next RestrictCountValue. The cost is count times unitPrice,
        /// so 5 times 20 shows 100. The list is snapped closed in every case.
        /// </summary>
        void SetRedPackType(REDPACKTYPE type)
        {
            selectedType = type;
            m_redData = RedPackConfiger.GetRedPackData((int)type);
            if (m_redData != null)
            {
                if (string.IsNullOrEmpty(input_setCount.value))
                {
                    input_setCount.value = m_redData.numMax.ToString();
                }
                int count = UtilTools.IntParse(input_setCount.value);
                lb_goldCount.text = (count * m_redData.unitPrice).ToString();
                lb_curItemName.text = m_redData.desc;
            }
            else
            {
                lb_goldCount.text = string.Empty;
                lb_curItemName.text = string.Empty;
            }
            dropDownItemParent.localPosition = dropDownHiPos;
            dropState = DROPSTATE.CLOSED;
        }

        /// <summary>
        /// Opening starts a 0.3 second tween and stays MOVING until SetOnFinishedState marks it
        /// OPENED. Closing from OPENED snaps back immediately, and calls in any other state do
        /// nothing.
        /// </summary>
        void TweenDropList(bool open)
        {
            switch (dropState)
            {
                case DROPSTATE.CLOSED:
                    if (open)
                    {
                        dropState = DROPSTATE.MOVING;
                        CTweenPosition tween = TweenerManager.Instance.BeginPosition(dropDownItemParent.gameObject, 0.3f, dropDownLowPos);
                        tween.callback = SetOnFinishedState;
                    }
                    break;
                case DROPSTATE.MOVING:
                    break;
                case DROPSTATE.OPENED:
                    if (!open)
                    {
                        dropState = DROPSTATE.CLOSED;
                        dropDownItemParent.localPosition = dropDownHiPos;
                    }
                    break;
            }
        }

        void SetOnFinishedState()
        {
            dropState = DROPSTATE.OPENED;
        }

        /// <summary>
        /// Clamps the parsed count to numMin..numMax and rewrites both the input and the cost. With
        /// a range of 1 to 10, an input of 25 becomes 10 and 0 becomes 1.
        /// </summary>
        void RestrictCountValue()
        {
            if (m_redData == null)
                return;

            int count = UtilTools.IntParse(input_setCount.value);
            if (count < m_redData.numMin)
            {
                count = m_redData.numMin;
            }
            else if (count > m_redData.numMax)
            {
                count = m_redData.numMax;
            }
            input_setCount.value = count.ToString();
            lb_goldCount.text = (count * m_redData.unitPrice).ToString();
        }

        #endregion
    }

    /// <summary>
    /// Receive mode shows the sender, the amount received and the pack's message. The big button
    /// closes the panel, and the status link sends a history lookup carrying the pack's id.
    /// </summary>
    class RecvActor : IUiExecutor
    {
        const string titleSpriteName = "qiang";

        Transform m_bigBtn = null;
        Transform m_linkStatus = null;
        Transform mainTrans = null;
        OpenParm openParm = null;

        bool inited = false;

        public RecvActor(Transform mainTrans, Transform bigBtn, UISprite titleSp, OpenParm openParm)
        {
            if (mainTrans == null || bigBtn == null || openParm == null)
                return;

            this.mainTrans = mainTrans;
            this.m_bigBtn = bigBtn;
            this.openParm = openParm;

            if(titleSp != null)
            {
                titleSp.spriteName = titleSpriteName;
                titleSp.gameObject.SetActive(true);
                titleSp.MakePixelPerfect();
            }

            inited = InitComponent();
            if (inited)
                OnStart();
        }

        ~RecvActor()
        {
            m_bigBtn = null;
            m_linkStatus = null;
            mainTrans = null;
        }

        bool InitComponent()
        {
            try
            {
                UILabel label = m_bigBtn.FindChild("Name").GetComponent<UILabel>();
                if (label == null)
                    return false;
                label.text = TextManager.GetUIString("UI50112");

                // linkStatus is kept for click matching, so its absence fails the whole setup.
                m_linkStatus = mainTrans.FindChild("linkStatus");
                if (null == m_linkStatus)
                    return false;

                label = mainTrans.FindChild("senderName").GetComponent<UILabel>();
                if (label == null)
                    return false;
                label.text = TextManager.GetString("UI50119", new object[] { openParm.senderName });

                label = mainTrans.FindChild("goldCount").GetComponent<UILabel>(); 
                if (label == null)
                    return false;
                label.text = openParm.recvMoney.ToString();

                label = mainTrans.FindChild("recvMsg").GetComponent<UILabel>();
                if (label == null)
                    return false;
                // recvMessage is passed through GetSysString, and an empty result is shown as a
                // single space.
                string msg = TextManager.GetSysString(openParm.recvMessage);
                label.text = string.IsNullOrEmpty(msg) ? " " : msg;
            }
            catch (Exception ex)
            {
                LogSystem.LogError(ex.ToString());
                return false;
            }

            return true;
        }

        void OnStart()
        {
            mainTrans.gameObject.SetActive(true);
            m_bigBtn.gameObject.SetActive(true);
        }

        #region IUiExecutor
        public bool OnClick(GameObject sender, object parm)
        {
            if (inited == false)
                return false;

            if (sender == m_bigBtn.gameObject)
            {
                GUIManager.DestroyView<RedPackPanel>();
                return true;
            }
            else if(m_linkStatus.gameObject == sender)
            {
                // Sends the stored redpackId with the history lookup command.
                GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_RED_PACKET_MODULE
                , new object[] { (Int32)CSRedPacketModuleMsg.CS_RED_PACKET_MODULE_lookup_red_packet_history,openParm.redpackId });               
            }

            return false;
        }

        public int TYPEFLAG
        {
            get { return 0; }
        }

        public void Dispose()
        {
            if (inited == false)
                return;

            mainTrans.gameObject.SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// One history entry as read from a red_packet_info message; the history panel shows packTotal
    /// minus packNum over packTotal.
    /// </summary>
    public class RedPackHistoryInfo
    {
        public string packName;
        public int packNation;
        public int packNum;
        public int packTotal;
        public long packTime;
        public int packType;
        public string packInfo;
        public string uid;
    }

    /// <summary>
    /// One status entry as read from a red_packet_history message.
    /// </summary>
    public class RedPackStatusInfo
    {
        public string packName;
        public int packNum;
        public long packTime;
        public int packNation;
    }

    public class GrabRedPackInfo
    {
        public string strNation;
        public string pName;
        public string striType;
        public int iNation;
        public int iType;
        public int iPackCount;
        public long time;
        public string uid;
    }
}
