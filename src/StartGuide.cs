/*
 * Runs the game client's startup sequence as a Unity component. It initialises the platform SDK
 * and collects channel, device and version details through a chain of SDK callbacks. It then
 * downloads CustomInfo.xml, checks for a client update and, once the network is reachable, starts
 * five configuration downloads. Each file is fetched from the updater's domain address first and,
 * after a load failure, once more from its IP address; further failures or empty content show a
 * box whose callbacks retry or quit. Each success sets one slot in ConfigStateLoaded, and when all
 * five are set the GameUpdater runs its resource update.
 */
using UnityEngine;
using System;


public class StartGuide : MonoBehaviour
{
    /// <summary>
    /// One value per remote file in the startup download. The integer value of each member indexes
    /// ConfigStateLoaded, so the member order must match that array.
    /// </summary>
    public enum ConfigEnum
    {
        ShopData,
        ConfigData,
        ServerData,
        NoticeData,
        LanguageData
    }

    /// <summary>
    /// Guide UI on the same GameObject, found or added once the SDK reports success. It is null
    /// until then, so every use below is guarded.
    /// </summary>
    GuideUI muiGuide;

    /// <summary>
    /// Added in SnailSDKInitFinished. ConfigDownLoadOk hands control to it once all files are in,
    /// and SetVerifyVersion asks it to judge the version string.
    /// </summary>
    GameUpdater mGameUpdater;
	/// <summary>
	/// Total memory value reported by the SDK, parsed in GetAllMemorySize to choose the first-run
	/// image quality.
	/// </summary>
	private int memorySize;
	/// <summary>
	/// Grows by 0.2 on each ServerStateListner tick and is reset by LoadServerFile; passing 10 ends
	/// the polling.
	/// </summary>
	private float overTimer;

    /// <summary>
    /// One flag per ConfigEnum member, so its length of five must follow that enum.
    /// ConfigDownLoadOk clears all flags once every one is set.
    /// </summary>
    bool[] ConfigStateLoaded = new bool[5];

    /// <summary>
    /// True only when every flag is set. For example, with Shop, Config, Server and Notice loaded
    /// but Language still pending, the loop reaches the false slot and returns false.
    /// </summary>
    bool bConfigLoaded
    {
        get
        {
            for (int i = 0; i < ConfigStateLoaded.Length; ++i)
            {
                if (!ConfigStateLoaded[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
	/// <summary>
	/// PlayerPrefs key whose int value is 1 until the first run has chosen an image quality, then
	/// 0; the default of 1 applies when the key is absent.
	/// </summary>
	private string TZfirstRunGame = "TZfirstRunGame";
	/// <summary>
	/// PlayerPrefs key that stores the chosen GameQuality as an int.
	/// </summary>
	private string ImageQuality = "ImageQuality";
    /// <summary>
    /// Marks one file as loaded. Setting the same member twice is harmless because the slot is
    /// simply written true again.
    /// </summary>
    void SetConfigLoaded(ConfigEnum Config)
    {
        LogSystem.LogWarning("SetConfigLoaded : ", Config.ToString());
        ConfigStateLoaded[(int)Config] = true;
    }

    /// <summary>
    /// Callback for getDeviceType that only stores the reported device type in Config.phoneType.
    /// </summary>
    void ErrorDeubebug(string phoneType)
    {
        Config.phoneType = phoneType;
    }

    /// <summary>
    /// Starts the startup chain; every later step waits for the SDK to call SnailSDKInitFinished.
    /// </summary>
    void Start()
    {
        SnailPluginsUtils.getInstance.AwakeInit(SnailSDKInitFinished);
        Singleton<DataCollectionManager>.Instance.init();
    }

    /// <summary>
    /// SDK init result "0" means success: GuideUI is reused if present, while WebStreamLoader,
    /// GameGuide and GameUpdater are added. Any other result calls AwakeInit again with this same
    /// callback, so repeated failures keep retrying with no limit in this code.
    /// </summary>
    void SnailSDKInitFinished(string result)
    {
        if ("0".Equals(result))
        {
            muiGuide = this.gameObject.GetComponent<GuideUI>();
            if (muiGuide == null)
            {
                muiGuide = gameObject.AddComponent<GuideUI>();
            }
            this.gameObject.AddComponent<WebStreamLoader>();
            this.gameObject.AddComponent<GameGuide>();
            mGameUpdater = gameObject.AddComponent<GameUpdater>();
            LogSystem.LogWarning("StartGuide Start:" + result);
            InitLoginLog();
        }
        else
        {
            InitSnailSDKErrorEventHandler(null);
        }
    }

    /// <summary>
    /// Shows the init message, then starts the SDK query chain. The channel name callback leads
    /// through unique name, address id and current version to LoadGameConfigFile, while the device
    /// type arrives separately in ErrorDeubebug.
    /// </summary>
    void InitLoginLog()
    {
        Language.Destroy();
        if (muiGuide != null)
        {
            muiGuide.CreateBackPanel();
            muiGuide.ShowInfo(Config.GetUdpateLangage("GameInit"));
        }
        
        SnailPluginsUtils.getInstance.InitLoginLog();

        SnailPluginsUtils.getInstance.GetChannelName(getChannelName);
        SnailPluginsUtils.getInstance.getDeviceType(ErrorDeubebug);
        SnailPluginsUtils.getInstance.U3DCustomEvent("2", "267", string.Empty, "44", Config.ScreenResolution);
        Singleton<DataCollectionManager>.Instance.StartCollect(DataCollectType.GAME_END);
    }

    /// <summary>
    /// Ignores its argument and re-runs SDK initialisation with the same completion handler.
    /// </summary>
    void InitSnailSDKErrorEventHandler(object param)
    {
        SnailPluginsUtils.getInstance.AwakeInit(SnailSDKInitFinished);
    }

    /// <summary>
    /// Result "0" starts the guide. Any other result shows an error box with no callbacks, so the
    /// flow does not continue from here.
    /// </summary>
    void AnySDKUtilInit(string result)
    {
        if (result == "0")
        {
            StartGameGuide();
        }
        else
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(1, Config.GetUdpateLangage("freeshopInitError"), null, null, "");
        }
    }

    /// <summary>
    /// Entry point once no client update is needed. targetEffectAnalysis has an empty body, so this
    /// reduces to the network check.
    /// </summary>
    void StartGameGuide()
    {
        targetEffectAnalysis();
        StartNetCheck();
    }

    /// <summary>
    /// When the device reports no connection, the box's first callback re-runs this check and the
    /// second quits; there is no automatic retry.
    /// </summary>
    void StartNetCheck()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("netError"), StartNetCheck, StartQuit, "");
        }
        else
        {
            RunStartGuide();
        }
    }

    void StartQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Stores the bundle identifier, using Config.DefaultBundleIdentifier when the SDK returns null
    /// or empty. It then asks for the channel unique name, which continues the chain.
    /// </summary>
    public void getChannelName(string bundleIdentifier)
    {
        Config.BundleIdentifier = bundleIdentifier;
        if (string.IsNullOrEmpty(Config.BundleIdentifier))
        {
            Config.BundleIdentifier = Config.DefaultBundleIdentifier;
        }
        SnailPluginsUtils.getInstance.GetChannelUniqueName(OnU3DgetChannelUniqueName);
    }

    void OnU3DgetChannelUniqueName(string str)
    {
        Config.strChannelUniqueName = str;
        SnailPluginsUtils.getInstance.U3DgetChannelAdressId(OnU3DgetChannelAdressId);
    }

    /// <summary>
    /// Last link before the version query. It derives channelName from the bundle identifier and
    /// only logs when that comes back empty, so an empty channel does not stop startup.
    /// </summary>
    void OnU3DgetChannelAdressId(string str)
    {
        Config.strAdressId = str;
        Config.channelName = GetChannelName(Config.BundleIdentifier);
        LogSystem.LogWarning("getChannelName: " + Config.strChannelUniqueName, " ", Config.strAdressId, " ", Config.BundleIdentifier + " " + Config.channelName);
        if (string.IsNullOrEmpty(Config.channelName))
        {
            LogSystem.LogWarning("not in AnySDK");
        }

        SnailPluginsUtils.getInstance.U3DGetCurrentVersion(CurrentVersionHandler);
    }

    /// <summary>
    /// Returns the text after the first occurrence of Config.BundleIDSuffix, or the whole
    /// identifier when the suffix is absent. Example: with suffix ".ch." and identifier
    /// "app.ch.store", IndexOf gives 3, so Substring(3 + 4) returns "store".
    /// </summary>
    string GetChannelName(string bundleIdentifier)
    {
        string suffix = Config.BundleIDSuffix;
        int nRet = bundleIdentifier.IndexOf(suffix);
        if (nRet != -1)
        {
            return bundleIdentifier.Substring(nRet + suffix.Length);
        }
        else
        {
            return bundleIdentifier;
        }
    }

    /// <summary>
    /// Stores the client version and starts the CustomInfo.xml download, the first remote file.
    /// </summary>
    public void CurrentVersionHandler(string version)
    {
        Config.version = version;
        LoadGameConfigFile();
    }

    /// <summary>
    /// Reached once CustomInfo.xml has been stored, from either the domain callback or the IP
    /// callback.
    /// </summary>
    void createGameConfigUpdater()
    {
        CheckVersionUpdate();
    }

    /// <summary>
    /// With an empty Config.ClientInstallUrl it logs and returns, and no further step of the
    /// startup chain is started from here.
    /// </summary>
    void CheckVersionUpdate()
    {
        if (muiGuide != null)
        {
            muiGuide.ShowInfo(Config.GetUdpateLangage("CheckVersionUpdate"));
        }
        LogSystem.LogWarning("CheckVersionUpdate : ", Config.ClientInstallUrl);
        if (string.IsNullOrEmpty(Config.ClientInstallUrl))
        {
            LogSystem.LogWarning("CheckVersionUpdate Error::", Config.ClientInstallUrl);
            return;
        }
        // The result handler is registered before the check starts, so the SDK has somewhere to
        // deliver the outcome.
        SnailPluginsUtils.getInstance.SetCheckUpdate(OnCheckVersionUpdate);
        SnailPluginsUtils.getInstance.U3DCheckUpdate(Config.ClientInstallUrl, Config.ClientInstallUrl);
    }

    /// <summary>
    /// Only a false result (no update) continues to the network check and downloads; on true,
    /// nothing further happens in this class.
    /// </summary>
    void OnCheckVersionUpdate(bool isUpdate)
    {
        LogSystem.LogWarning("StartGuide::OnCheckVersionUpdate:", isUpdate);
        if (!isUpdate)
        {
            StartGameGuide();
        }
    }

    void AnySDKUtilSwitchAccount(string result, string msg)
    {
        
    }

    /// <summary>
    /// Null or empty tokens are ignored, leaving any earlier value in Config untouched.
    /// </summary>
    public void GetDeviceTokenHandler(string deviceToken)
    {
        if (!string.IsNullOrEmpty(deviceToken))
        {
            Config.SetMacAddress(deviceToken);
            LogSystem.LogWarning("---------------------------- 设置iostoken=" + deviceToken);
        }
    }

    /// <summary>
    /// Same rule as the device token: only a non-empty id is stored.
    /// </summary>
    public void GetGoogleIdHandler(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            Config.SetGoogleId(id);
            LogSystem.LogWarning("---------------------------- 设置googleId=" + id);
        }
    }

    /// <summary>
    /// First attempt for Config_Android.xml. Unity's overloaded == makes this null check true for a
    /// destroyed component, so late callbacks do nothing. A load failure retries once from the IP
    /// address, while success goes straight to OnConfigLoadComplete.
    /// </summary>
    void OnConfigLoadCallback(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            LoadConfigFile2();
            return;
        }

        // 处理找到的数据
        OnConfigLoadComplete(strContent);
    }

    /// <summary>
    /// Shared by both Config_Android.xml callbacks. Empty content shows a box that retries from the
    /// domain address or quits. Otherwise the content is stored first, then the following steps
    /// read values by key through Config.GetUpdaterConfig, server polling starts, and the
    /// ConfigData flag is set last.
    /// </summary>
    void OnConfigLoadComplete(string strContent)
    {
        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadConfigFile, OnLoadDataQuit, "");
            return;
        }
        Config.SetUpdateGuideInfo(strContent);

        SetVerifyVersion();


        // Starts server-state polling rather than a download; ServerData is set by the Servers.xml
        // callbacks, not by this call.
        LoadServerFile();

        //是否开启异常数据捕获
        SetEnableCatcher();

        //开启打印模式
        SetDebugModel();

        //评价链接的模式
        SetAppStoreCommentModel();
        //全球排行榜的地址
        RankManager.global_rank_addr = Config.GetUpdaterConfig("GlobalRankUrl", "Value");
        ConfigDownLoadOk(ConfigEnum.ConfigData);
    }

    /// <summary>
    /// Timer tick for server state. When data is ready, GameGuide is told the list is available and
    /// the timer is removed. Otherwise overTimer grows by 0.2 per tick and passes 10 after roughly
    /// 50 ticks. At that point the timer is removed and a local server list is tried; a retry/quit
    /// box appears only if that also fails.
    /// </summary>
    void ServerStateListner()
    {
        if (ServerStateManager.GetInstance().dataIsReady)
        {
            GameGuide GuideManager = gameObject.GetComponent<GameGuide>();
            if (GuideManager != null)
            {
                GuideManager.OnServerListStatus(true);
            }
            TimerManager.Destroy("LoginServerStateData");
        }
        else
        {
            overTimer += 0.2f;
            if (overTimer > 10)
            {
                TimerManager.Destroy("LoginServerStateData");
                //尝试加载本地server节点数据
                bool loaded = ServerStateManager.GetInstance().ReadLocalServerList();
                if (loaded)
                {
                    GameGuide ChooseServerPanel = GetComponent<GameGuide>();
                    if (ChooseServerPanel != null)
                    {
                        ChooseServerPanel.OnServerListStatus(true);
                    }
                    return;
                }
                if (muiGuide != null)
                    muiGuide.ShowMBox(3, Config.GetUdpateLangage("sdf"), OnLoadServerRetry, OnLoadServerQuit, "");
            }
        }
    }

    /// <summary>
    /// Any value other than exactly "1", including null, leaves the comment link off.
    /// </summary>
    void SetAppStoreCommentModel()
    {
        string modelValue = Config.GetUpdaterConfig("AppStoreCommentModel", "Value");
        Config.bisOpenCommentValue = "1".Equals(modelValue);
        //val is 0 do not open review url  val is 1 open review url
    }

    /// <summary>
    /// Only the exact string "1" enables the catcher; null, empty or any other value disables it.
    /// </summary>
    void SetEnableCatcher()
    {
        string enableCatcher = Config.GetUpdaterConfig("EnableCatcher", "Value");
        if (!string.IsNullOrEmpty(enableCatcher) && enableCatcher.Equals("1"))
        {
			Config.mbEnableCatcher = true;
        }
        else
        {
			Config.mbEnableCatcher = false;
        }
    }

    /// <summary>
    /// Debug mode is on when DebugModel equals "1". NGUI_LOG overwrites NGUIDebug.miOpenLog only
    /// when it parses as an int. A level from 1 to 3 makes sure one "LogUtils" GameObject exists,
    /// looked up by name first. For example, "2" creates it once, while "0" or "4" leaves it alone.
    /// </summary>
    void SetDebugModel()
    {
        string debugValue = Config.GetUpdaterConfig("DebugModel", "Value");
        bool bDebug = "1".Equals(debugValue);
        SnailPluginsUtils.getInstance.U3DSetDebugModel(bDebug);

        string NguiErrorLog = Config.GetUpdaterConfig("NGUI_LOG", "Value");
        if (!string.IsNullOrEmpty(NguiErrorLog))
        {
            int temp = 0;
            if (int.TryParse(NguiErrorLog, out temp))
            {
                NGUIDebug.miOpenLog = temp;
            }
        }
        if (NGUIDebug.miOpenLog > 0 && NGUIDebug.miOpenLog < 4)
        {
            GameObject tGameObj = GameObject.Find("LogUtils");
            if (tGameObj == null)
            {
                tGameObj = new GameObject("LogUtils");
                tGameObj.AddComponent<LogUtils>();
            }
        }
    }

    /// <summary>
    /// First attempt for Servers.xml. A load failure falls back once to the IP address, and empty
    /// content offers a retry from the domain. Success stores the list and sets ServerData.
    /// </summary>
    void OnServerLoadCallback(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnServerLoadCallback:" + strUrl, "     ", eLoadStatus);

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            LoadServerFile2();
            return;
        }

        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadServerConfigFile, OnLoadDataQuit, "");
            return;
        }

        Config.SetServerList(strContent);
        ConfigDownLoadOk(ConfigEnum.ServerData);
    }

    /// <summary>
    /// IP fallback for Config_Android.xml. Failure offers a retry that starts again from the domain
    /// address; success takes the same completion path as the first callback.
    /// </summary>
    void OnConfigLoadCallback2(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnConfigLoadCallback2:" + strUrl, "     ", eLoadStatus);

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("CustomInfoError"), LoadConfigFile, OnErrorQuit, "");
            return;
        }

        OnConfigLoadComplete(strContent);
    }

    /// <summary>
    /// Leaves Config.mbVerifyVersion unchanged when no GameUpdater exists.
    /// </summary>
    void SetVerifyVersion()
    {
        string VerifyVerison = Config.GetUpdaterConfig("VerifyVerison", "Value");
        if (mGameUpdater != null)
        {
            Config.mbVerifyVersion = mGameUpdater.IsVerifyVersion(VerifyVerison);
        }
    }

    void OnServerLoadCallback2(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnServerLoadCallback2:" + strUrl, "     ", eLoadStatus);

        // On failure this restarts the server-state polling and offers to fetch Servers.xml again.
        // ServerData is marked loaded only when the fetch succeeded.
        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            OnLoadServerRetry();
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("CustomInfoError"), LoadServerConfigFile, OnErrorQuit, "");
            return;
        }
        else
        {
            Config.SetServerList(strContent);
        }

        ConfigDownLoadOk(ConfigEnum.ServerData);
    }

    /// <summary>
    /// Restarts the polling only; it does not fetch Servers.xml again.
    /// </summary>
    void OnLoadServerRetry()
    {
        LoadServerFile();
    }

    /// <summary>
    /// Submits the GAME_END collection before quitting, as OnLoadDataQuit and OnQuitSure also do;
    /// OnErrorQuit and StartQuit quit without it.
    /// </summary>
    void OnLoadServerQuit()
    {
        Singleton<DataCollectionManager>.Instance.SubmitCollect(DataCollectType.GAME_END);
        Application.Quit();
    }

    /// <summary>
    /// First attempt for the notice file. A load failure falls back to Notice.xml at the IP
    /// address, and empty content offers a domain retry. Success stores the notice and sets
    /// NoticeData.
    /// </summary>
    void OnNoticeLoadCallback(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnNoticeLoadCallback:" + strUrl, "     ", eLoadStatus);

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            LoadNoticeFile2();
            return;
        }

        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadNoticeFile, OnLoadDataQuit, "");
            return;
        }

        Config.SetServerNotice(strContent);
        ConfigDownLoadOk(ConfigEnum.NoticeData);
    }

    void OnLoadDataQuit()
    {
        Singleton<DataCollectionManager>.Instance.SubmitCollect(DataCollectType.GAME_END);
        Application.Quit();
    }

    /// <summary>
    /// First attempt for shop_item_full.xml, following the same domain-then-IP pattern. Success
    /// stores the shop list and sets ShopData.
    /// </summary>
    void OnShopListLoadCallback(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnShopListLoadCallback:" + strUrl, "     ", eLoadStatus);

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            LoadShopListFile2();
            return;
        }

        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadShopListFile, OnLoadDataQuit, "");
            return;
        }
        Config.SetShopList(strContent);
        ConfigDownLoadOk(ConfigEnum.ShopData);
    }

    /// <summary>
    /// First attempt for CustomInfo.xml. Failure falls back once to the IP address; success stores
    /// the content as it is and moves on to the update check.
    /// </summary>
    void OnGameConfigLoadCallback(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnGameConfigLoadCallback:" + strUrl, "     ", eLoadStatus);

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            LoadGameConfigFile2();
            return;
        }
        Config.SetCustomInfoList(strContent);
        createGameConfigUpdater();
    }

    void OnErrorQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// IP fallback for the notice. A load failure offers a retry from the domain, while empty
    /// content offers a retry from the IP address.
    /// </summary>
    void OnNoticeLoadCallback2(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnNoticeLoadCallback2:" + strUrl);


        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("CustomInfoError"), LoadNoticeFile, OnErrorQuit, "");
            return;
        }

        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadNoticeFile2, OnLoadDataQuit, "");
            return;
        }
        Config.SetServerNotice(strContent);
        ConfigDownLoadOk(ConfigEnum.NoticeData);
    }

    /// <summary>
    /// The URL is the domain address plus the path; with no updater address it is just
    /// "/Config/Config_Android.xml". If no WebStreamLoader is found, no request is made and
    /// ConfigData is never set.
    /// </summary>
    void LoadConfigFile()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strDomainAddress;
        }
        URL += "/Config/Config_Android.xml";
        LogSystem.LogWarning(this.ToString(), URL);

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnConfigLoadCallback);
        }
    }

    /// <summary>
    /// Requests fresh server state, resets the timeout and registers a repeating timer named
    /// "LoginServerStateData". ServerStateListner removes the timer by that same name.
    /// </summary>
    void LoadServerFile()
    {
        ServerStateManager.GetInstance().RequestServerState();
		overTimer = 0.0f;
		TimerManager.AddTimerRepeat("LoginServerStateData", 0.1f, ServerStateListner);

    }

    void LoadServerConfigFile()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strDomainAddress;
        }
        URL += "/Config/Servers.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnServerLoadCallback);
        }
    }

    /// <summary>
    /// Builds the URL from Config.strNoticeName, while the IP fallback asks for the fixed name
    /// Notice.xml.
    /// </summary>
    void LoadNoticeFile()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strDomainAddress;
        }
        URL = URL + "/Config/" + Config.strNoticeName;

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnNoticeLoadCallback);
        }
    }

    /// <summary>
    /// Shows the loading message and fetches CustomInfo.xml under Config.ConfigXMLPath from the
    /// domain address.
    /// </summary>
    void LoadGameConfigFile()
    {
        if (muiGuide != null)
        {
            muiGuide.ShowInfo(Config.GetUdpateLangage("LoadConfig"));
        }
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strDomainAddress;
        }
        URL = URL + Config.ConfigXMLPath + "/CustomInfo.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnGameConfigLoadCallback);
        }
    }

    /// <summary>
    /// Unlike the other loaders, this one logs before returning when no WebStreamLoader is found.
    /// </summary>
    void LoadShopListFile()
    {
        WebStreamLoader webSreamLoader = Instance.Get<WebStreamLoader>();
        if (webSreamLoader == null)
        {
            LogSystem.LogWarning("LoadShopListFile webSreamLoader is null");
            return;
        }
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strDomainAddress;
        }
        URL = URL + Config.ConfigXMLPath + "/shop_item_full.xml";
        webSreamLoader.ReadStream(URL, OnShopListLoadCallback);
    }

    /// <summary>
    /// Each loader ending in 2 repeats its counterpart but uses the updater's IP address instead of
    /// the domain address. It routes to a callback ending in 2, where failures end in a retry box
    /// rather than another fallback.
    /// </summary>
    void LoadConfigFile2()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strIPAddress;
        }
        URL += "/Config/Config_Android.xml";
        LogSystem.LogWarning(this.ToString(), URL);

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnConfigLoadCallback2);
        }
    }

    void LoadServerFile2()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strIPAddress;
        }
        URL += "/Config/Servers.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnServerLoadCallback2);
        }
    }

    void LoadNoticeFile2()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strIPAddress;
        }
        URL += "/Config/Notice.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnNoticeLoadCallback2);
        }
    }

    void LoadGameConfigFile2()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strIPAddress;
        }
        URL = URL + Config.ConfigXMLPath + "/CustomInfo.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnGameConfigLoadCallback2);
        }
    }

    void LoadShopListFile2()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strIPAddress;
        }
        URL = URL + Config.ConfigXMLPath + "/shop_item_full.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnShopListLoadCallback2);
        }
    }

    /// <summary>
    /// IP fallback for CustomInfo.xml. Failure offers a retry through LoadGameConfigFile, which
    /// starts again from the domain.
    /// </summary>
    void OnGameConfigLoadCallback2(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnGameConfigLoadCallback:" , strUrl , "    ", eLoadStatus);

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("CustomInfoError"), LoadGameConfigFile, OnErrorQuit, "");
            return;
        }

        Config.SetCustomInfoList(strContent);
        createGameConfigUpdater();
    }

    /// <summary>
    /// IP fallback for the shop list. A load failure offers a domain retry, while empty content
    /// offers an IP retry.
    /// </summary>
    void OnShopListLoadCallback2(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnShopListLoadCallback2:", strUrl, "    ", eLoadStatus);


        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("ShopInfoError"), LoadShopListFile, OnErrorQuit, "");
            return;
        }

        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadShopListFile2, OnLoadDataQuit, "");
            return;
        }
        ConfigDownLoadOk(ConfigEnum.ShopData);
        Config.SetShopList(strContent);
    }

    /// <summary>
    /// Issues all five download requests in a row without waiting, so they can finish in any order
    /// and ConfigDownLoadOk collects them. Server-state polling begins separately once
    /// Config_Android.xml arrives. Plugin initialisation runs right after the requests are issued.
    /// </summary>
    void RunDownLoadRemoteFiles()
    {
        LoadShopListFile();

        LoadConfigFile();

        LoadLanguageFile();

        LoadServerConfigFile();

        LoadNoticeFile();

        initSnailPlugins();
    }

    /// <summary>
    /// Fetches Language.xml from the domain address; its IP fallback is LoadLanguageFile2.
    /// </summary>
    void LoadLanguageFile()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strDomainAddress;
        }
        URL += "/Config/Language.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnLanguageComplete);
        }
    }

    /// <summary>
    /// Follows the same pattern as the other first attempts; success stores the word table and sets
    /// LanguageData.
    /// </summary>
    void OnLanguageComplete(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnLanguageComplete:" + strUrl, "     ", eLoadStatus);

        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            LoadLanguageFile2();
            return;
        }

        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadLanguageFile, OnLoadDataQuit, "");
            return;
        }
        Config.SetWordsInfo(strContent);

        ConfigDownLoadOk(ConfigEnum.LanguageData);
    }

    void LoadLanguageFile2()
    {
        Config.GameAddress mGameAddress = Config.GetUpdaterAddress();
        string URL = string.Empty;
        if (mGameAddress != null)
        {
            URL = mGameAddress.strIPAddress;
        }
        URL += "/Config/Language.xml";

        WebStreamLoader tWebStreamLoader = Instance.Get<WebStreamLoader>();
        if (tWebStreamLoader != null)
        {
            tWebStreamLoader.ReadStream(URL, OnLanguageComplete2);
        }
    }

    /// <summary>
    /// IP fallback for Language.xml. A load failure offers a domain retry with the
    /// LanguageInfoError message.
    /// </summary>
    void OnLanguageComplete2(string strUrl, WebLoadStatus eLoadStatus, string strContent)
    {
        if (this == null)
            return;

        LogSystem.LogWarning("StartGuide OnLanguageComplete2:", strUrl , "    ", eLoadStatus);


        if (eLoadStatus != WebLoadStatus.WLS_SUCCESS)
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("LanguageInfoError"), LoadLanguageFile, OnErrorQuit, "");
            return;
        }

        if (string.IsNullOrEmpty(strContent))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(3, Config.GetUdpateLangage("GameDataAnomalies"), LoadLanguageFile2, OnLoadDataQuit, "");
            return;
        }
        ConfigDownLoadOk(ConfigEnum.LanguageData);
        Config.SetWordsInfo(strContent);
    }

    /// <summary>
    /// Called by every successful download.
    /// </summary>
    void ConfigDownLoadOk(ConfigEnum ConfigData)
    {
        SetConfigLoaded(ConfigData);
        if (bConfigLoaded)
        {
            Array.Clear(ConfigStateLoaded, 0, ConfigStateLoaded.Length);
            if (mGameUpdater != null)
            {
               // This runs once, when the final flag is set. The flags are cleared first, so a
               // later success does not call it again.
               mGameUpdater.RunUpdaterResource();
            }
            else
            {
                LogSystem.LogWarning("Error:: mGameUpdater is null!!");
            }
        }
    }

    /// <summary>
    /// Registers SDK services after the download requests are issued. The memory size callback
    /// drives the first-run quality choice, and the account check runs only when Config.accInfo
    /// holds at least two entries.
    /// </summary>
    void initSnailPlugins()
    {
        //初始化应用的自定义注册地址
        SnailPluginsUtils.getInstance.U3DInitRegisterServerAddress(Config.registerServerUrl);
        Singleton<DataCollectionManager>.Instance.DataCollectionInit(0, string.Empty, string.Empty, string.Empty);
        SnailPluginsUtils.getInstance.U3DGetAllMemorySize(GetAllMemorySize);
        // MUI2 微信
        SnailPluginsUtils.getInstance.U3DRegisterWeChat(Config.wxAndroidId);
        // MUI2 帐号检测,获取帐号字符
        if (Config.accInfo.Count >= 2)
        {
            SnailPluginsUtils.getInstance.U3DStartCheckAcc(Config.accInfo["1"].ToArray(), Config.accInfo["2"].ToArray());
        }
        SnailPluginsUtils.getInstance.U3DWeChatCheck();

       
        // MUI2 获取推送
        SnailPluginsUtils.getInstance.U3DStartPushService("1234567890", Config.pushServiceIP, Config.pushServicePOST);

        //初始化anysdk
        if (Config.bANYSDK)
        {
            SnailPluginsUtils.getInstance.AnySdkInit();
            SnailPluginsUtils.getInstance.AnySDKIOSInit(Config.appid, Config.appkey, Config.gameId, "7", Config.channelId, Config.debug);
        }
        SnailPluginsUtils.getInstance.U3DGetDeviceToken(GetDeviceTokenHandler);
        //获取PC登录需要数据（androi 暂时为 google play id）


        SnailPluginsUtils.getInstance.U3DGetGoogleId(GetGoogleIdHandler);
        
    }
	///< 总内存
	public void GetAllMemorySize(string allMemorySize) {

		// int.Parse throws on a non-numeric string, so the reported size must be digits.
		memorySize = int.Parse (allMemorySize);
		// Quality is chosen only on the first run. The flag is written as 0 before the choice, so
		// later runs never override a saved quality.
		bool firstRunGame = PlayerPrefs.GetInt (TZfirstRunGame, 1) == 1;
		if (firstRunGame) 
		{
			///< 第一次运行游戏
			PlayerPrefs.SetInt (TZfirstRunGame,0);
			// Thresholds are inclusive: up to 800 gives SUPER_LOW, up to 1900 LOW, up to 2900
			// MIDDLE, and anything larger HIGH. For example, "2048" passes the 800 and 1900 checks
			// and gives MIDDLE.
			if (memorySize <= 800)
			{
				SetImageQuality (GameQuality.SUPER_LOW);
			} 
			else if (memorySize <= 1900) 
			{
				SetImageQuality (GameQuality.LOW);
			} 
			else if (memorySize <= 2900) 
			{
				SetImageQuality (GameQuality.MIDDLE);
			} 
			else 
			{
				SetImageQuality (GameQuality.HIGH);
			}
		}
	}

	/// <summary>
	/// Only writes the preference; nothing in this class applies the quality.
	/// </summary>
	void SetImageQuality(GameQuality quality)
	{
		
		PlayerPrefs.SetInt(ImageQuality, (int)quality);
	}

    void targetEffectAnalysis()
    {
    }

    /// <summary>
    /// Shows the download message and starts the five downloads; reached only after the network
    /// check succeeds.
    /// </summary>
    void RunStartGuide()
    {
        LogSystem.LogWarning("StartGuide::RunStartGuide");
        if (muiGuide != null)
        {
            muiGuide.ShowInfo(Config.GetUdpateLangage("DownLoadResList"));
        }
        RunDownLoadRemoteFiles();
    }

    /// <summary>
    /// Plays the movie full screen on a black background, and any input cancels it.
    /// </summary>
    void PlayMovie(string strMovie)
    {
        Handheld.PlayFullScreenMovie(strMovie, Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    /// <summary>
    /// Each Escape press shows a quit confirmation; only the confirm button has a callback.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (muiGuide != null)
                muiGuide.ShowMBox(2, Config.GetUdpateLangage("quit"), OnQuitSure, null, "");
        }
    }

    /// <summary>
    /// Submits the GAME_END collection that InitLoginLog started, then quits.
    /// </summary>
    void OnQuitSure()
    {
        Singleton<DataCollectionManager>.Instance.SubmitCollect(DataCollectType.GAME_END);
        Application.Quit();
    }
}
