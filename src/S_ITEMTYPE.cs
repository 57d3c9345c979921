
/// <summary>
/// 特殊道具类型 (物品配置ItemType, ItemInfo.iItemType): items whose use ItemTipPanel handles itself.
/// Equipment has type 0 and the other functional items sit in the 300s (326 treasure map, 371-375
/// bloodline, 382 rename card); these numbers are chosen beside them, no table here gives them.
/// </summary>
public enum S_ITEMTYPE
{
    TEAM_UP_ITEM = 376,
    CALL_SIGNAL = 377,
    TOOL_BOX_BOX = 378,
    CHANGE_JOB_CARD = 379,
    CHANGE_RACE_CARD = 380,
}
