using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
using ZenvaLor;
using ZenvaLor.Interface;

/// <summary>
/// The game's link to its server, on the "Game" object that GameEntry makes: the socket, the
/// mirror of the server's objects, the receiver whose messages reach the game's systems, and the
/// sender. Update runs the network once a frame.
/// </summary>
public class Game : MonoBehaviour, ISockCallee
{
    public IGameSock mGameSock;
    public IGameClient mGameClient;
    public IGameReceiver mGameRecv;
    public IGameSender mGameSender;
    /// <summary>
    /// Set by InitNetWork; clearing it makes the next InitNetWork start afresh.
    /// </summary>
    public bool mbNetInit = false;
    public bool mbPaused = false;
    /// <summary>
    /// Frames a second, measured over half a second.
    /// </summary>
    public float justShowFps = 0f;
    /// <summary>
    /// When the last delay probe was sent (Time.realtimeSinceStartup); 0 before any.
    /// </summary>
    public float mfDelayTime = 0f;
    /// <summary>
    /// The last measured round trip, in seconds.
    /// </summary>
    public float mfDisplayTime_Ping = 0f;

    GameSock mSock;
    Dictionary<int, float> mDelayTimes = new Dictionary<int, float>();
    int miDelayKey = 0;
    float mfUdpOpenTime = -1f;
    float mfUdpTotalTime = 0f;
    int miFpsFrames = 0;
    float mfFpsStart = 0f;

    void Awake()
    {
        Instance.Set<Game>(this, true);
    }

    void Update()
    {
        if (mSock != null)
        {
            mSock.Update();
        }
        miFpsFrames++;
        float now = Time.realtimeSinceStartup;
        if (now - mfFpsStart >= 0.5f)
        {
            justShowFps = miFpsFrames / (now - mfFpsStart);
            miFpsFrames = 0;
            mfFpsStart = now;
        }
    }

    void OnApplicationPause(bool paused)
    {
        mbPaused = paused;
    }

    void OnDestroy()
    {
        FreeOnDestroy();
    }

    /// <summary>
    /// Makes the socket, mirror, receiver and sender, once until UnInitNetWork or mbNetInit is
    /// cleared.
    /// </summary>
    public void InitNetWork()
    {
        if (mbNetInit && mSock != null)
        {
            return;
        }
        if (mSock != null)
        {
            mSock.Disconnect(false);
        }
        mSock = new GameSock();
        mSock.Init(this);
        mGameSock = mSock;
        mGameClient = mSock.GetGameClient();
        mGameRecv = mSock.GetGameReceiver();
        mGameSender = mSock.GetGameSender();
        mbNetInit = true;
    }

    /// <summary>
    /// Joins the receiver's messages to the game's systems.
    /// </summary>
    public void InitGameWord()
    {
        if (mGameRecv == null)
        {
            return;
        }
        MutualSystem.RegistCallback(mGameRecv);
        LoginStage.RegistCallback(mGameRecv);
        ObjectManager.RegistCallback(mGameRecv);
        RecordSystem.RegistCallback(mGameRecv);
        CustomSystem.RegistCallback(mGameRecv);
        ServerCustom.RegistCallBack();
        mGameRecv.RegistCallBack("on_entry_scene", GameSceneManager.on_entry_scene);
        mGameRecv.RegistCallBack("on_exit_scene", on_exit_scene);
        mGameRecv.RegistCallBack("on_create_view", args => ViewSystem.on_create_view(args.GetInt(0), args.GetInt(1)));
        mGameRecv.RegistCallBack("on_delete_view", args => ViewSystem.on_delete_view(args.GetInt(0)));
        mGameRecv.RegistCallBack("on_view_property", args => ViewSystem.on_view_property(args.GetInt(0), args.GetInt(1)));
        mGameRecv.RegistCallBack("on_view_add", args => ViewSystem.on_view_add(args.GetInt(0), args.GetInt(1)));
        mGameRecv.RegistCallBack("on_view_remove", args => ViewSystem.on_view_remove(args.GetInt(0), args.GetInt(1)));
        mGameRecv.RegistCallBack("on_view_object_property_change", args => ViewSystem.on_view_object_property_change(args.GetInt(0), args.GetInt(1), args.GetString(2)));
    }

    static void on_exit_scene(VarList args)
    {
        // The main screen's parts leave the scene as they entered it with the role (OnRoleEnter).
        PlayerMainViewPanel panel = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
        if (panel != null)
        {
            panel.OnSceneExit();
        }
        ObjectManager.Clear();
        GameSceneManager.on_exit_scene(args);
    }

    public void UnInitNetWork()
    {
        if (mSock != null)
        {
            mSock.UdpClose();
            mSock.Disconnect(true);
        }
        mSock = null;
        mGameSock = null;
        mGameClient = null;
        mGameRecv = null;
        mGameSender = null;
        mbNetInit = false;
        SocketRevMsgHandle.UdpSpeedUpState = false;
    }

    public void FreeOnDestroy()
    {
        UnInitNetWork();
        ObjectManager.Clear();
    }

    /// <summary>
    /// First start: the login screen.
    /// </summary>
    public void StartGame()
    {
        InitNetWork();
        InitGameWord();
        GUIManager.ShowView<LoginPanel>();
    }

    /// <summary>
    /// Start again logged in with the given server and account.
    /// </summary>
    public void RestartGame(string strServerIP, int iServerPort, string strUserName, string strPassword, int iLoginType)
    {
        InitNetWork();
        InitGameWord();
        if (!ConnectStage.ConnectTo(strServerIP, iServerPort, strUserName, strPassword, iLoginType))
        {
            GUIManager.ShowView<LoginPanel>();
        }
    }

    public void GoBackLogin()
    {
        InitNetWork();
        InitGameWord();
        GUIManager.ShowView<LoginPanel>();
    }

    public void AnySdkLogOut(string ret, string msg)
    {
        LogSystem.LogWarning("Game.AnySdkLogOut ", ret, " ", msg);
        LoginStage.GoBackLogin();
    }

    public void AnySdkGoBackLogin()
    {
        LoginStage.GoBackLogin();
    }

    /// <summary>
    /// Forgets the game's objects, scene and views, keeping the connection.
    /// </summary>
    public void ReChooseRoleClear()
    {
        ObjectManager.Clear();
        GameSceneManager.on_exit_scene(new VarList());
        if (mGameClient != null)
        {
            mGameClient.ClearAll();
        }
        ConnectStage.mbEnterGame = false;
    }

    /// <summary>
    /// Back to the role list: the game is cleared and the account logs in again; a role named in
    /// LoginStage.mstrAutoChooseName is then entered at once.
    /// </summary>
    public void ReChooseRole()
    {
        ReChooseRoleClear();
        GUIManager.DestroyAllView();
        ConnectStage.ConnectGameServer();
        // The role list, not the role just left (the re-entry that ends a fight server's visit).
        ConnectStage.mbNeedReConnect = false;
    }

    /// <summary>
    /// Opens the UDP channel from the server connected to.
    /// </summary>
    public void UdpOpen()
    {
        if (mSock == null)
        {
            return;
        }
        string uid = string.Empty;
        IGameSceneObj player = mGameClient.GetCurrentPlayer();
        if (player != null)
        {
            player.QueryPropString("Uid", ref uid);
        }
        bool ok = mSock.UdpOpen(uid, string.Empty, 0, ConnectStage.GetServerIP());
        SocketRevMsgHandle.UdpSpeedUpState = ok;
        if (ok)
        {
            mfUdpOpenTime = Time.realtimeSinceStartup;
        }
    }

    public void UdpClose()
    {
        if (mSock != null)
        {
            mSock.UdpClose();
        }
        if (mfUdpOpenTime >= 0f)
        {
            mfUdpTotalTime += Time.realtimeSinceStartup - mfUdpOpenTime;
            mfUdpOpenTime = -1f;
        }
        SocketRevMsgHandle.UdpSpeedUpState = false;
    }

    /// <summary>
    /// Reports the whole seconds the UDP channel has been open since the last report.
    /// </summary>
    public void SendTotalUdpTime()
    {
        float total = mfUdpTotalTime;
        float now = Time.realtimeSinceStartup;
        if (mfUdpOpenTime >= 0f)
        {
            total += now - mfUdpOpenTime;
            mfUdpOpenTime = now;
        }
        mfUdpTotalTime = 0f;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_UDP_SPEED_TIME, (int)total);
    }

    /// <summary>
    /// Sends a new delay probe; the server echoes its key and GetDelayTime gives when it went.
    /// Older probes are forgotten.
    /// </summary>
    public void RestTime()
    {
        mDelayTimes.Clear();
        miDelayKey++;
        mfDelayTime = Time.realtimeSinceStartup;
        mDelayTimes[miDelayKey] = mfDelayTime;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DELAY_TIME, miDelayKey);
    }

    /// <summary>
    /// When the probe with this key was sent; the last probe's time for an unknown key.
    /// </summary>
    public float GetDelayTime(int key)
    {
        float time;
        if (mDelayTimes.TryGetValue(key, out time))
        {
            return time;
        }
        return mfDelayTime;
    }

    public void OnSockConnected()
    {
        ConnectStage.OnConnected();
    }

    public void OnSockConnectFail()
    {
        ConnectStage.OnConnectFail();
    }

    public void OnSockClose()
    {
        ConnectStage.OnClosed();
    }
}
