/*
 * Loads per-job skill configuration from binary XML assets, tracks the current player's skill
 * state, and exposes both through static lookups. Init starts an asynchronous chain that loads
 * SkillInfo, AI_SkillSetting, OfficialSkill, WingSkill and HPSkill one after another. Each stage
 * starts the next from its load callback, and the last stage invokes the completion callback.
 * Job-specific data goes into one SkillData per job in a static dictionary, while official, wing
 * and blood-level entries are shared statics. InitData then selects the current player's job entry
 * as currentData and resets its per-player state. Many static getters read currentData, so they
 * need Init to have finished and InitData to have run.
 */
using System.Collections.Generic;
using System;
using TinyBinaryXml;
using UnityEngine;

public class SkillData
{
    /// <summary>
    /// The index constants form half-open ranges: START is inclusive and END is exclusive. Slot 0
    /// is the normal attack, slots 1 to 4 are regular skills, and slots 5 through 10 hold one wing,
    /// pet, official, god, horse and special skill each. GetSkillTypeByIndex reads only the END
    /// values to classify a slot.
    /// </summary>
    public const int SKILL_START_INDEX = 1;
    public const int SKILL_END_INDEX = 5;
    public const int WING_START_INDEX = 5;
    public const int WING_END_INDEX = 6;
    public const int PET_START_INDEX = 6;
    public const int PET_END_INDEX = 7;
    public const int OFFICIAL_START_INDEX = 7;
    public const int OFFICIAL_END_INDEX = 8;
    public const int God_START_INDEX = 8;
    public const int God_END_INDEX = 9;
    public const int Horse_START_INDEX = 9;
    public const int Horse_END_INDEX = 10;
    public const int Special_START_INDEX = 10;
    public const int Special_END_INDEX = 11;

    /// <summary>
    /// Equals Special_END_INDEX, so the count covers slots 0 through 10.
    /// </summary>
    public const int SHORTCUT_COUNT = 11;
    public const int XINFA_COUNT = 4;
    /// <summary>
    /// Default id of every BloodSkillData. The HPSkill loader never assigns id, so each loaded
    /// level keeps this value.
    /// </summary>
    public const string HP_SKILL_ID = "10999";
    public const string KING_SKILL_ID = "9100101";

    /// <summary>
    /// Keyed by the Job ID attribute. LoadSkillConfig and LoadSkillHangupConfig both reuse an
    /// existing entry for a job, so the two configs fill the same SkillData object.
    /// </summary>
    private static Dictionary<int, SkillData> SkillDataList = new Dictionary<int, SkillData>();//所有角色的技能信息
    /// <summary>
    /// Keyed by the ID attribute of OfficialSkill. The loader clears it only when the asset
    /// actually loaded.
    /// </summary>
    private static Dictionary<string, OfficailSkill> officialList = new Dictionary<string, OfficailSkill>();
    private static Dictionary<string, WingSkill> wingSkillList = new Dictionary<string, WingSkill>();//翅膀信息
    /// <summary>
    /// Keyed by the Lv attribute of HPSkill. A repeated Lv keeps the last node read.
    /// </summary>
    private static Dictionary<int, BloodSkillData> bloodSkillList = new Dictionary<int, BloodSkillData>();//气功信息
    /// <summary>
    /// Stays null until InitData runs. Getters such as GetSkillInfo, GetXinFa and
    /// GetPassivitySkill(type, index) dereference it without a check.
    /// </summary>
    public static SkillData currentData = null;

    #region 类型信息

    /// <summary>
    /// Filled for each job by LoadSkillHangupConfig from attributes on the Job node. Values are
    /// stored as read, with no unit conversion.
    /// </summary>
    public struct PlayerHangUpSetting
    {
        public float FindingDis;//发现玩家的距离
        public float OutSightDis;//超出视野玩家移动不需要转向 (离出生点距离过大弹出)
        public float AttackDis;//攻击距离
        public float SprintDis;//冲刺距离 (超过之后继续移动)

        public float Idle_Timer;//原地不动时间
        public float Move_Timer;//走动时间
        public float Finding_Timer;//发现玩家之后走动时间
        public float Fight_Timer;//战斗时间
        public float Sleep_Timer;// 定身时间
        /// <summary>
        /// For example, AttackDis 2 and SprintDis 3 give a MaxAttack of 5.
        /// </summary>
        public float MaxAttack { get { return AttackDis + SprintDis; } }
    }

    /// <summary>
    /// LoadSkillHangupConfig fills only id. Every other field keeps the constructor value or the
    /// language default of 0 or false.
    /// </summary>
    public class HangUpSkillInfo
    {
        public string id;
        public float skill_delay;
        public float combo_delay;
        public float iCoolTime;
        public float iUseDist;
        public float cast_timer;
        public bool bSkill;
        public float sprintDis;
        public bool mbFirstCast;
        public HangUpSkillInfo()
        {
            iCoolTime = 0.0f;
            iUseDist = 0.0f;
            cast_timer = 0.0f;
            mbFirstCast = true;
            bSkill = false;
        }
        public float MaxAttackDis { get { return iUseDist + sprintDis; } }
        /// <summary>
        /// SkillData.Reset calls this for every hangup entry, so the next in-range Cast again
        /// counts as a first cast.
        /// </summary>
        public void Reset()
        {
            mbFirstCast = true;
            bSkill = false;
        }
        /// <summary>
        /// Gives the first in-range call a free cast and applies the cooldown only from the second
        /// call on. An out-of-range distance returns false and leaves mbFirstCast untouched.
        /// </summary>
        public bool Cast(float distance)
        {
            // With iUseDist 3 and sprintDis 2, the reach is 5: distance 5 passes and 5.1 does not.
            if (distance <= MaxAttackDis)
            {
                if (mbFirstCast)
                {
                    mbFirstCast = false;
                    return true;
                }
                else
                {
                    // Measures real time since cast_timer against iCoolTime. The comparison is
                    // strict, so with iCoolTime 2 an elapsed time of exactly 2 seconds still
                    // returns false.
                    if (UnityEngine.Time.realtimeSinceStartup - cast_timer > iCoolTime)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// One entry per Skill node of a job. The description lists and thresholds come from config,
    /// while _lock and Level are per-player state that Init resets.
    /// </summary>
    public class SkillInfo
    {
        public string _skillID;
        public bool _lock = true;
        private int _level = 0;
        public string _xinfaID;
        public string _name;
        public string _spriteName;
        public float _delay;
        public int iStorageNum;
        /// <summary>
        /// Passive skill IDs parsed from the PassiveSkill attribute. GetSkillInfoByPassivityId
        /// searches them to find the owning skill.
        /// </summary>
        public List<int> passiveSkillList = new List<int>();						// 附带的被动技能
        private List<string> descList = new List<string>();						   /// 技能描述
        private List<string> speDescList = new List<string>();					   /// 技能描述
        private List<int> descNodeList = new List<int>();							/// 技能描述节点
        private int nodeIndex = 0;										/// 技能描述节点索引
        private int speNode = -1;

        /// <summary>
        /// The description indexes are recomputed only in this setter. SetSkillNode must therefore
        /// run before Level is assigned, or Desc and SpeDesc keep indexes based on the old
        /// thresholds.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;
                nodeIndex = 0;
                speNode = -1;
                if (descNodeList != null)
                {
                    int count = descNodeList.Count;
                    if (count > 0)
                    {
                        // The scan runs from the last threshold back and stops at the first one
                        // that is at or below the level, so thresholds in SkillNode are expected
                        // in ascending order. With thresholds "5,10": level 3 matches none and
                        // keeps nodeIndex 0; level 5 sets speNode 0 and keeps nodeIndex 0; level 7
                        // stops at index 0 and sets nodeIndex 1.
                        for (int i = count - 1; i >= 0; --i)
                        {
                            if (_level >= descNodeList[i])
                            {
                                if (_level == descNodeList[i])
                                {
                                    speNode = i;
                                }
                                else
                                {
                                    nodeIndex = i + 1;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Picks the entry at nodeIndex, or returns an empty string when no entry exists there.
        /// With Desc "a,b,c" and thresholds "5,10": level 3 gives "a", level 7 gives "b" and level
        /// 12 gives "c". Level exactly 10 leaves nodeIndex at 0, so Desc returns "a" while SpeDesc
        /// returns its second entry.
        /// </summary>
        public string Desc
        {
            get
            {
                if (nodeIndex < 0)
                {
                    return string.Empty;
                }
                if (descList != null && descList.Count > nodeIndex)
                {
                    return descList[nodeIndex];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an entry only when Level hit a threshold exactly; otherwise speNode is -1 and
        /// the result is an empty string.
        /// </summary>
        public string SpeDesc
        {
            get
            {
                if (speNode < 0)
                {
                    return string.Empty;
                }
                if (speDescList != null && speDescList.Count > speNode)
                {
                    return speDescList[speNode];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the fields directly instead of going through Level. The result is a locked
        /// level-0 state with the first description selected and no special description.
        /// </summary>
        public void Init()
        {
            _level = 0;
            _lock = true;
            nodeIndex = 0;
            speNode = -1;
        }

        /// <summary>
        /// Splits on commas, so a single description cannot contain a comma. Null or empty input
        /// returns early and keeps the previous list.
        /// </summary>
        public void SetDesc(string desc)
        {
            if (string.IsNullOrEmpty(desc))
            {
                return;
            }
            string[] split = desc.Split(new char[] { ',' });
            if (split != null)
            {
                descList = new List<string>(split);
            }
        }

        /// <summary>
        /// Uses the same comma split as SetDesc. Entries line up by position with the thresholds
        /// from SetSkillNode, because SpeDesc indexes them by the matched threshold.
        /// </summary>
        public void SetSpeDesc(string desc)
        {
            if (string.IsNullOrEmpty(desc))
            {
                return;
            }
            string[] split = desc.Split(new char[] { ',' });
            if (split != null)
            {
                speDescList = new List<string>(split);
            }
        }

        /// <summary>
        /// Returns before Clear on empty input, so an empty attribute keeps any earlier thresholds.
        /// Each part is converted with UtilTools.IntParse.
        /// </summary>
        public void SetSkillNode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            string[] split = str.Split(new char[] { ',' });
            descNodeList.Clear();
            int count = split.Length;
            for (int i = 0; i < count; ++i)
            {
                descNodeList.Add(UtilTools.IntParse(split[i]));
            }
        }

        /// <summary>
        /// Returns before Clear on empty input, so earlier IDs remain. Otherwise the list is
        /// rebuilt from the comma-separated IDs in their given order.
        /// </summary>
        public void SetPassiveSkillList(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            string[] split = str.Split(new char[] { ',' });
            passiveSkillList.Clear();
            int count = split.Length;
            for (int i = 0; i < count; ++i)
            {
                passiveSkillList.Add(UtilTools.IntParse(split[i]));
            }
        }
    }

    /// <summary>
    /// Name, index, sprite and skill come from Xinfa nodes. _level and _lock are per-player state,
    /// reset by Init.
    /// </summary>
    public class XinfaInfo//心法
    {
        public string _xinfaID;
        public int _index;
        public int _level;
        public bool _lock = true;
        public string _name;
        public string _spriteName;
        public string skillID;
        public int _soulAddLvl;
        public XinfaInfo()
        {

        }

        public void Init()
        {
            _level = 0;
            _lock = true;
        }

        /// <summary>
        /// Returns true only for a learned (level above 0) and unlocked xinfa whose level is below
        /// a nonzero role level. For example, level 3 with role level 5 gives true, while role
        /// level 3 gives false.
        /// </summary>
        public bool Upgrade(int roleLv)
        {
            if (_level == 0 || roleLv == 0 || _lock)//未学习
            {
                return false;
            }
            else
            {
                if (roleLv > _level)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class WingSkill
    {
        public string id;
        public string name;
        public string desc;
        public string path;
        public WingSkill()
        {

        }
    }

    public class OfficailSkill
    {
        public string id;
        public string path;
        public OfficailSkill()
        {

        }
    }

    /// <summary>
    /// One entry per PassiveSkill or SVSPassiveSkill node. The loader sets type, index, id, name,
    /// spriteName, desc_ and maxLv, and lv is per-player state.
    /// </summary>
    public class PassiveSkill : System.IComparable
    {
        public int type;								//类型
        public int index;								//索引, 遍历列表排序
        public int id;									//id
        public string name;								//名字
        public int prevLv;								//上次等级
        public int lv;									//当前等级
        public string spriteName;						//图标名
        public string desc_;							//描述
        public int historyMaxLv;						//历史最大等级
        public int maxLv;								//最大等级
        public int _soulAddLvl;

        public void Init()
        {
            lv = 0;
        }

        /// <summary>
        /// Any level above zero counts as unlocked.
        /// </summary>
        public bool UnLock { get { return lv > 0; } }
        /// <summary>
        /// Formats the next level with "000", so lv 4 yields "005", and joins it to id through
        /// UtilTools.StringBuilder before parsing back to int. GetPassSkillUpInfoBySkillID then
        /// looks this ID up.
        /// </summary>
        public int GetPassiveSkillUpId()
        {
            int nextLv = lv + 1;
            return UtilTools.IntParse((UtilTools.StringBuilder(id, nextLv.ToString("000"))));
        }

        /// <summary>
        /// True once lv reaches maxLv. A maxLv of 0 from a missing attribute makes a fresh skill
        /// count as maxed.
        /// </summary>
        public bool Max { get { return lv >= maxLv; } }

        #region IComparable Members

        /// <summary>
        /// Orders entries ascending by the index field; equal indexes compare as 0. List.Sort is
        /// not stable, so entries with the same index can come out in any order. A non-PassiveSkill
        /// argument throws InvalidCastException.
        /// </summary>
        public int CompareTo(object other)
        {
            int comLv = ((PassiveSkill)other).index;
            if (index > comLv)
            {
                return 1;
            }
            else if (index < comLv)
            {
                return -1;
            }
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// The SKILLTYPE_ members reuse values 0 to 3, so SKILLTYPE_ACTIVE equals UNKNOWN and
    /// SKILLTYPE_PASSIVE equals NORMAL. A value comparison cannot tell the two groups apart.
    /// </summary>
    public enum SkillType
    {
        UNKNOWN = 0,
        NORMAL = 1,
        SKILL = 2,
        WING = 3,
        PET = 4,
        OFFICIAL = 5,
        GodCombSkill = 6,
        HorseSkill = 7,
        SpecialSkill = 8,
        //技能面板的页签: 主动, 被动, 一对一被动
        SKILLTYPE_ACTIVE = 0,
        SKILLTYPE_PASSIVE = 1,
        SKILLTYPE_OneOnOne = 2,
        SKILLTYPE_Count = 3,
    }

    //被动技能类型(PassiveSkill.type); ST_SVS 是一对一被动技能页签
    public enum ESkillType
    {
        ST_Default = 1,
        ST_SVS = 2,
    }

    //被动技能状态, PassivitySkillObject.UnLock: 大于0 引导亮, 大于1 图标亮
    public enum ESkillState
    {
        ST_NotAsequate = 0,             //条件不足
        ST_NotHaveEnoughEnerygy = 1,    //点数不足
        ST_LearnedButLimited = 2,       //已学但受限
        ST_Unlocked = 3,                //可升级
        ST_Max = 4,                     //满级
    }
    /// <summary>
    /// A fresh instance has lv 0 and the HP_SKILL_ID id. Reset installs a fresh instance for the
    /// player.
    /// </summary>
    public class BloodSkillData
    {
        public int lv;
        public string id = HP_SKILL_ID;
        public string photo = string.Empty;
        public string back = string.Empty;
        public string name = string.Empty;
        public BloodSkillData()
        {
            lv = 0;
        }
    }
    #endregion

    #region 成员变量

    /// <summary>
    /// Keyed by skill ID. The loader overwrites by key, so a repeated ID keeps the last Skill node.
    /// </summary>
    public Dictionary<string, SkillInfo> skillInfos = new Dictionary<string, SkillInfo>();

    /// <summary>
    /// Holds up to three IDs from NormalSkillID1, NormalSkillID2 and NormalSkillID3, in that order,
    /// skipping empty attributes. It is rebuilt on each load.
    /// </summary>
    public List<string> normalSkillInfos = new List<string>();

    /// <summary>
    /// Keyed by xinfa ID. BPromptUpGradeSkill walks it by position through mList and GetValue.
    /// </summary>
    public DictionaryEx<string, XinfaInfo> xinfaInfos = new DictionaryEx<string, XinfaInfo>();

    /// <summary>
    /// Keyed by PassiveSkill.type. Each list is sorted ascending by the index field after loading,
    /// so positions match the config's Index order.
    /// </summary>
    public DictionaryEx<int, List<PassiveSkill>> passiveSkillList = new DictionaryEx<int, List<PassiveSkill>>();

    /// <summary>
    /// Kept separate from passiveSkillList. GetPassivitySkill(int) reaches it only in one-on-one
    /// scene mode, while the GetSVSPassivitySkill overloads read it directly.
    /// </summary>
    public DictionaryEx<int, List<PassiveSkill>> SVSPassiveSkillList = new DictionaryEx<int, List<PassiveSkill>>();

    /// <summary>
    /// Maps a shortcut slot to a skill ID. Reset overwrites each existing slot with an empty string
    /// and keeps the slots themselves.
    /// </summary>
    private DictionaryEx<int, string> currentSkillIDs = new DictionaryEx<int, string>();

    private BloodSkillData bloodSkillData = new BloodSkillData();

    public Dictionary<string, HangUpSkillInfo> hangupSkillDatas = new Dictionary<string, HangUpSkillInfo>();//挂机技能设置

    public UIAtlas m_SkillAtlas;
    public UIAtlas m_CrossBossAtlas;
    public UIAtlas m_PassivityAtlas;

    private string skillAtlasName;
    private string passivityAtlasName;
    public string normalSkillID;
    public string normalSpriteName;
    public PlayerHangUpSetting hangupSetting;//玩家挂机设置
    /// <summary>
    /// Returns the field itself, so callers that change the result change the player's shortcuts.
    /// </summary>
    public DictionaryEx<int, string> ShortCutSkillList
    {
        get { return currentSkillIDs;}
    } 

    #endregion

    #region 对外方法
    /// <summary>
    /// GetBloodSkillConfig returns null for a level missing from HPSkill, so this can store null,
    /// which GetBloodSkill then passes on.
    /// </summary>
    public void SetBloodSkill(int lv)
    {
        bloodSkillData = GetBloodSkillConfig(lv);
    }

    public BloodSkillData GetBloodSkill()
    {
        return bloodSkillData;
    }
    /// <summary>
    /// Returns before any data is loaded. Only completeCallback signals that all five assets have
    /// been processed.
    /// </summary>
    public static void Init(Action completeCallback)
    {
        LoadSkillConfig(completeCallback);
    }

    #endregion

    #region 加载配置数据

    /// <summary>
    /// First stage of the load chain. Parses every Job node into its SkillData: atlas names, normal
    /// attack IDs, skills, xinfa and both passive groups.
    /// </summary>
    private static void LoadSkillConfig(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "SkillInfo"), false,
            delegate(VarStore args) 
            {
                if (args != null)
                {
                    // A missing result and a non-TextAsset result both log the same warning. In
                    // both cases the chain still moves on to the next stage.
                    var targetAsset = args[0] as TextAsset;
                    if (targetAsset != null)
                    {
                        var xml = TinyBinaryXml.TbXml.Load(targetAsset.bytes);
                        var root = xml.docNode;

                        List<TinyBinaryXml.TbXmlNode> nodes = root.GetNodes("SkillInfo/Job");
                        if (nodes != null)
                        {
                            int i = 0;
                            foreach (var node in nodes)
                            {
                                int job = node.GetIntValue("ID");

                                SkillData skillData = null;
                                if (SkillDataList.ContainsKey(job))
                                {
                                    skillData = SkillDataList[job];
                                }
                                else
                                {
                                    skillData = new SkillData();
                                    SkillDataList[job] = skillData;
                                }
								
                                skillData.skillAtlasName = node.GetStringValue("SkillAtlas");
                                skillData.passivityAtlasName = node.GetStringValue("PassivityAtlas");
								
								// Only this list is cleared per job. Skill and xinfa entries are
								// replaced by ID, and passive skills are appended to their type
								// lists.
								skillData.normalSkillInfos.Clear();
                                skillData.normalSpriteName = node.GetStringValue("NormalSpriteName");
                                // normalSkillID stays set even when empty, but the list only
                                // receives non-empty IDs.
                                skillData.normalSkillID = node.GetStringValue("NormalSkillID1");
                                if (!string.IsNullOrEmpty(skillData.normalSkillID))
                                {
                                    skillData.normalSkillInfos.Add(skillData.normalSkillID);
                                }
                                string tisNormalSkillID = node.GetStringValue("NormalSkillID2");
                                if(!string.IsNullOrEmpty(tisNormalSkillID))
                                {
                                    skillData.normalSkillInfos.Add(tisNormalSkillID);
                                }
                                string fouthNormalSkillID = node.GetStringValue("NormalSkillID3");
                                if (!string.IsNullOrEmpty(fouthNormalSkillID))
                                {
                                    skillData.normalSkillInfos.Add(fouthNormalSkillID);
                                }

                                List<TinyBinaryXml.TbXmlNode> skillNodes = node.GetNodes("Skill");
                                if (skillNodes != null)
                                {
                                    foreach (var skillNode in skillNodes)
                                    {
                                        var skillInfo = new SkillInfo();
                                        skillInfo._skillID = skillNode.GetStringValue("ID");
                                        skillInfo._name = TextManager.GetString(skillNode.GetStringValue("Name"));
                                        skillInfo._xinfaID = skillNode.GetStringValue("Xinfa");
                                        skillInfo._spriteName = skillNode.GetStringValue("SpriteName");
                                        skillInfo.SetDesc(skillNode.GetStringValue("Desc"));
                                        skillInfo.SetSkillNode(skillNode.GetStringValue("SkillNode"));
                                        skillInfo.SetSpeDesc(skillNode.GetStringValue("SpeDesc"));
                                        skillInfo._delay = skillNode.GetFloatValue("Delay", 1.0F);
                                        skillInfo.SetPassiveSkillList(skillNode.GetStringValue("PassiveSkill"));
                                        skillData.skillInfos[skillInfo._skillID] = skillInfo;
                                    }
                                }

                                List<TinyBinaryXml.TbXmlNode> xinfaNodes = node.GetNodes("Xinfa");
                                if (xinfaNodes != null)
                                {
                                    foreach (var xinfaNode in xinfaNodes)
                                    {
                                        var xinfaInfo = new XinfaInfo();
                                        xinfaInfo._xinfaID = xinfaNode.GetStringValue("ID");
                                        xinfaInfo._name = TextManager.GetString(xinfaNode.GetStringValue("Name"));
                                        xinfaInfo._index = xinfaNode.GetIntValue("Index");
                                        xinfaInfo._spriteName = xinfaNode.GetStringValue("SpriteName");
                                        xinfaInfo.skillID = xinfaNode.GetStringValue("Skill");
                                        skillData.xinfaInfos[xinfaInfo._xinfaID] = xinfaInfo;
                                    }
                                }

                                List<TinyBinaryXml.TbXmlNode> passivityNodes = node.GetNodes("PassiveSkill");
                                if (passivityNodes != null)
                                {
                                    foreach (var passivityNode in passivityNodes)
                                    {
                                        var passivityInfo = new PassiveSkill();
                                        passivityInfo.type = passivityNode.GetIntValue("Type");
                                        passivityInfo.index = passivityNode.GetIntValue("Index");
                                        passivityInfo.id = passivityNode.GetIntValue("ID");
                                        passivityInfo.name = TextManager.GetString(passivityNode.GetStringValue("Name"));
                                        passivityInfo.spriteName = passivityNode.GetStringValue("SpriteName");
                                        passivityInfo.desc_ = passivityNode.GetStringValue("Desc");
                                        passivityInfo.maxLv = passivityNode.GetIntValue("MaxLv");
                                        // Groups passive skills by Type, creating the list the
                                        // first time a type appears.
                                        if (skillData.passiveSkillList.ContainsKey(passivityInfo.type))
                                        {
                                            skillData.passiveSkillList[passivityInfo.type].Add(passivityInfo);
                                        }
                                        else
                                        {
                                            skillData.passiveSkillList[passivityInfo.type] = new List<PassiveSkill>();
                                            skillData.passiveSkillList[passivityInfo.type].Add(passivityInfo);
                                        }
                                    }
                                    // Sorts every type list of this job with
                                    // PassiveSkill.CompareTo. This gives GetPassivitySkill(type,
                                    // index) its positional order.
                                    foreach (var value in skillData.passiveSkillList.Values)
                                    {
                                        if (value != null)
                                        {
                                            value.Sort();
                                        }
                                    }
                                }

                                var svsPassivityNodes = node.GetNodes("SVSPassiveSkill");
                                if (svsPassivityNodes != null)
                                {
                                    foreach (var passivityNode in svsPassivityNodes)
                                    {
                                        var passivityInfo = new PassiveSkill();
                                        passivityInfo.type = passivityNode.GetIntValue("Type");
                                        passivityInfo.index = passivityNode.GetIntValue("Index");
                                        passivityInfo.id = passivityNode.GetIntValue("ID");
                                        passivityInfo.name = TextManager.GetString(passivityNode.GetStringValue("Name"));
                                        passivityInfo.spriteName = passivityNode.GetStringValue("SpriteName");
                                        passivityInfo.desc_ = passivityNode.GetStringValue("Desc");
                                        passivityInfo.maxLv = passivityNode.GetIntValue("MaxLv");
                                        if (skillData.SVSPassiveSkillList.ContainsKey(passivityInfo.type))
                                        {
                                            skillData.SVSPassiveSkillList[passivityInfo.type].Add(passivityInfo);
                                        }
                                        else
                                        {
                                            skillData.SVSPassiveSkillList[passivityInfo.type] = new List<PassiveSkill>();
                                            skillData.SVSPassiveSkillList[passivityInfo.type].Add(passivityInfo);
                                        }
                                    }
                                    // Same ordering step for the one-on-one group, so
                                    // GetSVSPassivitySkill(type, index) also indexes by ascending
                                    // Index.
                                    foreach (var value in skillData.SVSPassiveSkillList.Values)
                                    {
                                        if (value != null)
                                        {
                                            value.Sort();
                                        }
                                    }
                                }
                                i++;
                            }
                        }
                    }
                    else
                    {
                        LogSystem.LogWarning("Config error , not found SkillInfo!");
                    }
                    // The asset is released once it has been parsed. The parsed values remain in
                    // the SkillData objects.
                    ResourceManager.UnloadAsset(args);
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found SkillInfo!");
                }
                // The next stage runs whether or not this stage found its asset.
                LoadSkillHangupConfig(completeCallback);
            }, null);
    }

    /// <summary>
    /// Second stage. Fills each job's hangup distances and timers and adds one HangUpSkillInfo per
    /// Skill node, keyed by ID, so a repeated ID keeps the last node.
    /// </summary>
    private static void LoadSkillHangupConfig(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "AI_SkillSetting"), false,
            delegate(VarStore args)
            {
                if (args != null)
                {
                    var targetAsset = args[0] as TextAsset;
                    if (targetAsset != null)
                    {
                        var xml = TinyBinaryXml.TbXml.Load(targetAsset.bytes);
                        var root = xml.docNode;

                        List<TinyBinaryXml.TbXmlNode> nodes = root.GetNodes("Object/Job");
                        if (nodes != null)
                        {
                            int i = 0;
                            foreach (var node in nodes)
                            {
                                int job = node.GetIntValue("ID");

                                SkillData skillData = null;
                                if (SkillDataList.ContainsKey(job))
                                {
                                    skillData = SkillDataList[job];
                                }
                                else
                                {
                                    skillData = new SkillData();
                                    SkillDataList[job] = skillData;
                                }

                                // hangupSetting is a struct field on a class instance, so these
                                // assignments change the stored value in place.
                                skillData.hangupSetting.FindingDis = node.GetFloatValue("FindingDis");
                                skillData.hangupSetting.OutSightDis = node.GetFloatValue("OutSightDis");
                                skillData.hangupSetting.AttackDis = node.GetFloatValue("AttackDis");
                                skillData.hangupSetting.SprintDis = node.GetFloatValue("SprintDis");

                                skillData.hangupSetting.Idle_Timer = node.GetFloatValue("Idle");
                                skillData.hangupSetting.Move_Timer = node.GetFloatValue("Move");
                                skillData.hangupSetting.Finding_Timer = node.GetFloatValue("Finding");
                                skillData.hangupSetting.Fight_Timer = node.GetFloatValue("Fight");
                                skillData.hangupSetting.Sleep_Timer = node.GetFloatValue("Sleep");

                                List<TinyBinaryXml.TbXmlNode> skillHangupNodes = node.GetNodes("Skill");
                                // A Job without Skill nodes adds no hangup skills.
                                if (skillHangupNodes != null)
                                {
                                    foreach (var skillHangupNode in skillHangupNodes)
                                    {
                                        var skillHangupInfo = new HangUpSkillInfo();
                                        skillHangupInfo.id = skillHangupNode.GetStringValue("ID");
                                        skillData.hangupSkillDatas[skillHangupInfo.id] = skillHangupInfo;
                                    }
                                }
                                i++;
                            }
                        }
                    }

                    ResourceManager.UnloadAsset(args);
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found AI_SkillSetting!");
                }
                // Continues the chain; this call leads straight on to the OfficialSkill stage.
                LoadXinfaGradeUpConfig(completeCallback);
            }, null);
    }

    /// <summary>
    /// Adds no stage of its own and forwards to LoadOfficialSkillConfig with the same callback.
    /// </summary>
    private static void LoadXinfaGradeUpConfig(Action completeCallback)
    {
        LoadOfficialSkillConfig(completeCallback);
    }

    private static void LoadPassiveSkillGradeUpConfig(Action completeCallback)
    {
    }

    /// <summary>
    /// Third stage. Fills the shared officialList with id and path from each Property node.
    /// </summary>
    private static void LoadOfficialSkillConfig(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "OfficialSkill"), false,
            delegate (VarStore args) 
            {
                if (args != null)
                {
                    var targetAsset = args[0] as TextAsset;
                    if (targetAsset != null)
                    {
                        // Clearing happens only when the asset loaded, so a failed load keeps the
                        // entries from an earlier run.
                        officialList.Clear();
                        var xml = TinyBinaryXml.TbXml.Load(targetAsset.bytes);
                        var root = xml.docNode;

                        List<TinyBinaryXml.TbXmlNode> nodes = root.GetNodes("Object/Property");
                        if (nodes != null)
                        {
                            foreach (var node in nodes)
                            {
                                var skillInfo = new OfficailSkill();
                                skillInfo.id = node.GetStringValue("ID");
                                skillInfo.path = node.GetStringValue("Path");
                                officialList[skillInfo.id] = skillInfo;
                            }
                        }
                    }
                    ResourceManager.UnloadAsset(args);
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found OfficialSkill!");
                }
                LoadWengSkillConfig(completeCallback);
            }, null);
    }

    /// <summary>
    /// Fourth stage. Fills the shared wingSkillList by ID. Name is stored as read and is not passed
    /// through TextManager as the other loaders' names are.
    /// </summary>
    private static void LoadWengSkillConfig(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "WingSkill"), false,
            delegate (VarStore args) 
            {
                if (args != null)
                {
                    var targetAsset = args[0] as TextAsset;
                    if (targetAsset != null)
                    {
                        wingSkillList.Clear();
                        var xml = TinyBinaryXml.TbXml.Load(targetAsset.bytes);
                        var root = xml.docNode;

                        List<TinyBinaryXml.TbXmlNode> nodes = root.GetNodes("Object/Property");
                        if (nodes != null)
                        {
                            foreach (var node in nodes)
                            {
                                var skillInfo = new WingSkill();
                                skillInfo.id = node.GetStringValue("ID");
                                skillInfo.name = node.GetStringValue("Name");
                                skillInfo.path = node.GetStringValue("Path");
                                wingSkillList[skillInfo.id] = skillInfo;
                            }
                        }
                    }
                    ResourceManager.UnloadAsset(args);
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found WingSkill!");
                }
                LoadBloodSkillConfig(completeCallback);
            }, null);
    }

    /// <summary>
    /// Final stage. Fills bloodSkillList by Lv with a localized name and the photo and back
    /// strings.
    /// </summary>
    private static void LoadBloodSkillConfig(Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "HPSkill"), false,
            delegate (VarStore args) 
            {
                if (args != null)
                {
                    var targetAsset = args[0] as TextAsset;
                    if (targetAsset != null)
                    {
                        bloodSkillList.Clear();
                        var xml = TinyBinaryXml.TbXml.Load(targetAsset.bytes);
                        var root = xml.docNode;

                        List<TinyBinaryXml.TbXmlNode> nodes = root.GetNodes("Object/Property");
                        if (nodes != null)
                        {
                            foreach (var node in nodes)
                            {
                                var skillInfo = new BloodSkillData();
                                skillInfo.lv = node.GetIntValue("Lv");
                                skillInfo.photo = node.GetStringValue("Photo");
                                skillInfo.name = TextManager.GetString(node.GetStringValue("Name"));
                                skillInfo.back = node.GetStringValue("Back");
                                bloodSkillList[skillInfo.lv] = skillInfo;
                            }
                        }
                    }
                    ResourceManager.UnloadAsset(args);
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found HPSkill!");
                }
                // The only place completeCallback runs. A null callback is skipped.
                if (completeCallback != null) completeCallback();
            }, null);
    }
    #endregion

    #region 内部方法
    /// <summary>
    /// Returns per-player state to defaults for the job that InitData selected. Config-derived
    /// fields such as descriptions, thresholds and passive groupings are left alone.
    /// </summary>
    private void Reset()
    {
        foreach (var iter in skillInfos)
        {
            iter.Value.Init();
        }
        foreach (var iter in xinfaInfos)
        {
            iter.Value.Init();
        }
        // Walks the slot keys by position through mList and blanks each value.
        for (int i = 0; i < currentSkillIDs.Count; ++i)
        {
            currentSkillIDs[currentSkillIDs.mList[i]] = string.Empty;
        }


        foreach (var value in  passiveSkillList.Values)
        {
            if (value != null)
            {
                int count = value.Count;
                for (int i = 0; i < count; ++i)
                {
                    value[i].Init();
                }
            }
        }

        foreach (var value in SVSPassiveSkillList.Values)
        {
            if (value != null)
            {
                int count = value.Count;
                for (int i = 0; i < count; ++i)
                {
                    value[i].Init();
                }
            }
        }

        foreach (var iter in hangupSkillDatas)
        {
            iter.Value.Reset();
        }

        bloodSkillData = new BloodSkillData();
        // Atlases load asynchronously and only while the field is null, so an atlas loaded once is
        // kept across later resets. Until the callback runs, the field stays null. The names come
        // from this job's SkillAtlas and PassivityAtlas attributes.
        if (m_SkillAtlas == null)
        {
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIAtlas, skillAtlasName),
            delegate(VarStore objs)
            {
                var obj = objs[0] as GameObject;
                if (obj != null)
                {
                    m_SkillAtlas = obj.GetComponent<UIAtlas>();
                }

                ResourceManager.UnloadAsset(objs);
            }, null);  
        }

        if (m_PassivityAtlas == null)
        {
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIAtlas, passivityAtlasName),
            delegate(VarStore objs)
            {
                var obj = objs[0] as GameObject;
                if (obj != null)
                {
                    m_PassivityAtlas = obj.GetComponent<UIAtlas>();
                }
                ResourceManager.UnloadAsset(objs);
            }, null);  
        }
    }

    /// <summary>
    /// Reads the current player's Resource property, maps it to a model's job, and makes that job's
    /// SkillData current before resetting it. If the property or model is missing, currentData
    /// keeps its earlier value.
    /// </summary>
    public static void InitData()
    {
        ZenvaLor.Interface.IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

        string skinName = string.Empty;
        if (player.QueryPropString("Resource", ref skinName))
        {
            var modelInfo = RoleConfigManager.GetModelInfo(skinName);
            if (modelInfo != null)
            {
                var jig = modelInfo.iJob;
                // The dictionary indexer throws KeyNotFoundException if SkillInfo and
                // AI_SkillSetting defined no Job with this ID.
                currentData = SkillDataList[jig];
                currentData.Reset();
            }
        }
    }

    /// <summary>
    /// Resolves a skill to its xinfa through the skill's _xinfaID. Returns null when either lookup
    /// misses.
    /// </summary>
    public static XinfaInfo GetXinFa(string skillID)
    {
        SkillInfo skillInfo = null;
        if (currentData.skillInfos.TryGetValue(skillID, out skillInfo))
        {
            string xinfaId = skillInfo._xinfaID;
            XinfaInfo xinfoInfo = null;
            if (currentData.xinfaInfos.TryGetValue(xinfaId, out xinfoInfo))
            {
                return xinfoInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans values in enumeration order and returns the first xinfa whose _index matches, or null
    /// if none does.
    /// </summary>
    public static XinfaInfo GetXinFa(int index)
    {
        foreach (var iter in currentData.xinfaInfos.Values)
        {
            if (iter._index == index)
            {
                return iter;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when the skill or its xinfa is unknown; otherwise returns the xinfa's zero-based
    /// _index.
    /// </summary>
    public static int GetXinfaIndex(string skillID)
    {
        XinfaInfo xinfaInfo = GetXinFa(skillID);
        if (xinfaInfo == null)
        {
            return -1;
        }
        return xinfaInfo._index;
    }

    /// <summary>
    /// Checks only the IDs read from NormalSkillID1 to NormalSkillID3, so a job with none of them
    /// returns false.
    /// </summary>
    public static bool ContainsNormolSkillInfo(string id)
    {
        if (currentData.normalSkillInfos == null) return false;
        if(currentData.normalSkillInfos.Contains(id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Null or empty IDs return null before the dictionary is touched.
    /// </summary>
    public static SkillInfo GetSkillInfo(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        SkillInfo ret = null;
        currentData.skillInfos.TryGetValue(id, out ret);
        return ret;
    }

    /// <summary>
    /// Returns the first skill in dictionary enumeration order whose passive list contains the ID,
    /// or null if none does.
    /// </summary>
    public static SkillInfo GetSkillInfoByPassivityId(int id)
    {
        foreach (var iter in currentData.skillInfos.Values)
        {
            if (iter != null)
            {
                int count = iter.passiveSkillList.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (iter.passiveSkillList[i] == id)
                    {
                        return iter;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the skill's own list, so changes made by the caller affect the stored SkillInfo.
    /// </summary>
    public static List<int> GetPassiveSkillList(string id)
    {
        SkillInfo skill = GetSkillInfo(id);
        if (skill == null)
        {
            return null;
        }

        return skill.passiveSkillList;
    }

    public static XinfaInfo GetXinfaInfo(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        XinfaInfo ret = null;
        currentData.xinfaInfos.TryGetValue(id, out ret);
        return ret;
    }

    public static string GetShortCutSkill(int index)
    {
        string str = string.Empty;
        currentData.currentSkillIDs.TryGetValue(index, out str);
        return str;
    }
    public static void SetShortCutSkillList(int index, string id)
    {
        currentData.currentSkillIDs[index] = id;
    }
    /// <summary>
    /// Compares each slot's skill ID against id and returns the position i in mList, not the slot
    /// key read from mList[i]. Returns -1 when nothing matches or no data is current.
    /// </summary>
    public static int GetShortCutSkillIndexByID(string id)
    {
        if (currentData == null)
        {
            return -1;
        }
        int size = currentData.currentSkillIDs.Count;
        for (int i = 0; i < size; ++i)
        {
            if (currentData.currentSkillIDs[currentData.currentSkillIDs.mList[i]] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public static DictionaryEx<int, string> GetShortCutSkillList() 
    {
        if (currentData == null)
        {
            return null;
        }
        return currentData.currentSkillIDs;
    }

    public static WingSkill GetWingSkill(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        WingSkill ret = null;
        wingSkillList.TryGetValue(id, out ret);
        return ret;
    }

    public static OfficailSkill GetOfficialSkill(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        OfficailSkill ret = null;
        officialList.TryGetValue(id, out ret);
        return ret;
    }

    /// <summary>
    /// 根据所在索引可以得到技能类型
    /// </summary>
    public static SkillType GetSkillTypeByIndex(int index)
    {
        // For example, index 0 gives NORMAL, index 3 gives SKILL, index 5 gives WING and index 10
        // gives SpecialSkill. Index 11 and above, like negative indexes, give UNKNOWN.
        if (index < 0)
        {
            return SkillType.UNKNOWN;
        }
        if (index < SKILL_START_INDEX)
        {
            return SkillType.NORMAL;
        }
        if (index < SKILL_END_INDEX)
        {
            return SkillType.SKILL;
        }
        if (index < WING_END_INDEX)
        {
            return SkillType.WING;
        }
        if (index < PET_END_INDEX)
        {
            return SkillType.PET;
        }
        if (index < OFFICIAL_END_INDEX)
        {
            return SkillType.OFFICIAL;
        }
        if (index < God_END_INDEX)
        {
            return SkillType.GodCombSkill;
        }
        if(index < Horse_END_INDEX)
        {
            return SkillType.HorseSkill;
        }
        if (index < Special_END_INDEX){ 
            return SkillType.SpecialSkill;
        }

        return SkillType.UNKNOWN;
    }

    //可以根据索引和等级得到提升所需要的消耗
    public static XinFaUpGradeInfo GetXinfaUpGradeInfo(int index, int lv)
    {
        // The cast yields null if the config is missing or of another type; the method then logs
        // and returns null.
        XinFaUpGradeInfoList xcl = ConfigManager.GetVoList(ResourceDefine.XMLPATH_CITTA_LEVEL_COST_CONFIG) as XinFaUpGradeInfoList;
        if (xcl != null)
        {
            var list = xcl.list;
            if (list != null)
            {
                // Cost rows use a one-based index and store the target level. Index 0 at level 3
                // therefore looks for index 1 with lv 4, and the warning logs the incremented
                // index.
                index++;
                lv++;
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].index == index && list[i].lv == lv)
                    {
                        return list[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("SkillData::GetXinfaUpGradeInfo Error : index = ", index);
        return null;
    }

    /// <summary>
    /// Searches the normal passive groups first. An ID present in both groups returns the normal
    /// entry.
    /// </summary>
    public static PassiveSkill GetPassivitySkill(int id)
    {
        if (currentData == null)
        {
            return null;
        }
        int size = currentData.passiveSkillList.Count;
        for (int i = 0; i < size; ++i)
        {
            if (currentData.passiveSkillList[currentData.passiveSkillList.mList[i]] != null)
            {
                for (int j = currentData.passiveSkillList[currentData.passiveSkillList.mList[i]].Count, val = 0; val < j; ++val)
                {
                    if (currentData.passiveSkillList[currentData.passiveSkillList.mList[i]][val] != null && id == currentData.passiveSkillList[currentData.passiveSkillList.mList[i]][val].id)
                    {
                        return currentData.passiveSkillList[currentData.passiveSkillList.mList[i]][val];
                    }
                }
            }
        }

        // The one-on-one group is searched only when the scene mode is OneOnOne; in any other mode
        // an ID found only there yields null.
        var count = NationData.GetSceneMode();
        if (count != SceneMode.OneOnOne) return null;

        size = currentData.SVSPassiveSkillList.Count;
        for (int i = 0; i < size; ++i)
        {
            if (currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]] != null)
            {
                for (int j = currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]].Count, val = 0; val < j; ++val)
                {
                    if (currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]][val] != null && id == currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]][val].id)
                    {
                        return currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]][val];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the one-on-one group, whatever the scene mode.
    /// </summary>
    public static PassiveSkill GetSVSPassivitySkill(int id)
    {
        if (currentData == null) return null;

        int size = currentData.SVSPassiveSkillList.Count;
        for (int i = 0; i < size; ++i)
        {
            if (currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]] != null)
            {
                for (int j = currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]].Count, val = 0; val < j; ++val)
                {
                    if (currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]][val] != null && id == currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]][val].id)
                    {
                        return currentData.SVSPassiveSkillList[currentData.SVSPassiveSkillList.mList[i]][val];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// index is a position in the sorted list, not the PassiveSkill.index field. It must be
    /// non-negative, because a negative value passes the Count check and the list indexer throws.
    /// </summary>
    public static PassiveSkill GetPassivitySkill(int type, int index)
    {
        if (currentData.passiveSkillList.ContainsKey(type))
        {
            if (currentData.passiveSkillList[type].Count > index)
            {
                return currentData.passiveSkillList[type][index];
            }
        }
        return null;
    }

    /// <summary>
    /// Same positional lookup over the one-on-one group. The type must be present, or the method
    /// returns null.
    /// </summary>
    public static PassiveSkill GetSVSPassivitySkill(int type, int index)
    {
        if (currentData.SVSPassiveSkillList.ContainsKey(type))
        {
            if (currentData.SVSPassiveSkillList[type].Count > index)
            {
                return currentData.SVSPassiveSkillList[type][index];
            }
        }
        return null;
    }

    /// <summary>
    /// 可以根据id和等级得到提升所需要的消耗
    /// </summary>
    public static PassiveSkillGradeInfo GetPassivitySkillGradeInfo(int id)
    {
        // Goes through GetPassivitySkill(int), so a one-on-one ID resolves only in OneOnOne scene
        // mode.
        PassiveSkill skill = GetPassivitySkill(id);
        return GetPassivitySkillGradeInfo(skill);
    }

    public static PassiveSkillGradeInfo GetPassivitySkillGradeInfo(PassiveSkill skill)
    {
        if (skill == null)
        {
            return null;
        }
        // The upgrade row is for the skill's next level: a skill at lv 4 looks up the row built
        // with "005".
        int skillUpID = skill.GetPassiveSkillUpId();
        return GetPassSkillUpInfoBySkillID(skillUpID);
    }

    public static PassiveSkillGradeInfo GetPassivitySkillGradeInfo(int id, int lv)
    {
        // Uses lv as given, without adding one as the PassiveSkill overload does. For example, lv
        // 4 looks up the row built with "004".
        int skillUpId = UtilTools.IntParse(UtilTools.StringBuilder(id, lv.ToString("000")));
        return GetPassSkillUpInfoBySkillID(skillUpId);
    }

    public static PassiveSkillGradeInfo GetPassSkillUpInfoBySkillID(int skillUpID)
    {
        // Searches linearly for the first row with a matching ID. Returns null when the config or
        // its list is missing or no row matches.
        PassiveSkillGradeInfoList xcl = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PASSIVE_SKILL) as PassiveSkillGradeInfoList;
        if (xcl != null)
        {
            PassiveSkillGradeInfo[] list = xcl.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].id == skillUpID)
                    {
                        return list[i];
                    }
                }
            }
        }
        return null;
    }

    public static BloodSkillData GetBloodSkillConfig(int lv)
    {
        if (bloodSkillList == null)
        {
            return null;
        }

        BloodSkillData ret = null;
        // Returns null when the level was absent from HPSkill.
        bloodSkillList.TryGetValue(lv, out ret);
        return ret;
    }
    /// <summary>
    /// Returns true as soon as any unlocked xinfa below level lv has an upgrade cost the player can
    /// pay. Returns false when no data is current.
    /// </summary>
    public static bool BPromptUpGradeSkill(int lv)
    {
        if (currentData == null)
        {
            return false;
        }
        for(int i = 0; i < currentData.xinfaInfos.mList.Count; ++i)
        {
            SkillData.XinfaInfo xinfaInfo = currentData.xinfaInfos.GetValue(i);
            if (xinfaInfo != null && (!xinfaInfo._lock) && (xinfaInfo._level < lv))
			{
			     XinFaUpGradeInfo xinfaUpInfo = GetXinfaUpGradeInfo(xinfaInfo);
				 // A missing cost row ends the whole check with false, even if a later xinfa would
				 // qualify.
				 if (xinfaUpInfo == null) return false;
				 // capitalType 0 is paid from MGold and any other value from MIngot, each compared
				 // with at least capitalAmount.
				 if (xinfaUpInfo.capitalType == 0)
				 {
					if (Instance.Get<MoneyData>().MGold >= xinfaUpInfo.capitalAmount)
					{
						return true;
					}
				 }
				 else
				 {
					 if(Instance.Get<MoneyData>().MIngot >= xinfaUpInfo.capitalAmount)
					 {
						 return true;
					 }
				 }
			}
        }
        return false;
    }

    //心法升级所需要的消耗
    public static XinFaUpGradeInfo GetXinfaUpGradeInfo(SkillData.XinfaInfo info)
    {
        // Passes the zero-based _index and the current _level. The other overload adds one to both
        // to reach the next-level cost row.
        if (info == null)
        {
            return null;
        }
        return GetXinfaUpGradeInfo(info._index, info._level);
    }
    #endregion
}
