/*
 * Loads a table of lover-level rows from a binary XML asset into a map keyed by each row's ID, and
 * answers lookups on that map. Init must run before any lookup, and calling it again rebuilds the
 * map from scratch.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyBinaryXml;

/// <summary>
/// 婚恋管理器
/// </summary>
public class LoverDataManager {

	//婚恋等级规则表
	private  Dictionary<int,LoverLevelVo> m_LoveLevelData = new Dictionary<int, LoverLevelVo> ();

	public class LoverLevelVo
	{
		public int LoverId;
		public int LoverLevel;
		public int LoverValue;
		public int TransTimes;
		public int BuffId;
		public int AddBuffTime;
		public int MaxBuffTime;
	}

#region 委托类
	
    public delegate void OnCall();

#endregion
	
	public LoverDataManager()
	{

	}

	/// <summary>
	/// 初始化数据管理器
	/// </summary>
	/// <param name="bytes">Bytes.</param>
	public void Init(byte[] bytes)
	{
		// The map is emptied first so that a second Init holds only the rows of the new asset and
		// none of the old ones.
		m_LoveLevelData.Clear ();
		
		TbXmlNode doc = TbXml.Load(bytes).docNode;
        // Each Object/Property node is one row. If no list comes back, only a warning is logged
        // and the map stays empty.
        List<TbXmlNode> loverlevelRuleNode = doc.GetNodes("Object/Property");
		if (loverlevelRuleNode != null)
		{
			int count = loverlevelRuleNode.Count;
			for (int i = 0; i < count; i++) 
			{
				TbXmlNode element = loverlevelRuleNode[i];

				LoverLevelVo loverLevelVo = new LoverLevelVo();

				loverLevelVo.LoverId = element.GetIntValue("ID");
				loverLevelVo.LoverLevel = element.GetIntValue("LoverLevel");
				loverLevelVo.LoverValue = element.GetIntValue("LoverValue");
				loverLevelVo.TransTimes = element.GetIntValue("TransTimes");
				loverLevelVo.BuffId = element.GetIntValue("BuffId");
				loverLevelVo.AddBuffTime = element.GetIntValue("AddBuffTime");
				loverLevelVo.MaxBuffTime = element.GetIntValue("MaxBuffTime");

				// When an ID repeats, the later row replaces the earlier one and the clash is
				// logged, so Add is only reached for new keys.
				if(m_LoveLevelData.ContainsKey(loverLevelVo.LoverId))
				{
					m_LoveLevelData[loverLevelVo.LoverId] = loverLevelVo;
					LogSystem.Log("lover_level_rule.xml taskId : ", loverLevelVo.LoverId, " already exists !!");
				}
				else
				{
					m_LoveLevelData.Add(loverLevelVo.LoverId , loverLevelVo);
				}
			}
		}
		else
		{
			LogSystem.LogWarning("Xml node error , not found Property Node in lover_level_rule!");
		}
		
	}

	public LoverLevelVo GetLoverLevelVoByLevel(int loverLevel)
	{
		// The key searched is the ID column read in Init. An unknown key gives null, so callers
		// must check for it.
		if (m_LoveLevelData.ContainsKey(loverLevel)) 
		{
            return m_LoveLevelData[loverLevel];
		}

	    return null;
	}

	public void Destroy()
	{
		m_LoveLevelData.Clear();
        m_LoveLevelData = null;
	}
}
