/// <summary>
/// Item types (ItemInfo.iItemType) of the three currency items whose use the server answers
/// (红莲币, 侠侣币, 青莲币).
/// </summary>
public enum ItemDefine
{
    ITEM_TYPE_HON_LIAN_BI = 801,
    ITEM_TYPE_XIA_LV_BI = 802,
    ITEM_TYPE_QING_LIAN_BI = 803,
}
