
/// <summary>
/// 装备/符文提示界面的打开方式：聊天链接里别人的物品 (与EquipmentTipsPanel.OPENTYPE.FORDISPLAY、WingTool.OPENTYPE.OTHERPANEL同值)
/// </summary>
public enum EquipSource
{
    CHAT_LINK = 3,
    RUNE_CHAT_LINK = 6,
}
