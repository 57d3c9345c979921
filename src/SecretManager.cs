/*
 * Classifies scenes by looking the scene ID up in the NPC scene list held by ConfigManager. Each
 * row carries an integer type and sub type that are cast to SecretType and SubType. The
 * current-scene properties read GameSceneManager.sceneID and repeat that lookup on every access.
 * The list getters filter rows of one type and sort them by minimum level. EnterSecretScene opens
 * the entry panel matching the target row's type and passes a SecretParam with the target scene
 * and shown level band.
 */
using System.Collections.Generic;

public class SecretManager
{
    //静态只读属性
    public static SecretType GetCurSecretType
    {
        get
        {
            // A scene with no row, including scene ID 0, yields NONE.
            int sceneId = GameSceneManager.sceneID;
            SecretItemVo data = GetDataBySceneId(sceneId);
            if (data != null)
            {
                return (SecretType)data.type;
            }
            return SecretType.NONE;
        }
    }

    public static bool CheckIsSecretScene()
    {
        // True for types 1, 2, 4, 5, 6 and 7; TEAMWORK and every type from 8 up count as not
        // secret. Each operand re-reads the property, so a non-secret scene scans the config list
        // six times.
        return GetCurSecretType == SecretType.ALONE
            || GetCurSecretType == SecretType.ALONE_ELITE
            || GetCurSecretType == SecretType.AWARD_CANGBIN
            || GetCurSecretType == SecretType.PET
            || GetCurSecretType == SecretType.AWARD_NAJIN
            || GetCurSecretType == SecretType.AWARD_NIBAO;
    }

    public static SubType GetCurSecretSubType
    {
        get
        {
            int sceneId = GameSceneManager.sceneID;
            return CheckIsOpenMode(sceneId);
        }
    }

    /// <summary>
    /// 开放内容类型总库 1开放玩法 2藏宝阁 3组队副本 4仙宠神域
    /// </summary>
    public enum SecretType
    {
        /// <summary>
        /// 无效类型
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 个人副本类型
        /// </summary>
        ALONE = 1,
        /// <summary>
        /// 藏宝阁副本类型
        /// </summary>
        AWARD_CANGBIN = 2,
        /// <summary>
        /// 组队副本类型
        /// </summary>
        TEAMWORK = 3,
        /// <summary>
        /// 神域副本类型
        /// </summary>
        PET = 4,
        /// <summary>
        /// 拿劲副本类型
        /// </summary>
        AWARD_NAJIN = 5,
        /// <summary>
        /// 你报副本类型
        /// </summary>
        AWARD_NIBAO = 6,
        /// <summary>
        /// 高级个人副本
        /// </summary>
        ALONE_ELITE = 7,

        /// <summary>
        /// 天界试炼
        /// </summary>
        WORLD_TOWER = 8,
        /// <summary>
        /// 限时精英
        /// </summary>
        Limit_Pet = 9,
        /// <summary>
        /// 讨伐(挑战怪物)
        /// </summary>
        MONSTER_CHALLENGE = 10,
        /// <summary>
        /// 活动-庄园战
        /// </summary>
        MANOR_WAR = 11,
        /// <summary>
        /// 决斗
        /// </summary>
        OneOnOne = 12,
        /// <summary>
        /// 地图赛
        /// </summary>
        MapMatch = 14,
        /// <summary>
        /// The secret kinds the secret list items (SecretItem) tell apart beside the above: the
        /// star-rated 福地 award and 地狱 secrets, and the 积分战, 集宝 and 经验 secrets.
        /// </summary>
        AWARD_FUDI = 15,
        HELL = 16,
        SCORE_FIGHT = 17,
        JIBAO = 18,
        EXPERIENCE = 19,
    }

    /// <summary>
    /// 模式类型 0开放 1双屏
    /// </summary>
    public enum SubType
    {
        /// <summary>
        /// CheckIsOpenMode returns NONE when the scene has no row.
        /// </summary>
        NONE = -1,
        OPEN = 0,
        SCREEN = 1,
    }

    private static int Compare_Index(SecretItemVo a, SecretItemVo b)
    {
        // Null entries compare equal to anything; otherwise rows sort ascending by minLevel.
        // List.Sort is not stable, so rows with equal minLevel can come back in any order.
        if (a == null || b == null)
            return 0;

        if (a.minLevel > b.minLevel)
        {
            return 1;
        }
        else if(a.minLevel < b.minLevel)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public static List<SecretItemVo> GetSecretListLevel(SecretType type, int min, int max)
    {
        SecretItemVoList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NPC_SCENE) as SecretItemVoList;
        if (null != list)
        {
            SecretItemVo[] infos = list.list;

            List<SecretItemVo> resList = new List<SecretItemVo>();
            for (int i = 0; i < infos.Length; i++)
            {
                // Keeps rows whose shown level band lies inside [min, max]. With min 30 and max
                // 60, a row shown for 30 to 50 passes and one shown for 20 to 50 fails. Filtering
                // uses showMinLevel and showMaxLevel, while sorting uses minLevel.
                if (infos[i].type == (int)type && infos[i].showMinLevel >= min && infos[i].showMaxLevel <= max)
                    resList.Add(infos[i]);
            }

            resList.Sort(Compare_Index);

            return resList;
        }
        // A missing config list gives null, while a list with no matching row gives an empty list.
        LogSystem.LogWarning("SecretManager::GetSecretListLevel Error : type = ", type);
        return null;
    }

    public static List<SecretItemVo> GetSecretList(SecretType type)
    {
        SecretItemVoList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NPC_SCENE) as SecretItemVoList;
        if (null != list)
        {
            SecretItemVo[] infos = list.list;

            List<SecretItemVo> resList = new List<SecretItemVo>();
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].type == (int)type)
                    resList.Add(infos[i]);
            }

            resList.Sort(Compare_Index);

            return resList;
        }
        LogSystem.LogWarning("SecretManager::GetSecretList Error : type = ", type);
        return null;
    }

    //进入随机副本场景
    public static bool EnterSecretScene(int sceneId)
    {
        SecretItemVo data = GetDataBySceneId(sceneId);

        // The pet panels are closed before any check, so they close even when the method then
        // returns false.
        if (GUIManager.HasView<PetPanel>())
        {
            GUIManager.DestroyView<PetPanel>();
        }
        if (GUIManager.HasView<PetTrainPanel>())
        {
            GUIManager.DestroyView<PetTrainPanel>();
        }

        // Entry is refused while the current scene is already secret or when the target has no
        // row. Types 2, 5 and 6 open the award panel, 1 and 7 the screen panel, and 4 the pet
        // panel. A panel already running is left as is, and other types open nothing but still
        // return true.
        if (!CheckIsSecretScene() && null != data)
        {
            SecretParam param = new SecretParam();
            param.targetSceneId = sceneId;
            param.minLevel = data.showMinLevel;
            param.maxLevel = data.showMaxLevel;
            if (data.type == 2 || data.type == 5 || data.type == 6)
            {
                SecretAwardEnterPanel SAwardEnter = GUIManager.GetViewRuning<SecretAwardEnterPanel>("SecretAwardEnterPanel");
                if (null == SAwardEnter)
                {
                    param.type = (SecretType)data.type;
                    GUIManager.ShowView<SecretAwardEnterPanel>(param);
                }
            }
            else if (data.type == 1 || data.type == 7)
            {
                SecretScreenEnterPanel screenEnter = GUIManager.GetViewRuning<SecretScreenEnterPanel>("SecretScreenEnterPanel");
                if (null == screenEnter)
                {
                    param.type = (SecretType)data.type;
                    GUIManager.ShowView<SecretScreenEnterPanel>(param);
                }
            }
            else if (data.type == 4)
            {
                SecretPetEnterPanel petEnter = GUIManager.GetViewRuning<SecretPetEnterPanel>("SecretPetEnterPanel");
                if (null == petEnter)
                {
                    GUIManager.ShowView<SecretPetEnterPanel>(param);
                }
            }
            return true;
        }
        return false;
    }

    //查询场景 是否开放双屏模式
    public static SubType CheckIsOpenMode(int sceneId)
    {
        SecretItemVo data = GetDataBySceneId(sceneId);
        if (data != null)
        {
            // The integer sub type is cast as is, so 0 is OPEN and 1 is SCREEN.
            return (SubType)data.subType;
        }
        return SubType.NONE;
    }

    public static SecretItemVo GetDataBySceneId(int sceneId)
    {
        // Scene ID 0 is treated as no scene and skips the scan. Otherwise the first row with that
        // scene ID wins.
        if (sceneId == 0)
            return null;

        SecretItemVoList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NPC_SCENE) as SecretItemVoList;
        if (null != list)
        {
            SecretItemVo[] infos = list.list;
            if (null != infos)
            {
                for (int i = 0; i < infos.Length; i++)
                {
                    if (infos[i].sceneId == sceneId)
                        return infos[i];
                }
            }
        }
        return null;
    }
}

/// <summary>
/// Built by EnterSecretScene and passed to ShowView. Its level fields come from the row's
/// showMinLevel and showMaxLevel.
/// </summary>
public class SecretParam
{
    //进入场景
    public int targetSceneId;
    //类型
    public SecretManager.SecretType type;
    //最大限制等级
    public int maxLevel;
    //最小限制的等级
    public int minLevel;
} 
