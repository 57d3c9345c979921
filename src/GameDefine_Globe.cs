/// <summary>
/// Item types (ItemInfo.iItemType) of equipment.
/// </summary>
public class GameDefine_Globe
{
    public enum PACK_TYPE_EQUIP
    {
        ET_WING = 110,
    }
}
