/*
 * Acts as the static hub for the cross-team boss battle. It sends sub-commands under one
 * guild-battle message header, dispatches incoming messages by sub-command code, mostly to static
 * subscriber lists, and looks up boss, skill, air-wall and award rows in config tables. Views
 * subscribe to the UserDelegate fields and receive the raw VarList, and Clear empties every list.
 * Each lookup fetches its table from ConfigManager on every call and falls back to null, 0, an
 * empty string or an empty list when the table is absent.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using SysUtils;

public class CrossTeamBossData
{
    /// <summary>
    /// The Query methods send these codes, and OnCrossTeamCallBack switches on the same values to
    /// pick a handler.
    /// </summary>
    public enum GUILD_BATTLE
    {
        GUILD_BATTLE_LOOK = 0,
        GUILD_BATTLE_OPEN = 1,
        GUILD_BATTLE_ENTER = 2,
        GUILD_BATTLE_LEAVE = 3,
        GUILD_BATTLE_CHOOSE_SKILL = 4,
        GUILD_BATTLE_RESET = 5,
        GUILD_BATTLE_PROGRESS = 6,
        GUILD_BATTLE_OPEN_NOTICE = 7,
        GUILD_BATTLE_CALL = 8,
        GUILD_BATTLE_QUERY_SKILL = 9,
        GUILD_BATTLE_QUERY_POS = 10,
        GUILD_BATTLE_PLAYER_NUM = 11,
        GUILD_BATTLE_GM = 99,
    }

    public enum S2C_CROSSTEAMBOSS_RELIVE
    {
        //复活进度
        GUILD_BATTLE_CAN_RELIVE = 1,          //可复活
        GUILD_BATTLE_CANNOT_RELIVE = 2,       //不可复活
    }

    /// <summary>
    /// These are subscriber lists that the handlers below fire; views add and remove their own
    /// calls on them.
    /// </summary>
    public static UserDelegate crossTeamBattleProgressCallBack = new UserDelegate();
    public static UserDelegate crossTeamBattleLookCallBack = new UserDelegate();
    public static UserDelegate crossTeamBattleOpenCallBack = new UserDelegate();
    public static UserDelegate crossTeamBattleReliveCallBakc = new UserDelegate();
    public static UserDelegate crossTeamBattleCountDownCallBakc = new UserDelegate();
    public static UserDelegate QuerySelectSkillCount = new UserDelegate();
    public static UserDelegate crossTeamBattleOnlineCount = new UserDelegate();
    /// <summary>
    /// Removes every subscriber from all seven lists but keeps the lists themselves, so later
    /// AppendCalls still work.
    /// </summary>
    public static void Clear()
    {
        if(crossTeamBattleProgressCallBack != null)
            crossTeamBattleProgressCallBack.ClearCalls();
        if(crossTeamBattleLookCallBack != null)
            crossTeamBattleLookCallBack.ClearCalls();
        if(crossTeamBattleOpenCallBack != null)
            crossTeamBattleOpenCallBack.ClearCalls();
        if(crossTeamBattleReliveCallBakc != null)
            crossTeamBattleReliveCallBakc.ClearCalls();
        if(crossTeamBattleCountDownCallBakc != null)
            crossTeamBattleCountDownCallBakc.ClearCalls();
        if(QuerySelectSkillCount != null)
            QuerySelectSkillCount.ClearCalls();
        if (crossTeamBattleOnlineCount != null)
            crossTeamBattleOnlineCount.ClearCalls();
    }

    /// <summary>
    /// The code is read from index 2, and subscribers receive the whole VarList with the code still
    /// in it. For example, a message with code 6 reaches the progress subscribers.
    /// </summary>
    public static void OnCrossTeamCallBack(SysUtils.VarList args)
    {
        int index = 2;
        int type = args.GetInt(index++);
        switch (type)
        {
            case (int)GUILD_BATTLE.GUILD_BATTLE_LOOK:   //请求查看
                {
                    OnCrossTeamBattleLook(args);
                }
                break;
            case (int)GUILD_BATTLE.GUILD_BATTLE_OPEN:   //请求开启
                {
                    OnCrossTeamBattleOpen(args);
                }
                break;
            case (int)GUILD_BATTLE.GUILD_BATTLE_ENTER:  //请求进入
                break;
            // A LEAVE message is routed to the relive subscribers, not to a list of its own.
            case (int)GUILD_BATTLE.GUILD_BATTLE_LEAVE:   //退出
                {
                    OnCrossTeamBattleRelive(args);
                }
                break;
            case (int)GUILD_BATTLE.GUILD_BATTLE_CHOOSE_SKILL:   //请求技能
                break;
            // A RESET message sends a fresh LOOK request rather than notifying subscribers, and
            // new data then arrives through the LOOK case.
            case (int)GUILD_BATTLE.GUILD_BATTLE_RESET:   //重置
                {
                    QueryGuildBattleLook();
                }
                break;
           
            case (int)GUILD_BATTLE.GUILD_BATTLE_PROGRESS:   //进度
                {
                    OnCrossTeamBattleProgess(args);
                }
                break;
            // Players already in a GuildTeam scene get no prompt; otherwise the SystemPrompt view
            // is opened if absent and then filled in by OnCallSystemPrompt.
            case (int)GUILD_BATTLE.GUILD_BATTLE_OPEN_NOTICE:   //开启公告
                {
                    SceneMode mode = NationData.GetSceneMode();
                    if(mode == SceneMode.GuildTeam)
                    {
                        return;
                    }
                    if (!GUIManager.HasView<SystemPrompt>())
                        GUIManager.ShowView<SystemPrompt>();
                    GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
                }
                break;
            // Handled exactly like the open notice, with the same prompt text.
            case (int)GUILD_BATTLE.GUILD_BATTLE_CALL:   //公会召唤
                {
                    SceneMode mode = NationData.GetSceneMode();
                    if (mode == SceneMode.GuildTeam)
                    {
                        return;
                    }
                    if (!GUIManager.HasView<SystemPrompt>())
                        GUIManager.ShowView<SystemPrompt>();
                    GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
                }
                break;
            case (int)GUILD_BATTLE.GUILD_BATTLE_QUERY_SKILL:   //技能查询
                {
                    if (QuerySelectSkillCount != null)
                    {
                        // Skill-query messages go straight to QuerySelectSkillCount with the full
                        // VarList.
                        QuerySelectSkillCount.ExecuteCalls(args);
                    }
                }
                break;
            case (int)GUILD_BATTLE.GUILD_BATTLE_PLAYER_NUM:   //玩家数量
                {
                    OnCrossTeamBattleOnlineCount(args);
                }
                break;
            // QUERY_POS, GM and unknown codes land here and are ignored, as are ENTER and
            // CHOOSE_SKILL above.
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing unless the view is a SystemPrompt. Confirming the prompt sends an ENTER
    /// request, so accepting the notice is what asks the server to join.
    /// </summary>
    public static void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt prompt = view as SystemPrompt;
        if (prompt != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.layer = 3;
            pt.title = TextManager.GetUIString("UI30108");
            pt.content = TextManager.GetString("UIGuildPVE25");
            pt.style = PromptType.Style.CANCEL;
            pt.callback_ok = (p) =>
            {
                QueryGuildBattleEnter();
            };
            prompt.UpdateContent(pt);
        }
    }

    /// <summary>
    /// Forwards the raw VarList, so online-count subscribers read the player number from it
    /// themselves.
    /// </summary>
    private static void OnCrossTeamBattleOnlineCount(SysUtils.VarList args)
    {
        if (crossTeamBattleOnlineCount != null)
        {
            crossTeamBattleOnlineCount.ExecuteCalls(args);
        }
    }

    private static void OnCrossTeamBattleCountDown(SysUtils.VarList args)
    {
        if (crossTeamBattleCountDownCallBakc != null)
        {
            crossTeamBattleCountDownCallBakc.ExecuteCalls(args);
        }
    }

    /// <summary>
    /// args is not forwarded, so relive subscribers are called with no arguments.
    /// </summary>
    private static void OnCrossTeamBattleRelive(SysUtils.VarList args)
    {
        if (crossTeamBattleReliveCallBakc != null)
        {
            crossTeamBattleReliveCallBakc.ExecuteCalls();
        }
    }
    private static void OnCrossTeamBattleOpen(SysUtils.VarList args)
    {
        if (crossTeamBattleOpenCallBack != null)
        {
            crossTeamBattleOpenCallBack.ExecuteCalls(args);
        }
    }

    private static void OnCrossTeamBattleLook(SysUtils.VarList args)
    {
        if (crossTeamBattleLookCallBack != null)
        {
            crossTeamBattleLookCallBack.ExecuteCalls(args);
        }
    }

    private static void OnCrossTeamBattleProgess(SysUtils.VarList args)
    {
        if (crossTeamBattleProgressCallBack != null)
        {
            crossTeamBattleProgressCallBack.ExecuteCalls(args);
        }
    }

    /// <summary>
    /// Init runs on every lookup before the rows are read. Returns the first row whose Group equals
    /// group and that holds a skill with the given Index, e.g. group 2, index 3 skips rows of other
    /// groups and group 2 rows lacking Index 3; null when nothing matches.
    /// </summary>
    public static CrossteamspecialskillDataVo GetSpcialSkillData(int group, int index)
    {
        // The result of GetVoList is cast with as, so a missing table and one of another type both
        // count as absent.
        CrossteamspecialskillDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSS_BOSS_TEAM_SPECIALSKILL) as CrossteamspecialskillDataList;
        if (list != null)
        {
            list.Init();
            CrossteamspecialskillDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int i = 0; i < vos.Length; i++)
                {
                    if (vos[i].Group == group)
                    {
                        for (int j = 0; j < vos[i].Skills.Count; j++)
                        {
                            if (vos[i].Skills[j].Index == index)
                            {
                                return vos[i];
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same table as GetSpcialSkillData, initialised the same way; an absent table gives
    /// an empty string.
    /// </summary>
    public static string GetSKillTypeIconBySkillid(int groupindex)
    {
        CrossteamspecialskillDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSS_BOSS_TEAM_SPECIALSKILL) as CrossteamspecialskillDataList;
        if (list != null)
        {
            list.Init();
            return list.GetSkillTypeIconBySkillid(groupindex);
        }
        return string.Empty;
    }

    public static string GetIconPathBySkillId(string skillid)
    {
        CrossteamspecialskillDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSS_BOSS_TEAM_SPECIALSKILL) as CrossteamspecialskillDataList;
        if (list != null)
        {
            list.Init();
            return list.GetIconPathBySkillId(skillid);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns null rather than an empty list when the table is absent.
    /// </summary>
    public static List<CrossteamspecialskillDataVo> GetAllSpcialSkillData()
    {
        CrossteamspecialskillDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CROSS_BOSS_TEAM_SPECIALSKILL) as CrossteamspecialskillDataList;
        if (list != null)
        {
            list.Init();
            return list.GetAllSkill();
        }
        return null;
    }

    /// <summary>
    /// Takes the first row in table order.
    /// </summary>
    public static Guild_pve_boss_infoDataVo GetFirstBossInfo ()
    {
        Guild_pve_boss_infoDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_INFO) as Guild_pve_boss_infoDataList;
        if (list != null)
        {
            Guild_pve_boss_infoDataVo[] vos = list.list;
            if (vos != null)
            {
                return vos[0];
            }
        }

        return null;
    }

    public static Guild_pve_boss_infoDataVo[] GetBossInfoList()
    {
        Guild_pve_boss_infoDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_INFO) as Guild_pve_boss_infoDataList;
        if (list != null)
        {
            return list.list;
        }
        return null;
    }

    /// <summary>
    /// Falls back to 0 when the progress table is absent.
    /// </summary>
    public static int GetAirWallIndexByBossName(List<string> bossNameList)
    {
        Guild_pve_boss_progressDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_PROGRESS) as Guild_pve_boss_progressDataList;
        if (list != null)
        {
            return list.GetAirWallIndexByBossName(bossNameList);
        }

        return 0;
    }

    /// <summary>
    /// Searches the battle monster table, whereas GetBossProgress passes the same name list to the
    /// boss info table.
    /// </summary>
    public static Guild_battle_monsterDataVo GetBossProgressPos(List<string> bossNameList)
    {
        Guild_battle_monsterDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BATTLE_MONSTER) as Guild_battle_monsterDataList;
        if (list != null)
        {
            return list.GetBossProgress(bossNameList);
        }

        return null;
    }

    public static Guild_pve_boss_infoDataVo GetBossProgress(List<string> bossNameList)
    {
        Guild_pve_boss_infoDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_INFO) as Guild_pve_boss_infoDataList;
        if (list != null)
        {
            return list.GetBossProgress(bossNameList);
        }

        return null;
    }

    /// <summary>
    /// Scans the monster table linearly by ID; the first match wins, and null is returned
    /// otherwise.
    /// </summary>
    public static Guild_battle_monsterDataVo GetBossPosById(int id)
    {
        Guild_battle_monsterDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BATTLE_MONSTER) as Guild_battle_monsterDataList;
        if (list != null)
        {
            Guild_battle_monsterDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int j = 0; j < vos.Length; j++)
                {
                    if(vos[j].ID == id)
                    {
                        return vos[j];
                    }
                }
            }
        }
        return null;
    }

    public static Guild_pve_boss_progressDataVo[] GetAirWallList()
    {
        Guild_pve_boss_progressDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_PROGRESS) as Guild_pve_boss_progressDataList;
        if (list != null)
        {
            return list.list;
        }
        return null;
    }

    /// <summary>
    /// Counts distinct Diff values in the award table, e.g. rows with Diff 1, 1, 2 and 3 give 3;
    /// the result is 0 when the table is absent or empty.
    /// </summary>
    public static int GetBossDiff()
    {
        List<int> difflist = new List<int>();
        Guild_pve_boss_awardDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_AWARD) as Guild_pve_boss_awardDataList;
        if (list != null)
        {
            Guild_pve_boss_awardDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int j = 0; j < vos.Length; j++)
                {
                    if (!difflist.Contains(vos[j].Diff))
                        difflist.Add(vos[j].Diff);
                }
            }
        }
        return difflist.Count;
    }

    /// <summary>
    /// Both difficulty and boss ID must match, and the ID test is ordinal and case-sensitive; the
    /// first matching row is returned.
    /// </summary>
    public static Guild_pve_boss_awardDataVo GetBossAwardByIdAndDiff(string strBossId, int nDiff)
    {
        Guild_pve_boss_awardDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_AWARD) as Guild_pve_boss_awardDataList;
        if (list != null)
        {
            Guild_pve_boss_awardDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int j = 0; j < vos.Length; j++)
                {
                    if (vos[j].Diff == nDiff && vos[j].BossID.Equals(strBossId))
                    {
                        return vos[j];
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Always returns a list, empty when nothing matches or the table is absent.
    /// </summary>
    public static List<Guild_pve_boss_awardDataVo> GetBossAwardByDiff(int nDiff)
    {
        List<Guild_pve_boss_awardDataVo> bossawlist = new List<Guild_pve_boss_awardDataVo>();
        Guild_pve_boss_awardDataList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BOSS_AWARD) as Guild_pve_boss_awardDataList;
        if (list != null)
        {
            Guild_pve_boss_awardDataVo[] vos = list.list;
            if (vos != null)
            {
                for (int j = 0; j < vos.Length; j++)
                {
                    if (vos[j].Diff == nDiff)
                    {
                        bossawlist.Add(vos[j]);
                    }
                }
            }
        }

        return bossawlist;
    }


    /// <summary>
    ///数据查看
    /// </summary>
    public static void QueryGuildBattleLook()
    {
        // Every Query method sends the guild-battle header plus one sub-command code, and these
        // codes match those OnCrossTeamCallBack switches on.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, (int)GUILD_BATTLE.GUILD_BATTLE_LOOK);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public static void QueryGuildBattleReset()
    {
        // When a RESET message comes back, OnCrossTeamCallBack turns it into a LOOK request.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, (int)GUILD_BATTLE.GUILD_BATTLE_RESET);
    }

    /// <summary>
    /// 开启
    /// </summary>
    /// <param name="diff">难度</param>
    public static void QueryGuildBattleOpen(int diff)
    {
        // The difficulty follows the code as an extra value; GetBossDiff reports how many distinct
        // difficulties the award table defines.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, (int)GUILD_BATTLE.GUILD_BATTLE_OPEN, diff);
    }

    /// <summary>
    /// 进入
    /// </summary>
    public static void QueryGuildBattleEnter()
    {
        // Also sent when the player confirms the prompt built by OnCallSystemPrompt.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, (int)GUILD_BATTLE.GUILD_BATTLE_ENTER);
    }

    /// <summary>
    /// 离开
    /// </summary>
    public static void QueryGuildBattleLeave()
    {
        // An incoming LEAVE message is handled by the relive subscribers, not by a leave-specific
        // list.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, (int)GUILD_BATTLE.GUILD_BATTLE_LEAVE);
    }

    /// <summary>
    /// 请求公会召唤
    /// </summary>
    public static void QueryGuildBattleCallIn()
    {
        // An incoming CALL message shows the same join prompt to players outside a GuildTeam
        // scene.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, (int)GUILD_BATTLE.GUILD_BATTLE_CALL);
    }

    /// <summary>
    /// 请求查询位置
    /// </summary>
    public static void QueryGuildBattleQueryPos()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BATTLE, (int)GUILD_BATTLE.GUILD_BATTLE_QUERY_POS);
    }

    /// <summary>
    /// 是否是公会战场景，通过战斗服逻辑名字判断
    /// </summary>
    /// <returns></returns>
    public static bool IsGuildBattleScene()
    {
        // Uses plain == on strings, so the match is exact and case-sensitive, and any other or
        // null value gives false.
        return GameSceneManager.sceneFuncType == "GuildTeamPVEScene";
    }
}
