
/// <summary>
/// 服务器自定义消息号：回复与请求同号 (GETINFOMATION 226、LOOK_SHOWOFF_ITEM 227)，送花数据618与RankPanel等相同
/// </summary>
public enum CustomMessage
{
    Custom_GMCC_TO_CC_ACK_MSG = 226,
    Custom_Show_Chat_Item = 227,
    Custom_Send_Flower_FS_CS_Msg = 618,
}
