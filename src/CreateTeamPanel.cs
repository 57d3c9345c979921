/*
 * Drives the team-dungeon lobby panel. For the item id passed to OnShow, it shows the dungeon's
 * rules, map and reward icons from CreateTeamCfg and lays out the leader slot, two member slots
 * and their ready marks. It sends enter, recruit-message, kick, friend and cross-server match
 * requests through GameCommand.SendCustom. OnShow stores the item id and scene type, then
 * CreateTeamCfg.Init calls back LoadXMLcmp, which fills the labels and loads the rewards. Team
 * members and ready names live in static fields that TeamChanger and SetReady fill, and they
 * refresh the running panel through GUIManager only when its scene type is 2. Button cooldowns
 * keep their end times in static fields so that a reopened panel can resume them.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 玩法大厅—组队副本面板
/// </summary>
public class CreateTeamPanel : IView
{
    /// 头上消息图标类型
    public const int signalType = 304;

    public const int teamType = 303;

    /// <summary>
    /// One reward entry parsed from a "type:amount" pair in the config. Both fields stay strings,
    /// and amount is parsed as an int only where it is used, which is as the quality of equipment.
    /// </summary>
    public class RewardInfo
    {
        public string type;

        public string amount;

        public RewardInfo()
        {
        }
    };

    private const string MATE_TIME_KEY = "TeamCrossServerMatch"; // 倒计时的key
    /// <summary>
    /// Set by SetLeftTimes. It ends true only when the fifth count is non-zero and the package
    /// holds an item whose id is m_rewardID.
    /// </summary>
    private bool hasItem = false; // 是否有道具

    /// <summary>
    /// Kept parallel to the grid's data list built in LoadReward, so a grid item's index picks its
    /// entry here in ClickSubItem. It is cleared at each reload and in OnDestroy.
    /// </summary>
    public List<RewardInfo> m_item = new List<RewardInfo>();

    private UIButton m_closeBtn;
    private UIButton m_enterBtn;
    private UIButton m_leaveBtn;
    private UIButton m_hardestBtn;
    private UIButton m_leader;
    private UIButton m_member1;
    private UIButton m_member2;
    private UIButton m_apply;
    private UIButton m_sendMsg;
    private UIButton m_help;
    private UIButton m_crossServerTeamBtn; // 跨服组队按钮
    private UISprite m_leaderPic;
    private UISprite m_add;
    private UISprite m_add1;
    private UISprite m_add2;
    private UISprite m_memberPic1;
    private UISprite m_memberPic2;
    private UISprite m_normalPic;
    private UISprite m_hardPic;
    private UISprite m_hardestPic;
    private UITexture m_map;
    private UISprite m_notice;
    private UISprite m_ready1;
    private UISprite m_ready2;
    private UILabel m_titleLb;
    private UILabel m_leaveTxt; // 标签,离开or取消
    public UILabel m_lblMatching; // 标签,跨服组队or跨服匹配

    private UILabel m_LevelD;
    private UILabel m_TimeD;
    private UILabel m_WeekD;
    private UILabel m_ResetD;
    private UILabel m_EnterLb;
    private UILabel m_sendMsgLb;
    /// <summary>
    /// Item id taken from OnShow's argument. It keys every CreateTeamCfg lookup, the enter and
    /// match requests and the chat links.
    /// </summary>
    public string m_rewardID;
    /// <summary>
    /// Unique id of the first package item with id m_rewardID, found by SetLeftTimes and reset to
    /// empty on each OnShow. It is carried by the prop link in the recruit message.
    /// </summary>
    public string m_rewardIDU;
    /// <summary>
    /// Scene type from OnShow. Type 1 gives a locked layout and type 2 the team layout. The static
    /// refreshers touch the panel only when it is 2.
    /// </summary>
    public int m_typeScene;

    private UIGrid m_TeamReward_Grid;
    /// <summary>
    /// Time.time at which the recruit-message cooldown ends. It is static so that OnShow of a new
    /// instance can restart the timer for the remaining seconds.
    /// </summary>
    private static float enable_time = 0f;
    /// <summary>
    /// True while member slot one holds a member, as set by SetMember. OnClick then opens that
    /// member's menu instead of sending the recruit message, and cooldowns leave that button
    /// enabled. g_member2 does the same for slot two.
    /// </summary>
    private bool g_member1 = false;
    private bool g_member2 = false;
    /// <summary>
    /// Read from the TeamItemId config once, when the class is first used, and split on commas.
    /// </summary>
    public static string[] teamItem = GameConfigManager.GetConfigDataById("TeamItemId").Split(',');
    /// <summary>
    /// Time.time at which the enter cooldown ends; setEnterCD sets it 60 s ahead.
    /// </summary>
    public static float enter_time = 0f;
    /// <summary>
    /// Static difficulty level, reset to 3 by OnShow, by the hardest button and by team
    /// dissolution. It selects the rewards and the recruit sentence key. It is sent as m_Level - 1
    /// on enter and unchanged for cross-server matching.
    /// </summary>
    static int m_Level = 3;

    /// <summary>
    /// Non-leader members of the player's team. TeamChanger rebuilds this list only when the player
    /// is leader; SetMember and setReadyPic read at most the first two entries.
    /// </summary>
    public static List<TeamMemberInfo> m_teamMemberInfo = new List<TeamMemberInfo>();
    /// <summary>
    /// Receives the item, unique id and scene type when a leader in scene type 2 closes or leaves
    /// the panel, just before the LEADER fast function is toggled.
    /// </summary>
    public static TeamOrSignal m_TeamOrSignal = new TeamOrSignal();
    /// <summary>
    /// Two slots of ready member names, where an empty string means the slot is free. SetReady
    /// fills them and ClearReadyName drops names that are no longer in the team.
    /// </summary>
    public static string[] m_readyName = { string.Empty, string.Empty };
    public static TeamMember tMember = null;
    /// <summary>
    /// Record size seen by the last TeamChanger call. It is used to detect the change from having a
    /// team to none and back.
    /// </summary>
    public static int mTeamMemberNum = 0;

    /// <summary>
    /// Registers the view under the name "CreateTeamPanel", the same name the GetViewRuning lookups
    /// in this class use. It also sets the view to hide the main view, act as a pop-up and use a
    /// 729 by 460 mask.
    /// </summary>
    public CreateTeamPanel()
        : base("CreateTeamPanel")
    {
        isHideMainView = true;
        uiFlag = 1;
        isPop = true;
        bEarlyZ = true;
        Vector3 v = Vector3.zero;
        v.x = 729f;
        v.y = 460f;
        maskSize = v;
    }

    /// <summary>
    /// Looks up widgets by hierarchy path, so these paths must match the prefab's child names.
    /// Apply, the notice and both ready marks start disabled or hidden. The grid is bound to
    /// OnUpdateDataRow to draw each reward and to ClickSubItem for taps before it is started.
    /// </summary>
    public override void OnStart()
    {
        m_closeBtn = GetChild<UIButton>("Close");
        m_enterBtn = GetChild<UIButton>("Enter");
        m_leaveBtn = GetChild<UIButton>("Leave");
        m_hardestBtn = GetChild<UIButton>("Tip/Hardest");
        m_leader = GetChild<UIButton>("Team/Leader");
        m_member1 = GetChild<UIButton>("Team/Member1");
        m_member2 = GetChild<UIButton>("Team/Member2");
        m_apply = GetChild<UIButton>("Team/Apply");
        m_sendMsg = GetChild<UIButton>("Team/sendMsg");
        m_help = GetChild<UIButton>("Tip/Help");
        m_crossServerTeamBtn = GetChild<UIButton>("Team/CrossServerTeam");
        m_apply.isEnabled = false;

        m_leaderPic = GetChild<UISprite>("Team/Leader/Pic");
        m_add = GetChild<UISprite>("Team/Leader/add");
        m_add1 = GetChild<UISprite>("Team/Member1/add");
        m_add2 = GetChild<UISprite>("Team/Member2/add");
        m_memberPic1 = GetChild<UISprite>("Team/Member1/Pic1");
        m_memberPic2 = GetChild<UISprite>("Team/Member2/Pic2");
        m_normalPic = GetChild<UISprite>("Tip/Normal/Sprite");
        m_hardPic = GetChild<UISprite>("Tip/Hard/Sprite");
        m_hardestPic = GetChild<UISprite>("Tip/Hardest/Sprite");
        m_map = GetChild<UITexture>("Tip/Map");
        m_notice = GetChild<UISprite>("Team/Apply/Note");

        m_notice.gameObject.SetActive(false);
        m_ready1 = GetChild<UISprite>("Team/Member1/Ready");
        m_ready1.gameObject.SetActive(false);
        m_ready2 = GetChild<UISprite>("Team/Member2/Ready");
        m_ready2.gameObject.SetActive(false);


        m_titleLb = GetChild<UILabel>("Bg/Title");
        m_LevelD = GetChild<UILabel>("Tip/TextBg/LevelD");
        m_TimeD = GetChild<UILabel>("Tip/TextBg/TimeD");
        m_WeekD = GetChild<UILabel>("Tip/TextBg/WeekD");
        m_ResetD = GetChild<UILabel>("Tip/TextBg/ResetD");
        m_EnterLb = GetChild<UILabel>("Enter/Label");
        m_sendMsgLb = GetChild<UILabel>("Team/sendMsg/Label");
        m_leaveTxt = GetChild<UILabel>("Leave/Label");
        m_lblMatching = GetChild<UILabel>("Team/CrossServerTeam/Label");


        m_TeamReward_Grid = GetChild<UIGrid>("Tip/Reward/RewardScroll/Grid");
        m_TeamReward_Grid.enabled = true;

        m_TeamReward_Grid.BindCustomCallBack(OnUpdateDataRow);
        //右侧道具点击回调事件
        m_TeamReward_Grid.fnonClickSubItem = ClickSubItem;
        //启动UIGrid,SetActive(true),RePosition()
        m_TeamReward_Grid.StartCustom();
    }



    /// <summary>
    /// Shows the detail popup for a tapped reward by rebuilding a PackItemInfo from m_item at the
    /// grid item's index. Equipment takes its quality from the entry's amount and its icon from the
    /// equipment photo path. Other items use the item icon folder plus the photo name, and the
    /// item's colour level as quality.
    /// </summary>
    public void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        PackItemInfo temp = new PackItemInfo();
        // Stops when the index is past the list; for example, index 2 with two entries gives Count
        // 2 < 3.
        if (null == m_item || m_item.Count < (item.GetIndex() + 1))
        {
            return;
        }
        temp.itemId = m_item[item.GetIndex()].type;
        if (temp.itemId == null)
        {
            return;
        }
        ItemInfo itemInfo = UtilsProp.GetItemInfo(temp.itemId);
        if (itemInfo == null)
        {
            return;
        }
        if (UtilsProp.GetTypeByItemId(temp.itemId) == ItemInfo.Type.Equip)
        {
            EquipItemInfo equipInfo = itemInfo as EquipItemInfo;
            // int.Parse throws on a non-numeric amount, so equipment entries need an integer in
            // that field.
            temp.quality = int.Parse(m_item[item.GetIndex()].amount);
            temp.iconPath = ItemManager.GetEquipPhotoPath(equipInfo);
        }
        else
        {
            temp.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, itemInfo.strPhoto);
            temp.quality = itemInfo.iColorLevel;
        }

        if (temp.iconPath != null)
        {
            AwardPanel.ClickItem(temp);
        }
    }

    //生成道具
    public void OnUpdateDataRow(UIGridItem item)
    {
        // Grid callback run for each row. It needs a row with scripts and data, takes the
        // RewardInfo placed by LoadReward, and draws one icon with stack 1 using the same
        // equipment-or-other split as ClickSubItem.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        RewardInfo info = item.oData as RewardInfo;
        ItemInfo itemInfo = UtilsProp.GetItemInfo(info.type);
        if (itemInfo == null)
        {
            return;
        }
        if (UtilsProp.GetTypeByItemId(info.type) == ItemInfo.Type.Equip)
        {
            EquipItemInfo equipInfo = itemInfo as EquipItemInfo;
            ItemObjectShow.SingleItemShow(new PackItemInfo()
            {
                itemId = info.type,
                quality = int.Parse(info.amount),
                iconPath = ItemManager.GetEquipPhotoPath(equipInfo),
                stackNumber = 1
            }
                , item.transform);
        }
        else
        {
            ItemObjectShow.SingleItemShow(new PackItemInfo()
            {
                itemId = info.type,
                quality = itemInfo.iColorLevel,
                iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, itemInfo.strPhoto),
                stackNumber = 1
            }
                , item.transform);
        }
    }
    /// <summary>
    /// Tick handler of the enter cooldown timer, where count is the seconds left. At zero the
    /// button is re-enabled and the plain label restored. Otherwise the label gets the count in
    /// brackets, padded to two digits below 10: 7 gives "(07)" and 12 gives "(12)".
    /// </summary>
    public void setEnterBtnEnable(int count, params object[] args)
    {
        if (count == 0)
        {
            m_enterBtn.isEnabled = true;
            m_EnterLb.text = TextManager.GetUIString("UI230014");
        }
        else
        {
            m_EnterLb.text = UtilTools.StringBuilder(TextManager.GetUIString("UI230014"), "(", (count < 10) ? "0" + count : count.ToString(), ")");
        }
    }


    /// <summary>
    /// Tick handler of the recruit-message cooldown. At zero both member buttons and the send
    /// button are re-enabled and the label is reset to the UISentence0029 text. SetMember compares
    /// against that text to tell whether the cooldown is still running. Otherwise the label shows
    /// the formatted seconds left.
    /// </summary>
    public void setBtnEnable(int count, params object[] args)
    {
        if (count == 0)
        {
            m_member1.isEnabled = true;
            m_member2.isEnabled = true;
            m_sendMsg.isEnabled = true;
            m_sendMsgLb.text = TextManager.GetUIString("UISentence0029");
        }
        else
        {
            m_sendMsgLb.text = TextManager.GetString("team_scene_error_20", count);
        }
    }

    /// <summary>
    /// Parses the reward string for m_rewardID at m_Level as comma-separated "type:amount" pairs
    /// and keeps only pairs with exactly two parts. For example, "1001:5,x,1002:1" yields two
    /// entries. A null config string leaves m_item empty and the grid untouched. The same objects
    /// go into m_item and the grid list, so their indices line up.
    /// </summary>
    public void LoadReward()
    {
        List<object> dataList = new List<object>();
        RewardInfo tempInfo;
        m_item.Clear();
        string items = CreateTeamCfg.GetConfigRewardByID(m_rewardID, m_Level);
        if (items == null)
        {
            return;
        }
        string[] tempItem = items.Split(',');
        if (tempItem == null)
        {
            return;
        }
        for (int j = 0; j < tempItem.Length; j++)
        {
            string[] tempItemInfo = tempItem[j].Split(':');
            if (tempItemInfo == null)
            {
                return;
            }
            if (tempItemInfo.Length == 2)
            {
                tempInfo = new RewardInfo();
                tempInfo.type = tempItemInfo[0];
                tempInfo.amount = tempItemInfo[1];
                m_item.Add(tempInfo);
                dataList.Add(tempInfo);
            }
        }
        m_TeamReward_Grid.AddCustomDataList(dataList);
    }

    /// <summary>
    /// Callback passed to CreateTeamCfg.Init in OnShow, so it runs once the config is ready. It
    /// fills the level, time and reset labels from config columns 4 to 6 and sets the map texture
    /// from column 7 under the secret textures path. It then reloads the rewards and sends
    /// item-scene sub-command 8 with the scene type and item id.
    /// </summary>
    public void LoadXMLcmp()
    {
        m_LevelD.text = CreateTeamCfg.GetConfigByID(m_rewardID, 4);
        m_TimeD.text = CreateTeamCfg.GetConfigByID(m_rewardID, 5);
        m_ResetD.text = CreateTeamCfg.GetConfigByID(m_rewardID, 6);
        UtilTools.SetMainTexture(m_map, UtilTools.StringBuilder(ResourceDefine.SecretTextures, CreateTeamCfg.GetConfigByID(m_rewardID, 7)));
        LoadReward();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, 8, m_typeScene, m_rewardID);
    }
    /// <summary>
    /// Writes the weekly count as "_num1/_num2", the format RequestEnterBattlefield splits on '/'.
    /// Only _num1, _num2 and _num5 are read. A non-zero _num5 keeps hasItem true only if the
    /// package has an item with id m_rewardID, and that item's unique id then goes to m_rewardIDU.
    /// </summary>
    public void SetLeftTimes(int _num1, int _num2, int _num3, int _num4, int _num5)
    {
        m_WeekD.text = _num1.ToString() + "/" + _num2.ToString();
        hasItem = _num5 == 0 ? false : true;

        if (hasItem)
        {
            PackItemInfo packItem = PackageDataManager.Instance.GetFirstItemByItemId(m_rewardID);
            if (packItem == null)
            {
                hasItem = false;
            }
            else
            {
                m_rewardIDU = packItem.uniqueId;
            }
        }
    }

    /// <summary>
    /// Expects a TeamOrSignal; any other argument leaves the panel unconfigured. Scene type 1 locks
    /// every slot and button and relabels the leave button. Scene type 2 needs the role and a
    /// non-null team record. In a team, the leader gets the filled layout and resumed cooldowns,
    /// while anyone else gets every button disabled. The early returns in the type 2 branch also
    /// skip the difficulty reset, the config load and the match label below.
    /// </summary>
    public override void OnShow(object args)
    {
        base.OnShow();
        TeamOrSignal _TeamOrSignal = args as TeamOrSignal;

        if (_TeamOrSignal == null)
        {
            return;
        }

        m_rewardID = _TeamOrSignal.item;
        // Cleared so that it only ever holds an id that SetLeftTimes found for the current item.
        m_rewardIDU = string.Empty;

        m_typeScene = _TeamOrSignal.type;
        if (m_typeScene == 1)
        {
            m_titleLb.text = TextManager.GetString("UISentence0015"); //组队副本
            m_add.spriteName = "tongyongsuo";
            m_add1.spriteName = "tongyongsuo";
            m_add2.spriteName = "tongyongsuo";
            m_add.SetRect(-8f, -11f, 20f, 22f);
            m_add1.SetRect(-10f, -11f, 20f, 22f);
            m_add2.SetRect(-10f, -11f, 20f, 22f);
            m_leader.isEnabled = false;
            m_member1.isEnabled = false;
            m_member2.isEnabled = false;
            m_apply.isEnabled = false;
            m_sendMsg.isEnabled = false;
            m_leaveTxt.text = TextManager.GetString("UI310090");   // 取消
        }
        else if (m_typeScene == 2)
        {
            m_titleLb.text = TextManager.GetString("UISentence0003");
            if (ObjectManager.mRole == null)
            {
                return;
            }
            if (Instance.Get<TeamMemRecord>() == null)
            {
                return;
            }
            if (Instance.Get<TeamMemRecord>().Data == null)
            {
                return;
            }
            // With an empty team record the type 2 branch sets only the title. Otherwise the
            // player's own duty decides the layout, and teamDuty 1 is treated as leader throughout
            // this class.
            if (Instance.Get<TeamMemRecord>().Data.Count != 0)
            {
                if (Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName) == null)
                {
                    return;
                }
                int i = Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName).teamDuty;
                if (i == 1)
                {
                    SetApplyEnable(true);
                    SetLeader();
                    SetMember();
                    setReadyPic();
                    // Resumes a cooldown started by an earlier instance. For example, enable_time
                    // 95.7 s ahead gives a 95 s timer, since the cast truncates. The unfilled
                    // member buttons and the send button stay off until it ends.
                    if (enable_time > Time.time)
                    {
                        if (g_member1 == false)
                        {
                            m_member1.isEnabled = false;
                        }
                        if (g_member2 == false)
                        {
                            m_member2.isEnabled = false;
                        }
                        m_sendMsg.isEnabled = false;
                        TimerManager.AddTimerCount("TeamWorkBtnCD", (int)(enable_time - Time.time), new TimerManager.TimerManagerCountHandlerArgs(setBtnEnable));
                    }
                    // Same resume for the enter cooldown: the button stays disabled and
                    // setEnterBtnEnable counts down the truncated remaining seconds.
                    if (enter_time > Time.time)
                    {
                        m_enterBtn.isEnabled = false;
                        int enterEnableTime = (int)(enter_time - Time.time);
                        TimerManager.AddTimerCount("TeamWorkEnterBtnCD", enterEnableTime, new TimerManager.TimerManagerCountHandlerArgs(setEnterBtnEnable));
                    }
                }
                else
                {
                    m_enterBtn.isEnabled = false;
                    m_leaveBtn.isEnabled = false;
                    m_apply.isEnabled = false;
                    m_member1.isEnabled = false;
                    m_member2.isEnabled = false;
                    m_sendMsg.isEnabled = false;
                    m_leader.isEnabled = false;
                }
            }
        }

        // Selects the hardest difficulty visuals and level 3 before the config loads, so the
        // LoadReward inside LoadXMLcmp uses level 3.
        m_hardestBtn.normalSprite = "shenyuan_down";
        m_hardestPic.spriteName = "shenyuan_down";
        m_hardestPic.SetRect(-74f, -79f, 148f, 158f);
        m_Level = 3;
        CreateTeamCfg.Init(LoadXMLcmp);

        // RequestEnterBattlefield compares the label text set here to UI231025 to choose between
        // cancelling and starting a match.
        if (CrossServerMatchManager.bIsTeamCrossServer)
        {
            m_lblMatching.text = TextManager.GetString("UI231025"); //0 是取消匹配
        }
        else
        {
            m_lblMatching.text = TextManager.GetUIString("UI231024"); //1 是开始匹配 
        }
    }
    /// <summary>
    /// Stops both cooldown timers. Their end times stay in the static fields, so OnShow can restart
    /// them later.
    /// </summary>
    public override void OnHide()
    {
        //取消注册定时器
        TimerManager.DestroyTimer("TeamWorkBtnCD");
        TimerManager.DestroyTimer("TeamWorkEnterBtnCD");
    }

    /// <summary>
    /// CallViewFunc callback that takes a pooled PromptType and queues the UISentence0031 prompt on
    /// the SystemText view it is given. It shows SystemText if none exists, but adds the text only
    /// to the passed view. OnCallSystemText1, 2 and 4 follow the same pattern with other text keys.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        PromptType types = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);    //显示系统提示
        types.top = false;
        types.content = TextManager.GetString("UISentence0031");
        types.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText textView = view as SystemText;
        if (textView != null)
        {
            textView.AddText(types);
        }
    }
    public void OnCallSystemText1(IView view, params object[] args)
    {
        PromptType types = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);    //显示系统提示
        types.top = false;
        types.content = TextManager.GetString("UISentence0011");
        types.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText textView = view as SystemText;
        if (textView != null)
        {
            textView.AddText(types);
        }
    }
    public void OnCallSystemText2(IView view, params object[] args)
    {
        PromptType types = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);    //显示系统提示
        types.top = false;
        // The content is the UI10066 string inserted into the UISentence0012 format.
        string sentence = TextManager.GetString("UI10066");
        types.content = string.Format(
           TextManager.GetString("UISentence0012"), sentence);
        types.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText textView = view as SystemText;
        if (textView != null)
        {
            textView.AddText(types);
        }
    }

    /// <summary>
    /// Posts a recruit message with item and team links to chat and starts a 180 s cooldown. A team
    /// member whose duty is not 1 only gets the UISentence0011 prompt. For everyone else the
    /// cooldown starts first, and the message itself needs a non-null team record. With no team,
    /// team sub-command 1 is sent before the message.
    /// </summary>
    public void SendMsgToCountry()
    {
        if (Instance.Get<TeamMemRecord>() != null)
        {
            if (Instance.Get<TeamMemRecord>().Data != null)
            {
                if (Instance.Get<TeamMemRecord>().Data.Count > 0)
                {
                    if (ObjectManager.mRole == null)
                    {
                        return;
                    }
                    if (Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName) == null)
                    {
                        return;
                    }
                    int i = Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName).teamDuty;
                    if (i != 1)
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                        return;
                    }
                }
            }
        }
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);

        // Stored as an absolute time so that a reopened panel can resume; the timer below counts
        // the same 180 s and drives setBtnEnable.
        enable_time = UnityEngine.Time.time + 180f;
        if (g_member1 == false)
        {
            m_member1.isEnabled = false;
        }
        if (g_member2 == false)
        {
            m_member2.isEnabled = false;
        }
        m_sendMsg.isEnabled = false;
        TimerManager.AddTimerCount("TeamWorkBtnCD", 180, new TimerManager.TimerManagerCountHandlerArgs(setBtnEnable));

        if (Instance.Get<TeamMemRecord>() == null)
        {
            return;
        }
        if (Instance.Get<TeamMemRecord>().Data == null)
        {
            return;
        }
        if (Instance.Get<TeamMemRecord>().Data.Count == 0)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 1);
        }

        // The first link is a prop link named from config column 1. It carries m_rewardIDU, which
        // stays empty unless SetLeftTimes found the item.
        UrlData leffect = new UrlData(UrlData.UrlType.Props, CreateTeamCfg.GetConfigByID(m_rewardID, 1), m_rewardIDU);
        leffect.quality = 3;
        leffect.itemid = m_rewardID;
        // The second link's payload is the role name and item id joined by '#'; for example, role
        // "A" with item "1001" gives "A#1001".
        string payload = ObjectManager.mRole.RoleName + "#" + m_rewardID;
        string linkText = TextManager.GetString("UISentence0002");
        UrlData imagurl2 = new UrlData(UrlData.UrlType.TeamActivityProp, linkText, payload);
        imagurl2.quality = 3;
        List<UrlData> items = new List<UrlData>();
        items.Add(leffect);
        items.Add(imagurl2);

        // Picks the difficulty sentence by building its key from the level: m_Level 3 gives
        // "UISentence0006".
        string sentence = TextManager.GetString(string.Format("UISentence000{0}", m_Level + 3));
        string message = TextManager.GetString("UISentence0001", leffect.ShowText, sentence, imagurl2.ShowText);
        // Replaces every occurrence of each link's display text in the formatted message with the
        // link's string form.
        foreach (var item in items)
        {
            message = message.Replace(item.ShowText, item.ToString());
        }
        int channelID = 1;// channel
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, channelID, 0, WideString.ToWideString(message));
    }

    /// <summary>
    /// Member menu action that opens the other player's view using the name and job of the
    /// TeamMemberInfo attached by ClickMember.
    /// </summary>
    static void OnButtonClickInfo(object data = null)
    {
        if (data != null)
        {
            TeamMemberInfo info = data as TeamMemberInfo;
            if (info != null)
            {
                ThirdRoleViewPanel.LookOthers(info.name, info.job);
            }
        }
    }

    /// <summary>
    /// Asks for confirmation before a kick. The name travels in okParam to ConfirmKickOffMember,
    /// which sends team sub-command 2 with the name as a wide string.
    /// </summary>
    static void OnButtonClickKickOffMember(object data = null)
    {
        if (data != null)
        {
            string name = data as string;

            string content = string.Format(TextManager.GetUIString("UI90013"), name);
            PromptType textType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            textType.layer = 3;
            textType.title = TextManager.GetUIString("UI50022");
            textType.content = content;
            textType.style = PromptType.Style.CANCEL;
            textType.callback_ok = ConfirmKickOffMember;
            textType.okParam = name;
            GUIManager.ShowView<SystemPrompt>(textType);

        }
    }

    static void ConfirmKickOffMember(PromptType data)
    {
        string name = (string)data.okParam;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 2, WideString.ToWideString(name));

    }

    /// <summary>
    /// Reads args[0] as the whisper target and applies it to the ChatPanel that OnButtonClickChat
    /// opened on the whisper tab.
    /// </summary>
    static void CallOnButtonClickChat(IView view, params object[] args)
    {
        if (args != null)
        {
            string name = args[0] as string;
            ChatPanel panel = view as ChatPanel;
            if (panel != null)
            {
                panel.SetWhisperName(name);
            }
        }
    }

    static void OnButtonClickChat(object data = null)
    {
        if (data != null)
        {
            string name = data as string;
            if (!GUIManager.HasView<ChatPanel>())
            {
                GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
            }
            GUIManager.CallViewFunc<ChatPanel>(CallOnButtonClickChat, name);
        }
    }
    /// <summary>
    /// Queues the UI50032 notice, with no button style, after a friend request.
    /// </summary>
    static void OnCallSystemText3(IView view, params object[] args)
    {
        SystemText s = view as SystemText;
        if (s != null)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.top = false;
            prompt.content = TextManager.GetUIString("UI50032");
            prompt.style = PromptType.Style.NONE;
            s.AddText(prompt);
        }
    }

    /// <summary>
    /// Sends friend sub-command 1 with the name, then shows the notice through OnCallSystemText3.
    /// </summary>
    static void OnButtonClickAddFriend(object data = null)
    {
        if (data != null)
        {
            string name = data as string;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 1, WideString.ToWideString(name), 0);
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText3);
        }
    }

    static void OnButtonClickBack(object data = null)
    {

    }

    /// <summary>
    /// Expects args[0] to be the Information and args[1] the button list, in the order ClickMember
    /// passes them.
    /// </summary>
    public static void CallClickMember(IView view, params object[] args)
    {
        if (args != null)
        {
            Information info = args[0] as Information;
            List<SystemBtnItem> listBtn = args[1] as List<SystemBtnItem>;
            SystemBtnList btnList = view as SystemBtnList;
            if (btnList != null)
            {
                btnList.SetButtonList(listBtn);
                btnList.ShowInfo(info);
            }
        }
    }


    /// <summary>
    /// Builds the member action menu: info, whisper, add friend, the UI50031 entry, and kick when
    /// isTeamLeader is true. OnClick relies on that default of true. The menu header's Information
    /// is built from the member's own fields.
    /// </summary>
    public static void ClickMember(TeamMemberInfo temp, bool isTeamLeader = true)
    {
        List<SystemBtnItem> buttons = new List<SystemBtnItem>();
        buttons.Add(new SystemBtnItem(TextManager.GetString("UI50010"), OnButtonClickInfo, temp));
        buttons.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, temp.name));
        buttons.Add(new SystemBtnItem(TextManager.GetString("UI50021"), OnButtonClickAddFriend, temp.name));
        buttons.Add(new SystemBtnItem(TextManager.GetString("UI50031"), OnButtonClickBack, null));
        if (isTeamLeader)
        {
            buttons.Add(new SystemBtnItem(TextManager.GetString("UI90011"), OnButtonClickKickOffMember, temp.name));
        }
        Information info = new Information(temp.name, temp.country, temp.level, temp.guildname, temp.sex, temp.job, false);
        if (!GUIManager.HasView<SystemBtnList>())
        {
            GUIManager.ShowView<SystemBtnList>();
        }
        GUIManager.CallViewFunc<SystemBtnList>(CallClickMember, info, buttons);
        return;

    }


    public void OnCallSystemText4(IView view, params object[] args)
    {
        PromptType types = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);    //显示系统提示
        types.top = false;
        types.content = TextManager.GetString("UISentence0027");
        types.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText textView = view as SystemText;
        if (textView != null)
        {
            textView.AddText(types);
        }
    }

    /// <summary>
    /// Starts the 60 s enter cooldown. In scene type 2 it first shows the UISentence0027 prompt.
    /// Then enter_time and the timer are set so that setEnterBtnEnable re-enables the button.
    /// </summary>
    public void setEnterCD()
    {
        if (m_typeScene == 2)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText4);
        }
        enter_time = UnityEngine.Time.time + 60f;
        m_enterBtn.isEnabled = false;
        TimerManager.AddTimerCount("TeamWorkEnterBtnCD", 60, new TimerManager.TimerManagerCountHandlerArgs(setEnterBtnEnable));
    }

    /// <summary>
    /// Dispatches by comparing the sender to each widget's GameObject. Close behaves differently
    /// only for a team leader in scene type 2, who saves the panel state in m_TeamOrSignal and
    /// toggles the LEADER fast function before the view is destroyed. Every other close case just
    /// destroys the view.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_closeBtn.gameObject)
        {
            if (Instance.Get<TeamMemRecord>() != null)
            {
                if (Instance.Get<TeamMemRecord>().Data != null)
                {
                    if (Instance.Get<TeamMemRecord>().Data.Count > 0)
                    {
                        if (ObjectManager.mRole == null)
                        {
                            OnClickCloseBtnHandler();
                            return;
                        }
                        if (Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName) == null)
                        {
                            OnClickCloseBtnHandler();
                            return;
                        }
                        int i = Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName).teamDuty;
                        if (i != 1)
                        {
                            OnClickCloseBtnHandler();
                        }
                        else
                        {
                            if (m_typeScene == 2)
                            {
                                m_TeamOrSignal.item = m_rewardID;
                                m_TeamOrSignal.itemU = m_rewardIDU;
                                m_TeamOrSignal.type = m_typeScene;
                                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LEADER);
                            }
                            OnClickCloseBtnHandler();
                        }
                    }
                    else
                    {
                        OnClickCloseBtnHandler();
                    }
                }
                else
                {
                    OnClickCloseBtnHandler();
                }
            }
            else
            {
                OnClickCloseBtnHandler();
            }
        }
        else if (sender == m_sendMsg.gameObject)
        {
            SendMsgToCountry();
        }
        else if (sender == m_member1.gameObject)
        {
            // A filled slot opens that member's menu; an empty slot sends the recruit message
            // instead.
            if (g_member1)
            {
                if (m_teamMemberInfo != null && m_teamMemberInfo.Count > 0)
                {
                    ClickMember(m_teamMemberInfo[0]);
                }
            }
            else
            {
                SendMsgToCountry();
            }
        }
        else if (sender == m_member2.gameObject)
        {
            if (g_member2)
            {
                if (m_teamMemberInfo != null && m_teamMemberInfo.Count > 1)
                {
                    ClickMember(m_teamMemberInfo[1]);
                }
            }
            else
            {
                SendMsgToCountry();
            }
        }
        else if (sender == m_leader.gameObject)
        {
            SendMsgToCountry();
        }
        else if (sender == m_enterBtn.gameObject)
        {
            // The enter request sends the item id with m_Level - 1, so level 3 goes out as 2.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, 1, m_rewardID, m_Level - 1);
        }
        else if (sender == m_leaveBtn.gameObject)
        {
            if (m_typeScene == 2)//退出按钮还得区分组队场景中创建队伍和加入队伍离开的情况
            {
                m_TeamOrSignal.item = m_rewardID;
                m_TeamOrSignal.itemU = m_rewardIDU;
                m_TeamOrSignal.type = m_typeScene;
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LEADER);
            }
            OnClickCloseBtnHandler();
        }
        else if (sender == m_crossServerTeamBtn.gameObject) // 请求进入跨服战场-组队竞技
        {
            RequestEnterBattlefield();
        }
        else if (sender == m_hardestBtn.gameObject)
        {
            // Resets the difficulty visuals to hardest, with the hardest icon enlarged and the
            // others at normal size, sets level 3 and reloads the rewards.
            m_hardestBtn.normalSprite = "shenyuan_down";
            m_normalPic.spriteName = "putong_up";
            m_hardPic.spriteName = "kunnan_up";
            m_hardestPic.spriteName = "shenyuan_down";
            m_normalPic.SetRect(-64f, -69f, 128f, 138f);
            m_hardPic.SetRect(-64f, -69f, 128f, 138f);
            m_hardestPic.SetRect(-74f, -79f, 148f, 158f);
            m_Level = 3;
            LoadReward();
        }
        else if (sender == m_apply.gameObject)
        {
            if (!GUIManager.HasView<TeamAssistPanel>())
            {
                GUIManager.ShowView<TeamAssistPanel>();
            }
        }
        else if (sender == m_help.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("TeamWorkEnterPanel");
        }
    }

    /// <summary>
    /// Reads the remaining count before '/' in the weekly label, so "2/5" gives 2; zero or an empty
    /// label shows UI20409 and stops. When the match label shows the UI231025 text, a confirm
    /// prompt leads to CrossServerTeamMatchCancel. Otherwise SVS team sub-command 0 goes out with
    /// the item id and m_Level.
    /// </summary>
    private void RequestEnterBattlefield()
    {
        int week = 0;
        if (m_WeekD != null && !string.IsNullOrEmpty(m_WeekD.text))
        {
            week = UtilTools.IntParse(m_WeekD.text.Split('/')[0]);
        }
        if (0 == week)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI20409"));
            return;
        }

        if (m_lblMatching != null)
        {
            if (m_lblMatching.text == TextManager.GetString("UI231025"))
            {
                PromptType textType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                textType.layer = 3;
                textType.title = TextManager.GetUIString("UI30108");
                textType.content = TextManager.GetUIString("UI231022");
                textType.style = PromptType.Style.CANCEL;
                textType.callback_ok = CrossServerMatchManager.CrossServerTeamMatchCancel;
                SystemPrompt.Show(textType, TextManager.GetString("UI10075"), TextManager.GetString("UI10074"));
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_TEAM, 0, m_rewardID, m_Level);
            }
        }
    }


    /// <summary>
    /// Every close path in OnClick ends here.
    /// </summary>
    private void OnClickCloseBtnHandler()
    {
        GUIManager.DestroyView<CreateTeamPanel>();
    }
    /// <summary>
    /// Shows the player's own portrait in the leader slot. The sprite index is 2 × job, minus 1
    /// when the model's sex is 1: job 3 gives "pic_5" for sex 1 and "pic_6" otherwise. SetMember
    /// uses the same formula for members.
    /// </summary>
    public void SetLeader()
    {
        m_leader.isEnabled = false;
        m_add.gameObject.SetActive(false);
        m_leaderPic.gameObject.SetActive(true);

        if (ObjectManager.mRole == null)
        {
            return;
        }

        string str = ObjectManager.mRole.mstrModel;
        if (str != null)
        {
            ModelInfo info = RoleConfigManager.GetModelInfo(str);
            if (info != null)
            {
                if (info.iSex == 1)
                {
                    m_leaderPic.spriteName = "pic_" + (((2 * info.iJob) - 1));
                }
                else
                {
                    m_leaderPic.spriteName = "pic_" + (2 * info.iJob);
                }
            }
        }
    }
    /// <summary>
    /// Lays out the two member slots for 0, 1 or 2 entries in m_teamMemberInfo; any other count
    /// changes nothing. Filled slots show the portrait and are enabled. Empty slots show the add
    /// sign and are disabled only while the send label differs from its idle text, that is, while
    /// the recruit cooldown runs, so an idle empty slot stays clickable for recruiting.
    /// </summary>
    public void SetMember()
    {
        if (m_teamMemberInfo == null || (m_teamMemberInfo != null && m_teamMemberInfo.Count == 0))
        {
            g_member1 = false;
            g_member2 = false;
            if (!m_sendMsgLb.text.Equals(TextManager.GetUIString("UISentence0029")))//UISentence0029 发消息到国家
            {
                m_member1.isEnabled = false;
                m_member2.isEnabled = false;
            }
            m_add1.gameObject.SetActive(true);
            m_memberPic1.gameObject.SetActive(false);

            m_add2.gameObject.SetActive(true);
            m_memberPic2.gameObject.SetActive(false);

        }

        if (m_teamMemberInfo != null && m_teamMemberInfo.Count == 1)
        {
            g_member1 = true;
            m_member1.isEnabled = true;
            g_member2 = false;
            if (!m_sendMsgLb.text.Equals(TextManager.GetUIString("UISentence0029")))//UISentence0029 发消息到国家
            {
                m_member2.isEnabled = false;
            }
            m_add1.gameObject.SetActive(false);
            m_memberPic1.gameObject.SetActive(true);

            // Same portrait formula as SetLeader: job 2 gives "pic_3" when sex is 1 and "pic_4"
            // otherwise.
            m_memberPic1.spriteName = string.Format("pic_{0}", m_teamMemberInfo[0].job * 2 + (m_teamMemberInfo[0].sex == 1 ? -1 : 0));

            m_add2.gameObject.SetActive(true);
            m_memberPic2.gameObject.SetActive(false);
        }

        if (m_teamMemberInfo != null && m_teamMemberInfo.Count == 2)
        {
            g_member1 = true;
            m_member1.isEnabled = true;
            g_member2 = true;
            m_member2.isEnabled = true;

            m_add1.gameObject.SetActive(false);
            m_memberPic1.gameObject.SetActive(true);
            m_memberPic1.spriteName = string.Format("pic_{0}", m_teamMemberInfo[0].job * 2 + (m_teamMemberInfo[0].sex == 1 ? -1 : 0));

            m_add2.gameObject.SetActive(false);
            m_memberPic2.gameObject.SetActive(true);
            m_memberPic2.spriteName = string.Format("pic_{0}", m_teamMemberInfo[1].job * 2 + (m_teamMemberInfo[1].sex == 1 ? -1 : 0));
        }
    }
    /// <summary>
    /// Static handler for a new team record; it works whether or not the panel is open. A drop from
    /// some members to none resets the level, ready names and member list, sends team sub-command 8
    /// with 1 and clears assist data. It also closes both fast functions and the assist panel, and
    /// disables apply on an open type 2 panel. A change from none to some members sends sub-command
    /// 8 with 2. Only a leader goes on to rebuild the member list.
    /// </summary>
    public static void TeamChanger(BasicRec record)
    {
        if (record == null || record.List == null)
        {
            return;
        }


        if (record.List.Count == 0 && mTeamMemberNum > 0)//队伍解散
        {
            m_Level = 3;
            if (m_readyName == null || m_readyName.Length != 2)
            {
                return;
            }
            m_readyName[0] = string.Empty;
            m_readyName[1] = string.Empty;
            if ((null != m_teamMemberInfo) && (0 != m_teamMemberInfo.Count))
            {
                m_teamMemberInfo.Clear();
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 8, 1);
            if (TeamAssistPanel.m_TeamAssistList != null)
            {
                TeamAssistPanel.m_TeamAssistList.Clear();
            }

            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, -1);
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LEADER, -1);

            if (GUIManager.HasView<TeamAssistPanel>())
            {
                GUIManager.DestroyView<TeamAssistPanel>();
            }
            if (GUIManager.HasView<CreateTeamPanel>())
            {
                if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null)
                {
                    if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
                    {
                        GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetApplyEnable(false);
                    }
                }
            }
        }

        if (record.List.Count > 0 && mTeamMemberNum == 0)//解散以后组队
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 8, 2);//发送组队请求入伍标准
            if (TeamAssistPanel.m_TeamApplyList != null)
            {
                TeamAssistPanel.m_TeamApplyList.Clear();
            }

            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, -1);
            if (GUIManager.HasView<TeamAssistPanel>())
            {
                GUIManager.DestroyView<TeamAssistPanel>();
            }
        }
        //队伍人数标记
        mTeamMemberNum = record.List.Count;
        // mTeamMemberNum was updated before these early returns so the next call compares against
        // this record: sizes 3, 0, 2 run the dissolve branch and then the form branch.
        if (record.List.Count == 0)
        {
            return;
        }
        if (ObjectManager.mRole == null)
        {
            return;
        }
        if (Instance.Get<TeamMemRecord>() != null)
        {
            if (Instance.Get<TeamMemRecord>().Data != null)
            {
                if (Instance.Get<TeamMemRecord>().Data.Count > 0)
                {
                    if (Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName) == null)
                    {
                        return;
                    }
                    int i = Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName).teamDuty;
                    if (i == 1)
                    {
                        if (m_teamMemberInfo == null)
                        {
                            return;
                        }
                        m_teamMemberInfo.Clear();
                        // Copies every record entry except duty 1, the leader, so the list holds
                        // only the other members in record order; the first two map to slots one
                        // and two.
                        for (int j = 0; j < record.List.Count; j++)
                        {
                            TeamItemData rec = record.List[j] as TeamItemData;
                            if (rec.duty == 1)
                            {
                                continue;
                            }
                            TeamMemberInfo temp = new TeamMemberInfo();
                            temp.name = rec.name;
                            temp.country = rec.country;
                            temp.level = rec.level;
                            temp.guildname = rec.guildname;
                            temp.sex = rec.sex;
                            temp.job = rec.job;
                            m_teamMemberInfo.Add(temp);
                        }
                        // Drops the ready names of members no longer listed before the panel
                        // redraws.
                        ClearReadyName();
                        if (GUIManager.HasView<CreateTeamPanel>())
                        {
                            if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null)
                            {
                                if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
                                {
                                    GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetLeader();
                                    GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetMember();
                                    GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetApplyEnable(true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void SetApplyEnable(bool _flag)
    {
        m_apply.isEnabled = _flag;
    }

    public void SetNotice(bool _flag)
    {
        m_notice.gameObject.SetActive(_flag);
    }
    /// <summary>
    /// Marks a member ready. An empty name clears both slots, a null name does nothing, and any
    /// other name goes into the first free slot or is dropped when both slots are taken. No check
    /// is made for a name already held. An open type 2 panel then redraws the marks.
    /// </summary>
    public static void SetReady(string _name)
    {
        if (m_readyName == null || m_readyName.Length != 2)
        {
            return;
        }
        if (_name == null)
        {
            return;
        }
        if (_name == string.Empty)
        {
            m_readyName[0] = string.Empty;
            m_readyName[1] = string.Empty;
        }
        else if (m_readyName[0] == string.Empty)
        {
            m_readyName[0] = _name;
        }
        else if (m_readyName[1] == string.Empty)
        {
            m_readyName[1] = _name;
        }

        if (GUIManager.HasView<CreateTeamPanel>())
        {
            if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null)
            {
                if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
                {
                    GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").setReadyPic();
                }
            }
        }
    }

    /// <summary>
    /// Keeps a ready name only if it still belongs to a listed member; for example, ready ["A","B"]
    /// with members [A, C] becomes ["A",""]. An open type 2 panel then redraws the marks.
    /// </summary>
    public static void ClearReadyName()
    {
        if (m_readyName == null || m_readyName.Length != 2)
        {
            return;
        }
        if (null == m_teamMemberInfo)
        {
            return;
        }
        List<string> memberNames = new List<string>();
        for (int i = 0; i < m_teamMemberInfo.Count; i++)
        {
            memberNames.Add(m_teamMemberInfo[i].name);
        }
        if (!memberNames.Contains(m_readyName[0]))
        {
            m_readyName[0] = string.Empty;
        }
        if (!memberNames.Contains(m_readyName[1]))
        {
            m_readyName[1] = string.Empty;
        }

        if (GUIManager.HasView<CreateTeamPanel>())
        {
            if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null)
            {
                if (GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
                {
                    GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").setReadyPic();
                }
            }
        }

    }

    /// <summary>
    /// Shows mark one when the first member's name is in either ready slot, and mark two likewise
    /// for the second member. With one member mark two is hidden, and with none both are hidden.
    /// Counts above two leave the marks as they were.
    /// </summary>
    public void setReadyPic()
    {
        if (m_readyName == null || m_readyName.Length != 2)
        {
            return;
        }
        if (null == m_teamMemberInfo)
        {
            return;
        }
        if (0 == m_teamMemberInfo.Count)
        {
            m_ready1.gameObject.SetActive(false);
            m_ready2.gameObject.SetActive(false);
            return;
        }
        if (1 == m_teamMemberInfo.Count)
        {
            m_ready2.gameObject.SetActive(false);
            if (m_teamMemberInfo[0].name == m_readyName[0] || m_teamMemberInfo[0].name == m_readyName[1])
            {
                m_ready1.gameObject.SetActive(true);
            }
            else
            {
                m_ready1.gameObject.SetActive(false);
            }
            return;
        }
        if (2 == m_teamMemberInfo.Count)
        {
            if (m_teamMemberInfo[0].name == m_readyName[0] || m_teamMemberInfo[0].name == m_readyName[1])
            {
                m_ready1.gameObject.SetActive(true);
            }
            else
            {
                m_ready1.gameObject.SetActive(false);
            }

            if (m_teamMemberInfo[1].name == m_readyName[0] || m_teamMemberInfo[1].name == m_readyName[1])
            {
                m_ready2.gameObject.SetActive(true);
            }
            else
            {
                m_ready2.gameObject.SetActive(false);
            }
        }
    }



    /// <summary>
    /// Drops the widget references and clears the reward list. The static team, ready and cooldown
    /// state is kept for the next instance.
    /// </summary>
    public override void OnDestroy()
    {
        m_closeBtn = null;
        m_enterBtn = null;
        m_leaveBtn = null;
        m_hardestBtn = null;
        m_leader = null;
        m_member1 = null;
        m_member2 = null;
        m_sendMsg = null;
        m_apply = null;
        m_help = null;
        m_leaderPic = null;
        m_add = null;
        m_add1 = null;
        m_add2 = null;
        m_memberPic1 = null;
        m_memberPic2 = null;
        m_normalPic = null;
        m_hardPic = null;
        m_hardestPic = null;
        m_map = null;
        m_notice = null;
        m_ready1 = null;
        m_ready2 = null;
        m_titleLb = null;
        m_LevelD = null;
        m_TimeD = null;
        m_WeekD = null;
        m_ResetD = null;
        m_EnterLb = null;
        m_sendMsgLb = null;
        m_TeamReward_Grid = null;
        if(null != m_item)
        {
            m_item.Clear();
        }
        base.OnDestroy();
    }
}
