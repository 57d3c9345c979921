using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets by path: a cached copy if there is one, else from the asset bundles
/// when BundleManager lists the path (they arrive later), else from Resources (they arrive at
/// once). The callback's VarStore holds the asset at [0], the path at [1], then what the caller's
/// store held; UnloadAsset hands it back.
/// </summary>
public class ResourceManager
{
    public delegate void ModelCallBack(GameObject go);
    public delegate void ModelCallBackArgs(GameObject go, params object[] args);

    /// <summary>
    /// Paths of the cache config (Config/CacheAsset), kept for the whole game once loaded, and
    /// those loaded so far.
    /// </summary>
    static HashSet<string> mForeverPaths = new HashSet<string>();
    static Dictionary<string, UnityEngine.Object> mForeverAssets = new Dictionary<string, UnityEngine.Object>();

    public static void LoadAsset(string path, AssetCallBack callback, VarStore store = null)
    {
        Load(path, true, false, callback, Params(store));
    }

    /// <summary>
    /// bCache false: the asset is not kept in the cache (the tables are read once).
    /// </summary>
    public static void LoadAsset(string path, bool bCache, AssetCallBack callback, VarStore store = null)
    {
        Load(path, bCache, false, callback, Params(store));
    }

    /// <summary>
    /// As LoadAsset; a bundle asset is read on the loader's own pace.
    /// </summary>
    public static void LoadAssetAsync(string path, AssetCallBack callback, VarStore store = null)
    {
        Load(path, true, true, callback, Params(store));
    }

    /// <summary>
    /// Loads the model at path and makes a copy named modelName (the asset's name when empty); the
    /// callback gets the copy (null when it failed) and the extra arguments.
    /// </summary>
    public static void LoadModel(string path, string modelName, ModelCallBackArgs callback, bool bCache, params object[] args)
    {
        Load(path, bCache, false, (VarStore store) =>
        {
            GameObject go = MakeModel(store, modelName);
            UnloadAsset(store);
            if (callback != null)
            {
                callback(go, args);
            }
        }, null);
    }

    public static void LoadModel(string path, string modelName, ModelCallBack callback, bool bCache)
    {
        Load(path, bCache, false, (VarStore store) =>
        {
            GameObject go = MakeModel(store, modelName);
            UnloadAsset(store);
            if (callback != null)
            {
                callback(go);
            }
        }, null);
    }

    /// <summary>
    /// Hands the loaded asset back to the cache and frees the store.
    /// </summary>
    public static void UnloadAsset(VarStore store)
    {
        if (store == null)
        {
            return;
        }
        UnloadAsset(store[0] as UnityEngine.Object);
        store.Collect();
    }

    /// <summary>
    /// Hands back the asset of a loader's argument list (the asset first).
    /// </summary>
    public static void UnloadAsset(object[] args)
    {
        if (args != null && args.Length > 0)
        {
            UnloadAsset(args[0] as UnityEngine.Object);
        }
    }

    public static void UnloadAsset(UnityEngine.Object o)
    {
        if (o != null && !mForeverAssets.ContainsValue(o))
        {
            CacheObjects.PopCache(o);
        }
    }

    /// <summary>
    /// Reads the cache config (a text resource, one asset path a line); the assets it names are
    /// kept for the whole game once loaded. Calls back either way.
    /// </summary>
    public static void LoadCacheConfig(string strConfig, Action callback)
    {
        TextAsset ta = Resources.Load(strConfig) as TextAsset;
        if (ta != null)
        {
            string[] lines = ta.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string path = lines[i].Trim();
                if (path.Length > 0)
                {
                    mForeverPaths.Add(path);
                }
            }
            Resources.UnloadAsset(ta);
        }
        if (callback != null)
        {
            callback();
        }
    }

    public static void Clear()
    {
        mForeverPaths.Clear();
        mForeverAssets.Clear();
    }

    static void Load(string path, bool bCache, bool bAsync, AssetCallBack callback, object[] args)
    {
        if (string.IsNullOrEmpty(path))
        {
            Answer(null, path, callback, args);
            return;
        }

        UnityEngine.Object forever;
        if (mForeverAssets.TryGetValue(path, out forever) && forever != null)
        {
            Answer(forever, path, callback, args);
            return;
        }

        CacheObjects.CacheInfo info = CacheObjects.GetObjectCacheInfo(path);
        if (info != null && info.o != null)
        {
            info.iUseTimes++;
            Answer(info.o, path, callback, args);
            return;
        }

        if (BundleManager.IsContainAsset(path))
        {
            BundleManager.OnLoadCallBack onLoad = (UnityEngine.Object o) => Loaded(o, path, bCache, callback, args);
            if (bAsync)
            {
                BundleManager.LoadAssetAsync(path, onLoad);
            }
            else
            {
                BundleManager.LoadAsset(path, onLoad);
            }
            return;
        }

        Loaded(Resources.Load(path), path, bCache, callback, args);
    }

    static void Loaded(UnityEngine.Object o, string path, bool bCache, AssetCallBack callback, object[] args)
    {
        if (o != null)
        {
            if (mForeverPaths.Contains(path))
            {
                mForeverAssets[path] = o;
                CacheObjects.PushForeverCache(path, o);
            }
            else if (bCache)
            {
                CacheObjects.PushCache(path, o);
            }
        }
        Answer(o, path, callback, args);
    }

    static void Answer(UnityEngine.Object o, string path, AssetCallBack callback, object[] args)
    {
        if (callback == null)
        {
            return;
        }
        VarStore store = VarStore.CreateVarStore();
        store.PushParams(o);
        store.PushParams(path);
        if (args != null)
        {
            for (int i = 0; i < args.Length; i++)
            {
                store.PushParams(args[i]);
            }
        }
        callback(store);
    }

    /// <summary>
    /// The values of the caller's store, handed back after the asset and the path.
    /// </summary>
    static object[] Params(VarStore store)
    {
        if (store == null)
        {
            return null;
        }
        object[] args = new object[store.GetParamsCount()];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = store.GetParams(i);
        }
        return args;
    }

    static GameObject MakeModel(VarStore store, string modelName)
    {
        UnityEngine.Object prefab = store != null ? store[0] as UnityEngine.Object : null;
        if (prefab == null)
        {
            return null;
        }
        GameObject go = CacheObjects.Instantiate(prefab) as GameObject;
        if (go != null)
        {
            go.name = string.IsNullOrEmpty(modelName) ? prefab.name : modelName;
        }
        return go;
    }
}
