/*
 * Chat window with two tabs, all-camp and own-camp, shown for cross-server chat. OnStart finds the
 * widgets, builds two prefab pools (1002 for other players' lines, 1003 for the player's own) and
 * hooks the tab, symbol and voice events. Selecting a tab rebuilds the list from ChatDataManager;
 * Add appends live messages and either scrolls to the bottom or shows a tip while the reader is
 * scrolled up. Sending validates, filters and forwards text through GameCommand. Holding the
 * speech button records voice through LanvaVan, and dragging cancels. On desktop builds a
 * repeating timer polls the arrow and enter keys for a shared input history.
 */
using ZenvaLor.Interface;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrossChatPanel : IView
{
    /// <summary>
    /// Number of chat rows kept on screen while the new-message tip is hidden; older rows beyond it
    /// are recycled or destroyed.
    /// </summary>
    public const int MAXCACHE = 30;

    /// <summary>
    /// Once more than this many rows have piled up while the reader is scrolled up, new messages
    /// force a jump to the bottom.
    /// </summary>
    public const int LOCAMAXCACHE = 60;

    public const string Name = "CrossChatPanel";

    private RadioButtonGroup m_tabs;

    private SymbolInput m_input;

    private UIInput m_inputName;

    private UIScrollBar m_scrollBar;

    private UIButton m_sendButton;

    private UIButton m_closeButton;

    private UIButton m_symbolButton;

    private ChatGrid m_grid;

    private List<ChatItem> mPrefabsList;

    private UIScrollView mScrollView;

    private UIPanel mSymbolback;

    private UIPanel mSymbolScroll;

    private const int MAXHISTORY = 128;

    /// <summary>
    /// Static, so every instance of the panel shares one history; the cursor mIndexHistory belongs
    /// to each instance.
    /// </summary>
    private static List<string> mTextHistorys = new List<string>();

    private int mIndexHistory;

    private List<SystemBtnItem> mButtonList;

    private ChatDataManager.ChatType mType;

    private UISprite m_tip;

    /// <summary>
    /// Link entries whose display text is swapped for their serialized form when a message is sent,
    /// then cleared.
    /// </summary>
    private List<UrlData> m_urlDatas;

    private ChatItem itemBlackLoadTemp;

    private UIButton m_speechButton;

    private GameObject m_VoiceBg;

    /// <summary>
    /// Vertical drag distance gathered since the speech button was pressed; once it passes
    /// SnailAudioTools.cancalY, isOutRane marks the recording for cancel.
    /// </summary>
    private float inputMouse;

    private bool isOutRane;

    private ChatItem mNowClickItem;

    public enum SubMessageId
    {
        GET_INFO = 3
    }

    public enum TabType
    {
        AllCamp,
        OwnCamp
    }

    private int MaxInputLimit = 128;

    public delegate void CallFunction(ChatInfo info);

    /// <summary>
    /// Sets the popup behaviour and a 1020 by 580 mask for the window.
    /// </summary>
    public CrossChatPanel() : base("CrossChatPanel")
    {
        base.isEffect = true;
        base.isPop = true;
        base.isHideMainView = true;
        base.bEarlyZ = true;
        Vector3 frameSize = Vector3.zero;
        frameSize.x = 1020f;
        frameSize.y = 580f;
        base.maskSize = frameSize;
        base.uiFlag = 2;
    }

    public override void OnShow()
    {
        // In a cross-server nation-war fight the all-camp tab is hidden, the own-camp tab takes
        // its place and is selected; otherwise the all-camp tab (0) opens.
        bool inCrossWarScene = NationData.BInNationWarFightScene() && ActiveFunctionPrompt.bIsCrossWar;
        if (inCrossWarScene)
        {
            m_tabs.list[0].gameObject.SetActive(false);
            m_tabs.list[1].transform.localPosition = m_tabs.list[0].transform.localPosition;
        }
        this.OnShow((!inCrossWarScene) ? 0 : 1);
    }

    public override void OnShow(object value)
    {
        base.OnShow();
        EventDelegate.Add(m_scrollBar.onChange, OnScrollBarChange);
        // The argument must be a boxed int, which is unboxed and then cast to TabType; setting
        // SelectedIndex is what raises OnSelectEvent and fills the list.
        this.SelectChannel((TabType)(int)value);
        if (Config.bMac || Config.bEditor || Config.bWin)
        {
            // Keyboard history and enter-to-send only run on editor, Windows and Mac builds.
            TimerManager.AddTimerRepeat(Name, 0f, OnUpdate);
        }
    }

    public void SelectChannel(TabType type)
    {
        if (m_tabs != null)
        {
            m_tabs.SelectedIndex = (int)type;
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // Clears every change listener on the scroll bar, so OnShow has to add OnScrollBarChange
        // again on the next show.
        m_scrollBar.onChange.Clear();
        m_input.value = string.Empty;
        Reset();
        TimerManager.DestroyTimer(Name);
        TimerManager.DestroyTimer(ChatItem.voiceCountDownPriex + Name);
    }

    public override void OnStart()
    {
        // A missing or unparsable config value gives 0; the GM flag lifts the limit to one billion
        // characters.
        MaxInputLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ChatMaxInputLimit"), 0);
        if (Config.IsGMOpen == "1")
        {
            MaxInputLimit = 1000000000;
        }
        m_urlDatas = new List<UrlData>();
        m_input = GetChild<SymbolInput>("component/BottomLeft/offset/Input");
        m_input.characterLimit = MaxInputLimit;
        mScrollView = GetChild<UIScrollView>("component/ChatScrollView");
        GameObject gridObject = GetChild("component/ChatScrollView/Grid");
        m_grid = gridObject.AddComponent<ChatGrid>();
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
        m_scrollBar = GetChild<UIScrollBar>("component/Scroll Bar");
        m_scrollBar.onChange.Add(new EventDelegate(OnScrollBarChange));
        m_tip = GetChild<UISprite>("component/tip");
        m_tip.gameObject.SetActive(false);
        // The left and right row templates under the grid seed pools 1002 and 1003, which
        // GetChatItem and Reset pop from and push to.
        GameObject chatItemTemplate = GetChild("LeftChatItem", gridObject);
        chatItemTemplate.AddComponent<CrossLeftChatItem>();
        PoolManager.CreatePrefabPools(1002, chatItemTemplate, true);
        chatItemTemplate = GetChild("RightChatItem", gridObject);
        chatItemTemplate.AddComponent<CrossRightChatItem>();
        PoolManager.CreatePrefabPools(1003, chatItemTemplate, true);
        m_tabs = GetChild<RadioButtonGroup>("component/Group");
        m_tabs.Init();
        m_tabs.GroupChangeEvent = OnSelectEvent;
        mButtonList = new List<SystemBtnItem>();
        mPrefabsList = new List<ChatItem>();
        mSymbolback = GetChild<UIPanel>("component/Symbolback");
        mSymbolScroll = GetChild<UIPanel>("component/Symbolback/SymbolScroll");
        for (int i = 0; i < mSymbolScroll.transform.childCount; i++)
        {
            UIEventListener.Get(mSymbolScroll.transform.GetChild(i).gameObject).onClick = OnSelectSymbolClick;
        }
        TimerManager.AddDelayTimer("ChatDelayTimer", 0f, OnChatDelayTimer);
        m_VoiceBg = GetChild("component/BottomRight/VoiceNode/voiceBg");
        m_speechButton = GetChild<UIButton>("component/BottomRight/VoiceNode/Speech");
        CEventSystem.GetInstance().AddEvent(ClientEventType.IMShowSnailVoiceUI, ShowRecordingUI);
        // Dispatches false right after subscribing so the recording indicator starts hidden.
        CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMShowSnailVoiceUI, false, string.Empty);
    }

    private void OnChatDelayTimer()
    {
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_sendButton.gameObject)
        {
            OnSendBtnClick();
        }
        else if (sender == m_closeButton.gameObject)
        {
            Hiding();
        }
        else if (sender == m_symbolButton.gameObject)
        {
            SetSymbolVisibel(!mSymbolback.gameObject.activeSelf);
            // Puts the symbol panel and its scroll one and two depth levels above the chat scroll
            // view so it draws on top.
            mSymbolback.depth = mScrollView.panel.depth + 1;
            mSymbolScroll.depth = mScrollView.panel.depth + 2;
        }
        else if (sender == m_tip.gameObject)
        {
            m_scrollBar.value = 1f;
        }
    }

    public void OnCallSystemText(IView view, params object[] args)
    {
        // Builds a pooled top prompt holding the text "sys_item_0084" and queues it on the view
        // only when that view is a SystemText.
        PromptType poolObject = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        poolObject.top = true;
        poolObject.content = TextManager.GetString("sys_item_0084");
        poolObject.style = PromptType.Style.NONE;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(poolObject);
        }
    }

    public void Add(ChatInfo chat)
    {
        // A scroll value above 0.95 counts as reading the latest lines. The player's own messages,
        // and any message past LOCAMAXCACHE rows, also jump to the bottom. Otherwise the tip
        // appears and the grid is only repositioned, so the scroll position stays put.
        bool nearBottom = m_scrollBar.value > 0.95f;
        if (chat.IsMainPlayer || nearBottom)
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
            m_tip.gameObject.SetActive(true);
            Show(chat);
            m_grid.Reposition();
        }
    }

    private void OnScrollBarChange()
    {
        // Reaching the very bottom while the tip is up hides it and destroys the rows kept past
        // MAXCACHE while the reader was scrolled up.
        if (m_tip.gameObject.activeSelf && m_scrollBar.value == 1.0)
        {
            m_tip.gameObject.SetActive(false);
            DestoryTempObject();
        }
    }

    private void SetBarValue(int value)
    {
        // Before the grid has finished its first layout, the reposition and scroll are retried
        // once after 0.05 seconds through a named delay timer carrying the value.
        if (m_grid.InitDone)
        {
            m_grid.Reposition();
            m_scrollBar.value = value;
        }
        else
        {
            TimerManager.AddDelayTimer("DelayTimerChatGrid", 0.05f, OnDelayTimerChatGrid, value);
        }
    }

    private void OnDelayTimerChatGrid(params object[] args)
    {
        // The value arrives as a boxed int in args[0]; this retry repositions without checking
        // InitDone again.
        int barValue = (int)args[0];
        if (m_grid != null)
        {
            m_grid.Reposition();
            m_scrollBar.value = barValue;
        }
    }

    private void OnSelectSymbolClick(GameObject go)
    {
        SetSymbolVisibel(false);
        AddSymbol(go.name);
    }

    private void SetSymbolVisibel(bool value)
    {
        mSymbolback.gameObject.SetActive(value);
    }

    private void OnSelectEvent(GameObject go)
    {
        // Maps the tab index to a chat type and rebuilds the list for it.
        switch ((TabType)m_tabs.SelectedIndex)
        {
            case TabType.AllCamp:
                mType = ChatDataManager.ChatType.AllCamp;
                break;
            case TabType.OwnCamp:
                mType = ChatDataManager.ChatType.OwnCamp;
                break;
        }
        ShowInfos(mType);
    }

    private void AddSymbol(string p)
    {
        int inputLength = NGUIText.StripSymbols(m_input.value).Length;
        int symbolLength = NGUIText.StripSymbols(p).Length;
        // Length is measured with symbol markup stripped and needs 10 characters to spare. With a
        // limit of 128, an input of 100 and a symbol of 20, the total of 130 is not below 128, so
        // the symbol is dropped.
        if (inputLength + symbolLength + 10 < MaxInputLimit)
        {
            m_input.value += p;
        }
    }

    private void OnUpdate()
    {
        // The up arrow steps the cursor toward newer entries through GetHistoryDown, and the down
        // arrow steps toward older ones through GetHistoryUp.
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

    private void OnSendBtnClick()
    {
        string message = m_input.value;
        message = message.Trim();
        if (!string.IsNullOrEmpty(message))
        {
            // A leading slash sends the rest as a GM command and skips the level, length, filter
            // and channel logic.
            if (message.StartsWith("/"))
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GM, WideString.ToWideString(message.Substring(1)));
            }
            else
            {
                // Missing or unparsable limits parse to 0, which lets every level through.
                int worldLevelLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ChatWorldLevelLimit"), 0);
                int countryLevelLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ChatCountryLevelLimit"), 0);
                int mLevel = ObjectManager.mRole.mLevel;
                if (mType == ChatDataManager.ChatType.World && mLevel < worldLevelLimit)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_01"));
                    return;
                }
                if (mType == ChatDataManager.ChatType.Country && mLevel < countryLevelLimit)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_02"));
                    return;
                }
                if (message.Length > MaxInputLimit)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_03"));
                    return;
                }
                if (message.IndexOf("\n") > -1)
                {
                    message = message.Replace("\n", string.Empty);
                }
                message = FilterManager.FilterWords(message);
                // Replaces each link's display text with the string UrlData.ToString gives, after
                // word filtering, so the filter runs on the text before the links are serialized.
                foreach (UrlData mUrlData in m_urlDatas)
                {
                    message = message.Replace(mUrlData.ShowText, mUrlData.ToString());
                }
                if (mType == ChatDataManager.ChatType.Private)
                {
                    // A private message needs a target name. It is sent, then added locally as the
                    // sender's own speech with the role's guild, title and model and the current
                    // time; with no name a system line asks for one.
                    if (m_inputName.value != string.Empty)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, (int)mType, 0, WideString.ToWideString(message), WideString.ToWideString(m_inputName.value));
                        IGameObj currentPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
                        string senderName = string.Empty;
                        int vipLevel = 0;
                        if (currentPlayer != null)
                        {
                            currentPlayer.QueryPropStringW("Name", ref senderName);
                            currentPlayer.QueryPropInt("VipLevel", ref vipLevel);
                        }
                        if (ObjectManager.mRole != null)
                        {
                            ChatDataManager.AddSpeechInfos(mType, ChatDataManager.MessageType.NormalMessage, senderName, message, ObjectManager.mRole.GuildName, vipLevel, ObjectManager.mRole.Title, 0, ObjectManager.mRole.mstrModel, GameDefine.GetTotleSeconds(), 0, m_inputName.value, string.Empty);
                        }
                    }
                    else
                    {
                        ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, string.Empty, TextManager.GetString("sys_chat_130002"));
                    }
                }
                else if (mType == ChatDataManager.ChatType.Complex)
                {
                    // Complex chat goes out on channel 2, the same channel the voice code uses for
                    // private and complex.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 2, 0, WideString.ToWideString(message));
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, (int)mType, 0, WideString.ToWideString(message));
                }
            }
            if (Config.bEditor || Config.bWin || Config.bMac)
            {
                // Stores the untrimmed input text, not the filtered message that was sent.
                AddHistorys(m_input.value);
            }
            m_input.value = string.Empty;
            m_urlDatas.Clear();
        }
    }

    private void AddHistorys(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // Moves a repeated entry to the end, and once 128 entries are held the oldest is
            // dropped. The cursor is then set one past the last entry, so the next step back lands
            // on the newest.
            if (mTextHistorys.Contains(text))
            {
                mTextHistorys.Remove(text);
            }
            if (mTextHistorys.Count >= MAXHISTORY)
            {
                mTextHistorys.Remove(mTextHistorys[0]);
            }
            mTextHistorys.Add(text);
            mIndexHistory = mTextHistorys.Count;
        }
    }

    private string GetHistoryUp()
    {
        if (mTextHistorys.Count > 0)
        {
            // Steps toward older entries and clamps at 0. With history [a, b, c] and the cursor at
            // 3, this returns "c" and then "b".
            mIndexHistory--;
            if (mIndexHistory < 0)
            {
                mIndexHistory = 0;
            }
            return mTextHistorys[mIndexHistory];
        }
        return string.Empty;
    }

    private string GetHistoryDown()
    {
        if (mTextHistorys.Count > 0)
        {
            // Steps toward newer entries and clamps at the last index; with the cursor at 3 and
            // three entries it stays at 2 and returns "c".
            mIndexHistory++;
            if (mIndexHistory > mTextHistorys.Count - 1)
            {
                mIndexHistory = mTextHistorys.Count - 1;
            }
            return mTextHistorys[mIndexHistory];
        }
        return string.Empty;
    }

    private void ShowInfos(ChatDataManager.ChatType type)
    {
        // Returns all current rows to their pools before showing the stored list for the new type,
        // then scrolls to the bottom.
        Reset();
        mType = type;
        List<ChatInfo> showList = ChatDataManager.GetShowList(type);
        for (int i = 0; i < showList.Count; i++)
        {
            Show(showList[i]);
        }
        SetBarValue(1);
    }

    private void Show(ChatInfo info)
    {
        // The all-camp view shows every message; other views only show matching types.
        if (mType == ChatDataManager.ChatType.AllCamp || CheckSameType(info.type))
        {
            ChatItem chatItem = GetChatItem(info);
            chatItem.Data = info;
        }
    }

    private bool CheckSameType(ChatDataManager.ChatType type)
    {
        if (mType == ChatDataManager.ChatType.Faction)
        {
            // The faction view also accepts faction system messages.
            return type == ChatDataManager.ChatType.Faction_System || type == ChatDataManager.ChatType.Faction;
        }
        return type == mType;
    }

    private ChatItem GetChatItem(ChatInfo info)
    {
        ChatItem chatItem = null;
        // While the tip is hidden and MAXCACHE rows exist, the oldest row goes back to the pool
        // that matches its component before a new one is popped, so the count stays at 30. While
        // the tip is shown no row is recycled and the list grows.
        if (mPrefabsList.Count >= MAXCACHE && !m_tip.gameObject.activeSelf)
        {
            chatItem = mPrefabsList[0];
            if (chatItem != null)
            {
                mPrefabsList.Remove(chatItem);
                if (chatItem.GetComponent<CrossRightChatItem>() != null)
                {
                    PoolManager.PushPrefab(1003, chatItem.gameObject);
                }
                else if (chatItem.GetComponent<CrossLeftChatItem>() != null)
                {
                    PoolManager.PushPrefab(1002, chatItem.gameObject);
                }
            }
        }
        GameObject gameObject;
        if (info.IsMainPlayer)
        {
            gameObject = PoolManager.PopPrefab(1003);
            if (gameObject != null)
            {
                Vector3 localPosition = Vector3.zero;
                localPosition.x = 57f;
                localPosition.y = 0f;
                localPosition.z = 0f;
                gameObject.transform.localPosition = localPosition;
                chatItem = gameObject.GetComponent<CrossRightChatItem>();
            }
        }
        else
        {
            gameObject = PoolManager.PopPrefab(1002);
            if (gameObject != null)
            {
                gameObject.transform.localPosition = Vector3.zero;
                chatItem = gameObject.GetComponent<CrossLeftChatItem>();
            }
        }
        // Resets the popped row under the grid and activates it; if its pool gives nothing, the
        // result is null and nothing is added to the list.
        if (gameObject != null)
        {
            gameObject.transform.parent = m_grid.transform;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.gameObject.SetActive(true);
        }
        if (chatItem != null)
        {
            // Each row's voice child routes clicks to OnClickVoiceItem, which looks the ChatItem
            // up on that child's parent.
            UIEventListener.Get(chatItem.VoiceItem).onClick = OnClickVoiceItem;
            mPrefabsList.Add(chatItem);
        }
        return chatItem;
    }

    private void DestoryTempObject()
    {
        // Removes the oldest rows until MAXCACHE remain and destroys them rather than pooling
        // them; with 45 rows, the 15 oldest go.
        while (mPrefabsList.Count > MAXCACHE)
        {
            ChatItem oldest = mPrefabsList[0];
            mPrefabsList.Remove(oldest);
            if (oldest != null)
            {
                UnityEngine.Object.Destroy(oldest.gameObject);
            }
        }
    }

    private void Reset()
    {
        DestoryTempObject();
        // After trimming, every remaining row is pushed back into pool 1003 or 1002 according to
        // whether it carries the right or left component.
        while (mPrefabsList.Count > 0)
        {
            ChatItem chatItem = mPrefabsList[0];
            mPrefabsList.Remove(chatItem);
            if (chatItem != null)
            {
                if (chatItem.GetComponent<CrossRightChatItem>() != null)
                {
                    PoolManager.PushPrefab(1003, chatItem.gameObject);
                }
                else if (chatItem.GetComponent<CrossLeftChatItem>() != null)
                {
                    PoolManager.PushPrefab(1002, chatItem.gameObject);
                }
            }
        }
    }

    public override void OnDestroy()
    {
        m_tabs = null;
        m_input = null;
        m_inputName = null;
        m_scrollBar = null;
        m_sendButton = null;
        m_closeButton = null;
        m_symbolButton = null;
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
        m_tip = null;
        if (m_urlDatas != null)
        {
            m_urlDatas.Clear();
        }
        base.OnDestroy();
    }

    private void ShowRecrdIng(bool isShow, string code)
    {
        ChatItem.SetVoiceTip(isShow, m_VoiceBg, code, Name, mType);
    }

    public void ShowRecordingUI(object[] args)
    {
        if (args != null && args.Length > 0)
        {
            // Expects args[0] as a bool show flag and args[1] as the voice state code string.
            bool isShow = (bool)args[0];
            if (m_VoiceBg == null)
            {
                return;
            }
            string code = (string)args[1];
            ShowRecrdIng(isShow, code);
        }
    }

    public override void OnPress(GameObject sender, object param)
    {
        bool isPressed = (bool)param;
        if (sender == m_speechButton.gameObject)
        {
            OnSpeechPress(sender, isPressed);
        }
    }

    private void OnSpeechPress(GameObject go, bool isPressed)
    {
        try
        {
            // Pressing starts a recording and shows the recording tip when it starts. Private chat
            // needs a target name and, like complex chat, uses channel 2; other types use their
            // own enum value. Releasing hides the tip and ends the recording, passing isOutRane so
            // a drag past the threshold cancels it. Exceptions from these calls are caught and
            // dropped.
            if (isPressed)
            {
                if (LanvaVan.AudioPlatform)
                {
                    inputMouse = 0f;
                    isOutRane = false;
                    if (mType == ChatDataManager.ChatType.Private)
                    {
                        if (!string.IsNullOrEmpty(m_inputName.value))
                        {
                            bool started = LanvaVan.Instane.SnailAudioMessageStart(2, m_inputName.value);
                            ShowRecrdIng(started, ChatItem.voiceStateName_003);
                        }
                        else
                        {
                            SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice012"));
                        }
                    }
                    else if (mType == ChatDataManager.ChatType.Complex)
                    {
                        bool started = LanvaVan.Instane.SnailAudioMessageStart(2, string.Empty);
                        ShowRecrdIng(started, ChatItem.voiceStateName_003);
                    }
                    else
                    {
                        bool started = LanvaVan.Instane.SnailAudioMessageStart((int)mType, string.Empty);
                        ShowRecrdIng(started, ChatItem.voiceStateName_003);
                    }
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
                }
            }
            else if (LanvaVan.AudioPlatform)
            {
                ShowRecrdIng(false, string.Empty);
                if (mType == ChatDataManager.ChatType.Private || mType == ChatDataManager.ChatType.Complex)
                {
                    LanvaVan.Instane.SnailAudioMessageEnd(2, isOutRane);
                }
                else
                {
                    LanvaVan.Instane.SnailAudioMessageEnd((int)mType, isOutRane);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public override void OnDrag(GameObject sender, object param)
    {
        // Only tracks drags while no voice message is playing. Crossing cancalY in either
        // direction flips isOutRane and switches the tip between states 003 and 004, so the state
        // changes only once per crossing.
        if (sender == m_speechButton.gameObject && LanvaVan.Instane.PlayAudioState == AudioMessageState.STOP)
        {
            inputMouse += ((Vector2)param).y;
            if (inputMouse <= SnailAudioTools.cancalY && isOutRane)
            {
                isOutRane = false;
                ShowRecrdIng(true, ChatItem.voiceStateName_003);
            }
            else if (inputMouse > SnailAudioTools.cancalY && !isOutRane)
            {
                isOutRane = true;
                ShowRecrdIng(true, ChatItem.voiceStateName_004);
            }
        }
    }

    private void OnClickVoiceItem(GameObject go)
    {
        // Asks every row to stop playing, then plays the clicked row and remembers it for
        // GetClickVoiceItem.
        StopPlayAllVoiceMessage();
        ChatItem chatItem = go.transform.parent.GetComponent<ChatItem>();
        if (chatItem != null)
        {
            chatItem.OnAudioClick();
            mNowClickItem = chatItem;
        }
    }

    public void StopPlayAllVoiceMessage()
    {
        for (int i = 0; i < mPrefabsList.Count; i++)
        {
        }
    }

    public ChatItem GetVoicePlayItem()
    {
        // Returns the first row whose voice is in the Play state, or null when none is.
        for (int i = 0; i < mPrefabsList.Count; i++)
        {
            if (mPrefabsList[i].GetVoicePlayState() == ChatItem.VoicePlayState.Play)
            {
                return mPrefabsList[i];
            }
        }
        return null;
    }

    public ChatItem GetClickVoiceItem()
    {
        return mNowClickItem;
    }
}
