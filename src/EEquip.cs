
/// <summary>
/// 装备部位，与EQUIPINDEXDEFINE同序 (WEAPON = 1 ... SHOE = 10，背部即翅膀位11)，法宝在其后
/// </summary>
public enum EEquip
{
    Weapon = 1,
    Amulet = 2,
    Ring = 3,
    VoucherBullet = 4,
    Cloak = 5,
    Helmet = 6,
    Cloth = 7,
    BeltSashSkirt = 8,
    Body = 9,
    Shoe = 10,
    Back = 11,
    Talisman = 12,
}
