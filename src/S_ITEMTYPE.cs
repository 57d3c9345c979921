
/// <summary>
/// 特殊道具类型 (物品配置ItemType)
/// </summary>
public enum S_ITEMTYPE
{
    TEAM_UP_ITEM,
    CALL_SIGNAL,
    TOOL_BOX_BOX,
    CHANGE_JOB_CARD,
    CHANGE_RACE_CARD,
}
