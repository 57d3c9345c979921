/*
 * Client side of the world boss and NianShou activities. RespondWorldBossListen and
 * RespondBossLotteryListen take server VarLists, read the sub-message at index 2 and the payload
 * from index 3 on, and route them to the start, settlement, end, ranking, buff and lottery
 * handlers. Start and end messages feed the BossButtonSet setter, which passes the remaining time
 * to callbacks registered through AddBOSSPush and stores bossExitUTC so later subscribers get the
 * current state. BossButtonEvent turns a button press into an enter or leave prompt, and its OK
 * button sends the matching request to the server. All state is static and shared: sceneId,
 * isBossLive and the activity type are written by the start message and read by every later
 * decision.
 */
using UnityEngine;
using SysUtils;
using System.Collections.Generic;

public class WorldBossManager
{
    public const string ICON_WORLD_BOSS = "boss2";

    public const string ICON_NIAN_SHOU = "nians";

    #region 协议
    /// <summary>
    /// Request sub-codes sent as the int after CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE; the values are
    /// implicit from 0, so reordering members changes what is sent.
    /// </summary>
    public enum CS_WORLD_BOSS_MSG
    {
        CS_WORLD_BOSS_ACTIVE_TRANSMIT, // 玩家请求进入活动
        CS_WORLD_BOSS_ACTIVE_BACK_TO_LAST_SCENE, // 玩家请求离开活动
        CS_WORLD_BOSS_ACTIVE_QUERY_CURR_DAY_TYPE,  // 玩家请求进行当日活动类型
        CS_WORLD_BOSS_ACTIVE_QUERY_ACTIVE_STATUS,//玩家查询活动状态
        CS_YEAR_BOSS_BUY_BUFF, // 玩家购买Buff
        CS_YEAR_BOSS_QUERY_COOLDOWN_TIME,//玩家查询冷却时间
    }

    public enum CS_AWARD_MSG
    {
        CS_LOAT_AWARD_CONFIRM, // 玩家确认抽奖
    }

    /// <summary>
    /// Server sub-codes read from index 2 of the message; the implicit values from 0 must match the
    /// server's order.
    /// </summary>
    public enum SC_WORLD_BOSS_MSG
    {
        SC_WORLD_BOSS_ACTIVE_OPEN, // 通知客户端活动开启
        SC_WORLD_BOSS_ACTIVE_ACTOR_AWARD,//活动结算通知
        SC_WORLD_BOSS_ACTIVE_CLOSE, // 通知玩家活动超时关闭
        SC_WORLD_BOSS_ACTIVE_LEVEL_LIMIT, // 通知玩家等级限制消息
        SC_WORLD_BOSS_ACTIVE_CURR_TYPE, // 通知玩家需要开启的世界活动
        SC_YEAR_BOSS_ACTIVE_HURT_RANK,//更新伤害排行
        SC_YEAR_BOSS_ADD_BUFF_SUCCESS,//通知购买Buff成功
        SC_YEAR_BOSS_ADD_BUFF_FAIL,//通知购买Buff失败
        SC_YEAR_BOSS_QUERY_COOLTIME,//通知冷却时间
    }

    /// <summary>
    /// Explicit values, with 1 not used.
    /// </summary>
    public enum SC_AWARD_MSG
    {
        SC_LOT_AWARD_SEND_ROLL = 0,// 发送玩家RND随机数
        SC_LOT_AWARD_OPEN = 2,  // 开启抽奖面板
        SC_LOT_AWARD_CLOSE = 3,
    }
    #endregion

    public enum ActivityType
    {
        WORLDBOSS = 1, // 世界BOSS活动
        NIANSHOU = 2, // 年兽活动
    }

    /// <summary>
    /// StartWorldBoss sets only x and z; y keeps its value.
    /// </summary>
    public static Vector3 worldBossBronPoint = Vector3.zero; //世界BOSS出生点
    /// <summary>
    /// Absolute UTC second at which the countdown ends; 0 or less means no running activity.
    /// </summary>
    private static long bossExitUTC = 0; //世界BOSS退出时间
    /// <summary>
    /// Boss scene id from the start message; it is compared with GameSceneManager.sceneID to tell
    /// whether the player is inside.
    /// </summary>
    public static int sceneId = 0;
    //boss按钮
    static UserDelegate worldBossCallBack = new UserDelegate();
    /// <summary>
    /// Subscribers receive the roll value from SC_LOT_AWARD_SEND_ROLL.
    /// </summary>
    public static UserDelegate rollAwardCallBack = new UserDelegate();


    /// <summary>
    /// Set true by a start message with time left, and false by a start message without time or by
    /// the close message.
    /// </summary>
    public static bool isBossLive = false;     //BOSS是否存活


    /// <summary>
    /// 判断是否在BOSS地图
    /// </summary>
    public static bool BInWorldBossScene()
    {
        return sceneId == GameSceneManager.sceneID;
    }



    private static ActivityType m_isWorldBossOrNianShou = ActivityType.WORLDBOSS;
    /// <summary>
    /// 判断当前活动类型
    /// </summary>
    public static ActivityType isWorldBossOrNianShou
    {
        get { return m_isWorldBossOrNianShou; }
    }

    /// <summary>
    /// 主界面按钮是要显示的icon
    /// </summary>
    public static string IconName
    {
        // Returns an empty string for any other activity value.
        get
        {
            if (m_isWorldBossOrNianShou == ActivityType.WORLDBOSS)
            {
                return ICON_WORLD_BOSS;
            }
            else if (m_isWorldBossOrNianShou == ActivityType.NIANSHOU)
            {
                return ICON_NIAN_SHOU;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// 按钮状态设定
    /// </summary>
    public static int BossButtonSet
    {
        // A negative value means no activity, 0 means the countdown has ended, and a positive
        // value is seconds left. With the server clock synced, all subscribers get the value
        // first, then bossExitUTC is stored, e.g. 300 at UTC 1000 gives 1300. Without sync, the
        // value and the local ticks are kept and ServerSynTimerCallBack is queued on
        // CorrectionTime to apply them later.
        set
        {
            if (GameDefine.SynTimer)
            {
                if (worldBossCallBack != null)
                {
                    worldBossCallBack.ExecuteCalls(value);
                }
                if (value < 0)
                {
                    bossExitUTC = 0;
                }
                else if (value == 0)
                {
                    bossExitUTC = GameDefine.GetUTCTime();
                }
                else
                {
                    bossExitUTC = GameDefine.GetUTCTime() + value;
                }
            }
            else
            {
                localUtc = System.DateTime.Now.Ticks;
                countdown = value;
                GameDefine.CorrectionTime.AppendCalls(ServerSynTimerCallBack);
            }
        }
    }
    private static long localUtc = 0;
    private static int countdown = 0;

    /// <summary>
    /// Subtracts the whole seconds that have passed since the deferred set, e.g. 300 set 12.7 s
    /// earlier becomes 288, then goes through the setter again, which takes the synced branch if
    /// SynTimer is now true.
    /// </summary>
    private static void ServerSynTimerCallBack(object[] args)
    {
        long tempUtc = System.DateTime.Now.Ticks;
        long second = (tempUtc - localUtc) / System.TimeSpan.TicksPerSecond;
        countdown -= (int)second;
        BossButtonSet = countdown;
    }

    /// <summary>
    /// Gives a new subscriber the current state at once, then registers it for later BossButtonSet
    /// values. Remaining time is bossExitUTC minus now: an exit of 1300 at 1240 gives 60, and an
    /// exit already past gives a negative value that is passed on as is.
    /// </summary>
    public static void AddBOSSPush(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
        {
            if (bossExitUTC <= 0)
            {
                callback(-1);
            }
            else
            {
                int temp = (int)(bossExitUTC - GameDefine.GetUTCTime());
                if (temp == 0) //为零，可能是倒计时结束
                {
                    if (GameSceneManager.sceneID == sceneId)    //是BOSS场景
                    {
                        callback(temp);
                    }
                    else//不是BOSS场景
                    {
                        callback(-1);//要退出活动
                    }
                }
                else
                {
                    callback(temp);
                }
            }
            if (worldBossCallBack != null)
            {
                worldBossCallBack.AppendCalls(callback);
            }
        }
    }

    /// <summary>
    /// Counterpart of AddBOSSPush; pass the same delegate that was added.
    /// </summary>
    public static void RemoveBOSSPush(UserDelegate.OnCallBack callback)
    {
        if (callback != null)
        {
            worldBossCallBack.RemoveCalls(callback);
        }
    }

    /// <summary>
    /// With entrance set, the enter prompt is always shown. Otherwise an alive boss prompts to
    /// enter from outside its scene and to leave (result false) from inside. A dead boss prompts to
    /// leave (result true) from inside and does nothing from outside.
    /// </summary>
    public static void BossButtonEvent(bool entrance = false)
    {
        if (entrance)    //进入的情况
        {
            BossButtonEventEnter();
        }
        else if (isBossLive)   //还存活
        {
            if (sceneId != GameSceneManager.sceneID)   //不在场景内
            {
                BossButtonEventEnter();
            }
            else
            {
                BossButtonEventExit(false);
            }
        }
        else//不存活
        {
            if (sceneId == GameSceneManager.sceneID)    //是BOSS场景
            {
                BossButtonEventExit(true);//主动退出
            }
        }
    }

    /// <summary>
    /// Fills the shared SystemPrompt with the enter text for the current activity; OK sends
    /// CS_WORLD_BOSS_ACTIVE_TRANSMIT.
    /// </summary>
    static void OnCallSystemPromptBossButtonEventEnter(IView view, params object[] args)
    {
        SystemPrompt prompt = view as SystemPrompt;
        if (prompt == null)
        {
            return;
        }

        PromptType arge = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
        arge.layer = 3;
        arge.title = TextManager.GetUIString("UI30108");
        if (isWorldBossOrNianShou == ActivityType.WORLDBOSS)
        {
            arge.content = TextManager.GetString("UI200010");
        }
        else if (isWorldBossOrNianShou == ActivityType.NIANSHOU)
        {
            arge.content = TextManager.GetString("UI200019");
        }
        arge.style = PromptType.Style.CANCEL;
        arge.callback_ok = (PromptType type) =>
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE, (int)CS_WORLD_BOSS_MSG.CS_WORLD_BOSS_ACTIVE_TRANSMIT);
        };
        prompt.UpdateContent(arge);
    }

    /// <summary>
    /// 进入
    /// </summary>
    static void BossButtonEventEnter()
    {        
        // The prompt view is shown first when it is not already present, and is then configured
        // through CallViewFunc.
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }

        GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPromptBossButtonEventEnter);
    }

    /// <summary>
    /// Expects exactly one bool; other argument counts do nothing. True selects UI200011 or
    /// UI200020 and false selects UI200014 or UI200021. OK runs ComfirmOut.
    /// </summary>
    static void OnCallSystemPrompt(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        bool result = (bool)args[0];

        SystemPrompt prompt = view as SystemPrompt;
        if (prompt == null)
        {
            return;
        }

        PromptType arge = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
        arge.layer = 3;
        arge.title = TextManager.GetUIString("UI30108");
        if (result)
        {
            if (isWorldBossOrNianShou == ActivityType.WORLDBOSS)
            {
                arge.content = TextManager.GetString("UI200011");
            }
            else if (isWorldBossOrNianShou == ActivityType.NIANSHOU)
            {
                arge.content = TextManager.GetString("UI200020");
            }
        }
        else
        {
            if (isWorldBossOrNianShou == ActivityType.WORLDBOSS)
            {
                arge.content = TextManager.GetString("UI200014");
            }
            else if (isWorldBossOrNianShou == ActivityType.NIANSHOU)
            {
                arge.content = TextManager.GetString("UI200021");
            }
        }
        arge.style = PromptType.Style.CANCEL;
        arge.callback_ok = ComfirmOut;
        prompt.UpdateContent(arge);
    }

    #region Boss出场景
    /// <summary>
    /// 退出
    /// </summary>
    static void ComfirmOut(PromptType type)
    {
        // Asks the server to send the player back to the previous scene.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE, (int)CS_WORLD_BOSS_MSG.CS_WORLD_BOSS_ACTIVE_BACK_TO_LAST_SCENE);
    }

    /// <summary>
    /// result is passed on to OnCallSystemPrompt as its single argument.
    /// </summary>
    static void BossButtonEventExit(bool result)
    {
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }

        GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt, result);
    }
    #endregion

    #region 世界BOSS桉树定义
    /// <summary>
    /// Payload: index 3 is the scene id, 4 an "x,z" position string, 5 the seconds left and 6 the
    /// activity type. For example, "120.5,88" gives x 120.5 and z 88.
    /// </summary>
    private static void StartWorldBoss(VarList args)
    {
        try
        {
            sceneId = args.GetInt(3);
            string pos = string.Empty;
            string x = string.Empty;
            string z = string.Empty;

            pos = args.GetString(4);
            int time = args.GetInt(5);
            // The activity type is stored before anything reads it, so the icon name and prompt
            // texts follow this message.
            m_isWorldBossOrNianShou = (ActivityType)args.GetInt(6);

            if (!string.IsNullOrEmpty(pos))
            {
                string[] posArr = pos.Split(',');
                // With fewer than two parts, x and z stay empty strings.
                if (posArr != null && posArr.Length >= 2)
                {
                    x = posArr[0];
                    z = posArr[1];
                }
            }

            worldBossBronPoint.x = UtilTools.FloatParse(x);
            worldBossBronPoint.z = UtilTools.FloatParse(z);

            SceneIDComparisionData scene = MapConfigManager.GetSceneIDComparisionData(sceneId);
            string regeionName = string.Empty;
            if (scene != null)
            {
                regeionName = TextManager.GetString(scene.regionMapName);
            }

            // time > 0 marks the boss alive and starts the countdown. Otherwise the button is set
            // to 0 inside the boss scene or -1 outside, and no prompt is shown.
            if (time > 0)
            {
                isBossLive = true;
                BossButtonSet = time;                
            }
            else
            {
                if (GameSceneManager.sceneID == sceneId)
                {
                    BossButtonSet = 0;
                }
                else
                {
                    BossButtonSet = -1;    
                }

                isBossLive = false;
                return;
            }

            if (ObjectManager.mRole == null)
            {
                return;
            }

            // Inside the boss scene the player gets an arrow to the spawn point. Outside, an
            // invitation prompt is offered unless the world boss function is locked or the player
            // is in Athletics mode.
            if (GameSceneManager.sceneID == sceneId)  //场景内
            {
                ObjectManager.mRole.DisplayArrow(worldBossBronPoint, iTween.MovementType.Warp, 5.0f);
            }
            else
            {                
                if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShiJieBossOpen))
                {
                    return;
                }

                //竞技场报错
                SceneMode oldMode = NationData.GetSceneMode();
                if (oldMode == SceneMode.Athletics)
                {
                    return;
                }

                if (!GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.ShowView<SystemPrompt>();
                }

                // Both texts are formatted here, and OnCallSystemPromptOut picks one by activity
                // type.
                GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPromptOut, 
                    string.Format(TextManager.GetString("UI200001"), regeionName, x, z), 
                    string.Format(TextManager.GetString("UI200016"), regeionName, x, z));
            }
        }
        catch (System.Exception e)
        {
            // Any error while handling the start message is logged, and the rest of the handler is
            // skipped.
            LogSystem.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Expects exactly two strings: the world boss text first, then the NianShou text.
    /// </summary>
    static void OnCallSystemPromptOut(IView view, params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }

        SystemPrompt prompt = view as SystemPrompt;
        if (prompt == null)
        {
            return;
        }

        PromptType arge = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
        arge.layer = 3;
        arge.title = TextManager.GetUIString("UI30108");
        if (isWorldBossOrNianShou == ActivityType.WORLDBOSS)
        {
            arge.content = (string)args[0];
        }
        else if (isWorldBossOrNianShou == ActivityType.NIANSHOU)
        {
            arge.content = (string)args[1];
        }
        arge.style = PromptType.Style.CANCEL;
        arge.callback_ok = (PromptType type) =>
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE, (int)CS_WORLD_BOSS_MSG.CS_WORLD_BOSS_ACTIVE_TRANSMIT);
        };
        prompt.UpdateContent(arge);
    }

    /// <summary>
    /// 通知玩家世界BOSS挑战结算面板
    /// </summary>
    static void WorldBossSettlement(VarList args)
    {
        if (args == null)
        {
            return;
        }

        // Payload: index 3 is the killer, 4 the own score "rank-hurt", 5 the normal awards and 6
        // the rank awards, followed by name/hurt pairs up to the end. Pair order becomes rank
        // order.
        int iNum = 3;
        WorldBossAccountPanel.BossAccounData data = new WorldBossAccountPanel.BossAccounData();
        data.killer = args.GetWideStr(iNum++);
        data.SetSelfScore(args.GetString(iNum++));        
        data.normalAward = args.GetString(iNum++);
        data.rankAward = args.GetString(iNum++);
        int count = args.GetCount();
        while (iNum < count)
        {
            string name = args.GetWideStr(iNum++);
            int hurt = args.GetInt(iNum++);
            data.SetHurtRankData(name, hurt);
        }

        // The world boss shows WorldBossAccountPanel. NianShou first closes the live ranking panel
        // and then shows NianShouOverPanel. Neither panel is opened again if it is already
        // showing.
        if (isWorldBossOrNianShou == ActivityType.WORLDBOSS)
        {
            if (!GUIManager.HasView<WorldBossAccountPanel>())
            {
                GUIManager.ShowView<WorldBossAccountPanel>(data);
            }
        }
        else if (isWorldBossOrNianShou == ActivityType.NIANSHOU)
        {
            if (GUIManager.HasView<NianShouRankPanel>())
            {
                GUIManager.DestroyView<NianShouRankPanel>();
            }
            if (!GUIManager.HasView<NianShouOverPanel>())
            {
                GUIManager.ShowView<NianShouOverPanel>(data);
            }
        }
    }

    /// <summary>
    /// 通知玩家世界BOSS结束(超时/击杀)
    /// </summary>
    static void EndWorldBoss()
    {
        // Sets the same button values as a start message with no time left: 0 inside the boss
        // scene, -1 outside.
        isBossLive = false;
        if (GameSceneManager.sceneID == sceneId)
        {
            BossButtonSet = 0;
        }
        else
        {
            BossButtonSet = -1;
        }
    }

    public static void RespondWorldBossListen(SysUtils.VarList args)
    {
        // SC_WORLD_BOSS_ACTIVE_LEVEL_LIMIT and unknown codes reach default and are ignored.
        SC_WORLD_BOSS_MSG msg = (SC_WORLD_BOSS_MSG)args.GetInt(2);
        switch (msg)
        {
            case SC_WORLD_BOSS_MSG.SC_WORLD_BOSS_ACTIVE_OPEN:
                StartWorldBoss(args);
                break;
            case SC_WORLD_BOSS_MSG.SC_WORLD_BOSS_ACTIVE_ACTOR_AWARD:
                WorldBossSettlement(args);
                break;
            case SC_WORLD_BOSS_MSG.SC_WORLD_BOSS_ACTIVE_CLOSE:
                EndWorldBoss();
                break;
            case SC_WORLD_BOSS_MSG.SC_WORLD_BOSS_ACTIVE_CURR_TYPE:
                ActiveFunctionPrompt.ActivePromptCallBack(args);
                break;
            case SC_WORLD_BOSS_MSG.SC_YEAR_BOSS_ACTIVE_HURT_RANK:
                {
                    OnReciveUpdateRank(args);
                }
                break;
            case SC_WORLD_BOSS_MSG.SC_YEAR_BOSS_ADD_BUFF_SUCCESS:
                {
                    OnReciveBufferInfoSuccess(args);
                }
                break;
            case SC_WORLD_BOSS_MSG.SC_YEAR_BOSS_ADD_BUFF_FAIL:
                {
                    OnReciveBufferInfoFailed();
                }
                break;
            case SC_WORLD_BOSS_MSG.SC_YEAR_BOSS_QUERY_COOLTIME:
                {
                    OnReciveNianShouCoolTime(args);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A failed buff purchase gets no client reaction.
    /// </summary>
    static void OnReciveBufferInfoFailed()
    {

    }

    /// <summary>
    /// Payload: index 3 is the buff type, 4 a value, and 5 and 6 two 64-bit times. It is forwarded
    /// only when NianShouRankPanel is running.
    /// </summary>
    static void OnReciveNianShouCoolTime(VarList args)
    {
        int iNum = 3;
        int iType = args.GetInt(iNum++);
        int iValue = args.GetInt(iNum++);
        long todayCoolTime = args.GetInt64(iNum++);
        long coolTime = args.GetInt64(iNum++);
        NianShouRankPanel view = GUIManager.GetViewRuning<NianShouRankPanel>("NianShouRankPanel");
        if (view != null)
        {
            view.UpdateBufferInfo(iType, iValue, todayCoolTime, coolTime);
        }
    }

    /// <summary>
    /// Same layout and handling as the cooldown reply.
    /// </summary>
    static void OnReciveBufferInfoSuccess(VarList args)
    {
        int iNum = 3;
        int iType = args.GetInt(iNum++);
        int iValue = args.GetInt(iNum++);
        long todayCoolTime = args.GetInt64(iNum++);
        long coolTime = args.GetInt64(iNum++);
        NianShouRankPanel view = GUIManager.GetViewRuning<NianShouRankPanel>("NianShouRankPanel");
        if (view != null)
        {
            view.UpdateBufferInfo(iType, iValue, todayCoolTime, coolTime);
        }
    }

    static void OnReciveUpdateRank(VarList args)
    {
        // The whole VarList is handed to the running ranking panel unparsed.
        NianShouRankPanel view = GUIManager.GetViewRuning<NianShouRankPanel>("NianShouRankPanel");
        if (view != null)
        {
            view.UpdateRankInfo(args);
        }
    }

    #endregion

    #region BOSS抽奖面板定义
    /// <summary>
    /// 通知客户端掉落奖励物品抽奖关闭
    /// </summary>
    public static void RespondBossLotteryListen(SysUtils.VarList args)
    {
        // The sub-code is read from index 2; SEND_ROLL passes the int at index 3 to every
        // rollAwardCallBack subscriber.
        SC_AWARD_MSG msg = (SC_AWARD_MSG)args.GetInt(2);
        switch (msg)
        {
            case SC_AWARD_MSG.SC_LOT_AWARD_SEND_ROLL:
                int roll = args.GetInt(3);
                if (rollAwardCallBack != null)
                {
                    rollAwardCallBack.ExecuteCalls(roll);
                }
                break;
            case SC_AWARD_MSG.SC_LOT_AWARD_OPEN:
                BossLottery(args);
                break;
            case SC_AWARD_MSG.SC_LOT_AWARD_CLOSE:
                if (GUIManager.HasView<BossLotteryPanel>())
                {
                    GUIManager.DestroyView<BossLotteryPanel>();
                }
                break;
        }
    }

    /// <summary>
    /// Packs id (index 3), the item string (4), btime (5) and ctime (6) into a list, in that order,
    /// and opens BossLotteryPanel with it if the panel is not already showing.
    /// </summary>
    private static void BossLottery(VarList args)
    {
        List<object> list = new List<object>();
        list.Clear();

        int id = args.GetInt(3);
        list.Add(id);
        string item = args.GetString(4);
        list.Add(item);
        int btime = args.GetInt(5);
        list.Add(btime);
        int ctime = args.GetInt(6);
        list.Add(ctime);

        if (!GUIManager.HasView<BossLotteryPanel>())
        {
            GUIManager.ShowView<BossLotteryPanel>(list);
        }
    }
    #endregion//BOSS抽奖面板定义

}
