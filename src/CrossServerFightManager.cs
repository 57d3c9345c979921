/*
 * Client-side handler for the cross-server team fight: it turns server messages into calls on
 * static callback lists, popup prompts and shortcut timers, and sends the team requests.
 * CrossServerFightListen and OnResolveBattleInfo read a message id and sub-type from a VarList.
 * They either decode a few fields themselves or pass the list and the next read position to
 * listeners that UI code registers on the static UserDelegate fields. Request methods send custom
 * messages under two headers, one for team management and one for team status, and the receive
 * paths read text fields back in the same wide or plain form. Config helpers read statue, award,
 * icon and time tables and fall back to empty, zero or null when a table is not loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

/// <summary>
/// Plain data record for one team member; nothing in this class fills or reads it.
/// </summary>
public class SentaiMember
{
    public string strName;
    public string strGuildName;
    public int nSex;
    public int nJob;
    public bool bCaptain;
    public int nIndex;
    public bool bOnline;

    public SentaiMember()
    {
    }

    /// <summary>
    /// Parameter order differs from field order: captain comes second and guild name third, so
    /// positional calls must follow this signature rather than the field list.
    /// </summary>
    public SentaiMember(string name, bool captain, string guildName, int sex, int job, int index, bool online)
    {
        strName = name;
        strGuildName = guildName;
        nIndex = index;
        nSex = sex;
        nJob = job;
        bCaptain = captain;
        bOnline = online;
    }
}

public class CrossServerFightManager
{
    /// <summary>
    /// Sub-ids sent after the CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE header by the team request methods
    /// below.
    /// </summary>
    public enum C2SCreatTeam
    {
        CS_SUB_QUERY_UNIT = 1,      //查询所属队伍          
        CS_SUB_CREATE_UNIT = 2,     //创建战队
        CS_SUB_UNIT_INVITE = 3,      //邀请队友
        CS_SUB_FIRE_PLAYER = 4,     //开除队员
        CS_SUB_RESPONSE_INVITE = 5, //回复邀请
        CS_SUB_QUIT_UNIT = 6,       //退队
        CS_SUB_CHANGE_POS = 7,      //调整队员顺序
        CS_SUB_SEARCH_MEMBER = 8,   //搜索队员
        CS_SUB_CHANGE_LEADER = 9,   //更换队长

    }

    /// <summary>
    /// Sub-ids sent after the CLIENT_CUSTOMMSG_CROSS_UNIT_MEMBER header; unlike the management
    /// requests, no extra 0 follows them.
    /// </summary>
    public enum C2STeamStat
    {
        CS_SUB_LEAGUE_QUERY = 1,      //查询战队状态
        CS_SUB_LEAGUE_PREPARE = 2,
        CS_SUB_LEAGUE_CANCEL_PREPARE = 3,
        CS_SUB_LEAGUE_STATUS = 4,
        CS_SUB_VISIT_UNIT_STATUE = 5,
        CS_SUB_T0_VISIT = 6,
    }
    
    /// <summary>
    /// Sub-types read from message 2019 in CrossServerFightListen; a value not listed here matches
    /// no case and the message is dropped.
    /// </summary>
    public enum SCCreatTeam
    {
        SC_SUB_QUERY_UNIT = 1,      //返回请求结果
        SC_SUB_CREATE_UNIT = 2,     //创建战队返回结果
        SC_SUB_RECEIVE_INVITE = 3,      //接收队友邀请
        SC_SUB_ADD_MEMBER = 4,      //添加成员
        SC_SUB_REMOVE_MEMBER = 5,   //移除成员
        SC_SUB_QUIT_UNIT = 6,   //退队成功
        SC_SUB_SEARCH_MEMBER = 7,      //返回搜索结果
    }

    /// <summary>
    /// Sub-types read from message 2020 in CrossServerFightListen.
    /// </summary>
    public enum SCTeamStat
    {
        SC_SUB_LEAGUE_QUERY = 1,      //返回战队状态
        SC_SUB_PREPARE = 2,   //准备状态返回
        SC_SUB_CANCEL = 3,      //取消准备返回
        SC_SUB_OPPONENT = 4,
        SC_SUB_QUERY_STATUS = 5,
        SC_SUB_ACTION_STATUS = 6,   //活动状态
        SC_SUB_T0_VISIT = 7, //跳转到战队状态
    }

    /// <summary>
    /// UI code adds listeners to these lists, and CrossServerFightListen invokes them with the
    /// decoded payload; most receive the VarList and the index of the first unread field.
    /// </summary>
    public static UserDelegate queryUnitCallBack = new UserDelegate();
    public static UserDelegate createUnitCallBack = new UserDelegate();
    public static UserDelegate addMemberCallBack = new UserDelegate();
    public static UserDelegate removeMemberCallBack = new UserDelegate();
    public static UserDelegate quitUnitCallBack = new UserDelegate();
    public static UserDelegate searchMemberCallBack=new UserDelegate();
    public static UserDelegate guildMemberListCallBack = new UserDelegate();
    public static UserDelegate queryLeagueCallBack = new UserDelegate();
    public static UserDelegate prepareCallBack = new UserDelegate();
    public static UserDelegate cancelPrepareCallBack = new UserDelegate();
    public static UserDelegate queryTeamRankCallBack = new UserDelegate();

    /// <summary>
    /// Holds a full copy of the last opponent message, header fields included, so readers must skip
    /// the message id and sub-type at the front.
    /// </summary>
    public static VarList CrossServerFightTeamInfo;

    /// <summary>
    /// Removes the listeners from all eleven callback lists, so any panel that registered must
    /// register again before it receives further replies.
    /// </summary>
    public static void Clear()
    {
        if (null != queryUnitCallBack)
            queryUnitCallBack.ClearCalls();

        if (null != createUnitCallBack)
            createUnitCallBack.ClearCalls();

        if (null != addMemberCallBack)
            addMemberCallBack.ClearCalls();

        if (null != removeMemberCallBack)
            removeMemberCallBack.ClearCalls();

        if (null != quitUnitCallBack)
            quitUnitCallBack.ClearCalls();

        if (null != searchMemberCallBack)
            searchMemberCallBack.ClearCalls();

        if (null != guildMemberListCallBack)
            guildMemberListCallBack.ClearCalls();

        if (null != queryLeagueCallBack)
            queryLeagueCallBack.ClearCalls();

        if (null != prepareCallBack)
            prepareCallBack.ClearCalls();

        if (null != cancelPrepareCallBack)
            cancelPrepareCallBack.ClearCalls();

        if (null != queryTeamRankCallBack)
            queryTeamRankCallBack.ClearCalls();
    }

    /// <summary>
    /// Result of GetCompetitionStat, derived from the configured start and end times of day.
    /// </summary>
    public enum CrossServerFightCompetitionStat
    {
        NoStatr = 1,
        InPlay = 2,
        End = 3,
    }


    /// <summary>
    /// Entry point for team replies: slot 0 is skipped, the message id is at 1, the sub-type at 2,
    /// and the payload starts at 3. Each decoded field advances index, so callbacks given index
    /// continue exactly where this method stopped reading.
    /// </summary>
    public static void CrossServerFightListen(VarList args)
    {
        int index = 1;
        int msgId = args.GetInt(index++);
        int subMsg = 0;

        if (msgId == 2019)
        {
            subMsg = args.GetInt(index++);
            SCCreatTeam msg = (SCCreatTeam)subMsg;
            switch (msg)
            {
                case SCCreatTeam.SC_SUB_QUERY_UNIT:
                    if (null != queryUnitCallBack)
                        queryUnitCallBack.ExecuteCalls(new object[] { args, index});
                    break;

                case SCCreatTeam.SC_SUB_CREATE_UNIT:
                    // For a create reply the team name is read as a wide string at position 3 and
                    // the border as a plain string at 4, matching how RequestCreateTeam encodes
                    // them.
                    string name = args.GetWideStr(index++);
                    string tBorder = args.GetString(index++);
                    if (null != createUnitCallBack)
                        createUnitCallBack.ExecuteCalls(new object[] { name, tBorder});
                    break;

                case SCCreatTeam.SC_SUB_RECEIVE_INVITE:
                    string strName = args.GetWideStr(index++);
                    string strTeamName = args.GetWideStr(index++);
                    // Invites raise a prompt here instead of reaching a callback list, so they are
                    // handled even when no panel is listening.
                    PopReceiveInvite(strName, strTeamName);
                    break;

                 case SCCreatTeam.SC_SUB_ADD_MEMBER:
                    if (null != addMemberCallBack)
                        addMemberCallBack.ExecuteCalls(new object[] { args, index });
                    break;

                 case SCCreatTeam.SC_SUB_REMOVE_MEMBER:
                    // Only the removed member's index is passed on, not the VarList.
                    int nIndex = args.GetInt(index++);
                    if (null != removeMemberCallBack)
                        removeMemberCallBack.ExecuteCalls(new object[] {nIndex});
                    break;

                 case SCCreatTeam.SC_SUB_QUIT_UNIT:
                    // Quit carries no payload, so listeners are called with no arguments.
                    if (null != quitUnitCallBack)
                        quitUnitCallBack.ExecuteCalls();
                    break;

                 case SCCreatTeam.SC_SUB_SEARCH_MEMBER:
                    if (null != searchMemberCallBack)
                        searchMemberCallBack.ExecuteCalls(new object[] { args, index });
                    break;

            }

     

        }
        else if (msgId == 403)
        {
            // Message 403 is shared with other features; only sub-type 7 is used here and every
            // other sub-type is ignored.
            subMsg = args.GetInt(index++);
            if (subMsg == 7)
            {//收到战队人员列表
                if (null != guildMemberListCallBack)
                    guildMemberListCallBack.ExecuteCalls(new object[] { args, index });
            }
        }
            
        else if (msgId == 2020)
        {
            subMsg = args.GetInt(index++);

            SCTeamStat msg = (SCTeamStat)subMsg;
            switch (msg)
            {
                case SCTeamStat.SC_SUB_LEAGUE_QUERY:
                    if (null != queryLeagueCallBack)
                        queryLeagueCallBack.ExecuteCalls(new object[] { args, index });
                    break;

                case SCTeamStat.SC_SUB_PREPARE:
                    if (null != prepareCallBack)
                        prepareCallBack.ExecuteCalls(new object[] { args, index });
                    break;

                case SCTeamStat.SC_SUB_CANCEL:
                    if (null != cancelPrepareCallBack)
                        cancelPrepareCallBack.ExecuteCalls(new object[] { args, index });
                    break;

                case SCTeamStat.SC_SUB_OPPONENT:
                    // Stores a fresh list from VarList.GetVarList filled with the whole message,
                    // replacing any previous copy; index is not passed along.
                    CrossServerFightTeamInfo = VarList.GetVarList();
                    CrossServerFightTeamInfo.Copy(args);                   
                    break;

                case SCTeamStat.SC_SUB_QUERY_STATUS:
                    if (null != queryTeamRankCallBack)
                        queryTeamRankCallBack.ExecuteCalls(new object[] { args, index });
                    break;
                case SCTeamStat.SC_SUB_ACTION_STATUS:
                    // The activity phase is one int; ActionStatus maps it to shortcut states.
                    int nType = args.GetInt(index++);
                    ActionStatus(nType);
                    break;
                case SCTeamStat.SC_SUB_T0_VISIT:
                    GotoVisit();
                    break;
            }
        }
    }

    /// <summary>
    /// Maps the server's activity phase to the ready and match shortcuts. 0 passes -1 to both. 1
    /// passes 0 to ready and -1 to match. Any other value passes 0 to match and -1 to ready.
    /// Elsewhere in this class -1 is passed when a phase is left. QueryState then asks the server
    /// for fresh team state if the main panel is open.
    /// </summary>
    static void ActionStatus(int nType)
    {

        if (nType == 0)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerFightReady, -1);
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerFightMatch, -1);
        }
        else if (nType == 1)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerFightReady, 0);
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerFightMatch, -1);
        }
        else
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerFightMatch, 0); 
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CrossServerFightReady, -1);
        }

        QueryState();
        
    }

    /// <summary>
    /// Walks the player to the statue for the role's nation in the current scene; nothing happens
    /// when no role object exists yet.
    /// </summary>
    static void GotoVisit()
    {
        if (ObjectManager.mRole != null)     
        {
            Vector3 nPos = GetModelPosition(ObjectManager.mRole.Nation);
            // Auto-hangup is closed before pathfinding starts.
            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), nPos, 5.0f, null);
        }
    }

    /// <summary>
    /// Shows a yes or no prompt for a team invite. The team name rides in cancelParam so both
    /// buttons can send it back to the server.
    /// </summary>
    static void PopReceiveInvite(string strName, string strTeamName)
    {
        string title = TextManager.GetUIString("UI50022");
        string content = TextManager.GetString("UIBattlefield074",strName,strTeamName); 


        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.layer = 3;
        promptType.title = title;
        promptType.content = content;
        promptType.style = PromptType.Style.CANCEL;
        promptType.callback_ok = ConfirmResponseInviteOk;
        promptType.callback_cancel = ConfirmResponseInviteCancel;
        promptType.cancelParam = strTeamName;

        // If a system prompt is already on screen, the invite is answered at once with 0, the same
        // value the cancel button sends, and no second prompt is shown.
        if (GUIManager.HasView<SystemPrompt>())
        {
            ResponseInvite(0, strTeamName);
            return;
        }

        GUIManager.ShowView<SystemPrompt>(promptType);

    }

    /// <summary>
    /// The OK button answers 1; a null prompt sends nothing.
    /// </summary>
    static void ConfirmResponseInviteOk(PromptType data)
    {
        if (data == null)
            return;
        string strfTeamName = data.cancelParam as string;
        ResponseInvite(1, strfTeamName);
    }

    /// <summary>
    /// The cancel button answers 0 with the same team name.
    /// </summary>
    static void ConfirmResponseInviteCancel(PromptType data)
    {
        if (data == null)
            return;
        string strfTeamName = data.cancelParam as string;
        ResponseInvite(0, strfTeamName);
    }

    /// <summary>
    /// Sends the team status query only while the main panel is running, so phase changes refresh
    /// an open panel and send nothing otherwise.
    /// </summary>
    static void  QueryState()
    {
        
        CrossServerFightMainPanel view = GUIManager.
        GetViewRuning<CrossServerFightMainPanel>("CrossServerFightMainPanel");
        if (null != view)
        {
            QueryTeamStat();
        }
    }
    #region 竞技申请、排名、结算

    /// <summary>
    ///  判定是否为服务器跨服战
    /// </summary>
    public static bool IsCheckCrossFightScene()
    {
        return GameSceneManager.sceneFuncType == "BattleWarScene";
    }

    #region 竞技申请
    /// <summary>
    /// Battle sign-up messages keep their sub-type at position 2 and payload from 3. Sub-types
    /// other than the three handled ones are ignored.
    /// </summary>
    public static void OnResolveBattleInfo(VarList args)
    {
        int offset = 2;
        int subType = args.GetInt(offset++);
        switch (subType)
        {
            case (int)(PVPWarServerSubMsg.PVP_SERVER_OPEN_APPLY_SUCCEED):
                OnSignUpSucceed(args, offset);
                break;
            case (int)(PVPWarServerSubMsg.PVP_SERVER_ENTER_ROOM):
                OnReciveEnterRoom(args, offset);
                break;
            case (int)(PVPWarServerSubMsg.PVP_SERVER_APPLY_CANCEL_SUCCEED):
                OnReciveCannelApplySuccess(args, offset);
                break;
            default:
                break;
        }

    }
    // 收到取消报名成功
    private static void OnReciveCannelApplySuccess(VarList args, int p)
    {
        if (GUIManager.HasView<CrossServerFightMainPanel>())
        {
            int applyID = args.GetInt(p++);

            CrossServerFightMainPanel na = GUIManager.GetViewRuning<CrossServerFightMainPanel>("CrossServerFightMainPanel");

            if (na != null)
            {
                na.OnReciveCannelSucceed(applyID);
            }
        }
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CROSSFIGHT_APPLY, -1);
    }
    /// <summary>
    /// 收到报名阶段
    /// </summary>
    private static void OnSignUpSucceed(VarList args, int p)
    {
        if (!FastFunctionManager.GetFunctionActive(FastFunctionManager.FunctionType.CROSSFIGHT_ENTER))
        {
            int tAppID = args.GetInt(p++);
            int tTime = (int)args.GetInt64(p++);
            if (GUIManager.HasView<CrossServerFightMainPanel>())
            {
                CrossServerFightMainPanel na = GUIManager.GetViewRuning<CrossServerFightMainPanel>("CrossServerFightMainPanel");
                if (na != null)
                {
                    na.OnReciveBattleJoin(tAppID, CrossServerFightMainPanel.RegistrationPhase.SIGNUP, tTime / 1000);
                }
            }
            // The panel is told even for a zero or negative time, but the apply shortcut is only
            // set when time remains.
            if (tTime > 0)
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CROSSFIGHT_APPLY, tTime / 1000);
            }
        }

    }

    /// <summary>
    /// 收到进入战场时间
    /// </summary>
    private static void OnReciveEnterRoom(VarList args, int p)
    {
        //这里返回的vlaue 是战场对应的表现类型 CrossBattle
        int tAppID = args.GetInt(p++);

        // 进入战场入口开启时间，单位毫秒
        int tTime = (int)args.GetInt64(p++);
        // A positive time ends the apply shortcut and starts the enter shortcut, so the two are
        // not shown together.
        if (tTime > 0)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CROSSFIGHT_APPLY, -1);
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CROSSFIGHT_ENTER, tTime / 1000);
        }
        if (GUIManager.HasView<CrossServerFightMainPanel>())
        {
            CrossServerFightMainPanel na = GUIManager.GetViewRuning<CrossServerFightMainPanel>("CrossServerFightMainPanel");
            // Like sign-up, this path divides the time by 1000 before passing it to the shortcut
            // and panel.
            if (na != null)
            {
                na.OnReciveBattleJoin(tAppID, CrossServerFightMainPanel.RegistrationPhase.ENTERING, tTime / 1000);
            }
        }
        // 是否前往战场
        OnRemindUseEnterServer();
    }
    /// <summary>
    /// 询问玩家是否前往战场
    /// </summary>
    public static void OnRemindUseEnterServer()
    {
        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.layer = 3;
        promptType.title = TextManager.GetUIString("UI30108");
        promptType.content = TextManager.GetUIString("UIBattlefield021");
        promptType.style = PromptType.Style.CANCEL;
        promptType.callback_ok = OnSureCrossServer;
        SystemPrompt.Show(promptType, TextManager.GetString("UIBattlefield022"), TextManager.GetString("UIBattlefield024"));
    }

    /// <summary>
    /// The default null lets the prompt callback and direct callers share this method; both
    /// shortcuts get -1 before the connection switch.
    /// </summary>
    public static void OnSureCrossServer(PromptType data = null)
    {
        // 开启返回战场
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CROSSFIGHT_APPLY, -1);
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CROSSFIGHT_ENTER, -1);
        //通知登陆界面进入战场
        CrossServerManager.OnChangeConnectServer();
    }
    #endregion

    /// <summary>
    /// Team-management requests send the sub-id, then 0, then the arguments; player and team names
    /// go as wide strings to match the wide-string reads on the reply side.
    /// </summary>
    public static void RequestCreateTeam(string strTeamName,string strBorder)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
            (int)C2SCreatTeam.CS_SUB_CREATE_UNIT,
            0, WideString.ToWideString(strTeamName),strBorder);
    }

    public static void CallforFriend(string strnName)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
            (int)C2SCreatTeam.CS_SUB_UNIT_INVITE, 
            0, WideString.ToWideString(strnName));
    }

    public static void SearchFirend(string strnName)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
            (int)C2SCreatTeam.CS_SUB_SEARCH_MEMBER,
            0, WideString.ToWideString(strnName));
    }

    /// <summary>
    /// Sends the two member positions as plain ints in start, end order.
    /// </summary>
    public static void ChangeMemberIndex(int nStar, int nEnd)
    {

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
            (int)C2SCreatTeam.CS_SUB_CHANGE_POS,
            0,nStar, nEnd);
    }

    public static void QuitTeam()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
            (int)C2SCreatTeam.CS_SUB_QUIT_UNIT,
            0);
    }

    /// <summary>
    /// Sends the member index for the change-leader sub-id; the reply, if any, is not handled in
    /// CrossServerFightListen.
    /// </summary>
    public static void OverTeam(int nIndex)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE, (int)CrossServerFightManager.C2SCreatTeam.CS_SUB_CHANGE_LEADER,
            0, nIndex);
    }

    /// <summary>
    /// index is 1 to accept and 0 to decline, as the prompt callbacks pass it.
    /// </summary>
    public static void ResponseInvite(int index,string strTeamName)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
            (int)C2SCreatTeam.CS_SUB_RESPONSE_INVITE,
            0,index,WideString.ToWideString(strTeamName));
    }

    //开除
    public static void FiredTeam(string strnName)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
           (int)C2SCreatTeam.CS_SUB_FIRE_PLAYER,
           0, WideString.ToWideString(strnName));
    }

    //查询队伍
    public static void QueryTeam()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MANAGE,
            (int)C2SCreatTeam.CS_SUB_QUERY_UNIT,
            0);
    }


    //查询战队状态
    public static void QueryTeamStat()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MEMBER,
           (int)C2STeamStat.CS_SUB_LEAGUE_QUERY);
    }

    //    准备
    public static void RequestPrepare()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MEMBER,
           (int)C2STeamStat.CS_SUB_LEAGUE_PREPARE);
    }

    //准备结束
    public static void CancelPrepare()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MEMBER,
           (int)C2STeamStat.CS_SUB_LEAGUE_CANCEL_PREPARE);
    }

    //查询战队状态
    public static void QueryTeamStatus()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MEMBER,
           (int)C2STeamStat.CS_SUB_LEAGUE_STATUS);
    }

    //前去挑战
    public static void QueryVisit()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MEMBER,
           (int)C2STeamStat.CS_SUB_T0_VISIT);
    }

   //前往膜拜
    public static void QueryUnitStatue()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_UNIT_MEMBER,
           (int)C2STeamStat.CS_SUB_VISIT_UNIT_STATUE);
    }

    //--------------------------------------------------------
    //膜拜

    public static Vector3 GetModelPosition(int nation)
    {
        Vector3 nPos = Vector3.zero;
        var builds = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CORSSSERVERFIGHTSTATUE) as CrossserverfightstatueDataList;
        if (null != builds)
        {
            UtilTools.TryParseVector3(builds.GetModePosition(nation), out nPos);
        }
        return nPos;
    }

    /// <summary>
    /// Empty string when the statue table is not loaded.
    /// </summary>
    public static string GetStatueTile()
    {
        var builds = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CORSSSERVERFIGHTSTATUE) as CrossserverfightstatueDataList;
        if (null != builds)
        {
            return builds.GetTile();
        }

        return string.Empty;
    }

    /// <summary>
    /// Empty string when the statue table is not loaded.
    /// </summary>
    public static string GetStatueModelName()
    {
        var builds = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CORSSSERVERFIGHTSTATUE) as CrossserverfightstatueDataList;
        if (null != builds)
        {
            return builds.GetModelName();
        }

        return string.Empty;
    }

    /// <summary>
    /// 0f when the statue table is not loaded.
    /// </summary>
    public static float GetModelOffset()
    {
        var builds = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CORSSSERVERFIGHTSTATUE) as CrossserverfightstatueDataList;
        if (null != builds)
        {
            return builds.GetOffsetHight();
        }

        return 0f;
    }

    /// <summary>
    /// 奖励表
    /// </summary>
    public static List<CrossserverfightawardDataVo> GetAwardList()
    {
        var builds = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSSSERVERFIGHTAWARD) as CrossserverfightawardDataList;
        if (null != builds)
        {
            CrossserverfightawardDataVo[] nVos = builds.list;
            List<CrossserverfightawardDataVo> nLisVos = new List<CrossserverfightawardDataVo>();
            for (int i = 0; i < nVos.Length; i++)
            {
                if (null != nVos[i])
                {
                    nLisVos.Add(nVos[i]);
                }
            }
            return nLisVos;
        }

        return null;
    }

    /// <summary>
    /// 创建战队icon表
    /// </summary>
    public static List<CrossserverfightcreaticonDataVo> GetIconByType(int nTypeID)
    {
        List<CrossserverfightcreaticonDataVo> tList = new List<CrossserverfightcreaticonDataVo>();
        var builds = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSSSERVERFIGHTICON) as CrossserverfightcreaticonDataList;
        if (null != builds)
        {
            CrossserverfightcreaticonDataVo[] nVos = builds.list;

            if (null != nVos)
            {
                for (int i = 0; i < nVos.Length; i++)
                {
                    if (nVos[i].Type == nTypeID)
                    {
                        tList.Add(nVos[i]);
                    }
                }
                return tList;
            }
        }
        return null;
    }

    /// <summary>
    /// The config value is split on commas; the first two fields are start and end times of day.
    /// Each is left-padded with zeros to five characters and compared as text against the current
    /// server time. For example, "9:00,21:00" at 10:30:00 compares with "09:00" and "21:00" and
    /// returns InPlay; at 22:00:00 it returns End.
    /// </summary>
    public static CrossServerFightCompetitionStat GetCompetitionStat()
    {
        //战斗的开始时间
        string[] nFightTime = GameConfigManager.GetConfigDataById("CrossServerFightTime").Split(',');

        // Fewer than two fields means no schedule, reported as not started.
        if (null == nFightTime || nFightTime.Length < 2)
            return CrossServerFightCompetitionStat.NoStatr;

        string nType = nFightTime[0];
        string nValue = nFightTime[1];
        string ntime = GameDefine.GetServerLocalDataTime().ToString("HH:mm:ss");

        if (ntime.CompareTo(nType.PadLeft(5, '0')) > 0 && ntime.CompareTo(nValue.PadLeft(5, '0')) < 0)
        {
            return CrossServerFightCompetitionStat.InPlay;
        }
        else if (ntime.CompareTo(nValue.PadLeft(5, '0')) > 0)
        {
            return CrossServerFightCompetitionStat.End;

        }
        return CrossServerFightCompetitionStat.NoStatr;
    }

    /// <summary>
    /// Returns only the first row of the league time table, or null when the table or its row array
    /// is not loaded.
    /// </summary>
    public static Unit_league_timeDataVo GetTime()
    {
        var builds = ConfigManager.GetVoList(ResourceDefine.XMLPATH_UNITLEAGUETIME) as Unit_league_timeDataList;
        if (null != builds)
        {
            Unit_league_timeDataVo[] nVos = builds.list;
            if (null != nVos)
            {
                return nVos[0];
            }
        }

     
        return null;
    }
    #endregion
    #region 大乱斗战场相关枚举


    public enum DaYanWuClientSubMsg
    {
        DA_YAN_WU_CLIENT_TIME_STATE = 0,  //大乱斗当前时间状态
        DA_YAN_WU_CLIENT_SCORE_LIST = 1,  //大乱斗当前积分状态
        DA_YAN_WU_CLIENT_GRADE = 2,  //大演武个人积分（神力值）
        DA_YAN_WU_CLIENT_END = 3,  //大乱斗战场结束(客户端)
        DA_YAN_WU_CLIENT_SCENE_BUFFER_INFO = 4,  //场内获得BUFFER信息
    }

    public enum DaYanWuServerSubMsg
    {
        DA_YAN_WU_TEAM_KILL_NUM = 0,  //队长有效杀怪数    
        DA_YAN_WU_HAPPEN_KILL = 1,  //被击杀的次数
        DA_YAN_WU_THIS_KILL = 2,  //当前击杀
        DA_YAN_WU_CONTINUOUS_KILL = 3,  //连杀数
        DA_YAN_WU_END = 4,  //大乱斗战场结束
        DA_YAN_WU_TIME_STATE = 5,  //大乱斗当前时间状态
        DA_YAN_WU_SCORE_LIST = 6,  //大乱斗战场积分
        DA_YAN_WU_END_CONTINUE_KILL = 7,  //结束连杀状态
        DA_YAN_WU_SCENE_BUFFER_INFO = 8,  //场内获得BUFFER信息
        DA_YAN_WU_REVIVE = 9,  //死亡倒计时复活
    }
    #endregion
    #region  跨服战 协议
    public enum PVPWarClientSubMsg
    {
        PVP_CLIENT_APPLY_ALONE = 0,  //个人报名
        PVP_CLIENT_APPLY_TEAM = 1,  //团队报名
        PVP_CLIENT_APPLY_TIME = 2,  //报名时间
        PVP_CLIENT_APPLY_CANCEL = 3,  //取消报名
    }
    #endregion

    /// <summary>
    /// Values matched against the sub-type at position 2 in OnResolveBattleInfo.
    /// </summary>
    public enum PVPWarServerSubMsg
    {
        PVP_SERVER_OPEN_APPLY_SUCCEED = 0,  //开启报名阶段
        PVP_SERVER_ENTER_ROOM = 1,  //进入战场
        PVP_SERVER_APPLY_CANCEL_SUCCEED = 2,  //取消报名
    }
}
