/// <summary>
/// Item types (ItemInfo.iItemType) of the equipment a model carries: the weapons, 101 to 104, go to
/// the right hand, the wing to the shoulders.
/// </summary>
public enum EQUIP_TYPE
{
    Gun = 101,
    Gun_2 = 102,
    Sword = 103,
    NewHandGun = 104,
    Wing_Skyfallen = GameDefine_Globe.PACK_TYPE_EQUIP.ET_WING,
}
