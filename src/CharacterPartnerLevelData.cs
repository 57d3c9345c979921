using System;

/// <summary>
/// 随从等级配置 (LevelProp)：每个等级可带的随从数，str为类型1、ing为其他类型
/// </summary>
[Serializable]
public class CharacterPartnerLevelData
{
    public int id;
    public int str;
    public int ing;
}
