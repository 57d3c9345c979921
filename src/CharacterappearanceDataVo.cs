//------------------------------------------------------
//        文件： CharacterappearanceDataVo.cs (自动生成)
//        日期：17-04-2015 11:32
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/CharacterappearanceData.xls 文件中CharacterappearanceData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class CharacterappearanceDataVo : IConfigCompare
{
    public string ID;
    
    public string Name;
    
    public int EquipClass; // 人物等阶区分
    
    public string EquipType; //大类
    
    public int LimitLevel;
    
    public string ClassLimit;
    
    public string BasePackage;
    
    public string ColorLevel;
    
    public string BattleAbility;
    
    public string OriMaleModel;
    
    public string OriFemaleModel;
    
    public string Photo;    // 头像信息
    
    public string Tips;
    
    public int SoulStageLimit;
    
    public int RedStageLevel;
    
    /// <summary>
    /// Excluded from serialization, so this is runtime state only and reads false after the row is
    /// loaded.
    /// </summary>
    [NonSerialized]
    public bool IsHave = false;
    
    /// <summary>
    /// Like IsHave, this runtime-only flag is not saved with the row and starts false.
    /// </summary>
    [NonSerialized]
    public bool IsSelect = false;

    /// <summary>
    /// A null argument or another type returns false before any comparison. Otherwise IDs are
    /// compared with ordinal string Equals called on this row's ID, which must therefore be
    /// non-null.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        CharacterappearanceDataVo vo = obj as CharacterappearanceDataVo;
        if (vo != null)
        {
            return ID.Equals(vo.ID);
        }
        return false;
    }
}
