/*
 * Resolves asset names to bundle locations and loads them, either with a synchronous loader call
 * or an asynchronous one. LoadResourceConfig must run first: it fills mAssetMaps from the config
 * asset, and LoadAsset and LoadAssetAsync only look entries up there. An entry with no dependency
 * bundle is loaded straight from "Bundles/<path>". Otherwise the dependency bundle
 * ("Depends/<name>") and the main bundle are loaded side by side. A shared two-slot state array
 * lets whichever callback finishes last hand both bundles to OnLoadBundleFinished, which caches
 * shared dependency objects and loads the named asset. OnStreamAssetLoaded separately records
 * which files ship in StreamingAssets.
 */
using UnityEngine;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;

/// <summary>
/// Description: AssetManager
/// </summary>
public class BundleManager
{
    /// <summary>
    /// "Path/ID" strings read from the streaming version list; duplicates are skipped when added,
    /// and the list is emptied only by Clear.
    /// </summary>
    private static List<string>                    mStreamFiles = new List<string>();
    /// <summary>
    /// Asset configs keyed by mstrBundlePath, filled by OnResourceAssetLoaded; the first entry for
    /// a key wins.
    /// </summary>
    private static Dictionary<string, AssetInfo>   mAssetMaps = new Dictionary<string, AssetInfo>();

    /// <summary>
    /// Per dependency-bundle name, a map from dependency file name to its loaded object and a use
    /// count incremented on each reuse; emptied by ClearAssetBundle.
    /// </summary>
    private static Dictionary<string, Dictionary<string, DependCacheInfo>> mDependsCacheMaps = new Dictionary<string, Dictionary<string, DependCacheInfo>>();

    /// <summary>
    /// 加载同步
    /// </summary>
    public static bool LoadAsset(string strFileName, OnLoadCallBack lCallback)
    {
        // An unknown name reports null to the callback and returns false, which includes every
        // name requested before LoadResourceConfig has filled mAssetMaps. A return of true means
        // the load was started, not that an object was found.
        AssetInfo aInfo = GetAssetInfo(strFileName);

        if (aInfo == null)
        {
            if (lCallback != null) lCallback(null);

            return false;
        }

        // An empty or null mstrDependBundle means the asset is self-contained, so only its own
        // bundle is loaded.
        if (string.IsNullOrEmpty(aInfo.mstrDependBundle))
        {
            return LoadNoDependAsset(aInfo, lCallback);
        }
        else
        {
            return LoadDependAsset(aInfo, lCallback);
        }
    }

    /// <summary>
    /// 加载异步
    /// </summary>
    public static bool LoadAssetAsync(string strFileName, OnLoadCallBack lCallback)
    {
        // Mirrors LoadAsset but uses the loader's asynchronous entry point; the no-dependency
        // branch repeats LoadNoDependAsset inline and the rest repeats LoadDependAsset. The catch
        // only sees exceptions thrown while the loads are being started; it logs them, reports
        // null and returns false.
        try
        {
            AssetInfo aInfo = GetAssetInfo(strFileName);

            if (aInfo == null)
            {
                if (lCallback != null) lCallback(null);

                return false;
            }

            if (string.IsNullOrEmpty(aInfo.mstrDependBundle))
            {
                // 文件夹 + Cite名称
                string strPath = UtilTools.StringBuilder(new object[] { "Bundles/", aInfo.mstrBundlePath });

                // The bundle path doubles as the asset name inside the bundle, with a type suffix
                // added, so "UI/Login" as a prefab is loaded as "UI/Login.prefab" from
                // "Bundles/UI/Login".
                AssBundleLoader.LoadAssetAsync(strPath, (object[] para) =>
                {
                    AssetBundle www = para[0] as AssetBundle;

                    if (www != null)
                    {
                        Object uobj = null;
                        string strAssetName = UtilTools.StringBuilder(new object[] { aInfo.mstrBundlePath, GetTypeSuffix(aInfo.meAType) });

                        uobj = www.Load(strAssetName);

                        lCallback(uobj);
                    }
                    else
                    {
                        lCallback(null);
                    }

                    // The bundle is unloaded with Unload(false) once the object has been taken
                    // out, so the returned object stays usable.
                    UnloadWWW(www);
                });

                return true;
            }

            // wwwMain and wwwDepend are captured by the lambdas below, so assignments made inside
            // one callback are seen by the other and by OnLoadBundleFinished.
            AssetBundle wwwMain = null;
            string strDependBundle = UtilTools.StringBuilder(new object[] { "Depends/", aInfo.mstrDependBundle});
            string strMainBundle = UtilTools.StringBuilder(new object[] { "Bundles/", aInfo.mstrBundlePath});

            int[] LoadState = new int[2];
            //0--depend
            //1--main
            LoadState[0] = 0;
            // Slot 0 marks the dependency bundle as done and slot 1 the main bundle;
            // OnLoadBundleFinished does nothing until both are 1. The array is shared through the
            // closures, so whichever callback runs second triggers completion.
            LoadState[1] = 0;

            // Depend 定义
            AssetBundle wwwDepend = AssetBundleManager.GetAssetBundle(strDependBundle);

            // A dependency bundle already registered with AssetBundleManager is reused rather than
            // loaded again; newly loaded ones are registered so later assets that share them can
            // find them.
            if (wwwDepend == null)
            {
                AssBundleLoader.LoadAssetAsync(strDependBundle, (object[] para) =>
                {
                    LoadState[0] = 1;

                    wwwDepend = para[0] as AssetBundle;

                    AssetBundleManager.AddAssetBundle(strDependBundle, wwwDepend);

                    OnLoadBundleFinished(LoadState, wwwDepend, wwwMain, aInfo, lCallback);
                });
            }
            else
            {
                // The dependency is ready at once, but this call returns early because slot 1 is
                // still 0; the main-bundle callback completes the load.
                LoadState[0] = 1;

                OnLoadBundleFinished(LoadState, wwwDepend, wwwMain, aInfo, lCallback);
            }

            // Main 
            AssBundleLoader.LoadAssetAsync(strMainBundle, (object[] para) =>
            {
                // The main bundle is not kept in AssetBundleManager; OnLoadBundleFinished unloads
                // it after use.
                LoadState[1] = 1;
                wwwMain = para[0] as AssetBundle;
                OnLoadBundleFinished(LoadState, wwwDepend, wwwMain, aInfo, lCallback);
            });
        }
        catch (System.Exception e)
        {
            if (lCallback != null) lCallback(null);

            LogSystem.LogError(e.ToString());

            return false;
        }

        // True only says the loads were issued; the result reaches the caller through lCallback.
        return true;
    }

    /// <summary>
    /// Holds one object loaded from a dependency bundle together with the number of asset loads
    /// that have requested it.
    /// </summary>
    public class DependCacheInfo
    {
        public Object o;
        public int miUseTimes;
    }
    /// <summary>
    /// Receives the loaded object, or null when lookup or loading fails.
    /// </summary>
    public delegate void OnLoadCallBack(Object o);

    #region public method

    /// <summary>
    /// 加载asset资源配置
    /// </summary>
    /// <param name="strBundleName"></param>
    /// <param name="callback"></param>
    public static bool LoadResourceConfig(string strBundleName, OnResourceConfigCallBack callback)
    {
        // The callback is invoked on every path, success or failure, and the method returns true
        // whatever the outcome.
        AssBundleLoader.LoadAsset(strBundleName, (object[] para) =>
        {
            if (para != null)
            {
                AssetBundle wwwMain = para[0] as AssetBundle;
                if (wwwMain != null)
                {
                    // The asset list is stored at this fixed name inside the config bundle and is
                    // expected to be an AssetInfoVoList.
                    Object uobj = wwwMain.Load("Config/LoadAsset.asset");
                    OnResourceAssetLoaded(uobj);
                    UnloadWWW(wwwMain);
                    // After the config has been read, the bundle is unloaded, then unreferenced
                    // assets are released and a full GC is forced.
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                else
                {
                    OnResourceAssetLoaded(null);
                }
            }
            else
            {
                OnResourceAssetLoaded(null);
            }

            callback();
        });

        return true;
    }

    /// <summary>
    /// 读取自身Streaming下的数据包列表
    /// </summary>
    public static void OnStreamAssetLoaded(string strContext)
    {
        //防止xml无法解析的问题： 去除xml的头
        int iOffset = strContext.IndexOf('<');
        // Everything before the first '<' is dropped so that leading bytes ahead of the XML text
        // do not break parsing. If the text contains no '<', IndexOf gives -1 and Substring
        // throws.
        strContext = strContext.Substring(iOffset);
        strContext.Trim();
        XMLParser xmlParse = new XMLParser();
        XMLNode root = xmlParse.Parse(strContext);

        // Expected shape is VersionAssets, then VersionAsset nodes whose attributes appear as
        // "@"-prefixed keys.
        XMLNodeList resourceVersion = (XMLNodeList)root["VersionAssets"];

        if (resourceVersion != null)
        {
            for (int i = 0; i < resourceVersion.Count; i++)
            {
                XMLNode node = (XMLNode)resourceVersion[i];
                XMLNodeList configVersion = node.GetNodeList("VersionAsset");

                if (configVersion != null)
                {
                    for (int j = 0; j < configVersion.Count; j++)
                    {
                        XMLNode configNode = (XMLNode)configVersion[j];
                        string strID = string.Empty;
                        string strPath = string.Empty;

                        // Only entries whose key starts with '@' count as attributes; @ID and
                        // @Path are read and any other key is ignored.
                        foreach (System.Collections.DictionaryEntry entry in configNode)
                        {
                            if (entry.Value == null)
                            {
                                continue;
                            }
                            string strConfigKey = (string)entry.Key;

                            if (strConfigKey[0] != '@')
                            {
                                continue;
                            }

                            if (strConfigKey == "@ID")
                            {
                                strID = (string)entry.Value;
                            }
                            else if (strConfigKey == "@Path")
                            {
                                strPath = (string)entry.Value;
                            }
                        }
                        // For example @Path "Models" and @ID "hero" give "Models/hero". A missing
                        // attribute leaves its part empty, as in "/hero".
                        string strFile = strPath + "/" + strID;

                        if (!mStreamFiles.Contains(strFile))
                        {
                            mStreamFiles.Add(strFile);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 判断文件是否包含于自身StreamingAssets包中
    /// </summary>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public static bool IsFileInStreamAssets(string strFileName)
    {
        // Exact string match against the "Path/ID" form built in OnStreamAssetLoaded.
        return mStreamFiles.Contains(strFileName);
    }

    /// <summary>
    /// 判断文件是否包含于自身配置中
    /// </summary>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public static bool IsContainAsset(string strFileName)
    {
        // True only once LoadResourceConfig has registered the name.
        if (mAssetMaps.ContainsKey(strFileName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 进行检测并且进行释放资源
    /// </summary>
    public static void TimerCheckClear()
    {
        // Delegates the timed release check entirely to AssetBundleManager.
        AssetBundleManager.TimerCheckClear();
    }

    public static void ClearAssetBundle()
    {
        // Drops every cached bundle with Unload(false) together with the dependency object cache,
        // but keeps mAssetMaps, so later loads still resolve their names.
        AssetBundleManager.UnloadAll(false);
        mDependsCacheMaps.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public static void Clear()
    {
        // Forgets the asset configs and the stream list; LoadAsset then fails for every name until
        // the config is loaded again.
        mAssetMaps.Clear();
        mStreamFiles.Clear();
    }
    #endregion


    #region private method
    /// <summary>
    /// 加载固定包信息
    /// </summary>
    /// <param name="dependBundle"></param>
    /// <param name="aInfo"></param>
    private static void LoadDependAssetBundle(AssetBundle dependBundle, AssetInfo aInfo)
    {
        // The cache is keyed by the dependency bundle's own name, so assets that share one bundle
        // share one inner map.
        string strKey = aInfo.mstrDependBundle;

        // Trace: a first asset needing ["a","b"] from bundle D creates D's map with a=1, b=1; a
        // second asset needing ["a"] only raises a to 2.
        if (mDependsCacheMaps.ContainsKey(strKey))
        {
            Dictionary<string, DependCacheInfo> dependProper = mDependsCacheMaps[strKey];
            for (int j = 0; j < aInfo.mstrDependFiles.Length; j++)
            {
                string strName = aInfo.mstrDependFiles[j];

                if (string.IsNullOrEmpty(strName))
                {
                    continue;
                }

                // An already cached object is not loaded again; only its use count grows.
                if (dependProper.ContainsKey(strName))
                {
                    DependCacheInfo data = dependProper[strName];

                    data.miUseTimes++;

                    continue;
                }
                else
                {
                    // Names that fail to load are not recorded, so they are tried again on the
                    // next request.
                    Object asset = dependBundle.Load(strName);
                    if (asset != null)
                    {
                        DependCacheInfo data = new DependCacheInfo();

                        data.o = asset;

                        data.miUseTimes = 1;

                        dependProper.Add(strName, data);
                    }
                }
            }
        }
        else
        {
            // First use of this dependency bundle: every named file is loaded and given a use
            // count of 1.
            Dictionary<string, DependCacheInfo> dependProper = new Dictionary<string, DependCacheInfo>();

            for (int j = 0; j < aInfo.mstrDependFiles.Length; j++)
            {
                string strName = aInfo.mstrDependFiles[j];

                if (string.IsNullOrEmpty(strName))
                {
                    continue;
                }

                Object asset = dependBundle.Load(strName);

                if (asset != null)
                {
                    DependCacheInfo data = new DependCacheInfo();

                    data.o = asset;

                    data.miUseTimes = 1;

                    dependProper.Add(strName, data);
                }
            }

            // The map is stored even if nothing loaded, so the next request takes the branch
            // above.
            mDependsCacheMaps.Add(strKey, dependProper);
        }
    }

    /// <summary>
    /// 释放cite
    /// </summary>
    /// <param name="assetBundle"></param>
    private static void UnloadWWW(AssetBundle assetBundle)
    {
        // Unloads with Unload(false), so loaded objects survive, then counts the release toward
        // CacheObjects' periodic UnloadUnusedAssets.
        if (assetBundle == null)
        {
            return;
        }

        if (assetBundle != null)
        {
            assetBundle.Unload(false);
            CacheObjects.DestroyAssetbundle();
        }
    }

    /// <summary>
    /// 加载完成
    /// </summary>
    /// <param name="LoadState"></param>
    /// <param name="wwwDepend"></param>
    /// <param name="wwwMain"></param>
    /// <param name="aInfo"></param>
    /// <param name="lCallback"></param>
    private static void OnLoadBundleFinished(int[] LoadState, AssetBundle wwwDepend, AssetBundle wwwMain, AssetInfo aInfo, OnLoadCallBack lCallback)
    {
        // Runs after each bundle completes; it returns until both slots are set, so the real work
        // happens exactly once, in the later callback.
        if (LoadState[0] == 0 || LoadState[1] == 0)
        {
            return;
        }

        // With both bundles present, the dependency objects are cached before the main asset is
        // loaded; both inner branches then load the same suffixed name from the main bundle.
        if (wwwDepend != null && wwwMain != null)
        {
            Object uobj = null;

            if (aInfo.mstrDependFiles.Length > 0)
            {
                LoadDependAssetBundle(wwwDepend, aInfo);
                string strPath = UtilTools.StringBuilder(new object[] { aInfo.mstrBundlePath, GetTypeSuffix(aInfo.meAType) });

                uobj = wwwMain.Load(strPath);
                lCallback(uobj);
            }
            else
            {
                string strPath = UtilTools.StringBuilder(new object[] { aInfo.mstrBundlePath, GetTypeSuffix(aInfo.meAType) });

                uobj = wwwMain.Load(strPath);
                lCallback(uobj);
            }

            // Only the main bundle is unloaded; the dependency bundle stays registered in
            // AssetBundleManager for other assets.
            UnloadWWW(wwwMain);
        }
        else if (wwwDepend != null)
        {
            // If the main bundle failed but the dependency bundle loaded, the asset is looked up
            // in the dependency bundle under the same suffixed name.
            Object uobj = null;

            string strPath = UtilTools.StringBuilder(new object[] { aInfo.mstrBundlePath, GetTypeSuffix(aInfo.meAType) });

            uobj = wwwDepend.Load(strPath);
            lCallback(uobj);
        }
        else
        {
            // Neither bundle loaded, so the caller gets null.
            if (lCallback != null) lCallback(null);
        }
    }

    /// <summary>
    /// 获取资源信息
    /// </summary>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    private static AssetInfo GetAssetInfo(string strFileName)
    {
        // Null for unknown names, including before LoadResourceConfig has completed.
        AssetInfo tInfo = null;

        if (mAssetMaps.TryGetValue(strFileName, out tInfo))
        {
            return tInfo;
        }

        return null;
    }

    #endregion

    #region locial

    /// <summary>
    /// 读取自身Assets下的数据包列表
    /// </summary>
    private static void OnResourceAssetLoaded(Object o)
    {
        // Anything that is not an AssetInfoVoList, including null, leaves mAssetMaps unchanged.
        AssetInfoVoList config = o as AssetInfoVoList;
        if (config != null)
        {
            for (int i = 0; i < config.assetInfos.Length; i++)
            {
                AssetInfo assetInfo = config.assetInfos[i];
                // Entries with a bundle path that is already registered are skipped, so repeated
                // config loads add only new paths.
                if (!mAssetMaps.ContainsKey(assetInfo.mstrBundlePath))
                {
                    mAssetMaps.Add(assetInfo.mstrBundlePath, assetInfo);
                }
            }
        }
    }

    /// <summary>
    /// Maps the asset type to the file extension used in names inside a bundle; prefab gives
    /// ".prefab", scene ".unity", script ".asset".
    /// </summary>
    private static string GetTypeSuffix(AssetInfo.TYPERES eType)
    {
        if (eType == AssetInfo.TYPERES.ETE_PREFAB)
        {
            return ".prefab";
        }
        else if (eType == AssetInfo.TYPERES.ETE_CONFIG_TXT)
        {
            return ".txt";
        }
        else if (eType == AssetInfo.TYPERES.ETE_CONFIG_XML)
        {
            return ".xml";
        }
        else if (eType == AssetInfo.TYPERES.ETE_CONFIG_INI)
        {
            return ".ini";
        }
        else if (eType == AssetInfo.TYPERES.ETE_CONFIG_BYTES)
        {
            return ".bytes";
        }
        else if (eType == AssetInfo.TYPERES.ETE_SCENE)
        {
            return ".unity";
        }
        else if (eType == AssetInfo.TYPERES.ETE_SCRIPT)
        {
            return ".asset";
        }
        else if (eType == AssetInfo.TYPERES.ETE_TEXTURE2D_PNG)
        {
            return ".png";
        }
        else if (eType == AssetInfo.TYPERES.ETE_TEXTURE2D_TGA)
        {
            return ".tga";
        }
        else if (eType == AssetInfo.TYPERES.ETE_TEXTURE2D_JPG)
        {
            return ".jpg";
        }
        else if (eType == AssetInfo.TYPERES.ETE_TEXTURE2D_BMP)
        {
            return ".bmp";
        }
        else if (eType == AssetInfo.TYPERES.ETE_MUSIC_OGG)
        {
            return ".ogg";
        }
        else if (eType == AssetInfo.TYPERES.ETE_MUSIC_WAV)
        {
            return ".wav";
        }
        else if (eType == AssetInfo.TYPERES.ETE_ANIM)
        {
            return ".anim";
        }
        else if (eType == AssetInfo.TYPERES.ETE_MAT)
        {
            return ".mat";
        }
        else if (eType == AssetInfo.TYPERES.ETE_EXR)
        {
            return ".exr";
        }

        // Any other type gets ".none", so the bundle lookup is made with that suffix.
        return ".none";
    }

    /// <summary>
    /// 加载不依赖的资源文件
    /// </summary>
    /// <param name="aInfo"></param>
    /// <returns></returns>
    private static bool LoadNoDependAsset(AssetInfo aInfo, OnLoadCallBack lCallback)
    {
        // Synchronous counterpart of the no-dependency branch of LoadAssetAsync; the catch reports
        // null and returns false only for exceptions thrown while the load is being started.
        try
        {
            string strPath = UtilTools.StringBuilder(new object[] { "Bundles/", aInfo.mstrBundlePath });

            // The callback gets null when no bundle is returned; a bundle that was returned is
            // unloaded after the object is taken.
            AssBundleLoader.LoadAsset(strPath, (object[] para) =>
            {
                AssetBundle www = para[0] as AssetBundle;

                if (www != null)
                {
                    Object uobj = null;
                    string strAssetName = UtilTools.StringBuilder(new object[] { aInfo.mstrBundlePath, GetTypeSuffix(aInfo.meAType) });

                    uobj = www.Load(strAssetName);

                    lCallback(uobj);
                }
                else
                {
                    lCallback(null);
                }

                UnloadWWW(www);
            });

            return true;
        }
        catch (System.Exception)
        {
            if (lCallback != null) lCallback(null);

            return false;
        }
    }

    /// <summary>
    /// 加载依赖的资源文件
    /// </summary>
    /// <param name="aInfo"></param>
    /// <returns></returns>
    private static bool LoadDependAsset(AssetInfo aInfo, OnLoadCallBack lCallback)
    {
        // Loads the dependency and main bundles through the synchronous loader, using the same
        // shared-state completion as LoadAssetAsync.
        try
        {
            AssetBundle wwwMain = null;

            string strDependBundle = UtilTools.StringBuilder(new object[] { "Depends/", aInfo.mstrDependBundle });
            string strMainBundle = UtilTools.StringBuilder(new object[] { "Bundles/", aInfo.mstrBundlePath });

            // 0--depend
            // 1--main
            int[] LoadState = new int[2];
            // Slot 0 tracks the dependency bundle and slot 1 the main bundle; both must be 1
            // before OnLoadBundleFinished proceeds.
            LoadState[0] = 0;
            LoadState[1] = 0;

            // Depend 定义
            AssetBundle wwwDepend = AssetBundleManager.GetAssetBundle(strDependBundle);
            // A dependency bundle found in AssetBundleManager is reused; one loaded here is
            // registered for later assets.
            if (wwwDepend == null)
            {
                AssBundleLoader.LoadAsset(strDependBundle, (object[] para) =>
                {
                    LoadState[0] = 1;
                    wwwDepend = para[0] as AssetBundle;

                    AssetBundleManager.AddAssetBundle(strDependBundle, wwwDepend);

                    OnLoadBundleFinished(LoadState, wwwDepend, wwwMain, aInfo, lCallback);
                });
            }
            else // 已经加载过了
            {
                // Completion still waits for the main bundle, because slot 1 is 0 at this point.
                LoadState[0] = 1;
                OnLoadBundleFinished(LoadState, wwwDepend, wwwMain, aInfo, lCallback);
            }

            // Main 
            AssBundleLoader.LoadAsset(strMainBundle, (object[] para) =>
            {
                // Setting slot 1 and the captured wwwMain before the call lets
                // OnLoadBundleFinished see both bundles.
                LoadState[1] = 1;
                wwwMain = para[0] as AssetBundle;
                OnLoadBundleFinished(LoadState, wwwDepend, wwwMain, aInfo, lCallback);
            });

            // True means the loads were issued; the outcome reaches lCallback.
            return true;
        }
        catch (System.Exception)
        {
            if (lCallback != null) lCallback(null);

            return false;
        }
    }


    /// <summary>
    /// Invoked by LoadResourceConfig once the config attempt ends, whether or not it succeeded.
    /// </summary>
    public delegate void OnResourceConfigCallBack();

    #endregion
}
