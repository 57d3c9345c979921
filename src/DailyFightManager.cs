/*
 * Routes the daily fight custom message in both directions. ServerCallBack reads a sub-message
 * code at index 2 and switches on SCGuideBattleMsg. Most branches open the target view if it is
 * absent, then call it through GUIManager.CallViewFunc with one of the static OnCall handlers.
 * Each handler checks the argument count, casts the view and forwards the payload. A few branches
 * write DailyFightData or update an already-running ActivityPrompt instead. Outgoing requests are
 * one-line wrappers that send a CSGuideBattleMsg code under CLIENT_CUSTOMMSG_GUIDE_BATTLE.
 * refreshFlagCallBack is static shared state that listeners register on to receive flag info, and
 * Clear empties it.
 */
using UnityEngine;
using SysUtils;

public class DailyFightManager
{
/// <summary>
/// Values run 1 to 3. EnterDailyFightSence's default of 1 matches Easy.
/// </summary>
public enum GameDifficultyMode{
    Easy = 1,//简单 
    Normal = 2,//普通 
    Difficult = 3,//困难 
}

/// <summary>
/// Values count up from 0, so fight_end is 2. DailyFightFinishPanel uses that value to find where
/// its payload starts, so reordering entries changes both the codes matched here and that panel's
/// field offsets.
/// </summary>
public enum SCGuideBattleMsg
{
    //防御方旗帜采集液变化消息提示(有据点控制，存在战旗）
    SC_GUIDE_BATTLE_flag_hp_msg_tips = 0,
    //战斗中场景战旗拥有者转换提示
    SC_GUIDE_BATTLE_flag_chang_camp_tips = SC_GUIDE_BATTLE_flag_hp_msg_tips + 1,
    //每日国战 战斗结算消息
    SC_GUIDE_BATTLE_fight_end = SC_GUIDE_BATTLE_flag_chang_camp_tips + 1,
    //每日国战 战斗场景信息
    SC_NATION_BATTLE_scene_flag_info = SC_GUIDE_BATTLE_fight_end + 1,
    //战场滚屏提示击杀.据点 提示
    SC_GUIDE_BATTLE_kill_tips = SC_NATION_BATTLE_scene_flag_info + 1,
    //战场滚屏提示击杀.据点 驻防 提示
    SC_GUIDE_BATTLE_repeat_enter = SC_GUIDE_BATTLE_kill_tips + 1,
    //战场滚屏提示 连杀结束，提示
    SC_GUIDE_BATTLE_continue_kill_tip_finish = SC_GUIDE_BATTLE_repeat_enter + 1,
    //连杀结束, 结算连杀提示
    SC_GUIDE_BATTLE_end_continue_kill_tips = SC_GUIDE_BATTLE_continue_kill_tip_finish + 1,
    //连杀中, 普通致杀对方提示
    SC_GUIDE_BATTLE_continue_kill_normal = SC_GUIDE_BATTLE_end_continue_kill_tips + 1,
    //每日指引国战战斗结算信息
    SC_GUIDE_BATTLE_guide_fight_end = SC_GUIDE_BATTLE_continue_kill_normal + 1,
    //返回队伍家族位置信息
    SC_GUIDE_BATTLE_member_pos_info = SC_GUIDE_BATTLE_guide_fight_end + 1,
    //下发每日国战剩余时间
    SC_GUIDE_BATTLE_end_time = SC_GUIDE_BATTLE_member_pos_info + 1,
    //下发每日国战 cd时间
    SC_GUIDE_BATTLE_enter_cd = SC_GUIDE_BATTLE_end_time + 1,
    //下发 每日国战 明日开始时间戳
    SC_GUIDE_BATTLE_next_enter_time = SC_GUIDE_BATTLE_enter_cd + 1,
    //场景中人数达到了上限
    SC_GUIDE_BATTLE_scene_people_num_max = SC_GUIDE_BATTLE_next_enter_time + 1,
    //购买成功
    SC_GUIDE_BATTLE_vip_buy_sccuss = SC_GUIDE_BATTLE_scene_people_num_max + 1,
    //扫荡成功
    SC_GUIDE_BATTLE_sweep_sccuss = SC_GUIDE_BATTLE_vip_buy_sccuss + 1
}
    /// <summary>
    /// Static, so the listeners it holds outlive any single view until Clear runs. The
    /// scene_flag_info branch passes it the whole VarList as one argument.
    /// </summary>
    public static UserDelegate refreshFlagCallBack = new UserDelegate();
    public static void Clear()
    {
        refreshFlagCallBack.ClearCalls();
    }

    #region 回调函数

    /// <summary>
    /// Expects exactly one string argument. Any other shape, or a view that is not
    /// NationWarPromptText, is dropped silently and the text is shown in white.
    /// </summary>
    static void OnCallNationWar(IView view, params object[] args)
    {
        if (null == args || args.Length != 1)
            return;

        string content = args[0] as string;
        if (null == content)
            return;

        NationWarPromptText promptText = view as NationWarPromptText;
        if (promptText != null)
            promptText.AddNationWar(content, Color.white);
    }

    static void OnCallNWarOver(IView view, params object[] args)
    {
        if (null == args || args.Length != 1)
            return;

        SysUtils.VarList vars = args[0] as SysUtils.VarList;

        NWarFinishPanel panel = view as NWarFinishPanel;
        if (panel != null) 
            panel.NationWarGuideFinish(vars);
    }

    /// <summary>
    /// args[1] is the index of the next unread field, so the effect panel carries on reading the
    /// same VarList from that point. For flag_chang_camp_tips that is 3.
    /// </summary>
    static void OnCallDailyFight(IView view, params object[] args)
    {
        if (null == args || args.Length != 2)
            return;

        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (null == vars)
            return;

        int baseIndex = (int)args[1];

        DailyFightEffectPanel panel = view as DailyFightEffectPanel;
        if (panel != null) 
            panel.DailyFightFlagFlash(vars, baseIndex);
    }

    static void OnCallDailyFightTime(IView view, params object[] args)
    {
        if (null == args || args.Length != 1)
            return;

        // The unboxing cast needs a boxed long. ServerCallBack supplies one from GetInt64; a boxed
        // int here would throw InvalidCastException.
        long lastTime = (long)args[0];
        DailyFightEffectPanel panel = view as DailyFightEffectPanel;
        if (panel != null) 
            panel.GuideNationWarTimeOutPrompt(lastTime);    
    }

    static void OnCallDailyFightOver(IView view, params object[] args)
    {
        if (null == args || args.Length != 1)
            return;

        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (null == vars)
            return;

        // Only the VarList is forwarded; UpdateFinish works out its own offsets from the fight_end
        // code.
        DailyFightFinishPanel panel = view as DailyFightFinishPanel;
        if (panel != null) 
            panel.UpdateFinish(vars); 
    }

    /// <summary>
    /// Ignores its arguments and shows a fixed failure-style line that is not pinned to the top.
    /// </summary>
    static void OnCallDailyFightText(IView view, params object[] args)
    {
        SystemText panel = view as SystemText;
        if (panel != null )
        {
            PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            info.top = false;
            info.content = TextManager.GetString("DailyFight_12");
            info.style = PromptType.Style.FAILED;
            panel.AddText(info);
        }
    }

    #endregion


    #region server callback

    public static void ServerCallBack(SysUtils.VarList args)
    {
        // Indexes 0 and 1 are not read here. The sub-message code is at 2, and the post-increment
        // leaves baseIndex at 3, the first payload field. Every branch must read its fields in the
        // same order the server writes them.
        int baseIndex = 2;
        SCGuideBattleMsg infoMain = (SCGuideBattleMsg)args.GetInt(baseIndex++);
        switch (infoMain)
        {
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_flag_hp_msg_tips:
                int protectFlag = args.GetInt(baseIndex++);
                int owner = args.GetInt(baseIndex++);
                int percent = args.GetInt(baseIndex++);
                string message = string.Empty;
                // When protectFlag is 1 the three fields are consumed but no prompt is shown.
                // Otherwise the flag owner's name and the percent go into the text.
                if (protectFlag == 1)
                {
                    
                }
                else
                {
                    message = TextManager.GetString("DailyFight_3", NationData.GetZhanQiName(owner), percent);
                    if (!GUIManager.HasView<NationWarPromptText>())
                        GUIManager.ShowView<NationWarPromptText>();
                    GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWar,message);

                }
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_flag_chang_camp_tips:
                if (!GUIManager.HasView<DailyFightEffectPanel>())
                    GUIManager.ShowView<DailyFightEffectPanel>(); 
                GUIManager.CallViewFunc<DailyFightEffectPanel>(OnCallDailyFight,args,baseIndex);
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_fight_end:
                 if (!GUIManager.HasView<DailyFightFinishPanel>())
                        GUIManager.ShowView<DailyFightFinishPanel>();
                GUIManager.CallViewFunc<DailyFightFinishPanel>(OnCallDailyFightOver, args);
                break;
            case SCGuideBattleMsg.SC_NATION_BATTLE_scene_flag_info:
                // No view is opened here; only registered listeners react to scene flag info.
                if (null != refreshFlagCallBack)
                    refreshFlagCallBack.ExecuteCalls(new object[] { args});
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_kill_tips:
                {
                    int country = args.GetInt(baseIndex++);
                    string name = args.GetWideStr(baseIndex++);
                    int deathCountry = args.GetInt(baseIndex++);
                    int str_index = args.GetInt(baseIndex++);
                    string txt = TextManager.GetString("DailyFight_4",NationData.GetNationName(country),name,NationData.GetNationName(deathCountry),name);
                    if (!GUIManager.HasView<NationWarPromptText>())
                        GUIManager.ShowView<NationWarPromptText>();
                    GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWar,txt);
                }
                break;
            // Sub-messages with no client action fall through to break, and unknown codes reach
            // default and are ignored.
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_repeat_enter:
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_continue_kill_tip_finish:
                {
                    int country = args.GetInt(baseIndex++);
                    string name = args.GetWideStr(baseIndex++);
                    int killCount = args.GetInt(baseIndex++);
                    string txt = TextManager.GetString("DailyFight_1",NationData.GetNationName(country),name,killCount);
                    if (!GUIManager.HasView<NationWarPromptText>())
                        GUIManager.ShowView<NationWarPromptText>();
                    GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWar,txt);
                }
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_end_continue_kill_tips:
                {
                    string name1 = args.GetWideStr(baseIndex++); 
                    string name2 = args.GetWideStr(baseIndex++); 
                    int killCount = args.GetInt(baseIndex++);
                    string txt = TextManager.GetString("DailyFight_2", name1, name2,killCount);
                    if (!GUIManager.HasView<NationWarPromptText>())
                        GUIManager.ShowView<NationWarPromptText>();
                    GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWar,txt);
                }
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_continue_kill_normal:
                {
                    int country = args.GetInt(baseIndex++);
                    string name = args.GetWideStr(baseIndex++);
                    int killCount = args.GetInt(baseIndex++);
                    string txt = TextManager.GetString("DailyFight_5",NationData.GetNationName(country),name,killCount);
                    if (!GUIManager.HasView<NationWarPromptText>())
                        GUIManager.ShowView<NationWarPromptText>();
                    GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWar,txt);
                }
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_guide_fight_end:
                if (!GUIManager.HasView<NWarFinishPanel>())
                    GUIManager.ShowView<NWarFinishPanel>();
                GUIManager.CallViewFunc<NWarFinishPanel>(OnCallNWarOver, args);
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_member_pos_info:
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_end_time:
                {
                    // Inside the battle scene the value goes to the effect panel, which is opened
                    // if needed. Outside it, the value reaches DailyFightPanel only if that panel
                    // is already running, and is otherwise dropped.
                    long lastTime = args.GetInt64(baseIndex++);
                   if (DailyFightData.BInGuideFightScene())
                   {
                       if (!GUIManager.HasView<DailyFightEffectPanel>())
                           GUIManager.ShowView<DailyFightEffectPanel>();
                       GUIManager.CallViewFunc<DailyFightEffectPanel>(OnCallDailyFightTime,lastTime);
                   }
                   else if (GUIManager.HasView<DailyFightPanel>())
                   {
                       DailyFightPanel panel = GUIManager.GetViewRuning<DailyFightPanel>("DailyFightPanel");
                       if (null != panel)
                           panel.SetBattleLastTime(lastTime);
                   }
                }
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_enter_cd:
                if (!GUIManager.HasView<SystemText>())
                    GUIManager.ShowView<SystemText>();
                GUIManager.CallViewFunc<SystemText>(OnCallDailyFightText);
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_next_enter_time:
                // Stored in DailyFightData first, so the stamp is kept even when ActivityPrompt is
                // not open to refresh from it.
                DailyFightData.nextDailyFightStamp = args.GetInt64(baseIndex++);
                ActivityPrompt ap = GUIManager.GetViewRuning<ActivityPrompt>("ActivityPrompt");
                if (null != ap) ap.UpdateDailyFightStamp();
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_vip_buy_sccuss:
                int actionType = args.GetInt(baseIndex++);
                int actionResult = args.GetInt(baseIndex++);
                int id = args.GetInt(baseIndex++);
                // For action type 0, a positive result re-sends the enter request at once with the
                // stored DailyFightData.dailyFightDif. Any other action type only updates
                // ActivityPrompt's counter for the given id.
                if (actionType == 0)
                {
                    if (actionResult > 0)
                        EnterDailyFightSence(DailyFightData.dailyFightDif);
                }
                else
                {
                    ActivityPrompt acp = GUIManager.GetViewRuning<ActivityPrompt>("ActivityPrompt");
                    if (null != acp)
                    {
                        acp.UpdateLabelNum(id, actionResult, ActivityPrompt.UPDATE_TYPE.FIGHT);
                    }
                }
                break;
            case SCGuideBattleMsg.SC_GUIDE_BATTLE_sweep_sccuss:
                {
                    int level = args.GetInt(baseIndex++);
                    int sweepCount = args.GetInt(baseIndex++);
                    //活动提示界面更新次数
                    ActivityPrompt panel = GUIManager.GetViewRuning<ActivityPrompt>("ActivityPrompt");
                    if (null != panel)
                    {
                        // After the counts are updated, a new enter-cooldown request is sent.
                        panel.UpdateLblNum(level, sweepCount);
                    }
                    //上线进入场景清cd
                    ReQuestDailyFightStamp();
                }
                break;

            default:
                break;
        }
    }

    #endregion

    #region custom

    /// <summary>
    /// Codes count up from 1: buy 1, enter 2, leave 3, flag lookup 4, guide enter 5, guide leave 6,
    /// member lookup 7, end time 8, enter cd 9, create team 10, add 11, sweep 12. Reordering
    /// changes what the server receives.
    /// </summary>
    public enum CSGuideBattleMsg
    {
        //购买 每日国战 次数
        CS_GUIDE_BATTLE_buy_enter_times = 1,
        //进入 每日国战 准备场景
        CS_GUIDE_BATTLE_enter_scene = CS_GUIDE_BATTLE_buy_enter_times + 1,
        //离开 每日国战 准备场景
        CS_GUIDE_BATTLE_leave_scene = CS_GUIDE_BATTLE_enter_scene + 1,
        //查看 每日国战 准备场景 的军旗信息
        CS_GUIDE_BATTLE_look_up_flag_info = CS_GUIDE_BATTLE_leave_scene + 1,
        //进入每日指引国战战斗场景
        CS_GUIDE_BATTLE_enter_guide_scene = CS_GUIDE_BATTLE_look_up_flag_info + 1,
        //离开每日指引国战战斗场景
        CS_GUIDE_BATTLE_guide_leave_scene = CS_GUIDE_BATTLE_enter_guide_scene + 1,
        //每次进入报名场景时请求队员家族排名
        CS_GUIDE_BATTLE_lookup_member_pos_info = CS_GUIDE_BATTLE_guide_leave_scene + 1,
        //请求战斗剩余时间
        CS_GUIDE_BATTLE_lookup_end_time = CS_GUIDE_BATTLE_lookup_member_pos_info + 1,
        //请求 报名cd
        CS_GUIDE_BATTLE_lookup_enter_cd = CS_GUIDE_BATTLE_lookup_end_time + 1,
        //请求创建队伍
        CS_GUIDE_BATTLE_start_create_team = CS_GUIDE_BATTLE_lookup_enter_cd + 1,
        CS_GUIDE_BATTLE_add = CS_GUIDE_BATTLE_start_create_team + 1,
        CS_GUIDE_BATTLE_sweep = CS_GUIDE_BATTLE_add + 1,

    }


    //请求队员家族排名
    public static void RequestDailyFightMemberInfo()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_lookup_member_pos_info);
    }

    //请求战斗剩余时间
    public static void RequestDailyFightLastTime()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_lookup_end_time);
    }

    //购买 每日国战 次数
    public static void BuyDailyFightCount(int count = 1)
    {
        // Sends the number of entries to buy as an extra argument, 1 by default.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_buy_enter_times, count);
    }

    //进入 每日国战 准备场景
    public static void EnterDailyFightSence(int dif = 1)
    {
        // dif is sent as is, so it should be one of the GameDifficultyMode values.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_enter_scene, dif);
    }

    // 离开 每日国战 准备场景
    public static void LeaveDailyFightSence()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_leave_scene);
    }

    // 进入指引 每日国战 战斗场景
    public static void EnterDailyFightGuideSence()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_enter_guide_scene);
    }
    // 离开指引 每日国战 战斗场景
    public static void LeaveDailyFightGuideSence()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_guide_leave_scene);
    }

    // 查看报名 倒计时
    public static void ReQuestDailyFightStamp()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_lookup_enter_cd);
    }
    //指引国战开始战斗
    public static void ReQuestGuideNationWarFight()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_start_create_team);
    }
    //请求加时间
    public static void ReQuestAddFightTimers()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_add);
    }

    //扫荡
    public static void RequestSweep()
    {
        // The sweep request always carries the fixed argument 3.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, (int)CSGuideBattleMsg.CS_GUIDE_BATTLE_sweep, 3);
    }

    #endregion
}
