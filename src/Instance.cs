using System;
using System.Collections.Generic;

/// <summary>
/// The shared objects of the game, one per type. Get makes a plain object on first use; a Unity
/// object (component) is only found after it has registered itself with Set, and a screen (IView)
/// that has not registered (the main screen does) comes back as a new, unshown object.
/// </summary>
public class Instance
{
    static Dictionary<Type, object> mInstances = new Dictionary<Type, object>();

    /// <summary>
    /// Types registered with bKeep, which ClearAll leaves in place.
    /// </summary>
    static HashSet<Type> mKeeps = new HashSet<Type>();

    public static T Get<T>()
    {
        object obj;
        if (mInstances.TryGetValue(typeof(T), out obj) && !IsDestroyed(obj))
        {
            return (T)obj;
        }

        Type type = typeof(T);
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
        {
            return default(T);
        }

        // The constructor may register the new object itself; the one made here is kept either way.
        T t = Activator.CreateInstance<T>();
        mInstances[type] = t;
        return t;
    }

    /// <summary>
    /// Registers obj as the shared T, replacing any earlier one. bKeep keeps it through ClearAll.
    /// </summary>
    public static void Set<T>(T obj, bool bKeep = false)
    {
        Type type = typeof(T);
        mInstances[type] = obj;
        if (bKeep)
        {
            mKeeps.Add(type);
        }
        else
        {
            mKeeps.Remove(type);
        }
    }

    public static bool IsHave<T>()
    {
        object obj;
        return mInstances.TryGetValue(typeof(T), out obj) && !IsDestroyed(obj);
    }

    public static void Clean<T>()
    {
        mInstances.Remove(typeof(T));
        mKeeps.Remove(typeof(T));
    }

    /// <summary>
    /// Drops every shared object except those registered with bKeep.
    /// </summary>
    public static void ClearAll()
    {
        List<Type> types = new List<Type>(mInstances.Keys);
        for (int i = 0; i < types.Count; i++)
        {
            if (!mKeeps.Contains(types[i]))
            {
                mInstances.Remove(types[i]);
            }
        }
    }

    /// <summary>
    /// A destroyed Unity object compares equal to null and is treated as missing.
    /// </summary>
    static bool IsDestroyed(object obj)
    {
        UnityEngine.Object uobj = obj as UnityEngine.Object;
        return obj == null || (!ReferenceEquals(uobj, null) && uobj == null);
    }
}
