/*
 * Keeps loaded assets in reference-counted caches and runs instantiation and destruction of
 * GameObjects through a SpawnPool. PushCache records an asset under its name in mDynamicCacheMaps
 * and under the object itself in mCacheMaps, with both keys pointing at one shared CacheInfo.
 * PopCache and RemoveCache lower its use count and drop both entries at zero. GameObjects are
 * spawned from and despawned to the pool, which InitPoolManager or ClearPoolManager must create
 * before Instantiate, DestoryPoolObject or a GameObject PopCache runs. Counters trigger
 * Resources.UnloadUnusedAssets after a set number of asset-bundle releases or cache removals.
 */
using UnityEngine;
using System.Collections.Generic;
using com.dorlemex.chosen.scene;

/// <summary>
/// 功能：提供对象缓存，以及销毁
/// </summary>
public class CacheObjects
{
    /// <summary>
    /// One cache record; the same instance is reachable by name and by object, so changing its
    /// count affects both lookups.
    /// </summary>
    public class CacheInfo
    {
        public Object o;
        public int iUseTimes;

        /// <summary>
        /// Stored with each record but not read or written by the code here.
        /// </summary>
        public float fCacheTime;

        public string strFileName = string.Empty;

        /// <summary>
        /// Drops only the object reference; the count and name are left as they are.
        /// </summary>
        public void Clear()
        {
            o = null;
        }

    }

    #region Start
    /// <summary>
    /// Created inactive by InitPoolManager and used as the parent of each pool's group, so pooled
    /// objects stay hidden.
    /// </summary>
    private static GameObject ObjPool = new GameObject("ObjectPool");
    /// <summary>
    /// Raised on each pool creation to give unique names such as "ObjectPool0", then "ObjectPool1".
    /// </summary>
    private static int miPoolID = 0;

    public static void InitPoolManager()
    {
        // Does nothing if a pool already exists, so repeated calls are harmless.
        if (mSpawnPool != null)
        {
            return;
        }

        ObjPool.SetActive(false);

        mSpawnPool = CachePoolManager.Pools.Create("ObjectPool" + (miPoolID++).ToString());

        mSpawnPool.group.parent = ObjPool.transform;
    }

    public static void ClearPoolManager()
    {
        // Destroys the current pool, if any, then always creates a fresh one, so a pool exists
        // afterwards even if none existed before.
        if (mSpawnPool != null)
        {
            mSpawnPool.ClearSpawnCache();
            Object.DestroyObject(mSpawnPool.gameObject);
        }

        mSpawnPool = CachePoolManager.Pools.Create("ObjectPool" + (miPoolID++).ToString());

        mSpawnPool.group.parent = ObjPool.transform;
    }

    public static void ForceClearMemory()
    {
        LogSystem.LogWarning(new object[] { "Clear all cache and unused assets!" });

        if (mSpawnPool != null)
        {
            // Clears the pool's memory, asks ConfigManager to run its clear check, then releases
            // unreferenced assets and forces a GC.
            mSpawnPool.ForceClearMemory();
        }

        ConfigManager.ForceCheckClear();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    #endregion


    #region ManagerCache

    /// <summary>
    /// Every 200th asset-bundle release, counted in DestroyAssetbundle, triggers
    /// UnloadUnusedAssets.
    /// </summary>
    private const int DestroyAssetBundleMax = 200;
    /// <summary>
    /// Every 450th cache removal, counted in DestroyCache, triggers UnloadUnusedAssets.
    /// </summary>
    private const int DestroyMax = 450;

    private static SpawnPool mSpawnPool;

    public static int miDestroyCount = 0;

    private static int miDestroyAssetBundleCount = 0;

    /// <summary>
    /// Despawned models are parked at (0, -1000, 0), away from the visible scene.
    /// </summary>
    private static Vector3 mVecRecoveryPos = Vector3.up * -1000;

    /// <summary>
    /// Entries added here are never removed one by one; only ClearAllCache empties this map.
    /// </summary>
    private static Dictionary<string, CacheInfo> mForeverCacheMaps = new Dictionary<string, CacheInfo>();
    /// <summary>
    /// Name-to-record map for dynamic caching; keys are the names given to PushCache.
    /// </summary>
    private static DictionaryEx<string, CacheInfo> mDynamicCacheMaps = new DictionaryEx<string, CacheInfo>();

    /// <summary>
    /// Object-to-record map, so destroy paths can find a record from the object alone.
    /// </summary>
    private static Dictionary<Object, CacheInfo> mCacheMaps = new Dictionary<Object, CacheInfo>();

    private static int miTickCount = 0;

    public static void CheckSpawnPool()
    {
        miTickCount++;
        // Trace: the check fires on the 300th call and resets the counter to 1, so after that it
        // fires every 299 calls.
        if (miTickCount % 300 == 0)
        {
            miTickCount = 1;
            if (mSpawnPool != null)
            {
                mSpawnPool.RemoveEmptyPrefabPools();
            }
        }
    }

    public static void ClearSpawnPool()
    {
        if (mSpawnPool != null)
        {
            mSpawnPool.DestroyPool();
        }
    }
    #endregion

    #region Forever cache
    /// <summary>
    /// 持久缓存,例如Loading界面等
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="o"></param>
    public static void PushForeverCache(string strName, Object o)
    {
        // A name that is already present keeps its first object; later pushes under it are
        // ignored.
        if (!mForeverCacheMaps.ContainsKey(strName))
        {
            CacheInfo cahceInfo = new CacheInfo();
            cahceInfo.iUseTimes = 0;
            cahceInfo.o = o;

            mForeverCacheMaps.Add(strName, cahceInfo);
        }
    }
    #endregion

    #region Temp

    /// <summary>
    /// 获取对象的缓存方式
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public static CacheInfo GetObjectCacheInfo(string strName)
    {
        // 动态的缓存
        CacheInfo o;

        // Looks only at the dynamic cache, not at forever-cached entries.
        if (mDynamicCacheMaps.TryGetValue(strName, out o))
        {
            return o;
        }

        return null;
    }

    /// <summary>
    /// 缓存对象,由外部调用
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="o"></param>
    /// <returns></returns>
    public static bool PushCache(string strName, Object o)
    {
        // Null and TextAsset objects are never cached and return false.
        if (o == null || o is TextAsset)
        {
            return false;
        }

        // A name already cached is left unchanged with only a warning, and its use count is not
        // raised; the method still returns true.
        if (!mDynamicCacheMaps.ContainsKey(strName))
        {
            CacheInfo cahceInfo = new CacheInfo();

            cahceInfo.o = o;

            cahceInfo.iUseTimes = 1;

            cahceInfo.strFileName = strName;

            // The use count starts at 1 for the first push of this name.
            mDynamicCacheMaps[strName] = cahceInfo;

            // If the same object was already cached under another name, the name map gains the new
            // record but the object map keeps the old one.
            if (!mCacheMaps.ContainsKey(o))
            {
                mCacheMaps.Add(o, cahceInfo);
            }
            else
            {
                LogSystem.LogWarning("CacheObjects has the Same cache", strName);
            }
        }
        else
        {
            LogSystem.LogWarning("PushCache:", strName);
        }

        return true;
    }

    /// <summary>
    /// 移除缓存（动态）
    /// </summary>
    /// <param name="o"></param>
    public static void PopCache(Object o)
    {
        // Decrements the record found by object; at zero or below both map entries are removed and
        // the object reference is dropped.
        if (o == null)
        {
            return;
        }

        if (mCacheMaps.ContainsKey(o))
        {
            CacheInfo cahceInfo = mCacheMaps[o];

            if (cahceInfo == null)
            {
                return;
            }

            cahceInfo.iUseTimes--;

            // A GameObject that the pool still holds as a cached prefab keeps its entries even at
            // zero, so the pool's prefab stays in the cache.
            if (cahceInfo.iUseTimes <= 0)
            {
                if (o is GameObject)
                {
                    if (!mSpawnPool.IsCachePrefab(o))
                    {
                        mCacheMaps.Remove(cahceInfo.o);
                        mDynamicCacheMaps.Remove(cahceInfo.strFileName);
                        cahceInfo.Clear();
                    }
                }
                else
                {
                    mCacheMaps.Remove(cahceInfo.o);
                    mDynamicCacheMaps.Remove(cahceInfo.strFileName);
                    cahceInfo.Clear();
                }
            }
        }
    }

    /// <summary>
    /// 清理所有资料对象
    /// </summary>
    public static void ClearAllCache()
    {
        // Records are nulled before the maps are emptied, so any caller still holding a CacheInfo
        // sees no object.
        ForClear(mCacheMaps);
        ForClearStr(mDynamicCacheMaps);
        ForClearStr(mForeverCacheMaps);
        mCacheMaps.Clear();
        mForeverCacheMaps.Clear();
        mDynamicCacheMaps.Clear();
    }

    /// <summary>
    /// 打印出没有销毁的信息
    /// </summary>
    public static void Print()
    {
        // Logs, as errors, the use counts of every dynamic entry whose name contains "UI".
        foreach (KeyValuePair<string, CacheInfo> kp in mDynamicCacheMaps)
        {
            if (kp.Key.Contains("UI"))
            {
                LogSystem.LogError(kp.Key, "     ", kp.Value.iUseTimes);
            }
        }
    }
    #endregion

    /// <summary>
    /// 实例化对象
    /// </summary>
    /// <param name="o">object</param>
    /// <returns>object</returns>
    public static Object Instantiate(Object o)
    {
        // Null in gives null out; everything else is spawned at the origin with identity rotation.
        if (o == null)
        {
            return null;
        }

        return InstantiatePool(o);
    }

    /// <summary>
    /// 实例化对象（有位置和方向）
    /// </summary>
    /// <param name="o">object</param>
    /// <returns></returns>
    public static Object Instantiate(Object o, Vector3 postion, Quaternion rotation)
    {
        if (o == null)
        {
            return null;
        }

        return InstantiatePool(o, postion, rotation);
    }

    private static Object InstantiatePool(Object o)
    {
        return InstantiatePool(o, Vector3.zero, Quaternion.identity);
    }

    private static Object InstantiatePool(Object o, Vector3 postion, Quaternion rotation)
    {
        // GameObjects go through the pool; other objects are cloned directly with
        // GameObject.Instantiate.
        if (o != null)
        {
            if (o is GameObject)
            {
                var goPrefab = o as GameObject;
                if (goPrefab != null)
                {
                    // The prefab's local scale is read before spawning and reapplied afterwards,
                    // so the instance matches the prefab's scale.
                    Vector3 tscale = goPrefab.transform.localScale;

                    UnityEngine.Transform tl = mSpawnPool.Spawn(goPrefab.transform, postion, rotation);

                    if (tl != null)
                    {
                        // Detached from the pool group first, so localPosition then acts as a
                        // world position.
                        tl.transform.parent = null;
                        tl.localPosition = postion;
                        tl.localScale = tscale;

                        return tl.gameObject;
                    }
                }
            }
            else
            {
                return GameObject.Instantiate(o, postion, rotation);
            }
        }

        // Reached when the pool fails to spawn or the input is null.
        return null;
    }

    /// <summary>
    /// 统一接口进行销毁
    /// 注意ResourceMgr.Release 时候忽略GameObject
    /// </summary>
    public static void DestoryPoolObject(GameObject o)
    {
        if (o == null)
        {
            return;
        }

        // Objects on the "UIEffect" layer are moved back to the "UI" layer before they are
        // returned or destroyed.
        if (o.layer == LayerMask.NameToLayer("UIEffect"))
        {
            UtilTools.SetLayer(o, LayerMask.NameToLayer("UI"));
        }

        // Every object is reset before the pool decision, including detaching it and moving it to
        // the recovery position.
        ModelReset(o);

        // Pool-owned objects are despawned for reuse. Others are destroyed and uncached, unless
        // the pool already lists them as despawned, which keeps them from being released twice.
        if (mSpawnPool.IsCacheObject(o))
        {
            mSpawnPool.Despawn(o.transform);
        }
        else if (!mSpawnPool.IsInDespawn(o.transform))
        {
            PopCache(o);
            Object.Destroy(o);
        }
    }

    public static void DestroyObjectImmediate(Object o)
    {
        // GameObjects take the pool path, which uses Object.Destroy rather than DestroyImmediate;
        // other objects are destroyed immediately.
        GameObject go = o as GameObject;

        if (go != null)
        {
            DestoryPoolObject(go);
        }
        else
        {
            Object.DestroyImmediate(o);
        }
    }

    public static void DestoryObject(Object o)
    {
        // GameObjects take the pool path; other objects go to Object.Destroy.
        GameObject go = o as GameObject;

        if (go != null)
        {
            DestoryPoolObject(go);
        }
        else
        {
            Object.Destroy(o);
        }
    }

    /// <summary>
    /// 除了preobject，更低级对象都用这个进行销毁
    /// </summary>
    /// <param name="go"></param>
    public static bool DestroyCache(Object go)
    {
        // 如果是静态场景下，缓存也是需要释放的
        // 静态在场景切换时候强制释放了
        if (RemoveCache(go))
        {
            // Only counts objects that were registered in the cache.
            miDestroyCount++;

            // Trace: on the 450th counted removal the counter returns to 0 and unreferenced assets
            // are released.
            if (miDestroyCount >= DestroyMax)
            {
                miDestroyCount = 0;
                Resources.UnloadUnusedAssets();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 销毁AssetBundle引用计数
    /// </summary>
    public static void DestroyAssetbundle()
    {
        // Called from BundleManager after each bundle unload; every 200th call releases
        // unreferenced assets.
        miDestroyAssetBundleCount++;

        if (miDestroyAssetBundleCount >= DestroyAssetBundleMax)
        {
            miDestroyAssetBundleCount = 0;
            Resources.UnloadUnusedAssets();
        }
    }

    #region Clear

    /// <summary>
    /// 清理缓存
    /// </summary>
    /// <param name="cacheMaps"></param>
    private static void ForClearStr(Dictionary<string, CacheInfo> cacheMaps)
    {
        // Nulls each record's object without removing it; ClearAllCache empties the maps
        // afterwards.
        foreach (CacheInfo ci in cacheMaps.Values)
        {
            ci.o = null;
        }
    }

    private static void ForClear(Dictionary<Object, CacheInfo> cacheMaps)
    {
        foreach (CacheInfo ci in cacheMaps.Values)
        {
            ci.o = null;
        }
    }

    #endregion

    /// <summary>
    /// 模型状态重置
    /// </summary>
    /// <param name="o"></param>
    private static void ModelReset(GameObject o)
    {
        // 临时脚本
        if (o.transform.parent != null)
        {
            // Detached first so that the move below is applied in world space.
            o.transform.parent = null;
        }

        o.transform.position = mVecRecoveryPos;

        // Any ModelIdleLoop on the root is passed to DelegateProxy.GameDestory before reuse.
        MonoBehaviour mono = o.GetComponent<ModelIdleLoop>();

        if (mono != null)
        {
            DelegateProxy.GameDestory(mono);
        }

        // Shaders are restored through UtilTools.RevertShader so a reused object starts from its
        // default look.
        UtilTools.RevertShader(o);
    }

    private static void RemoveCacheObjectTree(GameObject go)
    {
        // Walks children from last to first and goes depth-first through the subtree, lowering the
        // cache count of every descendant but not of go itself.
        int ptrcnt = go.transform.childCount;

        for (int i = ptrcnt - 1; i >= 0; i--)
        {
            Transform tchild = go.transform.GetChild(i);

            if (tchild.childCount != 0)
            {
                RemoveCacheObjectTree(tchild.gameObject);
            }

            RemoveCache(tchild.gameObject);
        }
    }
    
    private static bool RemoveCache(Object go)
    {
        // Returns true whenever go is registered, even if its count stays above zero.
        CacheInfo aCacheInfo = null;

        if (mCacheMaps.ContainsKey(go))
        {
            aCacheInfo = mCacheMaps[go];
            // Each call removes one use; entries go away only when the count reaches zero or
            // below.
            aCacheInfo.iUseTimes--;

            if (aCacheInfo.iUseTimes <= 0)
            {
                if (aCacheInfo.o != null)
                {
                    mCacheMaps.Remove(aCacheInfo.o);
                    aCacheInfo.Clear();
                }

                // The name entry and the entry under go are removed even when the record's object
                // was already null.
                mDynamicCacheMaps.Remove(aCacheInfo.strFileName);
                mCacheMaps.Remove(go);
            }

            return true;
        }

        return false;
    }

}
