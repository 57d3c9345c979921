/*
 * Looks up a map's properties by a linear scan of the map-property config list. It returns the
 * first entry whose mapId matches, or logs a warning and returns null.
 */
using UnityEngine;
using System;

// map  manager
public class MapManager
{
	public MapManager(){}
	
	public static MapProperty GetMapProperty( string mapId )
	{
		MapPropertyList xml = ConfigManager.GetVoList( ResourceDefine.XMLPATH_MAPPROPERTY ) as MapPropertyList;
		if ( xml != null )
		{
			MapProperty[] list = xml.list;
			if ( list != null )
			{
				for ( int i = 0; i < list.Length; i++ )
				{
					if ( list[i].mapId == mapId )
					{
						return list[i];
					}
				}
			}
		}

		LogSystem.LogWarning("MapManager::GetMapProperty Error : mapId = ", mapId );
		return null;
	}
	
	public static void Init( System.Action handle )
	{
	}
}
