
/// <summary>
/// 技能子效果类型，SubEffectFactory按此创建子效果，也是对象池的键
/// </summary>
public enum PreSubSkillType
{
    ArrowType = 1,
    CycleAreaType = 2,
}
