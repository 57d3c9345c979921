using SysUtils;

/// <summary>
/// The global (cross server) rank message of the game server (210): slot 2 is the mode, as the
/// rank views read it too; ask for it with CustomHeader.CLIENT_CUSTOMMSG_GLOBAL_RANK_LIST.
/// </summary>
public class GlobalRankData
{
    public enum C2S_Query_Mode
    {
        SC_GLOBAL_RANK_NEXT_CLEAR_TIME = 2,     //下一次刷新(清榜)时间
    }

    public enum S2C_Award_Mode
    {
        SC_GLOBAL_RANK_NEXT_CLEAR_TIME = 2,     //下一次刷新(清榜)时间: 时间(秒)
    }

    //最近一次收到的下一次清榜时间(秒)
    public static long nNextClearTime = 0;

    public static void OnGlobalRank(VarList args)
    {
        int p = 2;
        S2C_Award_Mode mode = (S2C_Award_Mode)args.GetInt(p++);
        if (mode == S2C_Award_Mode.SC_GLOBAL_RANK_NEXT_CLEAR_TIME)
        {
            nNextClearTime = args.GetInt64(p++);
        }
    }
}
