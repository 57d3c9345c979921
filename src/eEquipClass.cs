
/// <summary>
/// Class of an appearance (CharacterappearanceDataVo.EquipClass). NULL, NONE and ALL are one value:
/// the "all" tab, which filters nothing.
/// </summary>
public enum eEquipClass
{
    NULL = 0,
    NONE = NULL,
    ALL = NULL,
    EQUIP = 1,          // 装备外观
    FASHION = 2,        // 时装
    RED_EQUIP = 3,      // 红装外观
    SOUL_FACADE = 4,    // 魂装外观
    UNIQUE = 5,         // 专属外观
}
