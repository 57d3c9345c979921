/*
 * Runs after stream unpacking ends. Awake adds the web loader, the game updater and the config
 * updater to this object. Start loads the updater config and removes the launch object. Once the
 * config has loaded, OnGameConfigLoadCallback initialises the SDK plugins, sends a one-time
 * activation event, and then starts the resource update through GameUpdater.
 */
using UnityEngine;
using System;
using System.Text;
using com.dorlemex.chosen.sdk;

public class Updater : MonoBehaviour
{

    public GameUpdater gameUpdater;
    private ConfigUpdater configUpdater;

    public delegate void OnStartCheckUpdaterCallBack();

    public void StartCheckUpdater(Action complete = null)
    {
        LogSystem.LogWarning("Updater StartPagUpdater");
        // The callback runs only after the config loads, while the launch object is destroyed at
        // once without waiting for it.
        configUpdater.LoadUpadaterConfigFile(OnGameConfigLoadCallback);
        GameObject go = GameObject.Find(Config.LaunchName);
        if (go != null)
        {
            LaunchUtils.DestroyLaunch(go);
        }
    }
    

	void Awake()
	{
		LogSystem.LogWarning("updater Awake");
        // Awake runs before Start, so configUpdater is set before StartCheckUpdater uses it.
        gameObject.AddComponent<WebStreamLoader>();
        gameUpdater = gameObject.AddComponent<GameUpdater>();
        configUpdater = gameObject.AddComponent<ConfigUpdater>();

        SnailPluginsUtils.getInstance.DataCollectionStartResource();
    }

    private void OnGameConfigLoadCallback()
    {
        LogSystem.LogWarning("OnGameConfigLoadCallback");
        // Without an install URL the method returns before any SDK setup, so the resource update
        // never starts.
        if (string.IsNullOrEmpty(Config.ClientInstallUrl))
        {
            LogSystem.LogWarning("CheckVersionUpdate Error::", Config.ClientInstallUrl);
            return;
        }
        SnailPluginsUtils.getInstance.U3DCheckUpdate(OnCheckVersionUpdate,
            Config.ClientInstallUrl, Config.ClientInstallUrl);
        SnailPluginsUtils.getInstance.U3DinitLifeCycleCatch();
        SnailPluginsUtils.pcPlugins.U3D_InitAddress(Config.Pc_UrlTC);
        SnailPluginsUtils.pcPlugins.U3D_Init(UtilTools.IntParse(Config.gameId, 0), Config.channelId, LogSystem.LogFilePath, Config.bSdkTraceLog);
        SnailPluginsUtils.pcPlugins.U3D_InitExceptionCatcher(false);
        SnailPluginsUtils.pcPlugins.U3D_Activate();

        SnailPluginsUtils.pcPlugins.U3D_Launch();
        // GetInt returns 0 for a missing key, so this branch runs once per install, and "frist" is
        // set to 1 before any event is sent.
        if (PlayerPrefs.GetInt("frist") == 0)
        {
            PlayerPrefs.SetInt("frist", 1);
            String username = String.Empty;
            username = PlayerPrefs.GetString("UserName", string.Empty);
            if (Config.bNeedDataCollect)
            {
                // peplus 激活通知
                SnailPluginsUtils.getInstance.U3DCustomEvent(com.dorlemex.chosen.sdk.DataCollectType.ACTIVE, Config.channelId, username, Config.gameId, Config.ScreenResolution);
                SnailPluginsUtils.pcPlugins.U3D_Event(com.dorlemex.chosen.sdk.DataCollectType.ACTIVE, Config.channelId, username, UtilTools.IntParse(Config.gameId, 0));
            }
        }
        
        // The resource update starts only after all the SDK initialisation calls above.
        SnailPluginsUtils.getInstance.ResourceLoaded(true);
        if (gameUpdater != null)
        {
            gameUpdater.RunUpdaterResource();
        }
        else
        {
            LogSystem.LogWarning("Error:: gameUpdater is null!!");
        }
    }

    void OnCheckVersionUpdate(bool isUpdate)
    {
        LogSystem.LogWarning("StartGuide::OnCheckVersionUpdate:", isUpdate);
    }

    void Start()
    {
        StartCheckUpdater();
    }
}
