using System;

[Serializable]
public class Soulextra_base_packDataVo : IConfigCompare
{
    public int ID;
//唯一ID	Int32	带符号32位数值	 	客户端配置

    public string Job;
//职业性别	Utf8String	 	 	embed

    public int PkgId;
//属性包	UInt32	无符号32位数值	 	逻辑服务器

    public string PropPackage;
//属性AttrName:value pair

    public string PassiveSkill;
//被动技能idskillpackname{desc}

    public string SVSPassiveSkill;
//SVS被动技能idskillpackname{desc}

    public string PropImg;
//属性图文Utf8String	 	 	客户端配置

    public string Desc;
//属性说明Utf8String	 	 	客户端配置
    public int BattleAbility;
//战斗力object

    public int Level;
//魂技等级


    public bool ConfigCompare(object obj)
    {
        // Compares integer IDs with ==, so Job, PkgId and Level never affect matching; a null or
        // other-typed argument gives false.
        Soulextra_base_packDataVo ketu_base = obj as Soulextra_base_packDataVo;
        if (ketu_base != null && ketu_base.ID == this.ID)
        {
            return true;
        }
        return false;
    }
}
