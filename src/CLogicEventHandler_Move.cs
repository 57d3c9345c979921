/*
 * Outside offline scenes, splits the move string on ';', logs if it does not have exactly two
 * fields, and looks up map info from the first field.
 */
using System;
using ZenvaLor.Interface;
using UnityEngine;

class CLogicEventHandler_Move
{
	public static void s_moveGslt( int r, IGameSceneObj gslt, String point )
	{
        if (GameSceneManager.IsOfflineScene())//离线
        {
            return;
        }
        string[] moveStr = point.Split(';');
		if( moveStr.Length != 2)
		{
			LogSystem.LogException(null,"coordinate error!");
		}
		CMapInfo mapInfo = MapInfoManager.GetMapInfoByID(UtilTools.StrToInt(moveStr[0]));
	}
}
