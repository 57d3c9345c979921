/*
 * Looks up map collision data by integer id and returns the first matching row of the collision
 * table, or null with a warning; its Init has an empty body.
 */
using System;

using UnityEngine;
using TinyBinaryXml;

public class MapCollisionManager
{
    static public MapCollisionData GetMapCollisionInfo(int id)
    {
        MapCollisionDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_MAPCOLLISION) as MapCollisionDataList;
        if (vo != null)
        {
            MapCollisionData[] array = vo.list;
            if (array != null)
            {
                for (int i = 0; i < array.Length; ++i)
                {
                    if (array[i].id == id)
                    {
                        return array[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("MapCollisionManager::GetMapCollisionInfo Error : id = ", id);

        return null;
    }

    static public void Init(Action completeCallback)
    {
    }
}
