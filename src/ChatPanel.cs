/*
 * Drives a chat window. Its tabs pick a channel, the panel lists that channel's messages in pooled
 * left or right message rows, and it sends typed text, item links and push-to-talk voice to the
 * server. OnStart wires the widgets and row pools once. OnShow and OnHide register and drop the
 * server callbacks, the key-poll timer and the flower handler, and OnHide saves the current tab so
 * the next OnShow reopens it. A tab change sets mType, which then steers how ShowInfos and Show
 * filter rows, how a send is routed and which voice room is used. Clicks on a row's text, name or
 * head become UrlData and go to item tips, activity requests or a player menu; the menu is built
 * first and opens only when the server's info reply reaches OnSucceed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatPanel : IView
{
    /// <summary>
    /// The member order must match the tab order in the radio group, because SelectChannel and
    /// OnSelectEvent cast directly between this enum and the group's SelectedIndex.
    /// </summary>
    public enum TabType
    {
        Country,
        World,
        System,
        Team,
        Faction,
        Whisper,
        Complex,
        AllServerHorn,
    }

    public enum SubMessageId
    {
        /// <summary>
        /// SetButtonList sends this value as the sub id of the player-info request, and OnSucceed
        /// compares the reply's sub id against it.
        /// </summary>
        GET_INFO = 3,    //获取玩家信息  1W + Name
    }
    /// <summary>
    /// Result of IsClickVoicePlay: no row is playing, the playing row is the one passed in, or a
    /// different row is playing.
    /// </summary>
    public enum VoiceComparePlayState
    {
        Old_is_null,
        Old_is_new,
        Old_not_new,
    }

    /// <summary>
    /// Row count at which GetChatItem starts recycling the oldest row, as long as the new-message
    /// tip is hidden; DestoryTempObject also trims the list down to this count.
    /// </summary>
    public const int MAXCACHE = 30;    //缓存数量
    /// <summary>
    /// Used in Add: once more rows than this are held while the user is scrolled up, a new message
    /// snaps to the bottom anyway instead of only showing the tip.
    /// </summary>
    public const int LOCAMAXCACHE = 60;
    /// <summary>
    /// Cap for the shared input history; AddHistorys drops the oldest entry when the list is full.
    /// </summary>
    private const int MAXHISTORY = 128;

    /// <summary>
    /// Carries the chosen target link and the allowance number into FlowerSendPanel. A single
    /// instance is reused for every send and reset through ClearData.
    /// </summary>
    public class FlowerData
    {
        public UrlData item;
        public int flowerNums;

        public FlowerData ()
        {
        }

        public void ClearData ()
        {
            // Resets the previous target's fields before OnClickSendFlower assigns a new target.
            // Sex and job use -1 as their cleared value, and the count returns to 0.
            if (item != null)
            {
                item.name = string.Empty;
                item.sex  = -1;
                item.job  = -1;
            }
            flowerNums = 0;
        }
    }

    public const string Name = "ChatPanel";
    RadioButtonGroup m_tabs;
    SymbolInput m_input;
    UIInput m_inputName;
    UIScrollBar m_scrollBar;
    UISprite m_inputBg;
    UIButton m_sendButton;
    UIButton m_closeButton;
    UIButton m_symbolButton;
    GameObject m_labaButton;
    ChatGrid m_grid;
    List<ChatItem> mPrefabsList;
    UIScrollView mScrollView;
    UIPanel mSymbolback;
    UIPanel mSymbolScroll;
    /// <summary>
    /// Cursor into mTextHistorys. AddHistorys sets it one past the last entry, and the arrow keys
    /// move it and clamp it into range.
    /// </summary>
    int mIndexHistory;
    List<SystemBtnItem> mButtonList;
    private ChatDataManager.ChatType mType;
    LaBaChatItem m_chatItem;
    UISprite m_tip;
    UISprite m_icon;
    GameObject m_guildpoint;
    GameObject labaParent;
    /// <summary>
    /// Read from config in OnStart and again on every tab change. The horn tab replaces it with its
    /// own config value, and SymbolInput's characterLimit is set from it only in OnStart.
    /// </summary>
    private int MaxInputLimit = 128;

    public delegate void CallFunction(ChatInfo info);

    /// <summary>
    /// Static, so the typed history is shared by every panel instance and survives closing the
    /// panel. mIndexHistory is per instance, so a new panel starts its cursor at 0 until the next
    /// send.
    /// </summary>
    static List<string> mTextHistorys = new List<string>();
    /// <summary>
    /// Links inserted into the input since the last send. OnSendBtnClick swaps each link's ShowText
    /// for its full ToString form and then empties the list.
    /// </summary>
    List<UrlData> m_urlDatas;
    /// <summary>
    /// Row whose head was last clicked. OnBlackClick adds this row to the black list, and only
    /// OnClickHeadPic sets it.
    /// </summary>
    private ChatItem itemBlackLoadTemp;
    FlowerData flowerInfo = new FlowerData();
    /// <summary>
    /// Name of the flower target. It is kept apart from flowerInfo so the final send request in
    /// OnWeekFlowerData still has the name.
    /// </summary>
    string m_flowerUse = string.Empty;

    /// <summary>
    /// Vertical drag total while recording. OnSpeechPress resets both fields on press, OnDrag
    /// updates them, and isOutRane is passed to the voice end call on release.
    /// </summary>
    private float inputMouse = 0;
    private bool isOutRane = false;
	UIButton m_speechButton;
    private GameObject m_VoiceBg;
    /// <summary>
    /// Last row whose voice button was clicked; GetClickVoiceItem returns it.
    /// </summary>
    private ChatItem mNowClickItem;

    /// <summary>
    /// Sets only base-view flags and a 1020 by 580 mask size. Widgets are looked up later in
    /// OnStart, so no widget field is usable before that runs.
    /// </summary>
    public ChatPanel() : base(Name)
    {
        isEffect = true;
        isPop = true;
        isHideMainView = true;
        bEarlyZ = true;

        var tempSize = Vector3.zero;
        tempSize.x = 1020;
        tempSize.y = 580;
        maskSize = tempSize;
    }

    public override void OnShow()
    {
        // Reopens on the tab that RecordCurrentChatType stored in ChatDataManager when the panel
        // was last hidden.
        OnShow(ChatDataManager.mCurrentChatType);
    }

    public void SetWhisperName(string name)
    {
        // The name is written both to the field and to ChatDataManager, so CheckChatType can
        // refill the field the next time the private tab opens.
        m_inputName.value = name;
        ChatDataManager.WhissperName = name;
    }

    // 自定义函数

    public override void OnShow(object value)
    {
        base.OnShow();

        // The value must be a boxed int or a boxed int-based enum such as TabType; any other boxed
        // type makes the unbox throw InvalidCastException.
        SelectChannel((TabType)(int)value);
        // Keyboard polling for history and Enter-to-send runs only in the editor and on desktop
        // builds. The repeating timer is keyed by Name, and OnHide destroys it with that key.
        if (Config.bMac || Config.bEditor || Config.bWin)
            TimerManager.AddTimerRepeat(Name, 0, OnUpdate);

        // Each registration here has a matching UnRegist call in OnHide, so these replies are
        // handled only while the panel is shown.
        CustomSystem.RegistCustomCallback((int)CustomMessage.Custom_GMCC_TO_CC_ACK_MSG, OnSucceed);
        CustomSystem.RegistCustomCallback((int)CustomMessage.Custom_Show_Chat_Item, OnViewItem);

        MainViewRedPointManager.RedPointRegist(OnRegistGuildItemRedPoint);

        RegisterFlower();

        // Starts every showing with the recording tip hidden and no state code.
        this.ShowRecrdIng ( false , string.Empty );
    }

    public override void OnHide()
    {
        base.OnHide();

        m_scrollBar.onChange.Clear();
        // Clears the unsent text, but m_urlDatas is not cleared here, so links inserted before
        // hiding remain in the list until the next successful send.
        m_input.value = string.Empty;

        CustomSystem.UnRegistCustomCallback((int)CustomMessage.Custom_GMCC_TO_CC_ACK_MSG, OnSucceed);
        CustomSystem.UnRegistCustomCallback((int)CustomMessage.Custom_Show_Chat_Item, OnViewItem);
        MainViewRedPointManager.RedPointUnRegist(OnRegistGuildItemRedPoint);

        // Saves the tab before Reset empties the rows. The saved value is what OnShow() reads on
        // the next open.
        RecordCurrentChatType();
        Reset();
        TimerManager.DestroyTimer(Name);
        UnRegisterFlower();
    }

    public override void OnStart()
    {
        // Sets the base input limit from config. When the GM flag is "1", the limit is raised to
        // one billion, which in practice lifts the length check in OnSendBtnClick and AddSymbol.
        MaxInputLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ChatMaxInputLimit"));
        if (Config.IsGMOpen == "1")
        {
            MaxInputLimit = 1000000000;
        }
            

        m_urlDatas = new List<UrlData>();
        m_input = GetChild<SymbolInput>("component/BottomLeft/offset/Input");
        m_input.characterLimit = MaxInputLimit;
        mScrollView = GetChild<UIScrollView>("component/ChatScrollView");
        GameObject parent = GetChild("component/ChatScrollView/Grid");
        // The ChatGrid component is attached at runtime to the scroll view's Grid object.
        // GetChatItem parents every row under this grid, and Reposition lays them out vertically
        // in 75-unit cells.
        m_grid = parent.AddComponent<ChatGrid>();
        m_grid.arrangement = ChatGrid.Arrangement.Vertical;
        m_grid.cellWidth = 200f;
        m_grid.cellHeight = 75;
        m_grid.animateSmoothly = false;
        m_grid.sorted = false;
        m_grid.hideInactive = true;
        m_inputName = GetChild<UIInput>("component/BottomLeft/offset/InputName");

        m_sendButton = GetChild<UIButton>("component/BottomRight/offset/SendButton");
        m_closeButton = GetChild<UIButton>("component/CloseButton");
        m_symbolButton = GetChild<UIButton>("component/BottomRight/offset/SymbolBtn");
        m_labaButton = GetChild("component/laba");
        m_VoiceBg = GetChild("component/BottomRight/VoiceNode/voiceBg");
        m_speechButton = GetChild<UIButton>("component/BottomRight/VoiceNode/Speech");

        m_scrollBar = GetChild<UIScrollBar>("component/Scroll Bar");
        // OnScrollBarChange hides the new-message tip and trims extra rows once the user scrolls
        // to the very bottom.
        m_scrollBar.onChange.Add(new EventDelegate(OnScrollBarChange));
        m_inputBg = GetChild<UISprite>("BG/inputBg");
        m_tip = GetChild<UISprite>("component/tip");
        // The tip starts hidden. Add shows it when a message arrives while the user is scrolled
        // up, and GetChatItem stops recycling rows while it is visible.
        m_tip.gameObject.SetActive(false);
        m_guildpoint = GetChild("component/guildPoint");
        // Initial red point and whisper icon come from stored state, so notices raised while the
        // panel was closed still show.
        m_guildpoint.SetActive(MainViewRedPointManager.GetRedPoint((int)RedType.ChatGuildItem));
        m_icon = GetChild<UISprite>("component/icon");
        m_icon.gameObject.SetActive(ChatDataManager.isHaveNewWhissperInfo);
        // The horn row stays hidden until AddSpeakerInfo gives it data.
        GameObject pre = UIprefab.transform.FindChild("component/laba/Panel/ChatItem").gameObject;
        m_chatItem = pre.AddComponent<LaBaChatItem>();
        m_chatItem.gameObject.SetActive(false);

        // The two row templates inside the grid become the prefabs of the ChatLeft and ChatRight
        // pools. The LeftChatItem or RightChatItem component added here is what GetChatItem and
        // Reset use to decide which pool a row goes back to.
        GameObject go = GetChild("LeftChatItem", parent);
        go.AddComponent<LeftChatItem>();
        PoolManager.CreatePrefabPools((int)PoolManager.PoolType.ChatLeft, go, true);
        go = GetChild("RightChatItem", parent);
        go.AddComponent<RightChatItem>();
        PoolManager.CreatePrefabPools((int)PoolManager.PoolType.ChatRight, go, true);


        m_tabs = GetChild<RadioButtonGroup>("component/Group");
        m_tabs.Init();
        // Every tab change, whether from a click or from SelectChannel setting SelectedIndex, is
        // routed to OnSelectEvent.
        m_tabs.GroupChangeEvent = OnSelectEvent;

        mButtonList = new List<SystemBtnItem>();
        mPrefabsList = new List<ChatItem>();
        mSymbolback = GetChild<UIPanel>("component/Symbolback");
        mSymbolScroll = GetChild<UIPanel>("component/Symbolback/SymbolScroll");
        labaParent = GetChild("component/BottomLeft/offset/LabaParent");
        if (labaParent != null)
            labaParent.SetActive(false);
        // Each child of the symbol scroll is a clickable symbol. Its GameObject name is the exact
        // text AddSymbol appends, so renaming a child changes what gets inserted.
        for (int i = 0; i < mSymbolScroll.transform.childCount; i++)
        {
            UIEventListener.Get(mSymbolScroll.transform.GetChild(i).gameObject).onClick = OnSelectSymbolClick;
        }
        // A zero-delay timer applies the non-private input layout once after startup.
        TimerManager.AddDelayTimer("ChatDelayTimer", 0, OnChatDelayTimer);
		
		// Subscribes first and then dispatches once with false and an empty code, so the recording
		// tip starts hidden. ShowRecordingUI reads two elements, so every dispatch of this event
		// needs both.
		CEventSystem.GetInstance().AddEvent(ClientEventType.IMShowSnailVoiceUI,ShowRecordingUI);
		CEventSystem.GetInstance ().DispatchEvent (ClientEventType.IMShowSnailVoiceUI,new object[]{false,string.Empty});
    }

    void OnChatDelayTimer()
    {
        CheckChatType(ChatDataManager.ChatType.World);
    }
    /// <summary>
    /// 设置密令图标
    /// </summary>
    public void SetWhisperIcon(bool visible)
    {
        // The flag is also written back to ChatDataManager, so a later OnStart restores the same
        // icon state.
        ChatDataManager.isHaveNewWhissperInfo = visible;
        m_icon.gameObject.SetActive(visible);
    }

    /// <summary>
    /// 装备链接
    /// </summary>
    public void AddEquip(string equipName, string SeqId, int quality, string itemid)
    {
        // The link is recorded in m_urlDatas even when its text is not appended. The guard adds
        // the raw name's length to the current text length: with a limit of 128, text of 120 and a
        // name of 10, 130 is not below 128, so nothing is appended.
        UrlData item = new UrlData(UrlData.UrlType.Equip, NGUIText.StripSymbols(equipName), SeqId);
        item.quality = quality;
        item.itemid = itemid;
        m_urlDatas.Add(item);
        if (equipName.Length + m_input.value.Length < MaxInputLimit)
            m_input.value += item.ShowText;
    }

    /// <summary>
    /// 符文链接
    /// </summary>
    public void AddFuwen(string runeName, string SeqId, int quality, string itemid)
    {
        // Same flow as AddEquip, but with the rune link type.
        UrlData item = new UrlData(UrlData.UrlType.Fuwen, NGUIText.StripSymbols(runeName), SeqId);
        item.quality = quality;
        item.itemid = itemid;
        m_urlDatas.Add(item);
        if (runeName.Length + m_input.value.Length < MaxInputLimit)
            m_input.value += item.ShowText;
    }

    /// <summary>
    /// 道具链接
    /// </summary>
    public void AddProps(string propsId, string propName, int quality, string itemid)
    {
        // The parameter order differs from AddEquip: the id comes first and the name second. The
        // UrlData gets the stripped name and the id, in that order.
        UrlData item = new UrlData(UrlData.UrlType.Props, NGUIText.StripSymbols(propName), propsId);
        item.quality = quality;
        item.itemid = itemid;
        m_urlDatas.Add(item);
        if (propName.Length + m_input.value.Length < MaxInputLimit)
            m_input.value += item.ShowText;
    }

    /// <summary>
    /// 组队链接
    /// </summary>
    public void AddTeamCall(string text, string leaderName)
    {
        // The team text is not stripped of symbols, and the length guard uses the leader name
        // rather than the text.
        UrlData item = new UrlData(UrlData.UrlType.Team, text, leaderName);
        m_urlDatas.Add(item);
        if (leaderName.Length + m_input.value.Length < MaxInputLimit)
            m_input.value += item.ShowText;
    }

    public void SelectChannel(TabType type)
    {
        // The null check lets callers select a tab before OnStart has created the group; in that
        // case the call does nothing.
        if (m_tabs != null)
        {
            m_tabs.SelectedIndex = (int)type;
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // One handler serves every button, and the branch is chosen by comparing sender with each
        // stored widget.
        if (sender == m_sendButton.gameObject)
        {
            OnSendBtnClick();
        }

        //关闭
        else if (sender == m_closeButton.gameObject)
        {
            Hiding();

        }

        //表情
        else if (sender == m_symbolButton.gameObject)
        {
            // Toggles the symbol panel and sets its depths to one and two above the message scroll
            // view, so the symbols draw on top of the messages.
            SetSymbolVisibel(!mSymbolback.gameObject.activeSelf);
            mSymbolback.depth = mScrollView.panel.depth + 1;
            mSymbolScroll.depth = mScrollView.panel.depth + 2;
        }
        else if (sender == m_labaButton.gameObject)
        {
            // The prompt view for writing a horn message opens only when NationWarStart returns
            // false and the view is not already running; otherwise a notice text is shown.
            bool nowNationIsStart = NationData.NationWarStart();
            if (!nowNationIsStart)
            {
                if (GUIManager.GetViewRuning<ChatPromptText>(ChatPromptText.Name) == null)
                {
                    GUIManager.ShowView<ChatPromptText>();
                }
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("UI330007"));
            }
            
        }

        else if (sender == m_tip.gameObject)
        {
            // Jumping to the bottom lets OnScrollBarChange see a value of exactly 1, hide the tip
            // and trim the rows that built up.
            m_scrollBar.value = 1f;
        }
    }
    public void AddSpeakerInfo(ChatInfo value)
    {
        // Each new horn message replaces the one shown, so the row always holds the latest
        // message.
        if (!m_chatItem.gameObject.activeSelf)
            m_chatItem.gameObject.SetActive(true);
        m_chatItem.Data = value;
    }
    public void Add(ChatInfo chat)
    {
        //是自己发或者滚动条在底部
        bool bottom = m_scrollBar.value > 0.95f;
        if (chat.IsMainPlayer || bottom)
        {
            Show(chat);
            
            SetBarValue(1);
        }
        else if (mPrefabsList.Count > LOCAMAXCACHE)
        {
            Show(chat);
            SetBarValue(1);
        }
        else
        {
            // The user is reading older messages: the row is added and laid out, but the scroll
            // position is kept and the tip tells the user new rows are below.
            m_tip.gameObject.SetActive(true);
            Show(chat);
            m_grid.Reposition();
        }
    }
    void OnScrollBarChange()
    {
        if (m_tip.gameObject.activeSelf)
        {
            // Only an exact value of 1 counts. Any rows added beyond MAXCACHE are then destroyed
            // rather than pooled.
            if (m_scrollBar.value == 1d)
            {
                m_tip.gameObject.SetActive(false);
                DestoryTempObject();
            }
        }
    }
    void SetBarValue(int value)
    {
        // If the grid has not finished initialising, the reposition is retried once after 0.05
        // seconds. The value travels through the timer's args, and the delayed call does not check
        // InitDone again.
        if (this.m_grid.InitDone)
        {
            m_grid.Reposition();
            m_scrollBar.value = value;
        }
        else
        {
            TimerManager.AddDelayTimer("DelayTimerChatGrid", 0.05f, OnDelayTimerChatGrid, value);
        }
    }
    void OnDelayTimerChatGrid(params object[] args)
    {
        var barValue = (int)args[0];
        if (m_grid != null)
        {
            m_grid.Reposition();
            m_scrollBar.value = barValue;
        }

    }
    void CallEquipmentTipsPanel(IView view, params object[] args)
    {
        // Callback for CallViewFunc: args[0] is the PackItemInfo that OnViewItem passed along, and
        // the view is the freshly shown tips panel.
        if (args != null)
        {
            PackItemInfo info = args[0] as PackItemInfo;
            EquipmentTipsPanel itViewPanel = view as EquipmentTipsPanel;
            if (itViewPanel != null)
            {
                itViewPanel.InitTipsPanel(info, (int)EquipSource.CHAT_LINK);
            }
        }
    }

    void CallRuneTipsPanel(IView view, params object[] args)
    {
        if (args != null)
        {
            PackItemInfo info = args[0] as PackItemInfo;
            RuneTipsPanel itViewPanel = view as RuneTipsPanel;
            if (itViewPanel != null)
            {
                itViewPanel.InitTipsPanel(info, (int)EquipSource.RUNE_CHAT_LINK);
            }
        }
    }

    void OnViewItem(SysUtils.VarList args)
    {
        // Argument 3 is a text of key,value pairs joined by semicolons. For example,
        // "Config,100;ColorLevel,4" gives Config "100" and ColorLevel "4". Without a Config key
        // nothing is shown.
        string text = args.GetString(3);
        Dictionary<string, string> dic = FormatKeyString(text);
        PackItemInfo info = new PackItemInfo();
        if (dic.ContainsKey("Config"))
        {
            string itemId = dic["Config"];
            // The item's type decides which tip opens: the equipment tip, the rune tip, or the
            // generic item tip for anything else. Keys that are missing leave the PackItemInfo
            // defaults in place.
            ItemInfo.Type type = UtilsProp.GetTypeByItemId(itemId);

            if (type == ItemInfo.Type.Equip)
            {
                info.itemId = dic["Config"];
                if (dic.ContainsKey("ColorLevel"))
                {
                    info.quality = UtilTools.IntParse(dic["ColorLevel"]);
                }
                if (dic.ContainsKey("BattleAbility"))
                {
                    info.battleAbility = UtilTools.IntParse(dic["BattleAbility"]);
                }
                if (dic.ContainsKey("ModifyAddPackage"))
                {
                    info.modifyPackage = dic["ModifyAddPackage"];
                }
                if (dic.ContainsKey("AddPackage"))
                {
                    info.addPackage = UtilTools.IntParse(dic["AddPackage"]);
                }
                if (dic.ContainsKey("RedPackage"))
                {
                    info.redPackage = UtilTools.IntParse(dic["RedPackage"]);
                }
                //红装星级和等级
                if (dic.ContainsKey("StarLevel"))
                {
                    info.redStarLevel = UtilTools.IntParse(dic["StarLevel"]);
                }
                if (dic.ContainsKey("StageLevel"))
                {
                    info.redStageLevel = UtilTools.IntParse(dic["StageLevel"]);
                }

                info.iconPath = UtilsProp.GetItemIconPath(info.itemId);

                // Any open equipment tip is destroyed and shown again so it is rebuilt for the new
                // item rather than keeping the old one.
                if (GUIManager.HasView<EquipmentTipsPanel>())
                {
                    GUIManager.DestroyView<EquipmentTipsPanel>();
                }
                GUIManager.ShowView<EquipmentTipsPanel>();
                GUIManager.CallViewFunc<EquipmentTipsPanel>(CallEquipmentTipsPanel, info);
            }

            //符文配置
            else if (type == ItemInfo.Type.Fuwen)
            {
                if (dic.ContainsKey("Config"))
                {
                    info.itemId = dic["Config"];
                }
                if (dic.ContainsKey("ColorLevel"))
                {
                    info.quality = UtilTools.IntParse(dic["ColorLevel"]);
                }
                if (dic.ContainsKey("BattleAbility"))
                {
                    info.battleAbility = UtilTools.IntParse(dic["BattleAbility"]);
                }
                //随机包
                if (dic.ContainsKey("RandomPackage"))
                {
                    info.modifyPackage = dic["RandomPackage"];
                }
                //基本包
                if (dic.ContainsKey("BasePackage"))
                {
                    info.addPackage = UtilTools.IntParse(dic["BasePackage"]);
                }

                ///洗练包
                if (WingTool.IsGoldRune(info.quality))
                {
                    // The wash bag is created only if at least one of its two keys is present;
                    // otherwise additional is set to null for a gold rune.
                    RuneBagInfo runeBags = null;
                    if (dic.ContainsKey("BaptiseType"))
                    {
                        if (runeBags == null)
                            runeBags = new RuneBagInfo(); 
                        runeBags.rumingQuality = UtilTools.IntParse(dic["BaptiseType"]);                        
                    }
                    if (dic.ContainsKey("BaptisePackId"))
                    {
                        if (runeBags == null)
                            runeBags = new RuneBagInfo();
                        runeBags.rumingBasePackageId = UtilTools.IntParse(dic["BaptisePackId"]);                        
                    }
                    info.additional = runeBags;
                }
                // Rune icons come from the rune config looked up by both id and quality, unlike
                // the other branches, which resolve the icon from the item id alone.
                RuneConfigInfo runeInfo = WingConfigManager.GetRuneConfigByID(info.itemId, info.quality);
                info.iconPath = UtilsProp.GetItemIconPath(runeInfo);
                if (GUIManager.HasView<RuneTipsPanel>())
                {
                    GUIManager.DestroyView<RuneTipsPanel>();
                }
                GUIManager.ShowView<RuneTipsPanel>();
                GUIManager.CallViewFunc<RuneTipsPanel>(CallRuneTipsPanel, info);

            }
            else
            {
                // Generic items default to quality 0 when ColorLevel is missing.
                info.itemId = dic["Config"];
                if (dic.ContainsKey("ColorLevel"))
                {
                    info.quality = UtilTools.IntParse(dic["ColorLevel"]);
                }
                else
                {
                    info.quality = 0;
                }
                info.iconPath = UtilsProp.GetItemIconPath(info.itemId);
                if (GUIManager.GetView<ItemTipPanel>(ItemTipPanel.Name) != null)
                    GUIManager.DestroyView<EquipmentTipsPanel>();
                GUIManager.ShowView<ItemTipPanel>(info);
            }
        }
    }

    Dictionary<string, string> FormatKeyString(string value)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();

        // Splits on semicolons with empty pieces dropped, then splits each piece on its first
        // comma only, so values may contain commas: "Name,a,b" maps Name to "a,b". A piece with no
        // comma, or one like ",x" that leaves a single part, is skipped. A repeated key makes
        // Dictionary.Add throw ArgumentException.
        string[] s = value.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        string subStr = string.Empty;
        for (int i = 0; i < s.Length; i++)
        {
            subStr = s[i];
            string[] arr = subStr.Split(new char[] { ',' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length >= 2)
            {
                dic.Add(arr[0], arr[1]);
            }
        }
        return dic;

    }

    void OnTeamClick(object data = null)
    {
        // The menu callbacks below get the UrlData built by OnClickHeadPic or OnResolveUrlString
        // through SystemBtnItem. Only OnCopyClick checks it for null.
        UrlData ud = data as UrlData;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST, (int)Custom_TeamInvite.INVITE_PLAYER_CITY_FROM_PLATFORM, WideString.ToWideString(ud.name));
    }
    void OnShowInfoClick(object data = null)
    {
        UrlData urlData = data as UrlData;
        ThirdRoleViewPanel.LookOthers(urlData.name, urlData.job);
    }
    void OnAddFriendClick(object data = null)
    {
        UrlData urlData = data as UrlData;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND,(int)Custom_FriendManager.OPEN_FRIEND_MANAGER_FROM_CITY,WideString.ToWideString(urlData.name),0);
    }
    void OnChatClick(object data = null)
    {
        // Fills the whisper target and then switches to the private tab; switching tabs triggers
        // OnSelectEvent and CheckChatType, which reads the name back from ChatDataManager.
        UrlData urlData = data as UrlData;
        SetWhisperName(urlData.name);
        SelectChannel(TabType.Whisper);
    }

    void OnCopyClick(object data = null)
    {
        UrlData urlData = data as UrlData;
        if(urlData != null)
        {
            // Copies the player's name to the system clipboard through the plugin's copy call.
            SnailPluginsUtils.getInstance.U3DSetCopy( urlData.name );
        }
    }

    private void RecordCurrentChatType()
    {
        // This is the reverse of the mapping in OnSelectEvent. Any ChatType not listed, such as
        // Faction_System, falls back to the Complex tab.
        TabType chatPanelTabType = TabType.Complex;
        switch (mType)
        {
            case ChatDataManager.ChatType.Complex:
                chatPanelTabType = TabType.Complex;
                break;

            case ChatDataManager.ChatType.Country:
                chatPanelTabType = TabType.Country;
                break;

            case ChatDataManager.ChatType.Faction:
                chatPanelTabType = TabType.Faction;
                break;

            case ChatDataManager.ChatType.System:
                chatPanelTabType = TabType.System;
                break;

            case ChatDataManager.ChatType.Team:
                chatPanelTabType = TabType.Team;
                break;

            case ChatDataManager.ChatType.Private:
                chatPanelTabType = TabType.Whisper;
                break;

            case ChatDataManager.ChatType.World:
                chatPanelTabType = TabType.World;
                break;

            case ChatDataManager.ChatType.AllServerHorn:
                chatPanelTabType = TabType.AllServerHorn;
                break;

            default:
                break;
        }
        ChatDataManager.mCurrentChatType = chatPanelTabType;
    }

    void OnClickSendFlower(object data = null)
    {
        UrlData urlData = data as UrlData;
        if (urlData != null)
        {
            // Clears the previous target before storing the new one. The server's answer to the
            // config request arrives in OnWeekFlowerData under the same sub id.
            flowerInfo.ClearData();
            flowerInfo.item = urlData;
            m_flowerUse = urlData.name;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, (int)Custom_Flower.CUSTOMMSG_FLOWER_GET_CONFIG);
        }
    }

    void RegisterFlower()
    {
        CustomSystem.RegistCustomCallback((int)CustomMessage.Custom_Send_Flower_FS_CS_Msg, OnWeekFlowerData);
    }

    void UnRegisterFlower()
    {
        CustomSystem.UnRegistCustomCallback((int)CustomMessage.Custom_Send_Flower_FS_CS_Msg, OnWeekFlowerData);
    }

    void OnWeekFlowerData(SysUtils.VarList varlist)
    {
        if (varlist == null)
            return;
        // The sub id is read from index 2 and its value from index 3.
        if (varlist.GetCount() < 2)
            return;
        int nSubMsg = varlist.GetInt(2);
        if (Custom_Flower.CUSTOMMSG_FLOWER_GET_CONFIG == (Custom_Flower)nSubMsg)
        {
            int weekconfig = varlist.GetInt(3);
            // A value of -1 means no panel is opened. Otherwise the number is stored in flowerInfo
            // and the send panel opens, unless it is already open.
            if (weekconfig != -1)
            {
                if (!GUIManager.HasView<FlowerSendPanel>())
                {
                    flowerInfo.flowerNums = weekconfig;
                    GUIManager.ShowView<FlowerSendPanel>(flowerInfo);

                }
            }
        }
        else if (Custom_Flower.CUSTOMMSG_FLOWER_JUDGE_IS_COUNT_ENOUGH == (Custom_Flower)nSubMsg)
        {
            int success = varlist.GetInt(3);
            // 0 sends one flower to the name saved in m_flowerUse; 1 shows a notice; any other
            // value is ignored.
            if (success == 0)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, (int)Custom_Flower.CUSTOMMSG_FLOWER_SEND_TO_OTHER, 1, WideString.ToWideString(m_flowerUse));
            }
            else if (success == 1)
            {
                // none flower item number and vip level 
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_flower_level"));
            }
        }
    }

    void OnJuBaoClick(object data = null)
    {
        // Sends the reported player's name, a fixed reason key and the message text, which
        // OnClickHeadPic stored in urlData.value, and then queues a confirmation through
        // SystemText.
        UrlData urlData = data as UrlData;
        string red = "shuaPing";
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GMCC_MSG, (int)GMCC_SubmitKey.REQ_CLIENT_GMCC_MSG_SUBMIT, WideString.ToWideString(urlData.name), 1, WideString.ToWideString(red), WideString.ToWideString(urlData.value));
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);


    }

    void OnCallSystemText1(IView view, params object[] args)
    {
        // The PromptType comes from the shared prompt pool, and AddText hands it to SystemText.
        PromptType promptType = PoolManager.PopObject<PromptType>((int)PoolManager.PoolType.Prompt);
        promptType.top = false;
        promptType.content = TextManager.GetString("sys_item_0087");
        promptType.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(promptType);
        }

    }

    void OnBlackClick(object data = null)
    {
        // Uses the row stored by the last head click, not the menu's data, so the black list gets
        // that row's sender.
        BlackNameInfo.AddNewMember(itemBlackLoadTemp);
    }

    void OnSelectSymbolClick(GameObject go)
    {
        // Hides the symbol panel first, then appends the clicked child's name as the symbol text.
        SetSymbolVisibel(false);
        AddSymbol(go.name);
    }

    void SetSymbolVisibel(bool value)
    {
        mSymbolback.gameObject.SetActive(value);
    }

    // 所有Tabs按钮触发，按下返回按钮
    private void OnSelectEvent(GameObject go)
    {
        // Stops voice playback and restores the base input limit before the switch, so a horn
        // limit set on an earlier tab does not carry over to other tabs.
        StopPlayAllVoiceMessage();

        MaxInputLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ChatMaxInputLimit"));
        // An index outside these cases leaves mType unchanged.
        switch ((TabType)m_tabs.SelectedIndex)
        {
            case TabType.Country:
                mType = ChatDataManager.ChatType.Country;
                break;
            case TabType.World:
                mType = ChatDataManager.ChatType.World;
                break;
            case TabType.System:
                mType = ChatDataManager.ChatType.System;
                break;
            case TabType.Faction:
                mType = ChatDataManager.ChatType.Faction;
                break;
            case TabType.Whisper:
                mType = ChatDataManager.ChatType.Private;
                break;
            case TabType.Team:
                mType = ChatDataManager.ChatType.Team;
                break;
            case TabType.Complex:
                mType = ChatDataManager.ChatType.Complex;
                break;
            case TabType.AllServerHorn:
                mType = ChatDataManager.ChatType.AllServerHorn;
                break;
        }
        labaParent.SetActive(false); //全服不显示语言
        m_speechButton.gameObject.SetActive(true);
        // Only the horn tab shows the horn count and hides the speech button, and it uses its own
        // input limit.
        if (mType == ChatDataManager.ChatType.AllServerHorn)
        {
            labaParent.SetActive(true);
            m_speechButton.gameObject.SetActive(false);
            MaxInputLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ChatServerInputLimit"));
        }
        // The horn count is refreshed on every tab change, so it reflects items used or gained
        // since the last switch.
        QueryAllServerHornNum();

		// ShowInfos sets mType again and rebuilds the rows for the new channel.
		ShowInfos(mType);
    }
    public void QueryAllServerHornNum()
    {
        if (labaParent != null)
        {
            // Writes the number of horn items in the package into the LabaNum label.
            UILabel label = labaParent.transform.FindChild("LabaNum").GetComponent<UILabel>();
            if (label != null)
            {
                int count = PackageDataManager.Instance.GetItemCountByItemId("Item3420001");
                label.text = count.ToString();
            }
        }

    }

    private void AddSymbol(string p)
    {
        // Both lengths are measured after StripSymbols, so markup does not count, and 10 extra
        // characters are kept free. With a limit of 128 and 110 visible characters, a 5-character
        // symbol gives 125, which is appended; at 115 characters the total is 130, and it is
        // refused.
        int inputLength = NGUIText.StripSymbols(m_input.value).Length;
        int symbolLength = NGUIText.StripSymbols(p).Length;
        if (inputLength + symbolLength + 10 < MaxInputLimit)
            m_input.value += p;
    }

    private void CheckChatType(ChatDataManager.ChatType type)
    {
        if (m_input != null)
        {
            SymbolLabel symbol = GetChild<SymbolLabel>("Label", m_input.gameObject);
            // The private layout narrows and shifts the input to make room for the target name
            // field, refills that field and clears the whisper icon. Other channels widen the
            // input and hide the field.
            if (type == ChatDataManager.ChatType.Private)
            {
                SetWhisperIcon(false);
                Vector3 position = Vector3.zero;
                position.x = 217;
                position.y = -1;
                position.z = 0;
                m_input.gameObject.transform.localPosition = position;
                // Label width, background width and collider width are set together so that the
                // clickable area matches the visible box.
                symbol.SetWidth(540);
                m_inputBg.width = 600;
                UpdateColliderWidth(m_input.gameObject, 600);
                m_inputName.gameObject.SetActive(true);
                m_inputName.value = ChatDataManager.WhissperName;
                position.x = 570;
                position.y = 3;
            }
            else
            {
                Vector3 position = Vector3.zero;
                position.x = 14;
                position.y = -1;
                position.z = 0;
                m_input.gameObject.transform.localPosition = position;
                symbol.SetWidth(740);
                m_inputBg.width = 802;
                UpdateColliderWidth(m_input.gameObject, 800);
                m_inputName.gameObject.SetActive(false);
                position.x = 468;
                position.y = 3;
            }
        }
    }

    private void UpdateColliderWidth(GameObject go, float width)
    {
        // Resizes the box collider while keeping its left edge fixed. Going from 800 to 600 gives
        // a difference of 200 and moves the centre left by 100: the left edge stays at centre
        // minus 400, since (centre - 100) - 300 equals centre - 400.
        BoxCollider b = go.GetComponent<BoxCollider>();
        Vector3 center = b.center;
        Vector3 size = b.size;
        float subWidth = size.x - width;
        size.x = width;
        b.size = size;
        center.x -= (subWidth / 2);
        b.center = center;
    }

    private void OnUpdate()
    {
        // Only one key is handled per frame, checked in the order Up, Down, Enter. Up calls
        // GetHistoryDown, which moves toward the newest entry; Down calls GetHistoryUp, which
        // moves toward the oldest.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (m_input != null)
            {
                m_input.value = GetHistoryDown();
            }
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (m_input != null)
            {
                m_input.value = GetHistoryUp();
            }
        }
        else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            OnSendBtnClick();
        }
    }

    void OnSpeechPress(GameObject go, bool isPressed)
    {
        try
        {
            if (isPressed)//按下按钮语音
            {
                // On press, recording starts only when the audio platform is available and
                // SayVoiceCondition allows the current channel; the drag state is reset for the
                // new recording.
                if (LanvaVan.AudioPlatform)
                {
                    if (ChatDataManager.SayVoiceCondition(mType))
                    {
                        inputMouse = 0;
                        isOutRane = false;

                        if (mType == ChatDataManager.ChatType.Private)//自动语音房间申请、发言
                        {
                            if (!string.IsNullOrEmpty(m_inputName.value))
                            {
                                // Private recording needs a target name, and the tip shows only if
                                // the start call returns true.
                                bool State = LanvaVan.Instane.SnailAudioMessageStart((int)SnailAudioMessageSDK.SnailAudioType.Type_Private, m_inputName.value);
                                ShowRecrdIng(State, ChatItem.voiceStateName_003);
                            }
                            else
                            {
                                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice021"));
                            }
                        }
                        else if (mType == ChatDataManager.ChatType.Complex)//语音房间已有初始化
                        {
                            // The mixed channel records with the private audio type and an empty
                            // target.
                            bool State = LanvaVan.Instane.SnailAudioMessageStart((int)SnailAudioMessageSDK.SnailAudioType.Type_Private, string.Empty);
                            ShowRecrdIng(State, ChatItem.voiceStateName_003);
                        }
                        else if (mType == ChatDataManager.ChatType.Team)//语音房间创建只有队员才有.
                        {
                            // Team recording requires at least one entry in the team member
                            // record.
                            if (Instance.Get<TeamMemRecord>().Data.Count != 0)
                            {
                                bool State = LanvaVan.Instane.SnailAudioMessageStart((int)SnailAudioMessageSDK.SnailAudioType.Type_ZhanDui, string.Empty);
                                ShowRecrdIng(State, ChatItem.voiceStateName_003);
                            }
                            else
                            {
                                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice024"));
                            }
                        }
                        else if (mType == ChatDataManager.ChatType.Faction)//语音房间创建只有公会成员才有。
                        {
                            if (!string.IsNullOrEmpty(ObjectManager.mRole.mstrGuildName))
                            {
                                bool State = LanvaVan.Instane.SnailAudioMessageStart((int)SnailAudioMessageSDK.SnailAudioType.Type_Tong, string.Empty);
                                ShowRecrdIng(State, ChatItem.voiceStateName_003);
                            }
                            else
                            {
                                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice025"));
                            }
                        }
                        else//语音房间已有初始化
                        {
                            // The remaining channels pass mType's number straight in as the audio
                            // type, so those ChatType values must match the audio types.
                            bool State = LanvaVan.Instane.SnailAudioMessageStart((int)mType, string.Empty);
                            ShowRecrdIng(State, ChatItem.voiceStateName_003);
                        }
                    }
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
                }
            }
            else//松手发送/取消
            {
                // On release, the tip is hidden and recording ends. isOutRane tells the end call
                // whether the finger was dragged past the threshold. Private and mixed channels
                // end with the private type, matching how they started.
                if (LanvaVan.AudioPlatform && ChatDataManager.SayVoiceCondition(mType))
                {
                    ShowRecrdIng(false, string.Empty);
                    if (mType == ChatDataManager.ChatType.Private || mType == ChatDataManager.ChatType.Complex)//自动语音房间申请、发言
                    {
                        LanvaVan.Instane.SnailAudioMessageEnd((int)SnailAudioMessageSDK.SnailAudioType.Type_Private, isOutRane);
                    }
                    else
                    {
                        LanvaVan.Instane.SnailAudioMessageEnd((int)mType, isOutRane);
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }
    }


    private void SetAutoAudioUi(GameObject obj, bool nowIsShow)
    {
        if (obj != null)
        {
            // The Checkmark child is turned on exactly when nowIsShow is false.
            Transform show = obj.transform.FindChild("Checkmark");
            if (show != null)
            {
                show.gameObject.SetActive(!nowIsShow);
            }
        }
    }

    private void SetAutoAudioState(bool nowIsShow, ChatDataManager.ChatType fType)
    {
        // Autoplay for the given channel is set to the opposite of nowIsShow.
        if (nowIsShow)
        {
            DragonAudio.SetAutoplay((int)fType, false);
        }
        else
        {
            DragonAudio.SetAutoplay((int)fType, true);
        }
    }

    /// <summary>
    /// 语音提示
    /// </summary>
    void ShowRecrdIng(bool isShow, string code)
    {
        // Passes this panel's Name and current channel along with the tip. OnDestroy removes a
        // timer whose key is built from the same Name, plus ChatItem's countdown prefix.
        ChatItem.SetVoiceTip(isShow, this.m_VoiceBg, code, Name,mType);
    }

    /// <summary>
    /// 协议回调触发
    /// </summary>
    public void ShowRecordingUI(object[] args)
    {
        if (args != null)
        {
            // Expects at least two elements: a bool, then a string code. Other types make the
            // casts throw, and a one-element array fails when args[1] is read. Nothing happens
            // until the voice background exists.
            if (args.Length > 0)
            {
                bool isShow = (bool)args[0];
                if (m_VoiceBg == null)
                {
                    return;
                }
                string code = (string)args[1];
                ShowRecrdIng(isShow, code);
            }
        }
    }

    bool OnShowTitleIcon(int type)
    {
        // Private and horn channels use the mixed room. The speech button is only ever turned on
        // here, never off, and ShowInfos ignores the return value.
        if (type == (int)ChatDataManager.ChatType.Private)
        {
            type = (int)ChatDataManager.ChatType.Complex;
        }
        else if (type == (int)ChatDataManager.ChatType.AllServerHorn)
        {
            type = (int)ChatDataManager.ChatType.Complex;
        }
        if (m_speechButton == null)
        {
            return false;
        }
        if (LanvaVan.Instane.isRoomCreate(type))
        {
            m_speechButton.gameObject.SetActive(true);
            return true;
        }
        return false;
    }
	
	
    // 对所有UI的操作，全部都从这个接口，通过sender区分
    public override void OnPress(GameObject sender, object param)
    {
        // The param must be the pressed state as a boxed bool; only the speech button reacts.
        var mouse = (bool)param;
        if (sender == m_speechButton.gameObject)
        {
            OnSpeechPress(sender, mouse);
        }
    }
    public override void OnDrag(GameObject sender, object param)
    {
        if (sender == m_speechButton.gameObject)
        {
            // Drag deltas add up only while recording. isOutRane flips only when the running total
            // crosses cancalY, so the tip is not reset every frame. With a threshold of 40, deltas
            // of 25 and 20 give 45 and flip it on; a further -10 gives 35 and flips it back.
            if (LanvaVan.Instane.PlayAudioState == AudioMessageState.RECORDING)
            {
                inputMouse += ((Vector2)param).y;
                if (inputMouse <= SnailAudioTools.cancalY && isOutRane)
                {
                    isOutRane = false;
                    ShowRecrdIng(true, ChatItem.voiceStateName_003);
                }
                if (inputMouse > SnailAudioTools.cancalY && !isOutRane)
                {
                    isOutRane = true;
                    ShowRecrdIng(true, ChatItem.voiceStateName_004);
                }
            }
        }
    }

    public ChatItem GetVoicePlayItem()
    {
        // Returns the first row in list order whose voice is playing, or null when none is.
        for (int i = 0; i < mPrefabsList.Count; i++)
        {
            if (mPrefabsList[i].GetVoicePlayState() == ChatItem.VoicePlayState.Play)
            {
                return mPrefabsList[i];
            }
        }
        return null;
    }

    private void OnClickVoiceItem(GameObject go)
    {
        StopPlayAllVoiceMessage();

        // The voice button is a direct child of its row, so the row's ChatItem is read from the
        // clicked object's parent.
        ChatItem miOld = go.transform.parent.GetComponent<ChatItem>();
        if (miOld != null)
        {
            miOld.OnAudioClick();
            mNowClickItem = miOld;
        }
    }

    public ChatItem GetClickVoiceItem()
    {
        return mNowClickItem;
    }

    public ChatPanel.VoiceComparePlayState IsClickVoicePlay(ChatItem fItem)
    {
        // Compares by reference against the row found by GetVoicePlayItem.
        ChatItem miOld = GetVoicePlayItem();
        if (miOld == null)
        {
            return ChatPanel.VoiceComparePlayState.Old_is_null;
        }
        if (fItem != miOld)
        {
            return ChatPanel.VoiceComparePlayState.Old_not_new;
        }
        else
        {
            return ChatPanel.VoiceComparePlayState.Old_is_new;
        }
    }

    void OnSendBtnClick()
    {
        string message = m_input.value;
        // The text is trimmed first. Blank input returns at once, leaving the input and m_urlDatas
        // as they were.
        message = message.Trim();
        if (!string.IsNullOrEmpty(message))
        {
            //GMdebug
            if (message.StartsWith("/"))
            {
                // A leading slash sends the rest as a GM command, on any tab, with no length
                // check, filtering or link expansion.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GM, WideString.ToWideString(message.Substring(1)));
            }
            else
            {
                // The length is checked on the displayed text, before links are expanded. When it
                // is too long, the text and links are kept so the user can edit them.
                if (message.Length > MaxInputLimit)
                {
                    if (mType != ChatDataManager.ChatType.AllServerHorn)
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_03"));
                    }
                    else
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_05"));
                    }

                    return;
                }
                if (message.IndexOf("\n") > -1)
                {
                    message = message.Replace("\n", string.Empty);
                }
                // Newlines are removed and words are filtered before links are expanded, so the
                // full link strings are not run through the filter.
                message = FilterManager.FilterWords(message);
                foreach (UrlData url in m_urlDatas)
                {
                    message = message.Replace(url.ShowText, url.ToString());
                }

                if (mType == ChatDataManager.ChatType.Private)
                {
                    // Private messages also add a local copy, built from the player's own name,
                    // VIP level and role data, so the sender sees their own whisper. An empty
                    // target name posts a system line instead.
                    if (m_inputName.value != string.Empty)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT,
                            (int)mType, 0, WideString.ToWideString(message), WideString.ToWideString(m_inputName.value));
                        //发送给自己-密令
                        ZenvaLor.Interface.IGameObj mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
                        string mName = string.Empty;
                        int intVipLevel = 0;
                        if (mPlayer != null)
                        {
                            mPlayer.QueryPropStringW("Name", ref mName);
                            mPlayer.QueryPropInt("VipLevel", ref intVipLevel);
                        }

                        if (ObjectManager.mRole != null)
                            ChatDataManager.AddSpeechInfos( mType , ChatDataManager.MessageType.NormalMessage,
                                mName, message, ObjectManager.mRole.GuildName, intVipLevel,
                                ObjectManager.mRole.Title, 0, ObjectManager.mRole.mstrModel, 
                                GameDefine.GetTotleSeconds(), 0, m_inputName.value, string.Empty, 0, false, false);
                    }
                    else
                    {
                        ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, string.Empty, TextManager.GetString("sys_chat_130002"));
                    }
                }
                //广播-临时队预留
                else if (mType == ChatDataManager.ChatType.Complex)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, (int)ChatDataManager.ChatType.Complex, 0, WideString.ToWideString(message));
                }
                //全服
                else if (mType == ChatDataManager.ChatType.AllServerHorn)
                {
                    // Horn messages need at least one horn item. After sending, the notice gives a
                    // queue position one higher than the current queue: with 2 waiting it shows 3.
                    int count = PackageDataManager.Instance.GetItemCountByItemId("Item3420001");
                    if (count > 0)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT,
                            (int)mType, 0, WideString.ToWideString(message));

                        if (ChatDataManager.SpeakerListTextMainChat.Count > 0)
                        {
                            SystemText.ShowMsgTips(string.Format(TextManager.GetUIString("UI_laba_linecheck_inline"),
                                                     ChatDataManager.SpeakerListTextMainChat.Count + 1)
                                                 , PromptType.Style.OK);
                        }
                        else
                        {
                            SystemText.ShowMsgTips(TextManager.GetUIString("UI_laba_linecheck_noline"),
                                PromptType.Style.OK);
                        }
                    }
                    else
                    {
                        OnShowTips();
                    }
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, (int)mType, 0, WideString.ToWideString(message));
                }
            }

            // Desktop history stores the raw input value, not the trimmed or filtered text.
            if (Config.bEditor || Config.bWin || Config.bMac)
                if (m_input != null)
                    AddHistorys(m_input.value);
            // The input and links are cleared after every non-empty send, including when the horn
            // count was 0 and the shop prompt opened instead.
            if (m_input != null)
                m_input.value = string.Empty;
            m_urlDatas.Clear();
        }
        else
        {
            return;
        }
    }

    private void OnShowTips()
    {
        // Cancel-style message box; confirming closes this chat panel and opens the shop if it is
        // not already open.
        SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UI_laba_itemcheck_chat"), PromptType.Style.CANCEL,
            ConfirmChangeCamp);
    }
    private void ConfirmChangeCamp(PromptType data)
    {
        if (GUIManager.HasView<ChatPanel>())
        {
            GUIManager.DestroyView<ChatPanel>();
        }
        if (!GUIManager.HasView<ShopUIPanel>())
            GUIManager.ShowView<ShopUIPanel>();

       
    }

    private void AddHistorys(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // A repeated text is moved to the end rather than stored twice. When the list is full
            // the oldest entry is dropped, and the cursor goes one past the last entry.
            if (mTextHistorys.Contains(text))
                mTextHistorys.Remove(text);
            if (mTextHistorys.Count >= MAXHISTORY)
                mTextHistorys.Remove(mTextHistorys[0]);
            mTextHistorys.Add(text);
            mIndexHistory = mTextHistorys.Count;
        }
    }

    private string GetHistoryUp()
    {
        // Moves toward older entries and clamps at 0. With history [a, b, c] the cursor starts at
        // 3, so the first call returns c, then b, then a, and further calls keep returning a.
        if (mTextHistorys.Count > 0)
        {
            mIndexHistory--;
            if (mIndexHistory < 0)
            {
                mIndexHistory = 0;
            }
            return mTextHistorys[mIndexHistory];
        }
        else
        {
            return string.Empty;
        }
    }

    private string GetHistoryDown()
    {
        // Moves toward newer entries and clamps at the last one. Right after a send the cursor is
        // already past the end, so the first call returns the newest entry.
        if (mTextHistorys.Count > 0)
        {
            mIndexHistory++;
            if (mIndexHistory > mTextHistorys.Count - 1)
            {
                mIndexHistory = mTextHistorys.Count - 1;
            }
            return mTextHistorys[mIndexHistory];
        }
        else
        {
            return string.Empty;
        }
    }

    private void ShowInfos(ChatDataManager.ChatType type)
    {
        // Returns all rows to their pools before mType changes, because Show filters incoming
        // messages against mType.
        Reset();

        mType = type;

        OnShowTitleIcon((int)mType);
        CheckChatType(mType);

        List<ChatInfo> list = ChatDataManager.GetShowList(type);
        foreach (var item in list)
        {
            Show(item);
        }
        // The bar is snapped to the bottom after the rows are built, through SetBarValue's delayed
        // retry if the grid is not ready.
        SetBarValue(1);
    }

    /// <summary>
    /// 拼接好友、阵营等GameObject
    /// </summary>
    private void Show(ChatInfo info)
    {
        // A row is shown on the mixed tab for every message, on any tab for system messages, and
        // otherwise only when CheckSameType matches. A private message seen on another tab lights
        // the whisper icon instead; anything else is dropped, for example a Faction message while
        // the World tab is open.
        if (mType == ChatDataManager.ChatType.Complex || CheckSameType(info.type) || info.type == ChatDataManager.ChatType.System)
        {
            ChatItem item = GetChatItem(info);
            if (item != null)
            {
                item.Data = info;
            }
        }
        else if (info.type == ChatDataManager.ChatType.Private)
        {
            SetWhisperIcon(true);
        }
    }

    bool CheckSameType(ChatDataManager.ChatType type)
    {
        // The faction tab also accepts faction system messages; every other tab matches only its
        // own type.
        if (mType == ChatDataManager.ChatType.Faction)
        {
            return type == ChatDataManager.ChatType.Faction_System || type == ChatDataManager.ChatType.Faction;
        }
        else if (type == mType)
            return true;
        return false;
    }

    private ChatItem GetChatItem(ChatInfo info)
    {
        ChatItem item;
        // Recycles the oldest row, at index 0, once MAXCACHE rows are held, but only while the tip
        // is hidden. While the tip is shown the list grows, and DestoryTempObject trims it later.
        if (mPrefabsList.Count >= MAXCACHE && !m_tip.gameObject.activeSelf)
        {
            item = mPrefabsList[0];
            mPrefabsList.Remove(item);
            if (item.GetComponent<RightChatItem>() != null)
            {
                PoolManager.PushPrefab((int)PoolManager.PoolType.ChatRight, item.gameObject);
            }
            else if (item.GetComponent<LeftChatItem>() != null)
            {
                PoolManager.PushPrefab((int)PoolManager.PoolType.ChatLeft, item.gameObject);
            }
        }

        GameObject go;

        // The player's own messages take a right-side row and everyone else's a left-side row. If
        // the pool is empty the result is null, which Show checks for.
        if (info.IsMainPlayer)
        {
            go = PoolManager.PopPrefab((int)PoolManager.PoolType.ChatRight);
            if (go == null)
                return null;
            go.transform.localPosition = new Vector3(57, 0, 0);
            item = go.GetComponent<RightChatItem>();
            
        }
        else
        {
            go = PoolManager.PopPrefab((int)PoolManager.PoolType.ChatLeft);
            if (go == null)
                return null;
            go.transform.localPosition = Vector3.zero;

            item = go.GetComponent<LeftChatItem>();
        }
        go.transform.parent = m_grid.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.gameObject.SetActive(true);

        // Handlers are assigned again on every pop, because pooled rows are reused; plain
        // assignment replaces any handler left from an earlier use.
        UIEventListener.Get(item.LabelName.gameObject).onClick = OnClickNameHandler;
        UIEventListener.Get(item.boxCollider).onClick = OnClickHeadPic;
        UIEventListener.Get(item.gameObject).onClick = OnClickTextHandler;
        UIEventListener.Get(item.head.gameObject).onClick = OnClickHeadPic;
        UIEventListener.Get(item.VoiceItem).onClick = OnClickVoiceItem;
        mPrefabsList.Add(item);
        return item;
    }

    /// <summary>
    /// 聊天文本
    /// </summary>
    void OnClickTextHandler(GameObject go)
    {
        // The last UI raycast hit point is used to find which link in the row's text was clicked.
        var item = NGUITools.FindInParents<ChatItem>(go);
        var url = item.GetInfoUrlAtPostion(UICamera.lastHit.point);
        OnResolveUrlString(url, item);
    }
    /// <summary>
    /// 聊天名字
    /// </summary>
    void OnClickNameHandler(GameObject go)
    {
        ChatItem item = NGUITools.FindInParents<ChatItem>(go);
        var url = item.GetNameUrlAtPostion(UICamera.lastHit.point);
        OnResolveUrlString(url, item);
    }
    /// <summary>
    /// 聊天头像
    /// </summary>
    void OnClickHeadPic(GameObject go)
    {
        // Head clicks do nothing on the horn tab or on the player's own rows.
        if (mType == ChatDataManager.ChatType.AllServerHorn)
            return;
        ChatItem item = go.transform.parent.GetComponent<ChatItem>();
        if (item != null && !item.Data.IsMainPlayer)
        {
            itemBlackLoadTemp = item;
            ModelInfo model = RoleConfigManager.GetModelInfo(item.Data.modelId);
            if (model != null)
            {
                // id stores the message's channel type as a name string, which SetButtonList
                // parses back with Enum.Parse. value stores the message text, which the report
                // request sends.
                UrlData url = new UrlData(UrlData.UrlType.Name, item.Data.name, model.iJob, model.iSex);
                url.id = item.Data.type.ToString();
                url.value = item.LabelText.realText;
                SetButtonList(url);
            }
        }
    }

    private void OnResolveUrlString(string url, ChatItem item)
    {
        if (!string.IsNullOrEmpty(url))
        {
            UrlData urlData = UrlData.FormatUrlData(url);
            if (urlData != null)
            {
                if (urlData.type == UrlData.UrlType.Equip || urlData.type == UrlData.UrlType.Props || urlData.type == UrlData.UrlType.Fuwen)
                {
                    // Item links ask the server for the item, using the sender's name and the link
                    // id.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOOK_SHOWOFF_ITEM, WideString.ToWideString(item.Data.name), urlData.id);
                }
                else if (urlData.type == UrlData.UrlType.Team)
                {
                    return;
                }
                else if (urlData.type == UrlData.UrlType.Name && !item.Data.IsMainPlayer)
                {
                    ModelInfo model = RoleConfigManager.GetModelInfo(item.Data.modelId);
                    if (model != null)
                    {
                        urlData.job = model.iJob;
                        SetButtonList(urlData);
                    }
                }
                else if (urlData.type == UrlData.UrlType.RedPack)
                {
                    OnResolveRedPackUrl(urlData);
                }
                else if (urlData.type == UrlData.UrlType.TeamActivityProp)
                {
                    OnResolveTeamActivityUrl(urlData);
                }
                else if (urlData.type == UrlData.UrlType.ShowGuildGift)
                {
                    OnResolveShowGuildGift(urlData);
                }
                else if (urlData.type == UrlData.UrlType.NewPeopleGift)
                {
                    OnResolveNewPeopleGift(urlData);
                }

                else if (urlData.type == UrlData.UrlType.PetExplore)
                {
                    OnResolvePetExploreUrl(urlData);
                }
                else if (urlData.type == UrlData.UrlType.HelpDrink)
                {
                    OnResolveHelpDrink(urlData);
                }

                else if (urlData.type == UrlData.UrlType.CVCWar)
                {
                    OnResolveCVCWarUrl(urlData);
                }
            }
        }
    }

    void OnRegistGuildItemRedPoint(params object[] args)
    {
        // Expects exactly two args, a RedType as an int and a bool; any other count is ignored.
        if (args == null || args.Length != 2)
        {
            return;
        }
        RedType type = (RedType)(int)args[0];
        bool showPoint = (bool)args[1];
        if (type == RedType.ChatGuildItem)
        {
            m_guildpoint.SetActive(showPoint);
        }
    }

    void OnResolveHelpDrink(UrlData data)
    {
        string id = data.id;
        if (ObjectManager.mRole != null)
        {
            // The request is sent only when the current scene id matches the one checked for the
            // player's nation; otherwise a not-in-scene notice is shown.
            if (ObjectManager.mRole.Nation == (int)NationData.Nation.QIN)//女
            {
                if (GameSceneManager.sceneID != 2)//GameScene_Main
                {
                    NationalActivityMessage.HelpDrinkNotStayMain();
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, (int)(Custom_State_Banquet.STATE_BANQUET_SUB_OTHER_ENCOURAGE), id, (int)NationData.Nation.QIN);
                }
            }
            else//男
            {
                if (GameSceneManager.sceneID != 52)//GameScene_Main_Nan
                {
                    NationalActivityMessage.HelpDrinkNotStayMain();
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, (int)(Custom_State_Banquet.STATE_BANQUET_SUB_OTHER_ENCOURAGE), id, (int)NationData.Nation.QIN);
                }
            }
        }
    }

    void OnResolveShowGuildGift(UrlData data)
    {
        // Opens the guild items panel unless it is already open.
        if (!GUIManager.HasView<GuildItemsPanel>())
        {
            GUIManager.ShowView<GuildItemsPanel>();
        }
    }

    void OnResolveNewPeopleGift(UrlData data)
    {
        //判断当前场景。
        if (!GUIManager.HasView<GiftPanel>())
            GUIManager.ShowView<GiftPanel>(0);
    }

    void OnResolveRedPackUrl(UrlData data)
    {
        int req = 1;
        // id and value are parsed as the red packet id and count, and sent with the sender's name,
        // the time and uid.
        int redId = UtilTools.IntParse(data.id);
        int num = UtilTools.IntParse(data.value);
        long time = data.time;
        string uid = data.uid;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RED_PACKET_MODULE, req, WideString.ToWideString(data.name), redId, num, time, uid);

    }

    void OnCallSystemText2(IView view, params object[] args)
    {
        // Notice used by OnResolveTeamActivityUrl when the player is already in a team.
        PromptType promptType = PoolManager.PopObject<PromptType>((int)PoolManager.PoolType.Prompt);
        promptType.top = false;
        promptType.content = TextManager.GetString("UISentence0018");
        promptType.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(promptType);

        }
    }
    void OnResolveTeamActivityUrl(UrlData data)
    {
        if (Instance.Get<TeamMemRecord>() == null) { return; }

        if (Instance.Get<TeamMemRecord>().Data == null) { return; }

        // Joining from a link is allowed only when the player has no team members; otherwise the
        // notice is shown instead.
        if (Instance.Get<TeamMemRecord>().Data.Count != 0)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }

            GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);

            return;
        }


        //ServerFlag + "#" + CrusadeId
        string[] idStr = data.id.Split(new char[] { '#' });

        // The id must split into exactly two parts. The first part is inserted into the prompt
        // text, and the whole array travels through okParam to ConfirmTeamActivityEnter.
        if (idStr == null || idStr.Length != 2)
        {
            return;
        }

        string promptText = string.Empty;
        promptText = TextManager.GetString("UISentence0013", new string[] { idStr[0] });

        PromptType promptType = PoolManager.PopObject<PromptType>((int)PoolManager.PoolType.Prompt);
        promptType.layer = 3;
        promptType.title = TextManager.GetUIString("UI50022");
        promptType.content = promptText;
        promptType.style = PromptType.Style.CANCEL;
        promptType.callback_ok = ConfirmTeamActivityEnter;
        promptType.okParam = idStr;

        GUIManager.ShowView<SystemPrompt>(promptType);

    }

    void OnResolvePetExploreUrl(UrlData data)
    {
        string id = data.id;
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        // An id that does not parse becomes 0 and is still sent.
        long petUid = UtilTools.LongParse(id, 0);
        
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, (int)PetTreasureHunt.PETModType.TREASURE_TOBUHUI, petUid, "");
    }

    void OnResolveCVCWarUrl(UrlData data)
    {
        string idStr = data.id;
        if (string.IsNullOrEmpty(idStr))
        {
            return;
        }

        string[] s = UtilTools.Split(idStr, '#');
        // Needs at least three parts, but only the first two are used: "3#17#x" gives nation 3 and
        // wagon 17.
        if (s == null || s.Length < 3)
        {
            return;
        }

        int nationId = UtilTools.IntParse(s[0]);
        int wagonId = UtilTools.IntParse(s[1]);
        CVCWarManager.ReqGiveHelp(nationId, wagonId, 1);
    }

    void ConfirmTeamActivityEnter(PromptType data)
    {
        string[] idStr = data.okParam as string[];
        // okParam is checked again because it arrives as object from the prompt.
        if (idStr == null || idStr.Length != 2)
        {
            return;
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, (int)CustomCrusadeMessage.CUSTOM_CRUSADE_ENTER, WideString.ToWideString(idStr[0]), idStr[1]);
    }

    void SetButtonList(UrlData data)
    {
        // The list is built now, but it is shown only when OnSucceed gets the GET_INFO reply, so
        // mButtonList must not be changed in between.
        mButtonList.Clear();
        mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("UI10049"), OnChatClick, data));
        mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("UI10050"), OnAddFriendClick, data));
        mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("UI10051"), OnShowInfoClick, data));
        mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("UI10052"), OnTeamClick, data));
        mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("UI10053"), OnBlackClick, data));
        mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("UI330001"), OnCopyClick, data));	//复制
        // The flower entry always appears in domestic builds; in overseas builds it also depends
        // on the feature switch.
        if (Language.IS_Voerseas)
        {
            if (Config.functionBtn_SendFlower)
            {
                mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, data));	//送花        
            }
        }
        else
        {
            mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, data));	//送花        

        }


        // The report entry appears only when the message text was stored and the channel is World
        // or Country. Enum.Parse throws if id is not a ChatType name.
        if (data.value != null)
        {
            ChatDataManager.ChatType id = (ChatDataManager.ChatType)System.Enum.Parse(typeof(ChatDataManager.ChatType), data.id);
            if (id == ChatDataManager.ChatType.World || id == ChatDataManager.ChatType.Country)
            {
                mButtonList.Add(new SystemBtnItem(TextManager.GetUIString("UI450003"), OnJuBaoClick, data));
            }
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GETINFOMATION, (int)ChatPanel.SubMessageId.GET_INFO, WideString.ToWideString(data.name));
    }

    void CallSystemBtnList(IView view, params object[] args)
    {
        if (args != null)
        {
            // The args order matches OnSucceed's call: name, head, level, job, sex, guild. The
            // ints are unboxed directly, so each must be a boxed int.
            string name = args[0] as string;
            int headid = (int)args[1];
            int level = (int)args[2];
            int job = (int)args[3];
            int iSex = (int)args[4];
            string guildname = args[5] as string;

            SystemBtnList btnList = view as SystemBtnList;
            if (btnList != null)
            {
                btnList.SetButtonList(mButtonList);
                Information info = new Information(name, level, headid, guildname, iSex, job, false);
                btnList.ShowInfo(info);
            }
        }
    }

    void OnSucceed(SysUtils.VarList args)
    {
        // Reply layout: the sub id at index 2, index 3 skipped, then name, head, level, job, sex
        // and guild name in order.
        int argIndex = 2;
        int subid = args.GetInt(argIndex++);
        if (((int)ChatPanel.SubMessageId.GET_INFO) == subid)
        {
            argIndex++;
            string headName = args.GetWideStr(argIndex++);
            int head = args.GetInt(argIndex++);
            int level = args.GetInt(argIndex++);
            int iJob = args.GetInt(argIndex++);
            int iSex = args.GetInt(argIndex++);
            string guildName = args.GetWideStr(argIndex++);
            if (!GUIManager.HasView<SystemBtnList>())
            {
                GUIManager.ShowView<SystemBtnList>();
            }
            GUIManager.CallViewFunc<SystemBtnList>(CallSystemBtnList, headName, head, level, iJob, iSex, guildName);
        }
    }
    /// <summary>
    /// 释放多余的缓存对象
    /// </summary>
    void DestoryTempObject()
    {
        // Destroys, rather than pools, the oldest rows above MAXCACHE: with 35 rows, the first 5
        // are destroyed.
        while (mPrefabsList.Count > MAXCACHE)
        {
            ChatItem item = mPrefabsList[0];
            mPrefabsList.Remove(item);
            if (item != null)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
        }
    }

    void Reset()
    {
        // Trims the extras first, then returns every remaining row to the pool for its side. A row
        // with neither component is only removed from the list.
        DestoryTempObject();
        while (mPrefabsList.Count > 0)
        {
            ChatItem item = mPrefabsList[0];
            mPrefabsList.Remove(item);
            if (item != null)
            {
                if (item.GetComponent<RightChatItem>() != null)
                {
                    PoolManager.PushPrefab((int)PoolManager.PoolType.ChatRight, item.gameObject);
                }
                else if (item.GetComponent<LeftChatItem>() != null)
                {
                    PoolManager.PushPrefab((int)PoolManager.PoolType.ChatLeft, item.gameObject);
                }
            }
        }
    }


    public void StopPlayAllVoiceMessage()
    {
    }

    public override void OnDestroy()
    {
        // Drops widget references, clears the lists and removes the voice countdown timer tied to
        // this panel's Name before the base teardown; the row pools are left as they are.
        m_tabs = null;
        m_input = null;
        m_inputName = null;
        m_scrollBar = null;
        m_inputBg = null;
        m_sendButton = null;
        m_closeButton = null;
        m_symbolButton = null;
        m_labaButton = null;
        m_grid = null;
        if (mPrefabsList != null)
        {
            mPrefabsList.Clear();
        }
        mScrollView = null;
        mSymbolback = null;
        mSymbolScroll = null;
        if (mButtonList != null)
        {
            mButtonList.Clear();
        }
        m_chatItem = null;
        m_tip = null;
        m_icon = null;
        if (m_urlDatas != null)
        {
            m_urlDatas.Clear();
        }

        if (TimerManager.IsHaveTimer(ChatItem.voiceCountDownPriex + ChatPanel.Name))
        {
            TimerManager.DestroyTimer(ChatItem.voiceCountDownPriex + ChatPanel.Name);
        }
        base.OnDestroy();
    }
}
