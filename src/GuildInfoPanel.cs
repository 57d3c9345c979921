/*
 * Drives a guild window with six tabbed containers (info, members, shop, activity, applicants,
 * station) from server replies routed through GuildDataManager callbacks. OnShow registers the
 * callbacks and the red-point handler, then opens a tab; each reply handler parses a VarList from
 * a given start index into the cached guild info, member, applicant or shop lists and calls
 * UpdateContainer. UpdateContainer pushes only the visible container's data, so the lists act as a
 * cache shared by all tabs. OnHide drops the cached lists, hides and closes the containers and
 * unregisters everything that OnShow added, so the two must stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the guild data that arrives between OnShow and OnHide and hands it to whichever
/// GuildContainer is visible.
/// </summary>
public class GuildInfoPanel : IView
{
	GameObject infoView;
    GameObject memberView;
    GameObject shopView;
    GameObject agreeView;
    GameObject activityView;
    GameObject stationView;
	/// <summary>
	/// Red point on the fourth tab; it is visible when either of the two reward flags below is set.
	/// </summary>
	UISprite activeRedPoint;

    UIButton closedBtn;
    UIButton helpBtn;
    SingleSelectionButton singleBtn;
    GameObject agreeBtn;
    GameObject stationBtn;
    UISprite red;

    /// <summary>
    /// Reward flags set by OnGuildRedPoint from notify subtypes 1 and 2; RefGuidRewardRedPoint ORs
    /// them.
    /// </summary>
    bool isPreson;
    bool isGuild;

    /// <summary>
    /// Keyed by the tab index that OnTabContainer receives: 0 info, 1 member, 2 shop, 3 activity, 4
    /// apply, 5 station.
    /// </summary>
    Dictionary<int, GuildContainer> GuildContainers = new Dictionary<int, GuildContainer>();

    /// <summary>
    /// Read from the role in OnShow and used to find the player's own row in members by name.
    /// </summary>
    string playerName = string.Empty;
    /// <summary>
    /// Starts at -1 so the first position of zero or more from the server counts as a change in
    /// SetGuildPositionAndLevel.
    /// </summary>
    int selfGuildPosition = -1;

    /// <summary>
    /// Lists hold boxed GuildData units as object so they can be passed straight into the OnUpdate
    /// payloads; each is null until its reply arrives and is dropped again in OnHide.
    /// </summary>
    GuildData.GuildInfo m_guildInfo = null;
    List<object> applyMembers = null;
    List<object> members = null;
    List<object> shops = null;

    /// <summary>
    /// Next member-list page expected by OnGuildMemberList; pages with any other number are
    /// ignored.
    /// </summary>
    int currentIndex = 0;
    /// <summary>
    /// Last tab that opened successfully, so a rejected station tab can put the selection back on
    /// it.
    /// </summary>
    int preTabIndex = 0;

    public GuildInfoPanel()
        : base("GuildInfoPanel")
	{
        // Sets view flags on the base view and a mask size of 810 by 380 with z left at 0.
        bBlur = true;
        isHideMainView = true;
        isEffect = true;
        bEarlyZ = true;

		Vector3 size = Vector3.zero;
		size.x = 810f;
		size.y = 380f;
		maskSize = size;
	}

	// 设置公会职位（需同服务器）
	private void SetGuildPositionAndLevel(int position, int level)
	{
        // A negative position or level means "keep the current value", as OnCaptainTransfer does
        // by passing -1 for level. The tab layout is refreshed only when at least one value really
        // changed, so a repeated guild-info reply costs nothing.
        bool changed = false;
        if (position >= 0 && selfGuildPosition != position)
        {
            selfGuildPosition = position;
            changed = true;
        }

        if (level >= 0 && GuildDataManager.guildDate.guildLevel != level)
        {
            GuildDataManager.guildDate.guildLevel = level;
            changed = true;
        }

        if (changed)
        {
            OnGuildTABChange();
        }
	}

	/// <summary>
	/// Replaces an existing row with the same name, otherwise appends, so the list never holds two
	/// rows for one name through this path; a null unit is ignored.
	/// </summary>
	private void AddMemberUnit(GuildData.GuildMemberUnit unit)
	{
		if(unit == null) { return; }
        if (members == null)
        {
		    members = new List<object>();
        }
		int count = members.Count;
		for (int i = 0; i < count; i++)
		{
			GuildData.GuildMemberUnit data = members[i] as GuildData.GuildMemberUnit;
			if(data.name == unit.name)
			{
				members[i] = unit;
				return;
			}
		}

		members.Add(unit);
	}

	/// <summary>
	/// Removes only the first row whose name matches; a missing name or a null list leaves
	/// everything unchanged.
	/// </summary>
	private void RemoveMemberUnit(string name)
	{
        if (members == null)
        {
            return;
        }
		int count = members.Count;
		for (int i = 0; i < count; i++)
		{
			GuildData.GuildMemberUnit data = members[i] as GuildData.GuildMemberUnit;
			if(data.name == name)
			{
				members.RemoveAt(i);
				break;
			}
		}
	}

    /// <summary>
    /// Selects which field UpdateMemberUnit writes; every mode expects a boxed int in oData except
    /// NAME, which expects a string, since an unboxing cast to another type throws
    /// InvalidCastException.
    /// </summary>
    public enum MemberUnitMode
    {
        POSITION,
        NAME,
        LV,
        JOB,
        SEX,
        CONTRIB,
        MAXCONTRIB,
        FIGHT,
        OFFLINE,
        ONLINE
    }
	/// <summary>
	/// Changes one field on the first member whose name matches and stops; no match or a null list
	/// does nothing. For example, (playerName, CONTRIB, 350) sets that row's contribution to 350.
	/// </summary>
	public void UpdateMemberUnit(string name, MemberUnitMode mode, object oData)
	{
        if (members == null)
        {
            return;
        }
		int count = members.Count;
		for (int i = 0; i < count; i++)
		{
			GuildData.GuildMemberUnit data = members[i] as GuildData.GuildMemberUnit;
            if (data.name == name)
            {
                if (mode == MemberUnitMode.POSITION)
                {
                    (members[i] as GuildData.GuildMemberUnit).guildPosition = (int)oData;
                }
                else if (mode == MemberUnitMode.NAME)
                {
                    (members[i] as GuildData.GuildMemberUnit).name = (string)oData;
                }
                else if (mode == MemberUnitMode.LV)
                {
                    (members[i] as GuildData.GuildMemberUnit).level = (int)oData;
                }
                else if (mode == MemberUnitMode.JOB)
                {
                    (members[i] as GuildData.GuildMemberUnit).jobPosition = (int)oData;
                }
                else if (mode == MemberUnitMode.SEX)
                {
                    (members[i] as GuildData.GuildMemberUnit).sex = (int)oData;
                }
                else if (mode == MemberUnitMode.CONTRIB)
                {
                    (members[i] as GuildData.GuildMemberUnit).contribution = (int)oData;
                }
                else if (mode == MemberUnitMode.MAXCONTRIB)
                {
                    (members[i] as GuildData.GuildMemberUnit).maxContribution = (int)oData;
                }
                else if (mode == MemberUnitMode.FIGHT)
                {
                    (members[i] as GuildData.GuildMemberUnit).fight = (int)oData;
                }
                else if (mode == MemberUnitMode.OFFLINE)
                {
                    (members[i] as GuildData.GuildMemberUnit).offlinehours = (int)oData;
                }
                else if (mode == MemberUnitMode.ONLINE)
                {
                    (members[i] as GuildData.GuildMemberUnit).online = (int)oData;
                }

                break;
			}
		}
	}

	/// <summary>
	/// Appends without checking names, unlike AddMemberUnit, so the same applicant can appear
	/// twice.
	/// </summary>
	private void AddApplyerUnit(GuildData.GuildApplyMemberUnit unit)
	{
        if (applyMembers == null)
        {
		    applyMembers = new List<object>();
        }

		applyMembers.Add(unit);
	}

	/// <summary>
	/// Removes the first applicant with this name; it is called before the accepted player is added
	/// to members.
	/// </summary>
	private void RemoveApplyerUnit(string name)
	{
        if (applyMembers == null)
        {
            return;
        }

		int count = applyMembers.Count;
		for (int i = 0; i < count; i++)
		{
			GuildData.GuildApplyMemberUnit data = applyMembers[i] as GuildData.GuildApplyMemberUnit;
			if(data.name == name)
			{
				applyMembers.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Updates the slot only when both the slot index and the item id match; a slot whose item
	/// changed is found but left untouched, and the loop still stops there.
	/// </summary>
	private void UpdateShopUnit(int index, string id, int num, int limitNum)
	{
        if (shops == null)
        {
            return;
        }

		int count = shops.Count;
		for (int i = 0; i < count; i++)
		{
			if((shops[i] as GuildData.GuildShopUnit).index == index)
			{
                if ((shops[i] as GuildData.GuildShopUnit).itemID == id)
                {
				    (shops[i] as GuildData.GuildShopUnit).num = num;
                    (shops[i] as GuildData.GuildShopUnit).limitNum = limitNum;
                }

				break;
			}
		}
	}

	/// <summary>
	/// Looks up each container object by its child path, attaches the matching GuildContainer
	/// component and files it under its tab index. The activity red point starts hidden until a
	/// notify reply turns it on.
	/// </summary>
	public override void OnStart()
	{
        infoView = this.GetChild("infoContainer");
        memberView = this.GetChild("MemberContainer");
        shopView = this.GetChild("shopContainer");
        agreeView = this.GetChild("AgreeContainer");
        activityView = this.GetChild("ActivityContainer");
		stationView = this.GetChild("StationContainer");
		activeRedPoint = this.GetChild<UISprite>("tab/tab4/point");
		activeRedPoint.gameObject.SetActive(false);

        helpBtn = this.GetChild<UIButton>("Help");
        closedBtn = this.GetChild<UIButton>("back/closeBtn");

        singleBtn = this.GetChild<SingleSelectionButton>("tab");
        red = this.GetChild<UISprite>("tab/tab5/Red");

        agreeBtn = this.GetChild("tab/tab5");
        stationBtn = this.GetChild("tab/tab6");

        // AddComponent runs once per view object here, so OnStart must not run again on the same
        // hierarchy or duplicate components would appear.
        InfoContainer info = infoView.AddComponent<InfoContainer>();
        MemberContainer member = memberView.AddComponent<MemberContainer>();
        ShopContainer shop = shopView.AddComponent<ShopContainer>();
        ApplyContainer apply = agreeView.AddComponent<ApplyContainer>();
        ActivityContainer activity = activityView.AddComponent<ActivityContainer>();
		StationContainer station = stationView.AddComponent<StationContainer>();

        GuildContainers[0] = info;
        GuildContainers[1] = member;
        GuildContainers[2] = shop;
        GuildContainers[3] = activity;
        GuildContainers[4] = apply;
		GuildContainers[5] = station;

        singleBtn.Init(false, null);
    }

    /// <summary>
    /// Reads the player's name, subscribes to all guild replies, hides every container and opens
    /// the info tab.
    /// </summary>
    public override void OnShow()
    {
		base.OnShow();
        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropStringW("Name", ref playerName);
        }

        ResgitCallBack();
        HideAllContainer();

        // The tab widget is set to 0 before touchEvent is hooked, and the info container is then
        // shown by a direct call.
        singleBtn.Active(0);
        singleBtn.touchEvent = OnTabContainer;

        OnTabContainer(0, null);
    }

    /// <summary>
    /// Same as OnShow but opens the tab passed in arge, treated as a boxed int; null means tab 0.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        int type = 0;
        if (arge != null)
        {
            type = (int)arge;
        }

        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropStringW("Name", ref playerName);
        }

        ResgitCallBack();
        HideAllContainer();

        singleBtn.Active(type);
        singleBtn.touchEvent = OnTabContainer;

        // The info container's OnShow always runs first, then the requested tab's; for type 0 the
        // info tab is shown twice.
        OnTabContainer(0, null);
        OnTabContainer(type, null);
    }

    /// <summary>
    /// Tears down in this order: stop tab events, drop the cached data, let each container hide,
    /// close them all and clear currentContainer, then unsubscribe. Any reply arriving after this
    /// no longer reaches the panel.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        singleBtn.touchEvent = null;

        m_guildInfo = null;
        if (applyMembers != null)
        {
            applyMembers.Clear();
            applyMembers = null;
        }
        if (members != null)
        {
            members.Clear();
            members = null;
        }
        if (shops != null)
        {
            shops.Clear();
            shops = null;
        }

        foreach (GuildContainer container in GuildContainers.Values)
        {
            container.OnHide();
        }

        CloseContainer();
        UnResgitCallBack();
    }

    /// <summary>
    /// Each AppendCalls here has a matching RemoveCalls in UnResgitCallBack; adding a callback in
    /// one means adding it in the other, or a hidden panel would keep receiving replies.
    /// </summary>
    private void ResgitCallBack()
    {
        GuildDataManager.guildInfoCallBack.AppendCalls(OnGuildInfo);
        GuildDataManager.guildMemberInfoCallBack.AppendCalls(OnGuildMemberList);
        GuildDataManager.guildApplyerListCallBack.AppendCalls(OnGuildApplyerList);
        GuildDataManager.guildAcceptApplyerCallBack.AppendCalls(OnAcceptApplyer);
        GuildDataManager.guildRefuseApplyerCallBack.AppendCalls(OnRefesrApplyer);
        GuildDataManager.guildNoticeModifyCallBack.AppendCalls(OnGuildNoticeModify);
        GuildDataManager.guildDeclarationCallBack.AppendCalls(OnGuildDeclarationModify);
        GuildDataManager.quitGuildSuccessCallBack.AppendCalls(OnQuitGuild);
        GuildDataManager.guildFireMemberCallBack.AppendCalls(OnFireGuildMember);
        GuildDataManager.guildMemberUpAndDownPositionCallBack.AppendCalls(OnUpOrDownMemberGuildPosition);
        GuildDataManager.guildShopListCallBack.AppendCalls(OnGuildShopList);
        GuildDataManager.guildBuyShopItemCallBack.AppendCalls(OnBuyGuildShopItem);
        GuildDataManager.guildCaptainTransferCallBack.AppendCalls(OnCaptainTransfer);
        GuildDataManager.guildDonateCallBack.AppendCalls(OnGuildDonateState);
        GuildDataManager.guildImpeachStateInfoCallBack.AppendCalls(OnGuildImpeachState);

		CustomSystem.RegistCustomCallback(457, OnGuildRedPoint);

        // Requests both new-notify states; the pairs (0,1) and (0,2) match the type and subtype
        // values that OnGuildRedPoint checks.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_NEWNOTIFY, new object[] { 0, 1 });
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_NEWNOTIFY, new object[] { 0, 2 });
    }

    private void UnResgitCallBack()
    {
        GuildDataManager.guildInfoCallBack.RemoveCalls(OnGuildInfo);
        GuildDataManager.guildMemberInfoCallBack.RemoveCalls(OnGuildMemberList);
        GuildDataManager.guildApplyerListCallBack.RemoveCalls(OnGuildApplyerList);
        GuildDataManager.guildAcceptApplyerCallBack.RemoveCalls(OnAcceptApplyer);
        GuildDataManager.guildRefuseApplyerCallBack.RemoveCalls(OnRefesrApplyer);
        GuildDataManager.guildNoticeModifyCallBack.RemoveCalls(OnGuildNoticeModify);
        GuildDataManager.guildDeclarationCallBack.RemoveCalls(OnGuildDeclarationModify);
        GuildDataManager.quitGuildSuccessCallBack.RemoveCalls(OnQuitGuild);
        GuildDataManager.guildFireMemberCallBack.RemoveCalls(OnFireGuildMember);
        GuildDataManager.guildMemberUpAndDownPositionCallBack.RemoveCalls(OnUpOrDownMemberGuildPosition);
        GuildDataManager.guildShopListCallBack.RemoveCalls(OnGuildShopList);
        GuildDataManager.guildBuyShopItemCallBack.RemoveCalls(OnBuyGuildShopItem);
        GuildDataManager.guildCaptainTransferCallBack.RemoveCalls(OnCaptainTransfer);
        GuildDataManager.guildDonateCallBack.RemoveCalls(OnGuildDonateState);
        GuildDataManager.guildImpeachStateInfoCallBack.RemoveCalls(OnGuildImpeachState);

		CustomSystem.UnRegistCustomCallback(457, OnGuildRedPoint);
	}

	/// <summary>
	/// Reads type at slot 2, subtype at slot 3 and flag at slot 4. With type 0, subtype 1 sets
	/// isPreson and subtype 2 sets isGuild, true only when the flag is exactly 1; other types or
	/// subtypes are ignored.
	/// </summary>
	void OnGuildRedPoint(SysUtils.VarList args)
	{
		int type = args.GetInt(2);

		if (0 == type)
		{
			if (1 == args.GetInt(3))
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
            else if (2 == args.GetInt(3))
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

    /// <summary>
    /// Mirrors the combined flag into Config.isPickGuildReward even when the red point sprite is
    /// already gone. For example isPreson false and isGuild true gives a visible point and a true
    /// config flag.
    /// </summary>
    void RefGuidRewardRedPoint()
    {
        if (!isPreson && !isGuild)
        {
            if (activeRedPoint != null)
            {
                activeRedPoint.gameObject.SetActive(false);
            }
            Config.isPickGuildReward = false;
        }
        else
        {
            if (activeRedPoint != null)
            {
                activeRedPoint.gameObject.SetActive(true);
            }
            Config.isPickGuildReward = true;
        }
    }

    #region CallBack
    /// <summary>
    /// Every reply handler gets args as (VarList, start index) and returns quietly on any other
    /// shape. Fields are read in a fixed order of 14: name, captain, level, member count, max
    /// members, exp, max exp, announcement, contribution, max contribution, applicant count, own
    /// position, rank, declaration. An existing guild info object is reused, so the impeach fields
    /// set by OnGuildImpeachState survive.
    /// </summary>
    private void OnGuildInfo(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        if (m_guildInfo == null)
        {
            m_guildInfo = new GuildData.GuildInfo();
        }

        // 公会名字
        m_guildInfo.guildName = vars.GetWideStr(index++);
        m_guildInfo.captainName = vars.GetWideStr(index++);
        m_guildInfo.level = vars.GetInt(index++);
        m_guildInfo.num = vars.GetInt(index++);
        m_guildInfo.maxNum = vars.GetInt(index++);
        m_guildInfo.exp = vars.GetInt(index++);
        m_guildInfo.maxExp = vars.GetInt(index++);

        // 公告
        m_guildInfo.Announcement = vars.GetWideStr(index++);

        // 贡献度
        m_guildInfo.contribution = vars.GetInt(index++);
        m_guildInfo.maxContribution = vars.GetInt(index++);
        m_guildInfo.applyNum = vars.GetInt(index++);
        // selfGuildPosition
        m_guildInfo.selfGuildPosition = vars.GetInt(index++);
        // guild rank
        m_guildInfo.rank = vars.GetInt(index++);
        // guild declaration
        m_guildInfo.declaration = vars.GetWideStr(index++);

        // 请求成功后设置
        SetGuildPositionAndLevel(m_guildInfo.selfGuildPosition, m_guildInfo.level);
        // Position and level are applied first so the tab layout and applicant red point are right
        // before the visible container redraws.
        UpdateContainer();
    }

	/// <summary>
	/// Members arrive in pages: totalCount pages in all, then this page's number, then its row
	/// count, then rows of 10 fields each. Page 0 starts a fresh list; any other page is kept only
	/// if it is the next one expected. With totalCount 3, pages 0, 1 and 2 bring currentIndex to 3,
	/// and only then is the list sorted, the container updated and the member count corrected.
	/// </summary>
	private void OnGuildMemberList(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int totalCount = vars.GetInt(index++);
        int querry = vars.GetInt(index++);
        if (querry == 0)
        {
            currentIndex = 0;
            members = new List<object>();
        }
        // A later page arriving before any page 0 has nothing to append to.
        if (members == null)
        {
            return;
        }

        int count = vars.GetInt(index++);
        if (querry == currentIndex)
        {
            currentIndex++;

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    GuildData.GuildMemberUnit unit = new GuildData.GuildMemberUnit();
                    unit.guildPosition = vars.GetInt(index++);
                    unit.name = vars.GetWideStr(index++);
                    unit.sex = vars.GetInt(index++);
                    unit.level = vars.GetInt(index++);
                    unit.jobPosition = vars.GetInt(index++);
                    unit.contribution = vars.GetInt(index++);
                    unit.maxContribution = vars.GetInt(index++);
                    unit.fight = vars.GetInt(index++);
                    unit.online = vars.GetInt(index++);
                    unit.offlinehours = vars.GetInt(index++);

                    members.Add(unit);
                }
            }

            if (currentIndex >= totalCount)
            {
                // Sorts with the default comparer, so the order is whatever the member unit's own
                // comparison defines.
                members.Sort();
                UpdateContainer();

                if (m_guildInfo != null)
                {
                    m_guildInfo.num = members.Count;
                }
            }
        }
	}

	/// <summary>
	/// Every reply replaces the whole applicant list; rows have 5 fields. The applicant count and
	/// tab red point are updated only once guild info exists.
	/// </summary>
	private void OnGuildApplyerList(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int count = vars.GetInt(index++);
        if (m_guildInfo != null)
        {
            m_guildInfo.applyNum = count;
            UpdateRed();
        }
		if(count > 0)
		{
            applyMembers = new List<object>();
            for (int i = 0; i < count; i++)
			{

				GuildData.GuildApplyMemberUnit unit = new GuildData.GuildApplyMemberUnit();
				unit.name = vars.GetWideStr(index++);
				unit.sex = vars.GetInt(index++);
                unit.level = vars.GetInt(index++);
                unit.jobPosition = vars.GetInt(index++);
                unit.fight = vars.GetInt(index++);

				applyMembers.Add(unit);
			}
            UpdateContainer();
		}
        else if(applyMembers != null)
        {
            applyMembers.Clear();
            UpdateContainer();
        }
	}

	/// <summary>
	/// On result 1 the reply carries a full member row in the same 10-field layout as the member
	/// pages; the person moves from applicants to members and both counters shift by one. Any other
	/// result asks the server for the applicant list again so it can be rebuilt.
	/// </summary>
	private void OnAcceptApplyer(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
			GuildData.GuildMemberUnit unit = new GuildData.GuildMemberUnit();
			unit.guildPosition = vars.GetInt(index++);
			unit.name = vars.GetWideStr(index++);
            unit.sex = vars.GetInt(index++);
			unit.level = vars.GetInt(index++);
			unit.jobPosition = vars.GetInt(index++);
            unit.contribution = vars.GetInt(index++);
            unit.maxContribution = vars.GetInt(index++);
            unit.fight = vars.GetInt(index++);
            unit.online = vars.GetInt(index++);
            unit.offlinehours = vars.GetInt(index++);

            RemoveApplyerUnit(unit.name);
            AddMemberUnit(unit);
            members.Sort();
            UpdateContainer();

            if (m_guildInfo != null)
            {
                m_guildInfo.applyNum--;
                m_guildInfo.num++;
                UpdateRed();
            }
        }
        else
        {
            GuildDataManager.QueryGuildApplyMember();
        }
	}

	/// <summary>
	/// On result 1 the applicant count drops before the name is read and removed; on failure the
	/// applicant list is requested again.
	/// </summary>
	private void OnRefesrApplyer(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
            if (m_guildInfo != null)
            {
                m_guildInfo.applyNum--;
                UpdateRed();
            }

			string  name = vars.GetWideStr(index++);
			RemoveApplyerUnit(name);
            UpdateContainer();
        }
        else
        {
            GuildDataManager.QueryGuildApplyMember();
        }
	}

	/// <summary>
	/// On result 1 only the announcement text is replaced and the visible container redrawn; other
	/// results change nothing.
	/// </summary>
	private void OnGuildNoticeModify(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
			string announcement = vars.GetWideStr(index++);

			m_guildInfo.Announcement = announcement;
            UpdateContainer();
        }
	}

	/// <summary>
	/// On result 1 only the declaration text is replaced; other results leave the cached guild info
	/// as it was.
	/// </summary>
	private void OnGuildDeclarationModify(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
        if (result == 1)
        {
            m_guildInfo.declaration = vars.GetWideStr(index++);
            UpdateContainer();
        }
	}
	
	/// <summary>
	/// A successful quit closes the panel through Hiding, which leads to the OnHide teardown.
	/// </summary>
	private void OnQuitGuild(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
            Hiding();
		}
	}

	/// <summary>
	/// On success the named member is removed and the count lowered; true is passed as the extra
	/// flag to the member or shop container. On failure the member list is requested again.
	/// </summary>
	private void OnFireGuildMember(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
			string name = vars.GetWideStr(index++);
            RemoveMemberUnit(name);

            if (m_guildInfo != null)
            {
                m_guildInfo.num--;
            }
            UpdateContainer(true);
        }
        else
        {
            GuildDataManager.QueryGuildMember();
        }
	}

	/// <summary>
	/// On success the named member's position is set from the reply and the list re-sorted, since
	/// the sort order depends on the member unit's own comparison.
	/// </summary>
	private void OnUpOrDownMemberGuildPosition(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
            string name = vars.GetWideStr(index++);
			int position = vars.GetInt(index++);

            UpdateMemberUnit(name, MemberUnitMode.POSITION, position);
            members.Sort();
            UpdateContainer(true);
        }
        else
        {
            GuildDataManager.QueryGuildMember();
        }
    }

	/// <summary>
	/// Always replaces the shop list, rows of 6 fields each; the container is redrawn only when at
	/// least one row arrived.
	/// </summary>
	private void OnGuildShopList(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int count = vars.GetInt(index++);
        shops = new List<object>();
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                GuildData.GuildShopUnit shop = new GuildData.GuildShopUnit();
                shop.index = vars.GetInt(index++);
                shop.itemID = vars.GetString(index++);
                shop.cost = vars.GetInt(index++);
                shop.num = vars.GetInt(index++);
                shop.limitNum = vars.GetInt(index++);
                shop.unlock = vars.GetInt(index++);


                shops.Add(shop);
            }

            UpdateContainer();
        }
	}

	/// <summary>
	/// On success the reply gives slot index, item id, bought count, limit and the player's
	/// remaining contribution. The contribution goes on the guild info and onto the player's own
	/// member row, and the slot is updated only if its id still matches. On failure the shop list
	/// is requested again.
	/// </summary>
	private void OnBuyGuildShopItem(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
			// index
			int shopIndex = vars.GetInt(index++);
            string id = vars.GetString(index++);
            // 当前购买的数目
			int count = vars.GetInt(index++);
            int max = vars.GetInt(index++);
            // 剩余贡献
            int contribution = vars.GetInt(index++);

            m_guildInfo.contribution = contribution;
            UpdateMemberUnit(playerName, MemberUnitMode.CONTRIB, m_guildInfo.contribution);
            UpdateShopUnit(shopIndex, id, count, max);
            UpdateContainer(true);
        }
        else
        {
            GuildDataManager.QueryGuildShop();
        }
	}

	/// <summary>
	/// On success the named member is set to position 0 and the player to the position in the
	/// reply, then the list is re-sorted. The guild level is kept by passing -1 to
	/// SetGuildPositionAndLevel.
	/// </summary>
	private void OnCaptainTransfer(params object[] args)
	{
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int result = vars.GetInt(index++);
		if(result == 1)
		{
			string name = vars.GetWideStr(index++);
            int position = vars.GetInt(index++);

            m_guildInfo.selfGuildPosition = position;
            UpdateMemberUnit(name, MemberUnitMode.POSITION, 0);
            UpdateMemberUnit(playerName, MemberUnitMode.POSITION, position);
            members.Sort();

			SetGuildPositionAndLevel(position, -1);
            UpdateContainer(true);
        }
        else
        {
            GuildDataManager.QueryGuildMember();
        }
	}

    /// <summary>
    /// Stores only the shared donate flag, true when the value is exactly 1; no container is
    /// redrawn.
    /// </summary>
    private void OnGuildDonateState(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        int releasegx = vars.GetInt(index++);
        GuildDataManager.guildDate.bDonate = (releasegx == 1 ? true : false);
    }

    /// <summary>
    /// Creates guild info when needed so impeach state can arrive before the main guild info reply.
    /// </summary>
    private void OnGuildImpeachState(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList vars = args[0] as SysUtils.VarList;
        if (vars == null)
        {
            return;
        }
        int index = (int)args[1];

        if (m_guildInfo == null)
        {
            m_guildInfo = new GuildData.GuildInfo();
        }

        m_guildInfo.impeachState = vars.GetInt(index++);
        m_guildInfo.impeachNum = vars.GetInt(index++);

        UpdateContainer();
    }
    #endregion

    /// <summary>
    /// Close and help are handled here; every other click goes to the container that is currently
    /// open, if any.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closedBtn.gameObject)
        {
            GUIBackManager.ShowBack();

            Hiding();
        }
        else if (sender == helpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("GuildInfoPanel");
        }
        else if (GuildContainer.currentContainer != null)
        {
            GuildContainer.currentContainer.OnClick(sender);
        }
    }

    /// <summary>
    /// Indices outside 0 to 6 are ignored. Tab 5 opens only when the info container holds guild
    /// info whose level reaches the configured OpenStationGuildLevel, parsed with 0 as the second
    /// argument. For example, with a configured 3 and a guild at level 2 a prompt is shown and the
    /// selection returns to preTabIndex.
    /// </summary>
    private void OnTabContainer(int index, GameObject go)
    {
        if (index < 0 || index > 6) 
        {
            return;
        }

        if (index == 5)
        {
            int openStationGuildLevel = UtilTools.IntParse(GameConfigManager.GetConfigDataById("OpenStationGuildLevel"), 0);
            InfoContainer infoContainer = GuildContainers[0] as InfoContainer;
            if (infoContainer.m_guildInfo == null || infoContainer.m_guildInfo.level < openStationGuildLevel)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                if (preTabIndex >= 0 && preTabIndex < 6)
                {
                    singleBtn.Active(preTabIndex);
                }
                return;
            }
        }

        // preTabIndex is set only once a tab passes the checks, so a rejected station tab never
        // becomes the fallback.
        preTabIndex = index;
        GuildContainers[index].OnShow();
    }

    /// <summary>
    /// Fills a pooled OK prompt with two UI strings and adds it to the SystemText view passed in.
    /// </summary>
    private void OnCallSystemText(IView view, params object[] args)
    {
        PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        type.top = false;
        type.title = TextManager.GetUIString("UI50022");
        type.content = TextManager.GetUIString("UI20414");
        type.style = PromptType.Style.OK;

        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }

        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(type);
        }
    }

    /// <summary>
    /// Shows the applicant red point when at least one application is pending; m_guildInfo must
    /// already be set.
    /// </summary>
    private void UpdateRed()
    {
        if (m_guildInfo.applyNum > 0)
        {
            red.gameObject.SetActive(true);
        }
        else
        {
            red.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Uses the role's own guild position, not selfGuildPosition. At position 1 or lower the
	/// applicant tab is shown and its red point refreshed; otherwise it is hidden and the station
	/// tab moved into its place.
	/// </summary>
	private void OnGuildTABChange()
	{
		if (ObjectManager.mRole.miGuildPosition <= 1)
		{
			agreeBtn.SetActive(true);
			UpdateRed();
		}
		else
		{
			agreeBtn.SetActive(false);
			stationBtn.transform.localPosition = agreeBtn.transform.localPosition;
		}
	}

    /// <summary>
    /// Checks containers 0 to 5 in order and updates only the first one that is showing. The
    /// payload depends on the key: info gets guild info, members get the list and flag, shop gets
    /// the shop list, guild info and flag, applicants get their list, and keys 3 and 5 get an empty
    /// array.
    /// </summary>
    private void UpdateContainer(bool result = false)
    {
        if (GuildContainers[0].Show)
        {
            GuildContainers[0].OnUpdate(new object[] { m_guildInfo });
        }
        else if (GuildContainers[1].Show)
        {
            GuildContainers[1].OnUpdate(new object[] { members, result });
        }
        else if (GuildContainers[2].Show)
        {
            GuildContainers[2].OnUpdate(new object[] { shops, m_guildInfo, result });
        }
        else if (GuildContainers[3].Show)
		{
			GuildContainers[3].OnUpdate(new object[0]);
        }
        else if (GuildContainers[4].Show)
        {
            GuildContainers[4].OnUpdate(new object[] { applyMembers });
        }
        else if (GuildContainers[5].Show)
        {
            GuildContainers[5].OnUpdate(new object[0]);
        }

    }

    /// <summary>
    /// Only deactivates the container objects; their own OnHide and OnClosed are not called here.
    /// </summary>
    private void HideAllContainer()
    {
        if (GuildContainers == null)
        {
            return;
        }

        foreach (GuildContainer container in GuildContainers.Values)
        {
            container.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Calls OnClosed on every container and clears the shared currentContainer, so OnClick
    /// forwards nothing until another container opens.
    /// </summary>
    public void CloseContainer()
    {
        foreach (GuildContainer container in GuildContainers.Values)
        {
            container.OnClosed();
        }
        GuildContainer.currentContainer = null;
    }

    /// <summary>
    /// Passes the position to the station container filed under key 5.
    /// </summary>
    public void SetNowCheckPos(CheckPos pos)
    {
        StationContainer station = GuildContainers[5] as StationContainer;
        station.checkPos = pos;
    }

    /// <summary>
    /// Empties the container map, drops the view and widget references and the cached lists, then
    /// lets the base view finish.
    /// </summary>
    public override void OnDestroy()
    {
        if (GuildContainers != null)
        {
            GuildContainers.Clear();
        }
        infoView = null;
        memberView = null;
        shopView = null;
        agreeView = null;
        activityView = null;

        helpBtn = null;
        closedBtn = null;
        singleBtn = null;
        agreeBtn = null;
        activeRedPoint = null;
        red = null;

        m_guildInfo = null;
        if (applyMembers != null)
        {
            applyMembers.Clear();
            applyMembers = null;
        }
        if (members != null)
        {
            members.Clear();
            members = null;
        }
        if (shops != null)
        {
            shops.Clear();
            shops = null;
        }

        base.OnDestroy();
    }
}
