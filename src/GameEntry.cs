/*
 * Bootstraps the game client. Init starts the platform SDK hooks and asks for the device type,
 * which decides image quality. It then wires asset-loading callbacks and chains asynchronous
 * loads: the stream version file, the bundle resource config, the cache config, text, and finally
 * many config initializers queued on utilsLoader before complete runs. Run (first start) or ReRun
 * (after ClearGame tears down views, timers, persistent objects and the scene) then builds a fresh
 * "Game" object. ReRun's arguments reach OnLoginSceneLoaded through the shared miRestart and
 * server/account fields.
 */
using System;
using UnityEngine;
using SysUtils;
using System.Collections;
using System.Collections.Generic;
using com.dorlemex.chosen.scene.library;

public class GameEntry : MonoBehaviour
{
	/// <summary>
	/// Zero means a first start; ReRun stores its login type here, and OnLoginSceneLoaded treats
	/// any value above zero as a restart.
	/// </summary>
	int miRestart = 0;
	/// <summary>
	/// Reused across calls; LoadCfgByFrame clears it before queueing new calls.
	/// </summary>
	UtilsLoader utilsLoader = new UtilsLoader();
	string mstrServerIP = string.Empty;
	/// <summary>
	/// Default only; ReRun overwrites it together with the IP and credentials passed to
	/// Game.RestartGame.
	/// </summary>
	int miServerPort = 2001;
	string mstrUserName = string.Empty;
	string mstrPassword = string.Empty;

	/// <summary>
	/// Prefixes the name with Config.GetStreamSuffix() and runs the download as a coroutine, so the
	/// callback fires on a later frame.
	/// </summary>
	void LoadStreamAssetConfig(string strFileName, Action callback)
	{
		StartCoroutine(LoadStreamAsset(UtilTools.StringBuilder(Config.GetStreamSuffix(), strFileName), callback));
	}

	IEnumerator LoadStreamAsset(string strFileName, Action callback)
	{
		WWW www = new WWW(strFileName);
		yield return www;
		// Only a successful download is handed to BundleManager; on error nothing is parsed, but
		// the callback below still fires so Init's load chain continues.
		if (string.IsNullOrEmpty(www.error))
		{
			BundleManager.OnStreamAssetLoaded(www.text);
			www.Dispose();
		}
		if (callback != null)
		{
			callback();
		}
	}

	void InitSDK()
	{
		LogSystem.LogWarning("InitSDK");
		SnailPluginsUtils.getInstance.InitSDK();
		if (Config.bANYSDK)
		{
			SnailPluginsUtils.getInstance.U3DGetCID();
			SnailPluginsUtils.getInstance.U3DGetIDFA();
			PaymentManager.Platform.InitSdk();
		}
		SnailPluginsUtils.getInstance.DataCollectionInit();
		SnailPluginsUtils.getInstance.U3DRegisterWeChat(Config.wxAndroidId);
		// The check only requires at least two entries, while the call reads the keys "1" and "2".
		if (Config.accInfo.Count >= 2)
		{
			SnailPluginsUtils.getInstance.U3DStartCheckAcc(Config.accInfo["1"].ToArray(), Config.accInfo["2"].ToArray());
		}
		SnailPluginsUtils.getInstance.U3DWeChatCheck();
		SnailPluginsUtils.getInstance.U3DStartPushService("1234567890", Config.pushServiceIP, Config.pushServicePOST);
		GameCenterData.Init();
	}

	/// <summary>
	/// Receives the device type from getDeviceType and sets ImageQuality in up to three tries. For
	/// "Brand Model X" it first looks up "Brand_Model_X", then drops the first word and looks up
	/// "Model_X". If neither is configured, it falls back to memory size.
	/// </summary>
	public void GetDeviceTypeHandle(string code)
	{
		Config.phoneType = code;
		LogSystem.LogWarning("DeviceType", code, PlatformUtils.Instance.MemorySize);
		string phoneCode = code;
		phoneCode = code.Replace(" ", "_");
		int qualityLevel = getDeviceQuality(phoneCode);
		if(qualityLevel != -1)
		{
			SystemSetting.ImageQuality = (GameQuality)qualityLevel;
			return;
		}
		// Second try: the name without its first space-separated word, with the remaining spaces
		// turned into underscores.
		int indexOf = code.IndexOf(" ");
		if(indexOf > -1)
		{
			code = code.Substring(indexOf + 1);
			if (code.Contains(" "))
			{
				code = code.Replace(" ", "_"); 
			}

			qualityLevel = getDeviceQuality(code);
			if (qualityLevel != -1)
			{
				SystemSetting.ImageQuality = (GameQuality)qualityLevel;
				return;
			}
		}

		// Memory fallback: for example, 1650 gives MIN, 2048 gives LOW (above 1650, at most 2600),
		// and 3000 gives MIDDLE.
		int memorySize = PlatformUtils.Instance.MemorySize;
		if (memorySize <= 1650)
		{
			SystemSetting.ImageQuality = GameQuality.MIN;
		}
		else if (memorySize <= 2600)
		{
			SystemSetting.ImageQuality = GameQuality.LOW;
		}
		else
		{
			SystemSetting.ImageQuality = GameQuality.MIDDLE;
		}
	}

	private void OnGameAnySdkOut(string ret, string msg)
	{
		Instance.Get<Game>().AnySdkLogOut(ret, msg);
	}

	/// <summary>
	/// Scans the quality config by index and returns the key of the first list that contains the
	/// exact device string. The caller casts that key to GameQuality. Null lists are skipped, and
	/// -1 means no match.
	/// </summary>
	int getDeviceQuality(string device)
	{
		DictionaryEx<int, List<string>> deviceConfig = Config.mDeviceQualityConfig;
		List<string> devices  = null;
		for (int i = 0; i < deviceConfig.Count; i++)
		{
			devices = deviceConfig.GetValue(i);
			if (devices == null)
			{
				continue;
			}
			if (devices.Contains(device))
			{
				return deviceConfig.GetKey(i);
			}
		}

		return -1;
	}

	/// <summary>
	/// Order matters here. Delegates and loader hooks are set, and BundleManager and
	/// ResourceManager are cleared, before the nested loads start. Completion then flows: stream
	/// config, then resource config, then cache config, then OnResourceReady, then
	/// TextManager.Init, then LoadCfgByFrame, then complete.
	/// </summary>
	public void Init(Action complete = null)
	{
		InitSDK();
		SnailPluginsUtils.getInstance.getDeviceType(GetDeviceTypeHandle);
		ResourceDefine.InitResourcePath();
		PaymentManager.Platform.InitData(Config.mstrShopData);

		SetDelegate();
		SnailPluginsUtils.getInstance.U3DGetDeviceToken();

		CacheObjects.InitPoolManager();
		SingleSelectionButton.SetLoadAssetCall(ResourceManager.LoadAsset);
		MaterialLoader.SetLoadAssetCall(ResourceManager.LoadAsset);
		MeshLoader.SetLoadAssetCall(ResourceManager.LoadAsset);
		SkinMeshLoader.SetLoadAssetCall(ResourceManager.LoadAsset);
		AnimationProxy.SetLoadAssetCall(ResourceManager.LoadAsset);

		Instance.ClearAll();
		ModelUIManager.Clear();

		// Hosts the BundleLoader and LocalResourceLoader components used for asset loading.
		GameObject loadObj = new GameObject("GameLoader");
		if (loadObj != null)
		{
			loadObj.AddComponent<BundleLoader>();
			loadObj.AddComponent<LocalResourceLoader>();
		}

		ModelLoadEffect.LoadFunc = ResourceManager.LoadAsset;

		string abPath = Config.GetAssetBundleRootPath();
		string streamAssetPath = Config.GetStreamRootPath();
		// Downloaded bundles and bundles shipped with the stream assets are looked up under
		// separate "/Bundles" roots.
		AssetLibrary.downloadPath = UtilTools.StringBuilder(abPath, "/Bundles");
		AssetLibrary.streamAssetsPath = UtilTools.StringBuilder(streamAssetPath, "/Bundles");

		GameObjectUnit.thridPardResourManager = ResourceManager.LoadAsset;
		string strAssetBundle = "Bundles/Config/LoadAsset";
		string strCacheBundle = "Config/CacheAsset";

		// Both managers are emptied before the version file and configs are loaded into them, so a
		// repeated Init starts from empty tables.
		BundleManager.Clear();
		ResourceManager.Clear();
		// The path already includes the stream root; LoadStreamAssetConfig also puts
		// Config.GetStreamSuffix() in front of it.
		string strStreamPath = UtilTools.StringBuilder(Config.GetStreamRootPath(), "/", "ResVersion.xml");

		LoadStreamAssetConfig(strStreamPath, ()=>
		{
			BundleManager.LoadResourceConfig(strAssetBundle, () =>
			{
				ResourceManager.LoadCacheConfig(strCacheBundle, () =>
				{
					OnResourceReady(complete);
				});
			});
		});
	}

	/// <summary>
	/// The joystick is set up first; config loading waits until TextManager.Init calls back.
	/// </summary>
	void OnResourceReady(Action complete = null)
	{ 
		//添加默认激活摇杆控件
		JoyStickControlor.GetInstance().Init();

		TextManager.Init(()=>
		{
			LoadCfgByFrame(complete);
		});
	}

	/// <summary>
	/// Registers named init callbacks in a fixed order on the shared loader, then hands complete to
	/// Call. How and when each callback runs is up to UtilsLoader.
	/// </summary>
	public void LoadCfgByFrame(Action complete)
	{
		utilsLoader.Clear();

		//系统设置
		utilsLoader.AddCall("SystemSetting",SystemSetting.Init);
		//任务数据
		utilsLoader.AddCall("TaskManager",TaskManager.Init);
		//道具数据
		utilsLoader.AddCall("ItemManager",ItemManager.Init);
		//引导数据
		utilsLoader.AddCall("GuideData",GuideData.Init);
		//技能数据
		utilsLoader.AddCall("SkillData", SkillData.Init);

		utilsLoader.AddCall("MountManager", MountManager.Init);
		utilsLoader.AddCall("RoleConfigManager",RoleConfigManager.Init);
		utilsLoader.AddCall("SuitManager",SuitManager.Init);

		// 副本数据
		utilsLoader.AddCall("VIPItemDataManager",VIPItemDataManager.Init);
		utilsLoader.AddCall("RankConfigData",RankConfigData.Init);
		utilsLoader.AddCall("DailyFightData", DailyFightData.Init);
		utilsLoader.AddCall("RankData",RankData.Init);
		utilsLoader.AddCall("SecretPassControl",SecretPassControl.Init);

		// ui 数据
		utilsLoader.AddCall("GUIManager",GUIManager.Init);

		//强化数据
		utilsLoader.AddCall("EquipStrengthenConfiger",EquipStrengthenConfiger.Init);

		utilsLoader.AddCall("NotifyDataManager",NotifyDataManager.Init);
		utilsLoader.AddCall("PetConfigManager",PetConfigManager.Init);

		utilsLoader.AddCall("Guild", GuildDataManager.LoadGuildData);
		utilsLoader.AddCall("GuildActivity", GuildDataManager.LoadGuildActivityData);
		utilsLoader.AddCall("NationInfoConfig", NationData.InitData);
		utilsLoader.AddCall("RedPackConfiger",RedPackConfiger.Init);

		utilsLoader.AddCall("SpeGuideData",SpeGuideData.Init);
		utilsLoader.AddCall("ActiveFunctionPrompt", ActiveFunctionPrompt.InitCallBack);
		//守护boss
		utilsLoader.AddCall("GuardAwardData",GuardAwardData.Init);
		//公告
		utilsLoader.AddCall("NoticeDataManager", NoticeDataManager.Init);
		utilsLoader.AddCall("LoginAwardManager", LoginAwardManager.Init);
		utilsLoader.AddCall("LoadingConfig", LoadingConfig.Init);
		utilsLoader.AddCall("ActivityManager", ActivityManager.Init);
		//refine 附魂升级
		utilsLoader.AddCall("RefineDataManager", RefineDataManager.Init);
		//过滤敏感字
		utilsLoader.AddCall("FilterManager", FilterManager.Init);

		utilsLoader.AddCall("CallBossDataManager", CallBossCfg.Init);
		utilsLoader.AddCall("WingConfigManager", WingConfigManager.Init);

		utilsLoader.AddCall("GuildCrossData", GuildCrossData.Init);
		utilsLoader.AddCall("MapData", MapData.Init);
		utilsLoader.AddCall("MenuCfg", MenuCfg.Init);
		utilsLoader.AddCall("KillerEffectCfg", KillerEffectCfg.Init);
		utilsLoader.AddCall("GuildCfgManager", GuildCfgManager.Init);
		utilsLoader.AddCall("PetTreasureManager", PetTreasureManager.Init);

		utilsLoader.AddCall("FunctionButtonData", FunctionButtonData.Init);

		//跨服boss
		utilsLoader.AddCall("CVCWarCfg", CVCWarCfg.Init);
		utilsLoader.AddCall("BloodConfigManager", BloodConfigManager.Init);
		//变身数据
		utilsLoader.AddCall("PigChangeSkinDataManager", PigChangeSkinDataManager.Init);
		utilsLoader.AddCall("ShapeChangeDataManager", ShapeChangeDataManager.Init);
		utilsLoader.AddCall("ManorDataManager", ManorDataManager.Init);
		utilsLoader.AddCall("RedCfgManager", RedCfgManager.InitRedData);
		utilsLoader.AddCall("FaBaoConfigManager", FaBaoConfigManager.Init);
		utilsLoader.AddCall("TaskCfgManager", TaskCfgManager.Init);
		
		// Registered last, after every data table above.
		utilsLoader.AddCall("GameObjectManager", GameObjectManager.Init);
		utilsLoader.Call(complete);
	}

	/// <summary>
	/// Does nothing when Config.bGameInitFailed is set. EffectQuality copies the ImageQuality
	/// chosen by GetDeviceTypeHandle, and it is set only after the Game object exists.
	/// </summary>
	public void Run()
	{
		if (Config.bGameInitFailed)
		{
			return;
		}

		//初始化对象池
		PoolManager.Init();
		GUIManager.SetNotifyUIEvent();
		TextManager.SetQueryString();
		OnLoginSceneLoaded();
		SystemSetting.EffectQuality = SystemSetting.ImageQuality;
	}

	/// <summary>
	/// Fills the static DelegateProxy slots so code that calls through DelegateProxy reaches the
	/// pool, GUI, resource, sound, share and command implementations named here.
	/// </summary>
	void SetDelegate()
	{
		DelegateProxy.PopCacheProxy = new DelegateProxy.PopCacheDelegateProxy(CacheObjects.PopCache);
		DelegateProxy.PushCacheProxy = new DelegateProxy.PushCacheDelegateProxy(CacheObjects.PushCache);
		DelegateProxy.StringBuilderPorxy = new DelegateProxy.StringBuilderDelegateProxy(UtilTools.StringBuilder);
		DelegateProxy.GameDestoryProxy = new DelegateProxy.GameDestoryDelegateProxy(DestroyUtils.GameDestory);
		DelegateProxy.mGameDestroyImme = new DelegateProxy.GameDestroyImmediate(CacheObjects.DestroyObjectImmediate);
		DelegateProxy.mDelegateInstantiate = new DelegateProxy.DelegateInstantiate(CacheObjects.Instantiate);
		DelegateProxy.mDelegateInstantiateNoParam = new DelegateProxy.DelegateInstantiateNoParam(CacheObjects.Instantiate);
		DelegateProxy.ShowViewProxy = new DelegateProxy.ShowViewDelegateProxy(GUIManager.ShowView);
		DelegateProxy.DestroyViewProxy = new DelegateProxy.DestroyViewDelegateProxy(GUIManager.DestroyView);
		DelegateProxy.LoadAssetProxy = new DelegateProxy.LoadAssetDelegateProxy(ResourceManager.LoadAsset);
		DelegateProxy.UnloadAssetProxy = new DelegateProxy.UnloadAssetDelegateProxy(ResourceManager.UnloadAsset);
		DelegateProxy.DestroyEffectProxy = new DelegateProxy.DestroyEffectDelegateProxy(UtilTools.DestroyEffect);
		DelegateProxy.HasViewProxy = new DelegateProxy.HasViewDelegateProxy(GUIManager.HasView);
		DelegateProxy.HideViewProxy = new DelegateProxy.HideViewDelegateProxy(GUIManager.HideView);
		DelegateProxy.PlayUIAudioProxy = new DelegateProxy.PlayUIAudioDelegateProxy(SoundControl.PlayUIAudio);
		DelegateProxy.GetGuiCompentProxy = new DelegateProxy.GetGuiCompentDelegateProxy(GUIManager.GetGuiCompent);
		DelegateProxy.OnShareCallbackProxy = new DelegateProxy.OnShareCallbackDelegateProxy(WeiXinShare.OnShareCallback);
		DelegateProxy.onSendMessageCallbackDelegateProxy = new DelegateProxy.OnSendMessageCallbackDelegateProxy(GameCommand.SendCustom);
	}

	/// <summary>
	/// Resets account and package data, views and timers, then destroys every object carrying
	/// DontDestroy. That includes the "Game" object from OnLoginSceneLoaded. The current scene is
	/// exited, destroyed and its reference nulled.
	/// </summary>
	public void ClearGame()
	{
		ConnectStage.mSnailAccount = string.Empty;
		PackageDataManager.Instance.Clear();
		CallBoss.Clear();
		CallNationalActivity.Clear();

		Config.isFirstLogin = false;

		GUIManager.DestroyAllView();

		TimerManager.ClearTimer();

		//模型层清理
		ModelUIManager.Clear();
		DontDestroy[] dontDes = FindObjectsOfType<DontDestroy>();
		if (dontDes != null)
		{
			for(int i = 0; i < dontDes.Length; i++)
			{
				DestroyUtils.GameDestory(dontDes[i]);
			}
		}
		GameSceneManager.on_exit_scene(new VarList());
		if (GameSceneManager.scene != null)
		{
			GameSceneManager.scene.Destroy();
			GameSceneManager.scene = null;
		}
	}

	/// <summary>
	/// Tears the game down, restores the notify and query hooks, and stores the login arguments for
	/// OnLoginSceneLoaded. Without an explicit type it uses LOGIN_GET_ACCESS_CODE_RETRUN.
	/// </summary>
	public void ReRun(string strServerIP, int iServerPort, string strUserName, string strPassword, int iLoginType = (int)LoginTypes.LOGIN_GET_ACCESS_CODE_RETRUN)
	{
		ClearGame();

		GUIManager.SetNotifyUIEvent();
		TextManager.SetQueryString();
		miRestart = iLoginType;
		mstrServerIP = strServerIP;
		miServerPort = iServerPort;
		mstrUserName = strUserName;
		mstrPassword = strPassword;
		Instance.Get<SoundControl>().StopMusicBack();
		OnLoginSceneLoaded();
	}

	/// <summary>
	/// On a restart, any existing "Game" object is freed and destroyed before a new persistent one
	/// is created. There are three outcomes: miRestart of zero or less calls StartGame;
	/// LOGIN_GET_ACCESS_CODE_COMPLETE goes back to login and removes data collection; any other
	/// positive type calls RestartGame with the stored server and account fields.
	/// </summary>
	void OnLoginSceneLoaded()
	{
		if (miRestart > 0)
		{
			GameObject gameObject = GameObject.Find("Game");
			if (gameObject != null)
			{
				Game game = gameObject.GetComponent<Game>();
				if (game != null)
				{
					game.FreeOnDestroy();
				}
				DestroyUtils.GameDestory(gameObject);
			}
		}

		GameObject obj = new GameObject("Game");
		if (obj != null)
		{
			obj.AddComponent<DontDestroy>();
			Game game = obj.AddComponent<Game>();
			if (game != null)
			{
				if (miRestart > 0)
				{
					if (miRestart != (int)LoginTypes.LOGIN_GET_ACCESS_CODE_COMPLETE)
					{
						LogSystem.LogWarning(ToString(), "RestartGame");
						game.RestartGame(mstrServerIP, miServerPort, mstrUserName, mstrPassword, miRestart);
					}
					else
					{
						LogSystem.LogWarning(ToString(), "GoBackLogin");
						game.GoBackLogin();
						SnailPluginsUtils.getInstance.DataCollectionRemove();
					}
				}
				else
				{
					LogSystem.LogWarning(ToString(), "StartGame");
					game.StartGame();
				}
				// The entry object is destroyed once the new Game has been started, so this
				// component's work ends here.
				DelegateProxy.GameDestory(this.gameObject);
			}
		}
	}
}
