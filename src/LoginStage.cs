using System;
using SysUtils;
using ZenvaLor.Interface;

/// <summary>
/// From a logged-in account to a role in the game: the role list, the choice of a role (by the
/// player, or of mstrAutoChooseName after a role was made or renamed), server errors on the way,
/// and going back to the login screen.
/// </summary>
public class LoginStage
{
    /// <summary>
    /// True while the platform validates the account, before the connection.
    /// </summary>
    public static bool loginStatus = false;
    /// <summary>
    /// A role to enter as soon as the role list comes; cleared when it is chosen.
    /// </summary>
    public static string mstrAutoChooseName = string.Empty;
    public static bool isNewCreateRole = false;

    /// <summary>
    /// Set once a role is chosen, so a second click does not choose again before the answer.
    /// </summary>
    static bool mbEnteringGame = false;
    /// <summary>
    /// Set when the login answer has been logged; LoginPanel clears it before each login.
    /// </summary>
    static bool mbLoginCollected = false;

    public static void RegistCallback(IGameReceiver recv)
    {
        recv.RegistCallBack("on_login_succeed", new CallBack(on_login_succeed));
        recv.RegistCallBack("on_error_code", new CallBack(on_error_code));
    }

    public static void ResetEnterGame()
    {
        mbEnteringGame = false;
    }

    public static void ResetLoginCollect()
    {
        mbLoginCollected = false;
    }

    /// <summary>
    /// Forgets a pending automatic choice, as when the player leaves the role screens.
    /// </summary>
    public static void OnDestroyExplain()
    {
        mstrAutoChooseName = string.Empty;
        isNewCreateRole = false;
        mbEnteringGame = false;
    }

    static int FindRole(IGameReceiver recv, string strRoleName)
    {
        for (int i = 0; i < recv.GetRoleCount(); i++)
        {
            if (recv.GetRoleDeleted(i) == 0 && recv.GetRoleName(i) == strRoleName)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Asks to enter the game with the named role. False when not logged in, the role is not in
    /// the list, a choice is already on its way, or the request could not be sent.
    /// </summary>
    public static bool ChooseRole(string strRoleName)
    {
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameRecv == null || game.mGameSender == null || !ConnectStage.mbLoginSuccess)
            return false;
        if (mbEnteringGame || string.IsNullOrEmpty(strRoleName) || FindRole(game.mGameRecv, strRoleName) < 0)
            return false;
        if (!game.mGameSender.ChooseRole(strRoleName))
            return false;
        mbEnteringGame = true;
        ConnectStage.mstrRoleName = strRoleName;
        return true;
    }

    /// <summary>
    /// The account is in and the role list has come: enter a pending role at once (one being
    /// made or renamed, or the role left for a fight server), else show the roles, or the role
    /// maker when there are none.
    /// </summary>
    public static void on_login_succeed(VarList args)
    {
        ConnectStage.mbLoginSuccess = true;
        ConnectStage.mbTryingConnect = false;
        loginStatus = false;
        mbEnteringGame = false;
        SystemWaitPanel.End();

        Game game = Instance.Get<Game>();
        IGameReceiver recv = game.mGameRecv;
        if (!mbLoginCollected)
        {
            mbLoginCollected = true;
            LogSystem.LogWarning("LoginStage: logged in, roles ", recv.GetRoleCount());
        }
        string strAuto = mstrAutoChooseName;
        if (string.IsNullOrEmpty(strAuto) && ConnectStage.mbNeedReConnect)
            strAuto = ConnectStage.mstrRoleName;
        ConnectStage.mbNeedReConnect = false;
        if (!string.IsNullOrEmpty(strAuto) && FindRole(recv, strAuto) >= 0)
        {
            mstrAutoChooseName = string.Empty;
            if (ChooseRole(strAuto))
                return;
        }

        int count = 0;
        for (int i = 0; i < recv.GetRoleCount(); i++)
        {
            if (recv.GetRoleDeleted(i) == 0)
                count++;
        }
        if (count == 0)
        {
            GUIManager.ShowView<CreateRolePanel>();
        }
        else
        {
            GUIManager.ShowView<ChooseRolePanel>();
        }
        if (GUIManager.HasView<LoginPanel>())
        {
            GUIManager.DestroyView<LoginPanel>();
        }
    }

    /// <summary>
    /// The server refused a step: the text "ErrorCode" + code is shown.
    /// </summary>
    public static void on_error_code(VarList args)
    {
        int code = args.GetInt(0);
        mbEnteringGame = false;
        ConnectStage.mbTryingConnect = false;
        SystemWaitPanel.End();
        LogSystem.LogWarning("LoginStage: server error ", code);
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 3;
        prompt.title = TextManager.GetUIString("UI10085");
        prompt.content = TextManager.GetString(UtilTools.StringBuilder("ErrorCode", code));
        prompt.style = PromptType.Style.OK;
        GUIManager.ShowView<SystemPrompt>(prompt);
    }

    /// <summary>
    /// Leaves the server and the game's objects and shows the login screen.
    /// </summary>
    public static void GoBackLogin()
    {
        ConnectStage.mbLoginSuccess = false;
        ConnectStage.mbEnterGame = false;
        ConnectStage.mbTryingConnect = false;
        ConnectStage.mbNeedReConnect = false;
        OnDestroyExplain();
        Game game = Instance.Get<Game>();
        if (game != null)
        {
            game.ReChooseRoleClear();
            game.UnInitNetWork();
            game.InitNetWork();
            game.InitGameWord();
        }
        GUIManager.DestroyAllView();
        GUIManager.ShowView<LoginPanel>();
    }
}
