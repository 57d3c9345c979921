/*
 * Routes server packets for the cross-server guild match and the league war into shared game data,
 * UI panels and static delegates, and builds a few outgoing requests. Each public entry point
 * reads a sub-type int at slot 2 of a SysUtils.VarList. It then either decodes the payload into
 * the GuildCrossGameData singleton and fires a matching UserDelegate, or calls panels and prompts
 * directly. Subscribers receive either nothing (and read the singleton), the raw VarList with a
 * start index, or decoded values. Clear drops every delegate subscriber and the map-object data,
 * so listeners must register again afterwards. Outgoing requests go through GameCommand.SendCustom
 * on the GVG logic channel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static and the constructor is empty, so instances hold no state; all shared
/// state lives in the static delegates, the watch flag and the GuildCrossGameData singleton.
/// </summary>
public class GuildCrossManager {
    public GuildCrossManager()
    {
    }

    /// <summary>
    /// Fired by the scene-data AURA sub-type with (args, 3), so subscribers start reading just past
    /// the sub-type slot.
    /// </summary>
    public static UserDelegate gloryAuraChooseCallBack = new UserDelegate();
    // 提示物体信息
    public static UserDelegate crossMapObjectPromptCallBack = new UserDelegate();
    // 战斗倒计时
    public static UserDelegate crossFightCountDownCallBack = new UserDelegate();
    // 战斗玩家信息返回
    public static UserDelegate crossFightPlayerInfoCallBack = new UserDelegate();
    // 战斗阵营信息返回
    public static UserDelegate crossFightCampInfoCallBack = new UserDelegate();
    // 战斗派出小兵回调
    public static UserDelegate crossFightTroopsSortieCallBack = new UserDelegate();
    // 小兵强化回调
    public static UserDelegate crossFightTroopsEnhanceCallBack = new UserDelegate();
    // 战斗象棋子转换
    public static UserDelegate crossFightChangeToBossCallBack = new UserDelegate();

    /// <summary>
    /// Fired with no arguments once OnCrossMainInfoCallBack has written memberData and
    /// guildMatchData; subscribers read the singleton rather than the packet.
    /// </summary>
    public static UserDelegate crossMainInfoCallBack = new UserDelegate();
    // 状态改变返回
    public static UserDelegate crossStatePushCallBack = new UserDelegate();
    // 报名信息返回
    public static UserDelegate crossSignUpInfoCallBack = new UserDelegate();
    // 通知列表
    public static UserDelegate crossCallListCallBack = new UserDelegate();
    // 通知返回
    public static UserDelegate crossCallRequestCallBack = new UserDelegate();
    // 呼叫返回
    public static UserDelegate crossCallResultCallBack = new UserDelegate();
    // 数据同步
    public static UserDelegate crossSyncSignUpCallBack = new UserDelegate();
    // 调整同步
    public static UserDelegate crossSyncAdjustCallBack = new UserDelegate();
    // 加盟同步
    public static UserDelegate crossNewGroupCallBack = new UserDelegate();
    // 锁定和解锁调整
    public static UserDelegate crossIsLockAdjust = new UserDelegate();
    // 退出比赛
    public static UserDelegate crossExitCallBack = new UserDelegate();
    // 轮空匹配
    public static UserDelegate crossByeRewardCallBack = new UserDelegate();


    //跨服同盟 查询主界面匹配信息
    public static UserDelegate crossLeagueQueryInfoCallBack = new UserDelegate();
    //同意查询选择信息
    public static UserDelegate crossAreaInfoQueryGuildInfoCallBack = new UserDelegate();
    //跨服同盟 查询成员信息  
    public static UserDelegate crossLeagueQueryMemberInfoCallBack = new UserDelegate();
    //摇色子查询战况
    public static UserDelegate crossAreaInfoQueryChooseCallBack = new UserDelegate();
    //加入、退出成员变换
    public static UserDelegate crossLeagueMemberChangeCallBack = new UserDelegate();
    //参战、旁观按钮状态
    public static UserDelegate crossLeagueActiveBtnChangeCallBack = new UserDelegate();
    /// <summary>
    /// Receives the raw VarList, not a start index; subscribers choose their own read position.
    /// </summary>
    public static UserDelegate crossAreaInfoSelectionResultCallBack = new UserDelegate();
    //观战匹配信息
    public static UserDelegate crossLeagueWatchMatchInfoCallBack = new UserDelegate();
    //观战人数显示
    public static UserDelegate crossLeagueWatchNumberShowCallBack = new UserDelegate();
    //个人战参战旁观按钮
    public static UserDelegate crossLeaguePresonActiveBtnChangeCallBack = new UserDelegate();
    //查询战况胜利家族展示
    public static UserDelegate crossLeagueQuerryMostGangCallBack = new UserDelegate();
    //状态改变
    public static UserDelegate crossLeagueStateChangeCallBack = new UserDelegate();
    //团队BOSS 血量更新
    public static UserDelegate crossLeagueTurretTotalHPChangeCallBack = new UserDelegate();

	/// <summary>
	/// Calls ClearCalls on each of the thirty-three delegates declared above, then clears
	/// CrossMapObjectData. The fields stay non-null, so later packets still reach them, but they
	/// have no subscribers until something registers again. The watch flag is not touched here.
	/// </summary>
	public static void Clear()
	{
        if (crossLeagueTurretTotalHPChangeCallBack != null) { crossLeagueTurretTotalHPChangeCallBack.ClearCalls(); }
        if (gloryAuraChooseCallBack != null) { gloryAuraChooseCallBack.ClearCalls(); }
        if (crossMapObjectPromptCallBack != null) { crossMapObjectPromptCallBack.ClearCalls(); }
        if (crossFightCountDownCallBack != null) { crossFightCountDownCallBack.ClearCalls(); }
        if (crossFightPlayerInfoCallBack != null) { crossFightPlayerInfoCallBack.ClearCalls(); }
        if (crossFightCampInfoCallBack != null) { crossFightCampInfoCallBack.ClearCalls(); }
        if (crossFightTroopsSortieCallBack != null) { crossFightTroopsSortieCallBack.ClearCalls(); }
        if (crossFightTroopsEnhanceCallBack != null) { crossFightTroopsEnhanceCallBack.ClearCalls(); }
        if (crossFightChangeToBossCallBack != null) { crossFightChangeToBossCallBack.ClearCalls(); }
        if (crossMainInfoCallBack != null) { crossMainInfoCallBack.ClearCalls(); }
        if (crossStatePushCallBack != null) { crossStatePushCallBack.ClearCalls(); }
        if (crossSignUpInfoCallBack != null) { crossSignUpInfoCallBack.ClearCalls(); }
        if (crossCallListCallBack != null) { crossCallListCallBack.ClearCalls(); }
        if (crossCallRequestCallBack != null) { crossCallRequestCallBack.ClearCalls(); }
        if (crossCallResultCallBack != null) { crossCallResultCallBack.ClearCalls(); }
        if (crossSyncSignUpCallBack != null) { crossSyncSignUpCallBack.ClearCalls(); }
        if (crossSyncAdjustCallBack != null) { crossSyncAdjustCallBack.ClearCalls(); }
        if (crossNewGroupCallBack != null) { crossNewGroupCallBack.ClearCalls(); }
        if (crossIsLockAdjust != null) { crossIsLockAdjust.ClearCalls(); }
        if (crossExitCallBack != null) { crossExitCallBack.ClearCalls(); }
        if (crossByeRewardCallBack != null) { crossByeRewardCallBack.ClearCalls(); }


        if (crossLeagueQueryInfoCallBack != null) { crossLeagueQueryInfoCallBack.ClearCalls(); }
        if (crossAreaInfoQueryGuildInfoCallBack != null) { crossAreaInfoQueryGuildInfoCallBack.ClearCalls(); }
        if (crossLeagueQueryMemberInfoCallBack != null) { crossLeagueQueryMemberInfoCallBack.ClearCalls(); }
        if (crossAreaInfoQueryChooseCallBack != null) { crossAreaInfoQueryChooseCallBack.ClearCalls(); }
        if (crossAreaInfoSelectionResultCallBack != null) { crossAreaInfoSelectionResultCallBack.ClearCalls(); }
        if (crossLeagueMemberChangeCallBack != null) { crossLeagueMemberChangeCallBack.ClearCalls(); }
        if (crossLeagueActiveBtnChangeCallBack != null) { crossLeagueActiveBtnChangeCallBack.ClearCalls(); }
        if (crossLeagueWatchMatchInfoCallBack != null) { crossLeagueWatchMatchInfoCallBack.ClearCalls(); }
        if (crossLeagueWatchNumberShowCallBack != null) { crossLeagueWatchNumberShowCallBack.ClearCalls(); }
        if (crossLeaguePresonActiveBtnChangeCallBack != null) { crossLeaguePresonActiveBtnChangeCallBack.ClearCalls(); }
        if (crossLeagueQuerryMostGangCallBack != null) { crossLeagueQuerryMostGangCallBack.ClearCalls(); }
        if (crossLeagueStateChangeCallBack != null) { crossLeagueStateChangeCallBack.ClearCalls(); }
		// Runs after the delegates are emptied, so no subscriber is notified while map-object data
		// is torn down.
		CrossMapObjectData.Clear ();
	}

    //相应服务器状态同步发送的函数
    public static void OnISwatchStateChangeCallBack(SysUtils.VarList args)
    {
        // Slot 2 holds the sub-type; the payload begins at slot 3, which the post-increment moves
        // index to.
        int index = 2;
        int ccType = args.GetInt(index++);
        // Only sub-type 0 is handled; any other value is ignored and nothing changes.
        if (ccType == 0)
        {
            // Value 0 leaves watch mode and restores the role's horse, model and visibility; value
            // 1 enters watch mode and hides horse and model. Any other value leaves the flag as it
            // was but still refreshes the panel below.
            int battleIDAndBagitem = args.GetInt(index++);
            if (battleIDAndBagitem == 0)
            {
                IsLeagueWarWatch = false;
                // The temporary horse state is only toggled when the role is mounted, so an
                // unmounted role keeps its state in both directions.
                if (ObjectManager.mRole.isOnHorse)
                {
                    ObjectManager.mRole.SetTempHorseState(true);
                }
                ObjectManager.mRole.SetFbxActive(true);
                // Show is called only when leaving watch mode; entering it hides the model through
                // SetFbxActive(false) alone.
                ObjectManager.mRole.Show();
            }
            else if (battleIDAndBagitem == 1)
            {
                IsLeagueWarWatch = true;
                if (ObjectManager.mRole.isOnHorse)
                {
                    ObjectManager.mRole.SetTempHorseState(false );
                }
                ObjectManager.mRole.SetFbxActive(false );
            }
            // The flag is set before this refresh, so UpdateWatching sees the new value; when the
            // panel is not open nothing is refreshed.
            if (GUIManager.HasView<CrossTeamBossMainPanel>())
            {
                CrossTeamBossMainPanel itemListPanel = GUIManager.GetView<CrossTeamBossMainPanel>("CrossTeamBossMainPanel");
                if (itemListPanel != null)
                {
                    itemListPanel.UpdateWatching();
                }
                LogSystem.Log("CrossTeamBossMainPanel Update");
            }
            LogSystem.Log("Receive IsLeagueWarWatch Message  Sync", IsLeagueWarWatch);
        }
    }
    //跨服同盟 观战标志
    static bool _isleaguewarwatch = false;
    /// <summary>
    /// Plain wrapper over _isleaguewarwatch; written by OnISwatchStateChangeCallBack and
    /// OnCroosLeagueRoomCallBack and read elsewhere through this property.
    /// </summary>
    public static bool IsLeagueWarWatch
    {
        set { _isleaguewarwatch = value; }
        get { return _isleaguewarwatch; }
    }
    /// <summary>
    /// Sub-type 4 sets the watch flag from the next int, sub-type 8 goes to the watch-count
    /// delegate, and every other sub-type, including 0, goes to the watch-match delegate. Both
    /// delegates get the whole VarList and must find their own start slot.
    /// </summary>
    public static void OnCroosLeagueRoomCallBack(SysUtils.VarList args)
    {
        int index = 2;
        int ccType = args.GetInt(index++);
        if (ccType == 4)
        {
            // Value 0 clears the flag, 1 sets it and opens the watch panel; other values change
            // nothing.
            int btn =  args.GetInt(index++);
            if (btn == 0)
            {
                IsLeagueWarWatch = false;
            }
            else if (btn == 1)
            {
                IsLeagueWarWatch = true;
                // The panel is only shown when not already open, so a repeated packet does not
                // open a second one.
                if (!GUIManager.HasView<CrossLeagueWatchMatchPanel>())
                    GUIManager.ShowView <CrossLeagueWatchMatchPanel>();
            }
        }
        else if (ccType == 8)
        {
            if (crossLeagueWatchNumberShowCallBack != null)
            {
                crossLeagueWatchNumberShowCallBack.ExecuteCalls(args);
            }
        }
        else
        {
            if (crossLeagueWatchMatchInfoCallBack != null)
            {
                crossLeagueWatchMatchInfoCallBack.ExecuteCalls(args);
            }
        }
    }
    //主界面详细信息
    public static void OnCrossLeagueCallBack(SysUtils.VarList args)
    {
        // Decodes league-war packets by comparing the slot-2 sub-type with
        // C2S_LEAGUE_GV_ACTIVITY_OPTION values. Some branches decode here, some hand the packet to
        // a helper, and some forward it to a delegate. Sub-types that match no branch are ignored.
        int index = 2;
        int ccType = args.GetInt(index++);
        //主界面信息
        if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_MAIN_INFO_QUERY_GENERAL)
        {
            // The VarList is wrapped as args[0] by the params array; the helper restarts reading
            // at slot 3 on its own.
            OnLeagueMainInfoCallback(args);
        }
        //更新战况信息
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR_QUERY_CONDITION)
        {
            // Payload order is current match, button state, time, step state. The button state and
            // time are stored before ShowMainViewIcon uses them.
            GuildCrossGameData.CrossLeagueMatchData crossleagueData = GuildCrossGameData.Instance().crossleagueData;
            int curMacth = args.GetInt(index++);
            if (crossLeagueStateChangeCallBack != null)
            {
                // This delegate fires before the new button state and time are written, so its
                // subscribers still see the previous values in crossleagueData.
                crossLeagueStateChangeCallBack.ExecuteCalls(curMacth);
            }
            crossleagueData.btnstate = args.GetInt(index++);
            crossleagueData.time = args.GetInt(index++);
            // Runs before btstepstate is read, so the icon logic depends only on button state and
            // time.
            ShowMainViewIcon(crossleagueData.btnstate, crossleagueData.time);
            crossleagueData.btstepstate = args.GetInt(index++);
            if (crossLeagueQueryInfoCallBack != null)
            {
                // The three delegates fire in this order after all four fields are stored, and
                // only then do the two prompt calls run.
                crossLeagueQueryInfoCallBack.ExecuteCalls();
            }
            if (crossLeagueActiveBtnChangeCallBack != null)
            {
                crossLeagueActiveBtnChangeCallBack.ExecuteCalls();
            }
            if (crossStatePushCallBack != null)
            {
                crossStatePushCallBack.ExecuteCalls();
            }

            // The same prompt pair runs after a state push in OnCrossStatePushCallBack.
            GuildCrossGameData.Instance().OpenPropmot();
            GuildCrossGameData.Instance().PrompotMateResult();
        }
        //部分信息改变
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_STATE_CHANGED)
        {
            // This packet carries only the button state; the icon logic reuses the time stored by
            // the last full update.
            GuildCrossGameData.CrossLeagueMatchData crossleagueData = GuildCrossGameData.Instance().crossleagueData;
            crossleagueData.btnstate = args.GetInt(index++);
            ShowMainViewIcon(crossleagueData.btnstate, crossleagueData.time);
            if (crossLeagueQueryInfoCallBack != null)
            {
                crossLeagueQueryInfoCallBack.ExecuteCalls();
            }
        }
        //成员信息
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_QUERY_MEMBER)
        {
            OnLeagueMemberInfoCallback(args);
        }
        //员工报名锁定更改
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_LOCK_APPLY_CHANGED)
        {
            // Value 1 stores the local role's own name as the lock holder, rather than a name from
            // the packet; 0 clears it. Any other value leaves the name unchanged, but
            // crossIsLockAdjust still fires.
            int locktype = args.GetInt(index++);
            if (locktype == 1)
            {
                GuildCrossGameData.Instance().lockPeopleName = ObjectManager.mRole.Name;
            }
            else if (locktype == 0)
            {
                GuildCrossGameData.Instance().lockPeopleName =string .Empty ;
            }
            if (crossIsLockAdjust != null)
            {
                crossIsLockAdjust.ExecuteCalls();
            }
        }
        ////员工报名成员加入或退出
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_APPLY_MEMBER_CHANGED)
        {
            // The packet sends action then name, while the delegate receives (name, action),
            // reversed.
            int memberAction = args.GetInt(index++);
            string membername = args.GetWideStr(index++);
            if (crossLeagueMemberChangeCallBack != null)
            {
                crossLeagueMemberChangeCallBack.ExecuteCalls(membername, memberAction);
            }
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR__QUERY_CHOOSE_INFO)
        {
            // Decoding happens in the forwarder, which passes the delegate a Clone of the list.
            OnCrossAreaInfoQueryGuildInfoCallBack(args);
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR_QUERY_LEAGUE_INFO)
        {
            OnCrossAreaInfoQueryChooseCallBack(args);
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE__WAR_SELECTION_RESULT)
        {
            OnCrossAreaInfoSelectionResult(args);
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR_CALL_LIST)
        {
            // This sub-type shares its handler with the cross-guild call list, which forwards
            // index 2.
            OnCrossCallListCallBack(args);
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR_CALL_REQUEST)
        {
            // The same handler serves the GVGA_S2C_CALL_PLAYER packet from
            // OnGuildCrossDataCallBack; it ignores the payload.
            OnCrossCallRequestCallBack(args);
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR_CALL_RESULT)
        {
            // Shares its decoder with GVGA_S2C_CALL_RESULT, reading the member record from slot 3.
            OnCrossCallResultCallBack(args);
        }
        //玩家个人战参战，旁观按钮
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_MAIN_INFO_ISWATCH)
        {
            // Watch and join sub-types both go to the same delegate with ccType first, so
            // subscribers tell them apart by that value.
            if (crossLeaguePresonActiveBtnChangeCallBack != null)
            {
                crossLeaguePresonActiveBtnChangeCallBack.ExecuteCalls(ccType, args);
            }
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_MAIN_INFO_ISJOIN)
        {
            if (crossLeaguePresonActiveBtnChangeCallBack != null)
            {
                crossLeaguePresonActiveBtnChangeCallBack.ExecuteCalls(ccType, args);
            }
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_MAIN_INFO_MATCH_TYPE_CHANGED)
        {
            // Payload is flag then value. The match entry is updated only if the player qualifies
            // for PersonWar. Flag 0 passes value through; any other flag passes -1, the same value
            // ShowMainViewIcon passes when its conditions fail.
            int flag = args.GetInt(index++);
            int value = args.GetInt(index++);
            if (bCanShowIcon(League_conditionDataVo.MatchType.PersonWar))
            {
                if (flag == 0)
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarMatch, value);
                }
                else
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarMatch, -1);
                }
            }
            // The delegate fires whether or not the player qualified above.
            if (crossLeaguePresonActiveBtnChangeCallBack != null)
            {
                crossLeaguePresonActiveBtnChangeCallBack.ExecuteCalls(ccType, args);
            }
        }
        //胜利家族展示
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR_QUERY_MOST_GANG)
        {
            OnCrossLeagueQuerryMostGang(args);
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_WAR_MFT_SHOW)
        {
            // The awards text is parsed later by GetStatueAwards in OnCallAdd.
            string awards = args.GetWideStr(index++);

            // An already-open item panel is destroyed and shown again, so the new title and list
            // go into a fresh view.
            if (GUIManager.HasView<CommItemPanel>()) { GUIManager.DestroyView<CommItemPanel>(); }
            GUIManager.ShowView<CommItemPanel>();
            // The title and awards text become args[0] and args[1] of OnCallAdd, in that order.
            GUIManager.CallViewFunc<CommItemPanel>(OnCallAdd,TextManager.GetUIString ("UI_StatueAwards"), awards);
        }
        else if (ccType == (int)C2S_LEAGUE_GV_ACTIVITY_OPTION.LEAGUE_FIGHT_ADDR_INFO)
        {
            // The payload is not read. The target comes from GuildCrossData.GetModelPosition(1,
            // nation), hang-up is closed first, and path-finding runs in the current scene with
            // 5.0f passed through as the third argument.
            if(ObjectManager.mRole != null)
            {
                Vector3 loc = GuildCrossData.GetModelPosition(1, ObjectManager.mRole.Nation);
                HangUpManager.CloseHangup();
                FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), loc, 5.0f);
            }
        }
    }


    /// <summary>
    /// View callback for the award panel; it relies on the two-argument order set by the
    /// CallViewFunc call above, casting args[0] to the title and args[1] to the awards text.
    /// </summary>
    static void OnCallAdd(IView view, params object[] args)
    {
        CommItemPanel itemPanel = view as CommItemPanel;
        string title = (string)args[0];
        string awards = (string)args[1];
        itemPanel.SetInfo(title, GetStatueAwards(awards));
    }


    /// <summary>
    /// Parses comma-separated "id:count" pairs. "1001:2,1002:5" yields two items, 1001 with count 2
    /// and 1002 with count 5. A piece without exactly one colon, such as "1003" or "a:b:c", is
    /// skipped. An empty string splits into one empty piece, which is skipped, so the list is
    /// empty.
    /// </summary>
    static List<LeagueAwardItem> GetStatueAwards(string awards)
    {
        List<LeagueAwardItem> items = new List<LeagueAwardItem>();

        string[] arrs = awards.Split(',');
        for (int i = 0; i < arrs.Length; ++i)
        {
            string[] itemarrs = arrs[i].Split(':');
            if (itemarrs.Length == 2)
            {
                LeagueAwardItem data = new LeagueAwardItem();
                int itemcount = 0;
                data.ItemID = itemarrs[0];
                // A count that fails to parse leaves itemcount at 0, and the item is still added
                // with count 0; the ID text is kept untrimmed.
                int.TryParse(itemarrs[1], out itemcount);
                data.ItemCount = itemcount;
                items.Add(data);
            }
        }
        return items;
    }

    /// <summary>
    /// Returns false when there is no role, the role has no guild name, or no condition row exists
    /// for the match type. Otherwise both levels must meet the row's minimums: with GuildLv 3 and
    /// PlayerLv 40, a level-39 player in a level-3 guild gets false.
    /// </summary>
    static bool bCanShowIcon(League_conditionDataVo.MatchType type)
    {
        CRoleObject mine = ObjectManager.mRole;
        if (mine != null)
        {
            if (string.IsNullOrEmpty(mine.GuildName))
            {
                return false;
            }
            League_conditionDataVo data = GuildCrossData.GetLeague_ConditionData(type);
            if (data != null)
            {
                if (mine.GuildLevel >= data.GuildLv && mine.mLevel >= data.PlayerLv)
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Drives the apply and ready entries from the button state in two independent checks. The
    /// first applies only to guild position 0 and checks guild level alone, not player level or
    /// guild name. The second applies to any position when btnstate is 3.
    /// </summary>
    static void ShowMainViewIcon(int btnstate, int time)
    {
        CRoleObject mine = ObjectManager.mRole;
        if (mine != null)
        {
            if (mine.miGuildPosition == 0)
            {
                League_conditionDataVo data = GuildCrossData.GetLeague_ConditionData(League_conditionDataVo.MatchType.LeagueWar);
                if (data != null)
                {
                    // Button state 1 with enough guild level opens apply (0) and closes ready
                    // (-1); otherwise apply is closed. For position 0 with btnstate 3, this closes
                    // apply and the next block then sets ready.
                    if (btnstate == 1 && mine.GuildLevel >= data.GuildLv)
                    {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarApply, 0);
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarReady, -1);
                    }
                    else
                    {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarApply, -1);
                    }
                }
            }
            // For btnstate 3, an eligible player gets apply closed and ready set to the stored
            // time; an ineligible one has ready closed. Other button states leave the entries as
            // the first block set them.
            if (btnstate == 3)
            {
                if (bCanShowIcon(League_conditionDataVo.MatchType.LeagueWar))
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarApply, -1);
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarReady, time);
                }
                else
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LeagueWarReady, -1);
                }
            }
        }
    }

    //查询上届战况展示
    static void OnCrossLeagueQuerryMostGang(SysUtils.VarList args)
    {
        // Forwards the raw VarList; subscribers pick their own start slot.
        if (crossLeagueQuerryMostGangCallBack != null)
        {
            crossLeagueQuerryMostGangCallBack.ExecuteCalls(args);
        }
    }

    //成功施展选择信息
    static void OnCrossAreaInfoSelectionResult(SysUtils.VarList args)
    {
        // Forwards the raw VarList, starting slot unchanged.
        if (crossAreaInfoSelectionResultCallBack != null)
        {
            crossAreaInfoSelectionResultCallBack.ExecuteCalls(args);
        }
    }
    //选择对方公会返回，，，同一时刻只有一个人操作
    static void OnCrossAreaInfoQueryGuildInfoCallBack(SysUtils.VarList args)
    {
        if (crossAreaInfoQueryGuildInfoCallBack != null)
        {
            // Unlike the other forwarders, this one passes args.Clone() instead of args itself.
            crossAreaInfoQueryGuildInfoCallBack.ExecuteCalls(args.Clone());
        }
    }
    //摇色子查询战况
    static void OnCrossAreaInfoQueryChooseCallBack(SysUtils.VarList args)
    {
        if (crossAreaInfoQueryChooseCallBack != null)
        {
            // Forwards the raw VarList for the dice-query result.
            crossAreaInfoQueryChooseCallBack.ExecuteCalls(args);
        }
    }

    //更新全部成员信息
    static void OnLeagueMemberInfoCallback(params object[] args)
    {
        // Layout from slot 3: lock-holder name (wide string), PreCount, PreCount five-field
        // records, then JoinCount and its records. With PreCount 2, the records fill slots 5 to 14
        // and JoinCount is read at slot 15. Each record's name is read with GetString, not
        // GetWideStr.
        if (args == null) { return; }
        SysUtils.VarList packet = args[0] as SysUtils.VarList;
        if (packet == null) { return; }
        GuildCrossGameData.CrossLeagueAllMemberData crossallmemberData = GuildCrossGameData.Instance().crossallmemberData;

        int index = 3;
        GuildCrossGameData.Instance().lockPeopleName = packet.GetWideStr(index++);
        crossallmemberData.PreCount = packet.GetInt(index++);
        // Both lists are cleared before refilling, so each packet replaces the previous roster. A
        // count of zero or less leaves the list empty.
        crossallmemberData.PreMemberData.Clear();
        for (int i = 0; i < crossallmemberData.PreCount; ++i)
        {
            GuildCrossGameData.MemberData memberdata = new GuildCrossGameData.MemberData();
            memberdata.playername = packet.GetString(index++);
            memberdata.job = packet.GetInt(index++);
            memberdata.sex = packet.GetInt(index++);
            memberdata.level = packet.GetInt(index++);
            memberdata.battle = packet.GetInt(index++);
            crossallmemberData.PreMemberData.Add(memberdata);
        }

        crossallmemberData.JoinCount = packet.GetInt(index++);
        crossallmemberData.JoinMemberData.Clear();
        for (int i = 0; i < crossallmemberData.JoinCount; ++i)
        {
            GuildCrossGameData.MemberData memberdata = new GuildCrossGameData.MemberData();
            memberdata.playername = packet.GetString(index++);
            memberdata.job = packet.GetInt(index++);
            memberdata.sex = packet.GetInt(index++);
            memberdata.level = packet.GetInt(index++);
            memberdata.battle = packet.GetInt(index++);
            crossallmemberData.JoinMemberData.Add(memberdata);
        }

        // Fires only after both lists and counts are rebuilt, with no arguments.
        if (crossLeagueQueryMemberInfoCallBack != null)
        {
            crossLeagueQueryMemberInfoCallBack.ExecuteCalls();
        }
    }



    //匹配信息返回
    static void OnLeagueMainInfoCallback(params object[] args)
    {
        // Fixed layout from slot 3: wheel, end flag, best score, next match, time, button state,
        // step state, then nine strings. Unlike the condition update, this does not call
        // ShowMainViewIcon or fire the state-change delegate.
        if (args == null) { return; }
        SysUtils.VarList packet = args[0] as SysUtils.VarList;
        if (packet == null) { return; }

        GuildCrossGameData.CrossLeagueMatchData crossleagueData = GuildCrossGameData.Instance().crossleagueData;
        int index = 3;
        crossleagueData.wheel = packet.GetInt(index++);

        // The end flag is inverted: a packet value of 0 gives bEnd true, and any other value gives
        // false.
        crossleagueData.bEnd = (packet.GetInt(index++) == 0) ? true : false;
        crossleagueData.bestscore = packet.GetInt(index++);
        crossleagueData.nextmacth = packet.GetInt(index++);
        crossleagueData.time = packet.GetInt(index++);
        crossleagueData.btnstate = packet.GetInt(index++);
        crossleagueData.btstepstate = packet.GetInt(index++);
        // The nine match-time strings occupy slots 10 to 18; the post-decrement loop runs exactly
        // nine times, after the list is cleared.
        int count = 9;
        crossleagueData.matchtimes.Clear();
        while (count-- > 0)
        {
            crossleagueData.matchtimes.Add(packet.GetString(index++));
        }
        if (crossLeagueQueryInfoCallBack != null)
        {
            crossLeagueQueryInfoCallBack.ExecuteCalls();
        }
    }
    // 跨服公会数据收包入口
    public static void OnGuildCrossDataCallBack(SysUtils.VarList args)
    {
        int index = 2;
        int ccType = args.GetInt(index);
        if(ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_GAME_STATE)
        {
            OnCrossStatePushCallBack(args);
        }
        else if(ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_MAIN_INFO_REPLY)
        {
            OnCrossMainInfoCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_CALL_PLAYER)
        {
            OnCrossCallRequestCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_CALL_RESULT)
        {
            OnCrossCallResultCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_SIGNUP_INFO_REPLY)
        {
            OnCrossSignUpInfoCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_SNYC_SIGH_UP)
        {
            OnCrossSyncSignUpCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_SNYC_ADJUST)
        {
            OnCrossSyncAdjustCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_OPEN_NEW_GROUP)
        {
            OnCrossNewGroupCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_IS_LOCK_ADJUST)
        {
            OnCrossIsLockAdjust(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_EXIT_REPLY)
        {
            OnCrossExitCallBack(args);
        }
        else if (ccType == (int)GuildCrossData.GVGActivityS2CMessage.GVGA_S2C_MATCHING_FAIL_AWARD)
        {
            OnCrossByeRewardCallBack(args);
        }
    }
    // 跨服公会主界面状态信息
    static void OnCrossStatePushCallBack(SysUtils.VarList args)
    {
        // Stores the state and remaining seconds from slots 3 and 4, and saveTime records the
        // local clock reading when they arrived.
        int index = 3;
        int state = args.GetInt(index++);
        int remainSeconds = args.GetInt(index++);
        long nowTime = GameDefine.GetTotleSeconds();

        GuildCrossGameData.GuildMemberData memberData = GuildCrossGameData.Instance().guildMemberData;
        memberData.enrollmentStatus = state;
        memberData.remainSeconds = remainSeconds;
        memberData.saveTime = nowTime;

        // The delegate fires first and the two prompt checks follow, the same order as the league
        // condition update.
        if (crossStatePushCallBack != null)
        {
            crossStatePushCallBack.ExecuteCalls();
        }
        GuildCrossGameData.Instance().OpenPropmot();
        GuildCrossGameData.Instance().PrompotMateResult();
    }

    // 跨服公会主界面信息
    static void OnCrossMainInfoCallBack(SysUtils.VarList args)
    {
        // Reads fixed slots 3 to 12 directly. The status and remaining seconds come from slots 3
        // and 4, as in the state push.
        GuildCrossGameData.GuildMemberData memberData = GuildCrossGameData.Instance().guildMemberData;
        GuildCrossGameData.GuildMatchData guildMatchData = GuildCrossGameData.Instance().guildMatchData;

        memberData.enrollmentStatus = args.GetInt(3);
        memberData.remainSeconds = args.GetInt(4);
        memberData.saveTime = GameDefine.GetTotleSeconds();

        if (ObjectManager.mRole != null)
        {
            // Rank and guild name come from the local role, not the packet, and are left unchanged
            // when there is no role.
            guildMatchData.rank = ObjectManager.mRole.mGuildRank;
        }
        // Slots 5 to 8 are total, win, fail and draw counts; slots 9 to 12 are total integration,
        // this week's count, assist count and own integration.
        guildMatchData.totalMatchCount = args.GetInt(5);
        guildMatchData.totalWinCount = args.GetInt(6);
        guildMatchData.totalFailCount = args.GetInt(7);
        guildMatchData.totalDrawCount = args.GetInt(8);

        guildMatchData.totalIntegration = args.GetInt(9);
        memberData.thisWeekCount = args.GetInt(10); ;
        memberData.assistCount = args.GetInt(11);
        guildMatchData.ownIntegration = args.GetInt(12);

        CRoleObject role = ObjectManager.mRole;
        if (role != null)
        {
            guildMatchData.guildName = role.GuildName;
        }

        if (crossMainInfoCallBack != null)
        {
            crossMainInfoCallBack.ExecuteCalls();
        }

        // Only the first prompt call runs here, unlike the state push, which also calls
        // PrompotMateResult.
        GuildCrossGameData.Instance().OpenPropmot();
    }

    // 跨服公会报名信息
    static void OnCrossSignUpInfoCallBack(SysUtils.VarList args)
    {
        // Group data is cleared first, so the whole sign-up layout is rebuilt from this packet.
        // Layout from slot 3: lock-holder name, group count, the grouped member list, then the
        // ungrouped member list.
        GuildCrossGameData.Instance().ClearGroupData();
        int index = 3;
        GuildCrossGameData.Instance().lockPeopleName = args.GetWideStr(index++);
        int groupCount = args.GetInt(index++);

        List<GuildCrossGameData.GroupData> groupList = GuildCrossGameData.Instance().groupList;
        // Opens the first groupCount groups. With six groups and a count of 8, groups 0 to 5 open,
        // then the warning is logged and the loop stops.
        for (int i = 0; i < groupCount; ++i)
        {
            if(i >= groupList.Count)
            {
                LogSystem.LogWarning("Out of group range!--->", groupCount);
                break;
            }
            groupList[i].openStatus = true;
        }

        string mineName = string.Empty;
        if(ObjectManager.mRole != null)
        {
            mineName = ObjectManager.mRole.Name;
        }

        int memberCount = args.GetInt(index++);
        for(int i = 0; i < memberCount; ++i)
        {
            // Each grouped record has eight fields: name, group index, assist type, sex, job,
            // guild position, level, battle value.
            GuildCrossGameData.GroupMemberData memberData = new GuildCrossGameData.GroupMemberData();    
            memberData.playerName = args.GetWideStr(index++);
            int groupIndex = args.GetInt(index++);
            memberData.assistType = args.GetInt(index++);
            memberData.sex = args.GetInt(index++);
            memberData.playerJob = args.GetInt(index++);
            memberData.guildPos = args.GetInt(index++);
            memberData.playerLevel = args.GetInt(index++);
            memberData.battleValue = args.GetInt(index++);
            // groupIndex indexes groupList directly and must be in range. Its group is opened even
            // when it lies beyond groupCount.
            GuildCrossGameData.GroupData groupData = GuildCrossGameData.Instance().groupList[groupIndex];
            // When a name matches the local role, that role's group is remembered in mGroupData.
            if(mineName.Equals(memberData.playerName))
            {
                GuildCrossGameData.Instance().mGroupData = groupData;
            }
            groupData.memberList.Add(memberData);
            groupData.memberCount++;
            // 战斗力值累加
            groupData.AddBattleValue(memberData.battleValue);
            groupData.openStatus = true;
        }

        // The second list's records have seven fields, with no group index. All of them go into
        // groupList[5], without battle-value totals, opening, or the local-role check.
        memberCount = args.GetInt(index++);
        for(int i = 0; i < memberCount; ++i)
        {
            GuildCrossGameData.GroupMemberData memberData = new GuildCrossGameData.GroupMemberData();
            memberData.playerName = args.GetWideStr(index++);
            memberData.assistType = args.GetInt(index++);
            memberData.sex = args.GetInt(index++);
            memberData.playerJob = args.GetInt(index++);
            memberData.guildPos = args.GetInt(index++);
            memberData.playerLevel = args.GetInt(index++);
            memberData.battleValue = args.GetInt(index++);

            GuildCrossGameData.Instance().groupList[5].memberList.Add(memberData);
            GuildCrossGameData.Instance().groupList[5].memberCount++;
        }
        // 添加空缺数据
        GuildCrossGameData.Instance().AddEmptyMember();

        if(crossSignUpInfoCallBack != null)
        {
            crossSignUpInfoCallBack.ExecuteCalls();
        }
    }

    //  跨服公会呼叫列表
    static void OnCrossCallListCallBack(SysUtils.VarList args)
    {
        int index = 2;
        if(crossCallListCallBack != null)
        {
            // Subscribers receive index 2 and so start reading at the sub-type slot, not at the
            // payload.
            crossCallListCallBack.ExecuteCalls(args, index);
        }
    }

    // 跨服公会呼叫请求
    static void OnCrossCallRequestCallBack(SysUtils.VarList args)
    {
        // The payload is not read; any call request just turns on the GUILDHELP entry with 0.
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GUILDHELP, 0);
    }

    // 跨服公会呼叫结果
    static void OnCrossCallResultCallBack(SysUtils.VarList args)
    {
        // Reads a five-field member record from slot 3. Its name is read with GetString, as in the
        // member roster.
        int index = 3;
        GuildCrossGameData.MemberData memberData = new GuildCrossGameData.MemberData();
        memberData.playername = args.GetString(index++);
        memberData.job = args.GetInt(index++);
        memberData.sex = args.GetInt(index++);
        memberData.level = args.GetInt(index++);
        memberData.battle = args.GetInt(index++);

        string mineName = string.Empty;
        if (ObjectManager.mRole != null)
        {
            mineName = ObjectManager.mRole.Name;
        }
        // Only the called player opens the allocation view; everyone else just notifies
        // subscribers.
        if(mineName.Equals(memberData.playername))
        {
            GuildCrossGameData.Instance().OpenGuildAllocate();
        }

        if(crossCallResultCallBack != null)
        {
            // Subscribers get the decoded MemberData, not the VarList.
            crossCallResultCallBack.ExecuteCalls(memberData);
        }
    }
    // 跨服公会报名消息同步
    static void OnCrossSyncSignUpCallBack(SysUtils.VarList args)
    {
        // Fills the first placeholder slot of the group, as created by AddEmptyMember. When the
        // group has none, the method returns before counters, battle value or the delegate change.
        string playerName = args.GetWideStr(3);
        int group = args.GetInt(4);
        GuildCrossGameData.GroupMemberData emptyMember = GuildCrossGameData.Instance().GetFirstEmptyMember(group);

        if (emptyMember == null)
        {
            return;
        }
        emptyMember.playerName = playerName;
        // Assist type is set to 1 here rather than read from the packet; the remaining fields come
        // from slots 5 to 9.
        emptyMember.assistType = 1;
        emptyMember.sex = args.GetInt(5);
        emptyMember.playerJob = args.GetInt(6);
        emptyMember.guildPos = args.GetInt(7);
        emptyMember.playerLevel = args.GetInt(8);
        emptyMember.battleValue = args.GetInt(9);
        emptyMember.isEmpty = false;

        // Counts and battle value are updated on the group object that holds the filled
        // placeholder.
        GuildCrossGameData.GroupData groupData = GuildCrossGameData.Instance().groupList[group];
        groupData.memberCount++;
        // 战斗力相加
        groupData.AddBattleValue(emptyMember.battleValue);

        string mineName = string.Empty;
        if (ObjectManager.mRole != null)
        {
            mineName = ObjectManager.mRole.Name;
        }
        if (mineName.Equals(emptyMember.playerName))
        {
            GuildCrossGameData.Instance().mGroupData = groupData;
        }

        if (crossSyncSignUpCallBack != null)
        {
            crossSyncSignUpCallBack.ExecuteCalls(group);
        }
    }
    // 跨服公会调整消息同步
    static void OnCrossSyncAdjustCallBack(SysUtils.VarList args)
    {
        // A source or destination of -1 is replaced with the MaxGroupNum constant before use.
        // Source -1 and destination 2 call AdjustGroupMember(name, MaxGroupNum, 2), and
        // subscribers get those mapped values.
        int normalGroupValue = GuildCrossData.GetGuildCrossConst((int)GuildCrossData.GuildCrossConsts.MaxGroupNum);
        string playerName = args.GetWideStr(3);
        int source = args.GetInt(4);
        if(source == -1)
        {
            source = normalGroupValue;
        }
        int dest = args.GetInt(5);
        if(dest == -1)
        {
            dest = normalGroupValue;
        }

        GuildCrossGameData.Instance().AdjustGroupMember(playerName, source, dest);

        if(crossSyncAdjustCallBack != null)
        {
            crossSyncAdjustCallBack.ExecuteCalls(source, dest);
        }
    }

    // 跨服公会新加盟消息同步
    static void OnCrossNewGroupCallBack(SysUtils.VarList args)
    {
        // Slot 3 is the index of the group to open; the delegate fires with no arguments
        // afterwards.
        int openIndex = args.GetInt(3);
        GuildCrossGameData.Instance().OpenGroup(openIndex);

        if(crossNewGroupCallBack != null)
        {
            crossNewGroupCallBack.ExecuteCalls();
        }
    }

    // 锁定或解锁调整
    static void OnCrossIsLockAdjust(SysUtils.VarList args)
    {
        // Value 1 takes the lock holder's name from slot 4 and any other value clears it. This
        // differs from the league lock branch, which uses the role's own name and ignores values
        // other than 0 and 1.
        int lockType = args.GetInt(3);
        if(lockType == 1)
        {
            GuildCrossGameData.Instance().lockPeopleName = args.GetWideStr(4);
        }
        else
        {
            GuildCrossGameData.Instance().lockPeopleName = string.Empty;
        }

        if (crossIsLockAdjust != null)
        {
            crossIsLockAdjust.ExecuteCalls();
        }
    }

    // 公会退出比赛
    static void OnCrossExitCallBack(SysUtils.VarList args)
    {
        // Applies the same -1 to MaxGroupNum mapping as the adjust sync before ExitMatch, and
        // subscribers get the mapped index.
        string playerName = args.GetWideStr(3);
        int exitFrom = args.GetInt(4);
        int normalGroupValue = GuildCrossData.GetGuildCrossConst((int)GuildCrossData.GuildCrossConsts.MaxGroupNum);
        if (exitFrom == -1)
        {
            exitFrom = normalGroupValue;
        }
        GuildCrossGameData.Instance().ExitMatch(playerName, exitFrom);

        string mineName = string.Empty;
        if (ObjectManager.mRole != null)
        {
            mineName = ObjectManager.mRole.Name;
        }
        // 如果是自己
        if(mineName.Equals(playerName))
        {
            // When the local role leaves, its remembered group is cleared, so later sign-up syncs
            // can assign it again.
            GuildCrossGameData.Instance().mGroupData = null;
        }

        if(crossExitCallBack != null)
        {
            crossExitCallBack.ExecuteCalls(exitFrom);
        }
    }

    // 公会轮空奖励
    static void OnCrossByeRewardCallBack(SysUtils.VarList args)
    {
        // Slots 3 and 4 are the reward count and a second value, both passed on unchanged.
        int rewardCount = args.GetInt(3);
        int indent = args.GetInt(4);

        if(crossByeRewardCallBack != null)
        {
            crossByeRewardCallBack.ExecuteCalls(rewardCount, indent);
            // The bye-reward prompt sits inside the null check, so it runs only when the delegate
            // field is non-null.
            GuildCrossGameData.Instance().PrompotByeReward(rewardCount, indent);
        }
    }


    /// <summary>
    /// 跨服数据相关-------------------------------------------------------
    /// </summary>
    /// <param name="args"></param>
    public static void OnGuildCrossSceneDataCallBack(SysUtils.VarList args)
    {
        // The sub-type is read at slot 2 and index advances to 3, so every handler below that
        // takes index starts at the first payload slot. Sub-types without a case are ignored.
        int index = 2;
        GuildCrossData.S2C_GVGLogic_SubMsg subType = (GuildCrossData.S2C_GVGLogic_SubMsg)args.GetInt(index++);
        switch (subType)
        {
            // 光辉光环项返回
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_AURA:
                if (gloryAuraChooseCallBack != null)
                {
                    gloryAuraChooseCallBack.ExecuteCalls(args, index);
                }
                break;
            // 地图地标建筑数据
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_MAP_BUILDING:
                CrossMapObjectData.OnCrossMapObjectCallBack(args, index);
                break;
            // 地图BOSS数据
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_MAP_BOSS:
                // The boss packet's payload is not read. The prompt panel opens at once and the
                // birth sound plays through a 10-second delay timer keyed "crossBoss_born".
                TimerManager.AddDelayTimer("crossBoss_born", 10.0f, OnBossBornSound);
                GUIManager.ShowView<CrossBossPromptPanel>();
                break;
            // 地图玩家数据
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_MAP_PLAYER:
                CrossMapObjectData.OnCrossMapPlayerCallBack(args, index);
                break;
            // 地图动态NPC数据
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_MAP_MOTIONAL_NPC:
                CrossMapObjectData.OnCrossMapMotionalCallBack(args, index);
                break;
            // 地图物体点击返回
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_MAP_CLICK:
                if (crossMapObjectPromptCallBack != null)
                {
                    crossMapObjectPromptCallBack.ExecuteCalls(args, index);
                }
                break;
            // 数据玩家同步
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_DATA_PLAYER:
                if (crossFightPlayerInfoCallBack != null)
                {
                    crossFightPlayerInfoCallBack.ExecuteCalls(args, index);
                }
                break;
            // 数据阵营同步
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_DATA_CAMP:
                if (crossFightCampInfoCallBack != null)
                {
                    crossFightCampInfoCallBack.ExecuteCalls(args, index);
                }
                break;
            // 数据的倒计时数据
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_DATA_COUNTDOWN:
                if (crossFightCountDownCallBack != null)
                {
                    crossFightCountDownCallBack.ExecuteCalls(args, index);
                }
                break;
            // 地图buff数据
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_MAP_BUFF:
                CrossMapObjectData.OnCrossMapBuffDataCallBack(args, index);
                break;
            // 地图野人数据
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_MAP_NORMAL:
                CrossMapObjectData.OnCrossMapWildManDataCallBack(args, index);
                break;
            // 复活倒计时
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_PLAYER_REVIVE_TIME:
                // Slot 3 is the revive countdown, passed to the death panel together with true.
                int time = args.GetInt(index++);
                DeadCountDownPanel.Open(time, true);
                break;
            // 击杀提示
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_KILL:
                KillTips(args, index);
                break;
            // 捡取龙蛋
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_PICK_UP_EGG:
                // The picker's name is a wide string, inserted into the crossboss_pick_egg text.
                string eggCatcher = args.GetWideStr(index++);
				CrossTextPrompt.AddCrossChatContent(TextManager.GetString("crossboss_pick_egg", eggCatcher));
                break;
            // 变化模型
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_CHANGE_MODEL:
                if(crossFightChangeToBossCallBack != null)
                {
                    crossFightChangeToBossCallBack.ExecuteCalls(args, index);
                }
                break;
            // 战斗下令
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_ORDER:
                // A text key, read with GetString, is translated first; then the issuing player's
                // wide-string name is read. The text gets player first, translated order second.
                string orderKey = args.GetString(index++);
                string orderServer = TextManager.GetUIString(orderKey);
                
                string orderPlayer = args.GetWideStr(index++);
                CrossTextPrompt.AddCrossChatContent(TextManager.GetString("UICrossMatch083", orderPlayer, orderServer));
                break;
            // 统计信息返回
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_STAT_DATA:
                // The packet is copied into a VarList from GetVarList, and that copy goes to the
                // panel callback rather than args. The panel is opened first if absent.
                SysUtils.VarList baseData = SysUtils.VarList.GetVarList();
                baseData.Copy(args);
                if (!GUIManager.HasView<CrossGuildOverPanel>())
                {
                    GUIManager.ShowView<CrossGuildOverPanel>();
                }
                GUIManager.CallViewFunc<CrossGuildOverPanel>(OnReciveGuildPlayerInfos, baseData);
                break;
            // 统计信息个人奖品
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_PERSONAL_AWD:
                // Same copy-and-open sequence as the stat data, but the panel fills its item grid
                // instead of its player grid.
                SysUtils.VarList baseitemData = SysUtils.VarList.GetVarList();
                baseitemData.Copy(args);
                if (!GUIManager.HasView<CrossGuildOverPanel>())
                {
                    GUIManager.ShowView<CrossGuildOverPanel>();
                }
                GUIManager.CallViewFunc<CrossGuildOverPanel>(OnReciveGuildItemInfos, baseitemData);
                break;
            // 经验获取
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_ADDEXP:
                int exp = args.GetInt(index++);
                // Experience and score gains are shown as plain number strings.
                CrossTextPrompt.AddExpPrompt(exp.ToString ());
                break;
            // 积分获取
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_ADDSCORE:
                int score = args.GetInt(index++);
                CrossTextPrompt.AddScorePrompt (score.ToString ());
                break;
            // 受到建筑物攻击
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_BE_ATTACTED:
                short high = 0;
                short low = 0;

                // The int is split by MathUtils.SplitShort into high and low; only low is used, as
                // the building-position key, and nothing is shown when no entry matches.
                int posAndType = args.GetInt(index++);
                MathUtils.SplitShort((uint)posAndType, ref high, ref low);
                GuildCrossData.MapBuildingPositionData posData = GuildCrossData.GetMapBuildingPositionData(low);
                if (posData != null)
                {
					CrossTextPrompt.AddBuildingPrompt(TextManager.GetString(posData.desc));
                }
                break;
            // 音效提示
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_AUDIO:
                AudioTips(args, index);
                break;
            // 统一结算界面关闭
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_STAT_SHUTDOWN:
                // Destroys the settlement panel only if it is open; otherwise the packet has no
                // effect.
                if (GUIManager.HasView<CrossGuildOverPanel>())
                {
                    GUIManager.DestroyView<CrossGuildOverPanel>();
                }
                break;
            // 出兵派发
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_DISPATCH_TROOPS:
                if(crossFightTroopsSortieCallBack != null)
                {
                    // The payload is not forwarded; subscribers get a single null argument.
                    crossFightTroopsSortieCallBack.ExecuteCalls(null);
                }
                break;
            // 承载强化
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TIPS_BATMAN_ADDITION:
				// The UI sound plays before the delegate fires, whether or not anyone is
				// subscribed.
				SoundControl.PlayUIAudio(157);
                if(crossFightTroopsEnhanceCallBack != null)
                {
                    crossFightTroopsEnhanceCallBack.ExecuteCalls(args, index);
                }
                break;
            // 同盟战团队BOSS血量更新
            case GuildCrossData.S2C_GVGLogic_SubMsg.S2C_GVGLOGIC_SUBMSG_TURRET_TOTAL_HP:
                if (crossLeagueTurretTotalHPChangeCallBack != null)
                {
                    // Subscribers get the list with index 3, the same convention as the other
                    // scene delegates.
                    crossLeagueTurretTotalHPChangeCallBack.ExecuteCalls(args, index);
                }
                break;
        }
    }

    /// <summary>
    /// View callback for the settlement panel. It expects exactly one argument, the copied VarList,
    /// and returns silently otherwise or when the view is not a CrossGuildOverPanel. The panel
    /// reads player rows from slot 3, just past the sub-type.
    /// </summary>
    static void OnReciveGuildPlayerInfos(IView view, params object[] args )
    {
        if(args == null || (args.Length != 1) )
        {
            return;
        }
        SysUtils.VarList packet = args[0] as SysUtils.VarList;
        if(packet == null)
        {
            return;
        }
        CrossGuildOverPanel guildcrossoverpanel = view as CrossGuildOverPanel;
        if(guildcrossoverpanel != null)
        {
            int index = 3;
            guildcrossoverpanel.SetPlayerGridInfos(packet, index);
        }
    }

    /// <summary>
    /// Same checks as the player-info callback, but the panel reads reward items starting at slot
    /// 3.
    /// </summary>
    static void OnReciveGuildItemInfos(IView view, params object[] args)
    {
        if (args == null || (args.Length != 1))
        {
            return;
        }
        SysUtils.VarList packet = args[0] as SysUtils.VarList;
        if (packet == null)
        {
            return;
        }
        CrossGuildOverPanel guildcrossoverpanel = view as CrossGuildOverPanel;
        if (guildcrossoverpanel != null)
        {
            int index = 3;
            guildcrossoverpanel.SetItemInfos(packet, index);
        }
    }

    /// <summary>
    /// 击杀提示
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    public static void KillTips(SysUtils.VarList args, int index)
    {
        // Makes seven reads in order: prompt type, then type, camp and name of the killed object,
        // then of the killer. Initializers run in textual order, so the post-increments follow the
        // packet order. The nested initializers without new set members on killedObject and
        // killObject as they already exist in the new prompt.
        CrossTextPrompt.ShowCrossKillPrompt(new GuildCrossData.CrossKillPrompt()
        {
            type = (GuildCrossData.GVGKillPrompts)args.GetInt(index++),
            killedObject =
            {
                type = (MapData.GVGObjTypes)args.GetInt(index++),
                camp = args.GetInt(index++),
                name = args.GetWideStr(index++)
            },
            killObject =
            {
                type = (MapData.GVGObjTypes)args.GetInt(index++),
                camp = args.GetInt(index++),
                name = args.GetWideStr(index++)
            }
        });
    }

    /// <summary>
    /// 音效提示相关
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    static void AudioTips(SysUtils.VarList args, int index)
    {
        // The int is split into high and low parts: high is taken as the object type and low as
        // the value.
        short high = 0;
        short low = 0;
        int typeAndValue = args.GetInt(index++);
        MathUtils.SplitShort((uint)typeAndValue, ref high, ref low);
        MapData.GVGObjTypes type = (MapData.GVGObjTypes)high;
        int value = low;
        // buff的提示  
        if (type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BUFF && value == 1)
        {
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_50);
        }
    }

    /// <summary>
    /// Target of the 10-second boss-birth timer.
    /// </summary>
    static void OnBossBornSound()
    {
		SoundControl.PlayUIAudio(156);
    }

    // 查询战斗所有信息
    public static bool QueryCrossFightAllInfo()
    {
        // Asks for the game data on the GVG logic channel and returns SendCustom's result
        // unchanged.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_GVG_LOGIC, (int)GuildCrossData.C2S_GVGLogic_SubMsg.C2S_GVGLOGIC_SUBMSG_REQ_GAME_DATA);
    }

    // 发送光辉选择
    public static bool QueryGloryAuraChoose(string id)
    {
        // Sends the chosen aura ID under the AURA sub-type; the bool is SendCustom's result.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_GVG_LOGIC, (int)GuildCrossData.C2S_GVGLogic_SubMsg.C2S_GVGLOGIC_SUBMSG_AURA, id);
    }


    // 发送地图物体信息
    public static bool QueryMapObjectPrompt(string objectID)
    {
        // Sends the clicked object's ID under the MAP_CLICK sub-type.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_GVG_LOGIC, (int)GuildCrossData.C2S_GVGLogic_SubMsg.C2S_GVGLOGIC_SUBMSG_MAP_CLICK, objectID);
    }


    // 发送战斗下令
    public static bool SendBattleOrder(string key)
    {
        // Sends the order key under the BATTLE_ORDER sub-type; the ORDER packet handled above
        // likewise carries a key string that is translated with GetUIString.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BATTLE_GVG_LOGIC, (int)GuildCrossData.C2S_GVGLogic_SubMsg.C2S_GVGLOGIC_SUBMSG_BATTLE_ORDER, key);
    }
}
