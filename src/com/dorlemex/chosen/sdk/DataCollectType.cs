
/*
 * Codes for kinds of collected data events, each with an explicit value.
 */
namespace com.dorlemex.chosen.sdk
{
    public enum DataCollectType
    {
        INIT            = 0,
        CREATE_ROLE     = 1,
        ACTIVE          = 2,
        CG              = 3,
        RESOURCE_LOAD   = 4,
        REGISTER        = 5,
        /// <summary>
        /// Values jump from 5 to 8 here, so casting 6 or 7 gives an unnamed value.
        /// </summary>
        LOGIN           = 8,
        DIS_CONNECT     = 9,
        GAME_END        = 10
    }
}
