/*
 * Handles server messages for the treasure-seeking map match and the cross-server team match. Each
 * listener reads a logic type from slot 1 and a sub id from slot 2, then walks the remaining slots
 * in the order that case expects. It updates panels, quick-function countdowns and the shared
 * bIsTeamCrossServer flag. Go-to messages raise a confirm dialog whose OK handler closes the match
 * entries and asks CrossServerManager to switch connection. The cancel methods send the matching
 * custom command and reset local state.
 */
using UnityEngine;
using ZenvaLor.Interface;
using System.Collections.Generic;
using SysUtils;

/// <summary>
/// 匹配相关
/// 取消匹配
/// 服务器匹配回来请求跳转申请
/// </summary>
public class CrossServerMatchManager
{
    /// <summary>
    /// Set to true on a team-match reply, on a team room-state message and on confirming the team
    /// jump. Set back to false on exit-room and on team-match cancel.
    /// </summary>
    public static bool bIsTeamCrossServer = false;
    private enum TREASURE_ENTRY_TYPE
    {
        DIG_TREASURE_ENTRY = 1,    //寻宝需求
        DIG_TREASURE_CONTINUE = 2,    //防止间断
    }

    //匹配状态--多个系统混用，匹配人数
    public enum MapMatch_STATE_ENUM
    {
        CVC_STATE_NO_APPLY,     //未报名
        CVC_STATE_APPLY_ING,    //已报名
        CVC_STATE_MATCHING,     //匹配中
        CVC_STATE_TRANS_ING,    //传输中
        CVC_STATE_FIGHT_ING,    //战斗中
    }
    //这里为了防止服务器发错包，与服务器枚举顺序方式不对应，服务器发消息过来会报错
    public enum S2C_CORSSSERVER_ROOM
    {
        S2C_TEAM_PLAYER_DEAD ,     // 玩家死亡后移到墓碑
        S2C_TEAM_BOSS_DEADING ,   // boss是否能攻击
        S2C_TEAM_EXIT_ROOM ,      // 退出跨服挖宝队伍
        S2C_TEAM_ROOM_STAT ,      // 挖宝比赛伤害排行榜数据
        S2C_TEAM_BOSS_DEAD ,      // 跨服挖宝boss死了
        S2C_TEAM_SHOW_ACCOUNT_PANEL , //显示（战胜、失败）奖励界面，展示奖励物品，界面
        CROSS_DIG_TREASURE_AUTO_GOTO = 7,  //跨服挖宝自动逛起点
    }
    //请求的跳转服，由类型改子操作（否则实例转化报错）
    public enum C2S_ROOM
    {
        CROSS_TEAM_SCENE_EXIT = 1,   //退出跨服挖宝队伍
        CROSS_TEAM_SCENE_CURRENT_LOCATION_REVIVE = 2,  //原地复活
        CROSS_TEAM_REVIVE = 3, //回死亡点复活
        CROSS_TEAM_MAP = 4, //跨服回主城
    }

    //请求跳转服指令
    public enum C2S_TeamCrossServer
    {
        C2S_TEAM_CROSS_SERVER_IN = 0,
        C2S_TEAM_CROSS_SERVER_TIME = 1,
        C2S_TEAM_CROSS_SERVER_CANCLE_IN = 2,
    }

    //跳转服返回指令
    public enum S2C_TeamCrossServer
    {
        C2S_TEAM_CROSS_SERVER_IN = 0,  //队伍匹配服务器返回
        C2S_TEAM_CROSS_SERVER_GOTO = 1, //到时间切图了
        C2S_TEAM_CROSS_SERVER_CANCLE_IN = 2,  //取消跨服匹配回来信息
        C2S_TEAM_CROSS_IS_AUTO_ENTRY = 3, //跨服挖宝是否自动匹配
    }

    //匹配场取消匹配的结果
    private enum MATCH_RESULT
    {
        CANCEL = 0,
        FAILED = 1,
    }

    //MapMatch-跨服挖宝。通过不同消息体 以及不同的枚举值，区分两个不同的消息
    public enum S2C_MapMatch_Msg
    {
        S2C_CVCWAR_ROOM_STATE = 1,
        S2C_CVCWAR_APPLY_SUCCESS = 2,
        S2C_CVCWAR_APPLY_CANCEL = 3,
        S2C_CVCWAR_MATCH_SUCCESS = 4,
    }

    /// <summary>
    /// Slot 0 is never read here. Anything other than the two handled logic types is ignored.
    /// </summary>
    public static void OnMapMatchListener(VarList args)
    {
        int index = 1;
        int logicType = args.GetInt(index++);

        
        int id = 1;
        //获取是组队跨服状态
        if (logicType == (int)CustomEventIDConstDefine.EventID.EventID_MapMatch)
        {
            id = args.GetInt(index++);
            S2C_TeamCrossServer ccsRoom = (S2C_TeamCrossServer)id;
            switch (ccsRoom)
            {
                //切到跨服匹配服务器 取消匹配是否有用
                case S2C_TeamCrossServer.C2S_TEAM_CROSS_SERVER_IN:
                    // The remaining time arrives in milliseconds and is truncated to seconds, so
                    // 90500 becomes 90. It is applied only while matching and positive.
                    long endtime = args.GetInt64(index++);  //剩余时间
                    MapMatch_STATE_ENUM curValue = (MapMatch_STATE_ENUM)args.GetInt(index++);
                    if (curValue == MapMatch_STATE_ENUM.CVC_STATE_MATCHING)
                    {
                        if (endtime > 0)
                        {
                            int etime = (int)(endtime / 1000);
                            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.MapMatch, etime);
                            TreasurySeekingPanel TreasurySeekingPanelView = GUIManager.GetViewRuning<TreasurySeekingPanel>("TreasurySeekingPanel");
                            if (TreasurySeekingPanelView != null)
                            {
                                TreasurySeekingPanelView.SetMatchCountDownTime(etime);
                            }
                        }
                    }

                    break;
                //请求回到主服
                case S2C_TeamCrossServer.C2S_TEAM_CROSS_SERVER_GOTO:
                    OnRemindUseEnterServer();
                    TreasurySeekingPanel.IsNeedPlayCombineEffect = true;
                    break;
                //玩家主动取消收到回复
                case S2C_TeamCrossServer.C2S_TEAM_CROSS_SERVER_CANCLE_IN:
                    int result = args.GetInt(index++);
                    MATCH_RESULT cResult = (MATCH_RESULT)result;
                    // FAILED first checks that the activity is open and that the player has the
                    // item. Each failed check shows a tip and returns before the three extra slots
                    // are read.
                    if (cResult == MATCH_RESULT.FAILED)
                    {
                        if (!TreasurySeekingCfg.IsTreasureSeekingOpen())  //活动开启状态校验
                        {
                            SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking9"), PromptType.Style.OK);
                            return;
                        }

                        if (!TreasurySeekingCfg.IsHaveTreasureItem())  //物品是否足够校验
                        {
                            SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking10"), PromptType.Style.OK);
                            return;
                        }
                        int nSelectIndex = args.GetInt(index++);
                        int nSelectType = args.GetInt(index++);
                        string playBackID = args.GetString(index++);
                        // These three values become okParam for ConfirmExpandMatch, in the order
                        // index, type, id.
                        object[] paramData = new object[] { nSelectIndex, nSelectType, playBackID };
                        SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UITreasurySeeking4"), PromptType.Style.CANCEL,
                            ConfirmExpandMatch, paramData);
                    }
                    else if (cResult == MATCH_RESULT.CANCEL)
                    {
                        TreasurySeekingPanel TreasurySeekingPanelView = GUIManager.GetViewRuning<TreasurySeekingPanel>("TreasurySeekingPanel");
                        if (TreasurySeekingPanelView != null)
                        {
                            TreasurySeekingPanelView.CancelTeamMatch();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        else if (logicType == (int)CustomEventIDConstDefine.EventID.EventID_CVC)
        {
            id = args.GetInt(index++);
            //原跨服逻辑。寻宝地图，先创建房间，在参加寻宝活动时，会在寻宝地图(挖宝地图)
            S2C_CORSSSERVER_ROOM ccsRoom = (S2C_CORSSSERVER_ROOM)id;
            switch (ccsRoom)
            {
                case S2C_CORSSSERVER_ROOM.S2C_TEAM_ROOM_STAT:
                    // Layout for this message: slot 3 is skipped, 4 is the remaining milliseconds,
                    // 5 is the team duty, 6 is skipped and 7 is the combine flag.
                    index++;
                    // Converts the remaining milliseconds into an absolute Time.time deadline;
                    // 30000 ms at Time.time 100 gives 130.
                    MapMatchCrossServerPanel.end_time = Time.time + (float)args.GetInt64(index++) / 1000;
                    if (GUIManager.HasView<MapMatchCrossServerPanel>()  && GUIManager.GetViewRuning<MapMatchCrossServerPanel>("MapMatchCrossServerPanel") != null)
                    {
                        GUIManager.GetViewRuning<MapMatchCrossServerPanel>("MapMatchCrossServerPanel").timeLeft();
                    }
                    int newTeamDuty = args.GetInt(index++);
                    index++;
                    int curValue = args.GetInt(index++);
                    if (curValue == 1)
                    {
                        TreasurySeekingPanel.PlayTreasureCombineEffect();
                    }
                    TreasurySeekingPanel.SetCrossTeamDuty(newTeamDuty);
                    break;
                case S2C_CORSSSERVER_ROOM.S2C_TEAM_BOSS_DEADING:
                    // Integer division truncates, so 4999 ms gives a 4-second countdown. Any open
                    // CountDownPanel is destroyed first so the new data takes effect.
                    int time = (args.GetInt(index++) / 1000);
                    if (GUIManager.HasView<CountDownPanel>()) GUIManager.DestroyView<CountDownPanel>();
                    GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(
                        time, true, 0, string.Empty, null));
                    break;
                case S2C_CORSSSERVER_ROOM.S2C_TEAM_PLAYER_DEAD:
                    MapMatchDeathCountDown.StartCountDown(CVCWarCfg.GetReviveTime());
                    break;
                //无论是自动还是手动从独立活动里调起
                case S2C_CORSSSERVER_ROOM.CROSS_DIG_TREASURE_AUTO_GOTO:
                    // Two floats give the point the auto-seek should return to.
                    float hangup_x = args.GetFloat(index++);
                    float hangup_y = args.GetFloat(index++);
                    TreasurySeekingPanel.ShowAutoSeekingPrompt(true);
                    TreasurySeekingPanel.ResetHangupPosition(hangup_x, hangup_y);
                    break;
                default:
                    break;
            }
        }
    }

    //报名匹配成功，是否同意参加
    private static void ConfirmExpandMatch(PromptType data)
    {
        if (data.okParam != null)
        {
            object[] paramData = (object[])data.okParam;
            if (paramData != null && paramData.Length >= 3)
            {
                TreasurySeekingPanel.ExpandMatch((int)paramData[0], (eTeamMatchType)((int)paramData[1]), (string)paramData[2]);
            }
        }
    }


    /// <summary>
    /// 跨服组队匹配
    /// </summary>
    /// <param name="args"></param>
    public static void OnCorssServerTeamMatchListener(VarList args)
    {
        int index = 1;
        int logicType = args.GetInt(index++);
        int id = 1;
        if (logicType == (int)CustomEventIDConstDefine.EventID.EventID_CrossServerMatch)
        {
            id = args.GetInt(index++);
            S2C_TeamCrossServer ccsRoom = (S2C_TeamCrossServer)id;       //只有一个匹配值
            switch (ccsRoom)
            {
                //跳转到跨服器（取消匹配）
                case S2C_TeamCrossServer.C2S_TEAM_CROSS_SERVER_IN:
                    CreateTeamPanel createPanel = GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel");
                    if (createPanel != null)
                    {
                        createPanel.m_lblMatching.text = TextManager.GetString("UI231025"); //正在匹配战斗

                    }
                    bIsTeamCrossServer = true;
                    long endtime = args.GetInt64(index++);
                    MapMatch_STATE_ENUM curValue = (MapMatch_STATE_ENUM)args.GetInt(index++);
                    if (curValue == MapMatch_STATE_ENUM.CVC_STATE_MATCHING)
                    {
                        if (endtime > 0)
                        {
                            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerMatch, (int)(endtime / 1000));
                        }
                    }

                    break;
                //匹配回来弹出跳转，什么时候OnChangeConnectServer界面响应
                case S2C_TeamCrossServer.C2S_TEAM_CROSS_SERVER_GOTO:
                    OnRemindUseEnterCrossServerTeam();
                    break;

                default:
                    break;
            }
        }
        else if (logicType == (int)CustomEventIDConstDefine.EventID.EventID_CrossServer)     //房间消息
        {
            id = args.GetInt(index++);
            S2C_CORSSSERVER_ROOM ccsRoom = (S2C_CORSSSERVER_ROOM)id;
            switch (ccsRoom)
            {
                // 跨服准备战斗
                case S2C_CORSSSERVER_ROOM.S2C_TEAM_ROOM_STAT:
                    // Skipping keeps index in step, but the time below is read from absolute slot
                    // 4 instead.
                    index++;  //略过index 3(1逻辑类型，2模块号，3子进程号)
                    if (GUIManager.HasView<CreateTeamPanel>())
                    {
                        GUIManager.DestroyView<CreateTeamPanel>();
                    }
                    bIsTeamCrossServer = true;
                    TeamWorkTimePanel.end_time = Time.time + (float)args.GetInt64(4) / 1000;//4 时间
                    if (GUIManager.HasView<TeamWorkTimePanel>() && GUIManager.GetViewRuning<TeamWorkTimePanel>("TeamWorkTimePanel") != null)
                    {
                        GUIManager.GetViewRuning<TeamWorkTimePanel>("TeamWorkTimePanel").timeLeft();
                    }
                    
                    break;

                case S2C_CORSSSERVER_ROOM.S2C_TEAM_SHOW_ACCOUNT_PANEL:
                    List<TeamWorkRewardInfo> teamWorkRewardList = new List<TeamWorkRewardInfo>();
                    // Slot 9 counts value slots, not rewards: each reward takes a string then an
                    // int from slot 10 onward. A count of 4 gives two rewards, read from slots
                    // 10–13.
                    int kNumStartIndex = 9;  //物品数量

                    for (int i = 0; i < args.GetInt(9) / 2; i++)
                    {
                        TeamWorkRewardInfo rewardInfo = new TeamWorkRewardInfo();
                        rewardInfo.type = args.GetString(++kNumStartIndex);
                        rewardInfo.num = args.GetInt(++kNumStartIndex);
                        teamWorkRewardList.Add(rewardInfo);
                    }

                    // Slot 3 is the win flag. On a win, slots 4–8 carry time cost, normal kills,
                    // main kills, the main total and boss kills.
                    if (args.GetInt(3) == 1)   //3 是否胜利(1胜利，0失败)
                    {
                        TeamWorkWinPanel.m_TeamWorkWinRewardList = teamWorkRewardList;
                    }
                    else
                    {
                        TeamWorkFailPanel.m_TeamWorkFailRewardList = teamWorkRewardList;
                    }

                    //战斗结束，关闭计时
                    if (GUIManager.HasView<TeamWorkTimePanel>())
                    {
                        GUIManager.DestroyView<TeamWorkTimePanel>();
                    }
                    if (args.GetInt(3) == 1)
                    {
                        // Either result panel already open blocks both, so only one result is
                        // shown per battle.
                        if (!GUIManager.HasView<TeamWorkWinPanel>() && !GUIManager.HasView<TeamWorkFailPanel>())
                        {
                            GUIManager.ShowView<TeamWorkWinPanel>(new TeamWorkWinResult() { timecost = args.GetInt(4), normalKill = args.GetInt(5), mainKill = args.GetInt(6), mainAll = args.GetInt(7), bossKill = args.GetInt(8) });
                        }
                    }
                    else
                    {
                        if (!GUIManager.HasView<TeamWorkFailPanel>() && !GUIManager.HasView<TeamWorkWinPanel>())
                        {
                            GUIManager.ShowView<TeamWorkFailPanel>();
                        }
                    }


                    break;
                //死亡
                case S2C_CORSSSERVER_ROOM.S2C_TEAM_PLAYER_DEAD:
                    TeamDeathCountDown.StartCountDown(CVCWarCfg.GetReviveTime());
                    break;
                //退出房间
                case S2C_CORSSSERVER_ROOM.S2C_TEAM_EXIT_ROOM:
                    bIsTeamCrossServer = false;
                    break;
                default:
                    break;
            }
        }
    }

    //跨服队伍复活
    public static void TeamReqRevive()
    {
        // Sends a single argument, 2, under the team-member header.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_TEAM_MEMBER, new object[] { 2 });
    }
    public static void MapMatchReqRevive()
    {
    }

    //二次提示跨服，暂用该套设计，剥离其他可能受寻宝提示框影响的系统；这个设计也有点暴力的不严谨，如果有第二条线并行，会受影响
    public static void OnRemindUseEnterServer()
    {
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
        data.layer = 3;
        data.title = TextManager.GetUIString("UI30108");  //提示
        data.content = TextManager.GetUIString("UI231026");  //是否进入跨服战斗
        data.style = PromptType.Style.CANCEL;
        data.callback_ok = OnSureCrossServer;
        SystemPrompt.Show(data, TextManager.GetString("UIBattlefield022"), TextManager.GetString("UIBattlefield024"));
    }
    /// <summary>
    /// Passing -1 closes both map-match quick entries before the server switch is attempted.
    /// </summary>
    public static void OnSureCrossServer(PromptType data = null)
    {
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.MapMatch, -1);
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.MapMatchEnter, -1);
        CrossServerManager.OnChangeConnectServer();   //确定点击，判断是否跳转
    }

    public static void OnRemindUseEnterCrossServerTeam()
    {
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
        data.layer = 3;
        data.title = TextManager.GetUIString("UI30108");  //提示
        data.content = TextManager.GetUIString("UI231026");  //是否进入跨服战斗
        data.style = PromptType.Style.CANCEL;
        data.callback_ok = OnSureCrossServerTeam;
        SystemPrompt.Show(data, TextManager.GetString("UIBattlefield022"), TextManager.GetString("UIBattlefield024"));
    }
    /// <summary>
    /// Same as OnSureCrossServer for the team entries, and it also marks the player as in a
    /// cross-server team.
    /// </summary>
    public static void OnSureCrossServerTeam(PromptType data = null)
    {
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerMatch, -1);
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerEnter, -1);
        bIsTeamCrossServer = true;
        CrossServerManager.OnChangeConnectServer();   //确定点击，判断是否跳转
    }

    //寻宝
    public static void MapMatchCancel(PromptType data = null)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MATCH_STOREHOUSE, new object[] { 2 });
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.MapMatch, -1);
    }
    /// <summary>
    /// Besides the cancel command, it clears the team flag and restores the create-team panel's
    /// matching label.
    /// </summary>
    public static void CrossServerTeamMatchCancel(PromptType data = null)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_TEAM, new object[] { 2 });
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerMatch, -1);
        bIsTeamCrossServer = false;
        CreateTeamPanel createPanel = GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel");
        if (createPanel != null)
        {
            createPanel.m_lblMatching.text = TextManager.GetUIString("UI231024");

        }

    }
    /// <summary>
    /// True only when the current scene's function type is exactly "DigTreasureWarScene".
    /// </summary>
    public static bool IsMapMacth()    //针对大场景也用
    {
        return (GameSceneManager.sceneFuncType == "DigTreasureWarScene");
    }
}
