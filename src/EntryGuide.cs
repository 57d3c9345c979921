/*
 * Bootstraps the app: Start runs the InitSystem coroutine, which applies the resolution
 * constraint, starts file logging, sets the bundle and streaming-asset root paths in Config and
 * Asset, and reads version and updater data from Resources. An exception in that setup is logged,
 * and RunGuide still runs. RunGuide initialises Language, and its callback passes the language to
 * the SDK and adds a StartGuide component to this object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class EntryGuide : MonoBehaviour
{
    /// <summary>
    /// Copied into Config.mbDynamicRes during InitSystem; GameGuide reads that flag to decide
    /// whether to try the bundle under the persistent path before the streaming-assets copy.
    /// </summary>
    public bool mbDynamicUpdater = true;
    void SetRootPath()
    {
      
        string varLocalPath = "File://";
        string streamPath = "File://";
        string strLocal = "";
        string strStream = "";
        string strAssetBundleStream = "";
        
        strLocal = Application.persistentDataPath;
        strStream = Application.dataPath + "/StreamingAssets";

        // jar:file://xxx/Xxx.apk!/assets/scene.unity3d
        streamPath = "jar:File://";
        // Inside an APK, streaming assets sit under the archive's assets folder, so the '!/assets'
        // marker follows the data path.
        strStream = Application.dataPath + "!/assets";
        strAssetBundleStream = Application.dataPath + "!/assets";
        strLocal = Application.persistentDataPath;
        // GameGuide prepends this jar: prefix through GetStreamSuffix when it builds the
        // streaming-assets URL for the script bundle.
        Config.SetStreamSuffix(streamPath);
        Config.SetAssetBundleRootPath(strLocal);
        Config.SetStreamRootPath(strStream);
        Config.SetAssetBundleStreamRootPath(strAssetBundleStream);

        Asset.prefix = varLocalPath;
        Asset.rootPath = strLocal;
        Asset.suffix = ".unity3d";
    }
    void RunLogSystem()
    {
        try
        {
            string strPath = string.Empty;
            strPath = Application.persistentDataPath;

            // This sits inside the try, so an exception here skips LogSystem.Init and goes to the
            // catch.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            strPath = Application.persistentDataPath + "/System.Log";
            LogSystem.Init(strPath, true, true, 256);
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("RunLogSystem", e.ToString());
        }
    }

    void SettingResolution()
    {
        ResolutionConstrain.Instance.init();
    }

    void Awake()
    {

    }
    IEnumerator InitSystem()
    {
        // The two short waits before resolution and logging setup make those steps run in later
        // frames rather than in Start itself.
        yield return new WaitForSeconds(0.025f);

        SettingResolution();

        yield return new WaitForSeconds(0.025f);

        RunLogSystem();
        try
        {
            SetRootPath();

            Instance.ClearAll();
      
            Application.runInBackground = true;

            Config.mbDynamicRes = mbDynamicUpdater;

            // The version text must have exactly five '|'-separated fields, and only the first
            // four are stored; for 'a|b|c|d|e', a, b, c and d set the local, number, usage and
            // installation versions. Any other field count is only logged.
            TextAsset ta = Resources.Load("Local/Config/Version") as TextAsset;
            if (null != ta)
            {
                if (!string.IsNullOrEmpty(ta.text))
                {
                    string[] strGroup = ta.text.Split(new char[1] { '|' });
                    LogSystem.LogWarning("the current package version information : ", ta.text);
                    if (5 == strGroup.Length)
                    {
                        Config.SetLocalVersion(strGroup[0]);
                        Config.SetLocalNumberVersion(strGroup[1]);
                        Config.SetVersionUseage(strGroup[2]);
                        Config.SetInstallationVersion(strGroup[3]);
                    }
                    else
                    {
                        LogSystem.LogWarning("Version error", ta.text);
                    }
                }

                // The TextAsset is released once its text has been read.
                Resources.UnloadAsset(ta);
            }
            else
            {
                Config.SetLocalVersion(string.Empty);
            }

            TextAsset info = Resources.Load("Local/Config/Login") as TextAsset;
            if (null != info)
            {
                // Config receives the whole TextAsset and reads the updater address from it
                // itself.
                Config.SetUpdaterAddress(info);
				
				Resources.UnloadAsset(info);
            }
			
            RunGuide();
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("EntryGuide ", e.ToString());
            // RunGuide runs on both the success and the failure path, so startup always moves on
            // to language setup.
            RunGuide();
        }
    }
    void Start()
    {
        StartCoroutine("InitSystem");
    }

    void RunGuide()
    {
        // The next step is passed as a callback, so the rest of startup continues in
        // LanguageInited.
        Language.Init(LanguageInited);


    }

    void LanguageInited()
    {

        // The SDK receives the language as its integer enum value.
        SnailPluginsUtils.getInstance.U3DsetSDKLan((int)Language.LanguageVersion);

        gameObject.AddComponent<StartGuide>();
    }
}
