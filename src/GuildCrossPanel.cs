/*
 * Hosts the cross-server guild league window with four tabs, each backed by an IGuildCrossPanelTab
 * executor that is created on first selection and cached by tab index. Showing the panel requests
 * league data, registers custom callback 457 for the reward red-point flags, sets the round label
 * and reselects the last tab. Clicks go to the close button, then a tab button, and otherwise to
 * the active executor. Hiding disposes and clears every cached executor, so the next show rebuilds
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildCrossPanel : IView
{
	public enum GuildCrossTabKey
	{
		// 比赛信息
		MatchInfo,
		// 赛区分组
		Grouping,
		// 比赛分组信息, 对阵信息
		MatchAreaInfo,
		// 积分信息
		Integration,
	}
	private GameObject closeBtn;
	private Transform tabParent;

	private List<UISprite> tabBtnList = new List<UISprite>();
	private List<GameObject> tabObjList = new List<GameObject>();

	/// <summary>
	/// Keyed by tab index; the same index selects the button in tabBtnList and the container in
	/// tabObjList.
	/// </summary>
	Dictionary<int, IGuildCrossPanelTab> tabExcutorDic = new Dictionary<int, IGuildCrossPanelTab>();

	/// <summary>
	/// Reward flags set by OnGuildRedPoint; if either is true, Config.isPickGuildReward is turned
	/// on.
	/// </summary>
	private bool isPreson = false;
	private bool isGuild = false;
	private int curTabIndex = 0;

	private UILabel mWheel;

	public GuildCrossPanel()
		: base("GuildCrossPanel")
	{
        bEarlyZ = true;
        Vector3 vv = Vector3.zero;
        vv.x = 1010f;
        vv.y = 470f;
        maskSize = vv;
        isHideMainView = true;
		bAdaptUIZ = true;
	}
	
	public override void OnStart()
	{
		base.OnStart();

		closeBtn = this.GetChild("UIFrame/CloseButton");
		tabParent = GetChild("Tabs").transform;

		// Buttons and containers are added in the same order, 0 to 3, which OnClickTab relies on
		// to pick the executor type and its container.
		UISprite tempTab = GetChild<UISprite>("Tabs/MatchInfoTab");
		tabBtnList.Add(tempTab);

		tempTab = GetChild<UISprite>("Tabs/GroupTab");
		tabBtnList.Add(tempTab);

		tempTab = GetChild<UISprite>("Tabs/PlayingAreaTab");
		tabBtnList.Add(tempTab);

		tempTab = GetChild<UISprite>("Tabs/PointsInfoTab");
		tabBtnList.Add(tempTab);

		mWheel = GetChild<UILabel>("UIFrame/Wheel");

		GameObject tempTabObj = this.GetChild("Containers/MatchInfoPart");
		tabObjList.Add(tempTabObj);

		tempTabObj = this.GetChild("Containers/GroupPart");
		tabObjList.Add(tempTabObj);

		tempTabObj = this.GetChild("Containers/AreaInfoPart");
		tabObjList.Add(tempTabObj);

		tempTabObj = this.GetChild("Containers/PointsInfoPart");
		tabObjList.Add(tempTabObj);


	}

	public override void OnShow()
	{
		base.OnShow();

		RequestData();

		GuildCrossGameData.CrossLeagueMatchData corssdata = GuildCrossGameData.Instance().crossleagueData;
		SetWheel(corssdata.wheel);// 设置轮次
		// curTabIndex survives hiding, so the panel reopens on the tab last selected, rebuilt
		// because OnHide cleared the executors.
		OnClickTab(curTabIndex);
	}

	public int GetTabIndex()
	{
		return curTabIndex;
	}
	//设置轮次信息
	public void SetWheel(int wheel)
	{	
		mWheel.text = TextManager.GetString("UILeagueWar25", wheel);
	}

	public override void OnClick(GameObject sender, object param)
	{
		if(sender.Equals(closeBtn))
		{
			GUIBackManager.ShowBack();
			GUIManager.DestroyView<GuildCrossPanel>();
		}
		else if (sender.transform.parent.Equals(tabParent))
		{
			// Only sprites found in tabBtnList switch tabs; other children of the tab parent do
			// nothing.
			UISprite senderSprite = sender.GetComponent<UISprite>();
			int findTabIndex = this.tabBtnList.IndexOf(senderSprite);

			if (findTabIndex != -1)
			{
				OnClickTab(findTabIndex);
			}	
		}
		else if (tabExcutorDic.ContainsKey(curTabIndex))
		{
			tabExcutorDic[curTabIndex].OnClick(sender, param);
		}
	}

	private void OnGuildRedPoint(SysUtils.VarList args)
	{
		// Only argument 2 equal to 0 is handled; argument 3 picks the personal (1) or guild (2)
		// flag, and argument 4 equal to 1 sets that flag while any other value clears it.
		int type = args.GetInt(2);
		if (type == 0)
		{
			int typeTag = args.GetInt(3);

			if (typeTag == 1)
			{
				if (args.GetInt(4) == 1)
				{
					isPreson = true;
				}
				else
				{
					isPreson = false;
				}

				RefGuidRewardRedPoint();
			}
			else if (typeTag == 2)
			{
				if (args.GetInt(4) == 1)
				{
					isGuild = true;
				}
				else
				{
					isGuild = false;
				}

				RefGuidRewardRedPoint();

			}
		}
	}

	private void RefGuidRewardRedPoint()
	{
		if (!isPreson && !isGuild)
		{
			Config.isPickGuildReward = false;
		}
		else
		{
			Config.isPickGuildReward = true;
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		CustomSystem.UnRegistCustomCallback(457, OnGuildRedPoint);

		foreach(KeyValuePair<int, IGuildCrossPanelTab> kv in tabExcutorDic)
		{
			kv.Value.OnDispose();
		}
		// Clearing after disposal makes OnClickTab construct and Init fresh executors on the next
		// show.
		tabExcutorDic.Clear();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void OnClickTab(int tabIndex)
	{
		// The first visit to an index builds its executor around the matching container and calls
		// Init once; an index outside 0 to 3 builds nothing, though curTabIndex still takes it.
		if (!tabExcutorDic.ContainsKey(tabIndex))
		{
			IGuildCrossPanelTab newExcutor = null;
			if (tabIndex == 0)
			{
				newExcutor = new GuildMatchInfo(tabObjList[tabIndex]);
			}
			else if (tabIndex == 1)
			{
				newExcutor = new GuildAllocate(tabObjList[tabIndex]);
			}
			else if (tabIndex == 2)
			{
				newExcutor = new GuildCrossAreaInfo(tabObjList[tabIndex]);
			}
			else if (tabIndex == 3)
			{
				newExcutor = new GuildPointsInfo(tabObjList[tabIndex]);
			}

			if (newExcutor != null)
			{
				newExcutor.Init();
				tabExcutorDic.Add(tabIndex, newExcutor);
			}
		}

		if (tabExcutorDic.ContainsKey(tabIndex))
		{
			ShowTabClickEffect(tabIndex);

			// Every cached executor, the selected one included, is hidden before the selected one
			// refreshes; GuildMatchInfo drops its callbacks in JustHide and re-adds them in
			// Refresh, so this order leaves the selected tab subscribed.
			foreach (KeyValuePair<int, IGuildCrossPanelTab> kv in tabExcutorDic)
			{
				kv.Value.JustHide();
			}

			tabExcutorDic[tabIndex].Refresh();
		}

		curTabIndex = tabIndex;
	}


	/// <summary>
	/// 点击相应的tabIndex的按钮 其他按钮显示未点击状态
	/// </summary>
	/// <param name="tabIndex"></param>
	private void ShowTabClickEffect(int tabIndex)
	{
		for (int i = 0; i < tabBtnList.Count; ++i)
		{
			tabBtnList[i].spriteName = "yijiyeqianbtn-up";
		}

		// An index past the list leaves every button showing the up sprite.
		if (tabIndex < tabBtnList.Count)
		{
			tabBtnList[tabIndex].spriteName = "yijiyeqianbtn-down";
		}
	}

	private void RequestData()
	{
		GuildCrossGameData.Instance().RequestMainInfo();
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 1);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 15);
		// Callback 457 is registered on every show and unregistered in OnHide, before the two
		// notify requests are sent.
		CustomSystem.RegistCustomCallback(457, OnGuildRedPoint);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_NEWNOTIFY, 0, 1);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_NEWNOTIFY, 0, 2);
	}
}
