using System;

/// <summary>
/// One level of a passive skill (passive skill table): its id is the skill id and the level
/// ("205" level 3 is 205003). It holds what the level needs (role level, an earlier skill at a
/// level, skill points, an item and money: capitalType 0 gold, 1 ingots) and what it gives
/// (propList: "x,Prop,value" entries split by ';').
/// </summary>
[Serializable]
public class PassiveSkillGradeInfo
{
    public int id;

    public int roleLimitLv;

    public int preSkillId;

    public int preSkillLv;

    public int costSkillPoint;

    public string costItemId;

    public int costItemCount;

    public int capitalType;

    public int capitalAmount;

    public string propList;
}
