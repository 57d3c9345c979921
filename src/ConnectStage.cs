using System;
using SysUtils;
using ZenvaLor.Interface;

/// <summary>
/// The connection to the game server: connecting with an account, logging in once connected,
/// and what follows a failed or lost connection. A fight server is reached the same way, and
/// ConnectGameServer goes back to the game server that was left for it.
/// </summary>
public class ConnectStage
{
    public static bool mbLoginSuccess = false;
    public static bool mbEnterGame = false;
    public static bool mbTryingConnect = false;
    public static bool mbNeedReConnect = false;
    /// <summary>
    /// Set while the server has put the player out; a lost connection then raises no prompt.
    /// </summary>
    public static bool isGameOut = false;
    public static string mstrRoleName = string.Empty;
    public static string mSnailAccount = string.Empty;
    /// <summary>
    /// Sent with the login in place of a password where the platform validated the account.
    /// </summary>
    public static string validateString = string.Empty;

    static string mstrServerIP = string.Empty;
    static int miServerPort;
    static string mstrGameServerIP = string.Empty;
    static int miGameServerPort;
    static string mstrUserName = string.Empty;
    static string mstrPassword = string.Empty;

    /// <summary>The password of the current login; it is kept in memory only, never stored.</summary>
    public static string Password { get { return mstrPassword; } }

    /// <summary>
    /// Drops any connection and starts connecting; the login follows once it is up. False when
    /// the connection could not be started.
    /// </summary>
    public static bool ConnectTo(string strServerIP, int iServerPort, string strUserName, string strPassword, int iLoginType)
    {
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameSock == null)
            return false;
        mstrServerIP = strServerIP;
        miServerPort = iServerPort;
        mstrGameServerIP = strServerIP;
        miGameServerPort = iServerPort;
        mstrUserName = strUserName ?? string.Empty;
        mstrPassword = strPassword ?? string.Empty;
        return Connect(game);
    }

    static bool Connect(Game game)
    {
        game.mGameSock.Disconnect(false);
        mbLoginSuccess = false;
        mbTryingConnect = game.mGameSock.Connect(mstrServerIP, miServerPort);
        LogSystem.LogWarning("ConnectStage.Connect ", mstrServerIP, ":", miServerPort, " ", mbTryingConnect);
        return mbTryingConnect;
    }

    /// <summary>
    /// Leaves the game server for a fight server with the same account.
    /// </summary>
    public static bool ConnectFightServer(string strServerIP, int iServerPort)
    {
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameSock == null)
            return false;
        mstrServerIP = strServerIP;
        miServerPort = iServerPort;
        mbNeedReConnect = true;
        return Connect(game);
    }

    /// <summary>
    /// Back to the game server last connected with ConnectTo.
    /// </summary>
    public static bool ConnectGameServer()
    {
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameSock == null || string.IsNullOrEmpty(mstrGameServerIP))
            return false;
        mstrServerIP = mstrGameServerIP;
        miServerPort = miGameServerPort;
        mbNeedReConnect = true;
        return Connect(game);
    }

    /// <summary>
    /// The address of the server connected to last.
    /// </summary>
    public static string GetServerIP()
    {
        return mstrServerIP;
    }

    public static void OnConnected()
    {
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameSender == null)
            return;
        if (!game.mGameSender.Login(mstrUserName, mstrPassword, validateString))
            LogSystem.LogError("ConnectStage: login could not be sent");
    }

    public static void OnConnectFail()
    {
        mbTryingConnect = false;
        LogSystem.LogWarning("ConnectStage: connect failed ", mstrServerIP, ":", miServerPort);
        SystemWaitPanel.End();
        ShowPrompt("systemerrorconnectfail", null);
    }

    /// <summary>
    /// The server closed the connection: unless the player was put out on purpose, a prompt
    /// leads back to the login screen.
    /// </summary>
    public static void OnClosed()
    {
        bool wasIn = mbLoginSuccess || mbEnterGame;
        mbLoginSuccess = false;
        mbTryingConnect = false;
        LogSystem.LogWarning("ConnectStage: connection closed");
        if (isGameOut || !wasIn)
            return;
        mbEnterGame = false;
        ShowPrompt("systemerrorconnectfail", OnClosedOk);
    }

    static void OnClosedOk(PromptType data)
    {
        LoginStage.GoBackLogin();
    }

    static void ShowPrompt(string strContentId, PromptType.CallFunction callback)
    {
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 3;
        prompt.title = TextManager.GetUIString("UI10085");
        prompt.content = TextManager.GetString(strContentId);
        prompt.style = PromptType.Style.OK;
        prompt.callback_ok = callback;
        GUIManager.ShowView<SystemPrompt>(prompt);
    }
}
