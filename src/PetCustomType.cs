/// <summary>
/// Sub ids of CustomHeader.CLIENT_CUSTOMMSG_PET that have a name (the others are sent as numbers).
/// </summary>
public enum PetCustomType
{
    WANLING_INFO = 26,      //万灵宝箱信息, answered with CustomCommandId.CLIENT_CMD_GET_PRIZE_INFO_SIZE
}
