/*
 * Keeps static tables of partner limits per level and of Facebook friend-count rewards, both
 * filled by parsing binary XML config data. PaserFaceBook and PaserPartner each clear their table
 * and read the "Object/Property" nodes: the first node holds global limits and each later node
 * becomes a row keyed by FriendsNum or level. GetPartnerMaxCount and GetRightLvBySlotIndex read
 * the partner table and those limits, so they reflect the config only after PaserPartner has run.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;

public class FriendsDataManager
{
	public class PartnerLevelData
	{
		public int value;
		public int maxPartners;
		public int level = 1;
	}

	public class FaceBookInfoData
	{
		public int FriendsNum;
		public int iSilver;
		public EnumFBBtn status = EnumFBBtn.NONE;
		public string strItemList;
	}

	public enum EnumFBBtn
	{
		NONE = -1,
		Incomplete,
		Complete,
		Collected
	}

	private static Dictionary<int, PartnerLevelData> partnerLvInfo = new Dictionary<int, PartnerLevelData>();

	/// <summary>
	/// Default used until a "MaxLevel" header node overwrites it in PaserPartner.
	/// </summary>
	public static int maxPopularLv = 10;

	private static Dictionary<int, FaceBookInfoData> facebookInfo = new Dictionary<int, FaceBookInfoData>();

	public static int miMaxDayFaceBookShareNum = 0;

	public static int miTotalMaxShareNum = 0;

	public static int maxPartnerCount = 10;

	public static void ClearPartner()
	{
		partnerLvInfo.Clear();
	}

	public static void CleearFacebookInfo()
	{
		facebookInfo.Clear();
	}

	public static List<FaceBookInfoData> GetFaceBookInfoList()
	{
		return new List<FaceBookInfoData>(facebookInfo.Values);
	}

	public static void PaserFaceBook(byte[] strContent)
	{
		facebookInfo.Clear();
		TbXmlNode docNode = TbXml.Load(strContent).docNode;
		List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
		// With fewer than two nodes the table stays empty and the global limits keep their
		// previous values.
		if (nodes != null && nodes.Count > 1)
		{
			TbXmlNode tbXmlNode = nodes[0];
			miMaxDayFaceBookShareNum = UtilTools.IntParse(tbXmlNode.GetStringValue("DaysLimit"));
			miTotalMaxShareNum = UtilTools.IntParse(tbXmlNode.GetStringValue("InviteTotal"));
			for (int i = 1; i < nodes.Count; i++)
			{
				TbXmlNode tbXmlNode2 = nodes[i];
				FaceBookInfoData faceBookInfoData = new FaceBookInfoData();
				faceBookInfoData.FriendsNum = UtilTools.IntParse(tbXmlNode2.GetStringValue("FriendsNum"));
				faceBookInfoData.iSilver = UtilTools.IntParse(tbXmlNode2.GetStringValue("Silver"));
				if (!facebookInfo.ContainsKey(faceBookInfoData.FriendsNum))
				{
					facebookInfo.Add(faceBookInfoData.FriendsNum, faceBookInfoData);
				}
				else
				{
					// A repeated FriendsNum replaces the earlier row, so the last one wins.
					facebookInfo[faceBookInfoData.FriendsNum] = faceBookInfoData;
				}
			}
		}
	}

	public static void PaserPartner(byte[] strContent)
	{
		partnerLvInfo.Clear();
		TbXmlNode docNode = TbXml.Load(strContent).docNode;
		List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
		if (nodes != null && nodes.Count > 1)
		{
			TbXmlNode tbXmlNode = nodes[0];
			string stringValue = tbXmlNode.GetStringValue("ID");
			// The limits change only when the first node's ID is "MaxLevel", but the loop still
			// skips node 0 either way.
			if (stringValue.Equals("MaxLevel"))
			{
				maxPopularLv = UtilTools.IntParse(tbXmlNode.GetStringValue("Value"));
				maxPartnerCount = UtilTools.IntParse(tbXmlNode.GetStringValue("Partners"));
			}
			for (int i = 1; i < nodes.Count; i++)
			{
				TbXmlNode tbXmlNode2 = nodes[i];
				PartnerLevelData partnerLevelData = new PartnerLevelData();
				partnerLevelData.level = UtilTools.IntParse(tbXmlNode2.GetStringValue("ID"));
				partnerLevelData.value = UtilTools.IntParse(tbXmlNode2.GetStringValue("Value"));
				partnerLevelData.maxPartners = UtilTools.IntParse(tbXmlNode2.GetStringValue("Partners"));
				if (!partnerLvInfo.ContainsKey(partnerLevelData.level))
				{
					partnerLvInfo.Add(partnerLevelData.level, partnerLevelData);
				}
				else
				{
					partnerLvInfo[partnerLevelData.level] = partnerLevelData;
				}
			}
		}
	}

	public static int GetPartnerMaxCount(int level)
	{
		// An empty table or an unknown level both give 0.
		if (partnerLvInfo == null || partnerLvInfo.Count == 0)
		{
			return 0;
		}
		if (partnerLvInfo.ContainsKey(level))
		{
			return partnerLvInfo[level].maxPartners;
		}
		return 0;
	}

	/// <summary>
	/// Returns the level of the row with the smallest maxPartners that still covers index. For
	/// example, with rows level 1 (2 partners) and level 3 (5 partners) and maxPartnerCount 10,
	/// index 4 rejects level 1 and picks level 3.
	/// </summary>
	public static int GetRightLvBySlotIndex(int index)
	{
		if (index <= 0 || index > maxPartnerCount)
		{
			return maxPopularLv;
		}
		if (partnerLvInfo == null || partnerLvInfo.Count == 1)
		{
			return maxPopularLv;
		}
		// The seed starts at maxPartnerCount, and the comparison is strict, so a row whose
		// maxPartners equals maxPartnerCount never replaces it.
		PartnerLevelData partnerLevelData = new PartnerLevelData();
		partnerLevelData.level = maxPopularLv;
		partnerLevelData.maxPartners = maxPartnerCount;
		foreach (PartnerLevelData value in partnerLvInfo.Values)
		{
			if (index <= value.maxPartners && value.maxPartners < partnerLevelData.maxPartners)
			{
				partnerLevelData = value;
			}
		}
		return partnerLevelData.level;
	}
}
