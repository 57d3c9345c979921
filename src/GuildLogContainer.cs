/*
 * Shows the guild log as a paged, scrolling grid. OnShow clears the grid and the list, subscribes
 * OnGuildLog and asks for page -1. Each reply is parsed into GuildLogUnit entries and appended to
 * logList, and AddData then pushes either the whole list (on the first reply) or only the new tail
 * into the grid. As rows are drawn, OnUpdateDataRow asks for the page the last reply reported once
 * the view nears the end of what has been loaded.
 */
using SysUtils;
using System.Collections.Generic;
using UnityEngine;

public class GuildLogContainer : SubUIObject
{
	private const int queryCount = 20;

	private UIButton closedBtn;

	private UIGrid grid;

	private List<object> logList = new List<object>();

	/// <summary>
	/// Counts the log queries accepted since OnShow; with 20 rows per query, this count sets where
	/// the next request fires.
	/// </summary>
	private int count;

	private int page = -1;

	public GuildLogContainer(GameObject go)
		: base(go)
	{
	}

	public override void OnStart()
	{
		closedBtn = base.GetChild<UIButton>("BG/ClosedBtn");
		grid = base.GetChild<UIGrid>("ScrollView/Grid");
	}

	public override void OnShow(params object[] args)
	{
		Active = true;
		count = 0;
		if (grid != null)
		{
			grid.BindCustomCallBack(OnUpdateDataRow);
			grid.StartCustom();
			grid.ClearCustomGrid();
		}
		logList.Clear();
		GuildDataManager.guildLogCallBack.AppendCalls(OnGuildLog);
		page = -1;
		if (GuildDataManager.QueryGuildLog(page))
		{
			count++;
		}
	}

	public override bool OnClick(GameObject go)
	{
		if (go == closedBtn.gameObject)
		{
			OnHide();
			return true;
		}
		return false;
	}

	public override void OnHide()
	{
		logList.Clear();
		GuildDataManager.guildLogCallBack.RemoveCalls(OnGuildLog);
		Active = false;
	}

	public override void OnDestroy()
	{
		grid = null;
		closedBtn = null;
		logList.Clear();
	}

	private void OnUpdateDataRow(UIGridItem item)
	{
		if (!(item == null) && item.oData != null && item.mScripts != null && item.mScripts.Length == 1)
		{
			GuildData.GuildLogUnit guildLogUnit = item.oData as GuildData.GuildLogUnit;
			if (guildLogUnit != null)
			{
				UILabel uILabel = item.mScripts[0] as UILabel;
				if (uILabel != null)
				{
					uILabel.text = GuildDataManager.guildDate.ParseLogUnit(guildLogUnit);
				}
				// Fetches more rows once the row index passes 20*count-3: after one query (count
				// 1), row 18 triggers it. A page of 0 from the server stops these requests.
				if (page != 0 && item.GetIndex() > 20 * count - 3 && GuildDataManager.QueryGuildLog(page))
				{
					count++;
				}
			}
		}
	}

	private void OnGuildLog(params object[] args)
	{
		if (args != null && args.Length == 2)
		{
			VarList varList = args[0] as VarList;
			if (varList != null)
			{
				// args[1] is the position in varList where this reply's fields start; each entry
				// then reads a type, a 64-bit time and a wide string, in that order.
				int index = (int)args[1];
				page = varList.GetInt(index++);
				int logCount = varList.GetInt(index++);
				if (logCount > 0)
				{
					for (int i = 0; i < logCount; i++)
					{
						GuildData.GuildLogUnit guildLogUnit = new GuildData.GuildLogUnit();
						guildLogUnit.type = (GuildData.GuildLogType)varList.GetInt(index++);
						guildLogUnit.time = varList.GetInt64(index++);
						guildLogUnit.content = varList.GetWideStr(index++);
						logList.Add(guildLogUnit);
					}
					// Equal counts mean the list was empty before this reply, so the grid is
					// filled from scratch.
					bool isFirst = logList.Count == logCount;
					AddData(logCount, isFirst);
				}
			}
		}
	}

	private void AddData(int len, bool bFirst = false)
	{
		if (Active)
		{
			if (bFirst)
			{
				grid.StartCustom();
				grid.AddCustomDataList(logList);
				return;
			}
			int count = logList.Count;
			if (count >= len)
			{
				// Only the newest len items are appended: with 40 items and len 20, indexes 20 to
				// 39 are added.
				int start = count - len;
				for (int i = start; i < count; i++)
				{
					grid.AddCustomData(logList[i]);
				}
				grid.UpdateCustomView();
			}
		}
	}
}
