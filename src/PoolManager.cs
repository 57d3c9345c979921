using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keyed pools: data objects (PopObject/PushObject) and copies of a prefab (CreatePrefabPools,
/// PopPrefab, PushPrefab). A key is a number or an enum value of a pool key list; keys of the
/// same number are the same pool.
/// </summary>
public class PoolManager
{
    public enum PoolKey
    {
        PromptType = 2020,
        Object_PromptType = 2020,
        Object_EffectLoader_EffectVo = 2044,
        Object_EffectLoader_CollectVo = 2045,
        Prefab_SystemText_Redpack = 3000,
        Prefab_SystemText_NormalText = 3001,
        Prefab_SystemText_ArtLabel = 3002,
        Prefab_SystemText_ArtWord = 3003,
        Prefab_SystemText_Broadcast_ServerHorn = 3004,
        Prefab_SystemText_BROADCAST = 3005,
        Prefab_SystemText_ARTITEM = 3006,
    }

    public enum PoolType
    {
        Prompt = 2020,
        ChatLeft = 3010,
        ChatRight = 3011,
    }

    public enum DefaultPool
    {
        CROSS_FIGHT_UI = 3020,
    }

    public enum PoolEnum
    {
        GUI_ChatMainPanel = 3030,
    }

    class PrefabPool
    {
        public GameObject prefab;
        public Stack<GameObject> objects = new Stack<GameObject>();
    }

    static Dictionary<object, Stack<IObject>> mObjectPools = new Dictionary<object, Stack<IObject>>();
    static Dictionary<object, PrefabPool> mPrefabPools = new Dictionary<object, PrefabPool>();
    static GameObject mRoot;

    /// <summary>
    /// Makes the hidden object the pooled prefab copies wait under.
    /// </summary>
    public static void Init()
    {
        if (mRoot == null)
        {
            mRoot = new GameObject("PoolManager");
            mRoot.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(mRoot);
        }
    }

    /// <summary>
    /// A pooled T reset for reuse, or a new one when the pool holds none.
    /// </summary>
    public static T PopObject<T>(object key) where T : IObject, new()
    {
        Stack<IObject> pool;
        if (mObjectPools.TryGetValue(Key(key), out pool))
        {
            while (pool.Count > 0)
            {
                T t = pool.Pop() as T;
                if (t != null)
                {
                    t.Reset();
                    return t;
                }
            }
        }
        return new T();
    }

    public static void PushObject<T>(object key, T obj) where T : IObject
    {
        if (obj == null)
        {
            return;
        }
        object k = Key(key);
        Stack<IObject> pool;
        if (!mObjectPools.TryGetValue(k, out pool))
        {
            pool = new Stack<IObject>();
            mObjectPools.Add(k, pool);
        }
        if (!pool.Contains(obj))
        {
            pool.Push(obj);
        }
    }

    /// <summary>
    /// Makes prefab the source of the pool's copies. bHidePrefab hides the source object.
    /// </summary>
    public static void CreatePrefabPools(object key, GameObject prefab, bool bHidePrefab = false)
    {
        if (prefab == null)
        {
            return;
        }
        object k = Key(key);
        PrefabPool pool;
        if (!mPrefabPools.TryGetValue(k, out pool))
        {
            pool = new PrefabPool();
            mPrefabPools.Add(k, pool);
        }
        pool.prefab = prefab;
        if (bHidePrefab)
        {
            prefab.SetActive(false);
        }
    }

    /// <summary>
    /// A waiting copy, or a new copy of the pool's prefab; null when there is no such pool. The
    /// copy comes out inactive and under the pool's object.
    /// </summary>
    public static GameObject PopPrefab(object key)
    {
        PrefabPool pool;
        if (!mPrefabPools.TryGetValue(Key(key), out pool))
        {
            return null;
        }
        while (pool.objects.Count > 0)
        {
            GameObject go = pool.objects.Pop();
            if (go != null)
            {
                return go;
            }
        }
        if (pool.prefab == null)
        {
            return null;
        }
        GameObject copy = UnityEngine.Object.Instantiate(pool.prefab) as GameObject;
        copy.name = pool.prefab.name;
        copy.SetActive(false);
        copy.transform.parent = Root.transform;
        return copy;
    }

    /// <summary>
    /// Hands a copy back to its pool: it is hidden and waits under the pool's object. Without
    /// such a pool the object is destroyed.
    /// </summary>
    public static void PushPrefab(object key, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        PrefabPool pool;
        if (!mPrefabPools.TryGetValue(Key(key), out pool))
        {
            UnityEngine.Object.Destroy(go);
            return;
        }
        go.SetActive(false);
        go.transform.parent = Root.transform;
        if (!pool.objects.Contains(go))
        {
            pool.objects.Push(go);
        }
    }

    /// <summary>
    /// Destroys the pool's waiting copies and forgets the pool. The prefab itself stays.
    /// </summary>
    public static void DestoryPools(object key)
    {
        object k = Key(key);
        PrefabPool pool;
        if (mPrefabPools.TryGetValue(k, out pool))
        {
            while (pool.objects.Count > 0)
            {
                GameObject go = pool.objects.Pop();
                if (go != null)
                {
                    UnityEngine.Object.Destroy(go);
                }
            }
            mPrefabPools.Remove(k);
        }
    }

    static GameObject Root
    {
        get
        {
            if (mRoot == null)
            {
                Init();
            }
            return mRoot;
        }
    }

    /// <summary>
    /// Numbers and enum values are keyed by their number, so (int)Key.X and Key.X reach the same
    /// pool.
    /// </summary>
    static object Key(object key)
    {
        if (key is Enum || key is int || key is long || key is short || key is uint || key is byte)
        {
            return Convert.ToInt64(key);
        }
        return key;
    }
}
