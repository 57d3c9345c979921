/// <summary>
/// Kinds of row of the link table (LinkVo.linkObjType), as LinkDataManager.GetLinkByTypeAndConfigID
/// takes them.
/// </summary>
public enum LinkType
{
    /// <summary>
    /// 道具: configID is an item id (1, as most callers pass)
    /// </summary>
    ITEM = 1,
}
