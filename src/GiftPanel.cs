/*
 * Shows the guild gift log as a tabbed grid with four tabs (join, receive, send, other), each
 * backed by its own record from Instance.Get. OnStart binds the grid's row-render and sub-item
 * click callbacks. OnShow registers a change callback on each of the four records, copies every
 * record's rows into object lists, sorts the join and receive lists, and fills the grid for the
 * tab chosen by its argument. After that, tab presses and record changes rebuild only the active
 * tab's list and hand it to the grid, which calls OnGiftUpdateData for each row to turn the row's
 * comma-separated dataStr into label text. Row button clicks either open GiftSendPanel with a
 * ToGiftSendPanel argument or send a guild-present message straight away, and OnHide removes the
 * record callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftPanel : IView
{
    // discription : enum for request(CS) packge type;
    public enum CSGift
    {
        /// <summary>
        /// These values are cast to int and sent as the second argument of
        /// CLIENT_CUSTOMMSG_GUILD_PRESENT messages, both by OnClickGridItem and by
        /// GiftSendPanel.SendToServerMoney, so their numbers are part of the message format.
        /// </summary>
        CS_GUILD_SEND_GIFT = 1,     // 请求送正式军团成员贡献礼物;
        CS_GUILD_WELCOME = 2,       // 请求给新入军团加入你的军团的玩家(选择贡献欢迎礼);
        CS_GUILD_ANSWER_GIFT = 3,   // 请求自动回送当事人(选择贡献回送礼物);
        CS_GUILD_THANKS = 4,        // 请求自动回复对方(点击自动回复说谢谢);
        CS_GUILD_RECEIVE_GIFT = 5,  // 请求领取别人赠送的礼物物;
    };

    // discription : enum for server(SC) gift type
    public enum SCGift
    {
        /// <summary>
        /// Numbered 0 to 3 in the same order as GiftType.
        /// </summary>
        SC_GIFT_INFO_JOIN = 0,      // 有人加入军团
        SC_GIFT_INFO_RECEIVE = 1,   // 收到礼物或随机铜钱
        SC_GIFT_INFO_SEND = 2,      // 给人送礼物或随机铜钱
        SC_GIFT_INFO_OTHER = 3,     // 其他
    };

    // discription : enum view type;
    public enum GiftType
    {
        /// <summary>
        /// onClickTabEvent casts the pressed tab index straight to this type, and OnShow activates
        /// tab 0 for JOIN and tab 1 for RECEIVE, so the member order must follow the order of the
        /// tab buttons.
        /// </summary>
        JOIN = 0,
        RECEIVE,
        SEND,
        OTHER
    };

    private SingleSelectionButton m_HorizontaTab;
    private UIButton m_helpBtn;
    private UIButton m_closeBtn;
    private UIGrid giftGrid;
    /// <summary>
    /// One row list per tab, typed as object because the grid's AddCustomDataList takes
    /// List&lt;object&gt;; each list is cleared and refilled from its record rather than patched
    /// row by row.
    /// </summary>
    private List<object> mJoinList = new List<object>();
    private List<object> mReciveList = new List<object>();
    private List<object> mSendList = new List<object>();
    private List<object> mOtherList = new List<object>();
    /// <summary>
    /// Set in OnShow so the change callbacks and tab presses can read the current rows and OnHide
    /// can unregister; still null before the first OnShow, which is why OnHide checks each one.
    /// </summary>
    private JoinGiftApplyRecord mJoinRecord;
    private ReceiveGiftApplyRecord mReceiveRecord;
    private SendGiftApplyRecord mSendRecord;
    private OtherGiftApplyRecord mOtherRecord;
    /// <summary>
    /// The tab currently shown. It decides which record callback may rebuild the grid, which layout
    /// and text OnGiftUpdateData uses, and how OnClickGridItem reacts.
    /// </summary>
    private GiftType iTabIndex;
    
    public GiftPanel() : base("GiftPanel")
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
    }

    // init something before showing view-entry;
    public override void OnStart()
    {
        // Runs once before the first show: it looks up the child controls and binds the grid
        // callbacks before StartCustom, so every row the grid creates afterwards is drawn by
        // OnGiftUpdateData and its sub-item clicks reach OnClickGridItem.
        m_helpBtn  = GetChild<UIButton>("Help");
        m_closeBtn = GetChild<UIButton>("CloseBtn");
        m_HorizontaTab = GetChild<SingleSelectionButton>("HorizontaTab");
        giftGrid = GetChild<UIGrid>("ScrollView/Grid");
        giftGrid.enabled = true;
        giftGrid.BindCustomCallBack(OnGiftUpdateData);
        giftGrid.SelectItem = OnSelectGridItem;
        giftGrid.fnonClickSubItem = OnClickGridItem;
        // custom grid start
        giftGrid.StartCustom();
    }

    // load data and init view;
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // arge must not be null, since ToString is called on it; the parsed value selects the
        // entry tab, 0 for join and 1 for receive.
        int tabType = UtilTools.IntParse(arge.ToString());
        // Callbacks are registered on every show and OnHide removes the same four, so each show
        // must be matched by a hide.
        mJoinRecord         = Instance.Get<JoinGiftApplyRecord>();
        mJoinRecord.RegistCallback(OnJoinInfoChanged);
        mReceiveRecord      = Instance.Get<ReceiveGiftApplyRecord>();
        mReceiveRecord.RegistCallback(OnReceiveInfoChanged);
        mSendRecord         = Instance.Get<SendGiftApplyRecord>();
        mSendRecord.RegistCallback(OnSendInfoChanged);
        mOtherRecord        = Instance.Get<OtherGiftApplyRecord>();
        mOtherRecord.RegistCallback(OnOtherInfoChanged);

        // hard-code the tab type is join button; using tabBtn component's object-like(iTabIndex) variable will be easy!!
        iTabIndex       = GiftType.JOIN;
        // bind tab press event-handler => OnClickTabEvent;
        m_HorizontaTab.Init();
        // Tab presses go to onClickTabEvent, which rebuilds the list for the pressed index.
        m_HorizontaTab.touchEvent = onClickTabEvent;
        // fill data into grid
        mJoinList.Clear();
        mReciveList.Clear();
        mSendList.Clear();
        mOtherList.Clear();
        // InitListData clears each list and copies every row in record order; all four lists are
        // filled here, although only one tab is shown at a time.
        InitListData(mJoinRecord, ref mJoinList);
        InitListData(mReceiveRecord, ref mReciveList);
        InitListData(mSendRecord, ref mSendList);
        InitListData(mOtherRecord, ref mOtherList);
        // Only the join and receive lists are sorted, which moves rows that still need a response
        // to the top; the send and other lists keep their record order.
        mJoinList.Sort(SortJoinList);
        mReciveList.Sort(SortReceiveList);

        // Any tabType other than 0 or 1 skips both branches, so no list is given to the grid here
        // and iTabIndex stays JOIN.
        if(tabType == 0)                                // from gift entry
        {
            iTabIndex = GiftType.JOIN;
            m_HorizontaTab.Active(0);                   // tab btn active join tab
            if(giftGrid != null)
            {
                // The grid then renders each row through OnGiftUpdateData, using iTabIndex to
                // choose the layout.
                giftGrid.AddCustomDataList(mJoinList);
            }
        }
        else if(tabType == 1)                           // from mail panel
        {
            iTabIndex = GiftType.RECEIVE;
            m_HorizontaTab.Active(1);                   // tab btn active receive tab
            if (giftGrid != null)
            {
                giftGrid.AddCustomDataList(mReciveList);
            }
        }
    }

    /// <summary>
    /// The list object passed in is itself cleared and filled, not replaced; an empty record leaves
    /// it empty.
    /// </summary>
    private void InitListData(Record<GiftData> inputRecord, ref List<object> dataList)
    {
        dataList.Clear();
        // be careful the type convert between List<GiftData> and List<object>
        for (int dataListIndex = 0; dataListIndex < inputRecord.Data.Count; dataListIndex++)
        {
            dataList.Add(inputRecord.Data[dataListIndex]);
        }
    }

    // gift-join-list data registered function;
    void OnJoinInfoChanged(RecordMode mode, Record<GiftData> joinData, GiftData item, int row)
    {
        if(this == null)
        {
            return;
        }
        // Changes that arrive while another tab is shown are dropped here; they still appear
        // later, because onClickTabEvent rebuilds from the record when this tab is pressed.
        if(iTabIndex != GiftType.JOIN)
        {
            return;
        }
        // be careful the type convert between List<GiftData> and List<object>
        mJoinList.Clear();
        // The change arguments are ignored and the whole list is rebuilt and re-sorted from
        // mJoinRecord, so one changed row costs a full refresh of the grid.
        for (int dataListIndex = 0; dataListIndex < mJoinRecord.Data.Count; dataListIndex++)
        {
            mJoinList.Add(mJoinRecord.Data[dataListIndex]);
        }
        mJoinList.Sort(SortJoinList);
        if(giftGrid != null)
        {
            giftGrid.AddCustomDataList(mJoinList);
        }
    }

    // gift-receive-list data registered function;
    void OnReceiveInfoChanged(RecordMode mode, Record<GiftData> receiveData, GiftData item, int row)
    {
        if (this == null)
        {
            return;
        }
        // Same gate as the join callback: only the visible receive tab is rebuilt, and the list is
        // re-sorted so rows that need a response stay first.
        if (iTabIndex != GiftType.RECEIVE)
        {
            return;
        }
        mReciveList.Clear();
        for (int dataListIndex = 0; dataListIndex < mReceiveRecord.Data.Count; dataListIndex++)
        {
            mReciveList.Add(mReceiveRecord.Data[dataListIndex]);
        }
        mReciveList.Sort(SortReceiveList);
        if (giftGrid != null)
        {
            giftGrid.AddCustomDataList(mReciveList);
        }
    }

    // gift-send-list data registered function;
    void OnSendInfoChanged(RecordMode mode, Record<GiftData> joinData, GiftData item, int row)
    {
        if (this == null)
        {
            return;
        }
        // The send list is rebuilt unsorted, in record order.
        if (iTabIndex != GiftType.SEND)
        {
            return;
        }
        mSendList.Clear();
        for (int dataListIndex = 0; dataListIndex < mSendRecord.Data.Count; dataListIndex++)
        {
            mSendList.Add(mSendRecord.Data[dataListIndex]);
        }
        if (giftGrid != null)
        {
            giftGrid.AddCustomDataList(mSendList);
        }
    }

    // gift-other-list data registered function;
    void OnOtherInfoChanged(RecordMode mode, Record<GiftData> joinData, GiftData item, int row)
    {
        if (this == null)
        {
            return;
        }
        // The other list is rebuilt unsorted, in record order.
        if (iTabIndex != GiftType.OTHER)
        {
            return;
        }
        mOtherList.Clear();
        for (int dataListIndex = 0; dataListIndex < mOtherRecord.Data.Count; dataListIndex++)
        {
            mOtherList.Add(mOtherRecord.Data[dataListIndex]);
        }
        if (giftGrid != null)
        {
            giftGrid.AddCustomDataList(mOtherList);
        }
    }

    // tab button press event
    void onClickTabEvent(int index, GameObject go)
    {
        // The index is cast without a range check; an index outside 0 to 3 reaches the default
        // branch and logs a warning, but iTabIndex still keeps the cast value.
        iTabIndex = (GiftType)index;
        switch (index)
        {
            // Each case repeats the rebuild done by the matching record callback, so a tab always
            // shows its record's current rows even if changes came while it was hidden.
            case (int)GiftType.JOIN:
                mJoinList.Clear();
                for (int dataListIndex = 0; dataListIndex < mJoinRecord.Data.Count; dataListIndex++)
                {
                    mJoinList.Add(mJoinRecord.Data[dataListIndex]);
                }
                mJoinList.Sort(SortJoinList);
                if(giftGrid != null)
                {
                    giftGrid.AddCustomDataList(mJoinList);
                }
            	break;
            case (int)GiftType.RECEIVE:
                mReciveList.Clear();
                for (int dataListIndex = 0; dataListIndex < mReceiveRecord.Data.Count; dataListIndex++)
                {
                    mReciveList.Add(mReceiveRecord.Data[dataListIndex]);
                }
                mReciveList.Sort(SortReceiveList);
                if(giftGrid != null)
                {
                    giftGrid.AddCustomDataList(mReciveList);
                }
            	break;
            case (int)GiftType.SEND:
                mSendList.Clear();
                for (int dataListIndex = 0; dataListIndex < mSendRecord.Data.Count; dataListIndex++)
                {
                    mSendList.Add(mSendRecord.Data[dataListIndex]);
                }
                if (giftGrid != null)
                {
                    giftGrid.AddCustomDataList(mSendList);
                }
            	break;
            case (int)GiftType.OTHER:
                mOtherList.Clear();
                for (int dataListIndex = 0; dataListIndex < mOtherRecord.Data.Count; dataListIndex++)
                {
                    mOtherList.Add(mOtherRecord.Data[dataListIndex]);
                }
                if (giftGrid != null)
                {
                    giftGrid.AddCustomDataList(mOtherList);
                }
            	break;
            default:
                LogSystem.LogWarning("gift panel can not find tag !!");
                break;
        }
    }

    // sort rules for Gift_Join_List
    int SortJoinList(object first, object second)
    {
        // Ranks rows with btnType 0 (both action buttons shown) ahead of every other btnType, and
        // all non-zero types compare equal; for example, 0 against 2 returns -1 and 1 against 2
        // returns 0. List.Sort is not stable, so rows of equal rank may not keep their record
        // order.
        GiftData tmpFirst = first as GiftData;
        GiftData tmpSecond = second as GiftData;
        if(tmpFirst.btnType == 0 && tmpSecond.btnType != 0)
        {
            return -1;
        }
        else if (tmpFirst.btnType != 0 && tmpSecond.btnType == 0)
        {
            return 1;
        } 
        else 
        {
            return 0;
        }
    }

    // sort rules for Gift_Receive_List
    int SortReceiveList(object first, object second)
    {
        GiftData tmpFirst = first as GiftData;
        GiftData tmpSecond = second as GiftData;
        // be careful the position of parentheses
        bool bFirstIsNeedToRes = (tmpFirst.btnType == 0) || (tmpFirst.btnType == 4);
        bool bSecondIsNeedToRes = (tmpSecond.btnType == 0) || (tmpSecond.btnType == 4);
        if (bFirstIsNeedToRes && !bSecondIsNeedToRes)
        {
            return -1;
        }
        else if (!bFirstIsNeedToRes && bSecondIsNeedToRes)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    // refresh gridItem-data-showing status
    private void OnGiftUpdateData(UIGridItem item)
    {
        // Grid render callback for one row. item.mScripts must hold the seven controls in the
        // order cast below; if any of those casts yields null, the row is left as it was.
        if (item != null
            && item.oData != null)
        {
            UIButton leftBtn            = item.mScripts[0] as UIButton;
            UILabel leftLabel           = item.mScripts[1] as UILabel;
            UIButton rightBtn           = item.mScripts[2] as UIButton;
            UILabel rightLabel          = item.mScripts[3] as UILabel;
            UILabel messageLabel        = item.mScripts[4] as UILabel;
            UILabel completedLabel      = item.mScripts[5] as UILabel;
            UILabel midCenterLabel      = item.mScripts[6] as UILabel;
            if (leftBtn == null || leftLabel == null || rightBtn == null || rightLabel == null || messageLabel == null || completedLabel == null || midCenterLabel == null)
            {
                return;
            }
            // because messageLabel's displaying content is exceeding , so display the displaying language into two lines!!!
            if (iTabIndex == GiftType.JOIN || iTabIndex == GiftType.RECEIVE)
            {
                // Join and receive rows get 64-high cells, a 672x60 sprite and 26-point text, with
                // the message moved down to y -18.46 so it can take two lines; send and other rows
                // use 42-high cells, a 675x38 sprite, 22-point text and y -10.3. cellHeight is a
                // grid-wide value that is rewritten each time a row is rendered.
                giftGrid.cellHeight = 64.0f;
                item.GetComponent<UISprite>().SetDimensions(672, 60);
                messageLabel.fontSize = 26;
                completedLabel.fontSize = 26;
                midCenterLabel.fontSize = 26;
                // Only y differs between the two layouts; the message, completed and mid-center
                // labels sit at x 8, 449.5 and 129 on every tab.
                Vector3 tmpVec3 = Vector3.zero;
                tmpVec3.x = 8.0f;
                tmpVec3.y = -18.46f;
                messageLabel.transform.localPosition = tmpVec3;
                tmpVec3.x = 449.5f;
                completedLabel.transform.localPosition = tmpVec3;
                tmpVec3.x = 129.0f;
                midCenterLabel.transform.localPosition = tmpVec3;
            }
            else
            {
                giftGrid.cellHeight = 42.0f;
                item.GetComponent<UISprite>().SetDimensions(675, 38);
                messageLabel.fontSize = 22;
                completedLabel.fontSize = 22;
                midCenterLabel.fontSize = 22;
                Vector3 tmpVec3 = Vector3.zero;
                tmpVec3.x = 8.0f;
                tmpVec3.y = -10.3f;
                messageLabel.transform.localPosition = tmpVec3;
                tmpVec3.x = 449.5f;
                completedLabel.transform.localPosition = tmpVec3;
                tmpVec3.x = 129.0f;
                midCenterLabel.transform.localPosition = tmpVec3;
            }

            // pre turn-off all control
            for (int scriptIndex = 0; scriptIndex < item.mScripts.Length; scriptIndex++)
            {
                // Every control in mScripts is hidden first, so any early return below leaves the
                // row blank, and each case then shows only the controls its btnType needs.
                item.mScripts[scriptIndex].gameObject.SetActive(false);
            }

            switch (iTabIndex)
            {
                // gift_join_panel
                case GiftType.JOIN:
                    GiftData tmpGiftData = item.oData as GiftData;
                    if(tmpGiftData == null)
                    {
                        return;
                    }
                    // A row is skipped when dataStr is missing or when any comma field is empty;
                    // for example, "a,,c" stops at the second field.
                    if (string.IsNullOrEmpty(tmpGiftData.dataStr))
                    {
                        return;
                    }
                    string[] arrJoinList = tmpGiftData.dataStr.Split(',');
                    if(arrJoinList.Length == 0)
                    {
                        return;
                    }
                    for (int strIndex = 0; strIndex < arrJoinList.Length; strIndex++)
                    {
                        if (string.IsNullOrEmpty(arrJoinList[strIndex]))
                        {
                            return;
                        }
                    }

                    // depend on button type to show button-gameobject && label-gameobject
                    switch(tmpGiftData.btnType)
                    {
                        // left button && right button; && message label;
                        case 0:
                            leftBtn.gameObject.SetActive(true);
                            leftLabel.gameObject.SetActive(true);
                            leftLabel.text = TextManager.GetUIString("UI20636");

                            rightBtn.gameObject.SetActive(true);
                            rightLabel.gameObject.SetActive(true);
                            rightLabel.text = TextManager.GetUIString("UI20637");
                            break;
                        // only left label && message label;
                        case 1:
                            completedLabel.gameObject.SetActive(true);
                            completedLabel.text = TextManager.GetUIString("UI20638");
                            break;
                        // only left label && message label;
                        case 2:
                            completedLabel.gameObject.SetActive(true);
                            completedLabel.text = TextManager.GetUIString("UI20639");
                            break;
                    }

                    // show the message label;
                    messageLabel.gameObject.SetActive(true);
                    // Fields 0, 1 and 2 fill the UI20650 template, so join data has to carry at
                    // least three fields.
                    messageLabel.text = TextManager.GetString("UI20650", arrJoinList[0], arrJoinList[1], arrJoinList[2]);
                    break;
                // gift_receive_panel;
                case GiftType.RECEIVE:
                    GiftData tmpGiftData1 = item.oData as GiftData;
                    if(tmpGiftData1 == null)
                    {
                        return;
                    }
                    // Receive data has to carry at least four fields: fields 0 and 3 fill the
                    // message, field 1 picks the template and field 2 picks the UI10031 or UI10032
                    // word.
                    string[] arrReceiveList = tmpGiftData1.dataStr.Split(',');
                    if(arrReceiveList.Length == 0)
                    {
                        return;
                    }
                    for (int strIndex = 0; strIndex < arrReceiveList.Length; strIndex++)
                    {
                        if (string.IsNullOrEmpty(arrReceiveList[strIndex]))
                        {
                            return;
                        }
                    }
                    // depend on button type to show button-gameobject && label-gameobject
                    switch(tmpGiftData1.btnType)
                    {
                        // just right button and right label;
                        case 0:
                            rightBtn.gameObject.SetActive(true);
                            rightLabel.gameObject.SetActive(true);
                            rightLabel.text = TextManager.GetUIString("UI20642");
            	            break;
                        // left button; right button; left label; right label; && message label;
                        case 4:
                            leftBtn.gameObject.SetActive(true);
                            leftLabel.gameObject.SetActive(true);
                            leftLabel.text = TextManager.GetUIString("UI20640");

                            rightBtn.gameObject.SetActive(true);
                            rightLabel.gameObject.SetActive(true);
                            rightLabel.text = TextManager.GetUIString("UI20641");
                            break;
                        // just left label;
                        case 2:
                            completedLabel.gameObject.SetActive(true);
                            completedLabel.text = TextManager.GetUIString("UI20643");
                            break;
                        // is left label;
                        case 3:
                            completedLabel.gameObject.SetActive(true);
                            completedLabel.text = TextManager.GetUIString("UI20644");
                            break;
                        // just left label;
                        case 1:
                            completedLabel.gameObject.SetActive(true);
                            completedLabel.text = TextManager.GetUIString("UI20645");
                            break;
                    }

                    // show the message-label;
                    messageLabel.gameObject.SetActive(true);
                    // Example: dataStr "A,0,1,B" has field 2 equal to "1", which selects UI10032,
                    // and field 1 equal to "0", which selects UI20601 filled with A, B and that
                    // word.
                    string strJingHua = string.Equals(arrReceiveList[2], "0") ? TextManager.GetUIString("UI10031") : TextManager.GetUIString("UI10032");
                    if (string.Equals(arrReceiveList[1], "0"))
                    {
                        messageLabel.text = TextManager.GetString("UI20601", arrReceiveList[0], arrReceiveList[3], strJingHua);
                    }
                    else
                    {
                        messageLabel.text = TextManager.GetString("UI20606", arrReceiveList[0], arrReceiveList[3], strJingHua);
                    }
                    break;
                // gift_send_panel;
                case GiftType.SEND:
                    GiftData tmpGiftData2 = item.oData as GiftData;
                    if(tmpGiftData2 == null)
                    {
                        return;
                    }
                    // Send data has to carry six fields: 0 and 1 fill the message line, 3 and 5
                    // fill the mid-center line, field 2 picks UI20602 or UI20603 and field 4 picks
                    // UI10031 or UI10032.
                    string[] arrSendList = tmpGiftData2.dataStr.Split(',');
                    if(arrSendList.Length == 0)
                    {
                        return;
                    }
                    for (int strIndex = 0; strIndex < arrSendList.Length; strIndex++)
                    {
                        if (string.IsNullOrEmpty(arrSendList[strIndex]))
                        {
                            return;
                        }
                    }
                    // just mid center label && message label;
                    messageLabel.gameObject.SetActive(true);
                    midCenterLabel.gameObject.SetActive(true);
                    // Send rows have no buttons, so clicks on them have no handler in
                    // OnClickGridItem.
                    messageLabel.text = TextManager.GetString("UI20607", arrSendList[0], arrSendList[1]);
                    string strJingHua1 = string.Equals(arrSendList[4], "0") ? TextManager.GetUIString("UI10031") : TextManager.GetUIString("UI10032");
                    if (string.Equals(arrSendList[2], "0"))
                    {
                        midCenterLabel.text = TextManager.GetString("UI20602", arrSendList[3], arrSendList[5], strJingHua1);
                    }
                    else
                    {
                        midCenterLabel.text = TextManager.GetString("UI20603", arrSendList[3], arrSendList[5], strJingHua1);
                    }
                    break;
                // gift_other_panel;
                case GiftType.OTHER:
                    GiftData tmpGiftData3 = item.oData as GiftData;
                    if (tmpGiftData3 == null)
                    {
                        return;
                    }
                    // Other data has to carry four fields: 0 and 1 fill the message, field 2 fills
                    // the mid-center text, and field 3 picks UI20604 when it is "0" and UI20605
                    // otherwise.
                    string[] arrOthersList = tmpGiftData3.dataStr.Split(',');
                    if (arrOthersList.Length == 0)
                    {
                        return;
                    }
                    for (int strIndex = 0; strIndex < arrOthersList.Length; strIndex++)
                    {
                        if (string.IsNullOrEmpty(arrOthersList[strIndex]))
                        {
                            return;
                        }
                    }
                    // just mid center label && message label;
                    messageLabel.gameObject.SetActive(true);
                    midCenterLabel.gameObject.SetActive(true);
                    messageLabel.text = TextManager.GetString("UI20607", arrOthersList[0], arrOthersList[1]);
                    if (string.Equals(arrOthersList[3], "0"))
                    {
                        midCenterLabel.text = TextManager.GetString("UI20604", arrOthersList[2]);
                    }
                    else
                    {
                        midCenterLabel.text = TextManager.GetString("UI20605", arrOthersList[2]);
                    }
                    break;
                default:
                    LogSystem.LogWarning("not have grid type!");
                    break;
            }
        }
    }

    /// <summary>
    /// Bound as the grid's selection handler in OnStart but does nothing; rows react only through
    /// sub-item clicks.
    /// </summary>
    private void OnSelectGridItem(int index, bool active, bool select)
    {
        // do nothing
        return;
    }

    /// <summary>
    /// Dispatches on the active tab and the clicked child's name, "leftBtn" or "rightBtn"; clicks
    /// on the send and other tabs do nothing.
    /// </summary>
    private void OnClickGridItem(UIGridItem gridItemData, GameObject subItem)
    {
        if (gridItemData != null &&
            gridItemData.oData != null)
        {
            // Gift_Join_Panel
            if (iTabIndex == GiftType.JOIN)
            {
                GiftData tmpGiftData = gridItemData.oData as GiftData;
                if (subItem.name == "leftBtn")
                {
                    // The left button opens GiftSendPanel so the player can pick an amount,
                    // passing the send-gift type and the row's name; nothing happens if that panel
                    // is already open.
                    ToGiftSendPanel tmpToGiftSendPanel = new ToGiftSendPanel();
                    tmpToGiftSendPanel.sendType = CSGift.CS_GUILD_SEND_GIFT;
                    tmpToGiftSendPanel.name = tmpGiftData.name;
                    if (!GUIManager.HasView<GiftSendPanel>())
                    {
                        GUIManager.ShowView<GiftSendPanel>(tmpToGiftSendPanel);
                    }
                }
                else if (subItem.name == "rightBtn")
                {
                    // The right button sends the welcome request at once with the row's name,
                    // without opening any panel.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_PRESENT, (int)CSGift.CS_GUILD_WELCOME, tmpGiftData.name);
                }
            }
            // Gift_Receive_Panel
            else if (iTabIndex == GiftType.RECEIVE)
            {
                GiftData tmpGiftData = gridItemData.oData as GiftData;
                // For btnType 4 rows, the left button answers with a gift through GiftSendPanel
                // and the right button sends thanks; for any other btnType, a click on any
                // sub-item sends the claim request for that row's name.
                if (tmpGiftData.btnType == 4)
                {
                    if (subItem.name == "leftBtn")
                    {
                        ToGiftSendPanel tmpToGiftSendPanel = new ToGiftSendPanel();
                        tmpToGiftSendPanel.sendType = CSGift.CS_GUILD_ANSWER_GIFT;
                        tmpToGiftSendPanel.name = tmpGiftData.name;
                        if (!GUIManager.HasView<GiftSendPanel>())
                        {
                            GUIManager.ShowView<GiftSendPanel>(tmpToGiftSendPanel);
                        }
                    }
                    else if (subItem.name == "rightBtn")
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_PRESENT, (int)CSGift.CS_GUILD_THANKS, tmpGiftData.name);
                    }
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_PRESENT, (int)CSGift.CS_GUILD_RECEIVE_GIFT, tmpGiftData.name);
                }
            }
        }
    }

    // close registered data-function;
    public override void OnHide()
    {
        // Detaches the tab handler and every record callback that OnShow registered; the null
        // checks cover a hide that comes before any show.
        m_HorizontaTab.touchEvent = null;
        if (mJoinRecord != null)
        {
            mJoinRecord.UnRegistCallback(OnJoinInfoChanged);
        }
        if (mReceiveRecord != null)
        {
            mReceiveRecord.UnRegistCallback(OnReceiveInfoChanged);
        }
        if (mSendRecord != null)
        {
            mSendRecord.UnRegistCallback(OnSendInfoChanged);
        }
        if (mOtherRecord != null)
        {
            mOtherRecord.UnRegistCallback(OnOtherInfoChanged);
        }
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Close destroys this view instead of only hiding it, while help opens HelpPanel with the
        // guild gift help key.
        if (sender == m_closeBtn.gameObject)
        {
            GUIManager.DestroyView<GiftPanel>();
        }
        else if (sender == m_helpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("GuildGiftHelpPanel");
        }
        return;
    }

    public override void OnDestroy()
    {
        m_HorizontaTab.touchEvent = null;
        base.OnDestroy();
    }
    #region send to server class
    /// <summary>
    /// Argument object passed to GiftSendPanel.OnShow: sendType decides which request that panel
    /// sends, and name is the row's name sent along with it.
    /// </summary>
    public class ToGiftSendPanel
    {
        public CSGift sendType;
        public string name;
    }
    #endregion
}
