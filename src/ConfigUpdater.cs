/*
 * Fetches the remote configuration the game needs before start-up and calls back once every part
 * has arrived. LoadUpadaterConfigFile stores the callback and starts a chain: first the guide
 * config, which is skipped when Config.ConfigLoaded is already true, then CustomInfo.xml. Only
 * after CustomInfo.xml succeeds does RunDownLoadRemoteFiles start six independent loads. Each
 * finished part sets its slot in ConfigStateLoaded through ConfigDownLoadOk, and the stored
 * callback runs once all slots are set. Server status requests finish through listener fields that
 * Update polls each frame, and a frame-count timeout falls back to downloading the server list
 * files.
 */
using System;
using UnityEngine;

public class ConfigUpdater : MonoBehaviour
{
	/// <summary>
	/// The guide U.
	/// </summary>
	private GuideUI guideUI;

	/// <summary>
	/// The game config load success.
	/// </summary>
	private GameConfigLoadCallback gameConfigLoadCallback;

	/// <summary>
	/// One flag per ConfigEnum member, indexed by the member's integer value. The length must equal
	/// the member count: otherwise SetConfigLoaded goes out of range, or bConfigLoaded can never
	/// become true.
	/// </summary>
	private bool[] ConfigStateLoaded = new bool[6];

	private enum ConfigEnum
	{
		ShopData,
		ConfigData,
		ServerData,
		NoticeData,
		AllServerData,
		LanguageData,
	};

	public delegate void GameConfigLoadCallback();

	/// <summary>
	/// True only when every slot is set, so five loaded parts out of six still give false.
	/// </summary>
	private bool bConfigLoaded
	{
		get
		{
			for (int i = 0; i < ConfigStateLoaded.Length; ++i)
			{
				if (false == ConfigStateLoaded[i])
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Loads the updater config file.
	/// </summary>
	public void LoadUpadaterConfigFile(GameConfigLoadCallback callback)
	{
		// The callback must be set before the chain starts, because ConfigDownLoadOk invokes it
		// with no null check once all parts are loaded.
		gameConfigLoadCallback = callback;
		LoadPlatformConfigXml();
	}

	/// <summary>
	/// Starts all six tracked parts at once, and they may finish in any order. LoadConfigFile
	/// completes synchronously, while the others finish in later load callbacks or frames.
	/// initSnailPlugins is not one of the tracked parts.
	/// </summary>
	private void RunDownLoadRemoteFiles()
	{
		LoadConfigFile();
		RequestServerState();
		RequestAllServerState();

		LoadNoticeFile();
		LoadShopListFile();
		LoadLanguageFile();
		initSnailPlugins();
	}

	private Action m_allServerStateListner;
	private Action m_serverStateListner;
	/// <summary>
	/// Both flags start true, so Update does nothing until a request sets its flag to false. Each
	/// flag goes back to true once its listener has run in Update.
	/// </summary>
	private bool mIsAllServerComplete = true;
	private bool mIsServerComplete = true;
	/// <summary>
	/// Counts frames while either request is pending. It is reset only when the timeout branch
	/// fires.
	/// </summary>
	private int WaitUpdateCount;
	private int UPDATEMAX = 500;

	void initSnailPlugins()
	{
		SnailPluginsUtils.getInstance.DataCollectionInit(0, string.Empty, string.Empty, string.Empty, string.Empty);
		SnailPluginsUtils.getInstance.U3DRegisterWeChat(Config.wxAndroidId);
		// Account checking starts only when accInfo has at least two entries, and it reads the
		// lists keyed "1" and "2".
		if(Config.accInfo.Count >= 2){
			SnailPluginsUtils.getInstance.U3DStartCheckAcc(Config.accInfo["1"].ToArray(), Config.accInfo["2"].ToArray());
		}

		SnailPluginsUtils.getInstance.U3DWeChatCheck();
		SnailPluginsUtils.getInstance.U3DStartPushService("1234567890", Config.pushServiceIP, Config.pushServicePOST);
	}
	

    void GetGoogleIdHandler(string id)
    {
        // A null or empty id leaves Config untouched.
        if (!string.IsNullOrEmpty(id))
        {
            Config.SetGoogleId(id);
            LogSystem.LogWarning("---------------------------- 设置googleId="+id);
        }
    }

	void ErrorDeubebug(string phoneType)
	{
		Config.phoneType = phoneType;
	}

	/// <summary>
	/// 加载配置
	/// </summary>
	void LoadConfigFile()
	{
		// These settings are read from updater config already held in memory, so ConfigData is
		// marked loaded at once, with no download.
		SetEnableCatcher();
		SetDebugModel();
		SetAppStoreCommentModel();
        ConfigDownLoadOk(ConfigEnum.ConfigData);
	}

	void ConfigDownLoadOk(ConfigEnum ConfigData)
	{
		SetConfigLoaded(ConfigData);

        // A part that failed never sets its slot, so the callback is not invoked while any slot is
        // still unset.
        if (bConfigLoaded)
        {
            gameConfigLoadCallback();
        }
	}

	void SetConfigLoaded(ConfigEnum Config)
	{
		LogSystem.LogWarning("SetConfigLoaded : ", Config);
		ConfigStateLoaded[(int)Config] = true;
	}

	void SetAppStoreCommentModel()
	{
		string value = Config.GetUpdaterConfig("AppStoreCommentModel", "Value");
		// Only the exact string "1" turns the flag on. Null, empty or any other value turns it
		// off, since "1".Equals(null) is false.
		Config.bisOpenCommentValue = "1".Equals(value);
	}


	/// <summary>
	/// 是否开启捕获异常
	/// </summary>
	void SetEnableCatcher()
	{
		string value = Config.GetUpdaterConfig("EnableCatcher", "Value");
		// The same rule applies here: anything other than "1", including null, leaves the catcher
		// disabled.
		if (!string.IsNullOrEmpty(value) && value.Equals("1"))
		{
			Config.mbEnableCatcher = true;
		}
		else
		{
			Config.mbEnableCatcher = false;
		}
	}

	/// <summary>
	/// 是否打开debug模式
	/// </summary>
	void SetDebugModel()
	{
		string value = Config.GetUpdaterConfig("DebugModel", "Value");
		bool bDebugModel = "1".Equals(value);
        SnailPluginsUtils.getInstance.U3DSetDebugModel(bDebugModel);

        // 收集debug信息的URL（不用随平台）
        Config.strCollectUrl = Config.GetUpdaterConfig("CollectUrl", "Value");
    }

	void Awake()
	{
		// This may be null when no GuideUI exists in the scene, which is why every UI call below
		// checks it first.
		guideUI = GameObject.FindObjectOfType<GuideUI>();
	}

	/// <summary>
	/// Polls each frame for server-status callbacks so their follow-up work runs on the main
	/// thread, not inside ServerStateManager's callback. After UPDATEMAX frames (500) the
	/// outstanding listeners run anyway and decide between the status data and the list files.
	/// </summary>
	void Update()
	{
		if (!mIsAllServerComplete || !mIsServerComplete)
		{
			// On timeout only the listeners that have not completed yet run.
			if (WaitUpdateCount >= UPDATEMAX)
			{
				LogSystem.LogWarning("The server status waiting too long... start http load.");

				// The listener field is cleared before the direct call, so a listener stored
				// earlier is not run again once a later request clears the flag.
				if (!mIsServerComplete)
				{
					m_serverStateListner = null;
					ServerStateListner();
				}
				if (!mIsAllServerComplete)
				{
					m_allServerStateListner = null;
					AllServerStateListner();
				}
				WaitUpdateCount = 0;
				mIsAllServerComplete = true;
				mIsServerComplete = true;
			}
			else
			{
				// A listener is run, cleared and its flag set in the same frame it is found, so
				// each response is handled once.
				if (null != m_allServerStateListner)
				{
					LogSystem.LogWarning("The AllServer status get success.");
					m_allServerStateListner();
					m_allServerStateListner = null;
					mIsAllServerComplete = true;
				}

				if (null != m_serverStateListner)
				{
					LogSystem.LogWarning("The Server status get success.");
					m_serverStateListner();
					m_serverStateListner = null;
					mIsServerComplete = true;
				}
			}

			// Counting goes on every frame while either request is pending, including frames in
			// which one listener has already run.
			WaitUpdateCount++;
		}
	}

	void RequestServerState()
	{
		// Clearing the flag first makes Update start polling; the manager's callback only stores
		// the listener, which Update runs later. The message boxes also use this method as their
		// retry action, which restarts the wait.
		mIsServerComplete = false;
		ServerStateManager.GetInstance().RequestServerState(() =>
		{
			m_serverStateListner = ServerStateListner;
		});
	}

	void RequestAllServerState()
	{
		mIsAllServerComplete = false;
		ServerStateManager.GetInstance().RequestAllServers(() =>
		{
			m_allServerStateListner = AllServerStateListner;
		});
	}

	/// <summary>
	/// servers可用状态事件
	/// </summary>
	void AllServerStateListner()
	{
		// Ready status data completes AllServerData directly. Otherwise the list is fetched from
		// the file named in the updater config, and this is also what happens after a timeout if
		// no data arrived.
		if (ServerStateManager.GetInstance().allDataIsReady)
		{
			ConfigDownLoadOk(ConfigEnum.AllServerData);
		}
		else
		{
			LoadAllServerFile();
		}
	}

	/// <summary>
	/// server状态是否可用
	/// </summary>
	void ServerStateListner()
	{
		// This follows the same pattern as AllServerStateListner, for the single-server status and
		// the Servers file.
		if (ServerStateManager.GetInstance().dataIsReady)
		{
			ConfigDownLoadOk(ConfigEnum.ServerData);
		}
		else
		{
			LoadServersFile();
		}
	}

	void OnLoadServerQuit()
	{
		UtilTools.QuitGame();
	}

	void LoadPlatformConfigXml()
	{
		// If Config.ConfigLoaded is true, the guide config download is skipped and the chain goes
		// straight to CustomInfo.xml.
		if (true == Config.ConfigLoaded)
		{
			LoadCustomInfoXml();
		}
		else
		{
			string strGuideURL = Config.GetConfigAddress();

			if (null != guideUI)
			{
				guideUI.ShowInfo(AssetFileUtils.StringBuilder(Config.GetUdpateLangage("UpdateRemoteConfig"), "."));
			}

			string strErrorInfo = Config.GetUdpateLangage("GameDataAnomalies");
			string strComfirmInfo = Config.GetUdpateLangage("LoadConfig");
			LoadUnNecessaryConfig loadGuideUrl = new LoadUnNecessaryConfig(guideUI, strComfirmInfo, strErrorInfo);

			loadGuideUrl.Load(strGuideURL, OnConfigLoadCompleted);
		}
	}

	void OnConfigLoadCompleted(string strUrl, WebLoadStatus eLoadStatus, string strContent)
	{
		if (eLoadStatus == WebLoadStatus.WLS_SUCCESS)
		{
			LogSystem.LogWarning("ConfigUpdater::OnConfigLoadCallback ", strUrl);
			Config.SetUpdateGuideInfo(strContent);
			LoadCustomInfoXml();
		}
		else
		{
			// On failure, only an error is logged. CustomInfo.xml and every later part are never
			// requested, so the callback does not run.
			LogSystem.LogError("ConfigUpdater::Config Error : ", strUrl);
		}
	}

	/// <summary>
	/// 获得配表文件地址
	/// </summary>
	/// <returns></returns>
	string GetCustomInfoXMLPath()
	{
		// 地址
		Config.GameAddress GameAddress = Config.GetUpdaterAddress();
		// Editor and desktop builds use the IP address, and other platforms use the domain. With
		// no address the result is only the suffix: a domain D gives "D/Config/CustomInfo.xml",
		// and no address gives "/Config/CustomInfo.xml".
		string strFilePath = string.Empty;
		if (null != GameAddress)
		{
			if (Config.bEditor || Config.bWin || Config.bMac)
			{
				strFilePath = GameAddress.strIPAddress;
			}
			else
			{
				strFilePath = GameAddress.strDomainAddress;
			}
		}
		strFilePath += "/Config/CustomInfo.xml";
		return strFilePath;
	}

	void LoadCustomInfoXml()
	{
		string strErrorInfo = Config.GetUdpateLangage("CustomInfoError");
		string strComfirmInfo = Config.GetUdpateLangage("LoadConfig");

		if (null != guideUI)
		{
			guideUI.ShowInfo(AssetFileUtils.StringBuilder(Config.GetUdpateLangage("UpdateRemoteConfig"), ".."));
		}

		LoadUnNecessaryConfig customConfig = new LoadUnNecessaryConfig(guideUI, strComfirmInfo, strErrorInfo);

		customConfig.Load(GetCustomInfoXMLPath(), OnCustomLoadCompleted);
	}

	void OnCustomLoadCompleted(string strUrl, WebLoadStatus eLoadStatus, string strContent)
	{
		if (eLoadStatus == WebLoadStatus.WLS_SUCCESS)
		{
			LogSystem.LogWarning("ConfigUpdater::OnCustomLoadCompleted ", strUrl);
			Config.SetCustomInfoList(strContent);
			// Only a successful CustomInfo.xml starts the six tracked downloads.
			RunDownLoadRemoteFiles();
		}
		else
		{
			// Failure here stops the chain as well, so none of the six parts is requested.
			LogSystem.LogError("ConfigUpdater::CustomInfo Error : ", strUrl);
		}
	}

	/// <summary>
	/// 加载公告
	/// </summary>
	void LoadNoticeFile()
	{
		// 地址
		Config.GameAddress GameAddress = Config.GetUpdaterAddress();
		string strFilePath = string.Empty;
		if (null != GameAddress)
		{
			if (Config.bEditor || Config.bWin || Config.bMac)
			{
				strFilePath = GameAddress.strIPAddress;
			}
			else
			{
				strFilePath = GameAddress.strDomainAddress;
			}
		}
		// The file name comes from Config.strNoticeName. The base address follows the same
		// platform rule as GetCustomInfoXMLPath.
		strFilePath = strFilePath + "/Config/" + Config.strNoticeName;
		string strErrorInfo = Config.GetUdpateLangage("CustomInfoError");
		string strComfirmInfo = Config.GetUdpateLangage("LoadConfig");
		LoadUnNecessaryConfig loadNotice = new LoadUnNecessaryConfig(guideUI, strComfirmInfo, strErrorInfo);

		loadNotice.Load(strFilePath, OnNoticeLoadCompleted);
	}

	void OnNoticeLoadCompleted(string strUrl, WebLoadStatus eLoadStatus, string strContent)
	{
		if (eLoadStatus == WebLoadStatus.WLS_SUCCESS)
		{
			LogSystem.LogWarning("ConfigUpdater::OnNoticeLoadCompleted ", strUrl);
			Config.SetServerNotice(strContent);
            ConfigDownLoadOk(ConfigEnum.NoticeData);
		}
		else
		{
			// A failed notice load leaves NoticeData unset, which by itself keeps the callback
			// from running.
			LogSystem.LogError("ConfigUpdater::Notice Error ", strUrl);
		}
	}

	void OnShopListLoadCompleted(string strUrl, WebLoadStatus eLoadStatus, string strContent)
	{
		if (eLoadStatus == WebLoadStatus.WLS_SUCCESS)
		{
			LogSystem.LogWarning("ConfigUpdater::OnShopListLoadCompleted ", strUrl);
			Config.SetShopList(strContent);
            ConfigDownLoadOk(ConfigEnum.ShopData);
		}
		else
		{
			LogSystem.LogError("ConfigUpdater::ShopList Error : ", strUrl);
		}
	}

	/// <summary>
	/// 加载商店的配置列表
	/// </summary>
	void LoadShopListFile()
	{
		// 地址
		Config.GameAddress GameAddress = Config.GetUpdaterAddress();
		string strFilePath = string.Empty;
		if (null != GameAddress)
		{
			if (Config.bEditor || Config.bWin || Config.bMac)
			{
				strFilePath = GameAddress.strIPAddress;
			}
			else
			{
				strFilePath = GameAddress.strDomainAddress;
			}
		}
		// The shop list uses the same platform rule for its base address, with a fixed file name.
		strFilePath += "/Config/shop_item_full.xml";
		string strErrorInfo = Config.GetUdpateLangage("CustomInfoError");
		string strComfirmInfo = Config.GetUdpateLangage("LoadConfig");
		LoadUnNecessaryConfig loadShopInf = new LoadUnNecessaryConfig(guideUI, strComfirmInfo, strErrorInfo);

		loadShopInf.Load(strFilePath, OnShopListLoadCompleted);
	}

	/// <summary>
	/// 加载服务器列表
	/// </summary>
	void LoadServersFile()
	{
		string strFilePath = Config.GetUpdaterConfig("Servers", "Value");
		// With no Servers entry nothing is requested, so ServerData stays unset and the callback
		// does not run.
		if (!string.IsNullOrEmpty(strFilePath))
		{
			LogSystem.LogWarning("ConfigUpdater::LoadServersFile ", strFilePath);

			string strErrorInfo = Config.GetUdpateLangage("CustomInfoError");
			string strComfirmInfo = Config.GetUdpateLangage("LoadConfig");
			LoadUnNecessaryConfig loadServerInfo = new LoadUnNecessaryConfig(guideUI, strComfirmInfo, strErrorInfo);

			loadServerInfo.Load(strFilePath, OnServerLoadCompleted);
		}
	}

	void OnServerLoadCompleted(string strUrl, WebLoadStatus eLoadStatus, string strContent)
	{
		if (eLoadStatus == WebLoadStatus.WLS_SUCCESS)
		{
			LogSystem.LogWarning("ConfigUpdater::OnServerLoadCompleted ", strUrl);
			// If the downloaded list can't be read, the user chooses between retrying the status
			// request and quitting. Without a GuideUI, neither option is offered and ServerData
			// stays unset.
			bool bSucc = ServerStateManager.GetInstance().ReadLocalServerList(strContent);
			if (bSucc)
			{
				ConfigDownLoadOk(ConfigEnum.ServerData);
			}
			else
			{
				if (null != guideUI)
				{
					guideUI.ShowMBox(MessageBoxType.MBT_OKCANCEL, Config.GetUdpateLangage("sdf"), RequestServerState, OnLoadServerQuit);
				}
			}
		}
		else
		{
			LogSystem.LogError("ConfigUpdater::Server Error : ", strUrl);
		}
	}

	/// <summary>
	/// 加载所有服务器
	/// </summary>
	void LoadAllServerFile()
	{
		string strFilePath = Config.GetUpdaterConfig("AllServers", "Value");
		LogSystem.LogWarning("ConfigUpdater::LoadAllServerFile ", strFilePath);
		// With no AllServers entry nothing is requested, so AllServerData stays unset.
		if (!string.IsNullOrEmpty(strFilePath))
		{
			string strErrorInfo = Config.GetUdpateLangage("CustomInfoError");
			string strComfirmInfo = Config.GetUdpateLangage("LoadConfig");
			LoadUnNecessaryConfig loadServerInfo = new LoadUnNecessaryConfig(guideUI, strComfirmInfo, strErrorInfo);

			loadServerInfo.Load(strFilePath, OnAllServerLoadCompleted);
		}
	}

	void OnAllServerLoadCompleted(string strUrl, WebLoadStatus eLoadStatus, string strContent)
	{
		if (eLoadStatus == WebLoadStatus.WLS_SUCCESS)
		{
			LogSystem.LogWarning("ConfigUpdater::OnAllServerLoadCompleted ", strUrl);
			// This mirrors OnServerLoadCompleted for the full server list, with
			// RequestAllServerState as the retry action.
			bool bSucc = ServerStateManager.GetInstance().ReadAllServerList(strContent);
			if (bSucc)
			{
				ConfigDownLoadOk(ConfigEnum.AllServerData);
			}
			else
			{
				if (null != guideUI)
				{
					guideUI.ShowMBox(MessageBoxType.MBT_OKCANCEL, Config.GetUdpateLangage("sdf"), RequestAllServerState, OnLoadServerQuit);
				}
			}
		}
		else
		{
			LogSystem.LogError("ConfigUpdater::AllServer Error : ", strUrl);
		}
	}

    void LoadLanguageFile()
    {
        // 地址
        Config.GameAddress gameAddress = Config.GetUpdaterAddress();
        string strFilePath = string.Empty;
        if (null != gameAddress)
        {
            // Unlike the other files, this always uses the domain address, on editor and desktop
            // builds too.
            strFilePath = gameAddress.strDomainAddress;
        }
        strFilePath += "/Config/Language.xml";
        string strErrorInfo = Config.GetUdpateLangage("CustomInfoError");
        string strComfirmInfo = Config.GetUdpateLangage("LoadConfig");
        LoadUnNecessaryConfig loadLanguageInfo = new LoadUnNecessaryConfig(guideUI, strComfirmInfo, strErrorInfo);
        loadLanguageInfo.Load(strFilePath, OnLanguageLoadCompleted);
    }

	void OnLanguageLoadCompleted(string strUrl, WebLoadStatus eLoadStatus, string strContent)
	{
		if (eLoadStatus == WebLoadStatus.WLS_SUCCESS)
		{
			LogSystem.LogWarning("ConfigUpdater::OnLanguageLoadCompleted ", strUrl);
			Config.SetWordsInfo(strContent);
			ConfigDownLoadOk(ConfigEnum.LanguageData);
		}
		else
		{
			LogSystem.LogError("ConfigUpdater::Language Error : ", strUrl);
		}
	}
}
