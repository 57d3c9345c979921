/// <summary>
/// SkillInfo.Type: how a skill is cast (normal attack, skill, sub skills with or without hurt, a
/// pure move, a skill cast with two clicks).
/// </summary>
public enum SkillType
{
    Normal = 0,         //普通攻击
    Skill = 1,          //技能
    SubHasHurt = 2,     //有伤害的子技能
    SubNoHurt = 3,      //无伤害的子技能
    JustMove = 4,       //只位移
    TwoClickSkill = 5,  //两次点击释放
}
