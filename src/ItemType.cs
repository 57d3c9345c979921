/// <summary>
/// Item types (ItemInfo.iItemType) of the mount bloodline items; using one opens the bloodline
/// screens.
/// </summary>
public enum ItemType
{
    BLOOD_REBUILD = 371,
    BLOOD_ADVANCED = 372,
    BLOOD_QUALITY = 373,
    BLOOD_CHANGE = 374,
    BLOOD_POINT = 375,
}
