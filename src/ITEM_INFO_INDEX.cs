/// <summary>
/// Which configuration of an item UtilsProp.GetItemInfo gives (its quality argument): the public
/// information is the base one.
/// </summary>
public enum ITEM_INFO_INDEX
{
    INFO_INDEX_PublicInfo = 0,
}
