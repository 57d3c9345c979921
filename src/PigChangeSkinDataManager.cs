/*
 * Loads the skin-change model table from an XML asset into a static map keyed by skin id, and
 * answers lookups from that map. Init clears the map and fills it only inside the asset-load
 * callback. Until that callback has run, GetModelInfoById returns null for every id;
 * completeCallback marks the point when lookups become usable.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

public class PigChangeSkinDataManager
{
	public class PigInfo
	{
		public int SkinId;

		public string modelPath;

		public string modelName;
	}

	/// <summary>
	/// Filled only by Init; when two rows share a ChangeSkinId, the first row read is kept and
	/// later ones are skipped.
	/// </summary>
	private static Dictionary<int, PigChangeSkinDataManager.PigInfo> m_ConfigDatas = new Dictionary<int, PigChangeSkinDataManager.PigInfo>();

	public static void Init(Action completeCallback)
	{
		PigChangeSkinDataManager.m_ConfigDatas.Clear();
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"PigChangeSkin"
		}), false, delegate(VarStore args)
		{
			TextAsset textAsset = args[0] as TextAsset;
			if (textAsset != null)
			{
				TbXmlNode docNode = TbXml.Load(textAsset.bytes).docNode;
				List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
				if (nodes != null)
				{
					int count = nodes.Count;
					for (int i = 0; i < count; i++)
					{
						TbXmlNode tbXmlNode = nodes[i];
						PigChangeSkinDataManager.PigInfo pigInfo = new PigChangeSkinDataManager.PigInfo();
						// A row without ChangeSkinId is stored under id 0, so several such rows
						// collapse to the first one.
						pigInfo.SkinId = tbXmlNode.GetIntValue("ChangeSkinId", 0);
						pigInfo.modelPath = tbXmlNode.GetStringValue("ModelPath");
						pigInfo.modelName = tbXmlNode.GetStringValue("ModelName");
						if (!PigChangeSkinDataManager.m_ConfigDatas.ContainsKey(pigInfo.SkinId))
						{
							PigChangeSkinDataManager.m_ConfigDatas.Add(pigInfo.SkinId, pigInfo);
						}
					}
				}
				else
				{
					LogSystem.LogWarning(new object[]
					{
						"Xml node error , not found Property Node in PigChangeSkinDataManager!"
					});
				}
			}
			else
			{
				LogSystem.LogWarning(new object[]
				{
					"Config error , not found PigChangeSkinDataManager!"
				});
			}
			// The asset is released once parsed. completeCallback still runs when the asset or its
			// Property nodes were missing, and the map is then left empty.
			ResourceManager.UnloadAsset(args);
			if (completeCallback != null)
			{
				completeCallback();
			}
		}, null);
	}

	public static PigChangeSkinDataManager.PigInfo GetModelInfoById(int id)
	{
		if (PigChangeSkinDataManager.m_ConfigDatas.ContainsKey(id))
		{
			return PigChangeSkinDataManager.m_ConfigDatas[id];
		}
		return null;
	}
}
