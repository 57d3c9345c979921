/*
 * Holds one reward row per boss and difficulty, with a list of item id and count pairs. Two rows
 * count as the same config when their ID values are equal.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 帮会副本boss奖励 (guild_pve_boss_award)：每个boss每个难度一行
/// </summary>
[Serializable]
public class Guild_pve_boss_awardDataVo : IConfigCompare
{
    [Serializable]
    public class XmlItem
    {
        public string ItemID;
        public int ItemCount;
    }

    public int ID;
    public string BossID;
    public int Diff;
    public List<XmlItem> mAwardItemlist = new List<XmlItem>();

    public bool ConfigCompare(object obj)
    {
        Guild_pve_boss_awardDataVo vo = obj as Guild_pve_boss_awardDataVo;
        return vo != null && vo.ID.Equals(ID);
    }
}
