
/// <summary>
/// 灵兽寻宝子消息 (CLIENT_CUSTOMMSG_PET_TREASURE_HUNT)：接受奖励；其他界面已用1、2、4至8
/// </summary>
public enum PTHTP
{
    PTHTP_ACCEPT_AWARD = 3,
}
