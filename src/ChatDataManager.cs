/*
 * Keeps per-channel chat history for the UI and routes incoming messages to whichever chat views
 * are open. Ordinary and system messages go into a small pending buffer. A repeating 0.02-second
 * timer drains that buffer, sending each message to the flow-screen, cross-server or normal chat
 * views and then into per-channel lists that are each capped at 30 and mirrored into the combined
 * list. Cross-server horn messages enter two queues instead: one is shown at once in the chat
 * panel, the other is paced through the system text view every 7 seconds under a shared timer key.
 * All state is static, so the lists live until Clear or ClearHistroyInfo empties them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;

public class ChatDataManager
{
    const string TIMERKEY           = "ChatDataManagerSpeaker";
    /// <summary>
    /// Key shared by both horn pacing timers (ShowAllServerHorn every 7 s, OnShowHornChatInfo every
    /// 3 s). Each adder checks IsHaveTimer first, so whichever starts first blocks the other.
    /// </summary>
    const string TIMERKEYHORN       = "ChatDataManagerHorn";
    /// <summary>
    /// Key of the repeating drain timer for MaxChatCacheLimit; in this class only Clear destroys
    /// it.
    /// </summary>
    const string TIMESPEECHKEY      = "ChatDataManagerSpeech";

    public static string playerNationStr = string.Empty;
	public static ChatPanel.TabType mCurrentChatType = ChatPanel.TabType.Complex;
    public static int SHOWSPEAKERTIMER = 12;
    public static int SHOWHORNTIME = 5;
    /// <summary>
    /// Period in seconds of the drain timer; each tick empties the whole pending queue, not just
    /// one message.
    /// </summary>
    public static float CHATINFODELAYTIMER = 0.02f;
    /// <summary>
    /// Bound on MaxChatCacheLimit. AddSpeechInfos keeps the queue at 6 by dropping the oldest
    /// pending message; AddSysInfos only trims once it holds more than 6, so the queue can reach 7.
    /// </summary>
    public static float CHATINFOMAXLIMIT = 6;

    //UI用
    private static List<ChatInfo> PrivateListText = new List<ChatInfo>();       //私聊
    private static List<ChatInfo> SystemListText = new List<ChatInfo>();        //系统
    private static List<ChatInfo> AllServerHornListText = new List<ChatInfo>(); //跨服喇叭
    private static List<ChatInfo> WorldListText = new List<ChatInfo>();         //世界
    private static List<ChatInfo> CountriesListText = new List<ChatInfo>();     //国家
    private static List<ChatInfo> TeamListText = new List<ChatInfo>();          //组队
    private static List<ChatInfo> CrossServerFightTeamText = new List<ChatInfo>();          //跨服联赛队伍
    private static List<ChatInfo> FactionListText = new List<ChatInfo>();       //帮会
    private static Queue<ChatInfo> SpeakerListText = new Queue<ChatInfo>();     //系统滚动刷屏
    public  static Queue<ChatInfo> SpeakerListTextMainChat = new Queue<ChatInfo>(); //麦聊刷屏

    /// <summary>
    /// Set while horn messages are being paced; ShowAllServerHorn or OnShowHornChatInfo clears it
    /// once the queue is empty, so the next AddSpeakerInfos shows its message immediately.
    /// </summary>
    static bool isShowingHornChatInfo = false;         //显示刷屏信息中
    private static List<ChatInfo> ComplexListText = new List<ChatInfo>();       //综合
    private static List<ChatInfo> AllCampListText = new List<ChatInfo>();       //聊天（阵营聊天）
    private static List<ChatInfo> OwnCampListText = new List<ChatInfo>();       //队员聊天（自己阵营聊天）
    /// <summary>
    /// Pending messages waiting for the next OnDelayChatInfo tick, shared by speech and system
    /// messages; in a burst over the bound the oldest are dropped before they are shown or stored.
    /// </summary>
    private static Queue<ChatInfo> MaxChatCacheLimit = new Queue<ChatInfo>();   //每帧消息最大限制，出现少聊天记录必须加大

    public static bool isHaveNewWhissperInfo = false;
    public static string WhissperName = string.Empty;

    /// <summary>
    /// Voice thresholds are read lazily from game config; -1 means not loaded yet.
    /// </summary>
    private static int limitVoiceVipLv = -1;
    private static int limitVoiceDailyActVal_world = -1;
    private static int limitVoiceDailyActVal_country = -1;

    public enum ChatType
    {
        Private     = 0,    //私聊
        Country     = 1,    //国家
        World       = 2,    //世界
        System      = 3,    //系统
        Faction     = 4,    //帮会
        Team        = 5,    //组队
        Speaker     = 6,    //喇叭
        Faction_System = 7, //联盟 帮会
        Complex        = 8, //综合
        OwnCamp        = 9, //自己阵营聊天
        AllCamp        = 10, //所有阵营聊天
        NationWar      = 11, //国战聊天
        AllServerHorn  = 12, //跨服喇叭
        CrossServerFightTeam = 13,//跨服战队聊天
    }

    public enum MessageType
    {
        NormalMessage = 0,      //文本格式
        AudioMessage  = 1,       //音频文本
    }

    /// <summary>
    /// Empties the public channel histories (world, country, faction, combined, both camp lists,
    /// cross-server horn). Private, system and team history, the horn queues and pending messages
    /// are kept, and timers keep running.
    /// </summary>
    public static void ClearHistroyInfo()
    {
        WorldListText.Clear();
        CountriesListText.Clear();
        FactionListText.Clear();
        ComplexListText.Clear();
        AllCampListText.Clear();
        OwnCampListText.Clear();
        AllServerHornListText.Clear();
    }

    /// <summary>
    /// Empties the lists and queues named below and the whisper name. It stops the drain timer so
    /// CheckStartLimitBeat restarts it on the next message, and destroys the timer named
    /// OnCallTimerManager.
    /// </summary>
    public static void Clear()
    {
        WhissperName = string.Empty;
        PrivateListText.Clear();
        SystemListText.Clear();
        AllServerHornListText.Clear();
        WorldListText.Clear();
        CountriesListText.Clear();
        TeamListText.Clear();
        FactionListText.Clear();
        SpeakerListText.Clear();
        SpeakerListTextMainChat.Clear();
        ComplexListText.Clear();
        AllCampListText.Clear();
        OwnCampListText.Clear();
        MaxChatCacheLimit.Clear();

        if (TimerManager.IsHaveTimer(TIMESPEECHKEY))
        {
            TimerManager.DestroyTimer(TIMESPEECHKEY);
        }

        TimerManager.DestroyTimer("OnCallTimerManager");
    }

    /// <summary>
    /// Maps a channel to its backing list. Faction and Faction_System share one list, and types
    /// without a case (Speaker, NationWar) fall back to the world list. The live list is returned,
    /// so callers see later additions.
    /// </summary>
    public static List<ChatInfo> GetShowList(ChatType type)
    {
        switch (type)
        {
            case ChatType.Private:
                return PrivateListText;
            case ChatType.World:
                return WorldListText;
            case ChatType.System:
                return SystemListText;
            case ChatType.Team:
                return TeamListText;
            case ChatType.Country:
                return CountriesListText;
            case ChatType.Faction:
            case ChatType.Faction_System:
                return FactionListText;
            case ChatType.Complex:
                return ComplexListText;
            case ChatType.AllCamp:
                return AllCampListText;
            case ChatType.OwnCamp:
                return OwnCampListText;
            case ChatType.AllServerHorn:
                return AllServerHornListText;
            case ChatType.CrossServerFightTeam:
                return CrossServerFightTeamText;
            default:
                return WorldListText;
        }
    }

    /// <summary>
    /// Takes the head of SpeakerListText and pushes it to an open ChatPanel and into history. It is
    /// called right after each enqueue, so the queue is normally drained one-for-one.
    /// </summary>
    static void OnShowAllServerHornMsg()
    {
        if (null != SpeakerListText && SpeakerListText.Count > 0)
        {
            ChatInfo ci = SpeakerListText.Dequeue();
            if (null != ci)
            {
                AddInfoToChatPanel(ci);
                AddChatInfo(ci);
            }
        }
    }

    /// <summary>
    /// Timer callback that moves one horn message per tick into the main view's speaker area. If
    /// PlayerMainViewPanel isn't running, the message stays queued for the next tick; on an empty
    /// queue the flag and the horn timer are cleared.
    /// </summary>
    static void OnShowHornChatInfo()
    {
        if (null != SpeakerListTextMainChat && SpeakerListTextMainChat.Count > 0)
        {
            PlayerMainViewPanel panelInfo = (PlayerMainViewPanel)GUIManager.GetViewRuning( "PlayerMainViewPanel" );
            if (null != panelInfo)
            {
                ChatInfo ci = SpeakerListTextMainChat.Dequeue();
                if (null != ci)
                {
                    panelInfo.AddSpeakerInfo(ci);
                }
            }
        }
        else
        {
            isShowingHornChatInfo = false;
            TimerManager.DestroyTimer(TIMERKEYHORN);
        }
    }

    //跨服喇叭
	public static void AddSpeakerInfos(ChatType type, string name, string text, string guildName, int vip, int countryTitle, int guildTitle, string modelId, long time, int serverID, string messageUrl = "")
    {
        // The same ChatInfo object goes into both queues, and each queue refuses new messages once
        // it holds 1000. countryTitle is not stored on the message; it only updates the static
        // playerNationStr.
        ChatInfo chatMessageInfo = new ChatInfo();
        chatMessageInfo.type         = type;
        chatMessageInfo.name         = name;
        chatMessageInfo.text         = text;
        chatMessageInfo.guildName    = guildName;
        chatMessageInfo.vip          = vip;
        chatMessageInfo.GuildTitle   = guildTitle;
        chatMessageInfo.MessageUrl   = messageUrl;
        chatMessageInfo.modelId      = modelId;
        chatMessageInfo.time         = time;
        chatMessageInfo.ServerID     = serverID;

        playerNationStr = NationData.GetNationName(countryTitle);//获取国家名字

        // The first horn while idle is shown immediately; later ones wait for the 7-second
        // repeating timer, which destroys itself when the queue empties.
        if (SpeakerListTextMainChat.Count < 1000)
        {
            SpeakerListTextMainChat.Enqueue(chatMessageInfo);

            if (!isShowingHornChatInfo)
            {
                isShowingHornChatInfo = true;
                ShowAllServerHorn();
            }

            if (!TimerManager.IsHaveTimer(TIMERKEYHORN))
            {
                TimerManager.AddTimerRepeat(TIMERKEYHORN, 7f, ShowAllServerHorn);
            }
        }

        // This path shows the message in the chat panel and history straight away, independent of
        // the paced banner above.
        if(SpeakerListText.Count < 1000)
        {
            SpeakerListText.Enqueue(chatMessageInfo);
            OnShowAllServerHornMsg();
        }
    }

    /// <summary>
    /// Timer callback that dequeues one horn message, opens the SystemText view if needed and hands
    /// the message over through OnCallSystemText. On an empty queue it clears isShowingHornChatInfo
    /// and destroys its own timer.
    /// </summary>
    static void ShowAllServerHorn()
    {
        if (null != SpeakerListTextMainChat && SpeakerListTextMainChat.Count > 0)
        {
            ChatInfo ci = SpeakerListTextMainChat.Dequeue();
            if (null != ci)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, ci);
            }
        }
        else
        {
            isShowingHornChatInfo = false;
            TimerManager.DestroyTimer(TIMERKEYHORN);
        }
    }

    /// <summary>
    /// args[0] is expected to be the ChatInfo passed to CallViewFunc; another view type or argument
    /// is ignored.
    /// </summary>
    static void OnCallSystemText(IView view, params object[] args)
    {
        SystemText viewInfo = view as SystemText;
        if (null != viewInfo)
        {
            ChatInfo ci = args[0] as ChatInfo;
            if (null != ci)
            {
                viewInfo.AddAllServerHornText(ci);
            }
        }
    }

    /// <summary>
    /// Adds the 3-second main-view horn timer only if no timer exists under the horn key, so it
    /// never runs alongside the 7-second one.
    /// </summary>
    static void CallTimerManager()
    {
        if (!TimerManager.IsHaveTimer(TIMERKEYHORN))
        {
            TimerManager.AddTimerRepeat(TIMERKEYHORN, 3f, OnShowHornChatInfo);
        }
    }

    /// <summary>
    /// System messages carry only type, name, text and link, and share the pending queue and drain
    /// timer with speech.
    /// </summary>
    public static void AddSysInfos(ChatType type, string name, string text, string messageUrl = "")
    {
        ChatInfo msgInfo = new ChatInfo(type, name, text, string.Empty, string.Empty, messageUrl);
        // Strict greater-than: trimming only starts once 7 messages are pending.
        if (MaxChatCacheLimit.Count > CHATINFOMAXLIMIT)
        {
            MaxChatCacheLimit.Dequeue();
            MaxChatCacheLimit.Enqueue(msgInfo);
        }
        else
        {
            MaxChatCacheLimit.Enqueue(msgInfo);
        }
        CheckStartLimitBeat();
    }

    /// <summary>
    /// Builds a message from stored history and shows and stores it at once, skipping the pending
    /// queue and the flow-screen, main-view and cross-server routing.
    /// </summary>
    public static void AddHistoryInfos(ChatType type, string name, string text, string guildName, int vip, int countryTitle, int guildTitle, string modelId, long time, int ination, string targetName = "", string messageUrl = "")
    {
        ChatInfo chatMessageInfo = new ChatInfo();
        chatMessageInfo.type = type;
        chatMessageInfo.name = name;
        chatMessageInfo.text = text;
        chatMessageInfo.guildName = guildName;
        chatMessageInfo.GuildTitle = guildTitle;
        chatMessageInfo.MessageUrl = messageUrl;
        chatMessageInfo.modelId = modelId;
        chatMessageInfo.targetName = targetName;
        chatMessageInfo.nation = ination;
        chatMessageInfo.CountryTitle = countryTitle;
        chatMessageInfo.vip = vip;
        chatMessageInfo.time = time;

        AddInfoToChatPanel(chatMessageInfo);
        AddChatInfo(chatMessageInfo);
    }

    //用来存储历史聊天信息
    public static void AddHistoryWithAllServerHorn(ChatType type, string name, string text, string guildName, int vip, int countryTitle, int guildTitle, string modelId, long time, int serverID, int ination, string targetName = "", string messageUrl = "")
    {
        // Same as AddHistoryInfos but also keeps the sender's server ID; the message is shown and
        // stored at once, without queueing.
        ChatInfo chatMessageInfo = new ChatInfo();
        chatMessageInfo.type = type;
        chatMessageInfo.name = name;
        chatMessageInfo.text = text;
        chatMessageInfo.guildName = guildName;
        chatMessageInfo.GuildTitle = guildTitle;
        chatMessageInfo.MessageUrl = messageUrl;
        chatMessageInfo.modelId = modelId;
        chatMessageInfo.targetName = targetName;
        chatMessageInfo.nation = ination;
        chatMessageInfo.CountryTitle = countryTitle;
        chatMessageInfo.vip = vip;
        chatMessageInfo.time = time;
        chatMessageInfo.ServerID = serverID;

        AddInfoToChatPanel(chatMessageInfo);
        AddChatInfo(chatMessageInfo);
    }

    //普通聊天
    public static void AddSpeechInfos(ChatType type, MessageType messageType, string name, string text, string guildName, int vip, int countryTitle, int guildTitle, string modelId, long time, int ination, string targetName = "", string messageUrl = "", int spanTime = 0, bool bAudioToText = false, bool isFirstRead = false)
    {
        // Live chat entry point: the message is only queued here and reaches views and history on
        // the next drain tick.
        ChatInfo chatMessageInfo = new ChatInfo();
        chatMessageInfo.type = type;
        chatMessageInfo.messageType = messageType;
        chatMessageInfo.name = name;
        chatMessageInfo.text = text;
        chatMessageInfo.SpanTime = spanTime;
        chatMessageInfo.guildName = guildName;
        chatMessageInfo.GuildTitle = guildTitle;
        chatMessageInfo.MessageUrl = messageUrl;
        chatMessageInfo.modelId = modelId;
        chatMessageInfo.targetName = targetName;
        chatMessageInfo.nation = ination;
        chatMessageInfo.CountryTitle = countryTitle;
        chatMessageInfo.vip = vip;
        chatMessageInfo.time = time;
        chatMessageInfo.SpanTime = spanTime;
        chatMessageInfo.AudioToText = bAudioToText;
        chatMessageInfo.mIsFirstRead = isFirstRead;

        // With 6 already queued, the oldest is dropped before this one is added, so at most 6 stay
        // pending.
        if (MaxChatCacheLimit.Count >= CHATINFOMAXLIMIT)
        {
            MaxChatCacheLimit.Dequeue();
            MaxChatCacheLimit.Enqueue(chatMessageInfo);
        }
        else
        {
            MaxChatCacheLimit.Enqueue(chatMessageInfo);
        }
        
        // Starts the drain timer if it isn't running; emptying the queue does not stop it, only
        // Clear does.
        CheckStartLimitBeat();
    }

    static void CheckStartLimitBeat()
    {
        if (!TimerManager.IsHaveTimer(TIMESPEECHKEY))
        {
            TimerManager.AddTimerRepeat(TIMESPEECHKEY, CHATINFODELAYTIMER, OnDelayChatInfo);
        }
    }

    /// <summary>
    /// Drains every pending message per tick in arrival order. Flow-screen display is extra and can
    /// happen alongside normal routing. Each message then goes either to the cross-server chat
    /// views or to the main, chat-panel and team views, and is stored in history in both cases.
    /// </summary>
    static void OnDelayChatInfo()
    {
        while(MaxChatCacheLimit.Count > 0)
        {
            ChatInfo ci = MaxChatCacheLimit.Dequeue();
            // Faction messages scroll on the flow screen only if that panel is already open.
            if (ci.type == ChatType.Faction && GUIManager.HasView<FlowScreenPanel>())
            {
                GUIManager.CallViewFunc<FlowScreenPanel>(OnCallAddFlowScreen, ci);
            }

            // 联盟战观看
            if (ci.type == ChatType.OwnCamp && ( GameSceneManager.mode == SceneMode.CrossGuild) && GuildCrossManager.IsLeagueWarWatch)
            {
                // Own-camp messages reach this point only in the cross-guild scene while watching
                // a league war; the flow screen is opened on demand.
                if (!GUIManager.HasView<FlowScreenPanel>())
                {
                    GUIManager.ShowView<FlowScreenPanel>();
                }

                GUIManager.CallViewFunc<FlowScreenPanel>(OnCallAddFlowScreen, ci);
            }

            // Cross-server team messages scroll only while the cross-server fight main panel is
            // open, and the flow screen is opened on demand.
            if (ci.type == ChatType.CrossServerFightTeam && GUIManager.HasView<CrossServerFightMainPanel>())
            {
                if (!GUIManager.HasView<FlowScreenPanel>())
                {
                    GUIManager.ShowView<FlowScreenPanel>();
                }
                GUIManager.CallViewFunc<FlowScreenPanel>(OnCallAddFlowScreen, ci);
            }
            // Only own-camp and all-camp messages in a cross-server scene take the cross path.
            if (CrossChatCheck(ci))
            {
                AddInfoToCrossMainChat(ci);
                AddInfoToCrossChat(ci);
            }
            else
            {
                AddInfoToMainChat(ci);
                AddInfoToChatPanel(ci);
                AddInfoToTeamChat(ci);
            }

            AddChatInfo(ci);    //添加到数据容
        }

    }

    /// <summary>
    /// Formats "[name]:text" for the flow screen. Guild title 0 gets a yellow localized rank prefix
    /// (key GuildLevel0), 1 a purple one (GuildLevel1), and other titles get none. args[0] is cast
    /// before the panel check, so it must be a ChatInfo.
    /// </summary>
    static void OnCallAddFlowScreen(IView view, params object[] args)
    {
        FlowScreenPanel panel = view as FlowScreenPanel;
        ChatInfo info = (ChatInfo)args[0];
        if (null != panel)
        {
            string text = "["+ info.name + "]" + ":" + info.text;
            if (info.GuildTitle == 0)
            {
                text = LabelTool.YellowString("[" + TextManager.GetString("GuildLevel" + info.GuildTitle) + "]") + text;
            }
            else if (info.GuildTitle == 1)
            {
                text = LabelTool.PurpleString("[" + TextManager.GetString("GuildLevel" + info.GuildTitle) + "]") + text;
            }
            panel.Add(text);
        }
    }

    static void AddInfoToChatPanel(ChatInfo info)
    {
        ChatPanel panelInfo = (ChatPanel)GUIManager.GetViewRuning("ChatPanel");
        if (null != panelInfo)
        {
            panelInfo.Add(info);
        }
    }

    /// <summary>
    /// Messages with empty text never reach the main view. For private messages the main view
    /// flashes only when ChatPanel is closed.
    /// </summary>
    static void AddInfoToMainChat(ChatInfo info)
    {
        if (!string.IsNullOrEmpty(info.text))
        {
            PlayerMainViewPanel panelInfo = (PlayerMainViewPanel)GUIManager.GetViewRuning("PlayerMainViewPanel");
            if (null != panelInfo)
            {
                if (info.type == ChatType.Private)
                {
                    ChatPanel chatPanel = (ChatPanel)GUIManager.GetViewRuning("ChatPanel");
                    panelInfo.SetFlashEnable( chatPanel == null );
                }
                panelInfo.AddChildInfo(info);
            }
        }
    }

    /// <summary>
    /// Forwards only team messages, and only while TreasurySeekingPanel is running.
    /// </summary>
    static void AddInfoToTeamChat(ChatInfo info)
    {
        if (info.type != ChatType.Team) return;

        TreasurySeekingPanel TeamPanel = GUIManager.GetViewRuning<TreasurySeekingPanel>("TreasurySeekingPanel");
        if (TeamPanel == null) return;
        TeamPanel.SetTeamChatInfo(info);
    }

    
    //跨服主 聊 天
    static void AddInfoToCrossMainChat(ChatInfo info)
    {
        // The cross main panel flashes only for messages from other players while CrossChatPanel
        // is closed; nothing happens if the main panel isn't running.
        if (!string.IsNullOrEmpty(info.text))
        {
            CrossChatMainPanel panelInfo = GUIManager.GetViewRuning<CrossChatMainPanel>("CrossChatMainPanel");
            
            if (panelInfo == null) return;
            CrossChatPanel chatPanel = (CrossChatPanel)GUIManager.GetViewRuning("CrossChatPanel");
            panelInfo.SetFlashEnable(info.name != ObjectManager.mRole.Name && chatPanel == null);
            panelInfo.AddAllChatInfoToChatItem(info);
        }
    }

    static void AddInfoToCrossChat(ChatInfo info)
    {
        CrossChatPanel panelInfo = (CrossChatPanel)GUIManager.GetViewRuning("CrossChatPanel");
        if (null != panelInfo)
        {
            panelInfo.Add(info);
        }
    }

    /// <summary>
    /// True only for own-camp or all-camp messages while IsNotCrossScene reports a cross-server
    /// scene.
    /// </summary>
    public static bool CrossChatCheck(ChatInfo info)
    {
        if (!IsNotCrossScene())
        {
            if (info.type == ChatType.OwnCamp || info.type == ChatType.AllCamp)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decides from the current scene mode. The default mode counts as not cross. NationWarFight is
    /// cross only when bIsCrossWar is set, and TeamWork only with bIsTeamCrossServer. The modes
    /// listed below are always cross, and any other mode is not. Example: TeamWork with
    /// bIsTeamCrossServer false returns true.
    /// </summary>
    public static bool IsNotCrossScene()
    {
        if (GameSceneManager.mode == default(SceneMode))
            return true;

        if (GameSceneManager.mode == SceneMode.NationWarFight)
            return !ActiveFunctionPrompt.bIsCrossWar;

        if (GameSceneManager.mode != SceneMode.CrossGuild			// 帮会联赛战斗
            && GameSceneManager.mode != SceneMode.ManorWar				// 领地联赛战斗
            && GameSceneManager.mode != SceneMode.CVCWar                // CVC战斗
            && GameSceneManager.mode != SceneMode.MapMath               //匹配
            && !(GameSceneManager.mode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer)
            && GameSceneManager.mode != SceneMode.CrossResourceWar
            && GameSceneManager.mode != SceneMode.CSSWarScene		//跨服联赛
            && GameSceneManager.mode != SceneMode.CrossFight          // 跨服战场
           )
            return true;

        return false;
    }

    /// <summary>
    /// Same rules applied to a given mode instead of the current one; the two overloads must be
    /// kept in step.
    /// </summary>
    public static bool IsNotCrossScene(SceneMode fMode)
    {
        if (fMode == default(SceneMode))
            return true;

        if (fMode == SceneMode.NationWarFight)
            return !ActiveFunctionPrompt.bIsCrossWar;

        if (fMode != SceneMode.CrossGuild			// 帮会联赛战斗
            && fMode != SceneMode.ManorWar				// 领地联赛战斗
            && fMode != SceneMode.CVCWar                // CVC战斗
            && fMode != SceneMode.MapMath               //匹配
            && !(fMode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer)
            && fMode != SceneMode.CrossResourceWar
            && fMode != SceneMode.CSSWarScene		//跨服联赛
            && fMode != SceneMode.CrossFight          // 跨服战场
           )
            return true;

        return false;
    }

    /// <summary>
    /// Icon sprite for each channel's chat items; channels without a case, including System and
    /// Complex, use the system icon.
    /// </summary>
    public static string GetItemTypeSpriteName( ChatType chatType)
    {
        switch (chatType)
        {
            case ChatType.Country:
                return "guojia";
            case ChatType.Private:
                return "siliao";
            case ChatType.World:
                return "shijie";
            case ChatType.Faction:
                return "banghui";
            case ChatType.Team:
                return "duiwu";
            case ChatType.OwnCamp:
                return "benzheny";
            case ChatType.AllServerHorn:
                return "kuafu";
            case ChatType.AllCamp:
                return "suoyouren";
            default:
                return "xitong";
        }
    }

    /// <summary>
    /// Tab sprite per channel; only five channels have their own, the rest use the system tab.
    /// </summary>
    public static string GetTypeSpriteName(ChatType type)
    {
        switch (type)
        {
            case ChatType.Country:
                return "AllTab3";
            case ChatType.Private:
                return "WhisperTab3";
            case ChatType.World:
                return "WorldTab3";
            case ChatType.Faction:
                return "FactionTab3";
            case ChatType.Team:
                return "TeamTab3";
            default:
                return "SystemTab3";
        }
    }

    /// <summary>
    /// Maps camp 0 and 1 to UI text keys; any other value yields an empty string.
    /// </summary>
    public static string GetCampString(int type)
    {
        switch (type)
        {
            case 0:
                return "UIGVGchat001";
            case 1:
                return "UIGVGchat002";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Appends to the message's channel list and to the combined list. When a list already holds
    /// 30, the entry at index 0 after the last time sort is removed first. Both lists are re-sorted
    /// by ChatGrid.CompareChatInfoTime after every add, so history arriving out of order lands in
    /// place.
    /// </summary>
    static void AddChatInfo(ChatInfo info)
    {
        List<ChatInfo> chatList = GetShowList(info.type);
        if (chatList.Count >= 30)
        {
            ChatInfo oldChatInfo = chatList[0];
            chatList.Remove(oldChatInfo);
        }
        chatList.Add(info);
        chatList.Sort(ChatGrid.CompareChatInfoTime);

        //Complex
        chatList = GetShowList(ChatType.Complex);
        if (chatList.Count >= 30)
        {
            ChatInfo oldChatInfo = chatList[0];
            chatList.Remove(oldChatInfo);
        }
        chatList.Add(info);
        chatList.Sort(ChatGrid.CompareChatInfoTime);
    }

    /// <summary>
    /// A config value that parses to -1 stays at the sentinel and is re-read on every call.
    /// </summary>
    static void GetVoiceGameConfig()
    {
        if (limitVoiceVipLv == -1)
        {
            limitVoiceVipLv = UtilTools.IntParse(GameConfigManager.GetConfigDataById("limitVoiceVipLv"));
        }

        if (limitVoiceDailyActVal_world == -1)
        {
            limitVoiceDailyActVal_world = UtilTools.IntParse(GameConfigManager.GetConfigDataById("limitVoiceDailyActVal_world"));
        }

        if (limitVoiceDailyActVal_country == -1)
        {
            limitVoiceDailyActVal_country = UtilTools.IntParse(GameConfigManager.GetConfigDataById("limitVoiceDailyActVal_country"));
        }       
    }

    /// <summary>
    /// Checks whether the local role may send voice to a channel and shows a prompt when not.
    /// Silenced roles are refused. Below the VIP threshold, world and combined need daily activity
    /// at least the world threshold, country needs the country threshold, and other channels pass.
    /// Example: VIP 2 under threshold 3, activity 10 against a world threshold of 20, is refused
    /// with UIVoice008; VIP 3 skips the activity checks.
    /// </summary>
    public static bool SayVoiceCondition(ChatType chatType)
    {
        GetVoiceGameConfig();

        int vipLv = CHelper.QueryPropertyInt(ObjectManager.mRole, "VipLevel");
        int actVal = CHelper.QueryPropertyInt(ObjectManager.mRole, "DailyActivityValue");

        // 禁言判断
        int iSilence = CHelper.QueryPropertyInt(ObjectManager.mRole, "SilenceTick");
        if (iSilence > 0)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice020"));
            return false;
        }

        if (vipLv < limitVoiceVipLv)
        {
            //世界频道判断
            if (chatType == ChatDataManager.ChatType.Complex || chatType == ChatDataManager.ChatType.World)
            {
                if (actVal < limitVoiceDailyActVal_world)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice008"));
                    return false;
                }
            }
            else if (chatType == ChatDataManager.ChatType.Country)
            {
                if (actVal < limitVoiceDailyActVal_country)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice009"));
                    return false;
                }
            }    
        }

        return true;
    }


}
