/*
 * Holds the client's static nation-war state, the weekly nation-selection schedule and lookup
 * helpers, plus the enums used in nation messages and results. InitData loads the NationInfoConfig
 * XML asynchronously and fills the war scene IDs, the official buff prompt names and the schedule.
 * It calls the supplied callback whether or not loading succeeded. SetNationState,
 * SetNationWarBuff and BNationStateEqual share State, perviousState and buffType, so the buff
 * chosen on entering the start state depends on when BNationStateEqual last recorded the state.
 * Other helpers compare the local week time to the schedule, compute the remaining transport time,
 * build text keys from a prefix and a number, and map the scene function type to a SceneMode.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

/// <summary>
/// 国家状态
/// </summary>
public class NationData
{
    /// <summary>
    /// Prefixes joined with a number to form TextManager keys, e.g. NationNameTitle with 2 gives
    /// the key for the CHU name.
    /// </summary>
    private const string OfficialNameTitle = "Level";
    private const string NationWarResultTitle = "NationWarResult";
    private const string NationNameTitle = "Nation";
    private const string RankNameTitle = "rank";
    private const string ZhanQiTitle = "ZhanQi";

    /// <summary>
    /// Start time and duration from SetTransportState, read only once bReciveTransportMsg is true.
    /// </summary>
    private static long transportStartTime;
    private static int transportLastTime;
    private static bool bReciveTransportMsg;

    /// <summary>
    /// -1 until SetDefendNation is called, so CheckIsDefend is false for both nations (1 and 2)
    /// before then.
    /// </summary>
    private static int defendNation = -1;
    private static List<int> nationWarSenceID = new List<int>();
    private static List<string> officialBuffPromptList = new List<string>();
    private static NationBattleState State = NationBattleState.NATION_BATTLE_STATE_CLOSE;
    /// <summary>
    /// Changed only by BNationStateEqual, never by SetNationState.
    /// </summary>
    private static NationBattleState perviousState = NationBattleState.NATION_BATTLE_STATE_CLOSE;
    private static NationWarBuffType buffType = NationWarBuffType.NULL;
    /// <summary>
    /// Replaced by InitData; until then its four times are default structs, Sunday with timer 0.
    /// </summary>
    public static NationSelectionConfig nationSelectionInfo = new NationSelectionConfig();

    public static int DefendNation
    {
        get { return defendNation; }
    }

    public static NationWarBuffType BuffType
    {
        get { return buffType; }
    }

    /// <summary>
    /// Resets only the buff and the transport flag; State, defendNation and the loaded lists keep
    /// their values.
    /// </summary>
    public static void Init()
    {
        buffType = NationWarBuffType.NULL;
        bReciveTransportMsg = false;
    }

    /// <summary>
    /// The callback runs once on either path; when the asset is missing it runs without touching
    /// earlier data.
    /// </summary>
    public static void InitData(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "NationInfoConfig"), false, new AssetCallBack((VarStore args) =>
        {
            TextAsset textAsset = args[0] as TextAsset;
            if (textAsset == null)
            {
                LogSystem.LogWarning("EquipStrengthenConfiger::NationInfoConfig data Error!!");
                if (completeCallback != null)
                {
                    completeCallback();
                }
                return;
            }
            // For each Property node, a non-empty scene or buff attribute replaces the whole list,
            // so the last node carrying that attribute wins; e.g. scene "101,102" gives IDs 101
            // and 102.
            TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
            List<TbXmlNode> propertyNodes = docNode.GetNodes("Object/Property");
            if (propertyNodes != null)
            {
                foreach (TbXmlNode node in propertyNodes)
                {
                    string scene = node.GetStringValue("scene");
                    if (!string.IsNullOrEmpty(scene))
                    {
                        string[] sceneIds = scene.Split(',');
                        nationWarSenceID.Clear();
                        for (int i = 0; i < sceneIds.Length; i++)
                        {
                            // Each entry goes through UtilTools.IntParse with 0 as its second
                            // argument.
                            nationWarSenceID.Add(UtilTools.IntParse(sceneIds[i], 0));
                        }
                    }
                    string buff = node.GetStringValue("buff");
                    if (!string.IsNullOrEmpty(buff))
                    {
                        string[] buffs = buff.Split(',');
                        officialBuffPromptList.Clear();
                        for (int i = 0; i < buffs.Length; i++)
                        {
                            // Buff names are kept as raw strings, with any spaces after the
                            // commas, and bContainsBuffer needs an exact match.
                            officialBuffPromptList.Add(buffs[i]);
                        }
                    }
                    List<TbXmlNode> selectionNodes = node.GetNodes("NationSelection");
                    if (selectionNodes != null)
                    {
                        foreach (TbXmlNode selection in selectionNodes)
                        {
                            // The break means only the first NationSelection child is read, and a
                            // later Property holding one replaces the whole config again.
                            nationSelectionInfo = new NationSelectionConfig();
                            nationSelectionInfo.apply_start_timer = nationSelectionInfo.GetDayTimeByStr(selection.GetStringValue("ApplyStart"));
                            nationSelectionInfo.apply_end_timer = nationSelectionInfo.GetDayTimeByStr(selection.GetStringValue("ApplyEnd"));
                            nationSelectionInfo.vote_start_timer = nationSelectionInfo.GetDayTimeByStr(selection.GetStringValue("VoteStart"));
                            nationSelectionInfo.vote_end_timer = nationSelectionInfo.GetDayTimeByStr(selection.GetStringValue("VoteEnd"));
                            break;
                        }
                    }
                }
            }
            // Unloaded only after parsing; the failure path has already returned.
            ResourceManager.UnloadAsset(args);
            if (completeCallback != null)
            {
                completeCallback();
            }
        }), null);
    }

    /// <summary>
    /// GetTransportRemainTime returns -1 until this has been called.
    /// </summary>
    public static void SetTransportState(long start, int last)
    {
        bReciveTransportMsg = true;
        transportStartTime = start;
        transportLastTime = last;
    }

    /// <summary>
    /// Entering START gives DEFENSE when State differs from perviousState, or when it matches but
    /// no buff is set; a START with an unchanged perviousState and a buff already set (e.g. ATTACK)
    /// keeps that buff. Any other state clears the buff to NULL.
    /// </summary>
    public static void SetNationState(NationBattleState state)
    {
        State = state;
        if (state == NationBattleState.NATION_BATTLE_STATE_START)
        {
            if (perviousState != state)
            {
                buffType = NationWarBuffType.DEFENSE;
            }
            else if (buffType == NationWarBuffType.NULL)
            {
                buffType = NationWarBuffType.DEFENSE;
            }
        }
        else
        {
            buffType = NationWarBuffType.NULL;
        }
    }

    public static void SetNationWarBuff(NationWarBuffType buff)
    {
        buffType = buff;
    }

    /// <summary>
    /// Compares State to the state recorded on the previous call, then records the current one, so
    /// a second call with no state change between returns true; when it is called also decides
    /// which branch SetNationState takes.
    /// </summary>
    public static bool BNationStateEqual()
    {
        bool equal = State == perviousState;
        perviousState = State;
        return equal;
    }

    /// <summary>
    /// CLOSE, END and BREAK_THEEND count as over; NationWarReady covers DECLARE and ALERT, and only
    /// START counts as started.
    /// </summary>
    public static bool NationWarEndOrClose()
    {
        return State == NationBattleState.NATION_BATTLE_STATE_CLOSE
            || State == NationBattleState.NATION_BATTLE_STATE_END
            || State == NationBattleState.NATION_BATTLE_STATE_BREAK_THEEND;
    }

    public static bool NationWarReady()
    {
        return State == NationBattleState.NATION_BATTLE_STATE_DECLARE
            || State == NationBattleState.NATION_BATTLE_STATE_ALERT;
    }

    public static bool NationWarStart()
    {
        return State == NationBattleState.NATION_BATTLE_STATE_START;
    }

    public static void SetDefendNation(int nation)
    {
        defendNation = nation;
    }

    public static bool CheckIsDefend(int nation)
    {
        return defendNation == nation;
    }

    /// <summary>
    /// False while the list is empty, e.g. before InitData has finished.
    /// </summary>
    public static bool CheckNationWarScene(int scene)
    {
        if (nationWarSenceID == null || nationWarSenceID.Count <= 0)
        {
            return false;
        }
        return nationWarSenceID.Contains(scene);
    }

    public static bool bContainsBuffer(string buffer)
    {
        // Matching uses exact, case-sensitive string equality.
        if (officialBuffPromptList == null || officialBuffPromptList.Count <= 0)
        {
            return false;
        }
        return officialBuffPromptList.Contains(buffer);
    }

    /// <summary>
    /// Turns now and the schedule into seconds since Monday 00:00, since (day + 6) % 7 maps Monday
    /// to 0 and Sunday to 6; e.g. Tuesday 10:30:00 is 1 * SECOND_FOR_1_DAY + 10 * SECOND_FOR_1_HOUR
    /// + 30 * SECOND_FOR_1_MIN. The checks run against apply start, vote start and vote end in that
    /// order, so they expect those times to ascend within the week, and only idl, apply, vote or
    /// end_vote can come back.
    /// </summary>
    public static ENationOfficialState GetCurrentSelectionType()
    {
        DateTime now = GameDefine.GetLocalDataTime();
        int dayOfWeek = (int)now.DayOfWeek;
        int current = (dayOfWeek + 7 - 1) % 7 * GameDefine.Number.SECOND_FOR_1_DAY + now.Hour * GameDefine.Number.SECOND_FOR_1_HOUR + now.Minute * GameDefine.Number.SECOND_FOR_1_MIN + now.Second;
        int applyStart = NationSelectionConfig.GetTotalTimerByWeek(nationSelectionInfo.apply_start_timer);
        int voteStart = NationSelectionConfig.GetTotalTimerByWeek(nationSelectionInfo.vote_start_timer);
        int voteEnd = NationSelectionConfig.GetTotalTimerByWeek(nationSelectionInfo.vote_end_timer);
        if (current < applyStart)
        {
            return ENationOfficialState.NATION_OFFICIAL_idl;
        }
        if (current < voteStart)
        {
            return ENationOfficialState.NATION_OFFICIAL_apply;
        }
        if (current < voteEnd)
        {
            return ENationOfficialState.NATION_OFFICIAL_vote;
        }
        return ENationOfficialState.NATION_OFFICIAL_end_vote;
    }

    public static int GetTransportRemainTime()
    {
        if (!bReciveTransportMsg)
        {
            return -1;
        }
        // Example: start 1000, last 600 and a current UTC time of 1300 give 300; when elapsed
        // equals last the result is 0, and beyond it -1. Units are those of GameDefine.GetUTCTime.
        long elapsed = GameDefine.GetUTCTime() - transportStartTime;
        if (elapsed > transportLastTime)
        {
            return -1;
        }
        return (int)(transportLastTime - elapsed);
    }

    /// <summary>
    /// Both overloads build the same key for the same number.
    /// </summary>
    public static string GetNationName(int nation)
    {
        return TextManager.GetString(UtilTools.StringBuilder(NationNameTitle, nation));
    }

    public static string GetNationName(Nation nation)
    {
        return TextManager.GetString(UtilTools.StringBuilder(NationNameTitle, (int)nation));
    }

    public static string GetNationPositionName(int position)
    {
        return TextManager.GetString(UtilTools.StringBuilder(OfficialNameTitle, position));
    }

    public static string GetNationWarResult(int result)
    {
        return TextManager.GetString(UtilTools.StringBuilder(NationWarResultTitle, result));
    }

    /// <summary>
    /// Uses the enum's number, so BattleResult_BigWin reads the same text as GetNationWarResult(1).
    /// </summary>
    public static string GetNationWarResult(emBattleResult result)
    {
        return TextManager.GetString(UtilTools.StringBuilder(NationWarResultTitle, (int)result));
    }

    public static string GetRankName(int level)
    {
        return TextManager.GetString(UtilTools.StringBuilder(RankNameTitle, level));
    }

    public static string GetZhanQiName(int index)
    {
        return TextManager.GetString(UtilTools.StringBuilder(ZhanQiTitle, index));
    }

    /// <summary>
    /// The same scene type that GetSceneMode maps to NationWarFight.
    /// </summary>
    public static bool BInNationWarFightScene()
    {
        return GameSceneManager.sceneFuncType == "NationBattleScene";
    }

    /// <summary>
    /// Several scene types share a mode (the two secret scenes, the three award secret scenes, the
    /// two guild war scenes); any unlisted type, or null, falls to Normal.
    /// </summary>
    public static SceneMode GetSceneMode()
    {
        switch (GameSceneManager.sceneFuncType)
        {
            case "ExploitWarScene":
                return SceneMode.CrossResourceWar;
            case "GuildTeamPVEScene":
                return SceneMode.GuildTeam;
            case "DigTreasureWarScene":
                return SceneMode.MapMath;
            case "SVSWarScene":
                return SceneMode.OneOnOne;
            case "SecretScene":
            case "EliteSecretScene":
                return SceneMode.ScreenSecret;
            case "PetLimitScene":
                return SceneMode.LimitScene;
            case "TreasureScene":
                return SceneMode.MonsterChallenge;
            case "CVCWarScene":
                return SceneMode.CVCWar;
            case "YearBossScene":
                return SceneMode.NianShou;
            case "GuildPersonalWarScene":
                return SceneMode.CrossGuild;
            case "GuildWarScene":
                return SceneMode.CrossGuild;
            case "BattleWarScene":
                return SceneMode.CrossFight;
            case "TowerScene":
                return SceneMode.WorldTower;
            case "NewRoleScene":
                return SceneMode.SpeGuide;
            case "TeamScene":
                return SceneMode.TeamWork;
            case "ArenaScene":
                return SceneMode.Athletics;
            case "GuildDefendScene":
                return SceneMode.GuildTowerDenfese;
            case "NationBattleScene":
                return SceneMode.NationWarFight;
            case "GuideBattleScene":
                return SceneMode.GuideFight;
            case "PersonalBattleScene":
                return SceneMode.DailyFight;
            case "NationSecretScene":
            case "MoneySecretScene":
            case "ItemSecretScene":
                return SceneMode.AwardSecret;
            case "PetSecretScene":
                return SceneMode.PetSecret;
            case "GuildResWarScene":
                return SceneMode.ManorWar;
            case "CSSWarScene":
                return SceneMode.CSSWarScene;
            default:
                return SceneMode.Normal;
        }
    }

    public class NationSelectionConfig
    {
        public DayTimeStruct apply_start_timer;
        public DayTimeStruct apply_end_timer;
        public DayTimeStruct vote_start_timer;
        public DayTimeStruct vote_end_timer;

        /// <summary>
        /// Expects "weekday,HH:mm:ss" with the weekday as a DayOfWeek number (0 is Sunday); null or
        /// empty becomes "0,00:00:01", Sunday one second in. A string without exactly one comma
        /// yields Sunday with timer 0, and an unreadable time part makes Convert.ToDateTime throw
        /// FormatException. E.g. "1,20:00:00" gives Monday and 20 * SECOND_FOR_1_HOUR.
        /// </summary>
        public DayTimeStruct GetDayTimeByStr(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                str = "0,00:00:01";
            }
            DayTimeStruct dayTime;
            string[] parts = str.Split(',');
            if (parts == null || parts.Length != 2)
            {
                dayTime.timer = 0;
                dayTime.week = DayOfWeek.Sunday;
            }
            else
            {
                dayTime.week = (DayOfWeek)UtilTools.IntParse(parts[0], 0);
                DateTime time = Convert.ToDateTime(parts[1]);
                dayTime.timer = time.Hour * GameDefine.Number.SECOND_FOR_1_HOUR + time.Minute * GameDefine.Number.SECOND_FOR_1_MIN + time.Second;
            }
            return dayTime;
        }

        /// <summary>
        /// Uses the same Monday-first offset as GetCurrentSelectionType, so a Sunday time sorts
        /// after the rest of the week; e.g. the empty default (Sunday, 1) becomes 6 *
        /// SECOND_FOR_1_DAY + 1.
        /// </summary>
        public static int GetTotalTimerByWeek(DayTimeStruct day)
        {
            int weekSeconds = ((int)day.week + 7 - 1) % 7 * GameDefine.Number.SECOND_FOR_1_DAY;
            return weekSeconds + day.timer;
        }
    }

    public struct DayTimeStruct
    {
        /// <summary>
        /// Seconds into the day, built from the hour, minute and second of the parsed time.
        /// </summary>
        public int timer;
        public DayOfWeek week;
    }

    /// <summary>
    /// 官职
    /// </summary>
    public enum ENationOfficialType
    {
        NATION_OFFICIAL_buyi,//布衣
        NATION_OFFICIAL_tu, //徒
        NATION_OFFICIAL_kong,//空
        NATION_OFFICIAL_kou,//寇
        NATION_OFFICIAL_ma,//麻
        NATION_OFFICIAL_king,//王
        NATION_OFFICIAL_max,
    }

    // 人物国家
    public enum Nation
    {
        /// <summary>
        /// ChangeCampLittlePanel swaps these two values to find the opposite nation.
        /// </summary>
        QIN = 1,
        CHU = 2,
    }

    /// <summary>
    /// 官职状态
    /// </summary>
    public enum ENationOfficialState
    {
        /// <summary>
        /// Only init and idl have explicit values; nominate through end_vote follow as 1 to 4, so
        /// inserting a member shifts them.
        /// </summary>
        NATION_OFFICIAL_init = -1,       //初始化
        NATION_OFFICIAL_idl = 0,        //空闲
        NATION_OFFICIAL_nominate ,       //已提名
        NATION_OFFICIAL_apply ,          //已竞聘
        NATION_OFFICIAL_vote ,            //投票中
        NATION_OFFICIAL_end_vote ,        //结束
    }

    /// <summary>
    /// 官职OTP类型
    /// </summary>
    public enum ENationOfficialOTPType
    {
        NATION_OFFICIAL_OTP_king = 0,  
        NATION_OFFICIAL_OTP_official,
        NATION_OFFICIAL_OTP_max,
    }

    /// <summary>
    /// 官职OTP日志类型
    /// </summary>
    public enum ENationOfficialOTPLogType
    {
        NATION_OFFICIAL_OTP_LOG_king_change = 0,
        NATION_OFFICIAL_OTP_LOG_official_set,
        NATION_OFFICIAL_OTP_LOG_king_grant,
        NATION_OFFICIAL_OTP_LOG_country_fate,
        NATION_OFFICIAL_OTP_LOG_betray_country,
        NATION_OFFICIAL_OTP_LOG_join_country,
        NATION_OFFICIAL_OTP_LOG_max,
    }

    /// <summary>
    /// 服务器返回值的状态
    /// </summary>
    public enum EResultType
    {
        /// <summary>
        /// Each member carries its own explicit number, and the listing order does not follow
        /// numeric order.
        /// </summary>
        FAIL = 0,						//失败
        SUCCEED = 16,					//成功
        NATION_OFFICIAL_HAS = 2,			//已经是官职了
        HAS_OFFICIAL = 26,				//职位已被占用
        OFFICIAL_REC_FULL = 27,			//由于官职记录已满而失败
        REPEAT_OFFICIAL = 28,			//重复官职
        APPLY_OFFICIAL_FAIL = 17,		//竞聘失败
        APPLY_OFFICIAL_CANT = 6,		//官职不可竞聘
    }

    /// <summary>
    /// Values skip numbers (2, 4 to 8, 10 to 18), so each member must keep its written value rather
    /// than follow its position.
    /// </summary>
    public enum CSNationBattleMsg
    {
        CS_NATION_BATTLE_LOOKUP_DECLARATION = 0,
        CS_NATION_BATTLE_LOOKUP_DECLARATION_SET = 1,
        CS_NATION_BATTLE_SWITCH_NATION = 3,
        CS_NATION_BATTLE_STATE = 9,
        CS_NATION_BATTLE_RESOURSE_INFO = 19,
        CS_NATION_BATTLE_LOOKUP_MEMBER_POS_INFO = 20,
        CS_NATION_BATTLE_ASK_START_NATION_BATTLE = 21,
        CS_NATION_BATTLE_LOOLUP_NATION_GROUPID = 22,
        CS_NATION_BATTLE_LOOLUP_NATION_START_INFO = 23,
        CS_NATION_BATTLE_ASK_QUIT_NATION_BATTLE = 24,
        CS_NATION_BATTLE_COUNTRY_AWARD_FLAG = 25,
        CS_NATION_BATTLE_COUNTRY_AWARD_GET = 26,
        CS_NATION_BATTLE_SWITCH_BUFF = 27,
        CS_NATION_BATTLE_LOOKUP_READY_TIME = 28,
    }

    public enum CSNationOfficialModuleMsg
    {
        CS_NATION_OFFICIAL_MODULE_lookup_nominate = 0,
        CS_NATION_OFFICIAL_MODULE_lookup_apply = 1,
        CS_NATION_OFFICIAL_MODULE_apply = 2,
        CS_NATION_OFFICIAL_MODULE_vote = 3,
        CS_NATION_OFFICIAL_MODULE_lookup_appoint = 4,
        CS_NATION_OFFICIAL_MODULE_appoint = 5,
        CS_NATION_OFFICIAL_MODULE_king_grant = 6,
        CS_NATION_OFFICIAL_MODULE_lookup_state = 7,
        CS_NATION_OFFICIAL_MODULE_remove_appoint = 8,
        CS_NATION_OFFICIAL_MODULE_lookup_grant_state = 9,
        CS_NATION_OFFICIAL_MODULE_lookup_self_apply_state = 10,
        CS_NATION_OFFICIAL_MODULE_start_country_fate = 11,
        CS_NATION_OFFICIAL_MODULE_lookup_country_fate_state = 12,
        CS_NATION_OFFICIAL_MODULE_lookup_official_notice = 13,
        CS_NATION_OFFICIAL_MODULE_edit_official_notice = 14,
        CS_NATION_OFFICIAL_MODULE_lookup_official_opt_log = 15,
        CS_NATION_OFFICIAL_MODULE_lookup_jinjian_info = 16,
        CS_NATION_OFFICIAL_MODULE_lookup_jinjian_info_icon = 17,
        CS_NATION_OFFICIAL_MODULE_jinjian_pass = 18,
        CS_NATION_OFFICIAL_MODULE_biezhan_info = 19,
        CS_NATION_OFFICIAL_MODULE_car_info = 20,
        CS_NATION_OFFICIAL_MODULE_give_car = 21,
        CS_NATION_OFFICIAL_MODULE_give_out_car = 22,
        CS_NATION_OFFICIAL_MODULE_car_tips = 23,
        CS_NATION_OFFICIAL_MODULE_agree_car = 24,
        CS_NATION_OFFICIAL_MODULE_delete_car = 25,
        CS_NATION_OFFICIAL_MODULE_msgbox = 26,
        CS_NATION_OFFICIAL_MODULE_car_info_all = 27,
    }

    public enum CSSnsPushModuleMsg
    {
        CS_SNS_PUSH_MODULE_king_push_msg = 0,
        CS_SNS_PUSH_MODULE_vip_buy_push_times = 1,
        CS_SNS_PUSH_MODULE_token = 2,
        CS_SNS_PUSH_MODULE_lookup_info = 3,
        CS_SNS_PUSH_MODULE_king_speek = 4,
        CS_SNS_PUSH_MODULE_king_flag_order = 5,
    }

    public enum CS_After_CorssMsg
    {
        C2R_NVNWAR_QUERY_BUFF = 1,
        C2R_NVNWAR_ASK_QUIT = 2,
        C2R_NVNWAR_QUERY_READY_TIME = 3,
        C2R_NVNWAR_QUERY_FLAGS = 4,
        C2R_NVNWAR_SIGN_FLAG = 5,
        C2R_NVNWAR_KING_SPEAK = 6,
    }

    public enum CS_Befor_CorssWarMsg
    {
        C2S_NVNWAR_APPLY = 1,
        C2S_NVNWAR_QUERY_CROSS_RIVAL = 2,
        C2S_NVNWAR_QUERY_BATTLE_INFO = 3,
        C2S_NVNWAR_QUERY_AWARD = 4,
        C2S_NVNWAR_GET_AWARD = 5,
    }

    public enum EnumCamp
    {
        None = 0,
        Attack = 1,
        Defend = 2,
    }

    public enum NationBattleState
    {
        /// <summary>
        /// NationWarEndOrClose, NationWarReady and NationWarStart group these states.
        /// </summary>
        NATION_BATTLE_STATE_CLOSE = 0,
        NATION_BATTLE_STATE_DECLARE = 1,
        NATION_BATTLE_STATE_ALERT = 2,
        NATION_BATTLE_STATE_START = 3,
        NATION_BATTLE_STATE_END = 4,
        NATION_BATTLE_STATE_BREAK_THEEND = 5,
    }

    public enum NationRela
    {
        NONE = 0,
        NATION_BATTLE_FRIEND = 1,
        NATION_BATTLE_ENEMY = 2,
    }

    //跨服国战: 对阵中的攻方(1)与守方(2)
    public enum emBattleBlobID
    {
        Blob_1 = 1,
        Blob_2 = 2,
    }

    //跨服国战阵营
    public enum emBattleCountry
    {
        BattleCountry_1 = 1,
        BattleCountry_2 = 2,
    }

    //国战奖励: 0已接受 1未接受 (2未达到条件)
    public enum emWarAwardAccepted
    {
        /// <summary>
        /// Only two members exist; the value 2 from the note above has no member.
        /// </summary>
        Accepted = 0,
        InAccepted = 1,
    }

    /// <summary>
    /// SetNationState sets DEFENSE on entering START and NULL on every other state.
    /// </summary>
    public enum NationWarBuffType
    {
        NULL = 0,
        ATTACK = 1,
        DEFENSE = 2,
    }

    public enum SCNationBattleMsg
    {
        /// <summary>
        /// Values have gaps (2, 3, 6 to 8, 10, 14), so they must stay as written.
        /// </summary>
        SC_NATION_BATTLE_LOOKUP_DECLARATION = 0,
        SC_NATION_BATTLE_START = 1,
        SC_NATION_BATTLE_LOOKUP_RELIVE_POS = 4,
        SC_NATION_BATTLE_LOOKUP_MEMBER_POS_INFO = 5,
        SC_NATION_BATTLE_PLAYER_ACCOUNT_INFO = 9,
        SC_NATION_BATTLE_RELIVE_MSG = 11,
        SC_NATION_BATTLE_RESOURSE_INFO = 12,
        SC_NATION_BATTLE_FLAG_FLASH = 13,
        SC_NATION_BATTLE_NATION_START_INFO = 15,
        SC_NATION_BATTLE_COUNTRY_AWARD_FLAG = 16,
        SC_NATION_BATTLE_COUNTRY_AWARD_RESULT = 17,
        SC_NATION_BATTLE_COUNTRY_ADD_BUFF_RESULT = 18,
        SC_NATION_BATTLE_COUNT_INFO = 19,
        SC_NATION_BATTLE_LOOKUP_READY_TIME = 20,
        SC_NATION_BATTLE_LOOKUP_OFFICIAL_POS_INFO = 21,
    }

    public enum SCNationOfficialMsg
    {
        SC_NATION_OFFICIAL_MODULE_nominate_info = 0,
        SC_NATION_OFFICIAL_MODULE_apply_info = 1,
        SC_NATION_OFFICIAL_MODULE_apply_result = 2,
        SC_NATION_OFFICIAL_MODULE_appoint_info = 3,
        SC_NATION_OFFICIAL_MODULE_state_info = 4,
        SC_NATION_OFFICIAL_MODULE_grant_info = 5,
        SC_NATION_OFFICIAL_MODULE_self_apply_state = 6,
        SC_NATION_OFFICIAL_MODULE_vote_result = 7,
        SC_NATION_OFFICIAL_MODULE_use_skill_cast = 8,
        SC_NATION_OFFICIAL_MODULE_country_fate_info = 9,
        SC_NATION_OFFICIAL_MODULE_country_fate_start_cast = 10,
        SC_NATION_OFFICIAL_MODULE_official_notice = 11,
        SC_NATION_OFFICIAL_MODULE_official_opt_log = 12,
        SC_NATION_OFFICIAL_MODULE_jinjian_info = 13,
        SC_NATION_OFFICIAL_MODULE_jinjian_info_icon = 14,
        SC_NATION_OFFICIAL_MODULE_biezhan_info = 15,
        SC_NATION_OFFICIAL_MODULE_car_info = 16,
        SC_NATION_OFFICIAL_MODULE_car_tip = 17,
        /// <summary>
        /// There is no member for 18 between car_tip and car_ask.
        /// </summary>
        SC_NATION_OFFICIAL_MODULE_car_ask = 19,
        SC_NATION_OFFICIAL_MODULE_car_info_all = 20,
    }

    public enum SCSnsPushModuleMsg
    {
        SC_GUIDE_BATTLE_king_push_msg = 0,
        SC_GUIDE_BATTLE_buy_result = 1,
        SC_GUIDE_BATTLE_info = 2,
        SC_GUIDE_BATTLE_king_speek = 3,
        SC_GUIDE_BATTLE_king_flag_order = 4,
    }

    public enum SC_After_CorrssMsg
    {
        R2C_NVNWAR_QUERY_BUFF = 1,
        R2C_NVNWAR_QUERY_READY_TIME = 2,
        R2C_NVNWAR_QUERY_FLAGS = 3,
        R2C_NVNWAR_FLAG_FLASH = 4,
        R2C_NVNWAR_OFFICIAL_POS_INFO = 5,
        R2C_NVNWAR_MEMBER_POS_INFO = 6,
        R2C_NVNWAR_COUNT_INFO = 7,
        R2C_NVNWAR_PLAYER_ACCOUNT_INFO = 8,
        R2C_NVNWAR_WAIT_FOR_REVIVE = 9,
        R2C_NVNWAR_SIGN_FLAG = 10,
        R2C_NVNWAR_KING_SPEAK = 11,
        R2C_NVNWAR_IN_CROSS = 12,
    }

    public enum SC_Befor_CorssMsg
    {
        S2C_NVNWAR_QUERY_CROSS_RIVAL = 1,
        S2C_NVNWAR_QUERY_BATTLE_INFO = 2,
        S2C_NVNWAR_QUERY_AWARD = 3,
        S2C_NVNWAR_GET_AWARD = 4,
    }

    /// <summary>
    /// GetNationWarResult uses these numbers in its text key.
    /// </summary>
    public enum emBattleResult
    {
        BattleResult_None = 0,
        BattleResult_BigWin = 1,
        BattleResult_SmallWin = 2,
        BattleResult_Deuce = 3,
        BattleResult_SmallFail = 4,
        BattleResult_BigFail = 5,
        BattleResult_Max = 6,
    }
}
