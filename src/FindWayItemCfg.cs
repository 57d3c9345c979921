/*
 * Loads pathfinding targets from binary XML rows and keys them by item id. Each row supplies a
 * scene id, an "x,y,z" position and a range. FindWayInfo then looks up the target for an item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TinyBinaryXml;

public class FindWayItemInfo
{
	public string strItemId = string.Empty;
	public string strSceneId = string.Empty;
	public Vector3 targetPos = Vector3.zero;
	public float fRange = 0;
}

public class FindWayItemCfg
{
	private Dictionary<string, FindWayItemInfo> mDicFindWayItemInfo = new Dictionary<string, FindWayItemInfo>();

	public void Init( byte[] bytes )
	{
		TbXmlNode doc = TbXml.Load(bytes).docNode;
		List<TbXmlNode> cList = doc.GetNodes( "Object/Property" );

		for ( int i = 0; i < cList.Count; ++i )
		{
			TbXmlNode node = cList[i];
			FindWayItemInfo pFindWayItemInfo = new FindWayItemInfo();

			string strSceneId = node.GetStringValue( "SceneID" );
			// Rows without a scene id or position are skipped entirely.
			if ( string.IsNullOrEmpty( strSceneId ) )
			{
				continue;
			}
			pFindWayItemInfo.strSceneId = strSceneId;

			pFindWayItemInfo.strItemId = node.GetStringValue( "ItemID" );

			string strPos = node.GetStringValue( "PosID" );

			if ( string.IsNullOrEmpty( strPos ) )
			{
				continue;
			}

			// PosID is split on commas into x, y and z; for example, "10.5,0,-3" gives (10.5, 0,
			// -3).
			string[] strPosXZ = strPos.Split(',');

			pFindWayItemInfo.targetPos.x = UtilTools.FloatParse(strPosXZ[0]);
			pFindWayItemInfo.targetPos.y = UtilTools.FloatParse(strPosXZ[1]);
			pFindWayItemInfo.targetPos.z = UtilTools.FloatParse(strPosXZ[2]);

			string strRange = node.GetStringValue( "Range" );
			pFindWayItemInfo.fRange = UtilTools.FloatParse( strRange );

			// When two rows share an item id, the first row read is kept.
			if ( !mDicFindWayItemInfo.ContainsKey( pFindWayItemInfo.strItemId ) )
			{
				mDicFindWayItemInfo.Add( pFindWayItemInfo.strItemId, pFindWayItemInfo );
			}
		}
	}

	/// <summary>
	/// Returns null for ids that no loaded row supplied.
	/// </summary>
	public FindWayItemInfo FindWayInfo( string strItemId )
	{
		if ( mDicFindWayItemInfo.ContainsKey( strItemId ) )
		{
			return mDicFindWayItemInfo[strItemId];
		}
		return null;
	}
}
