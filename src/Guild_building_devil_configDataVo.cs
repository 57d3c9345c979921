/*
 * Describes one level of the guild building: its boss IDs, material cost, integer model scale,
 * plain rewards and rewards by rank range. Rows are matched by Level through ConfigCompare.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 帮会魔物池配置 (guild_building_devil_config)：每级一行，魔物、模型缩放、材料消耗和奖励
/// </summary>
[Serializable]
public class Guild_building_devil_configDataVo : IConfigCompare
{
    [Serializable]
    public class AwardItem
    {
        public string itemID;
        public int num;
    }

    /// <summary>
    /// 排名区间 [minRank, maxRank) 的奖励
    /// </summary>
    [Serializable]
    public class RankAward
    {
        /// <summary>
        /// With minRank 1 and maxRank 4, ranks 1, 2 and 3 get these rewards.
        /// </summary>
        public int minRank;
        public int maxRank;
        public List<AwardItem> AwardItems = new List<AwardItem>();
    }

    public int Level;
    public int NeedMaterial;
    /// <summary>
    /// 模型缩放，整数 (GuildBuildPanel按int取回)
    /// </summary>
    public int Scale;
    public List<string> bossIdList = new List<string>();
    public List<AwardItem> devilAward = new List<AwardItem>();
    public List<RankAward> RankAwards = new List<RankAward>();

    /// <summary>
    /// Rows are equal only by Level; the lists of bosses and rewards are not compared.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        Guild_building_devil_configDataVo vo = obj as Guild_building_devil_configDataVo;
        return vo != null && vo.Level.Equals(Level);
    }
}
