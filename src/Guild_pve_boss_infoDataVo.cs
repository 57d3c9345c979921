/*
 * Holds a boss's display config: an icon, a placement position, a Y rotation and scale, strategy
 * text, and a list of skill id and description pairs. Two rows count as the same config when their
 * ID values are equal.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 帮会副本boss信息 (guild_pve_boss_info)：boss、摆放位置、攻略和技能
/// </summary>
[Serializable]
public class Guild_pve_boss_infoDataVo : IConfigCompare
{
    [Serializable]
    public class XmlItem
    {
        public string ItemID;
        public string ItemDes;
    }

    public int ID;
    public string BossID;
    public string Icon;
    public float PosX;
    public float PosY;
    public float PosZ;
    public float RoateY;
    public float Scale;
    public string Strategy;
    public List<XmlItem> mSkillItemlist = new List<XmlItem>();
    /// <summary>
    /// 界面标记：该boss在服务器给的boss列表里
    /// </summary>
    [NonSerialized]
    public bool bFlag;

    public bool ConfigCompare(object obj)
    {
        Guild_pve_boss_infoDataVo vo = obj as Guild_pve_boss_infoDataVo;
        // A null argument or an object of another type gives false instead of throwing.
        return vo != null && vo.ID.Equals(ID);
    }
}
