using System;
using System.Collections.Generic;

/// <summary>
/// Object pool keyed by type: GetObject hands back a collected instance or a new one, and
/// CollectObject returns an instance for reuse.
/// </summary>
public class Aollector
{
    private static Dictionary<Type, Stack<object>> mPools = new Dictionary<Type, Stack<object>>();

    public static object GetObject<T>() where T : new()
    {
        Stack<object> pool;
        if (mPools.TryGetValue(typeof(T), out pool) && pool.Count > 0)
        {
            return pool.Pop();
        }
        return new T();
    }

    public static void CollectObject(object obj)
    {
        if (obj == null)
        {
            return;
        }
        Stack<object> pool;
        if (!mPools.TryGetValue(obj.GetType(), out pool))
        {
            pool = new Stack<object>();
            mPools.Add(obj.GetType(), pool);
        }
        pool.Push(obj);
    }
}
