/*
 * Handles the server-switch message. State 0 stores the fight server's host:port and a validation
 * string, clears the game client, and schedules the connect after the given time; state 1 connects
 * back to the game server. Both paths set a flag that TryClearGameCache consumes once.
 */
using SysUtils;
using UnityEngine;

public class CrossServerManager
{
	public enum ClientCrossServerMsg
	{
        CS_BATTLE_WAR_LEAVE_ROOM = 0,       // 切换场景
	}

    public enum ServerCrossServerMsg
    {
        SC_BATTLE_WAR_ENTER_ROOM = 0, // 进入
        SC_BATTLE_WAR_LEAVE_ROOM = 1, // 失败退出

    }

    public const string CONNECTFIGHTSERVERTIMEKEY = "ConnectFightServerTimeKey";

    private static string mServerInfo = string.Empty;
    private static bool mSignClearCache = false;
    public static void OnCommonReciveChangeServer(VarList args)
    {
        int p = 2;
        int nState = args.GetInt(p++);

        switch (nState)
        {
            case 0:
                {
                    // After the state come the server info string, the validation wide string, and
                    // the delay as a 64-bit value.
                    mServerInfo = args.GetString(p++);
                    // 加密校验虾米
                    ConnectStage.validateString = args.GetWideStr(p++);
                    long time = args.GetInt64(p++);
                    
                    LogSystem.LogWarning("OnCommonReciveChangeServer : OnChangeConnectServer _ ", mServerInfo, "_", time, "_");

                    TimerManager.AddTimer(CONNECTFIGHTSERVERTIMEKEY, time, OnChangeConnectServer);

                    ZenvaLor.Interface.IGameClient mGameClient = Instance.Get<Game>().mGameClient;
                    if (null != mGameClient)
                    {
                        mGameClient.ClearAll();
                    }
                }
                break;

            case 1:
                {
                    LogSystem.LogWarning("OnCommonReciveChangeServer : ConnectGameServer");
                    mSignClearCache = true;
                    ConnectStage.ConnectGameServer();
                }
                break;
        }
    }

    /// <summary>
    /// Timer callback: it destroys its own timer, then connects using the stored server info.
    /// </summary>
    public static void OnChangeConnectServer()
    {
        if (TimerManager.IsHaveTimer(CONNECTFIGHTSERVERTIMEKEY))
        {
            TimerManager.DestroyTimer(CONNECTFIGHTSERVERTIMEKEY);
        }

        OnChangeConnectServer(mServerInfo);
    }

    private static void OnChangeConnectServer(string serverinfo)
    {
        if (!string.IsNullOrEmpty(serverinfo))
        {
            // The info is split on ':', with the first part as host and the second parsed as port;
            // fewer than two parts means no connect and the flag stays unchanged.
            string[] strs = UtilTools.Split(serverinfo, ':');
            serverinfo = string.Empty;

            if (strs.Length >= 2)
            {
                mSignClearCache = true;
                ConnectStage.ConnectFightServer(strs[0], UtilTools.IntParse(strs[1]));
            }
        }
    }

    /// <summary>
    /// Clears the flag before running ReChooseRoleClear, so each switch triggers at most one clear
    /// and returns true once.
    /// </summary>
    public static bool TryClearGameCache()
    {
        if (mSignClearCache)
        {
            mSignClearCache = false;
            Instance.Get<Game>().ReChooseRoleClear();
            return true;
        }

        return false;
    }
}
