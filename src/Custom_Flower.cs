
/// <summary>
/// 送花子消息 (CLIENT_CUSTOMMSG_SEND_FLOWER and its reply 618): the numbers FriendsPanel sends and
/// reads (1 the weekly count, 2 send, 3 the count check).
/// </summary>
public enum Custom_Flower
{
    CUSTOMMSG_FLOWER_GET_CONFIG = 1,
    CUSTOMMSG_FLOWER_SEND_TO_OTHER = 2,
    CUSTOMMSG_FLOWER_JUDGE_IS_COUNT_ENOUGH = 3,
}
