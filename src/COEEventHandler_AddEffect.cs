/*
 * Region event handlers that read ';'-separated strings. AddEffect spawns an effect prefab at a
 * point for a set time, DelEffect does nothing, and MovePos eases the main role to a new X and Z.
 * Each handler returns when the string has too few fields, and a field that fails to parse is
 * logged and left at 0.
 */
using ZenvaLor.Interface;
using System;
using UnityEngine;


public class COEEventHandler_AddEffect : IObjEventHandler
{
	public void HandleEvent( int nRegionID, IGameSceneObj objScene, String strEvent )
	{
        // Fields are 0 path, 1 x, 3 z and 4 lifetime; index 2 is not read. For example,
        // "a;3;0;5;2" spawns effect a at (3,0,5) with time 2.
        string[] effectInfo = strEvent.Split(';');
        if (effectInfo.Length < 5)
            return;
        String effectPath = effectInfo[0];
		float x;
        if( !float.TryParse( effectInfo[1] , out x) )
		{
			LogSystem.LogError ("COEEventHandler_AddEffect Method : HandleEvent>> x ReTypeError!"); 
		}
		float z;
		if( !float.TryParse( effectInfo[3] , out z) )
		{
			LogSystem.LogError ("COEEventHandler_AddEffect Method : HandleEvent>> z ReTypeError!"); 
		}
        float time;
        if (!float.TryParse(effectInfo[4], out time))
        {
            LogSystem.LogError("COEEventHandler_AddEffect Method : HandleEvent>> time ReTypeError!");
        }
        if (string.IsNullOrEmpty(effectPath))
        {
            LogSystem.LogError("特效路径错误!");
            return;
        }
        // The path is passed through SplictDirPath and prefixed with Prefabs/Effect/ before it is
        // loaded from Resources. Y is fixed at 0.
        GameObject go = CacheObjects.Instantiate(Resources.Load<GameObject>("Prefabs/Effect/" + UtilTools.SplictDirPath(effectPath)), new Vector3(x, 0, z), Quaternion.identity) as GameObject;
        if (null != go)
        {
            DestroyForTime destroy = go.AddComponent<DestroyForTime>();
            destroy.time = time;
        }  
	}
};

public class COEEventHandler_DelEffect : IObjEventHandler
{
	public void HandleEvent( int nRegionID, IGameSceneObj objScene, String strEvent )
	{   
	}
};
public class COEEventHandler_MovePos : IObjEventHandler
{
    /// <summary>
    /// 传送门
    /// </summary>
    /// <param name="nRegionID"></param>
    /// <param name="objScene"></param>
    /// <param name="strEvent"></param>
    public void HandleEvent(int nRegionID, IGameSceneObj objScene, String strEvent)
    {
        string[] moveinfo = strEvent.Split(';');
        if (moveinfo.Length < 3)
            return;
        float x;
        float z;
        if (!float.TryParse(moveinfo[0], out x))
            LogSystem.LogError("COEEventHandler_MovePos Method : HandleEvent>> x ReTypeError!");

        if (!float.TryParse(moveinfo[2], out z))
            LogSystem.LogError("COEEventHandler_MovePos Method : HandleEvent>> z ReTypeError!");

        if (ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null)
        {
            // Keeps the role's current height, changes only X and Z, and eases over SpellTime.
            ObjectManager.mRole.mDynamicUnit.EaseMove(new Vector3(x, ObjectManager.mRole.mDynamicUnit.position.y, z), GameConstDefine.SpellTime, 4);
        }
    }
};
