/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_WRAITHSTONE_MODULE (魂石), numbered with WraithStoneOpt.
/// </summary>
public class sylerix
{
    public enum BloodCliMsgType
    {
        /// <summary>
        /// 镶嵌魂石: bag index, blood index
        /// </summary>
        asking_componse_wraithstone = 1,
        /// <summary>
        /// 替换魂石: bag index, blood index
        /// </summary>
        asking_replace_wraithstone = 2,
    }
}
