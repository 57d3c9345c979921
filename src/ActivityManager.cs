/*
 * Loads the activity table from an XML asset into one static list shared by all callers, sorted by
 * each row's index field. Init fetches the asset through ResourceManager, passes its bytes to
 * ParseActivity, and then runs the caller's callback. The getters read that list by id or by
 * showSub, so they find nothing until parsing has run. Rows with showSub 0 form the main list, and
 * any other value groups rows under a sub view.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

public class ActivityManager
{
	public class ActivityId
	{
		public const int Sub_View = 0;

		public const int Screen_Secret = 1;

		public const int Award_Secret = 2;

		public const int Pet_Secret = 3;

		public const int Fight = 4;

		public const int Escort = 5;

		public const int Fire = 6;

		public const int NationFight = 7;

		public const int Athletics = 8;

		public const int Kingtom = 9;

		public const int WorldBoss = 10;

		public const int CangBin_Secret = 11;

		public const int NaJin_Secret = 12;

		public const int NiBao_Secret = 13;

		public const int OutsideBoss = 14;

		public const int TeamActivity = 16;

		public const int TeamActivity_Sub_35 = 17;

		public const int TeamActivity_Sub_50 = 18;

		public const int TeamActivity_Sub_65 = 19;

		public const int CrossServerFight = 20;

		public const int WorldTower = 21;

		public const int TeamActivity_Sub_85 = 22;

		public const int NianShou = 23;

		public const int Country = 24;

		public const int JingJi = 25;

		public const int CVCWar = 26;

		public const int TeamTreasureHunt = 30;

		public const int Hijack = 31;

		public const int NationalActivity = 32;

		public const int OneOnOne = 33;

		public const int CrossResourceWar = 34;
	}

	/// <summary>
	/// Shared by every caller and rebuilt on each parse; lookups return these same ActivityVo
	/// objects, so a change to one is seen everywhere.
	/// </summary>
	private static List<ActivityVo> m_activitys = new List<ActivityVo>();

	/// <summary>
	/// The callback runs whether or not the asset loaded; if the store is null or its first entry
	/// is not a TextAsset, the list keeps what it held before.
	/// </summary>
	public static void Init(Action action)
	{
		ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath,
			"Activity"
		}), false, delegate(VarStore store)
		{
			if (store != null)
			{
				TextAsset textAsset = store[0] as TextAsset;
				if (textAsset != null)
				{
					ActivityManager.ParseActivity(textAsset.bytes);
				}
			}
			action();
		}, null);
	}

	public static void ParseActivity(byte[] bytes)
	{
		// Clearing first makes a second parse replace the rows instead of appending duplicates.
		ActivityManager.m_activitys.Clear();
		TbXmlNode docNode = TbXml.Load(bytes).docNode;
		List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
		for (int i = 0; i < nodes.Count; i++)
		{
			TbXmlNode tbXmlNode = nodes[i];
			ActivityVo activityVo = new ActivityVo();
			activityVo.id = tbXmlNode.GetIntValue("ID", 0);
			activityVo.name = tbXmlNode.GetStringValue("Name");
			activityVo.des = tbXmlNode.GetStringValue("Des");
			activityVo.time = tbXmlNode.GetStringValue("Time");
			activityVo.dangerous = tbXmlNode.GetBooleanValue("Dangerous");
			activityVo.showSub = tbXmlNode.GetIntValue("SubShow", 0);
			activityVo.subItem = tbXmlNode.GetIntValue("SubItem", 0);
			activityVo.level = tbXmlNode.GetIntValue("Level", 0);
			activityVo.index = tbXmlNode.GetIntValue("Index", 0);
			activityVo.photo = ResourceDefine.UITexPath + tbXmlNode.GetStringValue("Photo");
			activityVo.prompt = tbXmlNode.GetStringValue("Prompt");
			activityVo.limit = tbXmlNode.GetStringValue("Limit");
			ActivityManager.m_activitys.Add(activityVo);
		}
		// List.Sort is not stable, so rows that share an index may end up in any order.
		ActivityManager.m_activitys.Sort(new Comparison<ActivityVo>(ActivityManager.Compare_Index));
	}

	/// <summary>
	/// Linear scan of the index-sorted list; with duplicate ids the row with the lowest index wins,
	/// and an unknown id gives null.
	/// </summary>
	public static ActivityVo GetActivityById(int id)
	{
		for (int i = 0; i < ActivityManager.m_activitys.Count; i++)
		{
			if (id == ActivityManager.m_activitys[i].id)
			{
				return ActivityManager.m_activitys[i];
			}
		}
		return null;
	}

	public static List<ActivityVo> GetActivityMainDatas()
	{
		List<ActivityVo> list = new List<ActivityVo>();
		for (int i = 0; i < ActivityManager.m_activitys.Count; i++)
		{
			if (ActivityManager.m_activitys[i].showSub == 0)
			{
				list.Add(ActivityManager.m_activitys[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Passing 0 returns the same rows as GetActivityMainDatas. Each call builds a new list, but
	/// its items are the shared objects.
	/// </summary>
	public static List<ActivityVo> GetActivitySubDatas(int type)
	{
		List<ActivityVo> list = new List<ActivityVo>();
		for (int i = 0; i < ActivityManager.m_activitys.Count; i++)
		{
			if (ActivityManager.m_activitys[i].showSub == type)
			{
				list.Add(ActivityManager.m_activitys[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Compares instead of subtracting, so extreme index values cannot overflow; for index 3
	/// against 7 it returns -1, which puts 3 first.
	/// </summary>
	private static int Compare_Index(ActivityVo a, ActivityVo b)
	{
		if (a.index > b.index)
		{
			return 1;
		}
		if (a.index < b.index)
		{
			return -1;
		}
		return 0;
	}
}
