/*
 * Routes nation-war server messages to the listeners and panels that show them. NationBattle
 * handles same-server messages and CrossNationWar handles cross-server ones. Both read a subtype
 * int from slot 2 of the VarList, which leaves the read index at 3, and then either fire one of
 * the static UserDelegate lists or open a panel through GUIManager.CallViewFunc with one of the
 * static OnCall helpers. The delegate lists and warLogic are shared static state: Clear empties
 * every list and resets warLogic, and SetNationWarCountDown reads the start and end times held in
 * warLogic.
 */
using UnityEngine;
using System.Text;
using SysUtils;

public class NWMessageHandle
{
    #region 发包函数
    //主发起方
    public static UserDelegate NwStateChange = new UserDelegate();
    public static UserDelegate Declaration = new UserDelegate();                          //宣言宣战信息
    public static UserDelegate DeclareWarInfo = new UserDelegate();                      //宣战列表
    public static UserDelegate BattleTeamInfo = new UserDelegate();                    //战场信息；
    public static UserDelegate refreshPillarCallBack = new UserDelegate();          //国旗信息
    public static UserDelegate CampMemberInfo = new UserDelegate();        //国都人员信息
    public static UserDelegate NationWarAwardCallBack = new UserDelegate();        //已发放奖励的国家
    public static UserDelegate NationWarInfoCallBack = new UserDelegate();        //国战详情
    public static UserDelegate NationWarBuffCallBack = new UserDelegate();        //国buff
    public static UserDelegate NationWarCountdownCallBack = new UserDelegate();        //国战准备倒计时
    public static UserDelegate NationWarFightInfoCallBack = new UserDelegate();        //点对点数据全国战区以及个人
    public static UserDelegate NationWarReadyCountDownCallBack = new UserDelegate();        //准备倒计时
    public static UserDelegate NationWarOfficialPositionCallBack = new UserDelegate();        //官员人员信息.....查看阵亡名单

    //跨服
    public static UserDelegate BufferQuery = new UserDelegate();                                 //buffer数据
    public static UserDelegate InterSceneTimeQuery = new UserDelegate();                    //跨服场景倒计时
    public static UserDelegate FlagInfoQuery = new UserDelegate();                              //国旗
    public static UserDelegate OfficePosQuery = new UserDelegate();                             //官员人员信息.....查看阵亡名单
    public static UserDelegate MerberPosQuery = new UserDelegate();                             //国家成员人员信息....查看存活人员名单
    public static UserDelegate CountInfoQuery = new UserDelegate();                             //统计数据
    public static UserDelegate WaitReLive = new UserDelegate();
    #endregion

    /// <summary>
    /// Shared by all static members; it supplies the war start and end times used by
    /// SetNationWarCountDown and receives the battle-start payload. RoleLogin and Clear re-create
    /// it if it is null.
    /// </summary>
    private static NationWarLogic warLogic = new NationWarLogic();              //逻辑处理中心

    /// <summary>
    /// Runs on each role login and clears the warLogic prompt flag, creating warLogic first if
    /// needed so the assignment cannot hit a null.
    /// </summary>
    public static void RoleLogin()
    {
        if (warLogic == null)
        {
            warLogic = new NationWarLogic();
        }

        warLogic.bPromt = false;
    }

    /// <summary>
    /// Drops every subscriber from every delegate list, so panels must register again after this.
    /// </summary>
    public static void Clear()
    {
        NwStateChange.ClearCalls();
        Declaration.ClearCalls();
        DeclareWarInfo.ClearCalls();
        BattleTeamInfo.ClearCalls();
        refreshPillarCallBack.ClearCalls();
        CampMemberInfo.ClearCalls();
        NationWarAwardCallBack.ClearCalls();
        NationWarInfoCallBack.ClearCalls();
        NationWarBuffCallBack.ClearCalls();
        NationWarCountdownCallBack.ClearCalls();
        NationWarFightInfoCallBack.ClearCalls();
        NationWarReadyCountDownCallBack.ClearCalls();
        NationWarOfficialPositionCallBack.ClearCalls();

        BufferQuery.ClearCalls();
        InterSceneTimeQuery.ClearCalls();
        FlagInfoQuery.ClearCalls();
        OfficePosQuery.ClearCalls();
        MerberPosQuery.ClearCalls();
        CountInfoQuery.ClearCalls();
        WaitReLive.ClearCalls();
  

        // An existing warLogic is reinitialized in place through Init rather than replaced; a new
        // one is built only when it is null.
        if (warLogic == null)
        {
            warLogic = new NationWarLogic();
        }
        else
        {
            warLogic.Init();
        }
    }

    #region Zone

    /// <summary>
    /// Gives the caller the seconds left in the current war phase, or 0 when there is nothing to
    /// count. A null callback is ignored.
    /// </summary>
    public static void SetNationWarCountDown(UserDelegate.OnCallBack callback)
    {
        if (callback == null) return;

        // Registered before any of the checks, so the callback stays on the countdown list even
        // when one of the early branches below answers it with 0.
        NationWarCountdownCallBack.AppendCalls(callback);

        if (NationData.NationWarEndOrClose())
        {
            callback(0);
            return;
        }

        if (warLogic == null)
        {
            callback(0);
            return;
        }

        // A negative start or end time counts as unset and also gives 0.
        if (warLogic.GetNationWarEndTime() < 0 || warLogic.GetNationWarStartTime() < 0)
        {
            callback(0);
            return;
        }

        // In the ready phase the count runs to the start time, for example start 36000 and now
        // 35880 give 120. The value is not clamped, so a start time already passed gives a
        // negative number.
        if (NationData.NationWarReady())
        {
            int nowSec = GameDefine.GetLocalTotleSecond();
            int time = warLogic.GetNationWarStartTime() - nowSec;
            callback(time);
            return;
        }

        // Once started, the count runs to the end time instead. If the war is neither ready nor
        // started, the callback is not invoked here at all.
        if (NationData.NationWarStart())
        {
            int nowSec = GameDefine.GetLocalTotleSecond();
            int time = warLogic.GetNationWarEndTime() - nowSec;
            callback(time);
            return;
        }
    }
    #endregion

    #region Handler

    #region 型功能包 *不同服

    /// <summary>
    /// Used at settlement to show the leave prompt. It ignores args and does nothing when the view
    /// is not an NWarEffectPromptPanel.
    /// </summary>
    public static void OnCallNWarEffectPromptPanel(IView view, params object[] args)
    {
        NWarEffectPromptPanel NWarEffect = view as NWarEffectPromptPanel;
        if (NWarEffect != null)
        {
            NWarEffect.OpenLeavePrompt();
        }
    }

    /// <summary>
    ///型功能处理
    /// </summary>
    public static void NationBattle(VarList arge)
    {
        // Slot 2 holds the subtype and the post-increment below moves index to 3. Handlers that
        // receive index read their payload from 3 on; handlers given only the list must find the
        // payload themselves.
        int index = 2;

        // The raw int is cast to the enum without a check, so values not covered by a case reach
        // the default branch and are only logged.
        NationData.SCNationBattleMsg scmsg = (NationData.SCNationBattleMsg)arge.GetInt(index++);

        switch (scmsg)
        {
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_LOOKUP_DECLARATION://查看宣言和宣誓次数
                {
                    if (Declaration != null)
                    {
                        Declaration.ExecuteCalls(arge, index);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_LOOKUP_MEMBER_POS_INFO://查看出战队员人员信息
                {
                    if (CampMemberInfo != null)
                    {
                        CampMemberInfo.ExecuteCalls(arge);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_START://国战开启
                {
                    if (warLogic != null)
                    {
                        // The start payload is handed to warLogic before the state comparison
                        // below, so state listeners see the updated war logic.
                        warLogic.OnBattleStart(arge, index);
                    }

                    if (!NationData.BNationStateEqual())
                    {
                        if (NwStateChange != null)
                        {
                            NwStateChange.ExecuteCalls();
                        }
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_PLAYER_ACCOUNT_INFO://国战结算
                {
                    // 打开面板
                    if (!GUIManager.HasView<NWarEffectPromptPanel>())
                    {
                        GUIManager.ShowView<NWarEffectPromptPanel>();
                    }
                    GUIManager.CallViewFunc<NWarEffectPromptPanel>(OnCallNWarEffectPromptPanel);

                    if (!GUIManager.HasView<NWarFinishPanel>())
                    {
                        GUIManager.ShowView<NWarFinishPanel>();
                    }
                    GUIManager.CallViewFunc<NWarFinishPanel>(OnCallFinish, arge);
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_RESOURSE_INFO:
                {
                    if (refreshPillarCallBack != null)
                    {
                        refreshPillarCallBack.ExecuteCalls(arge);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_FLAG_FLASH://国旗战旗刷新    战旗闪烁
                {
                    if (!GUIManager.HasView<NWarEffectPromptPanel>())
                    {
                        GUIManager.ShowView<NWarEffectPromptPanel>();
                    }
                    // Passes the list and index 3 as two arguments, which is exactly what
                    // OnCallEffect accepts; FlagFlash then reads the camp at 3 and the flag type
                    // at 4.
                    GUIManager.CallViewFunc<NWarEffectPromptPanel>(OnCallEffect, arge, index);
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_NATION_START_INFO://国战战况信息
                {
                    if (NationWarInfoCallBack != null)
                    {
                        NationWarInfoCallBack.ExecuteCalls(arge, index);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_COUNTRY_AWARD_FLAG://查看国战奖励发放的国家及个人奖励领取信息
                {
                    if (NationWarAwardCallBack != null)
                    {
                        NationWarAwardCallBack.ExecuteCalls(arge, index);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_COUNTRY_AWARD_RESULT://提示 国家奖励发放成功
                {
                    // The result decides both the text and the style. 0 picks ui_nationWar_016
                    // with the FAILED style, 1 picks ui_nationWar_015 with SUCCESS, and any other
                    // value such as 2 gets ui_nationWar_015 but FAILED, because OnCallText tests
                    // kind == 1.
                    int reslut = arge.GetInt(index++);

                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, 25);

                    string Tipstr = TextManager.GetString(reslut == 0 ? "ui_nationWar_016" : "ui_nationWar_015");

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallText, Tipstr, reslut);
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_COUNTRY_ADD_BUFF_RESULT:
                {
                    if (NationWarBuffCallBack != null)
                    {
                        NationWarBuffCallBack.ExecuteCalls(arge, index);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_COUNT_INFO:
                {
                    if (NationWarFightInfoCallBack != null)
                    {
                        NationWarFightInfoCallBack.ExecuteCalls(arge, index);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_LOOKUP_READY_TIME:
                {
                    // The ready time is read as a 64-bit value, so its listeners receive a long.
                    long readytime = arge.GetInt64(index++);
                    if (NationWarReadyCountDownCallBack != null)
                    {
                        NationWarReadyCountDownCallBack.ExecuteCalls(readytime);
                    }
                }
                break;
            case NationData.SCNationBattleMsg.SC_NATION_BATTLE_LOOKUP_OFFICIAL_POS_INFO:
                {
                    if (NationWarOfficialPositionCallBack != null)
                    {
                        NationWarOfficialPositionCallBack.ExecuteCalls(arge, index);
                    }
                }
                break;
            default:
                {
                    LogSystem.Log("no define type:", scmsg);
                }
                break;
        }
    }
    #endregion

    #region 跨服国英战
    /// <summary>
    /// Cross-server counterpart of NationBattle with the same layout: subtype in slot 2 and payload
    /// from slot 3. A null list is ignored.
    /// </summary>
    public static void CrossNationWar(VarList varlist)
    {
        if (varlist == null)
            return;

        int index = 2;

        NationData.SC_After_CorrssMsg scmsg = (NationData.SC_After_CorrssMsg)varlist.GetInt(index++);

        switch (scmsg)
        {
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_QUERY_BUFF:
                {
                    if (BufferQuery != null)
                    {
                        BufferQuery.ExecuteCalls(varlist);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_QUERY_READY_TIME:
                {
                    int readyLeftTime = varlist.GetInt(index++);
                    if (InterSceneTimeQuery != null)
                    {
                        // Read as int but widened to long, which matches the type that the
                        // same-server ready-time case delivers to its listeners.
                        InterSceneTimeQuery.ExecuteCalls((long)readyLeftTime);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_QUERY_FLAGS:
                {
                    if (FlagInfoQuery != null)
                    {
                        FlagInfoQuery.ExecuteCalls(varlist);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_FLAG_FLASH:
                {
                    if (!GUIManager.HasView<NWarEffectPromptPanel>())
                    {
                        GUIManager.ShowView<NWarEffectPromptPanel>();
                    }
                    GUIManager.CallViewFunc<NWarEffectPromptPanel>(OnCallEffect, varlist, index);
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_OFFICIAL_POS_INFO:
                {
                    if (OfficePosQuery != null)
                    {
                        OfficePosQuery.ExecuteCalls(varlist, index);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_MEMBER_POS_INFO:
                {
                    if (MerberPosQuery != null)
                    {
                        MerberPosQuery.ExecuteCalls(varlist);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_COUNT_INFO:
                {
                    if (CountInfoQuery != null)
                    {
                        CountInfoQuery.ExecuteCalls(varlist, index);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_PLAYER_ACCOUNT_INFO:

                {
                    if (!GUIManager.HasView<NWarEffectPromptPanel>())
                    {
                        GUIManager.ShowView<NWarEffectPromptPanel>();
                    }
                    GUIManager.CallViewFunc<NWarEffectPromptPanel>(OnCallNWarEffectPromptPanel);

                    if (!GUIManager.HasView<NWarFinishPanel>())
                    {
                        GUIManager.ShowView<NWarFinishPanel>();
                    }
                    GUIManager.CallViewFunc<NWarFinishPanel>(OnCallFinish, varlist);

                    // Clearing the flag at settlement makes NWarEffectPromptPanel.FlagFlash fall
                    // back to the nation-based defender rule instead of the cross-server camp
                    // rule.
                    ActiveFunctionPrompt.bIsCrossWar = false;
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_WAIT_FOR_REVIVE://战场中的死亡倒数推送
                {
                    int reviveCount = varlist.GetInt(index++);

                    if (WaitReLive != null)
                    {
                        WaitReLive.ExecuteCalls(reviveCount);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_IN_CROSS:
                {
                    // Entering the cross-server battle sets the flag read by FlagFlash, switches
                    // the scene mode and starts a named counting timer over battle_time seconds
                    // that ticks OnBattleTimeUpdate.
                    ActiveFunctionPrompt.bIsCrossWar = true;
                    GameSceneManager.mode = SceneMode.NationWarFight;

                    int battle_time = varlist.GetInt(index++);
                    TimerManager.AddTimerCount("SetBattleCrossWarCountDown", battle_time, OnBattleTimeUpdate);
                }
                break;
        }
    }

    /// <summary>
    /// Timer tick for the cross-server battle. While count is positive and the main view exists, it
    /// writes the formatted remaining time to the main view's button; a count of 0 or less leaves
    /// the label as it is.
    /// </summary>
    static void OnBattleTimeUpdate(int count, params object[] args)
    {
        if (count > 0)
        {
            string battleStr = string.Empty;

            if (GUIManager.HasView<PlayerMainViewPanel>())
            {
                battleStr = TextManager.GetString("nw_nationwar_101", GameDefine.ConvertSecsToTime(count));
                GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel").SetAloneButtonTime(battleStr);
            }
        }
    }

    #endregion

    #endregion

    #region 公共函数

    /// 掉用战场结算面板
    static void OnCallFinish(IView view, params object[] args)
    {
        // Accepts exactly one argument, which must be a VarList; any other shape returns silently
        // without touching the panel.
        if (args == null ||
            args.Length != 1)
        {
            return;
        }

        VarList argInfo = args[0] as VarList;
        if (argInfo == null)
        {
            return;
        }

        NWarFinishPanel NWarFinish = view as NWarFinishPanel;
        if (NWarFinish != null)
        {
            NWarFinish.NationWarFinish(argInfo);
        }
    }

    static void OnCallEffect(IView view, params object[] args)
    {
        if (args == null ||
            args.Length != 2)
        {
            return;
        }

        VarList argInfo = args[0] as VarList;
        if (argInfo == null)
        {
            return;
        }

        // args[1] must be a boxed int, as NationBattle and CrossNationWar pass it; it becomes the
        // read position for FlagFlash.
        int index = (int)args[1];
        NWarEffectPromptPanel NWarEffect = view as NWarEffectPromptPanel;
        if (NWarEffect != null)
        {
            NWarEffect.FlagFlash(argInfo, index);
        }
    }

    /// 系统提示
    static void OnCallText(IView view, params object[] args)
    {
        if (args == null ||
            args.Length != 2)
        {
            return;
        }

        string content = args[0] as string;
        if (content == null)
        {
            return;
        }

        // Only a kind of 1 gives the SUCCESS style; every other value shows as FAILED.
        int kind = (int)args[1];

        SystemText SysText = view as SystemText;
        // The prompt object comes from the pool and is fully refilled here, so no state is kept
        // from its earlier use.
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        data.top = false;
        data.content = content;
        data.style = kind == 1 ? PromptType.Style.SUCCESS : PromptType.Style.FAILED;

        SysText.AddText(data);
    }

    /// 刷新state
    static void OnCallCountDown(IView view, params object[] args)
    {
        if (args == null ||
            args.Length != 1)
        {
            return;
        }

        // args[0] must be a boxed int of seconds; views that are not a CountDownPanel are skipped.
        int cTime = (int)args[0];
        CountDownPanel cdp = view as CountDownPanel;

        if (cdp != null)
        {
            cdp.UpdateContent(CountDownPanel.CountDownData.GetData(cTime, true, 3, string.Empty, null));
        }
    }
    #endregion
}
