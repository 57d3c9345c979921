/*
 * Shows a pop-up panel with four tabs in one custom grid: team members, online friends, nearby
 * players and nearby teams. OnShow creates a record object for each of these tabs, and each record
 * is bound to UpdateGrid with its tab's Type value. When a record's rows change it calls back, and
 * UpdateGrid repaints only if that value matches the active tab in m_curType. OnTabPanel switches
 * tabs, sending a GameCommand request first for the two nearby tabs, and OnGridChange fills each
 * row. A row's action button opens a SystemBtnList menu whose entries depend on the active tab.
 * TeamMember and TeamNearbyRecord read named player records column by column into TeamItemData
 * entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamPanel : IView
{
    private UIGrid grid;
    /// <summary>
    /// Active tab. It is None before the first tab is shown and again after OnHide. UpdateGrid and
    /// SetGridList compare against it to decide whether data belongs on screen.
    /// </summary>
    private TeamPanel.Type m_curType;
    /// <summary>
    /// Working list that is rebuilt in place for the Info and Friend tabs, so the grid receives
    /// this same object for those tabs.
    /// </summary>
    private List<object> m_list = new List<object>();
    private SingleSelectionButton m_singleSelectionButton;
    /// <summary>
    /// The four record fields are created in OnShow and destroyed and nulled in OnHide, so they are
    /// non-null only while the panel is shown.
    /// </summary>
    private TeamMember teamMember;
    private FriendRecord friendRecord;
    private NearbyRecord nearbyRecord;
    private TeamNearbyRecord teamNearbyRecord;
    private UITexture back3;

    public TeamPanel()
        : base("TeamPanel")
    {
        bBlur = true;
        isEffect = true;
        isPop = true;
        isHideMainView = true;
        bEarlyZ = true;
        // maskSize is given x 1035 and y 565, with z left at zero from Vector3.zero.
        Vector3 size = Vector3.zero;
        size.x = 1035;
        size.y = 565;
        maskSize = size;
    }

    //view方法重载
    public override void OnStart()
    {
        grid = GetChild<UIGrid>("DragPanel/UIGird");
        // OnGridChange is called per row item to fill it from that item's oData.
        grid.BindCustomCallBack(OnGridChange);
        grid.enabled = true;
        grid.StartCustom();

        m_singleSelectionButton = GetChild<SingleSelectionButton>("back/Group");
        // OnSelectEvent is empty, so tab changes come only from OnClick, matched on button names.
        m_singleSelectionButton.Init(false, null);
        m_singleSelectionButton.touchEvent = OnSelectEvent;

        back3 = GetChild<UITexture>("back/BG/back3");
        UtilTools.SetMainTexture(back3, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/", "pic_huawen_1"));
    }

    public override void OnShow()
    {
        base.OnShow();

        // Records are recreated on every show and passed their tab's Type as an int, which is the
        // value UpdateGrid compares with m_curType. They must exist before OnTabPanel below, whose
        // Info case does nothing while teamMember is null.
        teamMember = new TeamMember(UpdateGrid, (int)Type.Info);
        friendRecord = new FriendRecord(UpdateGrid, (int)Type.Friend);
        nearbyRecord = new NearbyRecord(UpdateGrid, (int)Type.Nearby);
        teamNearbyRecord = new TeamNearbyRecord(UpdateGrid, (int)Type.TeamNearby);

        // m_curType is None at this point, both initially and after OnHide, so OnTabPanel passes
        // its same-tab check and loads the Info tab.
        OnTabPanel(TeamPanel.Type.Info);
        m_singleSelectionButton.Active(1);
    }

    public override void OnHide()
    {
        base.OnHide();

        // Resetting to None lets the next OnShow load Info through SetGridList's new-tab branch,
        // which calls AddCustomDataList.
        m_curType = TeamPanel.Type.None;
        m_singleSelectionButton.Active(1);
        grid.ClearCustomGrid();

        // Records are destroyed here rather than in OnDestroy, because OnShow builds fresh ones
        // each time; OnDestroy only clears the references.
        teamMember.Destroy();
        friendRecord.Destroy();
        nearbyRecord.Destroy();
        teamNearbyRecord.Destroy();

        teamMember = null;
        friendRecord = null;
        nearbyRecord = null;
        teamNearbyRecord = null;
    }

    public override void OnDestroy()
    {
        grid = null;

        if (m_list != null)
        {
            m_list.Clear();
        }

        m_singleSelectionButton = null;

        teamMember = null;
        friendRecord = null;
        nearbyRecord = null;
        teamNearbyRecord = null;

        back3 = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Shared callback for all four records. An update from a record that is not on screen is
    /// ignored; for example, friend changes while the Nearby tab is active are dropped. Such data
    /// is reloaded from the record when its tab is next opened through OnTabPanel.
    /// </summary>
    private void UpdateGrid(BasicRec record)
    {
        if ((int)m_curType != record.type)
        {
            return;
        }

        m_list.Clear();
        if (record.type == (int)Type.Friend)
        {
            m_list.AddRange(record.List);

            // Walks backwards so RemoveAt does not shift entries that are still unvisited. For
            // [online, offline, online]: i=2 is kept, i=1 is removed, and i=0 is kept, leaving two
            // rows.
            for (int i = m_list.Count - 1; i >= 0; --i)
            {
                if ((m_list[i] as FriendItemData).online == 0)
                {
                    m_list.RemoveAt(i);
                }
            }
        }
        else if (record.type == (int)Type.Info)
        {
            // With zero or one team row, only the player's own entry is shown. With exactly one
            // row, the entry gets duty equal to CreateTeam's hash, which for an int-backed enum is
            // its value 1 (the leader value IsLeader checks), and myself 1. GetSelfInfo returns
            // TeamMember's single cached object, so these values stay on it.
            if (record.List.Count < 2)
            {
                TeamItemData info = (record as TeamMember).GetSelfInfo;
                if (record.List.Count == 1)
                {
                    info.duty = SubMessageId.CreateTeam.GetHashCode();
                    info.myself = 1;
                }
                m_list.Add(info);
            }
            else
            {
                m_list.AddRange(record.List);
                // With two or more members, CompareFunc puts the player's own row, the one with
                // myself 1, first.
                m_list.Sort(CompareFunc);
            }
        }
        else
        {
            m_list.AddRange(record.List);
        }

        if (grid != null)
        {
            // grid is null after OnDestroy, and a record callback may still arrive then.
            grid.UpdateCustomDataListAll(m_list);
        }
    }

    /// <summary>
    /// Fills one grid row from its data. mScripts is read in a fixed order: nation label, name and
    /// level label, job label, power label, action button, create-team button, leave-team button,
    /// head sprite and marker sprite. Offline entries are drawn at alpha 0.5.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        // Every record produces FriendItemData or its subclass TeamItemData, so this cast serves
        // all tabs.
        FriendItemData data = item.oData as FriendItemData;

        int index = 0;
        float alpha = data.online == 1 ? 1f : 0.5f;

        UILabel label = null;

        label = item.mScripts[index++] as UILabel;
        label.text = NationData.GetNationName(data.country);
        label.alpha = alpha;

        label = item.mScripts[index++] as UILabel;
        if (label != null)
        {
            // The level is wrapped in NGUI colour markup, opened by [DEBC55] and closed by [-],
            // after the name and a run of spaces.
            label.text = UtilTools.StringBuilder(data.name, "        ", "[DEBC55]", "Lv.", data.level, "[-]");
            label.alpha = alpha;
        }

        label = item.mScripts[index++] as UILabel;
        if (label != null)
        {
            // The text key is "Job" followed by the job number, so job 3 looks up "Job3".
            string jobName = TextManager.GetString("Job" + data.job);
            label.text = jobName;
            label.alpha = alpha;
        }

        label = item.mScripts[index++] as UILabel;
        if (label != null)
        {
            label.text = TextManager.GetUIString("UI50009") + " : " + data.power.ToString();
            label.alpha = alpha;
        }

        // data.type holds the Type value of the record that built the entry. Only Info entries are
        // read as TeamItemData for duty and myself.
        Type type = (Type)data.type;
        int memberCount = 0;
        int duty = 0;
        int myself = 0;
        if (type == Type.Info)
        {
            TeamItemData teamData = data as TeamItemData;
            duty = teamData.duty;
            myself = teamData.myself;
            // This is a flag rather than a count: it is 1 when the team record has any rows and 0
            // when the player is in no team.
            memberCount = teamMember.List.Count > 0 ? 1 : 0;
        }

        UIButton btn = null;

        btn = item.mScripts[index++] as UIButton;
        if (btn != null)
        {
            UIEventListener.Get(btn.gameObject).onClick = OnButtonClickAction;

            // && binds tighter than ||, so the button shows on every non-Info row, or on Info rows
            // in a team that are not the player's own. The player's own row is hidden in both
            // cases: it has myself 1 when in a team, and memberCount 0 when alone.
            bool isActive = type != Type.Info || memberCount > 0 && myself == 0 ? true : false;
            btn.gameObject.SetActive(isActive);
        }

        btn = item.mScripts[index++] as UIButton;
        if (btn != null)
        {
            UIEventListener.Get(btn.gameObject).onClick = OnButtonCreateTeam;

            // The create-team button appears only on the Info tab while the team record is empty,
            // which is the case where that tab shows the player alone.
            bool isActive = type == Type.Info && memberCount == 0 ? true : false;
            btn.gameObject.SetActive(isActive);
        }

        btn = item.mScripts[index++] as UIButton;
        if (btn != null)
        {
            UIEventListener.Get(btn.gameObject).onClick = OnButtonLeaveTeam;

            // The leave-team button appears only on the player's own row while a team exists.
            bool isActive = type == Type.Info && memberCount > 0 && myself == 1 ? true : false;
            btn.gameObject.SetActive(isActive);
        }

        UISprite sprite = null;

        sprite = item.mScripts[index++] as UISprite;
        if (sprite != null)
        {
            // The exact comparison with 0.5f holds because alpha was set to exactly 0.5f for
            // offline entries.
            sprite.color = alpha == 0.5f ? Color.gray : Color.white;
            if (data.sex == 1)
            {
                // The head sprite index is job*2-1 when sex is 1 and job*2 otherwise. For job 2
                // that gives "touxiang_job3" and "touxiang_job4" respectively.
                sprite.spriteName = UtilTools.StringBuilder("touxiang_job", data.job * 2 - 1);
            }
            else
            {
                sprite.spriteName = UtilTools.StringBuilder("touxiang_job", data.job * 2);
            }
        }

        sprite = item.mScripts[index++] as UISprite;
        if (sprite != null)
        {
            // The marker is shown on every nearby-team row, and on team rows whose duty is 1, the
            // same leader value IsLeader tests.
            bool isActive = type == Type.TeamNearby || ((type == Type.Info) && memberCount > 0 && duty == 1) ? true : false;
            sprite.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Finds the row that owns the clicked button by walking up its parents, then builds the menu.
    /// The info entry receives the whole FriendItemData. Every other entry receives only the
    /// target's name, and the back entry comes last.
    /// </summary>
    private void OnButtonClickAction(GameObject go)
    {
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        FriendItemData target = item.oData as FriendItemData;

        List<SystemBtnItem> btnList = new List<SystemBtnItem>();
        btnList.Add(new SystemBtnItem(TextManager.GetString("UI50010"), OnButtonClickInfo, target));

        if (m_curType == TeamPanel.Type.Info)
        {
            // Handing over leadership and kicking a member are offered only when the player is the
            // team leader.
            if (teamMember.IsLeader())
            {
                btnList.Add(new SystemBtnItem(TextManager.GetString("UI90010"), OnButtonClickGiveOutLeader, target.name));
                btnList.Add(new SystemBtnItem(TextManager.GetString("UI90011"), OnButtonClickKickOffMember, target.name));
            }

            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, target.name));
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50021"), OnButtonClickAddFriend, target.name));
        }
        else if (m_curType == TeamPanel.Type.Friend)
        {
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, target.name));
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50020"), OnButtonClickInviteTeam, target.name));
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50012"), OnButtonClickDelFriend, target.name));
        }
        else if (m_curType == TeamPanel.Type.Nearby)
        {
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, target.name));
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50020"), OnButtonClickInviteTeam, target.name));
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50021"), OnButtonClickAddFriend, target.name));
        }
        else if (m_curType == TeamPanel.Type.TeamNearby)
        {
            // Joining another team is offered only while the player's own team record is empty.
            if (teamMember.List.Count == 0)
            {
                btnList.Add(new SystemBtnItem(TextManager.GetString("UI90015"), OnButtonClickJoinTeam, target.name));
            }

            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, target.name));
            btnList.Add(new SystemBtnItem(TextManager.GetString("UI50021"), OnButtonClickAddFriend, target.name));
        }

        btnList.Add(new SystemBtnItem(TextManager.GetString("UI50031"), OnButtonClickBack, null));

        Information data = new Information(target.name, target.country, target.level, target.guildname, target.sex, target.job, false);

        // The menu view is created if needed. CallViewFunc then hands btnList and data to
        // OnButton_SystemBtnList_Call as its args, in that order.
        if (!GUIManager.HasView<SystemBtnList>())
        {
            GUIManager.ShowView<SystemBtnList>();
        }

        GUIManager.CallViewFunc<SystemBtnList>(OnButton_SystemBtnList_Call, btnList, data);
    }

    /// <summary>
    /// Expects args laid out as [button list, Information]. With fewer than two args, or the wrong
    /// types, the menu is left unchanged.
    /// </summary>
    private void OnButton_SystemBtnList_Call(IView view, params object[] args)
    {
        if (args == null)
        {
            return;
        }

        int argStart = 0;
        if (args.Length >= argStart + 2)
        {
            SystemBtnList _panel = view as SystemBtnList;
            List<SystemBtnItem> btnList = args[argStart++] as List<SystemBtnItem>;
            Information data = args[argStart++] as Information;
            if (_panel != null && btnList != null && data != null)
            {
                _panel.SetButtonList(btnList);
                _panel.ShowInfo(data);
            }
        }
    }

    private void OnButtonCreateTeam(GameObject go)
    {
        // No local state changes here; the team list on screen updates when the server's record
        // changes reach TeamMember and UpdateGrid.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, (int)SubMessageId.CreateTeam);
    }

    private void OnButtonLeaveTeam(GameObject go)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, (int)SubMessageId.LeaveTeam);
    }

    /// <summary>
    /// Static, so other code can make the player leave a team without a TeamPanel instance.
    /// </summary>
    public static void LeaveTeam()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, (int)SubMessageId.LeaveTeam);
    }

    private void OnSelectEvent(int index, GameObject go)
    {
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name; names that match none of these are ignored.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender.name.Equals("CloseButton"))
        {
            GUIManager.HideView<TeamPanel>("TeamPanel");
        }
        else if (sender.name.Equals("btnTeamInfo"))
        {
            OnTabPanel(Type.Info);
        }
        else if (sender.name.Equals("btnNearby"))
        {
            OnTabPanel(Type.Nearby);
        }
        else if (sender.name.Equals("btnTeamNearby"))
        {
            OnTabPanel(Type.TeamNearby);
        }
        else if (sender.name.Equals("btnFriendOnline"))
        {
            OnTabPanel(Type.Friend);
        }
    }

    /// <summary>
    /// Reselecting the active tab does nothing. Otherwise the grid is cleared and the new tab's
    /// data loaded. m_curType changes only inside SetGridList, and only when a non-null list is
    /// given.
    /// </summary>
    private void OnTabPanel(Type type)
    {
        if (m_curType == type)
        {
            return;
        }

        if (grid != null)
        {
            grid.ClearCustomGrid();
        }

        switch (type)
        {
            case Type.Info:
                {
                    if (teamMember != null)
                    {
                        m_list.Clear();
                        // An empty team record shows only the player's own entry. The sort puts
                        // the myself-1 entry first.
                        if (teamMember.List.Count == 0)
                        {
                            m_list.Add(teamMember.GetSelfInfo);
                        }
                        else
                        {
                            m_list.AddRange(teamMember.List);
                        }
                        m_list.Sort(CompareFunc);
                        SetGridList(m_list, type);
                    }
                }
                break;
            case Type.Nearby:
                {
                    // A request is sent before showing whatever rows nearbyRecord already holds.
                    // Rows that arrive later reach the grid through UpdateGrid, because m_curType
                    // is Nearby by then.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 14, 0, WideString.ToWideString(string.Empty));
                    if (nearbyRecord != null)
                    {
                        SetGridList(nearbyRecord.List, type);
                    }
                }
                break;
            case Type.TeamNearby:
                {
                    // Same pattern as Nearby: request nearby teams, show cached rows now, and let
                    // UpdateGrid repaint when the record changes.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, (int)SubMessageId.NearbyTeam);
                    if (teamNearbyRecord != null)
                    {
                        SetGridList(teamNearbyRecord.List, type);
                    }
                }
                break;
            case Type.Friend:
                {
                    if (friendRecord != null)
                    {
                        m_list.Clear();
                        m_list.AddRange(friendRecord.List);

                        // Same backwards online filter as in UpdateGrid, so only friends whose
                        // online value is not 0 are listed.
                        for (int i = m_list.Count - 1; i >= 0; --i)
                        {
                            if ((m_list[i] as FriendItemData).online == 0)
                            {
                                m_list.RemoveAt(i);
                            }
                        }
                        SetGridList(m_list, type);
                    }
                }
                break;
            // No button in OnClick selects Guild. If it were passed in, the grid would stay
            // cleared and m_curType unchanged.
            case Type.Guild:
                {
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// On a tab change, m_curType is set and the list is appended with AddCustomDataList to the
    /// grid that OnTabPanel just cleared. For the same tab, the grid's whole data list is replaced
    /// instead. A null list changes nothing.
    /// </summary>
    private void SetGridList(List<object> list, Type type)
    {
        if (list == null)
        {
            return;
        }

        if (m_curType == type)
        {
            grid.UpdateCustomDataListAll(list);
        }
        else
        {
            m_curType = type;
            grid.AddCustomDataList(list);
        }
    }

    /// <summary>
    /// Sorts by myself in descending order. For myself 1 against 0 it returns -1, so the player's
    /// own row comes first. List.Sort is not stable, so the order among other members may change
    /// between sorts.
    /// </summary>
    private static int CompareFunc(object a, object b)
    {
        TeamItemData itemA = a as TeamItemData;
        TeamItemData itemB = b as TeamItemData;
        if (itemA.myself < itemB.myself)
        {
            return 1;
        }
        else if (itemA.myself > itemB.myself)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// This menu entry carries the whole FriendItemData, not a name, so the other player's name and
    /// job can both be passed to ThirdRoleViewPanel.
    /// </summary>
    private void OnButtonClickInfo(object data = null)
    {
        if (data != null)
        {
            FriendItemData name = data as FriendItemData;
            if (name != null)
            {
                ThirdRoleViewPanel.LookOthers(name.name, name.job);
            }
        }
    }

    private void OnButtonClickChat(object data = null)
    {
        if (data != null)
        {
            string name = data as string;
            // ChatPanel is opened on its Whisper tab only if it is not already open; either way
            // the name is then applied through OnChat_CallView.
            if (!GUIManager.HasView<ChatPanel>())
            {
                GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
            }
            GUIManager.CallViewFunc<ChatPanel>(OnChat_CallView, name);
        }
    }

    /// <summary>
    /// Sets the whisper target only when a ChatPanel and a non-empty name are supplied.
    /// </summary>
    private void OnChat_CallView(IView view, params object[] args)
    {
        if (view != null && args != null && args.Length >= 1)
        {
            ChatPanel chatPanel = view as ChatPanel;
            string name = args[0] as string;
            if (chatPanel != null && !string.IsNullOrEmpty(name))
            {
                chatPanel.SetWhisperName(name);
            }
        }
    }

    /// <summary>
    /// Shows a confirm/cancel prompt built from a pooled PromptType. The name is kept in okParam so
    /// ConfirmGiveOutLeader can read it back when OK is pressed.
    /// </summary>
    private void OnButtonClickGiveOutLeader(object data = null)
    {
        if (data != null)
        {
            string name = data as string;

            string text = string.Format(TextManager.GetUIString("UI90012"), name);
            PromptType ifno = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            ifno.layer = 3;
            ifno.title = TextManager.GetUIString("UI50022");
            ifno.content = text;
            ifno.style = PromptType.Style.CANCEL;
            ifno.callback_ok = ConfirmGiveOutLeader;
            ifno.okParam = name;
            GUIManager.ShowView<SystemPrompt>(ifno);
        }
    }

    private void ConfirmGiveOutLeader(PromptType data)
    {
        string name = (string)data.okParam;
        // Names are sent as wide strings through WideString.ToWideString, as in every other
        // name-bearing message here.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, (int)SubMessageId.ChangeLeader, WideString.ToWideString(name));
    }
    
    /// <summary>
    /// Same confirmation pattern as giving out leadership; the name travels in okParam to
    /// ConfirmKickOffMember.
    /// </summary>
    private void OnButtonClickKickOffMember(object data = null)
    {
        if (data != null)
        {
            string name = data as string;

            string text = string.Format(TextManager.GetUIString("UI90013"), name);
            PromptType ifno = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            ifno.layer = 3;
            ifno.title = TextManager.GetUIString("UI50022");
            ifno.content = text;
            ifno.style = PromptType.Style.CANCEL;
            ifno.callback_ok = ConfirmKickOffMember;
            ifno.okParam = name;
            GUIManager.ShowView<SystemPrompt>(ifno);
        }
    }

    private void ConfirmKickOffMember(PromptType data)
    {
        string name = (string)data.okParam;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, (int)SubMessageId.KickOffMember, WideString.ToWideString(name));
    }

    private void OnButtonClickInviteTeam(object data = null)
    {
        if (data != null)
        {
            string name = data as string;
            // Invitations and join requests go under the request header with a RequestType value,
            // not under the team header.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST, (int)RequestType.InviteTeam, WideString.ToWideString(name));
        }
    }

    private void OnButtonClickJoinTeam(object data = null)
    {
        if (data != null)
        {
            string name = data as string;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST, (int)RequestType.JoinTeam, WideString.ToWideString(name));
        }
    }

    /// <summary>
    /// Linear search by exact name over every friendRecord row, including offline friends that the
    /// Friend tab filters out.
    /// </summary>
    private bool IsMyFriend(string name)
    {
        foreach (object obj in friendRecord.List)
        {
            FriendItemData item = (FriendItemData)obj;
            if (item.name == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// SystemText is opened first so either notice can be shown. An add request is sent only for
    /// names not already in the friend list; otherwise only the other notice is shown.
    /// </summary>
    private void OnButtonClickAddFriend(object data = null)
    {
        if (data != null)
        {
            string name = data as string;
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            if (!IsMyFriend(name))
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 1, WideString.ToWideString(name), 0);
                GUIManager.CallViewFunc<SystemText>(OnAddFriend_SystemCall);
            }
            else
            {
                GUIManager.CallViewFunc<SystemText>(OnAddFriend_SystemCall1);
            }
        }
    }

    /// <summary>
    /// Adds a pooled, non-top notice with no buttons (Style.NONE) to SystemText after an add-friend
    /// request is sent.
    /// </summary>
    private void OnAddFriend_SystemCall(IView view, params object[] args)
    {
        SystemText _panel = view as SystemText;
        if (_panel != null)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.top = false;
            prompt.content = TextManager.GetUIString("UI50032");
            prompt.style = PromptType.Style.NONE;
            _panel.AddText(prompt);
        }
    }

    /// <summary>
    /// Same notice form as OnAddFriend_SystemCall, with a different localized text, used when the
    /// name is already a friend.
    /// </summary>
    private void OnAddFriend_SystemCall1(IView view, params object[] args)
    {
        SystemText _panel = view as SystemText;
        if (_panel != null)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.top = false;
            prompt.content = TextManager.GetUIString("UI50036");
            prompt.style = PromptType.Style.NONE;
            _panel.AddText(prompt);
        }
    }

    /// <summary>
    /// Confirm/cancel prompt before deleting a friend; the name travels in okParam to
    /// ConfirmDelFriendorEnemy.
    /// </summary>
    private void OnButtonClickDelFriend(object data = null)
    {
        if (data != null)
        {
            string name = data as string;

            string text = string.Format(TextManager.GetUIString("UI50025"), name);
            PromptType ifno = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            ifno.layer = 3;
            ifno.title = TextManager.GetUIString("UI50022");
            ifno.content = text;
            ifno.style = PromptType.Style.CANCEL;
            ifno.callback_ok = ConfirmDelFriendorEnemy;
            ifno.okParam = name;
            GUIManager.ShowView<SystemPrompt>(ifno);
        }
    }

    private void ConfirmDelFriendorEnemy(PromptType data)
    {
        string name = (string)data.okParam;
        // The tab is checked when OK is pressed, not when the menu was opened. If the user has
        // left the Friend tab by then, nothing is sent.
        if (m_curType == TeamPanel.Type.Friend)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 3, WideString.ToWideString(name));
        }
    }

    private void OnButtonClickBack(object data = null)
    {
    }

    /// <summary>
    /// These values double as each record's type int and as every entry's type field, which is how
    /// UpdateGrid and OnGridChange tell the tabs apart.
    /// </summary>
    public enum Type
    {
        None = 0,
        Friend = 1,
        Nearby = 2,
        TeamNearby = 3,
        Info = 4,
        Guild = 5,
    }

    /// <summary>
    /// Values after CreateTeam follow implicitly: KickOffMember 2, DestoryTeam 3, LeaveTeam 4,
    /// ChangeLeader 5, NearbyTeam 6. CreateTeam's value 1 also serves as the leader duty value.
    /// </summary>
    public enum SubMessageId
    {
        CreateTeam = 1,
        KickOffMember,
        DestoryTeam,
        LeaveTeam,
        ChangeLeader,
        NearbyTeam,
    }

    /// <summary>
    /// InviteTeam takes the implicit value 2.
    /// </summary>
    public enum RequestType
    {
        JoinTeam = 1,
        InviteTeam,
    }
}

/// <summary>
/// Adds team fields to FriendItemData. duty equal to SubMessageId.CreateTeam marks the leader, and
/// myself is 1 only for the player's own entry. hp, maxHp, duty and myself are set only in this
/// constructor; the others are also passed to the base constructor.
/// </summary>
public class TeamItemData : FriendItemData
{
    public int duty;
    public int myself;
    public int hp;
    public int maxHp;
    public TeamItemData(string id, string name, int country, int level, int job = 1, int sex = 1, int power = 0, int type = 0, int online = 1, int duty = 0, int myself = 0, int hp = 0, int maxHp = 0, string guildname = "")
        : base(id, name, country, level, job, sex, power, type, online, guildname)
    {
        this.name = name;
        this.level = level;
        this.hp = hp;
        this.maxHp = maxHp;
        this.duty = duty;
        this.sex = sex;
        this.job = job;
        this.myself = myself;
        this.type = type;
        this.guildname = guildname;
    }
}

public class TeamMember : BasicRec
{
    /// <summary>
    /// Cached entry for the player, returned and refreshed in place by GetSelfInfo rather than
    /// replaced.
    /// </summary>
    private TeamItemData mSelfInfo;

    /// <summary>
    /// The player's name, loaded lazily by GetSelfInfo or on_record_add_row. It is used to set
    /// myself and to find the player's row in IsLeader.
    /// </summary>
    public string roleName = string.Empty;

    /// <summary>
    /// Binds to the "team_rec" record. The player entry is first built with default values and this
    /// record's type, then refreshed from the role if one exists; GetSelfInfo returns the same
    /// object.
    /// </summary>
    public TeamMember(DelegateFunction callFunction, int type)
        : base("team_rec", callFunction, type)
    {
        int country = 1;
        int level = 1;
        int sex = 1;
        int job = 1;
        int power = 0;
        int online = 1;
        int duty = 0;
        int myself = 0;
        mSelfInfo = new TeamItemData(roleName, roleName, country, level, job, sex, power, type, online, duty, myself, 0, 0, string.Empty);

        mSelfInfo = GetSelfInfo;
    }

    /// <summary>
    /// Without a role, the cached entry is returned unchanged. Otherwise name, nation, level,
    /// battle ability and guild name are read into it. Sex and job are taken from the role's model
    /// config, and are kept as they were if no config matches the Resource string.
    /// </summary>
    public TeamItemData GetSelfInfo
    {
        get
        {
            CGameObject role = ObjectManager.mRole;
            if (role == null)
            {
                return mSelfInfo;
            }
            role.mDataObject.QueryPropStringW("Name", ref roleName);
            mSelfInfo.name = roleName;
            role.mDataObject.QueryPropInt("Nation", ref mSelfInfo.country);
            role.mDataObject.QueryPropInt("Level", ref mSelfInfo.level);
            role.mDataObject.QueryPropInt("BattleAbility", ref mSelfInfo.power);
            role.mDataObject.QueryPropStringW("GuildName", ref mSelfInfo.guildname);

            int teamId = 0;
            role.mDataObject.QueryPropInt("TeamID", ref teamId);

            string res = string.Empty;
            role.mDataObject.QueryPropString("Resource", ref res);
            ModelInfo info = RoleConfigManager.GetModelInfo(res);
            if (info != null)
            {
                mSelfInfo.sex = info.iSex;
                mSelfInfo.job = info.iJob;
            }
            return mSelfInfo;
        }
    }

    /// <summary>
    /// Finds the entry whose name equals roleName and reports whether its duty is CreateTeam's
    /// value 1. An empty list, or no matching name, gives false.
    /// </summary>
    public bool IsLeader()
    {
        if (mList.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < mList.Count; ++i)
        {
            TeamItemData member = mList[i] as TeamItemData;
            if (member.name.Equals(roleName))
            {
                return member.duty == (int)TeamPanel.SubMessageId.CreateTeam;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends one TeamItemData per added row, at the end of mList rather than at nRow, then calls
    /// back once for the whole batch. Column layout: 0 id, 1 name, 2 level, 3 nation, 4 job, 5 sex,
    /// 6 power, 8 duty, 12 hp, 13 guild name, 14 max hp, 18 online; the skipped columns are not
    /// read.
    /// </summary>
    public override void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        int row = nRow;
        int sum = mPlayer.GetRecordRows(recordName);
        for (int i = 0; i < nRows; ++i)
        {
            row = nRow + i;
            // Rows below zero or above the record's row count are skipped, and the rest of the
            // batch is still read.
            if (row < 0 || row > sum)
            {
                continue;
            }

            string targetID = string.Empty;
            string targetName = string.Empty;
            int level = 1;
            int country = 1;
            int job = 1;
            int sex = 1;
            int power = 0;
            int online = -1;
            int duty = 0;
            int hp = 0;
            string guildname = string.Empty;
            int maxHp = 0;

            int nCol = 0;

            mPlayer.QueryRecordString(recordName, row, nCol++, ref targetID);
            mPlayer.QueryRecordStringW(recordName, row, nCol++, ref targetName);
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref level);
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref country);
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref job);
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref sex);
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref power);
            nCol++;
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref duty);
            nCol += 3;
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref hp);
            mPlayer.QueryRecordStringW(recordName, row, nCol++, ref guildname);
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref maxHp);
            nCol += 3;
            mPlayer.QueryRecordInt(recordName, row, nCol++, ref online);

            // Loads roleName here if it is still empty, so myself can be set correctly even before
            // GetSelfInfo has been read.
            if (roleName == string.Empty)
            {
                CGameObject role = ObjectManager.mRole;
                if (role != null)
                {
                    role.mDataObject.QueryPropStringW("Name", ref roleName);
                }
            }

            int myself = 0;
            if (targetName.Equals(roleName))
            {
                myself = 1;
            }

            TeamItemData info = new TeamItemData(targetID, targetName, country, level, job, sex, power, type, online, duty, myself, hp, maxHp, guildname);
            mList.Add(info);
        }

        if (mCallMothed != null)
        {
            mCallMothed(this);
        }
    }

    /// <summary>
    /// Whole-grid notifications are ignored for this record.
    /// </summary>
    public override void on_record_grid(string strRecordName, int nCount)
    {
    }

    /// <summary>
    /// Rereads the whole of row nRow, whatever column changed, and copies it onto the list entry
    /// with the same name, searching the first min(row count, list size) entries. The layout
    /// matches on_record_add_row except that column 13, the guild name, is skipped, so guildname is
    /// not refreshed here. One callback follows.
    /// </summary>
    public override void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        int row = nRow;
        int sum = mPlayer.GetRecordRows(recordName);
        if (row < 0)
        {
            return;
        }

        string targetID = string.Empty;
        string targetName = string.Empty;
        int level = 1;
        int country = 1;
        int job = 1;
        int sex = 1;
        int power = 0;
        int online = 1;
        int duty = 0;
        int hp = 0;
        int maxHp = 0;

        int _nCol = 0;

        mPlayer.QueryRecordString(recordName, row, _nCol++, ref targetID);
        mPlayer.QueryRecordStringW(recordName, row, _nCol++, ref targetName);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref level);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref country);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref job);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref sex);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref power);
        _nCol++;
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref duty);
        _nCol += 3;
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref hp);
        _nCol++;
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref maxHp);
        _nCol += 3;
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref online);

        for (int i = 0, size = Mathf.Min(sum, mList.Count); i < size; ++i)
        {
            TeamItemData member = mList[i] as TeamItemData;
            if (member.name == targetName)
            {
                member.name = targetName;
                member.level = level;
                member.country = country;
                member.job = job;
                member.sex = sex;
                member.power = power;
                member.online = online;
                member.duty = duty;
                member.myself = targetName.Equals(roleName) ? 1 : 0;
                member.hp = hp;
                member.maxHp = maxHp;
            }
        }

        if (mCallMothed != null)
        {
            mCallMothed(this);
        }
    }
}

/// <summary>
/// Binds to the "nearby_team_rec" record. Each entry gets online fixed at 1 and myself 0, so rows
/// are never dimmed and are never treated as the player's own.
/// </summary>
internal class TeamNearbyRecord : BasicRec
{
    public TeamNearbyRecord(DelegateFunction callFunction, int type)
        : base("nearby_team_rec", callFunction, type)
    {
    }

    /// <summary>
    /// Column layout: 0 social type, 1 id, 2 name, 3 level, 4 nation, 5 job, 6 sex, 7 relation, 9
    /// duty, and for the TeamNearby type also 12 guild name. Rows are appended, with one callback
    /// after the batch.
    /// </summary>
    public override void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        int row = nRow;
        int sum = mPlayer.GetRecordRows(recordName);
        for (int i = 0; i < nRows; ++i)
        {
            row = nRow + i;
            if (row < 0 || row > sum)
            {
                continue;
            }

            int nSocialType = 0;
            string targetID = string.Empty;
            string targetName = string.Empty;
            string guildname = string.Empty;

            int level = 1;
            int country = 1;
            int job = 1;
            int sex = 1;
            int relation = 0;
            int online = 1;
            int duty = 0;

            int _nCol = 0;
            mPlayer.QueryRecordInt(recordName, row, _nCol++, ref nSocialType);
            mPlayer.QueryRecordString(recordName, row, _nCol++, ref targetID);
            mPlayer.QueryRecordStringW(recordName, row, _nCol++, ref targetName);
            mPlayer.QueryRecordInt(recordName, row, _nCol++, ref level);
            mPlayer.QueryRecordInt(recordName, row, _nCol++, ref country);
            mPlayer.QueryRecordInt(recordName, row, _nCol++, ref job);
            mPlayer.QueryRecordInt(recordName, row, _nCol++, ref sex);
            mPlayer.QueryRecordInt(recordName, row, _nCol++, ref relation);
            _nCol++;
            mPlayer.QueryRecordInt(recordName, row, _nCol++, ref duty);
            if (type == (int)TeamPanel.Type.TeamNearby)
            {
                _nCol += 2;
                mPlayer.QueryRecordStringW(recordName, row, _nCol++, ref guildname);
            }

            int myself = 0;

            // relation is passed in the power position, so the power label in OnGridChange shows
            // the relation value for these rows.
            TeamItemData info = new TeamItemData(targetID, targetName, country, level, job, sex, relation, type, online, duty, myself, 0, 0, guildname);
            mList.Add(info);
        }

        if (mCallMothed != null)
        {
            mCallMothed(this);
        }
    }

    public override void on_record_grid(string strRecordName, int nCount)
    {
    }

    /// <summary>
    /// Rereads row nRow with the same columns as on_record_add_row but without the guild name. The
    /// result is copied onto the entry with the same name, and online is reset to 1; one callback
    /// follows.
    /// </summary>
    public override void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        int row = nRow;
        int sum = mPlayer.GetRecordRows(recordName);
        if (row < 0)
        {
            return;
        }

        int nSocialType = 0;
        string targetID = string.Empty;
        string targetName = string.Empty;
        int level = 1;
        int country = 1;
        int job = 1;
        int sex = 1;
        int relation = 0;
        int online = 1;
        int duty = 0;

        int _nCol = 0;
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref nSocialType);
        mPlayer.QueryRecordString(recordName, row, _nCol++, ref targetID);
        mPlayer.QueryRecordStringW(recordName, row, _nCol++, ref targetName);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref level);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref country);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref job);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref sex);
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref relation);
        _nCol++;
        mPlayer.QueryRecordInt(recordName, row, _nCol++, ref duty);

        for (int i = 0, size = Mathf.Min(sum, mList.Count); i < size; ++i)
        {
            TeamItemData member = mList[i] as TeamItemData;
            if (member.name == targetName)
            {
                member.name = targetName;
                member.level = level;
                member.country = country;
                member.job = job;
                member.sex = sex;
                member.power = relation;
                member.online = online;
                member.duty = duty;
            }
        }

        if (mCallMothed != null)
        {
            mCallMothed(this);
        }
    }
}
