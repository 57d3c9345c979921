/// <summary>
/// The pet message from the server (434, as PetTrainPanel and WanLingAwardPanel register it) and
/// the sub ids at its slot 2 that the WanLing chests use.
/// </summary>
public enum CustomCommandId
{
    CLIENT_CMD_GET_PRIZE_INFO = 434,
    CLIENT_CMD_GET_PRIZE_INFO_SIZE = 26,    //宝箱状态
    CLIENT_CMD_PLAYER_RECEIVE_PRIZE = 27,   //领取礼包结果
}
