// Stand-in for the pooling library's SpawnPool. Spawn makes an instance of a prefab, or reuses one
// given back with Despawn: a despawned instance is switched off and parked under the pool's group
// until the same prefab is spawned again. The clear calls destroy parked instances.
using System.Collections.Generic;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
    // The pool's own transform; parked instances sit under it.
    public Transform group;

    // Per prefab, its instances that are out (spawned) and parked (despawned).
    private class PrefabPool
    {
        public List<Transform> spawned = new List<Transform>();
        public List<Transform> despawned = new List<Transform>();
    }

    private Dictionary<Transform, PrefabPool> prefabPools = new Dictionary<Transform, PrefabPool>();
    private Dictionary<Transform, PrefabPool> instancePools = new Dictionary<Transform, PrefabPool>();

    public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
        {
            return null;
        }
        PrefabPool pool;
        if (!prefabPools.TryGetValue(prefab, out pool))
        {
            pool = new PrefabPool();
            prefabPools.Add(prefab, pool);
        }
        Transform instance = null;
        while (instance == null && pool.despawned.Count > 0)
        {
            // Parked instances that were destroyed meanwhile are dropped.
            instance = pool.despawned[pool.despawned.Count - 1];
            pool.despawned.RemoveAt(pool.despawned.Count - 1);
        }
        if (instance != null)
        {
            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
        }
        else
        {
            instance = (Transform)Object.Instantiate(prefab, position, rotation);
            instancePools[instance] = pool;
        }
        instance.parent = group;
        pool.spawned.Add(instance);
        return instance;
    }

    public void Despawn(Transform instance)
    {
        PrefabPool pool;
        if (instance == null || !instancePools.TryGetValue(instance, out pool) || !pool.spawned.Remove(instance))
        {
            return;
        }
        instance.gameObject.SetActive(false);
        instance.parent = group;
        pool.despawned.Add(instance);
    }

    /// <summary>
    /// True for an instance of this pool that is out (spawned and not given back).
    /// </summary>
    public bool IsCacheObject(GameObject go)
    {
        PrefabPool pool;
        return go != null && instancePools.TryGetValue(go.transform, out pool) && pool.spawned.Contains(go.transform);
    }

    /// <summary>
    /// True for an instance of this pool that is parked.
    /// </summary>
    public bool IsInDespawn(Transform instance)
    {
        PrefabPool pool;
        return instance != null && instancePools.TryGetValue(instance, out pool) && pool.despawned.Contains(instance);
    }

    /// <summary>
    /// True for a prefab (its object or its transform) that this pool makes instances of.
    /// </summary>
    public bool IsCachePrefab(Object prefab)
    {
        GameObject go = prefab as GameObject;
        Transform t = go != null ? go.transform : prefab as Transform;
        return t != null && prefabPools.ContainsKey(t);
    }

    /// <summary>
    /// Forgets the prefabs that have no instance out, destroying their parked instances.
    /// </summary>
    public void RemoveEmptyPrefabPools()
    {
        List<Transform> prefabs = new List<Transform>(prefabPools.Keys);
        for (int i = 0; i < prefabs.Count; i++)
        {
            PrefabPool pool = prefabPools[prefabs[i]];
            pool.spawned.RemoveAll(t => t == null);
            if (pool.spawned.Count == 0)
            {
                DestroyParked(pool);
                prefabPools.Remove(prefabs[i]);
            }
        }
    }

    /// <summary>
    /// Destroys every parked instance.
    /// </summary>
    public void ClearSpawnCache()
    {
        foreach (PrefabPool pool in prefabPools.Values)
        {
            DestroyParked(pool);
        }
    }

    /// <summary>
    /// Destroys every parked instance and forgets the prefabs with no instance out.
    /// </summary>
    public void ForceClearMemory()
    {
        ClearSpawnCache();
        RemoveEmptyPrefabPools();
    }

    /// <summary>
    /// Destroys every instance, out or parked, and forgets every prefab; the pool stays usable.
    /// </summary>
    public void DestroyPool()
    {
        foreach (PrefabPool pool in prefabPools.Values)
        {
            for (int i = 0; i < pool.spawned.Count; i++)
            {
                if (pool.spawned[i] != null)
                {
                    instancePools.Remove(pool.spawned[i]);
                    Destroy(pool.spawned[i].gameObject);
                }
            }
            DestroyParked(pool);
        }
        prefabPools.Clear();
        instancePools.Clear();
    }

    private void DestroyParked(PrefabPool pool)
    {
        for (int i = 0; i < pool.despawned.Count; i++)
        {
            if (pool.despawned[i] != null)
            {
                instancePools.Remove(pool.despawned[i]);
                Destroy(pool.despawned[i].gameObject);
            }
        }
        pool.despawned.Clear();
    }
}
