/*
 * Describes one group of special skills as a table row: its group number, its type icon and the
 * skills it offers. Count and SelectCount are filled in at run time by the UI and are left out
 * when the row is serialized. Rows are matched by Group through ConfigCompare.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 帮会副本特殊技能组 (guild_pve_specialskill)：一组技能，组号、类型图标和已选数量
/// </summary>
[Serializable]
public class CrossteamspecialskillDataVo : IConfigCompare
{
    [Serializable]
    public class SkillItem
    {
        public int Index;
        public string Skillid;
        public string Name;
        public string Desc;
        /// <summary>
        /// 图标路径格式串，{0}为语言版本
        /// </summary>
        public string Path;
        /// <summary>
        /// 1为只有帮主、副帮主可选
        /// </summary>
        public int Access;
        /// <summary>
        /// 已选次数 (界面填写)
        /// </summary>
        [NonSerialized]
        public int Count;
    }

    public int Group;
    public string SkillTypeIcon;
    public List<SkillItem> Skills = new List<SkillItem>();
    /// <summary>
    /// 本组已选总数 (界面填写)
    /// </summary>
    [NonSerialized]
    public int SelectCount;

    /// <summary>
    /// Two rows count as the same when their Group is equal; the skills are not compared. A null or
    /// other object gives false.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        CrossteamspecialskillDataVo vo = obj as CrossteamspecialskillDataVo;
        return vo != null && vo.Group.Equals(Group);
    }
}
