/*
 * Routes custom server messages to client handlers. RegistCallBack binds each numeric message ID
 * to a static method, and each handler reads its fields from a SysUtils.VarList by absolute slot.
 * Slot 1 holds the message ID, as the checks in on_switchSuitCallBack and on_playerkill show. Many
 * handlers start at slot 2 with a sub-type that picks a branch. A common pattern opens a view if
 * it is missing and then passes data to it through GUIManager.CallViewFunc, whose callback checks
 * the view and argument types before touching the panel. Dialogs are pooled PromptType objects
 * whose button callbacks send replies with GameCommand.SendCustom or return to login, and state
 * that lasts between messages mostly lives in static fields of other classes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZenvaLor.Interface;
using com.dorlemex.chosen.structs;


/// <summary>
/// Every handler is static and the constructor is empty, so the class works without instances; each
/// handler receives the whole VarList and indexes it by absolute slot rather than by a running
/// cursor shared with other handlers.
/// </summary>
public class ServerCustom
{
	#region CALLBACK

    /// <summary>
    /// Kinds of system-info message, read from slot 2 by on_system_info. Value 16 has no member, so
    /// a message carrying 16, or any other unlisted number, reaches the default branch there and is
    /// dropped without effect.
    /// </summary>
    enum TIPSTYPE
    {
        TIPSTYPE_GMINFO_MESSAGE = 0,				// GM消息
        TIPSTYPE_NORMAL_CHAT_MESSAGE = 1,			// 系统消息
        TIPSTYPE_TRUMPET_CHAT_MESSAGE = 2,			// 喇叭消息
        TIPSTYPE_EVENT_BROAD_MESSAGE = 3,			// 广播消息
        TIPSTYPE_WORLD_EVENT_MESSAGE = 4,			// 世界消息
        TIPSTYPE_PROPERTY_PROMPT_MESSAGE = 5,		// 左上角任务文字动效
        TIPSTYPE_SYSFUNCTION_PROMPT_MESSAGE = 6,	// COC功能屏幕弹出消息
        TIPSTYPE_GMCC_MESSAGE = 7,					// 飘绿色提示语，会在聊天框上方一截位置
        TIPSTYPE_ACHIEVE_MESSAGE = 8,				// 成就完成提示
        TIPSTYPE_REDPACK_MESSAGE = 9,				// 红包消息
        TIPSTYPE_SPEC_EVENT_BROAD_MESSAGE = 10,		// 专属广播消息盖子
        TIPSTYPE_SPEC_EVENT_BROAD2_MESSAGE = 11,	// 专属广播消息盖子2
        TIPSTYPE_SHOW_WINDOW_MESSAGE = 12,			// 输出弹出提示
        TIPSTYPE_EVENT_CHAT_MESSAGE = 13,           // 广播消息无喇叭
        TIPSTYPE_EVENT_LOOP_MESSAGE = 14,           // 广播消息无喇叭3次
        TIPSTYPE_EVENT_SHOW_GET_ITEM = 15,          // SHOW 获得物品 恋人巡游活动
        /// <summary>
        /// For this type only the config text ID str_sysinfo_exploit_crit is acted on; any other ID
        /// arriving with it is read and ignored.
        /// </summary>
        TIPSTYPE_EVENT_ARTCHAR_MESSAGE = 17,
    }

    /// <summary>
    /// Sub-types of message 32, read from slot 2 by OnEventPreventWallow; any other value falls to
    /// that handler's default branch and nothing is shown.
    /// </summary>
    public enum E_SC_PreventWallow
    {
        /// <summary>
        /// “防沉迷”配置的退出游戏类型
        /// </summary>
        S2C_PREVENT_WALLOW_TIPS_LEAVE_GAME = 1,

        /// <summary>
        /// “防沉迷”配置的在线游戏时间类型
        /// </summary>
        S2C_PREVENT_WALLOW_TIPS_ONLINE_TIME = 2
    }
    static System.Action sure;
    static PromptType.CallFunction suring;
    /// <summary>
    /// Scratch list of text-format arguments for on_system_info. It is cleared near the top of each
    /// call and turned into an array before use, so its contents never carry over from one message
    /// to the next. The two speech handlers declare local lists with the same name, which hide this
    /// field inside them.
    /// </summary>
    static List<object> datas = new List<object>();
    public ServerCustom()
    {
    }

    /// <summary>
    /// Binds message IDs to handlers through CustomSystem.RegistCustomCallback; handlers owned by
    /// managers and panels are bound directly without a wrapper here. ID 403 is passed twice with
    /// two different handlers, and several pairs of IDs (2005/2006, 2007/2008, 2009/2010 and
    /// others) share one handler. Whether a repeated ID replaces or adds to an earlier binding is
    /// decided inside CustomSystem. This must run before any of these messages arrive, or they have
    /// no handler.
    /// </summary>
    public static void RegistCallBack(bool bClear = true)
    {
		CustomSystem.RegistCustomCallback(1, on_system_info);
		CustomSystem.RegistCustomCallback(2, on_object_speech);
		CustomSystem.RegistCustomCallback(26, on_history_speech);
        CustomSystem.RegistCustomCallback(10, on_server_effect);
        CustomSystem.RegistCustomCallback(1401, on_object_attack);
        CustomSystem.RegistCustomCallback(1402, request_target_pos);
        CustomSystem.RegistCustomCallback(1403, locate_object);
        CustomSystem.RegistCustomCallback(1404, random_multi_attack);
        CustomSystem.RegistCustomCallback(11, on_object_buff);
        CustomSystem.RegistCustomCallback(2001, on_recive_pvp_war);
        CustomSystem.RegistCustomCallback(2002, on_cross_battle_war);
        CustomSystem.RegistCustomCallback(401, on_confirm_add_friend);
        CustomSystem.RegistCustomCallback(412, on_confirm_invite_team);
        CustomSystem.RegistCustomCallback(447, on_team_scene);
        CustomSystem.RegistCustomCallback(1601, on_task_award_recive);
        CustomSystem.RegistCustomCallback(1106, on_first_login_recive);
        CustomSystem.RegistCustomCallback(1602, on_task_recive);
        CustomSystem.RegistCustomCallback(407, on_nation_battle);
        CustomSystem.RegistCustomCallback(410, on_offline_reward);
        CustomSystem.RegistCustomCallback(439, on_offline_recoup);
        CustomSystem.RegistCustomCallback(1003, on_Server_Time);
        CustomSystem.RegistCustomCallback(202, on_drop_pickup);
        CustomSystem.RegistCustomCallback(213, on_drop_pick_resulit);
        CustomSystem.RegistCustomCallback(1405, on_dead_effect);
        CustomSystem.RegistCustomCallback(1201, on_dailyFight);
        CustomSystem.RegistCustomCallback(201, on_rank);
        CustomSystem.RegistCustomCallback(424, on_switchSuitCallBack);
        CustomSystem.RegistCustomCallback(419, on_deadprompt);
        CustomSystem.RegistCustomCallback(432, on_playerkill);
        CustomSystem.RegistCustomCallback(1406, on_skillHitFailed);
        CustomSystem.RegistCustomCallback(433, on_nation_info);
        CustomSystem.RegistCustomCallback(435, GuildDataManager.OnGuildActivityCallBack);
        CustomSystem.RegistCustomCallback(403, GuildDataManager.OnGuildInfoCallBack);
        CustomSystem.RegistCustomCallback(403, CrossServerFightManager.CrossServerFightListen);
        CustomSystem.RegistCustomCallback(1004, on_check_ablity);
        CustomSystem.RegistCustomCallback(443, on_drinkCallBack);
        CustomSystem.RegistCustomCallback(438, on_redPacketCallBack);
        CustomSystem.RegistCustomCallback(437, on_world_boss_callback);
        CustomSystem.RegistCustomCallback(446, on_world_award_callback);
        CustomSystem.RegistCustomCallback(29, on_rest_net_callback);

        // Message 415 starts a repeating timer named StayTime in on_stay_time. Clearing every
        // timer with that prefix during registration means a timer started before this
        // registration pass does not keep running on its own.
        TimerManager.ClearTimerWithPrefix("StayTime");
        CustomSystem.RegistCustomCallback(415, on_stay_time);
        CustomSystem.RegistCustomCallback(1903, on_system_buy_prompt);
        CustomSystem.RegistCustomCallback(1407, on_translate_confirm);
        CustomSystem.RegistCustomCallback(606, on_dead_help);
        CustomSystem.RegistCustomCallback(458, on_show_gift);
        CustomSystem.RegistCustomCallback(449, on_apply_list);
        CustomSystem.RegistCustomCallback(450, on_searchenemy);
        CustomSystem.RegistCustomCallback(28, on_game_out);
        CustomSystem.RegistCustomCallback(607, on_fast_use_item);
        CustomSystem.RegistCustomCallback(451, LoginAwardManager.on_seven_day);
        CustomSystem.RegistCustomCallback(452, OnOfficerWorship);
        CustomSystem.RegistCustomCallback(456, GuildDataManager.OnGuildDineCallBack);
        CustomSystem.RegistCustomCallback(454, OnShowAnswerPandel);
        CustomSystem.RegistCustomCallback(803, OnWarWeapons);
        CustomSystem.RegistCustomCallback(459, onWorldData);
        CustomSystem.RegistCustomCallback(461, OnTreasurySeeking);
        CustomSystem.RegistCustomCallback(471, OpenCallBossActivity);
        CustomSystem.RegistCustomCallback(207, OnShowBlackStoreOpen);
        CustomSystem.RegistCustomCallback(208, OnReciveBlackStoreClose);
        CustomSystem.RegistCustomCallback(460, GameMessage.MonkeysBattle);
        CustomSystem.RegistCustomCallback(466, NationalActivityMessage.NationalBattle);
        CustomSystem.RegistCustomCallback(462, GuildCrossManager.OnGuildCrossDataCallBack);
        CustomSystem.RegistCustomCallback(2004, GuildCrossManager.OnGuildCrossSceneDataCallBack);
        CustomSystem.RegistCustomCallback(210, GlobalRankData.OnGlobalRank);
        CustomSystem.RegistCustomCallback(465, TeacherAndPupilRela.OnReceive);
        CustomSystem.RegistCustomCallback(464, LoverManager.OnReciveServerInfo);
        CustomSystem.RegistCustomCallback(30, OnRecieveServerMsgShowLoversGreetingPanel);
        CustomSystem.RegistCustomCallback(1202, OnReciveServerMsgHurtRankCallBack);
        CustomSystem.RegistCustomCallback(1105, ChangeJobHandleServerMsg.OnRegistCallBackChangeJob);
        CustomSystem.RegistCustomCallback(440, GameCenterLogic.OnAchievementRecive);
        CustomSystem.RegistCustomCallback(467, PetTreasureManager.OnProcessServerMsg);
        CustomSystem.RegistCustomCallback(1104, OnReciveChangeCamera);
        CustomSystem.RegistCustomCallback(423, On_armyLife_finish);
        CustomSystem.RegistCustomCallback(2005, CVCWarManager.OnProcessServerMsg);
        CustomSystem.RegistCustomCallback(2006, CVCWarManager.OnProcessServerMsg);
        CustomSystem.RegistCustomCallback(2007, OneOnOneFightPanelManager.OneOnOneListen);
        CustomSystem.RegistCustomCallback(2008, OneOnOneFightPanelManager.OneOnOneListen);
        CustomSystem.RegistCustomCallback(2019, CrossServerFightManager.CrossServerFightListen);
        CustomSystem.RegistCustomCallback(2020, CrossServerFightManager.CrossServerFightListen);
        CustomSystem.RegistCustomCallback(2009, CrossServerMatchManager.OnCorssServerTeamMatchListener);
        CustomSystem.RegistCustomCallback(2010, CrossServerMatchManager.OnCorssServerTeamMatchListener);
        CustomSystem.RegistCustomCallback(2017, CrossResourceWarManager.CrossResouceWarListen);
        CustomSystem.RegistCustomCallback(2018, CrossResourceWarManager.CrossResouceWarListen);
        CustomSystem.RegistCustomCallback(2013, CrossServerMatchManager.OnMapMatchListener);
        CustomSystem.RegistCustomCallback(2014, CrossServerMatchManager.OnMapMatchListener);
        CustomSystem.RegistCustomCallback(1107, OnChangeCampLittleCallBack);
        CustomSystem.RegistCustomCallback(470, OnRecieveServerMonsterChallenge); 
        CustomSystem.RegistCustomCallback(468, HijackActivity.OnProcessServerMsg);
        CustomSystem.RegistCustomCallback(472, ManorDataManager.ManorListen);
        CustomSystem.RegistCustomCallback(473, InvitePanel.InviteListen);
        CustomSystem.RegistCustomCallback(475, OldPlayerComeBack);
        CustomSystem.RegistCustomCallback(2012, OnCorssWarOutSceneReq);
        CustomSystem.RegistCustomCallback(2011, OnCorrsWarInSceneReq);
        CustomSystem.RegistCustomCallback(2015, GuildCrossManager.OnCrossLeagueCallBack);
        CustomSystem.RegistCustomCallback(2016, GuildCrossManager.OnCroosLeagueRoomCallBack);
        CustomSystem.RegistCustomCallback(477, CrossTeamBossData.OnCrossTeamCallBack);
        CustomSystem.RegistCustomCallback(31, GuildCrossManager.OnISwatchStateChangeCallBack);
        CustomSystem.RegistCustomCallback(804, SkillPrompt.OnServerAIStageCallBack);
        CustomSystem.RegistCustomCallback(1005, On_switchState_finish);
        CustomSystem.RegistCustomCallback(32, OnEventPreventWallow);
        CustomSystem.RegistCustomCallback(613, WingFlyUpDataMgr.ParseWingArgs);
        // Message 2376 joins or leaves voice rooms, and only when LanvaVan.AudioPlatform is set
        // (see norsazo).
        CustomSystem.RegistCustomCallback(2376, norsazo);
        CustomSystem.RegistCustomCallback(2021, PetSecretClosingAccountData.OnReciveServerMsgCallBack);
        CustomSystem.RegistCustomCallback(2022, PetSecretSceneData.ServerMsgCallBack);
    }

    /// <summary>
    /// '防沉迷'回调处理
    /// </summary>
    /// <param name="args"></param>
    private static void OnEventPreventWallow(SysUtils.VarList args)
    {
        // A null list is ignored. Otherwise slot 2 is the sub-type and the remaining fields start
        // at slot 3.
        if (args == null)
        {
            return;
        }
        int paramsIndex = 2;
        int iSubId = args.GetInt(paramsIndex++);
        switch ((E_SC_PreventWallow)iSubId)
        {
            // Leave-game notice: OK returns to the login stage, and cancel opens the configured
            // page and then also returns to login, so both buttons end the session.
            case E_SC_PreventWallow.S2C_PREVENT_WALLOW_TIPS_LEAVE_GAME:
                {
                    PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    type.layer = 3;
                    type.title = TextManager.GetUIString("UI30108");
                    type.content = TextManager.GetString("UI_fangchenmi_02");
                    type.style = PromptType.Style.CANCEL;
                    type.callback_ok = ConfirmQuitGame;
                    type.callback_cancel = ConfirmQuitGameAndHtml;

                    // An open notice is destroyed before the new one is shown, so only one notice
                    // is open at a time and it carries this message's text and callbacks.
                    if (GUIManager.HasView<SystemIndulgePromptPanel>())
                    {
                        GUIManager.DestroyView<SystemIndulgePromptPanel>();
                    }
                    GUIManager.ShowView<SystemIndulgePromptPanel>(type);
                }
                break;
            case E_SC_PreventWallow.S2C_PREVENT_WALLOW_TIPS_ONLINE_TIME:
                {
                    // Slot 3 holds the online time. It is compared with SECOND_FOR_1_HOUR and
                    // divided by SECOND_FOR_1_MIN, so it must be in the same unit as those
                    // constants.
                    int nOnlineTime = args.GetInt(paramsIndex++);
                    int nHour = 0;
                    int nMinute = 0;
                    string strContent;
                    // Under one hour only minutes are shown; otherwise whole hours plus the
                    // leftover minutes. If the constants are 3600 and 60, a value of 5400 gives 1
                    // hour and (5400 − 3600) / 60 = 30 minutes, while 3599 gives 59 minutes;
                    // leftover seconds are lost to integer division.
                    if (nOnlineTime < GameDefine.Number.SECOND_FOR_1_HOUR)
                    {
                        nMinute = nOnlineTime / GameDefine.Number.SECOND_FOR_1_MIN;
                        strContent = TextManager.GetString("UI_fangchenmi_01", new object[] { UtilTools.StringBuilder(new object[] { nMinute, TextManager.GetUIString("UI400008") }) });
                    }
                    else
                    {
                        nHour = nOnlineTime / GameDefine.Number.SECOND_FOR_1_HOUR;
                        nMinute = (nOnlineTime - nHour * GameDefine.Number.SECOND_FOR_1_HOUR) / GameDefine.Number.SECOND_FOR_1_MIN;
                        strContent = TextManager.GetString("UI_fangchenmi_01", new object[] { UtilTools.StringBuilder(new object[] { nHour, TextManager.GetUIString("UI400009"), nMinute, TextManager.GetUIString("UI400008") }) });
                    }
                    PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    type.layer = 3;
                    type.title = TextManager.GetUIString("UI30108");
                    type.content = strContent;
                    type.style = PromptType.Style.CANCEL;
                    // No OK callback is set in this branch; cancel opens the page without leaving
                    // the game, unlike the leave-game branch above.
                    type.callback_cancel = ConfirmQuitOpenHtml;

                    if (GUIManager.HasView<SystemIndulgePromptPanel>())
                    {
                        GUIManager.DestroyView<SystemIndulgePromptPanel>();
                    }
                    GUIManager.ShowView<SystemIndulgePromptPanel>(type);
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 防沉迷 退出游戏并打开介绍页面
    /// </summary>
    /// <param name="data"></param>
    private static void ConfirmQuitGameAndHtml(PromptType data)
    {
        DorbeBex.getInstance.U3DOpenURL(Config.EventPreventWallowUrl);
        LoginStage.GoBackLogin();
    }


    // 防沉迷 退出游戏确认
    private static void ConfirmQuitGame(PromptType data)
    {
        LoginStage.GoBackLogin();
    }

    // 防沉迷  redirect to html page.
    private static void ConfirmQuitOpenHtml(PromptType data)
    {
        DorbeBex.getInstance.U3DOpenURL(Config.EventPreventWallowUrl);
    }


    /// <summary>
    /// Slot 2 is the sub-type and the index after it is passed on to the reader. Only
    /// SC_CHANGE_NATION_REQUEST_WITH_LOVER is handled; any other sub-type is read and ignored.
    /// </summary>
    private static void OnChangeCampLittleCallBack(SysUtils.VarList args)
    {
        if (args == null)
        {
            return;
        }
        int paramsIndex = 2;
        ChangeCampMsgDefine.ChangeCampServerMsgToClient subId = (ChangeCampMsgDefine.ChangeCampServerMsgToClient)args.GetInt(paramsIndex++);

        switch (subId)
        {
            case ChangeCampMsgDefine.ChangeCampServerMsgToClient.SC_CHANGE_NATION_REQUEST_WITH_LOVER:
                OnShowChangeCampLittlePanel(args, paramsIndex);
                break;
        }
    }

    /// <summary>
    /// Reads an Int64 payment amount and then an int count from the given index, and opens
    /// ChangeCampLittlePanel with them as a two-element array. If the panel is already open the new
    /// values are dropped instead of replacing what it shows.
    /// </summary>
    private static void OnShowChangeCampLittlePanel(SysUtils.VarList args, int index)
    {
        long nPayMoney = args.GetInt64(index++);
        int nTimeCount = args.GetInt(index++);
        object[] paraArr = new object[2];
        paraArr[0] = nPayMoney;
        paraArr[1] = nTimeCount;
        if (!GUIManager.HasView<ChangeCampLittlePanel>())
        {
            GUIManager.ShowView<ChangeCampLittlePanel>(paraArr);
        }
    }

    /// <summary>
    /// 接收来自服务器的消息，显示或者关闭 情侣信物的打招呼面板
    /// </summary>
    /// <param name="args"></param>
    private static void OnRecieveServerMsgShowLoversGreetingPanel(SysUtils.VarList args)
    {
        // Slot 2 holds an item ID. The index is not advanced because nothing else is read from
        // this message.
        int paramsIndex = 2;
        string itemId = args.GetString(paramsIndex);

        //组队 传送星塔 跨服组队 跨服战场 联赛战场 世界BOSS 占领战  活动地图 活动地图
        SceneMode mode = NationData.GetSceneMode();
        // In these team, cross-server and battle scene modes the greeting panel is closed and
        // never reopened, whatever item ID arrived.
        if (mode == SceneMode.TeamWork ||
            mode == SceneMode.CrossFight ||
            mode == SceneMode.CrossGuild ||
            mode == SceneMode.CVCWar ||
            mode == SceneMode.ManorWar ||
            mode == SceneMode.MapMath ||
            mode == SceneMode.CrossResourceWar ||
            mode == SceneMode.CSSWarScene ||
            mode == SceneMode.OneOnOne)
        {
            if (GUIManager.HasView<LoversGreetingPanel>())
                GUIManager.DestroyView<LoversGreetingPanel>();
            return;
        }


        // Only the three wedding_rite IDs open the panel, destroying any open one first so the new
        // ID is shown. Any other ID leaves a panel that is already open as it is.
        if (itemId.Equals("wedding_rite_1") || itemId.Equals("wedding_rite_2") || itemId.Equals("wedding_rite_3"))
        {
            if (GUIManager.HasView<LoversGreetingPanel>())
                GUIManager.DestroyView<LoversGreetingPanel>();

            GUIManager.ShowView<LoversGreetingPanel>(itemId);
        }
    }

    /// <summary>
    /// 伤害排行返回值
    /// </summary>
    /// <param name="args"></param>
    private static void OnReciveServerMsgHurtRankCallBack(SysUtils.VarList args)
    {
        HurtRankManager.OnServerMsgCallBack(new object[] { args });
    }


    /// <summary>
    /// 接收挑战Boss返回值
    /// </summary>
    /// <param name="args"></param>
    private static void OnRecieveServerMonsterChallenge(SysUtils.VarList args)
    {
        // Slot 2 picks the branch: 1 forwards the list to a running ShopPanel, 2 opens
        // ChallengeOverPanel once, and 3 forwards to a running ChallengePanel. Branches 1 and 3 do
        // nothing when their panel is not running, so those updates are lost rather than queued.
        if (args.GetInt(2) == 1)
        {
            if (GUIManager.HasView<ShopPanel>() && GUIManager.GetViewRuning<ShopPanel>("ShopPanel") != null)
            {
                GUIManager.GetViewRuning<ShopPanel>("ShopPanel").MonsterChallengeListen(args);
            }
        }
        else if (args.GetInt(2) == 2)
        {
            if (!GUIManager.HasView<ChallengeOverPanel>())
            {
                GUIManager.ShowView<ChallengeOverPanel>(args);
            }
        }
        else if (args.GetInt(2) == 3)
        {
            if (GUIManager.GetViewRuning<ChallengePanel>("ChallengePanel") != null)
            {
                GUIManager.GetViewRuning<ChallengePanel>("ChallengePanel").ChallengeListen(args);
            }
        }
    }

    /// <summary>
    /// 相机切换处理服务器消息
    /// </summary>
    private static void OnReciveChangeCamera(SysUtils.VarList args)
    {
        //0:ShowObj 1:DeleteCtrlObj
        int shake_event = 0;
        int clear_event = 1;
        int index = 2;

        // Sub-type 0 makes the camera follow the object in slot 3; sub-type 1 clears and then
        // resets the follow target. The local names shake_event and clear_event only hold these
        // two constants.
        int subId = args.GetInt(index++);
        if (subId == shake_event)//0:摄像机开始跟随物体
        {
            SysUtils.ObjectID followObjectid = args.GetObject(index++);
            // A null object ID leaves the current follow target unchanged.
            if (!followObjectid.IsNull())
            {
                CameraControl.SetFollowObject(followObjectid);
            }
        }
        else if (subId == clear_event)//1:清除摄像机跟随物体（方向始终于角色的方向保持一致,角度不变）
        {
            CameraControl.ClearFollowObject();
            CameraControl.ResetFollowObject();
        }
    }

    // 关闭二级黑市界面
    private static void OnReciveBlackStoreClose(SysUtils.VarList args)
    {
        // An open EquipmenetShopPanel is told first; the black-store shortcut is turned off with
        // -1 whether or not that panel is open.
        EquipmenetShopPanel equipPanel = GUIManager.GetViewRuning<EquipmenetShopPanel>("EquipmenetShopPanel");
        if (equipPanel != null)
        {
            equipPanel.OnReciveBlackStoreClose();
        }

        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.BLACKSTORE, -1);
    }

    // 二级黑市开启
    private static void OnShowBlackStoreOpen(SysUtils.VarList args)
    {
        // In this file SetFunctionOpenOrClose receives 0 where a feature is turned on and -1 where
        // it is turned off; this turns the black-store shortcut on.
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.BLACKSTORE, 0);
    }

    private static void on_cross_battle_war(SysUtils.VarList args)
    {
        CrossServerFightManager.OnResolveBattleInfo(args);

    }

    private static void on_recive_pvp_war(SysUtils.VarList args)
    {
        CrossServerManager.OnCommonReciveChangeServer(args);
    }

    /// <summary>
    /// Slot 2: 1 opens AnswerPanel if needed and loads the question data into it, 2 closes it, and
    /// other values do nothing. The payload is copied into a list from VarList.GetVarList, and that
    /// copy, not args itself, reaches the panel.
    /// </summary>
    private static void OnShowAnswerPandel(SysUtils.VarList args)
    {

        SysUtils.VarList newArgs = SysUtils.VarList.GetVarList();
        int index = 2;
        newArgs.Copy(args);
        int nType = newArgs.GetInt(index);
        if (nType == 1)
        {
            if (!GUIManager.HasView<AnswerPanel>())
            {
                GUIManager.ShowView<AnswerPanel>();
            }

            GUIManager.CallViewFunc<AnswerPanel>(OnShowAnswerPandelSystemPrompt, newArgs);
        }
        else
        {
            if (nType == 2)
            {
                if (GUIManager.HasView<AnswerPanel>())
                {
                    GUIManager.DestroyView<AnswerPanel>();
                }
            }
        }
    }

    /// <summary>
    /// CallViewFunc callback: it returns on a null view, a missing argument, a view that is not an
    /// AnswerPanel or an argument that is not a VarList, and only then calls SetAnswerInfo.
    /// </summary>
    private static void OnShowAnswerPandelSystemPrompt(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            AnswerPanel answerPanel = view as AnswerPanel;
            SysUtils.VarList vl = args[0] as SysUtils.VarList;
            if (answerPanel != null && vl != null)
            {
                answerPanel.SetAnswerInfo(vl);
            }
        }
    }

    /// <summary>
    /// Slot 2: 1 replaces any open NewItemsPrompt with one built from this message; 2 keeps a
    /// single FastUseItemPanel open and passes each message's list to it through AddItems. Other
    /// values are ignored.
    /// </summary>
    private static void on_fast_use_item(SysUtils.VarList args)
    {
        int index = 2;

        int iType = args.GetInt(index++);
        switch (iType)
        {
            case 1:  //新物品获得时
                {
                    if (GUIManager.HasView<NewItemsPrompt>())
                        GUIManager.DestroyView<NewItemsPrompt>();

                    GUIManager.ShowView<NewItemsPrompt>(args);
                }
                break;
            case 2:
                {
                    if (!GUIManager.HasView<FastUseItemPanel>())
                    {
                        GUIManager.ShowView<FastUseItemPanel>(args);
                    }

                    GUIManager.CallViewFunc<FastUseItemPanel>(on_fast_use_itemSystemPrompt, args);
                }
                break;
        }
    }

    private static void on_fast_use_itemSystemPrompt(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            FastUseItemPanel fastUseItemPanel = view as FastUseItemPanel;
            SysUtils.VarList vl = args[0] as SysUtils.VarList;
            if (fastUseItemPanel != null && vl != null)
            {
                fastUseItemPanel.AddItems(vl);
            }
        }
    }

    // 直接退出游戏
    public static void on_game_out(SysUtils.VarList args)
    {
        // Slot 2 is a text config ID, not display text; it is resolved with TextManager.GetString
        // inside the view callback.
        int index = 2;
        //配置表格ID
        string strContent = args.GetString(index++);
        // isGameOut stays true from here until the player presses OK, when OnSureGameOutClick
        // clears it and returns to the login stage.
        ConnectStage.isGameOut = true;
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(OnShow_on_game_outSystemPrompt, strContent);
    }

    private static void OnShow_on_game_outSystemPrompt(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemPrompt systemPrompt = view as SystemPrompt;
            string strContent = args[0] as string;
            if (systemPrompt != null && !string.IsNullOrEmpty(strContent))
            {
                PromptType tips = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                tips.layer = 3;
                tips.title = TextManager.GetUIString("UI30108");
                tips.content = TextManager.GetString(strContent);
                tips.style = PromptType.Style.OK;
                tips.callback_ok = OnSureGameOutClick;
                systemPrompt.UpdateContent(tips);
            }
        }
    }

    private static void OnSureGameOutClick(PromptType type)
    {
        ConnectStage.isGameOut = false;
        LoginStage.GoBackLogin();
    }

    /// <summary>
    /// Any open shop prompt is destroyed and a new one is built from a copy of the payload, so the
    /// view never holds args itself.
    /// </summary>
    private static void on_system_buy_prompt(SysUtils.VarList args)
    {
        if (GUIManager.HasView<SystemShopPrompt>())
            GUIManager.DestroyView<SystemShopPrompt>();

        SysUtils.VarList newArgs = SysUtils.VarList.GetVarList();
        newArgs.Copy(args);
        GUIManager.ShowView<SystemShopPrompt>(newArgs);
    }

    private static void on_rank(SysUtils.VarList args)
    {
        RankManager.on_rank(args);
    }

    private static void on_redPacketCallBack(SysUtils.VarList args)
    {
        RedPackPanel.OnRecvRedPackMsg(args);
    }

    private static void on_world_boss_callback(SysUtils.VarList args)
    {
        WorldBossManager.RespondWorldBossListen(args);
    }

    private static void on_world_award_callback(SysUtils.VarList args)
    {
        WorldBossManager.RespondBossLotteryListen(args);
    }

    /// <summary>
    /// Calls RestTime on the Game instance when one exists; the payload is not read.
    /// </summary>
    private static void on_rest_net_callback(SysUtils.VarList args)
    {
        Game game = Instance.Get<Game>();
        if (game != null)
        {
            game.RestTime();
        }
    }

    private static void on_drinkCallBack(SysUtils.VarList args)
    {
        PartnerExecutor.OnRecvDrinkMsg(args);
    }

    /// <summary>
    /// 灵魂，装备，幻化，技能换装
    /// </summary>
    /// <param name="args"></param>
    private static void on_switchSuitCallBack(SysUtils.VarList args)
    {
        // Slot 0 must be at least 2, slot 1 must be 424 (this message's ID) and slot 2 must be 4;
        // any other combination returns without effect, and 0 in slot 0 returns at once.
        int index = 0;
        int iCheck = args.GetInt(index);
        if (iCheck == 0)
        {
            return;
        }
        else
        {
            int iCMD = args.GetInt(1);
            if (iCMD != 424)
            {
                return;
            }
            if (iCheck < 2)
            {
                return;
            }
            int iType = args.GetInt(2);
            if (iType != 4)
            {
                return;
            }
            // The sound plays before the role, model and suit checks below, so it is heard even
            // when no text is shown.
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_shen);
            int soulid = Instance.Get<RoleEquipmentInfo>().UnifiedSoulLevel;
            int soulId = Instance.Get<RoleEquipmentInfo>().UnifiedSoulClass;

            if (ObjectManager.mRole == null)
            {
                return;
            }

            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);

            if (modelInfo == null)
            {
                LogSystem.LogWarning("can not get job sex info");
                return;
            }


            int nJob = modelInfo.iJob;
            int nSex = modelInfo.iSex;
            // GetCurrentSuitLv uses the role's job and sex from its model config plus
            // UnifiedSoulLevel and UnifiedSoulClass. A null result skips the level check and is
            // passed on, and the view callback then ignores it; a result with curSuitLv of 0 or
            // less is logged and stops here.
            SuitManager.SoulSuitQuery tmpSoulSuitInfo = SuitManager.GetCurrentSuitLv(nJob, nSex, soulid, soulId);

            if (tmpSoulSuitInfo != null)
            {
                if (tmpSoulSuitInfo.curSuitLv <= 0)
                {
                    LogSystem.LogWarning("curSuitLv is:" + tmpSoulSuitInfo.curSuitLv);
                    return;
                }
            }

            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }

            GUIManager.CallViewFunc<SystemText>(on_switchSuitCallBackSystemPrompt, tmpSoulSuitInfo);

        }
    }

    private static void on_switchSuitCallBackSystemPrompt(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            SuitManager.SoulSuitQuery tmpSoulSuitInfo = args[0] as SuitManager.SoulSuitQuery;
            if (systemText != null && tmpSoulSuitInfo != null)
            {
                // Only the query's soulClass reaches the view.
                systemText.AddSoulSuitActive(tmpSoulSuitInfo.soulClass);
            }
        }
    }

    /// <summary>
    /// Slot 2 is passed to Game.GetDelayTime, and the result is subtracted from the receive time
    /// taken from realtimeSinceStartup to give mfDisplayTime_Ping. Nothing is measured without a
    /// Game instance or while mfDelayTime is below 0.001.
    /// </summary>
    private static void on_delay_time(SysUtils.VarList args)
    {
        int time = args.GetInt(2);
        float recv = Time.realtimeSinceStartup;
        Game pGame = Instance.Get<Game>();
        if (pGame == null || pGame.mfDelayTime < 0.001f)
            return;
        pGame.mfDisplayTime_Ping = recv - pGame.GetDelayTime(time);
    }

    //任务物品文字显示
    private static void on_task_recive(SysUtils.VarList args)
    {
        Instance.Get<TaskCustomLogic>().OnTaskRecive(args);
    }

    /// <summary>
    /// A payload of four or fewer slots has only slots 2 and 3 to read, and 0 is passed as the
    /// third argument; a longer payload also passes slot 4.
    /// </summary>
    private static void on_Server_Time(SysUtils.VarList args)
    {
        int vars_count = args.GetCount();
        if (vars_count <= 4)
        {
            GameDefine.CorrectLocalTime(args.GetInt64(2), args.GetInt64(3), 0);
        }
        else
        {
            GameDefine.CorrectLocalTime(args.GetInt64(2), args.GetInt64(3), args.GetInt64(4));
        }
    }

    private static void on_nation_battle(SysUtils.VarList args)
    {
        NWMessageHandle.NationBattle(args);
    }

    private static void on_nation_info(SysUtils.VarList args)
    {
        NationInfoManager.OnCallBack(args);
    }

    //任务完成，获得奖励
    private static void on_task_award_recive(SysUtils.VarList args)
    {
        // Only result 1 shows anything: slot 3 is the award ID, and slots 4 and 5 are the two
        // scale factors passed to SetPercentToList. An award ID with no AwardVo shows nothing.
        int index = 2;
        int iRet = args.GetInt(index++);

        //领取成功
        if (iRet == 1)
        {
            string strID = args.GetString(index++);
            float percent = args.GetFloat(index++);
            float coefficient = args.GetFloat(index++);
            com.dorlemex.chosen.structs.AwardVo vo = TaskManager.GetAwardById(strID);
            if (vo != null)
            {

                List<AwardItem> items = SetPercentToList(ref vo, percent, coefficient);
                TaskFinishPropsTool.ShowFinishProps(items);
            }
        }
    }

    /// <summary>
    /// Expands the award into items and scales their counts. If either factor is zero or negative
    /// the list is returned unscaled. Only entries flagged isValue or of type Item are scaled: Exp
    /// entries use coefficient and all others use percent, each rounded down with FloorToInt. For
    /// example num 100 with percent 1.5 becomes 150, and num 7 with percent 0.5 becomes 3.
    /// </summary>
    private static List<AwardItem> SetPercentToList(ref com.dorlemex.chosen.structs.AwardVo vo, float percent, float coefficient)
    {
        List<AwardItem> listItem = UtilTools.AwardVoToList(vo, true);
        if (percent <= 0 || coefficient <= 0)
        {
            return listItem;
        }
        for (int i = 0; i < listItem.Count; i++)
        {
            AwardItem item = listItem[i];
            if (item.isValue || item.type == AwardItem.AwardType.Item)
            {
                if (item.type == AwardItem.AwardType.Exp)
                {
                    item.num = Mathf.FloorToInt(coefficient * item.num);
                }
                else
                {
                    item.num = Mathf.FloorToInt(percent * item.num);
                }
            }
        }
        return listItem;
    }

    /// <summary>
    /// Slot 2 is 1 when the shop may open on its own. It opens only for a role that has paid
    /// before, whose level is above lowShopUILevel (parsed with a default of 0) and whose VIP level
    /// is below 12, and only outside cross-server, team and map-match scenes.
    /// </summary>
    private static void on_first_login_recive(SysUtils.VarList args)
    {
        int index = 2;
        int isAuto = args.GetInt(index++);
        CRoleObject robj = ObjectManager.mRole;
        // Without a role or its data object nothing opens and no gift-bag query is sent.
        if (robj == null || robj.mDataObject == null) return;
        int isFirstPay = 0;
        robj.mDataObject.QueryPropInt("PayAlready", ref isFirstPay);
        int nVipLevel = 0;
        robj.mDataObject.QueryPropInt("VipLevel", ref nVipLevel);
        int nLevel = 0;
        robj.mDataObject.QueryPropInt("Level", ref nLevel);
        string reply_lowShopUILevel = GameConfigManager.GetConfigDataById("lowShopUILevel");
        int lowShopLevel = UtilTools.IntParse(reply_lowShopUILevel, 0);

        bool aboveShopLevel = nLevel > lowShopLevel;
        if (isFirstPay != 0 && aboveShopLevel && nVipLevel < 12)
        {
            if (GameSceneManager.mode != SceneMode.CrossFight &&
               GameSceneManager.mode != SceneMode.CrossGuild &&
               GameSceneManager.mode != SceneMode.CVCWar &&
               GameSceneManager.mode != SceneMode.MapMath &&
               GameSceneManager.mode != SceneMode.TeamWork &&
               !CrossServerMatchManager.bIsTeamCrossServer && isAuto == 1)
            {
                if (!GUIManager.HasView<ShopRightMain>())
                {
                    GUIManager.ShowView<ShopRightMain>();
                }
            }
        }

        // When the shop is not open, the same scene checks gate a gift-bag query. The handler for
        // message 205 is registered before request 6 of CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY is sent,
        // so OnRegistCallBack is bound when the answer arrives; the registration is repeated on
        // every call.
        if (!GUIManager.HasView<ShopRightMain>())
        {
            if (GameSceneManager.mode != SceneMode.CrossFight &&
               GameSceneManager.mode != SceneMode.CrossGuild &&
               GameSceneManager.mode != SceneMode.CVCWar &&
               GameSceneManager.mode != SceneMode.MapMath &&
               GameSceneManager.mode != SceneMode.TeamWork &&
               !CrossServerMatchManager.bIsTeamCrossServer)
            {
                CustomSystem.RegistCustomCallback(205, OnRegistCallBack);//是否礼包购买
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, 6);
            }
        }
    }

    /// <summary>
    /// Acts only when slot 2 is 0 and slot 3 is 6. Slot 3 is read by absolute position, so index++
    /// steps past it and the remaining count comes from slot 4. A positive count opens
    /// LimitGiftBagPanel if it is not already open.
    /// </summary>
    public static void OnRegistCallBack(SysUtils.VarList args)
    {
        int index = 2;
        int iRet = args.GetInt(index++);

        if (iRet == 0)
        {
            int type = args.GetInt(3);

            if (type == 6)
            {
                index++;
                int nLeft = args.GetInt(index++);
                if (nLeft > 0)
                {
                    if (!GUIManager.HasView<LimitGiftBagPanel>())
                    {
                        GUIManager.ShowView<LimitGiftBagPanel>();
                    }
                }
            }
        }
    }

    public static void on_object_attack(SysUtils.VarList args)
    {
        MessageHandSkills.HandingSkillMessage(args);
    }

    private static void request_target_pos(SysUtils.VarList args)
    {
        MessageHandSkills.RequestTargetPos(args);
    }

    private static void locate_object(SysUtils.VarList args)
    {
        MessageHandSkills.LocateObject(args);
    }

    private static void random_multi_attack(SysUtils.VarList args)
    {
        MessageHandSkills.RandomMultiAttack(args);
    }


    private static void on_object_buff(SysUtils.VarList args)
    {
        MessageHandEffect.HandingEffectMessage(args);
    }

    /// <summary>
    /// Slot 2 is the TIPSTYPE. Most types then carry a text config ID in slot 3 and use every
    /// remaining slot as a format argument, converted by UtilTools.GetVarList and gathered in the
    /// shared datas list. The resolved text goes to the System chat log, to a SystemText queue, or
    /// to both, depending on the type. Scene filters run first: in NationWarFight the task-text and
    /// both special broadcast types are dropped.
    /// </summary>
    public static void on_system_info(SysUtils.VarList args)
    {
        int index = 2;

        TIPSTYPE eType = (TIPSTYPE)args.GetInt(index++);
        SceneMode nMode = NationData.GetSceneMode();
        if (nMode == SceneMode.NationWarFight)
        {
            if (eType == TIPSTYPE.TIPSTYPE_PROPERTY_PROMPT_MESSAGE ||
               eType == TIPSTYPE.TIPSTYPE_SPEC_EVENT_BROAD_MESSAGE ||
               eType == TIPSTYPE.TIPSTYPE_SPEC_EVENT_BROAD2_MESSAGE)
            {
                return;
            }
        }

        string strMessage = string.Empty;
        string strConfigTextID = string.Empty;
        // Cleared before any branch fills it, so arguments from the previous message never mix
        // into this one.
        datas.Clear();
        // The comparison with 0 is the GM type, so in GuildTeam mode only TIPSTYPE_GMINFO_MESSAGE
        // and TIPSTYPE_SYSFUNCTION_PROMPT_MESSAGE get through.
        if (nMode == SceneMode.GuildTeam)
        {
            if (eType != 0)
            {
                if (eType != TIPSTYPE.TIPSTYPE_SYSFUNCTION_PROMPT_MESSAGE)
                {
                    return;
                }
            }
        }
        switch (eType)
        {
            case TIPSTYPE.TIPSTYPE_GMINFO_MESSAGE:
                // GM text is read from slot 4 as ready text, not a config ID, so slot 3 is passed
                // over. In cross-server scenes it is logged under the OwnCamp channel instead of
                // System.
                strMessage = args.GetString(4);
                if (!GameSceneManager.IsCrossScene())
                {
                    ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strMessage);
                }
                else
                {
                    ChatDataManager.AddSysInfos(ChatDataManager.ChatType.OwnCamp, "System", strMessage);
                }
                break;
            case TIPSTYPE.TIPSTYPE_NORMAL_CHAT_MESSAGE:
                strConfigTextID = args.GetString(index++);
                // Every slot from here to the end becomes a format argument, so the argument count
                // is whatever the server sent.
                for (; index < args.GetCount(); index++)
                {
                    datas.Add(UtilTools.GetVarList(args, index));
                }

                strMessage = TextManager.GetString(strConfigTextID, datas.ToArray());
                ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strMessage);
                break;
            case TIPSTYPE.TIPSTYPE_TRUMPET_CHAT_MESSAGE:
                strConfigTextID = args.GetString(index++);
                for (; index < args.GetCount(); index++)
                {
                    datas.Add(UtilTools.GetVarList(args, index));
                }

                strMessage = TextManager.GetString(strConfigTextID, datas.ToArray());
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }

                GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_GMINFO_MESSAGE, strMessage);
                break;
            case TIPSTYPE.TIPSTYPE_EVENT_BROAD_MESSAGE:
                strConfigTextID = args.GetString(index++);
                for (; index < args.GetCount(); index++)
                {
                    datas.Add(UtilTools.GetVarList(args, index));
                }

                // This GetString overload takes an extra true flag, and its result is then passed
                // through ResolveMoreLanguage for Language.LanguageVersion; an empty result falls
                // back to the unresolved text.
                strMessage = TextManager.GetString(strConfigTextID, true, datas.ToArray());
                string broadcastText = string.Empty;
                if (UtilTools.ResolveMoreLanguage(Language.LanguageVersion, strMessage).Length > 0)
                {
                    broadcastText = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, strMessage);
                }
                else
                {
                    broadcastText = strMessage;
                }

                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }

                GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_EVENT_BROAD_MESSAGE, broadcastText);
                break;
            case TIPSTYPE.TIPSTYPE_WORLD_EVENT_MESSAGE:
                strConfigTextID = args.GetString(index++);
                for (; index < args.GetCount(); index++)
                {
                    datas.Add(UtilTools.GetVarList(args, index));
                }

                strMessage = TextManager.GetString(strConfigTextID, true, datas.ToArray());


                if (!GUIManager.HasView<NationWarPromptText>())
                {
                    GUIManager.ShowView<NationWarPromptText>();
                }

                GUIManager.CallViewFunc<NationWarPromptText>(On_system_info_TIPSTYPE_WORLD_EVENT_MESSAGE, strMessage);
                break;
            case TIPSTYPE.TIPSTYPE_PROPERTY_PROMPT_MESSAGE:
                long value = 0;
                strConfigTextID = args.GetString(index++);
                string src = string.Empty;
                // Builds a coded string, not display text: the config ID, "+", the value and, for
                // sys_add_guildresbattle_item only, "+" and a source string that arrives before
                // the value. For example an ID with value 50 gives ID+50.
                if (strConfigTextID.Equals("sys_add_guildresbattle_item"))
                {
                    src = args.GetString(index++);
                    value = args.GetInt64(index++);
                    strMessage = UtilTools.StringBuilder(new object[] { strConfigTextID, "+", value, "+", src });
                }
                else
                {
                    value = args.GetInt64(index++);
                    strMessage = UtilTools.StringBuilder(new object[] { strConfigTextID, "+", value });
                }
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }

                GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_PROPERTY_PROMPT_MESSAGEE, strMessage);
                break;
            case TIPSTYPE.TIPSTYPE_SYSFUNCTION_PROMPT_MESSAGE:
                strConfigTextID = args.GetString(index++);
                for (; index < args.GetCount(); index++)
                {
                    datas.Add(UtilTools.GetVarList(args, index));
                }

                strMessage = TextManager.GetString(strConfigTextID, datas.ToArray());
                // A pooled PromptType with top set and style NONE carries the text to
                // SystemText.AddText.
                PromptType tips = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                tips.top = true;
                tips.content = strMessage;
                tips.style = PromptType.Style.NONE;

                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_SYSFUNCTION_PROMPT_MESSAGE, tips);
                break;
            case TIPSTYPE.TIPSTYPE_GMCC_MESSAGE:
                strConfigTextID = args.GetString(index++);
                for (; index < args.GetCount(); index++)
                {
                    datas.Add(UtilTools.GetVarList(args, index));
                }

                // GMCC text is queued on SystemText and also written to the System chat log.
                string strGMCC = TextManager.GetString(strConfigTextID, datas.ToArray());

                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }

                GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_GMCC_MESSAGE, strGMCC);
                ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strGMCC);
                break;
            case TIPSTYPE.TIPSTYPE_ACHIEVE_MESSAGE:
                //成就需要把提示放在任务下面
                args.GetString(index++);
                string strAchive = args.GetString(index++);
                on_achieve_finish(strAchive);
                break;
            case TIPSTYPE.TIPSTYPE_REDPACK_MESSAGE:
                {
                    strConfigTextID = args.GetString(index++);
                    int iPackCount = args.GetInt(index++);
                    // iEntry marks the first trailing slot, slot 5. Every trailing slot becomes a
                    // format argument with the pack count appended last, and then the same slots
                    // are read again into GrabRedPackInfo fields.
                    int iEntry = index;
                    for (; index < args.GetCount(); index++)
                    {
                        datas.Add(UtilTools.GetVarList(args, index));
                    }
                    datas.Add(iPackCount);

                    strMessage = TextManager.GetString(strConfigTextID, datas.ToArray());
                    ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strMessage);
                    RedPackPanel.GrabRedPackInfo grabRedpackInfo = new RedPackPanel.GrabRedPackInfo();
                    grabRedpackInfo.iPackCount = iPackCount;
                    // Each field is read only while slots remain, so a short payload leaves later
                    // fields at their defaults. With a full payload: nation text 5, name 6, type
                    // text 7, nation number 8, type number 9, time 10.
                    if (iEntry < args.GetCount())
                    {
                        grabRedpackInfo.strNation = args.GetString(iEntry++);
                    }
                    if (iEntry < args.GetCount())
                    {
                        grabRedpackInfo.pName = args.GetString(iEntry++);
                    }
                    if (iEntry < args.GetCount())
                    {
                        grabRedpackInfo.striType = args.GetString(iEntry++);
                    }
                    if (iEntry < args.GetCount())
                    {
                        grabRedpackInfo.iNation = args.GetInt(iEntry++);
                    }
                    if (iEntry < args.GetCount())
                    {
                        grabRedpackInfo.iType = args.GetInt(iEntry++);
                    }
                    if (iEntry < args.GetCount())
                    {
                        grabRedpackInfo.time = args.GetInt64(iEntry++);
                    }
                    // Two slots after the last field read are passed over before uid; with a full
                    // payload that puts uid at slot 13.
                    iEntry = iEntry + 2;
                    if (iEntry < args.GetCount())
                    {
                        grabRedpackInfo.uid = args.GetString(iEntry++);
                    }
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_REDPACK_MESSAGE, grabRedpackInfo);

                }
                break;
            case TIPSTYPE.TIPSTYPE_SPEC_EVENT_BROAD_MESSAGE:
                {
                    string strSpecEventBroad1 = string.Empty;
                    strConfigTextID = args.GetString(index++);
                    for (; index < args.GetCount(); index++)
                    {
                        datas.Add(UtilTools.GetVarList(args, index));
                    }

                    strSpecEventBroad1 = TextManager.GetString(strConfigTextID, datas.ToArray());
                    ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strSpecEventBroad1);

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_SPEC_EVENT_BROAD_MESSAGE, strSpecEventBroad1);
                }
                break;
            case TIPSTYPE.TIPSTYPE_SPEC_EVENT_BROAD2_MESSAGE:
                {
                    string strSpecEventBroad2 = string.Empty;
                    strConfigTextID = args.GetString(index++);
                    for (; index < args.GetCount(); index++)
                    {
                        datas.Add(UtilTools.GetVarList(args, index));
                    }

                    strSpecEventBroad2 = TextManager.GetString(strConfigTextID, datas.ToArray());
                    ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strSpecEventBroad2);

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_SPEC_EVENT_BROAD2_MESSAGE, strSpecEventBroad2);
                }
                break;
            //弹框提示消息
            case TIPSTYPE.TIPSTYPE_SHOW_WINDOW_MESSAGE:
                // index already points past the type, so OnShowWindowStyle reads its config ID
                // from slot 3.
                OnShowWindowStyle(args, index);
                break;
            case TIPSTYPE.TIPSTYPE_EVENT_CHAT_MESSAGE:
                {
                    //发送广播消息，但不发喇叭给他
                    strConfigTextID = args.GetString(index++);
                    for (; index < args.GetCount(); index++)
                    {
                        datas.Add(UtilTools.GetVarList(args, index));
                    }

                    // Unlike TIPSTYPE_EVENT_BROAD_MESSAGE, this text is not passed through
                    // ResolveMoreLanguage and is also written to the System chat log.
                    string strEventBroadNoSpeaker = TextManager.GetString(strConfigTextID, datas.ToArray());
                    ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strEventBroadNoSpeaker);

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_EVENT_CHAT_MESSAGE, strEventBroadNoSpeaker);

                }
                break;

            case TIPSTYPE.TIPSTYPE_EVENT_LOOP_MESSAGE:
                {
                    //发送广播消息，但不发喇叭给他
                    strConfigTextID = args.GetString(index++);
                    for (; index < args.GetCount(); index++)
                    {
                        datas.Add(UtilTools.GetVarList(args, index));
                    }

                    // Same text handling as TIPSTYPE_EVENT_CHAT_MESSAGE; the difference is in its
                    // view callback, which queues the text three times.
                    string strEventLoopMessage = TextManager.GetString(strConfigTextID, datas.ToArray());
                    ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, "System", strEventLoopMessage);

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_EVENT_LOOP_MESSAGE, strEventLoopMessage);

                }
                break;
            case TIPSTYPE.TIPSTYPE_EVENT_SHOW_GET_ITEM:
                {
                    strConfigTextID = args.GetString(index++);

                    // Slot 4 is an item ID that goes to the panel along with the text; format
                    // arguments start at slot 5.
                    string sID = args.GetString(index++);

                    for (; index < args.GetCount(); index++)
                    {
                        datas.Add(UtilTools.GetVarList(args, index));
                    }

                    strMessage = TextManager.GetString(strConfigTextID, datas.ToArray());

                    // LoversParadeGiftBagPanel receives [item ID, text], and any open one is
                    // replaced.
                    object[] param = new object[2];
                    param[0] = sID;
                    param[1] = strMessage;

                    if (GUIManager.HasView<LoversParadeGiftBagPanel>())
                        GUIManager.DestroyView<LoversParadeGiftBagPanel>();

                    GUIManager.ShowView<LoversParadeGiftBagPanel>(param);
                    break;
                }
            case TIPSTYPE.TIPSTYPE_EVENT_ARTCHAR_MESSAGE:
                {
                    strConfigTextID = args.GetString(index++);
                    // Only this one config ID is acted on, and the ID itself, not resolved text,
                    // is passed to SystemText.PlaySprite.
                    if (strConfigTextID.Equals("str_sysinfo_exploit_crit"))
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }

                        GUIManager.CallViewFunc<SystemText>(On_system_info_TIPSTYPE_EVENT_ARTCHAR_MESSAGE, strConfigTextID);
                    }
                    break;
                }
            default:
                break;
        }
    }

    private static void On_system_info_TIPSTYPE_GMINFO_MESSAGE(IView view, params object[] args)
    {
    }

    /// <summary>
    /// Drops the text while LoadingPanel is open or when it is empty. BroadcastPlay is called only
    /// when the queue holds just this entry after adding; when earlier entries are waiting, the
    /// text is only appended.
    /// </summary>
    private static void On_system_info_TIPSTYPE_EVENT_BROAD_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string broadcast = args[0] as string;

            if (systemText != null && !GUIManager.HasView<LoadingPanel>() && !string.IsNullOrEmpty(broadcast))
            {
                systemText.mBroadcastInfo.Add(broadcast);

                if (systemText.mBroadcastInfo.Count < 2)
                {
                    systemText.BroadcastPlay();
                }
            }
        }
    }

    /// <summary>
    /// Adds non-empty text in white to NationWarPromptText.
    /// </summary>
    private static void On_system_info_TIPSTYPE_WORLD_EVENT_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            NationWarPromptText nationWarPromptText = view as NationWarPromptText;
            string strNWar = args[0] as string;

            if (nationWarPromptText != null && !string.IsNullOrEmpty(strNWar))
            {
                nationWarPromptText.AddNationWar(strNWar, Color.white);
            }
        }
    }

    /// <summary>
    /// Passes a non-empty config ID to SystemText.PlaySprite.
    /// </summary>
    private static void On_system_info_TIPSTYPE_EVENT_ARTCHAR_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string configId = args[0] as string;

            if (systemText != null && !string.IsNullOrEmpty(configId))
            {
                systemText.PlaySprite(configId);
            }
        }
    }

    /// <summary>
    /// Same queue rule as the broadcasts, but on mTaskInfo with TaskArtLabelPlay: playback starts
    /// only when the new entry is the only one.
    /// </summary>
    private static void On_system_info_TIPSTYPE_PROPERTY_PROMPT_MESSAGEE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string strTask = args[0] as string;

            if (systemText != null && !string.IsNullOrEmpty(strTask))
            {
                systemText.mTaskInfo.Add(strTask);
                if (systemText.mTaskInfo.Count < 2)
                {
                    systemText.TaskArtLabelPlay();
                }
            }
        }
    }

    /// <summary>
    /// The PromptType goes straight to AddText; no queue check is made here.
    /// </summary>
    private static void On_system_info_TIPSTYPE_SYSFUNCTION_PROMPT_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            PromptType tips = args[0] as PromptType;
            if (systemText != null && tips != null)
            {
                systemText.AddText(tips);
            }
        }
    }

    /// <summary>
    /// Queues on mGMCCInfo and starts GMCCPlay only when the new entry is alone in the queue.
    /// </summary>
    private static void On_system_info_TIPSTYPE_GMCC_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string strCC = args[0] as string;

            if (systemText != null && !string.IsNullOrEmpty(strCC))
            {
                systemText.mGMCCInfo.Add(strCC);
                if (systemText.mGMCCInfo.Count < 2)
                {
                    systemText.GMCCPlay();
                }
            }
        }
    }

    /// <summary>
    /// Hands the red-pack fields to SystemText.PushRedpackInfo when both view and info have the
    /// expected types.
    /// </summary>
    private static void On_system_info_TIPSTYPE_REDPACK_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            RedPackPanel.GrabRedPackInfo grabInfo = args[0] as RedPackPanel.GrabRedPackInfo;
            if (systemText != null && grabInfo != null)
            {
                systemText.PushRedpackInfo(grabInfo);
            }
        }
    }

    /// <summary>
    /// Tags the text 1Special and puts it ahead of ordinary broadcasts: at index 1, right behind
    /// the entry playing now, when a broadcast is playing, otherwise at index 0. Playback starts
    /// only when the queue was empty before.
    /// </summary>
    private static void On_system_info_TIPSTYPE_SPEC_EVENT_BROAD_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string broadcast = args[0] as string;

            if (systemText != null && !GUIManager.HasView<LoadingPanel>() && !string.IsNullOrEmpty(broadcast))
            {
                broadcast = UtilTools.StringBuilder(new object[] { "1Special", broadcast });

                if (systemText.isBroadPlaying)
                {
                    systemText.mBroadcastInfo.Insert(1, broadcast);
                }
                else
                {
                    systemText.mBroadcastInfo.Insert(0, broadcast);
                }

                if (systemText.mBroadcastInfo.Count < 2)
                {
                    systemText.BroadcastPlay();
                }
            }
        }
    }

    /// <summary>
    /// Same as the first special broadcast, but tagged 2Special.
    /// </summary>
    private static void On_system_info_TIPSTYPE_SPEC_EVENT_BROAD2_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string broadcast = args[0] as string;

            if (systemText != null && !GUIManager.HasView<LoadingPanel>() && !string.IsNullOrEmpty(broadcast))
            {
                broadcast = UtilTools.StringBuilder(new object[] { "2Special", broadcast });

                if (systemText.isBroadPlaying)
                {
                    systemText.mBroadcastInfo.Insert(1, broadcast);
                }
                else
                {
                    systemText.mBroadcastInfo.Insert(0, broadcast);
                }

                if (systemText.mBroadcastInfo.Count < 2)
                {
                    systemText.BroadcastPlay();
                }
            }
        }
    }

    /// <summary>
    /// Appended at the back of mBroadcastInfo like an ordinary broadcast, so it waits behind
    /// special ones.
    /// </summary>
    private static void On_system_info_TIPSTYPE_EVENT_CHAT_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string broadcast = args[0] as string;

            if (systemText != null && !GUIManager.HasView<LoadingPanel>() && !string.IsNullOrEmpty(broadcast))
            {
                systemText.mBroadcastInfo.Add(broadcast);
                if (systemText.mBroadcastInfo.Count < 2)
                {
                    systemText.BroadcastPlay();
                }
            }
        }
    }
    /// <summary>
    /// Queues the same text three times; a count below 4 after adding means the queue was empty
    /// before, which is when BroadcastPlay is called.
    /// </summary>
    private static void On_system_info_TIPSTYPE_EVENT_LOOP_MESSAGE(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            string broadcast = args[0] as string;

            if (systemText != null && !GUIManager.HasView<LoadingPanel>() && !string.IsNullOrEmpty(broadcast))
            {
                systemText.mBroadcastInfo.Add(broadcast);
                systemText.mBroadcastInfo.Add(broadcast);
                systemText.mBroadcastInfo.Add(broadcast);

                if (systemText.mBroadcastInfo.Count < 4)
                {
                    systemText.BroadcastPlay();
                }
            }
        }
    }


    /// <summary>
    /// 服务器推送客户端弹窗消息。
    /// </summary>
    /// <param name="args"></param>
    /// <param name="p"></param>
    private static void OnShowWindowStyle(SysUtils.VarList args, int p)
    {
        // Uses its own argument list rather than the shared datas field; every slot after the
        // config ID is a format argument. The text reaches SystemPrompt as an OK-only dialog
        // titled with UI30108.
        string strConfigTextID = args.GetString(p++);
        List<object> listData = new List<object>();

        for (; p < args.GetCount(); p++)
        {
            listData.Add(UtilTools.GetVarList(args, p));
        }

        string strMessage = TextManager.GetString(strConfigTextID, listData.ToArray());

        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }

        GUIManager.CallViewFunc<SystemPrompt>(OnShowWindowStyleSystemPrompt, strMessage);
    }

    private static void OnShowWindowStyleSystemPrompt(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemPrompt systemPrompt = view as SystemPrompt;
            string strMessage = args[0] as string;
            if (systemPrompt != null && !string.IsNullOrEmpty(strMessage))
            {
                PromptType tips = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                tips.layer = 3;
                tips.title = TextManager.GetUIString("UI30108");
                tips.content = strMessage;
                tips.style = PromptType.Style.OK;
                systemPrompt.UpdateContent(tips);
            }
        }
    }

    /// <summary>
    /// Records the achievement with GameCenterLogic first, then adds it to a running
    /// AchievementMainPrompt or opens a new one with this ID as its first entry.
    /// </summary>
    private static void on_achieve_finish(string achieveId)
    {
        GameCenterLogic.OnCompleteAchievement(achieveId);

        AchievementMainPrompt achi = GUIManager.GetViewRuning<AchievementMainPrompt>("AchievementMainPrompt");
        if (achi != null)
        {
            achi.Add(achieveId);
        }
        else
        {
            GUIManager.ShowView<AchievementMainPrompt>(achieveId);
        }
    }

    /// <summary>
    /// History layout from slot 2: channel type, text, sender name, organisation, stream ID, job,
    /// level and Int64 time, then channel-specific extras. Faction adds a speaker index;
    /// Faction_System treats the text as a config ID followed by a count and that many format
    /// arguments. Nothing is read without a local role, and nothing is stored when the sender name
    /// is blacklisted.
    /// </summary>
    public static void on_history_speech(SysUtils.VarList args)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }

        int index = 2;
        ChatDataManager.ChatType eType = (ChatDataManager.ChatType)args.GetInt(index++);

        string strSpeechMessage = args.GetWideStr(index++);
        string strOrgName = args.GetWideStr(index++);
        string strOrg = args.GetWideStr(index++);
        string strStreamID = args.GetString(index++);
        int iRoleJob = args.GetInt(index++);
        int iRoleLevel = args.GetInt(index++);
        long time = args.GetInt64(index++);

        int iHornIndex = -1;
        int iSpeakerIndex = -1;

        if (eType == ChatDataManager.ChatType.Faction)
        {
            iSpeakerIndex = args.GetInt(index++);
        }
        else if (eType == ChatDataManager.ChatType.Faction_System)
        {
            List<object> datas = new List<object>();
            int len = args.GetInt(index++);
            for (int i = 0; i < len; i++)
            {
                datas.Add(UtilTools.GetVarList(args, index++));
            }
            strSpeechMessage = TextManager.GetString(strSpeechMessage, datas.ToArray());
        }
        if (!BlackNameInfo.IsBlackFriend(strOrgName))
        {
            int vipLevel = 0;
            // The last slot (read as vipLevel) exists only for world chat and type 0; the receivers
            // take it as the sender's nation, and the slot named iRoleLevel as the VIP badge.
            if (eType == ChatDataManager.ChatType.World || eType == 0)
            {
                vipLevel = args.GetInt(index++);
            }
            // All-server horn entries carry a horn index; -1 drops the entry, any other value goes
            // to AddHistoryWithAllServerHorn.
            if (eType == ChatDataManager.ChatType.AllServerHorn)
            {
                iHornIndex = args.GetInt(index++);
                if (iHornIndex != -1)
                {
                    ChatDataManager.AddHistoryWithAllServerHorn(eType, strOrgName, strSpeechMessage, strOrg, iRoleLevel, iRoleJob, iSpeakerIndex, strStreamID, time, iHornIndex, vipLevel, string.Empty, string.Empty);
                }
            }
            else
            {
                ChatDataManager.AddHistoryInfos(eType, strOrgName, strSpeechMessage, strOrg, iRoleLevel, iRoleJob, iSpeakerIndex, strStreamID, time, vipLevel, string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// Live chat. Except for Faction_System, slot 3 is a message type: type 0 carries the text as a
    /// wide string, any other type carries an Int64 stream ID, kept as its decimal text, followed
    /// by a message ID. Faction_System has no type slot and its text is a config ID formatted with
    /// trailing arguments. The common fields after that match the history message.
    /// </summary>
    public static void on_object_speech(SysUtils.VarList args)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }

        int index = 2;
        ChatDataManager.ChatType eType = (ChatDataManager.ChatType)args.GetInt(index++);
        ChatDataManager.MessageType messageType = ChatDataManager.MessageType.NormalMessage;
        string strContent = string.Empty;
        int messageId = 0;
        if (eType != ChatDataManager.ChatType.Faction_System)
        {
            // 0:普通聊天 1:语音聊天 2:红包数据  iContent应该是用StreamID的格式处理
            messageType = (ChatDataManager.MessageType)args.GetInt(index++);
            if (messageType == 0)
            {
                strContent = args.GetWideStr(index++);
            }
            else
            {
                //iContent是广播的StreamId 一个64位的整形数  这里做一个转换
                strContent = args.GetInt64(index++).ToString();
                //指定content为几分钟之类需要的序列号
                messageId = args.GetInt(index++);
            }
        }
        else
        {
            strContent = args.GetWideStr(index++);
        }

        string strSpeechName = args.GetWideStr(index++);
        string strCountryName = args.GetWideStr(index++);
        string streamID = args.GetString(index++);
        int roleJob = args.GetInt(index++);
        int roleLevel = args.GetInt(index++);
        long time = args.GetInt64(index++);

        int iSpeakerIndex = -1;

        if (eType == ChatDataManager.ChatType.Faction)
        {
            iSpeakerIndex = args.GetInt(index++);
        }
        else if (eType == ChatDataManager.ChatType.Faction_System)
        {
            List<object> datas = new List<object>();
            int len = args.GetInt(index++);
            for (int i = 0; i < len; i++)
            {
                datas.Add(UtilTools.GetVarList(args, index++));
            }
            strContent = TextManager.GetString(strContent, datas.ToArray());
        }
        // All-server horn messages skip the blacklist check. Their last slot is the server ID and
        // they refresh the horn count on an open chat panel.
        if (eType == ChatDataManager.ChatType.AllServerHorn)
        {
            int iVipLevel = args.GetInt(index++);
            ChatDataManager.AddSpeakerInfos(eType, strSpeechName, strContent, strCountryName, roleLevel, roleJob, iSpeakerIndex, streamID, time, iVipLevel);

            ChatPanel chatPanel = GUIManager.GetViewRuning<ChatPanel>("ChatPanel");
            if (chatPanel != null)
            {
                chatPanel.QueryAllServerHornNum();
            }
        }
        else if (!BlackNameInfo.IsBlackFriend(strSpeechName))
        {
            int vipLevel = 0;
            // World chat, type 0 and all-camp chat each carry one more slot after the common
            // fields (read as vipLevel): the receivers take it as the sender's nation, and the
            // slot named roleLevel as the VIP badge.
            if ((eType == ChatDataManager.ChatType.World) || eType == 0)
            {
                vipLevel = args.GetInt(index++);
            }
            if (eType == ChatDataManager.ChatType.AllCamp)
            {
                vipLevel = args.GetInt(index++);
            }
            ChatDataManager.AddSpeechInfos(eType, messageType, strSpeechName, strContent, strCountryName, roleLevel, roleJob, iSpeakerIndex, streamID, time, vipLevel);
        }
    }

    /// <summary>
    /// Only turns on red point 7 of the main view; the payload is not read.
    /// </summary>
    public static void on_confirm_add_friend(SysUtils.VarList args)
    {
        MainViewRedPointManager.SetRedValue(7, true, false);
    }

    /// <summary>
    /// Only sub-type 3 is handled: slot 3 becomes CRoleObject.mStayTime, the StayTime timer is
    /// restarted to call AwardPanel.UpdateStayTime every second, and the stay-award list is
    /// rebuilt. Clearing before adding keeps one timer under that name.
    /// </summary>
    public static void on_stay_time(SysUtils.VarList args)
    {

        int subId = args.GetInt(2);
        if (subId == 3)
        {
            CRoleObject.mStayTime = args.GetInt(3);
            TimerManager.ClearTimerWithPrefix("StayTime");
            TimerManager.AddTimerRepeat("StayTime", 1f, new TimerManager.TimerManagerHandler(AwardPanel.UpdateStayTime));
            stay_time_init();
        }

    }

    /// <summary>
    /// Rebuilds AwardPanel.mStayAward from the player's festival_sub_rec record, keeping only rows
    /// whose column 0 is 3; columns 0–4 are ints and column 5 is the item ID. The list is cleared
    /// once a player is found, so a record with no rows leaves it empty. Any exception is logged
    /// instead of passed on.
    /// </summary>
    public static void stay_time_init()
    {
        try
        {
            Game game = Instance.Get<Game>();
            if (game == null || game.mGameClient == null)
            {
                return;
            }

            IGameSceneObj player = game.mGameClient.GetCurrentPlayer();
            if (player == null)
            {
                return;
            }

            AwardPanel.mStayAward.Clear();
            int iRow = player.GetRecordRows("festival_sub_rec");
            if (iRow > 0)
            {
                for (int i = 0; i < iRow; i++)
                {
                    AwardData award = new AwardData();
                    player.QueryRecordInt("festival_sub_rec", i, 0, ref award.awardType);
                    player.QueryRecordInt("festival_sub_rec", i, 1, ref award.awardIndex);
                    player.QueryRecordInt("festival_sub_rec", i, 2, ref award.awardOption);
                    player.QueryRecordInt("festival_sub_rec", i, 3, ref award.awardCondition);
                    player.QueryRecordInt("festival_sub_rec", i, 4, ref award.awardVersion);
                    player.QueryRecordString("festival_sub_rec", i, 5, ref award.awardItemID);
                    switch (award.awardType)
                    {
                        case 3:
                        {
                            AwardPanel.mStayAward.Add(award);
                        }
                        break;
                        default:
                        break;
                    }

                }
            }

        }
        catch (Exception e)
        {
            LogSystem.LogError(e.ToString());
        }

    }
    //世界boss消息
    public static void onWorldData(SysUtils.VarList args)
    {
        // Slot 2 picks the action and each branch returns after it runs: 1 forwards to a running
        // WorldTowerPanel, 2 and 3 open WorldTowerOverPanel once, 4 opens WorldTowerRewardPanel
        // with slot 3, 5 sets the timer end, 6 removes the timer display, 7 sets a leave flag, and
        // 8 closes the over panel.
        if (args.GetInt(2) == 1)
        {
            if (GUIManager.HasView<WorldTowerPanel>() && GUIManager.GetViewRuning<WorldTowerPanel>("WorldTowerPanel") != null)
            {
                GUIManager.GetViewRuning<WorldTowerPanel>("WorldTowerPanel").onWorldData(args);
            }
            return;
        }

        if (args.GetInt(2) == 2)
        {
            if (!GUIManager.HasView<WorldTowerOverPanel>())
            {
                GUIManager.ShowView<WorldTowerOverPanel>(args);
            }
            return;
        }

        if (args.GetInt(2) == 3)
        {
            if (!GUIManager.HasView<WorldTowerOverPanel>())
            {
                GUIManager.ShowView<WorldTowerOverPanel>(args);
            }
            return;
        }

        if (args.GetInt(2) == 4)
        {
            if (!GUIManager.HasView<WorldTowerRewardPanel>())
            {
                GUIManager.ShowView<WorldTowerRewardPanel>(args.GetInt(3));
            }
            return;
        }

        if (args.GetInt(2) == 5)
        {
            // Slot 3 is in milliseconds and is divided as an int before being added to Time.time,
            // so 2500 adds 2 seconds, not 2.5. The end time is stored even when no timer panel is
            // open; slot 4 is the level shown.
            WorldTowerTimePanel.end_time = Time.time + args.GetInt(3) / 1000;
            if (GUIManager.HasView<WorldTowerTimePanel>() && GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel") != null)
            {
                GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel").setLevelShow(args.GetInt(4));
                GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel").timeLeft();
            }
            return;
        }

        if (args.GetInt(2) == 6)
        {
            if (GUIManager.HasView<WorldTowerTimePanel>() && GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel") != null)
            {
                GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel").destroyTime();
            }
            return;
        }

        if (args.GetInt(2) == 7)
        {
            WorldTowerPanel.m_sLeaveTempFlag = true;
            return;
        }

        if (args.GetInt(2) == 8)
        {
            if (GUIManager.HasView<WorldTowerOverPanel>())
            {
                GUIManager.DestroyView<WorldTowerOverPanel>();
            }
        }
    }

    /// <summary>
    /// Slot 2 picks the event and each branch returns after it runs: 1 sets a fixed 60-second entry
    /// window, 5 starts the run timer, 4 reports the result, 2 closes the result and timer panels,
    /// and 6 to 10 handle events inside the special map.
    /// </summary>
    public static void on_team_scene(SysUtils.VarList args)
    {
        //请求挑战 left time 1分钟
        if (args.GetInt(2) == 1)
        {
            CreateTeamPanel.enter_time = Time.time + 60f; // 挑战限时1分钟
            if (GUIManager.HasView<CreateTeamPanel>() && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
            {
                GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").setEnterCD();
            }
            return;
        }
        if (args.GetInt(2) == 5)
        {
            if (GUIManager.HasView<CreateTeamPanel>())
            {
                GUIManager.DestroyView<CreateTeamPanel>();
            }
            // Unlike the world-tower timer, slot 3 here is added to Time.time unchanged.
            TeamWorkTimePanel.end_time = Time.time + args.GetInt(3);
            if (GUIManager.HasView<TeamWorkTimePanel>() && GUIManager.GetViewRuning<TeamWorkTimePanel>("TeamWorkTimePanel") != null)
            {
                GUIManager.GetViewRuning<TeamWorkTimePanel>("TeamWorkTimePanel").timeLeft();
            }
            return;
        }
        if (args.GetInt(2) == 4) // 结束
        {
            // Slot 9 holds the number of reward slots, read as type/count pairs from slot 10
            // because index is pre-incremented; slot 9 = 4 gives two rewards from slots 10–11 and
            // 12–13. An odd count drops its last slot.
            List<TeamWorkRewardInfo> rewardList = new List<TeamWorkRewardInfo>();
            int index = 9;
            for (int i = 0; i < args.GetInt(9) / 2; i++)
            {
                TeamWorkRewardInfo info = new TeamWorkRewardInfo();
                info.type = args.GetString(++index);
                info.num = args.GetInt(++index);
                rewardList.Add(info);
            }
            //win
            if (args.GetInt(3) == 1)
            {
                TeamWorkWinPanel.m_TeamWorkWinRewardList = rewardList;
            }
            else //fail
            {
                TeamWorkFailPanel.m_TeamWorkFailRewardList = rewardList;
            }
            if (GUIManager.HasView<TeamWorkTimePanel>())
            {
                GUIManager.DestroyView<TeamWorkTimePanel>();
            }
            if (args.GetInt(3) == 1)
            {
                // Neither result panel opens while the other is showing. Slots 4–8 are the win
                // statistics.
                if (!GUIManager.HasView<TeamWorkWinPanel>() && !GUIManager.HasView<TeamWorkFailPanel>())
                {
                    GUIManager.ShowView<TeamWorkWinPanel>(new TeamWorkWinResult()
                    {
                        timecost = args.GetInt(4),
                        normalKill = args.GetInt(5),
                        mainKill = args.GetInt(6),
                        mainAll = args.GetInt(7),
                        bossKill = args.GetInt(8)
                    });
                }
            }
            else
            {
                if (!GUIManager.HasView<TeamWorkFailPanel>() && !GUIManager.HasView<TeamWorkWinPanel>())
                {
                    GUIManager.ShowView<TeamWorkFailPanel>();
                }
            }
            return;
        }
        if (args.GetInt(2) == 2) // 离开
        {
            if (GUIManager.HasView<TeamWorkWinPanel>())
            {
                GUIManager.DestroyView<TeamWorkWinPanel>();
            }
            if (GUIManager.HasView<TeamWorkFailPanel>())
            {
                GUIManager.DestroyView<TeamWorkFailPanel>();
            }
            if (GUIManager.HasView<TeamWorkTimePanel>())
            {
                GUIManager.DestroyView<TeamWorkTimePanel>();
            }
            return;
        }

        /*-------------------------恶魔禁地突发事件处理-------------------------------*/
        if (args.GetInt(2) == 6) //进入图腾神殿提示
        {
            string nationName = args.GetString(3); // 国家名 
            int sceneID = args.GetInt(4); //跳转地图ID

            // Slot 4 is a scene ID; without map config for it no prompt is shown.
            SceneIDComparisionData mapData = MapConfigManager.GetSceneIDComparisionData(sceneID);
            if (mapData == null) { return; }

            string regionMapName = TextManager.GetString(mapData.regionMapName);

            int language = args.GetInt(5); //语言

            // The language code in slot 5 is shifted by 4 into a text ID: 1 gives UISentence0005,
            // and a value of 6 or more gives a longer ID such as UISentence00010.
            string language_text = TextManager.GetString(string.Format("UISentence000{0}", (language + 4)));

            string messageTips = string.Empty;

            messageTips = TextManager.GetString("UISentence0017", new object[] { regionMapName, language_text });

            PromptType itype = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            itype.layer = 3;
            itype.title = TextManager.GetUIString("UI50022");
            itype.content = messageTips;
            itype.style = PromptType.Style.CANCEL;
            itype.callback_ok = ConfirmEnter;
            itype.callback_cancel = RefuseEnter;
            // Both buttons carry the nation name so ConfirmEnter and RefuseEnter can send it back
            // with their answer.
            itype.okParam = nationName;
            itype.cancelParam = nationName;
            if (GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.DestroyView<SystemPrompt>();
            }
            GUIManager.ShowView<SystemPrompt>(itype);

            return;
        }
        if (args.GetInt(2) == 7) //神殿物件
        {
            if (GUIManager.HasView<SecretMonsterPanel>())
            {
                GUIManager.DestroyView<SecretMonsterPanel>();
            }
            GUIManager.ShowView<SecretMonsterPanel>();
            return;
        }
        if (args.GetInt(2) == 8) //神殿内创建战旗同步信息
        {
            if (GUIManager.HasView<CreateTeamPanel>() && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null)
            {
                // Slots 4–8 are five counts passed in order to SetLeftTimes on a running
                // CreateTeamPanel.
                GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetLeftTimes(args.GetInt(4), args.GetInt(5), args.GetInt(6), args.GetInt(7), args.GetInt(8));
            }
            return;
        }
        if (args.GetInt(2) == 9) // 召唤boss成功
        {
            // Slot 3 is 0 to clear the ready name and 1 to set it from slot 4; other values do
            // nothing.
            if (args.GetInt(3) == 0)
            {
                CreateTeamPanel.SetReady(string.Empty);
            }
            if (args.GetInt(3) == 1)
            {
                CreateTeamPanel.SetReady(args.GetString(4));
            }
            return;

        }
        if (args.GetInt(2) == 10) // boss生命值为0，恶魔禁地结束倒计时
        {
            if (!GUIManager.HasView<SecretCountDownPanel>())
            {
                GUIManager.ShowView<SecretCountDownPanel>(args);
            }
            return;
        }
    }


    public static void on_apply_list(SysUtils.VarList args)
    {

        // Sub-type 10 turns the team shortcut on, flags a notice on CreateTeamPanel in scene type
        // 2 and, while TeamAssistPanel is open, asks for a fresh list: request value 2 when the
        // team record is empty, 1 otherwise. Missing team data stops before the request.
        if (args.GetInt(2) == 10)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, 0);
            if (GUIManager.HasView<CreateTeamPanel>() && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
            {
                GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetNotice(true);
            }
            //施放状态下，实时刷新
            if (GUIManager.HasView<TeamAssistPanel>())
            {
                int index = 1;
                if (Instance.Get<TeamMemRecord>() == null) return;
                if (Instance.Get<TeamMemRecord>().Data == null) return;
                if (Instance.Get<TeamMemRecord>().Data.Count == 0)
                {
                    index = 2;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 9, index);
            }
            return;
        }

        // player list.
        if (args.GetInt(2) == 9)
        {
            List<TeamAssistPanel.playerInfo> temp = new List<TeamAssistPanel.playerInfo>();
            int lenth = args.GetInt(3) / 3;
            int index = 3;
            for (int i = 0; i < lenth; i++)
            {
                TeamAssistPanel.playerInfo player = new TeamAssistPanel.playerInfo();
                player.name = args.GetString(++index);
                player.type = args.GetInt(++index);
                player.ablity = args.GetInt(++index);
                temp.Add(player);

                if (Instance.Get<TeamMemRecord>() == null) return;
                if (Instance.Get<TeamMemRecord>().Data == null) return;
                //请求 列表0 施放 施放
                if (Instance.Get<TeamMemRecord>().Data.Count == 0)
                {
                    TeamAssistPanel.m_TeamApplyList = temp;
                }
                else
                {
                    TeamAssistPanel.m_TeamAssistList = temp;

                }
            }
            if (GUIManager.HasView<TeamAssistPanel>() && GUIManager.GetViewRuning<TeamAssistPanel>("TeamAssistPanel") != null)
            {
                GUIManager.GetViewRuning<TeamAssistPanel>("TeamAssistPanel").LoadPlayerData();
            }
            return;
        }
    }

    /// <summary>
    /// Slot 2 picks the invite text (1 or 2; any other value leaves the content empty) and slot 3
    /// is the other player's name. Type and name are stored as strings in okParam for the reply.
    /// </summary>
    public static void on_confirm_invite_team(SysUtils.VarList args)
    {
        int type = args.GetInt(2);
        string name = args.GetWideStr(3);
        string[] paramx = new string[2];
        paramx[0] = type.ToString();
        paramx[1] = name;

        string promptText = string.Empty;
        if (type == 1)
        {
            promptText = string.Format(TextManager.GetUIString("UI90016"), name);
        }
        else if (type == 2)
        {
            promptText = string.Format(TextManager.GetUIString("UI90014"), name);
        }

        PromptType itype = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        itype.layer = 3;
        itype.title = TextManager.GetUIString("UI50022");
        itype.content = promptText;
        itype.style = PromptType.Style.CANCEL;
        itype.callback_ok = ConfirmAddTeam;
        itype.okParam = paramx;
        itype.callback_cancel = CancelAddTeam;
        GUIManager.ShowView<SystemPrompt>(itype);
    }

    /// <summary>
    /// Replies with the invite type, the name as a wide string and 1 to accept; CancelAddTeam sends
    /// the same with 0. Both read okParam because that is the only parameter filled when the prompt
    /// is built. A type that does not parse sends nothing.
    /// </summary>
    private static void ConfirmAddTeam(PromptType data)
    {
        string[] param = data.okParam as string[];
        int result = 0;
        if (int.TryParse(param[0], out result))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_ANSWER,
                result,
                WideString.ToWideString(param[1]),
                1);
        }
    }

    private static void CancelAddTeam(PromptType data)
    {
        string[] param = data.okParam as string[];
        int result = 0;
        if (int.TryParse(param[0], out result))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_ANSWER,
                result,
                WideString.ToWideString(param[1]),
                0);
        }
    }

    public static void on_dailyFight(SysUtils.VarList args)
    {
        DailyFightManager.ServerCallBack(args);
    }

    /// <summary>
    /// Layout from slot 2: exp, money, then three counted blocks. Block one is reward items, each
    /// an ID followed by one int that is a colour for equipment or a count otherwise. Block two is
    /// killed units, each a wide name, a count and a nested item list of the same form. Block three
    /// is name and count pairs.
    /// </summary>
    public static void on_offline_reward(SysUtils.VarList args)
    {
        int index = 2;
        OfflineRewardPanel.OfflineInfo info = new OfflineRewardPanel.OfflineInfo();

        info.reward.exp = args.GetInt(index++);
        info.reward.money = args.GetInt(index++);

        int blockCount = args.GetInt(index++);
        if (blockCount > 0)
        {
            for (int i = 0; i < blockCount; i++)
            {
                OfflineRewardPanel.offItemInfo item = new OfflineRewardPanel.offItemInfo();
                item.id = args.GetString(index++);
                ItemInfo itemInfo = UtilsProp.GetItemInfo(item.id, 0);
                // An unknown item ID still has its following slot stepped over, so later fields
                // stay aligned; the item itself is left out of the list.
                if (itemInfo == null)
                {
                    index++;
                    LogSystem.LogWarning("Item ID:" + item.id + " is Null!!!");
                    continue;
                }
                item.bEquip = itemInfo.IsEquip();
                if (item.bEquip)
                {
                    item.color = args.GetInt(index++);
                }
                else
                {

                    item.count = args.GetInt(index++);
                    item.color = itemInfo.iColorLevel;
                }

                info.reward.rewardItems.Add(item);
            }
            info.reward.rewardItems.Sort();
        }

        blockCount = args.GetInt(index++);
        if (blockCount > 0)
        {
            for (int i = 0; i < blockCount; i++)
            {
                OfflineRewardPanel.FightUnit unit = new OfflineRewardPanel.FightUnit();
                unit.name = args.GetWideStr(index++);
                unit.count = args.GetInt(index++);
                int itemNum = args.GetInt(index++);
                if (itemNum > 0)
                {
                    for (int j = 0; j < itemNum; j++)
                    {
                        OfflineRewardPanel.offItemInfo item = new OfflineRewardPanel.offItemInfo();
                        item.id = args.GetString(index++);
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(item.id, 0);
                        if (itemInfo == null)
                        {
                            index++;
                            LogSystem.LogWarning("Item ID:" + item.id + " is Null!!!");
                            continue;
                        }
                        item.bEquip = itemInfo.IsEquip();
                        if (item.bEquip)
                        {
                            item.color = args.GetInt(index++);
                        }
                        else
                        {

                            item.count = args.GetInt(index++);
                            item.color = itemInfo.iColorLevel;
                        }

                        unit.items.Add(item);
                    }
                    unit.items.Sort();
                }

                info.killedInfos.Add(unit);
            }
        }

        blockCount = args.GetInt(index++);
        if (blockCount > 0)
        {
            for (int i = 0; i < blockCount; i++)
            {
                OfflineRewardPanel.FightUnit unit = new OfflineRewardPanel.FightUnit();
                unit.name = args.GetWideStr(index++);
                unit.count = args.GetInt(index++);
                info.killInfos.Add(unit);
            }
        }

        GUIManager.ShowView<OfflineRewardPanel>(info);
    }

    /// <summary>
    /// Slot 2: 0 turns the compensation shortcut off or on from slot 3 (0 off, 1 on), 1 loads the
    /// compensation list, and 2 reports the result of a claim.
    /// </summary>
    public static void on_offline_recoup(SysUtils.VarList args)
    {
        int index = 2;
        if (args.GetInt(index) == 0)
        {
            int nType = args.GetInt(++index);
            if (nType == 0)
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.COMPENSATION, -1);
            }
            else
            {
                if (nType == 1)
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.COMPENSATION, 0);
                }
            }
        }

        //获取补偿数据
        else if (args.GetInt(index) == 1)
        {
            List<OfflineRecoupPanel.offItemInfo> temp = new List<OfflineRecoupPanel.offItemInfo>();
            // Slot 3 is the entry count; each entry takes eight slots: type, times, exp (Int64),
            // money (Int64), exploit, donate, weapons and cost. The list replaces m_recoupList,
            // and an empty list turns the shortcut off.
            int lenth = args.GetInt(++index);
            for (int i = 0; i < lenth; i++)
            {
                OfflineRecoupPanel.offItemInfo info = new OfflineRecoupPanel.offItemInfo();
                info.type = args.GetInt(++index);
                info.timesNum = args.GetInt(++index);
                info.exp = args.GetInt64(++index);
                info.money = args.GetInt64(++index);
                info.exploit = args.GetInt(++index);
                info.donate = args.GetInt(++index);
                info.weapons = args.GetInt(++index);
                info.costMoney = args.GetInt(++index);

                temp.Add(info);
            }
            OfflineRecoupPanel.m_recoupList = temp;
            if (OfflineRecoupPanel.m_recoupList == null) { return; }
            //如果有补偿数据则调用下面的方法，如果没有关闭机器人补偿功能
            if (OfflineRecoupPanel.m_recoupList.Count != 0)
            {
                if (GUIManager.HasView<OfflineRecoupPanel>() && GUIManager.GetViewRuning<OfflineRecoupPanel>("OfflineRecoupPanel") != null)
                {
                    GUIManager.GetViewRuning<OfflineRecoupPanel>("OfflineRecoupPanel").LoadRecoupData();
                }
            }
            else
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.COMPENSATION, -1);
            }
            return;
        }

        else if (args.GetInt(index) == 2)
        {
            // Slot 3 is the result code; each known code picks a localized message.
            COMPENSATE_SC_RESULT itype = (COMPENSATE_SC_RESULT)args.GetInt(++index);
            string strMessage = string.Empty;
            switch (itype)
            {
                case COMPENSATE_SC_RESULT.CompensateGetResult_Succ:
                {
                    // m_getType below 2 removes only the claimed entry at GetRecoupPanel.m_index
                    // and reloads the panel, closing everything once none remain; 2 or more closes
                    // both panels and the shortcut at once.
                    if (GetRecoupPanel.m_getType < 2)
                    {
                        if (GUIManager.HasView<GetRecoupPanel>())
                        {
                            GUIManager.DestroyView<GetRecoupPanel>();
                        }
                        //更新数据
                        if (OfflineRecoupPanel.m_recoupList != null && OfflineRecoupPanel.m_recoupList.Count > GetRecoupPanel.m_index)
                        {
                            OfflineRecoupPanel.m_recoupList.RemoveAt(GetRecoupPanel.m_index);
                        }
                        if (OfflineRecoupPanel.m_recoupList != null && OfflineRecoupPanel.m_recoupList.Count != 0)
                        {
                            if (GUIManager.HasView<OfflineRecoupPanel>() && GUIManager.GetViewRuning<OfflineRecoupPanel>("OfflineRecoupPanel") != null)
                            {
                                GUIManager.GetViewRuning<OfflineRecoupPanel>("OfflineRecoupPanel").LoadRecoupData();
                            }
                        }
                        else
                        {
                            if (GUIManager.HasView<OfflineRecoupPanel>())
                            {
                                GUIManager.DestroyView<OfflineRecoupPanel>();
                            }
                            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.COMPENSATION, -1);

                        }
                    }
                    else if (GetRecoupPanel.m_getType > 1)
                    {
                        if (GUIManager.HasView<GetRecoupPanel>())
                        {
                            GUIManager.DestroyView<GetRecoupPanel>();
                        }
                        if (GUIManager.HasView<OfflineRecoupPanel>())
                        {
                            GUIManager.DestroyView<OfflineRecoupPanel>();
                        }
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.COMPENSATION, -1);
                    }
                    strMessage = TextManager.GetUIString("UI280020");
                }
                break;
                case COMPENSATE_SC_RESULT.CompensateGetResult_NoThreeStar:
                {
                    strMessage = TextManager.GetUIString("UI280021");
                }
                break;
                case COMPENSATE_SC_RESULT.CompensateGetResult_NoneReward:
                {
                    //has no reward need to get
                    strMessage = TextManager.GetUIString("UI280022");
                }
                break;
                case COMPENSATE_SC_RESULT.CompensateGetResult_CapitalLack:
                {
                    //money is not enough
                    strMessage = TextManager.GetUIString("UI280023");
                }
                break;
                case COMPENSATE_SC_RESULT.CompensateGetResult_BagSpace:
                {
                    //bag spaces is not enough
                    strMessage = TextManager.GetUIString("UI280024");
                }
                break;
                case COMPENSATE_SC_RESULT.CompensateGetResult_UnKnown:
                {
                    //unknow quest,pleast try again later
                    strMessage = TextManager.GetUIString("UI280025");
                }
                break;
                default:
                break;
            }
            // An unlisted result leaves the message empty, and it still goes to BuyResultTip.
            BuyResultTip(strMessage);

        }
    }

    /// <summary>
    /// Picks the dialog by comparing the message with the localized UI280023 text, the one used for
    /// lack of money: that case gets a confirm dialog whose OK opens the shop, and every other
    /// message gets a plain SystemText tip. The test works on final text, so it relies on both
    /// lookups returning the same string.
    /// </summary>
    private static void BuyResultTip(string temp)
    {
        if (temp == TextManager.GetUIString("UI280023"))
        {
            string strMessage = string.Empty;
            strMessage = TextManager.GetUIString("UIpay000022");
            PromptType itype = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            itype.layer = 3;
            itype.title = TextManager.GetUIString("UI50022");
            itype.content = strMessage;
            itype.style = PromptType.Style.CANCEL;
            itype.callback_ok = ConfirmQuit;
            if (GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.DestroyView<SystemPrompt>();
            }
            GUIManager.ShowView<SystemPrompt>(itype);
        }
        else
        {
            PromptType tips = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            tips.top = false;
            tips.content = temp;
            tips.style = PromptType.Style.OK;
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }

            GUIManager.CallViewFunc<SystemText>(OnShowBuyResultTipSystemPrompt, tips);
        }
    }

    private static void OnShowBuyResultTipSystemPrompt(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            SystemText systemText = view as SystemText;
            PromptType tips = args[0] as PromptType;
            if (systemText != null && tips != null)
            {
                systemText.AddText(tips);
            }
        }
    }

    private static void ConfirmQuit(PromptType data)
    {
        if (!GUIManager.HasView<ShopUIPanel>())
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }

    /// <summary>
    /// Accepts with 0 and the nation name as a wide string; RefuseEnter sends 1. A missing name
    /// sends nothing.
    /// </summary>
    private static void ConfirmEnter(PromptType data)
    {
        string nationName = data.okParam as string;
        if (nationName == null)
        {
            return;
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, 6, 0, WideString.ToWideString(nationName));
    }

    private static void RefuseEnter(PromptType data)
    {
        string nationName = data.cancelParam as string;
        if (nationName == null)
        {
            return;
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, 6, 1, WideString.ToWideString(nationName));
    }



    //增益
    public static void on_show_gift(SysUtils.VarList args)
    {
        // Only sub-type 6 matters: slot 3 equal to 1 turns the gift shortcut on, any other value
        // turns it off.
        if (args.GetInt(2) == 6)
        {
            if (args.GetInt(3) == 1)
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GIFT, 0);
            }
            else
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GIFT, -1);
            }
        }
    }

    //新手保护
    public static void on_dead_help(SysUtils.VarList args)
    {
        // Ignored without a local role, when the dead player in slot 2 is the local role, in scene
        // IDs above 500, or while the function is locked.
        if (ObjectManager.mRole == null) return;
        if (args.GetString(2) == ObjectManager.mRole.RoleName) { return; } // 排除自己
        if (GameSceneManager.sceneID > 500) { return; }
        if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.XinShouBaohu)) { return; } //检测屏蔽

        // The help shortcut is turned on before the map lookup, so it stays on even when the map
        // ID in slot 4 has no config and the entry is dropped.
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HELP, 0);// 开启
        AskForHelpPanel.HelpInfo info = new AskForHelpPanel.HelpInfo();
        info.killed = args.GetString(2);
        info.killer = args.GetString(3);
        int mapid = args.GetInt(4); // 获取 mapID库
        SceneIDComparisionData mapData = MapConfigManager.GetSceneIDComparisionData(mapid);
        if (mapData == null)
        {
            return;
        }
        info.scene = TextManager.GetString(mapData.regionMapName);

        if (AskForHelpPanel.m_HelpList == null)
        {
            AskForHelpPanel.m_HelpList = new List<AskForHelpPanel.HelpInfo>();
        }

        // Keeps at most 10 requests: at 10, the oldest at index 0 is removed before the new one is
        // appended.
        if (AskForHelpPanel.m_HelpList.Count < 10)
        {
            AskForHelpPanel.m_HelpList.Add(info);
        }
        else if (AskForHelpPanel.m_HelpList.Count == 10)
        {
            AskForHelpPanel.m_HelpList.RemoveAt(0);
            AskForHelpPanel.m_HelpList.Add(info);//push
        }
        if (GUIManager.HasView<AskForHelpPanel>() && GUIManager.GetViewRuning<AskForHelpPanel>("AskForHelpPanel") != null)
        {
            GUIManager.GetViewRuning<AskForHelpPanel>("AskForHelpPanel").LoadPlayerData();//刷新
        }
    }

    //战力对比
    public static void on_check_ablity(SysUtils.VarList args)
    {
        // Builds nine entries of types 1 to 9: player from slot 2, pet from PetDataManager, types
        // 3–7 from slots 3–7, wing from the role's WingBattleAbility and rune from
        // WingDataManager. standardAblity is 0 for each.
        int petAblity = Instance.Get<PetDataManager>().GetPetAblitySum();
        List<CheckAblityPanel.AblityInfo> temp = new List<CheckAblityPanel.AblityInfo>();
        CheckAblityPanel.AblityInfo ablity = new CheckAblityPanel.AblityInfo();
        ablity.type = 1;
        ablity.currentAblity = args.GetInt(2); //玩家战力
        ablity.standardAblity = 0;
        temp.Add(ablity);

        CheckAblityPanel.AblityInfo pet = new CheckAblityPanel.AblityInfo();
        pet.type = 2;
        pet.currentAblity = petAblity;
        pet.standardAblity = 0;
        temp.Add(pet);

        int index = 2;
        for (int n = 0; n < 5; n++)
        {
            CheckAblityPanel.AblityInfo ablitys = new CheckAblityPanel.AblityInfo();
            ablitys.type = n + 3;
            ablitys.currentAblity = args.GetInt(++index);
            ablitys.standardAblity = 0;
            temp.Add(ablitys);
        }
        CheckAblityPanel.AblityInfo wing = new CheckAblityPanel.AblityInfo();
        wing.type = 8;
        CRoleObject role = ObjectManager.mRole;
        // Without a role nothing is added to the shared list.
        if (role == null || role.mDataObject == null)
        {
            return;
        }
        int wingAblity = 0;
        role.mDataObject.QueryPropInt("WingBattleAbility", ref wingAblity);
        wing.currentAblity = wingAblity;
        wing.standardAblity = 0;
        temp.Add(wing);

        //符文
        CheckAblityPanel.AblityInfo rune = new CheckAblityPanel.AblityInfo();
        rune.type = 9;
        rune.currentAblity = WingDataManager.getRuneAbilitySum();
        rune.standardAblity = 0;
        temp.Add(rune);

        //创建实例 
        if (CheckAblityPanel.m_ablityList == null)
        {
            CheckAblityPanel.m_ablityList = new List<CheckAblityPanel.AblityInfo>();
        }

        if (temp.Count != 9)
        {
            return;
        }
        // Appended in display order rather than type order: types 1, 6, 7, 2, 3, 4, 5, 8 and 9.
        CheckAblityPanel.m_ablityList.Add(temp[0]);
        for (int i = 5; i < 7; i++)
        {
            CheckAblityPanel.m_ablityList.Add(temp[i]);
        }
        CheckAblityPanel.m_ablityList.Add(temp[1]);
        for (int i = 2; i < 5; i++)
        {
            CheckAblityPanel.m_ablityList.Add(temp[i]);
        }
        //翅膀和符文
        for (int i = 7; i < 9; i++)
        {
            CheckAblityPanel.m_ablityList.Add(temp[i]);
        }

        if (CheckAblityPanel.m_ablityList == null || CheckAblityPanel.m_ablityList.Count == 0)
        {
            return;
        }
        //刷新
        if (GUIManager.HasView<CheckAblityPanel>() && GUIManager.GetViewRuning<CheckAblityPanel>("CheckAblityPanel") != null)
        {
            GUIManager.GetViewRuning<CheckAblityPanel>("CheckAblityPanel").LoadAblityData();
        }
    }

    static void on_drop_pickup(SysUtils.VarList args)
    {
        ItemPickUp.AddItemInfo(args);
    }

    static void on_drop_pick_resulit(SysUtils.VarList args)
    {
        ItemPickUp.OnPickUpResult(args);
    }

    /// <summary>
    /// Pushes the dead object in slot 2 away from the local role: the direction is target minus
    /// role, normalized, times Random.Range(3, 6), which with int arguments returns 3, 4 or 5. The
    /// target is marked dead, turned to face the role, loses collision and eases to that point over
    /// 1 second.
    /// </summary>
    private static void on_dead_effect(SysUtils.VarList args)
    {
        CRoleObject obj = ObjectManager.mRole;
        if (obj == null || obj.mDynamicUnit == null) return;

        int index = 2;
        SysUtils.ObjectID srcId = args.GetObject(index++);
        if (srcId.IsNull())
        {
            return;
        }

        CGameObject target = ObjectManager.FindObject(srcId);
        if (target == null)
        {
            return;
        }
        target.mDead = 1;
        Vector3 offPos = target.Position - obj.Position;

        Vector3 tarPos = offPos.normalized * UnityEngine.Random.Range(3, 6);
        Vector3 dunInsectPos = target.Position + tarPos;

        target.mDynamicUnit.LookAt(obj.Position);
        target.mDynamicUnit.SetCollision(false);
        target.mDynamicUnit.EaseMove(dunInsectPos, 1f, 3);
    }

    /// <summary>
    /// Nothing is shown inside the world tower. Killer type 2 carries a wide-string name and a VIP
    /// level; any other type carries a plain name and VIP -1. The nine values go to DeadPromptPanel
    /// in a fixed order that On_death_System_DeadPromptPanel reads back by position.
    /// </summary>
    private static void on_deadprompt(SysUtils.VarList args)
    {
        if (WorldTowerTimePanel.IsWorldTowerScene()) { return; } // 世界塔不提示

        int index = 2;
        string kName = string.Empty;

        string strKillName = args.GetString(index++);
        long nKillLevel = args.GetInt64(index++);
        int iKillerType = args.GetInt(index++);
        int iKillerVipLevel = 0;
        if (iKillerType == 2)
        {
            kName = args.GetWideStr(index++);
            iKillerVipLevel = args.GetInt(index++);
        }
        else
        {
            kName = args.GetString(index++);
            iKillerVipLevel = -1;
        }

        long nKillerRace = args.GetInt64(index++);
        long nKillerGuildTitle = args.GetInt64(index++);
        int index1 = args.GetInt(index++);
        long nKillerStreamId = args.GetInt64(index++);

        if (!GUIManager.HasView<DeadPromptPanel>())
        {
            GUIManager.ShowView<DeadPromptPanel>();
        }

        GUIManager.CallViewFunc<DeadPromptPanel>(On_death_System_DeadPromptPanel, strKillName, nKillLevel, iKillerType, kName, nKillerRace, iKillerVipLevel, nKillerGuildTitle, index1, nKillerStreamId);
    }

    /// <summary>
    /// Unboxes by position, so each boxed type must match its cast: Int64 for level, race, guild
    /// title and stream ID, int for the others. Both names must be non-empty before OnCallBack is
    /// called.
    /// </summary>
    private static void On_death_System_DeadPromptPanel(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 6)
        {
            DeadPromptPanel deadPromptPanel = view as DeadPromptPanel;
            string strKillName = args[0] as string;
            long nKillLevel = (long)args[1];
            int iKillerType = (int)args[2];
            string kName = args[3] as string;
            long nKillerRace = (long)args[4];
            int iKillerVipLevel = (int)args[5];
            long nKillerGuildTitle = (long)args[6];
            int index = (int)args[7];
            long nKillerStreamId = (long)args[8];
            if (deadPromptPanel != null && !string.IsNullOrEmpty(strKillName) && !string.IsNullOrEmpty(kName))
            {
                deadPromptPanel.OnCallBack(strKillName, nKillLevel, iKillerType, kName, nKillerRace, iKillerVipLevel, nKillerGuildTitle, index, nKillerStreamId);
            }   
        }
    }

    /// <summary>
    /// Runs from the DrinkGround delay timer set by the Banquet_drink branch; it plays the second
    /// drunk effect on the object and ignores any call without exactly one argument.
    /// </summary>
    static void OnEffectTimer(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        CGameObject playerObj = (CGameObject)args[0];

        Instance.Get<PlayEffectContorl>().PlayEffect("drunk_mvoe2", playerObj, null, true, default(Vector3), null, 0f);
    }

    /// <summary>
    /// 服务器播放动画接口。
    /// </summary>
    static void on_server_effect(SysUtils.VarList args)
    {
        // Slot 2 is the object the effect plays on (the local named strKillName holds an
        // ObjectID), and an object not found ends the call. Slot 3 names the effect and picks a
        // branch; unlisted names are played directly as effect IDs.
        SysUtils.ObjectID strKillName = args.GetObject(2);
        CGameObject cobj = ObjectManager.FindObject(strKillName);
        if (cobj == null) return;

        string strEffect = args.GetString(3);
        // Self_Explosion plays the effect set in GuildDataManager.activityData.DeadEffcet, and
        // nothing when that is empty.
        if (strEffect.Equals("Self_Explosion"))
        {
            if (!string.IsNullOrEmpty(GuildDataManager.activityData.DeadEffcet))
            {
                Instance.Get<PlayEffectContorl>().PlayEffect(GuildDataManager.activityData.DeadEffcet, cobj, null, true, default(Vector3), null, 0f);
            }
        }
        else if (strEffect.Equals("EQL00002"))
        {
            Instance.Get<EffectControl>().PlayEffect("EQL00002", cobj, cobj, Vector3.one);
        }
        else if (strEffect.Equals("EQL00001"))
        {
            Instance.Get<EffectControl>().PlayEffect("EQL00001", cobj, cobj, Vector3.one);
        }
        else if (strEffect.Equals("Banquet_drink"))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect("drunk_mvoe1", cobj, null, true, default(Vector3), null, 0f);
            // Banquet_drink plays the first effect now and the second one 6 seconds later through
            // OnEffectTimer.
            TimerManager.AddDelayTimer("DrinkGround", 6f, OnEffectTimer, cobj);
        }
        else if (strEffect.Equals("End_banquet_drink"))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect("drunk_mvoe3", cobj, null, true, default(Vector3), null, 0f);
        }
        else if (strEffect.Equals("Prepare_Banquet"))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect("Guoyan_guaji", cobj, null, true, default(Vector3), null, 0f);
        }
        else if (strEffect.Equals("Drink_wine"))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect("1001", cobj, null, true, default(Vector3), null, 0f);
        }
        else if (strEffect.Equals("Glory_Level_Up"))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect("90001", cobj, null, true, default(Vector3), null, 0f);
            CRoleObject robj = cobj as CRoleObject;
            if (robj != null)
            {
                // Slots 4 and 5 are the old and new glory package IDs. With no new package the old
                // values are shown whole; otherwise each value is old minus new, so hp 500 and 300
                // shows +200. Nothing is shown when the old ID is empty or unknown, or when the
                // object is not a role.
                string oldData = args.GetString(4);
                string newData = args.GetString(5);
                if (!string.IsNullOrEmpty(oldData))
                {
                    GloryPackage oldPackage = GuildCrossData.GetGloryPackage(oldData);
                    GloryPackage newPackage = GuildCrossData.GetGloryPackage(newData);
                    int iHP = 0;
                    int iAtt = 0;
                    int iDef = 0;
                    if (oldPackage == null) { return; }
                    if (newPackage == null)
                    {
                        iHP = oldPackage.hp;
                        iAtt = oldPackage.atk;
                        iDef = oldPackage.def;
                    }
                    else
                    {
                        iHP = oldPackage.hp - newPackage.hp;
                        iAtt = oldPackage.atk - newPackage.atk;
                        iDef = oldPackage.def - newPackage.def;
                    }

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(On_server_effect_SystemText, iHP, iAtt, iDef);
                }
            }
        }
        else if (strEffect.Equals("Destory_Turret"))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect("GVG_TowerBroken", cobj, null, true, default(Vector3), null, 0f);
        }
        else if (strEffect.Equals("Destory_Base"))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect("GVG_HomeBroken", cobj, null, true, default(Vector3), null, 0f);
        }
        else if (strEffect.Equals("send_flower"))
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }

            SystemText systemText = GUIManager.GetViewRuning<SystemText>("SystemText");

            if (systemText != null && systemText.UIprefab != null)
            {
                // Existing flower effects under SystemText are destroyed before one is created, so
                // only one plays. It is placed at 350 on each axis, and when Flower_Effect_Time is
                // set each matching child is destroyed after that many seconds (0 if the value
                // does not parse).
                string sName = "UI_jiehun_fullscreen_flower_01";
                for (int i = 0; i < systemText.UIprefab.transform.childCount; i++)
                {
                    Transform tran = systemText.UIprefab.transform.GetChild(i);
                    if (tran != null)
                    {
                        if (tran.gameObject.name.Contains(sName))
                        {
                            CacheObjects.DestoryObject(tran.gameObject);
                        }
                    }
                }

                Vector3 platformPos = Vector3.zero;
                platformPos.x = platformPos.y = platformPos.z = 350f;

                UtilTools.InstantiateUIEffectLayer(systemText.UIprefab.transform, sName, platformPos, Vector3.zero);

                string effctime = GameConfigManager.GetConfigDataById("Flower_Effect_Time");
                if (!string.IsNullOrEmpty(effctime))
                {
                    for (int i = 0; i < systemText.UIprefab.transform.childCount; i++)
                    {
                        Transform tran = systemText.UIprefab.transform.GetChild(i);
                        if (tran.gameObject.name.Contains(sName))
                        {
                            // Time.time in the key makes the key differ between flowers sent at
                            // different times.
                            string sKey = "flowerDestory" + Time.time;
                            TimerManager.AddDelayTimer(sKey, UtilTools.IntParse(effctime, 0), OnDestroyFlowerEffect, tran.gameObject);
                        }
                    }
                }
            }
        }
        else if (strEffect.Equals("canbai"))
        {
            // For a role: mark it worshipping, dismount it, and clear the mark after 1.5 seconds
            // in WorshipComplete. For any object the effect starts 0.3 seconds later, and the
            // object turns to face the point with x from slot 4 and z from slot 5.
            bool bRole = (cobj is CRoleObject);

            if (bRole)
            {
                cobj.mbWorship = true;
                cobj.SetTempHorseState(false);
                TimerManager.AddTimer("worship_key", 1.5f, WorshipComplete, cobj);
            }

            TimerManager.AddDelayTimer("Opfunc", 0.3f, () =>
            {
                Instance.Get<PlayEffectContorl>().PlayEffect("canbai", cobj, null, bRole, default(Vector3), null, 0f);
            });

            Vector3 tarPos = Vector3.zero;
            tarPos.x = args.GetFloat(4);
            tarPos.z = args.GetFloat(5);

            if (cobj.mDynamicUnit != null)
            {
                cobj.mDynamicUnit.LookAt(tarPos);
            }
        }
        else
        {
            Instance.Get<PlayEffectContorl>().PlayEffect(strEffect, cobj, null, true, default(Vector3), null, 0f);
        }
    }

    /// <summary>
    /// Clears the worship mark set by the canbai branch, only for role objects.
    /// </summary>
    static void WorshipComplete(object[] args)
    {
        CGameObject cobj = (CGameObject)args[0];
        if (cobj != null)
        {
            bool bRole = (cobj is CRoleObject);
            if (bRole)
            {
                cobj.mbWorship = false;
            }
        }
    }

    private static void OnDestroyFlowerEffect(params object[] args)
    {
        if (args != null)
        {
            GameObject gObj = args[0] as GameObject;
            CacheObjects.DestoryObject(gObj);
        }
    }

    /// <summary>
    /// The HP line is queued first and starts ForgeLabelEffect when the queue was empty; the attack
    /// and defense lines are added after that check, so they wait behind it.
    /// </summary>
    private static void On_server_effect_SystemText(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 3)
        {
            SystemText systemText = view as SystemText;
            int iHP = (int)args[0];
            int iAtt = (int)args[1];
            int iDef = (int)args[2];
            if (systemText != null)
            {
                systemText.mForgeInfo.Add(LabelTool.GreenString(UtilTools.StringBuilder(new object[] { TextManager.GetUIString("HPAdd"), "  +  ", iHP })));
                if (systemText.mForgeInfo.Count < 2)
                {
                    systemText.ForgeLabelEffect();
                }

                systemText.mForgeInfo.Add(LabelTool.GreenString(UtilTools.StringBuilder(new object[] { TextManager.GetUIString("AttackAdd"), "  +  ", iAtt })));
                systemText.mForgeInfo.Add(LabelTool.GreenString(UtilTools.StringBuilder(new object[] { TextManager.GetUIString("DefendAdd"), "  +  ", iDef })));
            }
        }
    }

    /// <summary>
    /// 寻找仇敌客户端响应
    /// </summary>
    /// <param name="args"></param>
    private static void on_searchenemy(SysUtils.VarList args)
    {
        // Slot 2: 0 shows the search sign with a message, a wide-string name and a scene ID; 1
        // closes the panel and hides the sign; 2 updates the remaining time and, when slot 4 is 1,
        // sets the enemy mark, otherwise removes it.
        int index = 2;
        int actionId = args.GetInt(index++);

        if (actionId == 0)//0寻找仇敌（寻找仇敌一分钟）信息
        {
            SearchEnemy eny = new SearchEnemy();
            eny.msg = args.GetString(index++);
            eny.name = args.GetWideStr(index++);
            eny.sceneId = args.GetInt(index++);
            MinimapController.ShowSearchSign(true, eny);
        }
        else if (actionId == 1)//1寻找仇敌结束
        {
            if (GUIManager.HasView<SearchEnemyPanel>())
                GUIManager.DestroyView<SearchEnemyPanel>();
            MinimapController.ShowSearchSign(false, null);
        }
        else if (actionId == 2)//2标记仇敌
        {
            int lefttime = args.GetInt(index++);
            Vector3 handle = Vector3.zero;
            int sub = args.GetInt(index++);
            if (sub == 1)
            {
                // Coordinates arrive in x, z, y order.
                handle.x = args.GetFloat(index++);
                handle.z = args.GetFloat(index++);
                handle.y = args.GetFloat(index++);
                RegionMapZoomer.AddEnemyMark(handle);
            }
            else
            {
                RegionMapZoomer.RemoveEnemyMark();
            }

            //更新仇敌时间
            MinimapController.UpdateTime(lefttime);
        }
    }

    /// <summary>
    /// Reads slot 1 as the message ID and goes on only for 432, then takes the position from slots
    /// 2–4 and adds a death mark that lasts 45 seconds.
    /// </summary>
    private static void on_playerkill(SysUtils.VarList args)
    {
        int index = 1;
        int subId = args.GetInt(index++);
        if (subId != 432)
        {
            return;
        }
        Vector3 pos = Vector3.zero;
        pos.x = args.GetFloat(index);
        pos.y = args.GetFloat(index + 1);
        pos.z = args.GetFloat(index + 2);
        Vector3 v = pos;
        index += 3;

        MinimapController.AddTimeDelayMark(new LifeTimeMapMark()
        {
            lifeTime = 45f,
            position = v,
            spriteName = "deathmark"
        });
    }

    /// <summary>
    /// 一段技能是否成功广播给其他玩家
    /// </summary>
    /// <param name="args"></param>
    private static void on_skillHitFailed(SysUtils.VarList args)
    {
        // Walks the skill-result layout: the five header slots from slot 2 are stepped over, slot
        // 7 is the target count, and each target then has an object ID followed by reason,
        // category and HP-change slots.
        if (ObjectManager.mRole == null)
            return;

        int index = 2;

        //1 自己  11 宠物 101 队友宠物 1001 队伍 1002 战盟 1003 归属
        index++;

        //技能使用者ID
        index++;

        //id 在0-2之间
        index++;

        //动画种类。就是 普通 跳传 大招 常量定义在CSkillCastInfo.cs
        index++;

        //是否子弹
        index++;

        //可以被伤害目标数 目标必须能被伤害
        int iTargetNum = args.GetInt(index++);
        for (int i = 0; i < iTargetNum; i++)
        {
            //被杀死的玩家ID 集合 //对应结构体为 caLocateResult
            SysUtils.ObjectID loserGenID = args.GetObject(index++);
            if (loserGenID.IsNull())
                continue;

            //攻击者对目标可能的不支持原因（0成功；1物品不支持；2技能不支持；5属性值不足；6目标玩家不在战盟中；7目标不是战盟玩家；8目标战盟不同；9自己不在战盟中；10目标ID和攻击者不同;11随机目标）
            index++;
            CGameObject target = ObjectManager.FindObject(loserGenID);

            //信息分类（1自己；11宠物；101队友宠物；1001队伍；1002战盟；1003归属)
            index++;

            //血量变化值（目前用不到）
            index++;

            //目标是否可以命中
            if (target == null)
                continue;
        }
    }

    /// <summary>
    /// 弹框提示
    /// </summary>
    /// <param name="args"></param>
    public static void on_translate_confirm(SysUtils.VarList args)
    {
        // Slot 2 is in milliseconds and is divided as an int, so any value under 1000 gives 0 and
        // nothing opens; 4500 opens the panel with 4 seconds. An open panel is left as it is.
        int time = args.GetInt(2) / 1000;
        if (time <= 0)
        {
            return;
        }
        if (!GUIManager.HasView<NWTranslatePanel>())
        {
            GUIManager.ShowView<NWTranslatePanel>(time);
        }
    }

    /// <summary>
    /// 官员膜拜
    /// </summary>
    /// <param name="args"></param>
    private static void OnOfficerWorship(SysUtils.VarList args)
    {
        CRoleObject.OnOfficerWorship(args);
    }

    private static void OnWarWeapons(SysUtils.VarList args)
    {
        WarWeaponsData.ReceiveMsg(args);
    }
    /// <summary>
    /// 召唤Boss 
    /// </summary>
    /// <param name="args"></param>
    private static void OpenCallBossActivity(SysUtils.VarList args)
    {
        // Unlike most handlers here, the sub-type is in slot 3 and its fields start at slot 4.
        // Three sub-types are handled: the coordinate query opens the activity, the summon starts
        // the preparation countdown, and the kill ends it.
        if (args == null)
        {
            return;
        }

        int index = 3;

        GuildBuildMsgDefine.GuildBuildServerMsgToClient subId = (GuildBuildMsgDefine.GuildBuildServerMsgToClient)args.GetInt(index++);

        switch (subId)
        {
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_QUERY_BOSS_COORD:
                KillBossActicityOpen(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_SUMMON_BOSS:
                GetBossPrepareMsg(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_BOSS_BE_KILL:
                KillBossActivityOver(args, index);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Marks the activity shown and turns the BossComing shortcut on; in a station scene it also
    /// shows the left panel and closes the build and guild info panels.
    /// </summary>
    private static void KillBossActicityOpen(SysUtils.VarList args, int index)
    {
        GuildBuildLeftPanel.isShowActivity = true;

        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.BossComing, 0);

        if (GameSceneManager.bStationScene)
        {
            if (!GUIManager.HasView<GuildBuildLeftPanel>())
            {
                GUIManager.ShowView<GuildBuildLeftPanel>();
            }

            if (GUIManager.HasView<GuildBuildPanel>())
            {
                GUIManager.DestroyView<GuildBuildPanel>();
            }

            if (GUIManager.HasView<GuildInfoPanel>())
            {
                GUIManager.DestroyView<GuildInfoPanel>();
            }
        }   
    }

    /// <summary>
    /// Slot 4 is the preparation time. In a station scene a positive time starts the left panel's
    /// countdown; outside it, only a time of 0 turns the BossComing shortcut on.
    /// </summary>
    private static void GetBossPrepareMsg(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }

        int time = args.GetInt(index++);

        if (GameSceneManager.bStationScene)
        {
            if (!GUIManager.HasView<GuildBuildLeftPanel>())
            {
                GUIManager.ShowView<GuildBuildLeftPanel>();
            }

            if (GUIManager.HasView<GuildBuildPanel>())
            {
                GUIManager.DestroyView<GuildBuildPanel>();
            }

            if (GUIManager.HasView<GuildInfoPanel>())
            {
                GUIManager.DestroyView<GuildInfoPanel>();
            }

            if (time > 0)
            {
                GuildBuildLeftPanel lefPanel = GUIManager.GetViewRuning<GuildBuildLeftPanel>("GuildBuildLeftPanel");
                if (lefPanel != null)
                {
                    lefPanel.OnPlayCountDown(time);
                }
            }
        }
        else if (time == 0)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.BossComing, 0);
        }
    }

    /// <summary>
    /// Ends the activity: closes the left panel, clears the flag, shows a notice, turns the
    /// shortcut off and shows the left function buttons on the main view again.
    /// </summary>
    private static void KillBossActivityOver(SysUtils.VarList args, int index)
    {
        if (GUIManager.HasView<GuildBuildLeftPanel>())
        {
            GUIManager.DestroyView<GuildBuildLeftPanel>();
        }

        GuildBuildLeftPanel.isShowActivity = false;

        SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuildLYC008"), PromptType.Style.OK);

        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.BossComing, -1);

        PlayerMainViewPanel playerPanel = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
        if (playerPanel != null)
        {
            MainViewContainer container = playerPanel.GetViewContainer("LeftTab");
            if (container != null)
            {
                LeftFunctionContainer leftContainer = (LeftFunctionContainer)container;
                if (leftContainer != null)
                {
                    leftContainer.OpenOrHideLeftFunctionBtn(true);
                }
            }
        }
    }
    /// <summary>
    /// 寻宝通知处理函数。
    /// </summary>
    /// <param name="args"></param>
    private static void OnTreasurySeeking(SysUtils.VarList args)
    {
        // Needs a local role and at least three slots; slot 2 is the sub-type. 0 opens the panel
        // fresh with two strings, 1 and 3 update a running panel, 4 shows find info, 2 and 7 drive
        // the countdown, 6 shows the start countdown, 8 closes everything, 13 sets the auto-seek
        // position, 14 starts the map-match death countdown and 5 turns the shortcut on.
        if(null == ObjectManager.mRole)
        {
            return;
        }
        
        if(null == args || args.GetCount() < 3)
        {
            return;
        }

        int subId = 0;
        subId = args.GetInt(2);

        //创建活动
        if(subId == 0)
        {
            string strTreasury_1 = string.Empty;
            string strTreasury_2 = string.Empty;

           strTreasury_1 = args.GetString(3);
           strTreasury_2 = args.GetString(4);
            
            //有可能物品栏开启
            if (GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.DestroyView<ItemTipPanel>();
            }
            
            if (GUIManager.HasView<CharacterPanel>())
            {
                GUIManager.DestroyView<CharacterPanel>();
            }

            // Any open panel is destroyed first, so On_TreasurySeekingPanel acts on a new one.
            if(GUIManager.HasView<TreasurySeekingPanel>())
            {
                GUIManager.DestroyView<TreasurySeekingPanel>();
            }

            GUIManager.ShowView<TreasurySeekingPanel>();
            GUIManager.CallViewFunc<TreasurySeekingPanel>(On_TreasurySeekingPanel, strTreasury_1, strTreasury_2);
        }
        else if(subId == 5)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, 0);
        }
        else if(subId == 1)
        {
            TreasurySeekingPanel panel = null;
            //活动已经打开
            panel = GUIManager.GetViewRuning<TreasurySeekingPanel>("TreasurySeekingPanel");
            if (null == panel)  return;

            string strTreasury = string.Empty;
            string strName = string.Empty;

            strTreasury = args.GetString(3);
            strName = args.GetWideStr(4);

            panel.ServerAddTreasurePiece(strTreasury, strName);
        }
        else if(subId == 3)
        {
            int totalCount = args.GetInt(3);
            int allFinished = args.GetInt(4);
            // The shortcut is turned off only when slot 4 is 1; a running panel always receives
            // the total count.
            if(allFinished == 1)
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, -1);               
            }

            TreasurySeekingPanel panel = null;
            //活动已经打开
            panel = GUIManager.GetViewRuning<TreasurySeekingPanel>("TreasurySeekingPanel");
            if (null == panel) return;

            panel.RemoveTreasuryPiece(totalCount);
        }
        else if(subId == 4)
        {
            if(!GUIManager.HasView<TreasurySeekingPanel>())
            {
                GUIManager.ShowView<TreasurySeekingPanel>();
            }
            
            if(GUIManager.HasView<ActivitySubPanel>())
            {
                GUIManager.DestroyView<ActivitySubPanel>();
            }

            if(GUIManager.HasView<ActivityPanel>())
            {
                GUIManager.DestroyView<ActivityPanel>();
            }

            // The panel receives a clone of the message, whose slot 3 holds the treasure string.
            SysUtils.VarList newArgs = args.Clone();
            GUIManager.CallViewFunc<TreasurySeekingPanel>(On_TreasurySeekingPanel_DIGTREASURE_FINDINFO, newArgs);


        }
        else if(subId == 2)
        {
            int nLeftTime = 0;
            nLeftTime = args.GetInt(3);
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, -1);
            SetTreasurySeekingCountDown(nLeftTime);

            // Sub-type 2 sets IsNeedPlayCombineEffect, and sub-type 7 plays the combine effect
            // only while that flag is set.
            TreasurySeekingPanel.IsNeedPlayCombineEffect = true;
          
        }
        else if(subId == 7)
        {
            int nLeftTime = args.GetInt(3);
            if(TreasurySeekingPanel.IsNeedPlayCombineEffect)
            {
                TreasurySeekingPanel.PlayTreasureCombineEffect();               
            }
            SetTreasurySeekingCountDown(nLeftTime);
        }
        else if(subId == 6)
        {
            int nDelayTime = args.GetInt(3);
            if (GUIManager.HasView<CountDownPanel>())
            {
                GUIManager.DestroyView<CountDownPanel>();
            }          
            // Slot 3 is in milliseconds; the countdown gets whole seconds from integer division.
            GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(nDelayTime / 1000, true, 0, TextManager.GetUIString("UI231005")));
        }
        else if(subId == 8)
        {
            if (GUIManager.HasView<CountDownPanel>())
            {
                GUIManager.DestroyView<CountDownPanel>();
            }

            if (GUIManager.HasView<ActivityCountDown>())
            {
                GUIManager.DestroyView<ActivityCountDown>();
            }

            if(GUIManager.HasView<TreasurySeekingPanel>())
            {
                GUIManager.DestroyView<TreasurySeekingPanel>();
            }

            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, -1);
            TreasurySeekingPanel.ShowAutoSeekingPrompt(false);
        }
        else if(subId == 13)
        {
            float posX = args.GetFloat(3);
            float posZ = args.GetFloat(4);
            TreasurySeekingPanel.ShowAutoSeekingPrompt(true);
            TreasurySeekingPanel.ResetHangupPosition(posX, posZ);
        }
        else if (subId == 14)
        {
            int PrepareTime = args.GetInt(3);//匹配玩家死亡以后状态还能坚持多长时间
            MapMatchDeathCountDown.StartCountDown(PrepareTime / 1000);//服务器传入的是毫秒，这里处理成秒
        }
    }

    /// <summary>
    /// Both strings must be non-empty before the panel's current treasure is set.
    /// </summary>
    private static void On_TreasurySeekingPanel(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 2)
        {
            TreasurySeekingPanel treasurySeekingPanel = view as TreasurySeekingPanel;
            string strTreasury = args[0] as string;
            string strIndex = args[1] as string;
            if (treasurySeekingPanel != null && !string.IsNullOrEmpty(strTreasury) && !string.IsNullOrEmpty(strIndex))
            {
                treasurySeekingPanel.SetCurTreasuryIndex(strTreasury, strIndex);
            }
        }
    }

    private static void On_TreasurySeekingPanel_DIGTREASURE_FINDINFO(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        if (args != null && args.Length >= 1)
        {
            TreasurySeekingPanel panel = null;
            SysUtils.VarList vl = args[0] as SysUtils.VarList;
            panel = view as TreasurySeekingPanel;
            if (panel == null || vl == null)
            {
                return;
            }

            //活动已经打开
            string strTreasury = string.Empty;
            strTreasury = vl.GetString(3);
            panel.SetPanelInfo(strTreasury);
        }
    }

    /// <summary>
    /// 通过服务器传递的参数设置定时器。
    /// </summary>
    private static void SetTreasurySeekingCountDown(int nLeftTime)
    {
        // Acts only when the role's DigTreasureState is non-zero. The first call opens
        // ActivityCountDown and sets it up through On_SetTreasurySeekingCountDown_Call; later
        // calls only reset its remaining time.
        if (null != ObjectManager.mRole && null != ObjectManager.mRole.mDataObject)
        {
            int nState = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("DigTreasureState", ref nState);
            if (0 == nState)
            {
                return;
            } 
        }
        else
        {
            return;
        }

        if (!GUIManager.HasView<ActivityCountDown>())
        {
            TreasurySeekingPanel.IsCrossTreasury = false;
            TreasurySeekingPanel.ShowAutoSeekingPrompt(true);
            GUIManager.ShowView<ActivityCountDown>();
            GUIManager.CallViewFunc<ActivityCountDown>(On_SetTreasurySeekingCountDown_Call, nLeftTime);
        }
        else
        {
            ActivityCountDown actCount = null;
            //活动已经打开
            actCount = GUIManager.GetViewRuning<ActivityCountDown>("ActivityCountDown");
            if (null == actCount) { return; }

            actCount.SetLeftTime(nLeftTime);
        }
    }

    private static void On_SetTreasurySeekingCountDown_Call(IView view, params object[] args)
    {
        ActivityCountDown actCount = null;
        actCount = view as ActivityCountDown;
        if (actCount == null || args == null)
        {
            return;
        }

        if (args.Length < 1)
        {
            return;
        }

        int nLeftTime = (int)args[0];

        // The quit button opens a confirm prompt, and OK there calls ReqCancelAutoNextEntry.
        actCount.SetQuitFunc(
            delegate()
            {
                if (!GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.ShowView<SystemPrompt>();
                }
                GUIManager.CallViewFunc<SystemPrompt>(On_exit_find_treasure_system_call);
            });

        string strLeftDescribe = "TreasurySeeking Left Time:";
        string strDescribe = "TreasurySeeking Description...";

        // The literal texts above are replaced by localized UI strings before use.
        strLeftDescribe = TextManager.GetUIString("UI231008");
        strDescribe = TextManager.GetUIString("UI231015");

        actCount.SetCountDownInfo(nLeftTime, strLeftDescribe, strDescribe);
        actCount.StartCountDown();

        return;
    }

    private static void On_exit_find_treasure_system_call(IView viewSys, params object[] args)
    {
        SystemPrompt systemPrompt = viewSys as SystemPrompt;
        if (systemPrompt == null) { return; }

        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 3;
        prompt.title = TextManager.GetUIString("UI50022");
        prompt.content = TextManager.GetUIString("UI231019");
        prompt.style = PromptType.Style.CANCEL;
        prompt.callback_ok = (PromptType type) =>
        {
            TreasurySeekingPanel.ReqCancelAutoNextEntry();
        };

        systemPrompt.UpdateContent(prompt);
    }

    /// <summary>
    /// Sub-type 5 builds a key from count, flower and type, so 3, 10 and 2 give ArmyLife_3:10:2,
    /// and passes it to AchievementMainPrompt the same way achievement IDs are passed.
    /// </summary>
    static void On_armyLife_finish(SysUtils.VarList args)
    {
        int index = 2;

        int subId = args.GetInt(index++);

        if (subId == 5)
        {
            int nCount = args.GetInt(index++);
            int nFlower = args.GetInt(index++);
            int nArmyType = args.GetInt(index++);
            AchievementMainPrompt achi = GUIManager.GetViewRuning<AchievementMainPrompt>("AchievementMainPrompt");
            string achievestr = "ArmyLife_" + nCount + ":" + nFlower + ":" + nArmyType;
            if (achi != null)
            {
                achi.Add(achievestr);
            }
            else
            {
                GUIManager.ShowView<AchievementMainPrompt>(achievestr);
            }

            return;
        }
    }

    /// <summary>
    /// Slot 2 is a list of key/value pairs split on both ',' and ':', so 5:1,6:0 sets
    /// functionBtn_CDKey true and functionBtn_PetMain false. Only 0 turns a switch off; any other
    /// value, including -1 from a value that does not parse, turns it on. Unknown keys are ignored,
    /// and a trailing key without a value is dropped by the division.
    /// </summary>
    static void On_switchState_finish(SysUtils.VarList args)
    {
        string strKeyValue = string.Empty;
        strKeyValue = args.GetString(2);

        string[] arr = strKeyValue.Split(',', ':');

        for (int i = 0; i < arr.Length / 2; i++)
        {
            string key = arr[i * 2];
            int value = UtilTools.IntParse(arr[i * 2 + 1], -1);
            if (key == "5")
            {
                Config.functionBtn_CDKey = value == 0 ? false : true;
                continue;
            }

            if (key == "6")
            {
                Config.functionBtn_PetMain = value == 0 ? false : true;
                continue;
            }

            if (key == "60")
            {
                Config.functionBtn_Rechange = value == 0 ? false : true;
                continue;
            }
            if (key == "87")
            {
                Config.functionBtn_BlackMarket = value == 0 ? false : true;
                continue;
            }
            if (key == "93")
            {
                Config.functionBtn_BattleWar = value == 0 ? false : true;
                continue;
            }
            if (key == "99")
            {
                Config.functionBtn_GangWar = value == 0 ? false : true;
                continue;
            }
            if (key == "100")
            {
                Config.functionBtn_TeacherAndPupil = value == 0 ? false : true;
                continue;
            }
            if (key == "101")
            {
                Config.functionBtn_LoveMain = value == 0 ? false : true;

                // The love and myth switches also refresh the main view's character container so
                // its buttons follow the new flag.
                PlayerMainViewPanel mainPanel = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
                if (mainPanel != null)
                {
                    MainViewContainer container = mainPanel.GetViewContainer("CharacterUnit");
                    if (container != null)
                    {
                        CharacterContainer charPanel = (CharacterContainer)container;
                        if (charPanel != null)
                        {
                            charPanel.RefMainFunctionObjDisPlay();
                        }
                    }
                }

                continue;
            }
            if (key == "103")
            {
                Config.functionBtn_NationalBanquet = value == 0 ? false : true;
                continue;
            }
            if (key == "108")
            {
                Config.functionBtn_ChangeJob = value == 0 ? false : true;
                continue;
            }
            if (key == "116")
            {
                Config.functionBtn_ExchangeShop = value == 0 ? false : true;
                continue;
            }
            if (key == "117")
            {
                Config.functionBtn_SendFlower = value == 0 ? false : true;
                continue;
            }
            if (key == "123")
            {
                Config.functionBtn_25vs25 = value == 0 ? false : true;
                continue;
            }
            if (key == "125")
            {
                Config.functionBtn_MountBoold = value == 0 ? false : true;
                continue;
            }
            if (key == "126")
            {
                Config.functionBtn_TheFirstMyth = value == 0 ? false : true;

                PlayerMainViewPanel mainPanel = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
                if (mainPanel != null)
                {
                    MainViewContainer container = mainPanel.GetViewContainer("CharacterUnit");
                    if (container != null)
                    {
                        CharacterContainer charPanel = (CharacterContainer)container;
                        if (charPanel != null)
                        {
                            charPanel.RefMainFunctionObjDisPlay();
                        }
                    }
                }
                continue;
            }
            if (key == "127")
            {
                Config.functionBtn_PetReincarnated = value == 0 ? false : true;
                continue;
            }
            if (key == "128")
            {
                Config.functionBtn_GangResourcesWar = value == 0 ? false : true;
                continue;
            }
            if (key == "130")
            {
                Config.functionBtn_1vs1 = value == 0 ? false : true;
                continue;
            }
            if (key == "131")
            {
                Config.functionBtn_NationWar = value == 0 ? false : true;
                continue;
            }
            if (key == "141")
            {
                Config.functionBtn_EnableChangeNewJob = value == 0 ? false : true;
                continue;
            }
            if (key == "144")
            {
                Config.functionBtn_SmeltEquip = value == 0 ? false : true;
                continue;
            }
            if (key == "151")
            {
                Config.functionBtn_zalrerix_coin = value == 0 ? false : true;
                continue;
            }
            if (key == "153")
            {
                Config.functionBtn_vk_invite = value == 0 ? false : true;
                continue;
            }
        }
    }

    /// <summary>
    /// Slot 2: 1 opens ComeBackPanel, 2 reports a successful agree, and 3 passes the wide-string
    /// error from slot 3. Results 2 and 3 are dropped when the panel is not open.
    /// </summary>
    static void OldPlayerComeBack(SysUtils.VarList varlist)
    {
        if (varlist == null)
        {
            return;
        }
        if (varlist.GetCount() < 2)
        {
            return;
        }
        int subID = varlist.GetInt(2);
        switch (subID)
        {
            case 1:
            //获取数据
            {
                if (!GUIManager.HasView<ComeBackPanel>())
                {
                    GUIManager.ShowView<ComeBackPanel>();
                }
            }
            break;
            case 2:
            //同意成功
            {
                if (GUIManager.HasView<ComeBackPanel>())
                {
                    GUIManager.GetView<ComeBackPanel>("ComeBackPanel").AgreeSucceedCallBack();
                }
            }
            break;
            case 3:
            //同意失败
            {
                if (GUIManager.HasView<ComeBackPanel>())
                {
                    string error = varlist.GetWideStr(3);
                    GUIManager.GetView<ComeBackPanel>("ComeBackPanel").AgreeFaildCallBack(error);
                }
            }
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Slot 2: 1 refreshes an open CWarSelectNationPanel, 2 and 3 pass the whole list to
    /// NationInfoCWar, and 4 reads a result from slot 3; any other sub-type is logged as a warning.
    /// </summary>
    static void OnCorssWarOutSceneReq(SysUtils.VarList varlist)
    {
        if (varlist == null)
        {
            return;
        }

        int index = 2;
        int subID = varlist.GetInt(index++);
        if (subID == 1)
        {
            if (GUIManager.HasView<CWarSelectNationPanel>())
            {
                GUIManager.GetView<CWarSelectNationPanel>("CWarSelectNationPanel").OnShowTeamData(varlist);
            }
        }
        else if (subID == 2)
        {
            Instance.Get<NationInfoCWar>().CrossWarInfoCallBack(varlist);
        }
        else if (subID == 3)
        {
            Instance.Get<NationInfoCWar>().NationWarAwardCallBack(varlist, 3);
        }
        else if (subID == 4)
        {
            int nResult = varlist.GetInt(index++);
            Instance.Get<NationInfoCWar>().NationWarGetAward(nResult);
        }
        else
        {
            LogSystem.LogWarning("This Msg id CallbackDefine.SERVER_CUSTOMMSG_NVN_WAR_MEMBER is error subid is " + subID);
        }
    }

    static void OnCorrsWarInSceneReq(SysUtils.VarList varlist)
    {
        NWMessageHandle.CrossNationWar(varlist);
    }

    public static void norsazo(SysUtils.VarList args)
    {
        if (LanvaVan.AudioPlatform)
        {
            LogSystem.LogWarning("tester voice 进入语音房间");
            if (args == null)
            {
                return;
            }

            if (ObjectManager.mRole == null)
            {
                return;
            }

            int index = 2;
            // Slot 2 is the sub-type and slot 3 the voice channel type, read for both login and
            // logout. Sub-type 1 logs in with the room key, room password and speak flag from
            // slots 4–6; any other value logs out of that channel.
            int subId = args.GetInt(index++);
            ChatDataManager.ChatType iVoiceType = (ChatDataManager.ChatType)args.GetInt(index++);
            if (subId == 1)
            {
                //subId 1 表示登陆，参数 : 会话key  会话密码   是否有聊天权限
                string roomKey = args.GetWideStr(index++);
                string roomPsw = args.GetWideStr(index++);
                bool canSpeak = args.GetBool(index++);
                LogSystem.LogWarning("进入语音房间   iType = " + iVoiceType);
                DragonAudio.LoginVoiceRoom((int)iVoiceType, roomKey, roomPsw, canSpeak);
            }
            else
            {
                //subId 2 表示登出
                LogSystem.LogWarning("===退出语音房间=====iType = " + iVoiceType);
                DragonAudio.LogoutVoiceRoom((int)iVoiceType);
            }
        }
    }

	#endregion
}
