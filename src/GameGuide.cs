/*
 * Loads the game's script library and starts its GameEntry component once both the resource check
 * and the server list report success. The library is a TextAsset in a bundle: a copy under the
 * bundle root is tried first when dynamic resources are on, then the streaming-assets copy, and
 * finally the GameEntry type from the running assembly. The chosen type is added to a new
 * GameObject, and its Init is called by reflection with a callback that frees memory and then
 * calls Run. Failures on the first two paths show a retry-or-quit box.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using System.IO;
public class GameGuide : MonoBehaviour
{
    Assembly mRemoteAssembly;
    /// <summary>
    /// The GameEntry component whose Init and Run methods are called by reflection.
    /// </summary>
    Component mComGameEntery;

    GameLoader mGameLoader;
    GuideUI muiGuide = null;
    bool mbServerOk = false;
    /// <summary>
    /// The entry starts only when both status flags are true and this is false; it is set before
    /// running, so a second callback cannot start it twice. Nothing resets it, so
    /// OnLoadLibraryRetry calls RunGameEntry directly.
    /// </summary>
    bool mbRunGameEntry = false;
    bool mbCheckResourceOk = false;
    // Use this for initialization
    void Start()
    {
        // GuideUI is read from this object and never added, while GameLoader is added if it is
        // missing.
        muiGuide = GetComponent<GuideUI>();
        mGameLoader = GetComponent<GameLoader>();
        if (null == mGameLoader)
        {
            mGameLoader = gameObject.AddComponent<GameLoader>();

        }

    }

	void initSnailPlugins()
	{
	}

    public void OnServerListStatus(bool bOk)
    {
        // A false status only records failure; it does not undo an entry already started.
        mbServerOk = bOk;
        CheckRunGameEntry();
    }

    void CheckRunGameEntry()
    {
        if (!mbRunGameEntry && mbCheckResourceOk && mbServerOk)
        {
            mbRunGameEntry = true;
            RunGameEntry();
        }
    }

    public void OnCheckResourceStatus(bool bOk)
    {
        mbCheckResourceOk = bOk;
        CheckRunGameEntry();


    }

    void RunGameEntry()
    {
        LogSystem.LogWarning("RunGameEntry");

		
        muiGuide.ShowInfo(Config.GetUdpateLangage("LoaderScript"));
        LoadScriptLib();
    }
    void LoadScriptLib()
    {
        if (Config.mbDynamicRes)
        {
            string strFileName = string.Empty;
            if (Config.mbMd5)
            {
                // With mbMd5 on, the bundle file name is the MD5 of "GameLib" as built by GetMd5,
                // so it has to match how the bundles were named.
                strFileName = "Bundles/Script/" + GetMd5(Encoding.Default.GetBytes("GameLib"));
            }
            else
            {
                strFileName = "Bundles/Script/GameLib";
            }
            string strFileRoot = Config.GetAssetBundleRootPath() + "/" + strFileName + ".unity3d";
            // File.Exists needs a plain file path, so the URL prefix from GetPreSuffix is added
            // only afterwards, for the WWW request.
            if (System.IO.File.Exists(strFileRoot))
            {
                string strFile = Config.GetPreSuffix() + strFileRoot;
                StartCoroutine(DownloadScriptLib(strFile, OnLoadLibrarySucc, OnLoadLibraryError));
                return;
            }
        }
        string strFileName2 = string.Empty;
        if (Config.mbMd5)
        {
            strFileName2 = "Bundles/Script/" + GetMd5(Encoding.Default.GetBytes("GameLib"));
        }
        else
        {
            strFileName2 = "Bundles/Script/GameLib";
        }
        string strFileRoot2 = Config.GetStreamRootPath() + "/" + strFileName2 + ".unity3d";
        string strFile2 = Config.GetStreamSuffix() + strFileRoot2;
        LogSystem.LogWarning("strFile2:", strFile2);

        StartCoroutine(DownloadScriptLib(strFile2, OnLoadLibrarySucc2, OnLoadLibraryError2));

    }
    /// <summary>
    /// Handles the copy under the persistent bundle root. Any problem here shows the retry-or-quit
    /// box, and only a failed download falls back to streaming assets.
    /// </summary>
    void OnLoadLibrarySucc(WWW www)
    {
        if (null == www || null == www.assetBundle)
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
            return;
        }

        TextAsset t = www.assetBundle.Load("GameLib") as TextAsset;
        if (null == t)
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
            return;
        }

        mRemoteAssembly = CoreLoader.LoadDllFile(t.bytes);
        // Unload(true) also destroys the TextAsset, which is safe here because its bytes have
        // already been passed to CoreLoader.
        www.assetBundle.Unload(true);
        if (null == mRemoteAssembly)
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
            return;
        }

        GameObject assetGameEntry = new GameObject("GameEntry");
        Type etype = mRemoteAssembly.GetType("GameEntry");
        if (null == etype)
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
            return;
        }

        mComGameEntery = assetGameEntry.AddComponent(etype);
        if (null != mComGameEntery)
        {
            muiGuide.ShowInfo(Config.GetUdpateLangage("LoadProfile"));
            // The completion Action is bound to OnGameEntryInitComplete by name, so renaming that
            // method makes CreateDelegate fail at run time.
            SetScriptMethod(mComGameEntery, "Init", Delegate.CreateDelegate(typeof(Action), this, "OnGameEntryInitComplete"));


        }
        else
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
        }
    }
    /// <summary>
    /// A failed download of the persistent copy falls back to the streaming-assets copy, which uses
    /// the same naming rule.
    /// </summary>
    void OnLoadLibraryError(WWW www)
    {
        LogSystem.LogWarning("OnLoadLibraryError:");
        string strFileName2 = string.Empty;
        if (Config.mbMd5)
        {
            strFileName2 = "Bundles/Script/" + GetMd5(Encoding.Default.GetBytes("GameLib"));
        }
        else
        {
            strFileName2 = "Bundles/Script/GameLib";
        }
        string strFileRoot2 = Config.GetStreamRootPath() + "/" + strFileName2 + ".unity3d";
        string strFile2 = Config.GetStreamSuffix() + strFileRoot2;
        StartCoroutine(DownloadScriptLib(strFile2, OnLoadLibrarySucc2, OnLoadLibraryError2));
        LogSystem.LogWarning("OnLoadLibraryError: strFile2:", strFile2);
    }
    void OnLoadLibrarySucc2(WWW www)
    {
        LogSystem.LogWarning("OnLoadLibrarySucc:");
        // Unlike OnLoadLibrarySucc, a missing bundle here falls through to the type in the running
        // assembly. A missing TextAsset, assembly or type still shows the box.
        if (null == www || null == www.assetBundle)
        {
            OnLoadLibraryError2(www);
            return;
        }
        LogSystem.LogWarning("OnLoadLibrarySucc:1");
        TextAsset t = www.assetBundle.Load("GameLib") as TextAsset;
        if (null == t)
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);

            return;
        }

        mRemoteAssembly = CoreLoader.LoadDllFile(t.bytes);
        www.assetBundle.Unload(true);
        if (null == mRemoteAssembly)
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
            return;
        }

        GameObject assetGameEntry = new GameObject("GameEntry");
        Type etype = mRemoteAssembly.GetType("GameEntry");
        if (null == etype)
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
            return;
        }
        mComGameEntery = assetGameEntry.AddComponent(etype);
        if (null != mComGameEntery)
        {
            muiGuide.ShowInfo(Config.GetUdpateLangage("LoadProfile"));
            SetScriptMethod(mComGameEntery, "Init", Delegate.CreateDelegate(typeof(Action), this, "OnGameEntryInitComplete"));


        }
        else
        {
            muiGuide.ShowMBox(3, Config.GetUdpateLangage("LoadLibraryError"), OnLoadLibraryRetry, OnLoadLibraryQuit, string.Empty);
        }

    }

    void OnLoadLibraryError2(WWW www)
    {

        muiGuide.ShowInfo(Config.GetUdpateLangage("LoadProfile"));
        GameObject assetGameEntry = new GameObject("GameEntry");
         // Last fallback: looks for GameEntry compiled into the assembly that is already running.
         mRemoteAssembly = Assembly.GetExecutingAssembly();
        Type etype = mRemoteAssembly.GetType("GameEntry");
        mComGameEntery = assetGameEntry.AddComponent(etype);
        if (null != mComGameEntery)
        {
            SetScriptMethod(mComGameEntery, "Init", Delegate.CreateDelegate(typeof(Action), this, "OnGameEntryInitComplete"));

        }
        else
        {
            LogSystem.LogWarning("code not find ");
        }

    }
    void OnGameEntryInitComplete()
    {
        // Frees assets and memory left over from loading before the game's Run method starts.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        SetScriptMethod(mComGameEntery, "Run", null);

    }
    /// <summary>
    /// Calls a public method by name through reflection. It returns null when the object or the
    /// method is missing, and otherwise returns whatever the method returns. Passing null as args,
    /// as for Run, invokes a method with no parameters.
    /// </summary>
    public static object SetScriptMethod(object component, string method, params object[] args)
    {
        LogSystem.LogWarning("SetScriptMethod ", method);
        if (null == component)
        {
            return null;
        }
        MethodInfo m = component.GetType().GetMethod(method);
        if (null == m)
        {
            return null;
        }
        return m.Invoke(component, args);
    }
    void OnLoadLibraryRetry()
    {
        // Retry runs the whole load again from the persistent-copy check.
        RunGameEntry();
    }

    void OnLoadLibraryQuit()
    {
        // Submits a game-end collection record before the application quits.
        Singleton<DataCollectionManager>.Instance.SubmitCollect(DataCollectType.GAME_END);
        Application.Quit();


    }
    string GetMd5(byte[] bytes)
    {
        MD5 md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(bytes);
        string str = string.Empty;
        for (int i = 0; i < hash.Length; i++)
        {
            // Each byte is written in uppercase hex with no zero padding, so 0x0A gives "A" and
            // 0xFF gives "FF".
            str += hash[i].ToString("X");
        }
        return str;
    }
    IEnumerator DownloadScriptLib(string strFilePath, GameLoader.OnFileLoaded onLoaded, GameLoader.OnFileError onError)
    {
        WWW www = new WWW(strFilePath);
        yield return www;
        // A non-empty WWW error sends the result to onError, and anything else goes to onLoaded.
        // The WWW is disposed when the callback returns, so callbacks must finish using it
        // synchronously.
        if (!string.IsNullOrEmpty(www.error))
        {
            if (null != onError)
            {
                onError(www);
            }
        }
        else
        {
            if (null != onLoaded)
            {
                onLoaded(www);
            }

        }
        www.Dispose();
    }
}
