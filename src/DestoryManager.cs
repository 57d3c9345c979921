/*
 * Holds game objects queued for later destruction. Destory destroys each one still alive through
 * DestroyUtils.GameDestory and then empties the list, while Clear drops the references without
 * destroying anything.
 */
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// 特效延迟删除管理器
/// </summary>
public class DestoryManager
{
    static List<GameObject> mList = new List<GameObject>();

    public static void Clear()
    {
        mList.Clear();
    }

    public static void Add(GameObject gameobject)
    {
        mList.Add(gameobject);
    }

    public static void Remove(GameObject gameobejct)
    {
        mList.Remove(gameobejct);
    }

    public static void Destory()
    {
        foreach (var item in mList)
        {
            // Unity objects that have already been destroyed compare equal to null and are
            // skipped.
            if (item != null)
            {
                DestroyUtils.GameDestory(item);
            }
        }
        mList.Clear();
    }
}
