/*
 * Holds rank awards parsed from XML bytes in a per-instance dictionary keyed by ID, and looks up
 * achievement awards in the list ConfigManager holds. ParseRankAward must run before
 * GetRankAwardVoList or GetRankAwardById can return anything, and each parse replaces the previous
 * contents.
 */
using System;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;
using TinyBinaryXml;

public class AwardManager
{
	private Dictionary<int, RankAwardVo> m_rankawards = new Dictionary<int, RankAwardVo>();

	public void ClearAchievement()
	{
	}

	public void ClearRankAward()
	{
		this.m_rankawards.Clear();
	}

	public void ParseRankAward(byte[] strContent)
	{
		this.m_rankawards.Clear();
		TbXmlNode docNode = TbXml.Load(strContent).docNode;
		List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
		for (int i = 0; i < nodes.Count; i++)
		{
			TbXmlNode tbXmlNode = nodes[i];
			RankAwardVo rankAwardVo = new RankAwardVo();
			// Exp, Capital and Item go into this nested AwardVo, not onto the rank row itself.
			AwardVo awardVo = new AwardVo();
			rankAwardVo.ID = UtilTools.IntParse(tbXmlNode.GetStringValue("ID"), 0);
			rankAwardVo.lowerRank = UtilTools.IntParse(tbXmlNode.GetStringValue("LowerRank"), 0);
			rankAwardVo.upperRank = UtilTools.IntParse(tbXmlNode.GetStringValue("UpperRank"), 0);
			rankAwardVo.lowerLevel = UtilTools.IntParse(tbXmlNode.GetStringValue("LowerLevel"), 0);
			rankAwardVo.upperLevel = UtilTools.IntParse(tbXmlNode.GetStringValue("UpperLevel"), 0);
			rankAwardVo.title = tbXmlNode.GetStringValue("Title");
			awardVo.Exp = UtilTools.IntParse(tbXmlNode.GetStringValue("Exp"), 0);
			awardVo.SetCapitalValue(tbXmlNode.GetStringValue("Capital"));
			awardVo.ItemList = tbXmlNode.GetStringValue("Item");
			rankAwardVo.awardVo = awardVo;
			// A repeated ID keeps the later row, with no warning.
			if (this.m_rankawards.ContainsKey(rankAwardVo.ID))
			{
				this.m_rankawards[rankAwardVo.ID] = rankAwardVo;
			}
			else
			{
				this.m_rankawards.Add(rankAwardVo.ID, rankAwardVo);
			}
		}
	}

	/// <summary>
	/// Matches AwardVo.ID by string equality; a missing list and an unknown id both log a warning
	/// and return null.
	/// </summary>
	public static AwardVo GetAchievementAwardById(string id)
	{
		AwardVoList awardVoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_ACHIEVEMENT_AWARD) as AwardVoList;
		if (awardVoList != null)
		{
			AwardVo[] list = awardVoList.list;
			if (list != null)
			{
				AwardVo[] array = list;
				for (int i = 0; i < array.Length; i++)
				{
					AwardVo awardVo = array[i];
					if (awardVo.ID == id)
					{
						return awardVo;
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"AwardManager::GetAchievementAwardById Error : id = ",
			id
		});
		return null;
	}

	/// <summary>
	/// Bounds are inclusive: a row with lowerLevel 30 and upperLevel 39 matches levels 30 through
	/// 39. Dictionary order is not defined, so RankAwardVo.CompareTo sorts the result into
	/// ascending ID.
	/// </summary>
	public List<RankAwardVo> GetRankAwardVoList(int level)
	{
		List<RankAwardVo> list = new List<RankAwardVo>();
		foreach (RankAwardVo current in this.m_rankawards.Values)
		{
			if (current.lowerLevel <= level && current.upperLevel >= level)
			{
				list.Add(current);
			}
		}
		list.Sort();
		return list;
	}

	/// <summary>
	/// An unknown id logs a warning and returns null.
	/// </summary>
	public RankAwardVo GetRankAwardById(int id)
	{
		if (this.m_rankawards.ContainsKey(id))
		{
			return this.m_rankawards[id];
		}
		LogSystem.LogWarning(new object[]
		{
			"GetAwardById : ",
			id,
			" not found"
		});
		return null;
	}
}
