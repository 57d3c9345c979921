/*
 * Routes one-on-one arena server messages into the client UI and related state. OneOnOneListen
 * reads a function id, then a sub-message id, and each case reads its own fields in a fixed order
 * through one shared cursor. The results go to whichever panels are open at that moment (fight,
 * rank, battleground, summary) and to FastFunctionManager entries, which receive a value divided
 * by 1000 or -1. A match success raises a prompt whose confirm clears both entries and switches
 * the server connection. Separate helpers map a score to a level through the level config table,
 * test the scene type and keep an open/closed activity flag.
 */
using UnityEngine;
public class OneOnOneFightPanelManager
{
    public enum eActivityState
    {
        STATE_CLOSE = 0,
        STATE_OPEN,
    }
    static PromptType.CallFunction vs;
    public static void OneOnOneListen(SysUtils.VarList args)
    {
        // Reading starts at index 1, so index 0 is never read. Every later read advances this one
        // cursor, so the order of the GetInt, GetInt64 and GetString calls must match the order of
        // the fields in the message.
        int argsIndex = 1;
        int nFunId = args.GetInt(argsIndex++);
        int nSubFunId = 0;

        if (nFunId == CallbackDefine.SERVER_CUSTOMMSG_SVS_WAR)
        {
            nSubFunId = args.GetInt(argsIndex++);
            S2C_OneOnOne_Msg nSubMsgID = (S2C_OneOnOne_Msg)nSubFunId;
            switch (nSubMsgID)
            {
                case S2C_OneOnOne_Msg.SVS_SERVER_APPLY_ROOM_STATE:
                    {
                        // Steps over one field without reading it. The state is the next value, so
                        // removing this increment would shift every later read in this case by
                        // one.
                        argsIndex++;
                        STATE_ENUM eState = (STATE_ENUM)args.GetInt(argsIndex++);
                        // The 64-bit value is cast to int and later divided by 1000 before it is
                        // passed on. For example, 45500 becomes 45.
                        int leftMatchTimeSecons = (int)args.GetInt64(argsIndex++);
                        int nWinningStreak = args.GetInt(argsIndex++);
                        int nNextRank = args.GetInt(argsIndex++);
                        // The two flags use opposite tests. King is set only by a 1, while
                        // first-win is set only by a 0, so any nonzero value there means not
                        // first.
                        bool bKing = (args.GetInt(argsIndex++) == 1) ? true : false;
                        bool bFirst = (args.GetInt(argsIndex++) == 0) ? true : false;
                        OneOnOneFightPanel fig = null;
                        // The panel flags are applied only when the panel is open. Otherwise fig
                        // stays null, and the matching branch below skips its panel refresh but
                        // still updates FastFunctionManager.
                        if (GUIManager.HasView<OneOnOneFightPanel>())
                        {
                            fig = GUIManager.GetViewRuning<OneOnOneFightPanel>("OneOnOneFightPanel");
                            if (fig != null)
                            {
                                fig.SetKing(bKing);
                                // The room count is passed as (next rank minus streak, next rank).
                                // For example, a streak of 2 and a next rank of 5 give 3 and 5.
                                fig.SetRoomCount(nNextRank - nWinningStreak, nNextRank);
                                fig.SetFirstWin(bFirst);
                            }
                        }

                        if (eState == (int)STATE_ENUM.SVS_STATE_NO_APPLY)
                        {
                            // 未报名 不用特殊处理
                            return;
                        }

                        // While matching, a negative time ends handling. Zero refreshes the panel
                        // but leaves the FastFunctionManager entry alone, and a positive value
                        // does both.
                        if (eState == STATE_ENUM.SVS_STATE_MATCHING)
                        {
                            if (leftMatchTimeSecons < 0)
                            {
                                // 未知异常
                                return;
                            }

                            if (fig != null)
                            {
                                fig.mCurPhase = OneOnOneFightPanel.MatchPhase.SIGNUP;
                                fig.RefreshBtn(fig.mCurPhase, leftMatchTimeSecons / 1000);
                            }

                            if (leftMatchTimeSecons > 0)
                            {
                                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.OneOnOneMatch, (leftMatchTimeSecons / 1000));
                            }
                            return;
                        }


                        // The applying, transferring and fighting states reach here with only the
                        // panel flags above applied.
                        break;
                    }
                case S2C_OneOnOne_Msg.SVS_SERVER_APPLY_SUCCEED:
                    {
                        // Here the time is the first field after the sub-message id; unlike the
                        // room-state case, no slot is skipped.
                        int leftMatchTimeSecons = (int)args.GetInt64(argsIndex++);
                        if (GUIManager.HasView<OneOnOneFightPanel>())
                        {
                            OneOnOneFightPanel fig = GUIManager.GetViewRuning<OneOnOneFightPanel>("OneOnOneFightPanel");
                            if (fig != null)
                            {
                                fig.mCurPhase = OneOnOneFightPanel.MatchPhase.SIGNUP;
                                fig.RefreshBtn(fig.mCurPhase, leftMatchTimeSecons / 1000);
                            }
                        }

                        if (leftMatchTimeSecons > 0)
                        {
                            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.OneOnOneMatch, (leftMatchTimeSecons / 1000));
                        }

                        break;
                    }
                case S2C_OneOnOne_Msg.SVS_SERVER_APPLY_CANCEL_SUCCEED:
                    if (GUIManager.HasView<OneOnOneFightPanel>())
                    {
                        OneOnOneFightPanel fig = GUIManager.GetViewRuning<OneOnOneFightPanel>("OneOnOneFightPanel");
                        if (fig != null)
                        {
                            fig.mCurPhase = OneOnOneFightPanel.MatchPhase.None;
                            fig.RefreshBtn(fig.mCurPhase, 0);
                        }
                    }

                    // Cancel sets the match entry to -1 whether or not the panel was open.
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.OneOnOneMatch, -1);
                    break;
                case S2C_OneOnOne_Msg.SVS_SERVER_MATCH_SUCCESS:
                    // The match entry is set to -1 and the enter entry is given the value divided
                    // by 1000 only when that value is positive. The enter prompt is shown in every
                    // case.
                    int matchCd = (int)args.GetInt64(argsIndex++);
                    if (matchCd > 0)
                    {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.OneOnOneMatch, -1);
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.OneOnOneEnter, (matchCd / 1000));
                    }
                    OnRemindUseEnterServer();
                    break;
                case S2C_OneOnOne_Msg.SVS_SERVER_RESPOND_LAST_CHOOSE_PET:
                    // Two unique ids follow, pet first and god second. An empty string means
                    // nothing is restored for that slot.
                    string petOnlyId = args.GetString(argsIndex++);
                    string godOnlyId = args.GetString(argsIndex++);
                    OneOnOneFightPanel fightPanel = null;
                    if (!string.IsNullOrEmpty(petOnlyId))
                    {
                        PetInfoVo pet = Instance.Get<PetDataManager>().GetPetInfoVoByPetUID(petOnlyId);
                        if (pet != null)
                        {
                            fightPanel = GUIManager.GetViewRuning<OneOnOneFightPanel>("OneOnOneFightPanel");
                            if (fightPanel != null)
                            {
                                fightPanel.ShowSelectPet(pet);
                            }
                            // Slot 1 of the shared selection array holds the pet id and slot 2 the
                            // god id. Both are written whether or not the fight panel is open.
                            OneOnOneFightPanel.mSelectedPetId[1] = petOnlyId;
                        }
                    }
                    if (!string.IsNullOrEmpty(godOnlyId))
                    {
                        LegendGodInfo god = Instance.Get<LegendGodDataManager>().GetLegendGodInfo(godOnlyId);
                        if (god != null)
                        {
                            if (fightPanel == null)
                            {
                                // The panel is looked up again only if the pet branch did not
                                // already find it.
                                fightPanel = GUIManager.GetViewRuning<OneOnOneFightPanel>("OneOnOneFightPanel");
                            }
                            if (fightPanel != null)
                            {
                                fightPanel.ShowSelectGod(god);
                            }
                            OneOnOneFightPanel.mSelectedPetId[2] = god.mGodUid;
                        }
                    }

                    break;
                case S2C_OneOnOne_Msg.SVS_SERVER_RESPOND_KING_DATA:
                    // setKing receives the full argument list rather than the cursor position, so
                    // the king fields are located inside that method.
                    OneOnOneCrossServerFightRankPanel juqing6 = GUIManager.GetView<OneOnOneCrossServerFightRankPanel>("OneOnOneCrossServerFightRankPanel");

                    if (juqing6 != null)
                    {
                        juqing6.setKing(args);
                    }
                    break;
                case S2C_OneOnOne_Msg.SVS_SERVER_GAME_START_STATE:
                    // 功能开启提示
                    if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.OneOnOne))
                    {
                        string content = TextManager.GetString("UI231146");
                        PromptType prompt = PoolManager.PopObject<PromptType>((int)ObjPoolID.PromptType);
                        prompt.layer = GUILayer.LayerSystemPrompt;
                        prompt.title = TextManager.GetUIString("UI50022");
                        prompt.content = content;
                        prompt.style = PromptType.Style.CANCEL;
                        prompt.callback_ok = delegate(PromptType type) 
                        { 
                            if (!GUIManager.HasView<OneOnOneFightPanel>())
                            {
                                GUIManager.ShowView<OneOnOneFightPanel>();
                            }
                        };
                        GUIManager.ShowView<SystemPrompt>(prompt);
                    }
                    break;
                default:
                    {
                        break;
                    }
            }
        }
        else if (nFunId == CallbackDefine.SERVER_CUSTOMMSG_SVS_WAR_ROOM)
        {
            nSubFunId = args.GetInt(argsIndex++);
            SVSBattleServerSubMsg nSubMsgID = (SVSBattleServerSubMsg)nSubFunId;
            switch (nSubMsgID)
            {
                case SVSBattleServerSubMsg.R2C_SVSBATTLE_ROOM_STATE:
                    {
                        // Both room states read one time value and then an unequip flag. The flag
                        // is read only when the battleground panel is found, and nothing is read
                        // after it.
                        RoomState state = (RoomState)args.GetInt(argsIndex++);
                        if (state == RoomState.ROOM_STATE_PLAY_ING)
                        {
                            // The division by 1000 truncates. For example, 59999 gives 59.
                            int battleEndTime = args.GetInt(argsIndex++) / 1000;
                            OneOnOneBattlegroundPanel fig = GUIManager.GetView<OneOnOneBattlegroundPanel>("OneOnOneBattlegroundPanel");
                            if (fig != null)
                            {
                                fig.SetLbtime(battleEndTime);
                                bool isUnEquip = (args.GetInt(argsIndex++) == 1) ? true : false;
                                fig.SetPlayerLevel(isUnEquip);
                            }
                        }
                        else if (state == RoomState.ROOM_STATE_PREPARE_ING)
                        {
                            int readyTime = args.GetInt(argsIndex++) / 1000;
                            // Any countdown already on screen is destroyed first, so the new one
                            // starts from this ready time.
                            if (GUIManager.HasView<CountDownPanel>())
                            {
                                GUIManager.DestroyView<CountDownPanel>();
                            }
                            GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(readyTime));
                            OneOnOneBattlegroundPanel fig = GUIManager.GetView<OneOnOneBattlegroundPanel>("OneOnOneBattlegroundPanel");
                            if (fig != null)
                            {
                                fig.ListenBegTime(readyTime);
                                bool isUnEquip = (args.GetInt(argsIndex++) == 1) ? true : false;
                                fig.SetPlayerLevel(isUnEquip);
                            }
                        }
                        break;
                    }
                case SVSBattleServerSubMsg.R2C_SVSBATTLE_END_SUMMARY:
                    // The summary panel gets the whole argument list and opens only once. A
                    // repeated summary while it is shown is ignored.
                    if (!GUIManager.HasView<OneOnOneAccountPanel>())
                    {
                        GUIManager.ShowView<OneOnOneAccountPanel>(args);
                    } 
                    break;
                case SVSBattleServerSubMsg.R2C_SVSBATTLE_ENEMY_BRING_PETS:
                    OneOnOneBattlegroundPanel barea = GUIManager.GetView<OneOnOneBattlegroundPanel>("OneOnOneBattlegroundPanel");
                    if (barea != null)
                    {
                        // A fresh EnemyInfo replaces any earlier one. Its fields are read in the
                        // order object, score, pet uid, god uid, king flag, and none are read if
                        // the panel is closed.
                        barea.mEnemyInfo = new EnemyInfo();
                        barea.mEnemyInfo.mEnemyObjId = args.GetObject(argsIndex++);
                        barea.mEnemyInfo.nScore = args.GetInt(argsIndex++);
                        barea.mEnemyInfo.strPetUid = args.GetString(argsIndex++);
                        barea.mEnemyInfo.strGodUid = args.GetString(argsIndex++);
                        barea.mEnemyInfo.bKing = args.GetInt(argsIndex++) == 1 ? true : false;
                        barea.ShowAllEnemyInfo();
                    } 
                    break;
                case SVSBattleServerSubMsg.R2C_SVSBATTLE_DAMAGE_HP_TOTAL:
                    OneOnOneBattlegroundPanel battlegroundPanel = GUIManager.GetView<OneOnOneBattlegroundPanel>("OneOnOneBattlegroundPanel");
                    if (battlegroundPanel != null)
                    {
                        // The two totals are read only when the panel exists. Each is turned into
                        // a string and parsed back as a float for display.
                        int dmg1 = args.GetInt(argsIndex++);
                        int dmg2 = args.GetInt(argsIndex++);
                        battlegroundPanel.ShowDamageTotal(UtilTools.FloatParse(dmg1.ToString()), UtilTools.FloatParse(dmg2.ToString())); 
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public enum PET_WORK_STATE
    {
        PET_REST = 0,
        PET_WORK = 1,
    }

    /// <summary>
    /// Values jump from 2 to 6, so these are explicit wire numbers and must not be renumbered.
    /// </summary>
    public enum C2S_OneOnOne_Msg
    {
        //角色数据请求
        SVS_CLIENT_APPLY_ROOM_STATE = 0,

        // 请求一对一匹配
        SVS_CLIENT_APPLY_ALONE,

        // 请求取消一对一匹配
        SVS_CLIENT_APPLY_CANCEL,

        // 请求 拉取上次一对一携带的宠物
        SVS_CLIENT_REQUEST_LAST_CHOOSE_PET = 6,

        // 请求 一对一王者信息
        SVS_CLIENT_REQUEST_KING_DATA = 7,

    }

    /// <summary>
    /// Values jump from 3 to 7 and must match the ids the server sends.
    /// </summary>
    public enum S2C_OneOnOne_Msg
    {
        // 通知客户端报名状态
        SVS_SERVER_APPLY_ROOM_STATE = 0,

        // 报名成功通知客户端
        SVS_SERVER_APPLY_SUCCEED,

        // 取消匹配成功
        SVS_SERVER_APPLY_CANCEL_SUCCEED,

        // 匹配成功
        SVS_SERVER_MATCH_SUCCESS,

        // 通知客户 上次携带的宠物
        SVS_SERVER_RESPOND_LAST_CHOOSE_PET = 7,

        // 一对一王者信息
        SVS_SERVER_RESPOND_KING_DATA = 8,

        // 未报名时候 点击主界面 弹出提示 
        SVS_SERVER_GAME_START_STATE = 9,

    }

    public enum STATE_ENUM
    {
        SVS_STATE_NO_APPLY = 0, //未报名
        SVS_STATE_APPLY_ING = 1, //报名中
        SVS_STATE_MATCHING = 2, //匹配中
        SVS_STATE_TRANS_ING = 3, //过度中
        SVS_STATE_FIGHT_ING = 4, //战斗中
    }


    public enum RoomState
    {
        ROOM_STATE_PREPARE_ING = 0,//表现中
        ROOM_STATE_PLAY_ING = 1,//游戏中 战斗进行中
    }


    /// <summary>
    /// Takes a PromptType from the shared pool, fills it and shows it with two button texts.
    /// Confirming calls OnSureCrossServer.
    /// </summary>
    public static void OnRemindUseEnterServer()
    {

        PromptType prompt = PoolManager.PopObject<PromptType>((int)ObjPoolID.PromptType);
        prompt.layer = GUILayer.LayerSystemPrompt;
        prompt.title = TextManager.GetUIString("UI30108");
        prompt.content = TextManager.GetUIString("UIBattlefield021");
        prompt.style = PromptType.Style.CANCEL;
        prompt.callback_ok = OnSureCrossServer;
        SystemPrompt.Show(prompt, TextManager.GetString("UIBattlefield022"), TextManager.GetString("UIBattlefield024"));
    }

    /// <summary>
    /// Matches the prompt callback signature; data defaults to null so the method can also be
    /// called directly. Both entries are cleared before the connection changes.
    /// </summary>
    public static void OnSureCrossServer(PromptType data = null)
    {
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.OneOnOneMatch, -1);
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.OneOnOneEnter, -1);
        CrossServerManager.OnChangeConnectServer();
    }

    public enum SVSBattleClientSubMsg
    {
        C2R_SVSBATTLE_CLIENT_ROOM_STATE = 0,

        C2R_SVSBATTLE_CLIENT_END,
    }

    /// <summary>
    /// 表示服务端发送给客服端的消息
    /// </summary>
    public enum SVSBattleServerSubMsg
    {
        // 战局状态改变推送
        R2C_SVSBATTLE_ROOM_STATE = 0,

        // 战役结束结算
        R2C_SVSBATTLE_END_SUMMARY,

        //对方携带宠物
        R2C_SVSBATTLE_ENEMY_BRING_PETS,

        // 对方当前出战宠物信息
        R2C_SVSBATTLE_ENEMY_WORK_PET,

        // 双方总伤害信息
        R2C_SVSBATTLE_DAMAGE_HP_TOTAL
    }


    /// <summary>
    /// 根据积分获取对应的等级
    /// </summary>
    /// <param name="nScore">现有积分</param>
    /// <returns>对应等级的index</returns>
    public static int GetLevelIndex(int nScore)
    {
        // Relies on the table rising by experience. A score at or above the last threshold returns
        // the last level. Otherwise the first later entry whose threshold exceeds the score yields
        // the level before it. For example, thresholds 0, 100, 300 for levels 1, 2, 3 and a score
        // of 150 give 2. Returns 0 when the table or its list is missing.
        SvslevelDataList listinfo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_ONEONONESVSLEVEL) as SvslevelDataList;
        if (listinfo != null)
        {
            SvslevelDataVo[] infos = listinfo.list;
            if (infos != null)
            {
                if (nScore >= infos[infos.Length - 1].experience)
                {
                    return infos[infos.Length - 1].level;
                }

                for (int i = 0; i < infos.Length; i++)
                {
                    if (infos[i].experience > nScore && i > 0)
                    {
                        return infos[i-1].level;
                    }
                }
            }
        }
        return 0;
    }

    /// <param name="nScore"> 当前分数</param>
    /// <returns>是否最高级</returns>
    public static bool IsHighestLevel(int nScore)
    {
        SvslevelDataList listinfo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_ONEONONESVSLEVEL) as SvslevelDataList;
        if (listinfo != null)
        {
            SvslevelDataVo[] infos = listinfo.list;
            if (infos != null)
            {
                // Uses the same top-threshold test as GetLevelIndex, so a true result here means
                // GetLevelIndex returns the last level.
                if (nScore >= infos[infos.Length - 1].experience)
                {
                    return true;
                }

            }
        }

        return false;
    }
    /// <summary>
    /// 当前场景是不是1v1的场景
    /// </summary>
    /// <returns></returns>
    public static bool IsOneOnOneScene()
    {
        return GameSceneManager.strSceneType == "SVSWarScene";
    }

    /// <summary>
    /// Starts closed. SetActivtityState casts any integer without checking, and only the value 1
    /// (STATE_OPEN) makes IsActivityOpen true.
    /// </summary>
    private static eActivityState s_eActivityState = eActivityState.STATE_CLOSE;
    public static void SetActivtityState(int nState)
    {
        s_eActivityState = (eActivityState)nState;
    }

    public static bool IsActivityOpen()
    {
        return s_eActivityState == eActivityState.STATE_OPEN;
    }
}
