using System;

[Serializable]
public class Soulskill_base_packDataVo : IConfigCompare
{
    public int ID;
//唯一ID	Int32	带符号32位数值	 	客户端配置

    public string Job;
//职业性别	Utf8String	 	 	embed

    public int PkgId;
//属性包	UInt32	无符号32位数值	 	逻辑服务器

    public string Skill;
//技能idskillpackname{desc:isAct}

    public int BattleAbility;
//战斗力object


    public bool ConfigCompare(object obj)
    {
        // Matches on the integer ID with ==; Skill and BattleAbility play no part, and other types
        // give false.
        Soulskill_base_packDataVo ketu_base = obj as Soulskill_base_packDataVo;
        if (ketu_base != null && ketu_base.ID == this.ID)
        {
            return true;
        }
        return false;
    }
}
