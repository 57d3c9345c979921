/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_WRAITHSTONE_MODULE after attach (1) and replace (2) of
/// sylerix.BloodCliMsgType.
/// </summary>
public enum WraithStoneOpt
{
    /// <summary>
    /// 魂石升级: blood index, then uniqueId, count and viewid of each item eaten
    /// </summary>
    UpgradeStone = 3,
}
