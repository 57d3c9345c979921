/*
 * Drives the spectator screen of a cross-server league match. It shows each guild's name and its
 * kill, boss-kill and tower counts, two member lists with health bars and revive countdowns, a
 * match clock, a spectator count, a minimap, and a chat input with a toggle for the
 * FlowScreenPanel overlay. OnShow registers three GuildCrossManager callbacks, asks the server for
 * room data and starts a one-second timer. Server packets then pass through OnServerMsgCallBack
 * into the two guild records and the two name-keyed member dictionaries, which feed the two grids;
 * the grids' OnGridChange callback draws each row. A death packet sets a member's revive time, and
 * once the row is drawn the name joins timerList, where ReliveCDTimer ticks it down.
 */
using System.Collections.Generic;
using SysUtils;
using UnityEngine;
using System;

/// <summary>
/// A view registered under NAME. IView provides the lifecycle hooks this class overrides (OnStart,
/// OnCreate, OnShow, OnHide, OnDestroy) and the GetChild lookups it uses.
/// </summary>
public class CrossLeagueWatchMatchPanel : IView
{
    public const string NAME = "CrossLeagueWatchMatchPanel";
    /// <summary>
    /// Cooldown value passed to ButtonCoolTimerManager.Click on each chat send, for both the send
    /// button and the input's submit path.
    /// </summary>
    private const int mGuildSpeekCD = 3;

    #region UI组件
    private UILabel mLeftServerName;
    private UIGrid mleftGrid; 
    private UILabel mRightServerName;
    private UIGrid mRightGrid;
    private UILabel mMatchTime;
    private UILabel mWatchCount;

    private GameObject mQuitWatchBtn;

    private UINumLabel mLeftKillNUmLab;
    private UINumLabel mLeftKillBossNumLab;
    private UINumLabel mLeftTowerNumLab;

    private UINumLabel mRightKillNUmLab; 
    private UINumLabel mRightKillBossNumLab;
    private UINumLabel mRightTowerNumLab;
    private GameObject mSymbolBtn;
    private GameObject mSendBtn;
    private SymbolInput mInput;
    private GameObject mFlowScreen;

    private UISprite mflowsprite;
    private UILabel mflowlab;

    private UIScrollView mScrollView; 

    /// <summary>
    /// Setting this property is what applies the flow-screen state. The setter stores the value in
    /// openflow and at once pushes it to an open FlowScreenPanel and to the toggle's sprite and
    /// label. Writing openflow directly would skip that.
    /// </summary>
    private bool mOpenFlow
    {
        get
        {
            return openflow;
        }
        set
        {
            openflow = value;
            OpenOrCloseFlowScreen();
        }
    }
    private UIPanel mSymbolback;
    private UIPanel mSymbolScroll;
    #endregion

    /// <summary>
    /// The GameObject (send button or input field) that last sent a chat message. SendChat compares
    /// it with the current sender to decide which cooldown to check.
    /// </summary>
    private GameObject lastclick;
    /// <summary>
    /// Chat length cap, read in OnStart from the FlowScreenMaxInputLimit config entry. SendChat
    /// refuses longer text, and AddSymbol compares against twice this value.
    /// </summary>
    private int MaxInputLimit = 128;
      private UITexture mMapTexture;
    /// <summary>
    /// Set once RefreshCountDown has shown the one-minute warning. OnShow clears it, so each
    /// showing can warn again.
    /// </summary>
    private bool bPromptCountDown = false;
    private WatchCrossMapContainers crossMap;
    /// <summary>
    /// Timer key for the one-second revive countdown. OnShow adds the timer, and OnHide and
    /// OnDestroy destroy it.
    /// </summary>
    private string periodTimerKey = "DieReliveCD";

    /// <summary>
    /// Members of each side, keyed by player name and rebuilt on every enter packet. The grids
    /// render these same objects, so updates change them in place and then refresh the row.
    /// </summary>
    private Dictionary<string, WatchMemberData> mLeftMembers = new Dictionary<string, WatchMemberData>();
    private Dictionary<string, WatchMemberData> mRightMembers = new Dictionary<string, WatchMemberData>();

    /// <summary>
    /// Score records for the two guilds in the base-info packet. Which side of the screen each one
    /// fills depends on its mCamp, not on which field holds it (see SetMainUI).
    /// </summary>
    private GuildRoomData mLeftGuildInfo;
    private GuildRoomData mRightGuildInfo;
    private bool openflow;
    /// <summary>
    /// Names of members whose revive countdown is running. OnGridChange adds a name only if it is
    /// not already present, and ReliveCDTimer removes it when the count reaches zero.
    /// </summary>
    private List<string> timerList = new List<string>(); 
    #region 继承重写方法
    public CrossLeagueWatchMatchPanel()
        : base(NAME)
    {
        uiFlag = 2;
    }

    /// <summary>
    /// Finds every widget by its path under the panel. It then wires the emoji buttons, both grids
    /// and the input's submit event, and builds the minimap helper only if the map frame exists.
    /// </summary>
    public override void OnStart()
    {
        MaxInputLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("FlowScreenMaxInputLimit"), 0);
        mLeftServerName = GetChild<UILabel>("LeftPart/namebg/ServerName");
        mleftGrid = GetChild<UIGrid>("LeftPart/UIScrollView/UIGrid");
        mRightServerName = GetChild<UILabel>("RightPart/namebg/ServerName");
        mRightGrid = GetChild<UIGrid>("RightPart/UIScrollView/UIGrid");
        mMatchTime = GetChild<UILabel>("TopPart/MatchTime");
        mWatchCount = GetChild<UILabel>("BottomPart/MapFrame/offest/lblWatchCount");
        mLeftKillNUmLab = GetChild<UINumLabel>("TopPart/Left/KillNum/Label");
        mLeftKillBossNumLab = GetChild<UINumLabel>("TopPart/Left/KillBossNum/Label");
        mLeftTowerNumLab = GetChild<UINumLabel>("TopPart/Left/TowerNum/Label");
        mRightKillNUmLab = GetChild<UINumLabel>("TopPart/Right/KillNum/Label");
        mRightKillBossNumLab = GetChild<UINumLabel>("TopPart/Right/KillBossNum/Label");
        mRightTowerNumLab = GetChild<UINumLabel>("TopPart/Right/TowerNum/Label");



        mQuitWatchBtn = GetChild("TopPart/QuitBtn");
        mSymbolBtn = GetChild("BottomPart/SymbolBtn");
        mSendBtn = GetChild("BottomPart/InputBtn");
        mFlowScreen = GetChild("BottomPart/DanBtn");
        mflowsprite = GetChild<UISprite>("BottomPart/DanBtn");
        mflowlab = GetChild<UILabel>("BottomPart/DanBtn/Label");
        mInput = GetChild<SymbolInput>("BottomPart/Input");
        mSymbolback = GetChild<UIPanel>("BottomPart/Symbolback");
        mSymbolScroll = GetChild<UIPanel>("BottomPart/Symbolback/SymbolScroll");
        mScrollView = GetChild<UIScrollView>("LeftPart/UIScrollView");
        mMapTexture = GetChild<UITexture>("BottomPart/MapFrame/MapBg/MapTexture"); 
        GameObject mapFrame = GetChild("BottomPart/MapFrame");

        //绑定表情点击事件
        for (int i = 0; i < mSymbolScroll.transform.childCount; i++)
        {
            // Each child of the symbol scroll is an emoji button. The button's GameObject name is
            // the text AddSymbol inserts.
            UIEventListener.Get(mSymbolScroll.transform.GetChild(i).gameObject).onClick = OnSelectSymbolClick;
        }

        //初始化排行grid
        mleftGrid.BindCustomCallBack(OnGridChange);
        mleftGrid.fnonClickSubItem = OnClickSubGridItem;
        mleftGrid.StartCustom();

        mRightGrid.BindCustomCallBack(OnGridChange);
        mRightGrid.fnonClickSubItem = OnClickSubGridItem;
        mRightGrid.StartCustom();

        if (mapFrame != null)
        {
            crossMap = new WatchCrossMapContainers(mapFrame);
        }
        // Submitting from the input uses the same SendChat path as the send button, but passes the
        // input's GameObject as sender, so it has its own cooldown entry.
        mInput.onSubmit.Add(new EventDelegate(
        () =>
        {
           SendChat(mInput.gameObject);
            }));
        // This goes through the property setter, so the toggle's sprite and label start in the
        // open state. It must stay after mflowsprite and mflowlab are found.
        mOpenFlow = true;
    }
    /// <summary>
    /// Pushes openflow to the FlowScreenPanel only if that view already exists; otherwise SendChat
    /// opens it later. When open, the toggle shows checkBox2 and text UILeagueWar41; when closed,
    /// checkBox1 and UILeagueWar40.
    /// </summary>
    private void OpenOrCloseFlowScreen()
    {
        if (GUIManager.HasView<FlowScreenPanel>())
        {
            GUIManager.CallViewFunc<FlowScreenPanel>(
                (view, args) =>
                {
                    var mainPanel = view as FlowScreenPanel;
                    mainPanel.Open = openflow;
                });
        }
        mflowsprite.spriteName = openflow ? "checkBox2" : "checkBox1";
        mflowlab.text = TextManager.GetUIString(openflow ? "UILeagueWar41" : "UILeagueWar40");
    }

    /// <summary>
    /// Row renderer for both grids. mScripts is read by position: 0 is the name label, 1 the
    /// portrait sprite, 2 the health slider, 3 the revive sprite and 4 the revive time label.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        { 
            return;
        }
        WatchMemberData other = item.oData as WatchMemberData;
        if (other == null)
        {
            return;
        } 
        UILabel sername = item.mScripts[0] as UILabel;
        // The name is cyan when MapData.RelaSameCampByRole counts the member's camp as the role's
        // own side, and red otherwise; the server prefix is stripped first.
        sername.text = MapData.RelaSameCampByRole(other.mCamp) ? LabelTool.CyanString(GetNameByCrossServer(other.mPlayerName)) : LabelTool.RedString(GetNameByCrossServer(other.mPlayerName));

        UISprite icon = item.mScripts[1] as UISprite;
        // The portrait index comes from job and sex. For example, job 3 with mSex 1 gives pic_5,
        // and job 3 with any other sex gives pic_6.
        icon.spriteName = "pic_" + (other.mSex == 1 ? other.mJob * 2 - 1 : other.mJob * 2);
        UISlider hpBar = item.mScripts[2] as UISlider;
        // At zero health the bar's foreground is hidden entirely, not left as an empty fill.
        if (other.mHp > 0)
        {
            hpBar.foregroundWidget.alpha = 255;
        }
        else
        {
            hpBar.foregroundWidget.alpha = 0;
        }
        // Health fraction: for example, 300 of 1200 gives 0.25.
        hpBar.value = other.mHp * 1.0f / other.mMaxHp * 1.0f;
        UISprite reliveIcon = item.mScripts[3] as UISprite;
        UILabel relivetimeLab = item.mScripts[4] as UILabel;
        // A positive mDieTime means the member is waiting to revive. Drawing such a row is what
        // registers the name in timerList, so the per-second ticks begin only once the grid has
        // drawn it.
        if (other.mDieTime > 0)
        {
            reliveIcon.gameObject.SetActive(true);
            if (!timerList.Contains(other.mPlayerName))
            {
                timerList.Add(other.mPlayerName); 
            }
            relivetimeLab.text = other.mDieTime.ToString("");
            // The revive sprite's fill shrinks as time runs down: 5 left of a starting 10 gives
            // 0.5.
            reliveIcon.fillAmount = other.mDieTime * 1.0f / other.mLastTime; 
        }
        else
        {
            // For a living member, the revive icon is hidden and its fill and label are cleared.
            reliveIcon.gameObject.SetActive(false);
            reliveIcon.fillAmount = 0.0f;
            relivetimeLab.text = string.Empty;
            other.mLastTime = 0;
            other.mLastTime = 0;
        }        
    }
    /// <summary>
    /// Shows only the last part of a three-part underscore-separated name: a_b_c gives c. Any other
    /// shape, such as a_b or a_b_c_d, comes back unchanged, and null or empty gives an empty
    /// string.
    /// </summary>
    private string GetNameByCrossServer(string crossname)
    {
        if (string.IsNullOrEmpty(crossname))
        {
            return string.Empty;
        }
        string[] nameParts = crossname.Split('_');
        if (nameParts.Length != 3)
        {
            return crossname;
        }
        return nameParts[2];
    }

    /// <summary>
    /// Clicking a member row sends that player's name to the server as league room sub-type 4. Rows
    /// with no data or an empty name do nothing.
    /// </summary>
    private void OnClickSubGridItem(UIGridItem item, GameObject go)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        { 
            return;
        }
        WatchMemberData other = item.oData as WatchMemberData;
        if (other == null || string.IsNullOrEmpty(other.mPlayerName))
        {
            return;
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEAGUE_ROOM, 4, WideString.ToWideString(other.mPlayerName));
    }
    /// <summary>
    /// Places each guild record on a side of the screen by its camp. Camp 1 fills the left labels
    /// and any other camp fills the right. If both records have camp 1, both write to the left and
    /// the right-hand record, written second, is what remains.
    /// </summary>
    private void SetMainUI()
    {
        if (mLeftGuildInfo != null)
        {
            if (mLeftGuildInfo.mCamp == 1)
            {
                SetGuildInfo(mLeftGuildInfo, mLeftServerName, mLeftKillNUmLab, mLeftKillBossNumLab, mLeftTowerNumLab);
            }
            else
            {
                SetGuildInfo(mLeftGuildInfo, mRightServerName, mRightKillNUmLab, mRightKillBossNumLab, mRightTowerNumLab);
            }
        }
        if (mRightGuildInfo != null)
        {
            if (mRightGuildInfo.mCamp == 1)
            {
                SetGuildInfo(mRightGuildInfo, mLeftServerName, mLeftKillNUmLab, mLeftKillBossNumLab, mLeftTowerNumLab);
            }
            else
            { 
                SetGuildInfo(mRightGuildInfo, mRightServerName, mRightKillNUmLab, mRightKillBossNumLab, mRightTowerNumLab);
            }
        } 
    }
    /// <summary>
    /// Writes the guild name and its head server's name through text UILeagueWar81, cyan for the
    /// role's own side and red otherwise. The three counts are drawn as sprite digits with prefix
    /// gzb_ or gzr_ by the same rule. A null record leaves the labels untouched.
    /// </summary>
    private void SetGuildInfo(GuildRoomData guildata, UILabel servername, UINumLabel killnum, UINumLabel bossnum, UINumLabel towernum)
    {
        if (guildata != null)
        {
            if (MapData.RelaSameCampByRole(guildata.mCamp))
            {
                servername.text =LabelTool.CyanString(TextManager.GetString("UILeagueWar81", guildata.mGuildName, ServerStateManager.GetHeadServerNameByID(guildata.mServerID.ToString())));
            }
            else
            {
                servername.text = LabelTool.RedString(TextManager.GetString("UILeagueWar81", guildata.mGuildName, ServerStateManager.GetHeadServerNameByID(guildata.mServerID.ToString())));
            } 
            killnum.WriteConstomNumText(guildata.mKillNum.ToString(), MapData.RelaSameCampByRole(guildata.mCamp) ? "gzb_" : "gzr_", "");
            bossnum.WriteConstomNumText(guildata.mKillBossNum.ToString(), MapData.RelaSameCampByRole(guildata.mCamp) ? "gzb_" : "gzr_","");
            towernum.WriteConstomNumText(guildata.mTowerNum.ToString(), MapData.RelaSameCampByRole(guildata.mCamp) ? "gzb_" : "gzr_", "");

        }
    }

    /// <summary>
    /// Called when the texture requested in OnCreate is ready. Store slot 1 holds the material, the
    /// widget gets a fixed 270 by 170 size, and store.Collect is called after the material is
    /// taken.
    /// </summary>
    public override void OnTextureLoaded(VarStore store)
    {
        if (mMapTexture != null)
        {
            mMapTexture.material = store[1] as Material;
            mMapTexture.width = 270;
            mMapTexture.height = 170;
            store.Collect();
        }
    }
    /// <summary>
    /// Requests the ground minimap texture; the result arrives in OnTextureLoaded.
    /// </summary>
    public override void OnCreate(object arge)
    {
        SetTexture(ResourceDefine.MapTexPath + "Regionmap/GVGGround_min");
    }

    /// <summary>
    /// Sets the scene up for spectating. The role is taken off any horse and its model is hidden,
    /// and the main, guild fight and guild map views are destroyed if present.
    /// </summary>
    public override void OnShow()
    {
        if (ObjectManager.mRole.isOnHorse)
        {
            ObjectManager.mRole.SetTempHorseState(false);
        }
        ObjectManager.mRole.SetFbxActive(false);
        if (GUIManager.HasView<PlayerMainViewPanel>())
        {
            GUIManager.DestroyView<PlayerMainViewPanel>();
        }
        if (GUIManager.HasView<CrossGuildFightPanel>())
        {
            GUIManager.DestroyView<CrossGuildFightPanel>();
        }
        if (GUIManager.HasView<CrossGuildMapPanel>())
        {
            GUIManager.DestroyView<CrossGuildMapPanel>();
        }
        if (crossMap != null)
        {
            crossMap.OnShow();
        }
        // Clearing the warning flag before the callbacks and the query lets a new countdown show
        // its one-minute prompt again.
        bPromptCountDown = false; 
        OnRegisterMsg();
        QueryMainInfo();  
        // Runs ReliveCDTimer every second until OnHide or OnDestroy destroys the key.
        TimerManager.AddTimerRepeat(periodTimerKey, 1, ReliveCDTimer);
    }
    /// <summary>
    /// Walks timerList backwards so RemoveAt does not skip the next entry. Each tick lowers a
    /// member's mDieTime by one and redraws the row in the grid whose dictionary holds the name,
    /// checking the left side first. A countdown of 3 is redrawn at 2, 1 and 0, and the name is
    /// removed at 0. Names found in neither dictionary stay in the list and are skipped.
    /// </summary>
    private void ReliveCDTimer()
    {
        for (int i = timerList.Count - 1; i >= 0; i--)
        {
            string key = timerList[i];
            int camp = -1;
            WatchMemberData data = null;
            if (mLeftMembers.ContainsKey(key))
            {
                data = mLeftMembers[key];
                camp = 0;
            }
            else if (mRightMembers.ContainsKey(key))
            {
                data = mRightMembers[key];
                camp = 1;
            }
            else
            {
                continue;
            }
            if (data != null)
            { 
                data.mDieTime -= 1;
                if (data.mDieTime <= 0)
                {
                    timerList.RemoveAt(i);
                }
                if (camp == 0)
                {
                    mleftGrid.UpdateCustomData(data);
                }
                else if(camp == 1)
                {
                    mRightGrid.UpdateCustomData(data);
                }  
            }
            else
            {
                LogSystem.LogWarning("WatchMemberData is null" + key);
            }
        }
    }
    /// <summary>
    /// Only the revive timer stops here; the server callbacks stay registered until OnDestroy.
    /// </summary>
    public override void OnHide()
    {
        TimerManager.DestroyTimer(periodTimerKey);
        base.OnHide();
    }
    /// <summary>
    /// Asks the league room for its data with sub-types 1 and 2. The replies arrive through the
    /// callbacks that OnShow registers just before this call.
    /// </summary>
    private void QueryMainInfo()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEAGUE_ROOM, 1);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEAGUE_ROOM, 2);
    }
    /// <summary>
    /// Called from OnShow each time the view is shown. OnUnRegisterMsg removes the same three
    /// callbacks in OnDestroy.
    /// </summary>
    private void OnRegisterMsg()
    {
        GuildCrossManager.crossLeagueWatchMatchInfoCallBack.AppendCalls(OnServerMsgCallBack);
        GuildCrossManager.crossFightCountDownCallBack.AppendCalls(OnCrossFightCountDownCallBack);
        GuildCrossManager.crossLeagueWatchNumberShowCallBack.AppendCalls(OnWatchCountCallBack);
    }

    private void OnUnRegisterMsg()
    {
        GuildCrossManager.crossLeagueWatchMatchInfoCallBack.RemoveCalls(OnServerMsgCallBack);
        GuildCrossManager.crossFightCountDownCallBack.RemoveCalls(OnCrossFightCountDownCallBack);
        GuildCrossManager.crossLeagueWatchNumberShowCallBack.RemoveCalls(OnWatchCountCallBack);
    }

    // The spectator count (sub-type 8) at slot 3, as the fight view's map shows it.
    private void OnWatchCountCallBack(params object[] args)
    {
        VarList data = args[0] as VarList;
        if (data != null)
        {
            mWatchCount.text = data.GetInt(3).ToString();
        }
    }

    /// <summary>
    /// Dispatches the panel's buttons: send, flow-screen toggle, emoji panel toggle, and quit
    /// (league room sub-type 7). Every click is then also offered to the minimap helper.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(mSendBtn))
        {
            SendChat(mSendBtn);
        }
        else if (sender.Equals(mFlowScreen))
        {
            mOpenFlow = !mOpenFlow;
        }
        else if (sender.Equals(mSymbolBtn))
        {
            // The emoji panels are placed one and two depth steps above the member list's panel so
            // they draw over it; for example, list depth 5 gives 6 and 7.
            SetSymbolVisibel(!mSymbolback.gameObject.activeSelf);
            mSymbolback.depth = mScrollView.panel.depth + 1;
            mSymbolScroll.depth = mScrollView.panel.depth + 2;
        }
        else if (sender.Equals(mQuitWatchBtn))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEAGUE_ROOM, 7);
        }
        if (crossMap != null && crossMap.OnClick(sender))
            return;
    }
    /// <summary>
    /// Picking an emoji closes the panel and appends that button's GameObject name to the input.
    /// </summary>
    private void OnSelectSymbolClick(GameObject go)
    {
        SetSymbolVisibel(false);
        AddSymbol(go.name);
    }
    private void AddSymbol(string p)
    {

        // Lengths are measured with NGUI symbol markup stripped. The limit is twice MaxInputLimit
        // with 10 held back. With a limit of 128, 240 current plus 5 new gives 255, which is under
        // 256, so it is added; 6 new would be refused without a message.
        int count = NGUIText.StripSymbols(mInput.value).Length;
        int addcount = NGUIText.StripSymbols(p).Length;
        if (count + addcount + 10 < MaxInputLimit * 2)
            mInput.value += p;

    }
    private void SetSymbolVisibel(bool value)
    {
        mSymbolback.gameObject.SetActive(value);
    }

    /// <summary>
    /// Text starting with / is sent as a GM command without the slash, skipping the length check
    /// and the cooldown. Other text over MaxInputLimit characters is refused with a system message.
    /// Otherwise the text goes out as chat sub-type 9 under a per-sender cooldown, and the input is
    /// cleared only when a send goes through.
    /// </summary>
    private void SendChat(GameObject go)
    {
        string content = mInput.value;
        content = content.Trim();
        if (content.StartsWith("/"))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GM, WideString.ToWideString(content.Substring(1)));
            mInput.value = string.Empty;
        }
        else
        {
            if (content.Length > MaxInputLimit)
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_04"));
                return;
            }

            // If the flow toggle is on and the overlay view is absent, the overlay is opened
            // before sending.
            if (mOpenFlow && !GUIManager.HasView<FlowScreenPanel>())
            {
                GUIManager.ShowView<FlowScreenPanel>();
            }
            // 1. 连续发送不同消息 无cd
            if (lastclick != go)
            {
                // When the sender differs from the last one, the previous sender's remaining
                // cooldown is checked first. This way, switching between the button and the submit
                // key still waits out that cooldown. Only when it has run out does Click start the
                // new sender's cooldown and the message is sent.
                int lefttime = (int)Instance.Get<ButtonCoolTimerManager>().GetLeftTime(lastclick);
                if (lefttime <= 0)
                {
                    // If Click returns false, this sender is still cooling down; the message stays
                    // in the input and no prompt is shown.
                    if (Instance.Get<ButtonCoolTimerManager>().Click(go, mGuildSpeekCD))
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 9, 0, WideString.ToWideString(content));
                        mInput.value = string.Empty;
                        lastclick = go;
                    }
                }
                else
                {
                    ShowTimeOut(string.Format(TextManager.GetSysString("sys_chat_to_frequently"), lefttime));
                }
            }
            // 2. 连续发送相同消息 有cd
            else if (Instance.Get<ButtonCoolTimerManager>().Click(go, mGuildSpeekCD))
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 9, 0, WideString.ToWideString(content));
                mInput.value = string.Empty;
                lastclick = go;
            }
            else
            {
                int lefttime = (int)Instance.Get<ButtonCoolTimerManager>().GetLeftTime(go);
                ShowTimeOut(TextManager.GetString("sys_chat_to_frequently", lefttime));
            }
        }
    }

    /// <summary>
    /// Builds a pooled OK-style prompt holding the red message and hands it to the SystemText view,
    /// opening that view first if needed.
    /// </summary>
    private void ShowTimeOut(string content)
    {
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.top = false;
        pt.title = TextManager.GetUIString("UI50022");
        pt.content = LabelTool.RedString(content);
        pt.style = PromptType.Style.OK;

        if (!GUIManager.HasView<SystemText>())
            GUIManager.ShowView<SystemText>();
        GUIManager.CallViewFunc<SystemText>(OnCallText, pt);
    }
    /// <summary>
    /// Static callback for CallViewFunc. It acts only on exactly one PromptType argument and
    /// ignores anything else.
    /// </summary>
    private static void OnCallText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
            return;
        PromptType pt = args[0] as PromptType;
        if (pt == null)
            return;
        SystemText storyScrollNewView = (view as SystemText);
        if (storyScrollNewView != null)
            storyScrollNewView.AddText(pt);
    }
    #endregion 
    /// <summary>
    /// Tears down in order: base cleanup first, then the three server callbacks, then the revive
    /// list and timer, then every widget and data reference.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        OnUnRegisterMsg(); 
        if (timerList != null)
        {
            timerList.Clear();
        }
        if (TimerManager.IsHaveTimer(periodTimerKey))
        {
            TimerManager.DestroyTimer(periodTimerKey);
        }
        mLeftGuildInfo = null;
        mRightGuildInfo = null;
        mLeftServerName = null;
        mleftGrid = null;
        mRightServerName = null;
        mRightGrid = null;
        mMatchTime = null;
        mQuitWatchBtn = null;
        mLeftKillNUmLab = null;
        mLeftKillBossNumLab = null;
        mLeftTowerNumLab = null;
        mRightKillNUmLab = null;
        mRightKillBossNumLab = null;
        mRightTowerNumLab = null;
        mScrollView = null;

        mSymbolBtn = null;
        mSendBtn = null;
        mFlowScreen = null;
        mflowsprite = null;
        mflowlab = null;
        lastclick = null;
        mInput = null;
        mSymbolback = null;
        mSymbolScroll = null;
        mMapTexture = null;
        crossMap = null;
        if (mLeftMembers != null)
        {
            mLeftMembers.Clear();
        }
        if (mRightMembers != null)
        {
            mRightMembers.Clear();
        }
    }
    /// <summary>
    /// Expects two arguments: the packet and the index where its room state and seconds begin. Any
    /// earlier match-clock timer is dropped first. While playing, the clock shows the seconds and
    /// RunnerKeyTimer counts them down through RefreshCountDown. While preparing, a CountDownPanel
    /// is shown for one second less (5 shows 4), and 1 second or less shows nothing.
    /// </summary>
    private void OnCrossFightCountDownCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList data = args[0] as VarList;
        if (data == null)
        {
            return;
        }

        int _id = (int)args[1];
        GuildCrossData.RoomState state = (GuildCrossData.RoomState)data.GetInt(_id++);
        int secs = data.GetInt(_id++);
        TimerManager.DestroyTimer("RunnerKeyTimer");
        if (secs > 0 && state == GuildCrossData.RoomState.ROOM_STATE_PLAY_ING)
        {
            if (mMatchTime != null)
            {
                mMatchTime.text = GameDefine.ConvertSecsToMinute(secs);
            }
            TimerManager.AddTimerCount("RunnerKeyTimer", secs, RefreshCountDown);

        }
        else if (secs - 1 > 0 && state == GuildCrossData.RoomState.ROOM_STATE_PREPARE_ING)
        {
            GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(secs - 1, false, 2, string.Empty, null));
        } 
    }

    #region 更新数据

    /// <summary>
    /// Handles every league room packet. Slot 2 holds the sub-type, and fields follow from slot 3
    /// in a fixed order, so each branch must read exactly as many values as the packet carries.
    /// Enter-fail packets are accepted and ignored.
    /// </summary>
    public void OnServerMsgCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        VarList data = args[0] as VarList;
        if (data == null)
        {
            return;
        }
        // Each read advances _id, so the order of the reads below is the packet layout.
        int _id = 2;
        int type = data.GetInt(_id++);
        if (type == (int)CrossLeagueWatchMapPanel.RoomPacketSubType.ROOM_MSG_BASE_INFO)//比赛基本信息
        {
            // Each guild block has six fields: name, server ID, kills, towers, boss kills and
            // camp. Each record is created on first use and overwritten afterwards.
            if (mLeftGuildInfo == null)
            {
                mLeftGuildInfo = new GuildRoomData();
            }
            mLeftGuildInfo.mGuildName = data.GetString(_id++);
            mLeftGuildInfo.mServerID = data.GetInt(_id++);
            mLeftGuildInfo.mKillNum = data.GetInt(_id++);
            mLeftGuildInfo.mTowerNum = data.GetInt(_id++);
            mLeftGuildInfo.mKillBossNum = data.GetInt(_id++);
            mLeftGuildInfo.mCamp = data.GetInt(_id++);

            if (mRightGuildInfo == null)
            {
                mRightGuildInfo = new GuildRoomData();
            }
            mRightGuildInfo.mGuildName = data.GetString(_id++);
            mRightGuildInfo.mServerID = data.GetInt(_id++);
            mRightGuildInfo.mKillNum = data.GetInt(_id++);
            mRightGuildInfo.mTowerNum = data.GetInt(_id++);
            mRightGuildInfo.mKillBossNum = data.GetInt(_id++);
            mRightGuildInfo.mCamp = data.GetInt(_id++);

            SetMainUI();
        } 
        else if (type == (int)CrossLeagueWatchMapPanel.RoomPacketSubType.ROOM_MSG_ENTER_SUCC)//成功进入
        {
            // The member lists replace the old ones. Each list is a count followed by that many
            // entries of name, sex, job, max HP and HP. The first list is tagged camp 1 and the
            // second camp 2, and every member starts alive.
            mLeftMembers.Clear(); 
            int count = 0;
            int len = data.GetInt(_id++);
            int camp = 1;
            while (count < len)
            {
                WatchMemberData member = new WatchMemberData();
                member.mPlayerName = data.GetString(_id++);
                member.mSex = data.GetInt(_id++);
                member.mJob = data.GetInt(_id++);
                member.mMaxHp = data.GetInt(_id++);
                member.mHp = data.GetInt(_id++);
                member.mCamp = camp;
                member.mDieTime = 0;
                // Entries with an empty name are still read so the cursor stays aligned, but they
                // are not stored. Names are dictionary keys, so a name repeated within one list
                // makes Add throw.
                if (!string.IsNullOrEmpty(member.mPlayerName))
                {
                    mLeftMembers.Add(member.mPlayerName, member);
                } 

                count++;
            }
            mRightMembers.Clear(); 
            count = 0;
            len = data.GetInt(_id++);
             camp = 2; 
            while (count < len)
            {
                WatchMemberData member = new WatchMemberData();
                member.mPlayerName = data.GetString(_id++);
                member.mSex = data.GetInt(_id++);
                member.mJob = data.GetInt(_id++);
                member.mMaxHp = data.GetInt(_id++);
                member.mHp = data.GetInt(_id++);
                member.mCamp = camp;
                member.mDieTime = 0;
                if (!string.IsNullOrEmpty(member.mPlayerName))
                {
                    mRightMembers.Add(member.mPlayerName, member);
                } 
                count++;
            }
            // Both grids are rebuilt from scratch from the new dictionaries.
            SetGridData();
        }
        else if (type == (int)CrossLeagueWatchMapPanel.RoomPacketSubType.ROOM_MSG_ENTER_FAIL)//进入失败
        {

        }
        else if (type == (int)CrossLeagueWatchMapPanel.RoomPacketSubType.ROOM_MSG_UPDATE_GUILD_DATA)//更新门派数据
        {
            // The record for which IsSameGuild accepts the two leading fields gets kills, towers
            // and boss kills, in that order. If neither record accepts them, the counts are left
            // unread and the labels are redrawn unchanged.
            int camp = data.GetInt(_id++);
            string guildid = data.GetString(_id++);
            if (mLeftGuildInfo.IsSameGuild(camp, guildid))
            {
                mLeftGuildInfo.mKillNum = data.GetInt(_id++);
                mLeftGuildInfo.mTowerNum = data.GetInt(_id++);
                mLeftGuildInfo.mKillBossNum = data.GetInt(_id++);
            }
            else if (mRightGuildInfo.IsSameGuild(camp, guildid))
            {
                mRightGuildInfo.mKillNum = data.GetInt(_id++);
                mRightGuildInfo.mTowerNum = data.GetInt(_id++);
                mRightGuildInfo.mKillBossNum = data.GetInt(_id++);
            }
            SetMainUI();
        }
        else if (type == (int)CrossLeagueWatchMapPanel.RoomPacketSubType.ROOM_MSG_UPDATE_MEMBER_DATA)//更新成员血量数据
        {
            // Health updates: a count, then entries of name, max HP and HP. Entries with empty
            // names are read past and dropped before the list is applied.
            int len = data.GetInt(_id++);
            int count = 0;
            List<UpdateMemberData> updatedMembers = new List<UpdateMemberData>();
            UpdateMemberData member;
            while (count < len)
            {
                member = new UpdateMemberData();
                member.mPlayerName = data.GetString(_id++);
                member.mMaxHp = data.GetInt(_id++);
                member.mHp = data.GetInt(_id++);
                if (string.IsNullOrEmpty(member.mPlayerName))
                {
                    count++;
                    continue;
                }
                updatedMembers.Add(member);
                count++;
            }
            UpdateGridData(updatedMembers);
        }
        else if (type == (int)CrossLeagueWatchMapPanel.RoomPacketSubType.ROOM_MSG_UPDATE_MEMBER_DIE_DATA)//更新成员死亡数据
        {
            // A death packet carries one name and a revive time.
            string playername = data.GetString(_id++);
            int dietime = data.GetInt(_id++);
            UpdateGridData(playername, dietime);
        }
    }

    /// <summary>
    /// Marks the named member dead on whichever side holds the name, or on both if both do. Health
    /// and max health are zeroed, and mDieTime and mLastTime both get dietime, so the revive fill
    /// starts full. UpdateCustomData then refreshes that row, and the countdown starts once
    /// OnGridChange draws it.
    /// </summary>
    private void UpdateGridData(string palyername, int dietime)
    {
        if (string.IsNullOrEmpty(palyername))
        {
            return;
        } 
        WatchMemberData member = null;
        if (mLeftMembers.ContainsKey(palyername))
        {
            member = mLeftMembers[palyername];
            member.mHp = 0;
            member.mMaxHp = 0;
            member.mDieTime = dietime;
            member.mLastTime = dietime;
            mleftGrid.UpdateCustomData(member);
        }
        if (mRightMembers.ContainsKey(palyername))
        {
            member = mRightMembers[palyername];
            member.mHp = 0;
            member.mMaxHp = 0;
            member.mDieTime = dietime;
            member.mLastTime = dietime;
            mRightGrid.UpdateCustomData(member);
        }
    }
    /// <summary>
    /// Copies health and max health into the stored member objects, checking both sides
    /// independently, and refreshes each changed row. Names on neither side are ignored, and revive
    /// times are left as they are.
    /// </summary>
    private void UpdateGridData(List<UpdateMemberData> mlist)
    {
        if (mlist == null || mlist.Count == 0)
        {
            return;
        }
        UpdateMemberData updatemember =null;
        WatchMemberData member = null;
        for (int i = 0; i < mlist.Count; i++)
        {
            updatemember = mlist[i];
            if (string.IsNullOrEmpty(updatemember.mPlayerName))
            {
                continue;
            }
            if (mLeftMembers.ContainsKey(updatemember.mPlayerName))
            {
                member = mLeftMembers[updatemember.mPlayerName];
                member.mHp = updatemember.mHp;
                member.mMaxHp = updatemember.mMaxHp;
                mleftGrid.UpdateCustomData(member);
            }
            if (mRightMembers.ContainsKey(updatemember.mPlayerName))
            {
                member = mRightMembers[updatemember.mPlayerName];
                member.mHp = updatemember.mHp;
                member.mMaxHp = updatemember.mMaxHp;
                mRightGrid.UpdateCustomData(member);
            }
        }
    }
    /// <summary>
    /// Copies the dictionary values into object lists, the type the grids' AddCustomDataList takes.
    /// Row order follows the dictionaries' enumeration order.
    /// </summary>
    private void SetGridData()
    {
        List<object> leftList = new List<object>();
        foreach (var c in mLeftMembers)
        {
            leftList.Add(c.Value);
        }
        List<object> rightList = new List<object>();
        foreach (var c in mRightMembers)
        {
            rightList.Add(c.Value);
        }

        mleftGrid.ClearCustomData();
        mleftGrid.AddCustomDataList(leftList); 
        mRightGrid.ClearCustomData();
        mRightGrid.AddCustomDataList(rightList); 
    }
    /// <summary>
    /// Per-tick callback of RunnerKeyTimer. It shows the remaining count as a clock, and the first
    /// tick at 60 or below opens the countdown prompt, once per showing. Once OnDestroy has cleared
    /// mMatchTime, ticks do nothing.
    /// </summary>
    private void RefreshCountDown(int count, params object[] args)
    {
        if (mMatchTime != null)
        {
            mMatchTime.text = GameDefine.ConvertSecsToMinute(count);
            if (count <= 60 && !bPromptCountDown)
            {
                bPromptCountDown = true; 
                CrossTextPrompt.OpenCountDownPrompt(count);
            }
        }
    }
    #endregion
}

/// <summary>
/// Score record for one guild in the match, filled from the base-info packet and partly refreshed
/// by guild update packets.
/// </summary>
public class GuildRoomData
{
    public string mGuildName;
    public int mServerID;
    public int mKillNum;
    public int mTowerNum;
    public int mKillBossNum;
    public int mCamp;

    /// <summary>
    /// True only when both the guild name and the server ID equal the given values.
    /// </summary>
    public bool IsSameGuild(int serverid, string guildname)
    {
        
        return mGuildName.Equals(guildname) && mServerID.Equals(serverid);
    }
}
/// <summary>
/// One member row. Identity and looks come from the enter packet and health from update packets.
/// mDieTime counts down once per tick, while mLastTime keeps its starting value for the fill ratio.
/// mCamp is 1 for the first list and 2 for the second.
/// </summary>
public class WatchMemberData
{
    public string mPlayerName;
    public int mSex;
    public int mJob;
    public int mMaxHp;
    public int mHp;
    public int mDieTime;
    public long mLastTime;
    public int mCamp;
}

/// <summary>
/// Holds one entry of a health update packet until UpdateGridData copies it into the matching
/// WatchMemberData.
/// </summary>
public class UpdateMemberData
{
    public string mPlayerName;
    public int mMaxHp;
    public int mHp;
}
