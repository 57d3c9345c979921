
/// <summary>
/// Numbers of the server's skill and effect messages (MessageHandSkills, MessageHandEffect) and a
/// few skill constants. The enum values are what the server sends.
/// </summary>
public class SkillDefine
{
    // 十方剑（特效 E1102310）：结束由 SKILL_FINISH 事件处理
    public const string SHI_FANG_SKILL = "1102310";

    // 角色身高，技能朝向目标时的瞄准高度
    public const float ROLE_HIGHT = 1.5f;

    /// <summary>
    /// 技能阶段
    /// </summary>
    public enum ESkillStageType
    {
        SKILL_STAGE_TYPE_BEGIN = 0,     // 开始
        SKILL_STAGE_TYPE_PREPARE,       // 准备
        SKILL_STAGE_TYPE_LEAD,          // 引导
        SKILL_STAGE_TYPE_EFFECT,        // 效果
        SKILL_STAGE_TYPE_RESET_DEST,    // 重设目标
        SKILL_STAGE_TYPE_BREAK,         // 打断
        SKILL_STAGE_TYPE_FINISH,        // 结束
    }

    /// <summary>
    /// 技能目标类型
    /// </summary>
    public enum ESkillStageTargetType
    {
        SKILL_STAGE_TARGET_TYPE_NONE = 0,
        SKILL_STAGE_TARGET_TYPE_TARGET,
        SKILL_STAGE_TARGET_TYPE_MULTI_TARGET,
        SKILL_STAGE_TARGET_TYPE_POSITION,
        SKILL_STAGE_TARGET_TYPE_MULTI_POSITION,
    }

    /// <summary>
    /// 技能效果事件
    /// </summary>
    public enum ESkillEventType
    {
        SKILL_AFTER_PREPARE = 0,
        SKILL_HIT_DAMAGE,
        SKILL_AFTER_HIT,
        SKILL_FINISH,
    }

    /// <summary>
    /// 技能效果类型
    /// </summary>
    public enum ESkillStageEffectType
    {
        eSkillStageEffectType_DecHP = 0,    // 扣血
        eSkillStageEffectType_AddHP,        // 加血
        eSkillStageEffectType_BeHitAttack,  // 受击
        eSkillStageEffectType_Hits,         // 连击
        eSkillStageEffectType_Miss,         // 闪避
        eSkillStageEffectType_VA,           // 暴击
        eSkillStageEffectType_Gaint,        // 格挡
        eSkillStageEffectType_absorb,       // 吸收
        eSkillStageEffectType_PlayEffect,   // 播放特效
    }

    /// <summary>
    /// 伤害飘字类型
    /// </summary>
    public enum EHIT_TYPE
    {
        PHY_HIT_TYPE_NORMAL = 0,    // 普通
        PHY_HIT_TYPE_VA,            // 暴击
        PHY_HIT_TYPE_MISS,          // 闪避
        PHY_HIT_TYPE_GAINT,         // 格挡
        PHY_HIT_TYPE_Resist,        // 抵抗
        PHY_HIT_TYPE_absorb,        // 吸收
        PHY_HIT_TYPE_ADDHP,         // 加血
        ATTACK_POWER_RISE,          // 攻击提升
    }

    /// <summary>
    /// 自定义效果消息
    /// </summary>
    public enum CustomDisplayType
    {
        CUSTOM_ADD_HP = 0,
        CUSTOM_DEC_HP_WITH_EFFECT,
        CUSTOM_ADD_EFFECT_TO_OBJ,
        CUSTOM_ADD_EFFECT_TO_POS,
        CUSTOM_ADD_EFFECT_BUFF_RESIST,
    }
}
