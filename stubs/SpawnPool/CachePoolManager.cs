// Stand-in for the pooling library's pool manager: makes named spawn pools (see SpawnPool).
using UnityEngine;

public class CachePoolManager
{
    public static readonly CachePoolManager Pools = new CachePoolManager();

    /// <summary>
    /// A new pool on a new object of that name; the object's transform is the pool's group.
    /// </summary>
    public SpawnPool Create(string poolName)
    {
        GameObject go = new GameObject(poolName);
        SpawnPool pool = go.AddComponent<SpawnPool>();
        pool.group = go.transform;
        return pool;
    }
}
