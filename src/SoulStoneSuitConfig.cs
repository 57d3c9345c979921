/*
 * Holds one level's suit skill data in public fields, and Serializable lets serializers store it.
 */
using System;

/// <summary>
/// 魂石套装技能一个等级的配置，属于SoulStoneSuitCfg
/// </summary>
[Serializable]
public class SoulStoneSuitConfig
{
    public int nStoneLevel;
    public string strSkillId = string.Empty;
    public int nSkillLevel;
    public string strSkillName = string.Empty;
    public string strSkillDes = string.Empty;
}
