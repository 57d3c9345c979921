/*
 * Loads two binary XML tables into dictionaries and serves lookups by key and level.
 * InitBuildingTech reads each Object/Property node as one skill keyed by its ID, holding a map
 * from level to that level's costs, icon, texts and unlock requirement. InitTechPoint reads each
 * node as one level with its difference to the next. Each loader clears its dictionary first, so
 * calling it again replaces the whole table, and a repeated key keeps the later node. Lookups
 * return null when the key or level is absent.
 */
using System.Collections.Generic;

public class GuildLibCfgManager
{
    /// <summary>
    /// Outer key is the Property's ID string, inner key the Skill level; it is public, so callers
    /// can read it directly as well.
    /// </summary>
    public Dictionary<string, Dictionary<int, LibrarySpavilionConfigInfo>> librarySpavilionConfigDataDic = 
        new Dictionary<string, Dictionary<int, LibrarySpavilionConfigInfo>>();
    private Dictionary<int, LibrarySpavilionTechPoint> techPointDic = new Dictionary<int, LibrarySpavilionTechPoint>();
    /// <summary>
    /// The -1 and empty defaults never reach the tables, because InitBuildingTech assigns every
    /// field from the node.
    /// </summary>
    public class LibrarySpavilionConfigInfo
    {
        /// <summary>
        /// 当前藏经楼等级
        /// </summary>
        public int Level = -1;

        /// <summary>
        /// 图标名称
        /// </summary>
        public string IconName = string.Empty;

        /// <summary>
        /// 藏经楼技能名称
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// 藏经楼技能升级效果描述
        /// </summary>
        public string NextLevelDisc = string.Empty;

        /// <summary>
        /// 研究花费帮贡值
        /// </summary>
        public int GuildDonate = -1;

        /// <summary>
        /// 研究花费技术点值
        /// </summary>
        public int TechPoint = -1;
        /// <summary>
        /// 研究技能需要的藏经楼等级
        /// </summary>
        public int unLockBuildingLevel = 1;
    }
    /// <summary>
    /// One row of the tech-point table, stored in techPointDic under its level.
    /// </summary>
    public class LibrarySpavilionTechPoint
    {
        /// <summary>
        /// 当前技术点等级
        /// </summary>
        public int level = -1;
        /// <summary>
        /// 与下一技术点直接差值
        /// </summary>
        public int Difference = -1;
    }
    public void InitBuildingTech(byte[] bytes)
    {
        librarySpavilionConfigDataDic.Clear();
        // The whole buffer is parsed at once; each Property node is one skill's bucket of levels.
        var xml = TinyBinaryXml.TbXml.Load(bytes);
        var root = xml.docNode;
        var techNameNln = root.GetNodes("Object/Property");
        if (techNameNln != null)
        {
            for (int i = 0; i < techNameNln.Count; i++)
            {
                var levelDic = new Dictionary<int, LibrarySpavilionConfigInfo>();
                var levelBucketNode = techNameNln[i];

                var dicID = string.Empty;
                dicID = levelBucketNode.GetStringValue("ID");
                var levelNln = levelBucketNode.GetNodes("Skill");
                if (levelNln != null)
                {
                    for (int j = 0; j < levelNln.Count; j++)
                    {
                        var systemInfo = new LibrarySpavilionConfigInfo();

                        var item = levelNln[j];

                        systemInfo.Level = item.GetIntValue("Level", 0);
                        systemInfo.TechPoint = item.GetIntValue("TechPoint", 0);
                        systemInfo.GuildDonate = item.GetIntValue("GuildDonate", 0);
                        // The table's IconName is a format pattern whose placeholder gets the
                        // current language version; a pattern without a placeholder is kept as is.
                        systemInfo.IconName = string.Format(item.GetStringValue("IconName"), Language.LanguageVersion.ToString());
                        systemInfo.Name = item.GetStringValue("Name");
                        systemInfo.NextLevelDisc = item.GetStringValue("NextLevelDisc");
                        systemInfo.unLockBuildingLevel = item.GetIntValue("UnLockBuildingLevel", 0);
                        // Indexer assignment keeps the last Skill for a repeated level where Add
                        // would throw.
                        if (levelDic.ContainsKey(systemInfo.Level))
                        {
                            levelDic[systemInfo.Level] = systemInfo;
                        }
                        else
                        {
                            levelDic.Add(systemInfo.Level, systemInfo);
                        }
                    }
                }

                // A Property without Skill nodes still registers, with an empty level map.
                if (librarySpavilionConfigDataDic.ContainsKey(dicID))
                {
                    librarySpavilionConfigDataDic[dicID] = levelDic;
                }
                else
                {
                    librarySpavilionConfigDataDic.Add(dicID, levelDic);
                }
            }
        }
    }
    public void InitTechPoint(byte[] bytes)
    {
        techPointDic.Clear();
        var xml = TinyBinaryXml.TbXml.Load(bytes);
        var root = xml.docNode;
        var techNameNln = root.GetNodes("Object/Property");
        if (techNameNln != null)
        {
            for (int i = 0; i < techNameNln.Count; i++)
            {
                var levelBucketNode = techNameNln[i];
                var LibrarySpavilionTechPoint = new LibrarySpavilionTechPoint();
                // This table spells the attribute level in lower case, unlike Level in the skill
                // table.
                LibrarySpavilionTechPoint.level = levelBucketNode.GetIntValue("level", 0);
                LibrarySpavilionTechPoint.Difference = levelBucketNode.GetIntValue("Difference", 0);
                if (techPointDic.ContainsKey(LibrarySpavilionTechPoint.level))
                {
                    techPointDic[LibrarySpavilionTechPoint.level] = LibrarySpavilionTechPoint;
                }
                else
                {
                    techPointDic.Add(LibrarySpavilionTechPoint.level, LibrarySpavilionTechPoint);
                }
            }
        }
    }
    /// <summary>
    /// Returns null for an unknown ID or level, for example level 3 for an ID whose map holds only
    /// levels 1 and 2.
    /// </summary>
    public LibrarySpavilionConfigInfo GetLibrarySpavilionConfigInfoByID(string ID, int lv)
    {
        if (librarySpavilionConfigDataDic.ContainsKey(ID))
        {
            var levelDic = librarySpavilionConfigDataDic[ID];
            LibrarySpavilionConfigInfo skillInfo = null;
            if (levelDic != null && levelDic.TryGetValue(lv, out skillInfo))
                return skillInfo;
        }
        return null;
    }
    /// <summary>
    /// Both ContainsKey and TryGetValue check the level; the result is null when that level was not
    /// loaded.
    /// </summary>
    public LibrarySpavilionTechPoint GetTechPointByLv(int level)
    {
        if (techPointDic.ContainsKey(level))
        {
            LibrarySpavilionTechPoint techPoint = null;
            if (techPointDic != null && techPointDic.TryGetValue(level, out techPoint))
                return techPoint;
        }
        return null;
    }
}
