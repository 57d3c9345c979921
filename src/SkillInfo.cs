using System;

/// <summary>
/// One row of the skill configuration (SkillInfoList): how a skill is cast, aimed, timed and shown.
/// HitTimeMin and HitTimeMax are seconds after the cast.
/// </summary>
[Serializable]
public class SkillInfo
{
    public string ID = string.Empty;
    public SkillType Type;                      // 技能类型
    public EnumUseType UseType;                 // 使用方式
    public EnumTargetType TargetType;           // 目标类型
    public EnumDisplaceType DisplaceType;       // 位移类型
    public bool NeedTarget;                     // 需要目标
    public bool Single;                         // 单体技能
    public bool IsLevel;                        // 特效随等级变化
    public bool DisplaceMent;                   // 释放中可位移
    public bool IsUnSilent;                     // 沉默时可用
    public bool IsUnVertigo;                    // 眩晕时可用
    public bool bCanStopCase;                   // 可中断
    public bool bIsClientHit;                   // 客户端判定命中
    public int IsSendTargetPos;                 // 0 发送目标点
    public int skillIndex;                      // 快捷键位置(从1开始)
    public int iCoolDownCategory;               // 冷却类别
    public float AtkDistance;                   // 攻击距离
    public float SprintDis;                     // 突进距离
    public float SprintSpacing;                 // 突进后与目标的间距
    public int sprintType;                      // 突进对象类型
    public float RepelDist;                     // 击退距离
    public float HitTimeMin;                    // 连招最早时间
    public float HitTimeMax;                    // 连招最晚时间
    public string HitSkill = string.Empty;      // 连招的下一技能
    public string strEndSkill = string.Empty;   // 结束时释放的技能
    public string strPSkillReset = string.Empty;// 替换后的技能
    public string Effect = string.Empty;        // 施法特效
    public string AddEffect = string.Empty;     // 附加特效
    public string DamageEff = string.Empty;     // 受击特效，逗号分隔，按命中次序
    public int iHitTime;                        // 命中时间
    public int[] iExtraHitTimes;                // 额外命中时间
    public int iHitCount;                       // 最多命中数量
    public bool bIsLead;                        // 引导技能
    public int iLeadTime;                       // 引导总时间
    public int iLeadSepTime;                    // 引导间隔
    public int iBuffTime;                       // buff持续时间
    public int iChargeTime;                     // 蓄力时间
    public int[] PassiveSkills;                 // 附带的被动技能
    public string[] sHitNormalRangeListID;      // 命中范围
    public string[] sHitPreModelRangeListID;    // 变身时的命中范围

    /// <summary>
    /// The hurt effect of the index-th hit; the last one listed when there are fewer, empty when none.
    /// </summary>
    public string GetDamageEff(int index)
    {
        if (string.IsNullOrEmpty(DamageEff))
        {
            return string.Empty;
        }
        string[] effs = DamageEff.Split(',');
        if (index < 0)
        {
            index = 0;
        }
        return effs[Math.Min(index, effs.Length - 1)];
    }
}
