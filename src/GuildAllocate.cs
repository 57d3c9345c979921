/*
 * Drives the grouping tab of a cross-guild panel. It shows a pre-member list and a fixed-size join
 * list, a lock control, a call button and a chat input that can post to a flow-screen panel. Init
 * must run first, because OnStart resolves every widget from the prefab and binds both grids.
 * Refresh then registers the GuildCrossManager callbacks, builds both lists from
 * GuildCrossGameData and starts a 10-second re-query timer. Server pushes arrive through those
 * callbacks and edit prelist and joinlist in place. JustHide and OnDispose remove the same
 * callbacks and timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildAllocate : IGuildCrossPanelTab
{
    /// <summary>
    /// Members shown in the pre-member grid, in the order they came from the shared data. After a
    /// member leaves the join list it is re-sorted by descending battle value.
    /// </summary>
    List<object> prelist = new List<object>();
    /// <summary>
    /// Join slots shown in the member grid. RefreshMain pads this list with placeholder entries up
    /// to JoinCount. Later edits swap a placeholder for a member, or a member for a new
    /// placeholder, so the slot count stays the same.
    /// </summary>
    List<object> joinlist = new List<object>();
    /// <summary>
    /// Number of join slots. It is the padding target in RefreshMain and the denominator of the
    /// "joined/total" label.
    /// </summary>
    int JoinCount = 20;
    GameObject m_prefab;

    /// <summary>
    /// Filled in OnStart with the five ListBtn children. OnClick tests membership here so those
    /// buttons fall into their own branch.
    /// </summary>
    List<GameObject> allocateTransList = new List<GameObject>();

    UIGrid groupPageGrid;
    UIGrid groupMemberGrid;

    GameObject lockBtn;
    UILabel mlockTips;
    UILabel mLockName;
    UILabel mUnLock;
    UISprite lockSprite;

    GameObject allocateMatchTips;
    GameObject coverCollider;
    GameObject callBtn;

    GameObject mflowScreenBtn;
    UISprite mflowsprite;
    UILabel mflowlab;
    bool openflow = false;

    GameObject shineSprite;
    /// <summary>
    /// Key of the countdown timer that OnActiveBtnChangeCallBack restarts. JustHide and OnDispose
    /// destroy it.
    /// </summary>
    string periodTimerKey = "periodTimerx";
    GameObject mInputBtn;
    SymbolInput mInput;
    /// <summary>
    /// Overwritten in OnStart from the "FlowScreenMaxInputLimit" config entry. SendChat rejects
    /// longer messages, and AddSymbol uses twice this value as its budget.
    /// </summary>
    int MaxInputLimit = 25;
    UILabel PreMemberCount;
    UILabel mJoinMemberList;
    UILabel mPreBattaleTime;
    GameObject SymbolBtn;
    UIScrollView mScrollView;
    UIPanel mSymbolback;
    /// <summary>
    /// The button that last sent a chat successfully. SendChat uses it to share the cooldown
    /// between the Enter-submit path and the send button.
    /// </summary>
    GameObject lastclick;
    UIPanel mSymbolScroll;
    /// <summary>
    /// Cooldown in seconds handed to ButtonCoolTimerManager.Click for each chat send.
    /// </summary>
    int GuildTime = 5;
    /// <summary>
    /// Stores the tab's root object. A null root is only logged, so a later Init would fail on the
    /// first child lookup.
    /// </summary>
    public GuildAllocate(GameObject go)
    {
        if (go == null)
        {
            LogSystem.Log("GuildAllocate GameObject is null,please check GuildCrossPanel prefab!");
        }
        m_prefab = go; 
    }

    /// <summary>
    /// Setting this pushes the value to an open FlowScreenPanel. It also switches the checkbox
    /// sprite and label, which keeps the button and the panel in step.
    /// </summary>
    private bool mOpenFlow
    {
        set
        {
            openflow = value;
            if (GUIManager.HasView<FlowScreenPanel>())
            {
                GUIManager.CallViewFunc<FlowScreenPanel>((view, args) =>
                {
                    var panel = view as FlowScreenPanel;
                    panel.Open = openflow;
                });
            }
            mflowsprite.spriteName = openflow ? "checkBox2" : "checkBox1";
            mflowlab.text = TextManager.GetUIString(openflow ? "UILeagueWar41" : "UILeagueWar40");
        }
        get { return openflow; }
    }
    /// <summary>
    /// Must be called once before Refresh, since Refresh and every handler use the widgets and
    /// grids resolved in OnStart.
    /// </summary>
    public void Init()
    {
        OnStart();
    }
    /// <summary>
    /// Resolves all child widgets by path from m_prefab, wires the input, grids and symbol buttons,
    /// and opens the flow screen with the toggle on.
    /// </summary>
    void OnStart()
    {
        MaxInputLimit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("FlowScreenMaxInputLimit"), 0);
        allocateMatchTips = IView.GetChild("MemberTips", m_prefab);
        GameObject lineBtn = IView.GetChild("MemberTips/BgFrame/ListBtn1", m_prefab);
        allocateTransList.Add(lineBtn);
        lineBtn = IView.GetChild("MemberTips/BgFrame/ListBtn2", m_prefab);
        allocateTransList.Add(lineBtn);
        lineBtn = IView.GetChild("MemberTips/BgFrame/ListBtn3", m_prefab);
        allocateTransList.Add(lineBtn);
        lineBtn = IView.GetChild("MemberTips/BgFrame/ListBtn4", m_prefab);
        allocateTransList.Add(lineBtn);
        lineBtn = IView.GetChild("MemberTips/BgFrame/ListBtn5", m_prefab);
        allocateTransList.Add(lineBtn);
        coverCollider = IView.GetChild("MemberTips/BgFrame", m_prefab);
        callBtn = IView.GetChild("CallBtn", m_prefab);

        mflowScreenBtn = IView.GetChild("DanBtn", m_prefab);
        mflowsprite = IView.GetChild<UISprite>("DanBtn", m_prefab);
        mflowlab = IView.GetChild<UILabel>("DanBtn/Label", m_prefab);
        shineSprite = IView.GetChild("ShineSprite", m_prefab);
        PreMemberCount = IView.GetChild<UILabel>("Groups/PreMemberList", m_prefab);
        SymbolBtn = IView.GetChild("InfoTips/SymbolBtn", m_prefab);
        mSymbolback = IView.GetChild<UIPanel>("Symbolback", m_prefab);
        mSymbolScroll = IView.GetChild<UIPanel>("Symbolback/SymbolScroll", m_prefab);
        
        mScrollView = IView.GetChild<UIScrollView>("Groups/UIScrollview", m_prefab);
        mJoinMemberList = IView.GetChild<UILabel>("Members/JoinMemberList", m_prefab);
        mPreBattaleTime = IView.GetChild<UILabel>("Members/PreBattaleTime", m_prefab);
        shineSprite.SetActive(false);
        callBtn.SetActive(false);
        lockBtn = IView.GetChild("LockPart", m_prefab);
        mLockName = IView.GetChild<UILabel>("LockPart/Label", m_prefab);
        mlockTips = IView.GetChild<UILabel>("LockPart/Label1", m_prefab);
        mUnLock = IView.GetChild<UILabel>("LockPart/Label2", m_prefab);
        lockSprite = IView.GetChild<UISprite>("LockPart", m_prefab);

        groupPageGrid = IView.GetChild<UIGrid>("Groups/UIScrollview/Grid", m_prefab);

        mInputBtn = IView.GetChild("InfoTips/InputBtn", m_prefab);
        mInput = IView.GetChild<SymbolInput>("InfoTips/Input", m_prefab);
        // Pressing submit in the input sends through the input's own GameObject. The send button
        // passes mInputBtn, so SendChat sees the two as different senders.
        mInput.onSubmit.Add(new EventDelegate( () =>
        {
            SendChat(mInput.gameObject);
        }));

        // The page grid renders prelist through UpdatePageGrid. The member grid below renders
        // joinlist through UpdateMemberGrid. Each binds its click handler before StartCustom.
        groupPageGrid.BindCustomCallBack(UpdatePageGrid);
        groupPageGrid.fnonClickSubItem = ClickPageItem;
        groupPageGrid.StartCustom();

        groupMemberGrid = IView.GetChild<UIGrid>("Members/UIScrollview/Grid", m_prefab);
        groupMemberGrid.BindCustomCallBack(UpdateMemberGrid);
        groupMemberGrid.fnonClickSubItem = ClickMemberItem;
        groupMemberGrid.StartCustom();
        // Every child of the symbol scroll becomes a clickable symbol. The child's GameObject name
        // is the text that AddSymbol inserts.
        for (int i = 0; i < mSymbolScroll.transform.childCount; i++) 
        {
            UIEventListener.Get(mSymbolScroll.transform.GetChild(i).gameObject).onClick = OnSelectSymbolClick;
        }
        // The flow screen panel is created here if absent, so the mOpenFlow assignment after it
        // can reach the panel.
        if(!GUIManager.HasView<FlowScreenPanel>())
        {
            GUIManager.ShowView<FlowScreenPanel>();
        }
        mOpenFlow = true;
    }
    /// <summary>
    /// Closes the symbol picker first, then appends the clicked child's name to the input.
    /// </summary>
    private void OnSelectSymbolClick(GameObject go) 
    {
        SetSymbolVisibel(false);
        AddSymbol(go.name);
    }
    private void SetSymbolVisibel(bool value)
    {
        mSymbolback.gameObject.SetActive(value);
    }
    /// <summary>
    /// Compares lengths after NGUIText.StripSymbols, adds 10 more, and checks the total against
    /// twice MaxInputLimit. With a limit of 25 the budget is 50. Stripped input 30 plus symbol 5
    /// plus 10 gives 45, so the symbol is added. Input 36 gives 51, so it is ignored. SendChat
    /// still checks the raw length against MaxInputLimit.
    /// </summary>
    private void AddSymbol(string p)
    {
        int inputLength = NGUIText.StripSymbols(mInput.value).Length;
        int symbolLength = NGUIText.StripSymbols(p).Length;
        if (inputLength + symbolLength + 10 < MaxInputLimit * 2) 
        {
            mInput.value += p;
        }
    }
    /// <summary>
    /// Routes every click on the tab by comparing the sender with the stored widgets. The first
    /// matching branch wins.
    /// </summary>
    public void OnClick(GameObject sender, System.Object param)
    {
        if (sender.Equals(lockBtn))
        {
            CRoleObject mRole = ObjectManager.mRole;
            String lockedpeoplename = GuildCrossGameData.Instance().lockPeopleName;
            // A non-empty lock name means someone holds the lock. Only that holder may send the
            // lock command, with 0 as its second value. Anyone else sees a message naming the
            // holder.
            if (!string.IsNullOrEmpty(lockedpeoplename))
            {
                if (mRole != null)
                {
                    if (lockedpeoplename.Equals(mRole.Name))
                    {
                        // After the lock command, command 4 re-requests the member list so the
                        // view picks up the new lock state.
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 6, 0 });
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 4});
                    }
                    else
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("sys_cross_match_0004", lockedpeoplename));
                    }
                }
          
            }
            else
            {
                // With no holder, guild positions 0 and 1 may take the lock. The command carries 1
                // as its second value and is followed by the same member-list request.
                if (mRole.miGuildPosition == 0 || mRole.miGuildPosition == 1)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 6, 1 });
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 4});
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UILeagueWar54"));
                }
            }
        }
        else if (sender.Equals(coverCollider))
        {
            allocateMatchTips.SetActive(false);
        }
        else if (sender.Equals(callBtn))
        {
            if (!GUIManager.HasView("GuildFriendListPanel"))
            {
                GUIManager.ShowView("GuildFriendListPanel", null);
            }
        }
        else if (sender.Equals(mflowScreenBtn))
        {
            mOpenFlow = !mOpenFlow;
        }
        else if (allocateTransList.Contains(sender))
        {
        }
        else if (sender.Equals(mInputBtn))
        {
            SendChat(mInputBtn);
        }
        else if(sender == SymbolBtn.gameObject)
        {
            // Toggles the symbol picker. Both its panels are placed one and two depth levels above
            // the member scroll view so they draw over it.
            SetSymbolVisibel(!mSymbolback.gameObject.activeSelf);
            mSymbolback.depth = mScrollView.panel.depth + 1;
            mSymbolScroll.depth = mScrollView.panel.depth + 2;
        }
    }
    /// <summary>
    /// Shows content in red as an OK-style prompt. It takes a pooled PromptType and creates the
    /// SystemText view when missing, so OnCallText has a view to receive the data.
    /// </summary>
    private void ShowTimeOut(string content)
    {
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);

        data.top = false;
        data.title = TextManager.GetUIString("UI50022");
        data.content = LabelTool.RedString(content);
        data.style = PromptType.Style.OK;

        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }

        GUIManager.CallViewFunc<SystemText>(OnCallText, data);
    }
    /// <summary>
    /// Adds the prompt only when exactly one PromptType argument is passed and the view is a
    /// SystemText. Any other input returns without effect.
    /// </summary>
    static void OnCallText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        var data = args[0] as PromptType;
        if (data == null)
        {
            return;
        }
        var st = view as SystemText;
        if (st != null)
        {
            st.AddText(data);
        }
    }
    /// <summary>
    /// Sends the input text as a chat message once per cooldown. Empty text is ignored. Text longer
    /// than MaxInputLimit only shows a warning and keeps the input.
    /// </summary>
    private void SendChat(GameObject go)
    {
        string utf16Str = mInput.value;
        if (string.IsNullOrEmpty(utf16Str))
        {
            return;
        }
        if (utf16Str.Length > MaxInputLimit)
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_04"));
            return;
        }
        // With the flow toggle on, the panel is reopened if it has been closed, so the sent line
        // can appear there.
        if (mOpenFlow && !GUIManager.HasView<FlowScreenPanel>())
        {
            GUIManager.ShowView<FlowScreenPanel>();
        }
        // When the sender differs from the last successful sender, the remaining cooldown of that
        // previous button is checked first. This stops a switch between Enter and the send button
        // from skipping the wait.
        if (lastclick != go)
        {
            int overTime = (int)Instance.Get<ButtonCoolTimerManager>().GetLeftTime(lastclick);
            if (overTime <= 0)
            {
                if (Instance.Get<ButtonCoolTimerManager>().Click(go, GuildTime))
                {
                    // The payload is the values 4 and 0 followed by the text as a wide string. The
                    // input is cleared and the sender remembered only when Click accepts the
                    // press.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, new object[] { 4, 0, WideString.ToWideString(utf16Str) });
                    mInput.value = string.Empty;
                    lastclick = go;
                }
            }
            else
            {
                ShowTimeOut(string.Format(TextManager.GetSysString("sys_chat_to_frequently"), overTime));
            }
        }
        else
        {
            // Same sender as last time: Click decides alone. When it refuses, the remaining
            // seconds of this button are shown in the too-frequent prompt.
            if (Instance.Get<ButtonCoolTimerManager>().Click(go, GuildTime))
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, new object[] { 4, 0, WideString.ToWideString(utf16Str) });
                mInput.value = string.Empty;
                lastclick = go;
            }
            else
            {
                int overTime = (int)Instance.Get<ButtonCoolTimerManager>().GetLeftTime(go);
                ShowTimeOut(string.Format(TextManager.GetSysString("sys_chat_to_frequently"), overTime));
            }
        }
    }
    /// <summary>
    /// Shows the tab and requests the member list with command 4. It then registers the six
    /// GuildCrossManager callbacks and draws the current state from cached data. JustHide and
    /// OnDispose undo these registrations.
    /// </summary>
    public void Refresh()
    {
        allocateMatchTips.SetActive(false);
        m_prefab.SetActive(true);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 4});

        GuildCrossManager.crossCallResultCallBack.AppendCalls(OnSyncCallResultCallback);
        GuildCrossManager.crossIsLockAdjust.AppendCalls(OnCrossIsLockAdjust);
        GuildCrossManager.crossStatePushCallBack.AppendCalls(OnMatchStatePush);
        GuildCrossManager.crossLeagueQueryMemberInfoCallBack.AppendCalls(OnReqMemberDataCallback);
        GuildCrossManager.crossLeagueMemberChangeCallBack.AppendCalls(OnMemberListChangeCallBack);
        GuildCrossManager.crossLeagueActiveBtnChangeCallBack.AppendCalls(OnActiveBtnChangeCallBack);
        
        ShowRightsPart();
        ShowLockPart();
        ShowGroups();
        RefreshMain();
        // Re-requests the member list every 10 seconds. The reply reaches OnReqMemberDataCallback,
        // which rebuilds both lists.
        TimerManager.AddTimerRepeat("RefreshList", 10.0f, RefreshListTimer);
    }

    void RefreshListTimer()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 4});
    }
    public GuildCrossPanel.GuildCrossTabKey GetTabType
    {
        get
        {
            return GuildCrossPanel.GuildCrossTabKey.Grouping;
        }
    }
    /// <summary>
    /// Hides the tab and detaches the callbacks and both timers added by Refresh. The widgets stay
    /// bound, so a later Refresh can reuse them.
    /// </summary>
    public void JustHide()
    {
        m_prefab.SetActive(false);
        GuildCrossManager.crossCallResultCallBack.RemoveCalls(OnSyncCallResultCallback);
        GuildCrossManager.crossIsLockAdjust.RemoveCalls(OnCrossIsLockAdjust);
        GuildCrossManager.crossStatePushCallBack.RemoveCalls(OnMatchStatePush);
        GuildCrossManager.crossLeagueQueryMemberInfoCallBack.RemoveCalls(OnReqMemberDataCallback);
        GuildCrossManager.crossLeagueMemberChangeCallBack.RemoveCalls(OnMemberListChangeCallBack);
        GuildCrossManager.crossLeagueActiveBtnChangeCallBack.RemoveCalls(OnActiveBtnChangeCallBack);
        TimerManager.DestroyTimer(periodTimerKey);
        TimerManager.DestroyTimer("RefreshList");
    }
    /// <summary>
    /// Does what JustHide does, then releases widget references, clears both grids and closes the
    /// flow screen panel. The tab cannot be refreshed afterwards.
    /// </summary>
    public void OnDispose()
    {
        GuildCrossManager.crossCallResultCallBack.RemoveCalls(OnSyncCallResultCallback);
        GuildCrossManager.crossIsLockAdjust.RemoveCalls(OnCrossIsLockAdjust);
        GuildCrossManager.crossStatePushCallBack.RemoveCalls(OnMatchStatePush);
        GuildCrossManager.crossLeagueQueryMemberInfoCallBack.RemoveCalls(OnReqMemberDataCallback);
        GuildCrossManager.crossLeagueMemberChangeCallBack.RemoveCalls(OnMemberListChangeCallBack);
        GuildCrossManager.crossLeagueActiveBtnChangeCallBack.RemoveCalls(OnActiveBtnChangeCallBack);
        TimerManager.DestroyTimer(periodTimerKey);
        TimerManager.DestroyTimer("RefreshList");
        lockBtn = null;
        mlockTips = null;
        mLockName = null;
        mUnLock = null;
        lockSprite = null;
        shineSprite = null;
        PreMemberCount = null;
        mJoinMemberList = null;
        mPreBattaleTime = null;

        groupPageGrid.ClearCustomGrid();
        groupPageGrid = null;
        groupMemberGrid.ClearCustomGrid();
        groupMemberGrid = null;
        if (GUIManager.HasView<FlowScreenPanel>())
        {
            GUIManager.DestroyView<FlowScreenPanel>();
        }
    }

    /// <summary>
    /// Renders one pre-member row. It returns early when the item, its scripts or its data are
    /// missing or not MemberData. The script slots are read in a fixed order: profession, name,
    /// level, place, battle, title background.
    /// </summary>
    void UpdatePageGrid(UIGridItem item)
    {
        if ((item == null) || item.mScripts == null || item.oData == null)
        {
            return;
        }
        GuildCrossGameData.MemberData oitem = item.oData as GuildCrossGameData.MemberData;
        if (oitem == null)
        {
            return;
        }
        UISprite m_sprite_profession = item.mScripts[0] as UISprite;
        UILabel m_label_name = item.mScripts[1] as UILabel;
        UILabel m_label_rank_value = item.mScripts[2] as UILabel;
        UILabel m_label_place = item.mScripts[3] as UILabel;
        UINumLabel m_label_battle = item.mScripts[4] as UINumLabel;
        UISprite mTitleBg = item.mScripts[5] as UISprite;
        mTitleBg.gameObject.SetActive(false);
        m_label_place.gameObject.SetActive(false);
        // The sprite name is "pic_" followed by a number. When sex is 1 the number is job*2-1,
        // otherwise it is job*2. For job 3 that gives "pic_5" or "pic_6".
        m_sprite_profession.spriteName = UtilTools.StringBuilder("pic_", (oitem.sex == 1) ? oitem.job * 2 - 1 : oitem.job * 2);
        m_label_name.text = oitem.playername;
        m_label_rank_value.text = LabelTool.YellowString(TextManager.GetString("UICrossMatch016", oitem.level));
        m_label_battle.WriteConstomNumText(oitem.battle.ToString(), "zdl", string.Empty);
        m_label_battle.transform.FindChild("Sprite").gameObject.SetActive(true);
    }

    /// <summary>
    /// Clicking a pre-member moves them toward the join list at once, with no confirmation. The
    /// command is 5, then the wide-string name, then 0. It is sent only when bCanMove passes and
    /// the state is 6.
    /// </summary>
    void ClickPageItem(UIGridItem oItem, GameObject go)
    {
        GuildCrossGameData.MemberData groupData = (GuildCrossGameData.MemberData)oItem.oData;
        if (groupData == null ||  groupData.isemepty)
        {
            return;
        }
        if (bCanMove())
        {
            var leaguedate = GuildCrossGameData.Instance().crossleagueData;
            if (leaguedate.btnstate == 6)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 5, WideString.ToWideString(groupData.playername), 0 });
            }
        }
    }
    /// <summary>
    /// Returns true only when a role exists, the button state is 6, the role's guild position is 0
    /// or 1, and the role holds the lock. States 3 and 4 and each refusal under state 6 show a
    /// message. State 7, any other state, and a missing role return false silently.
    /// </summary>
    bool bCanMove()
    {
        String lockedpeoplename = GuildCrossGameData.Instance().lockPeopleName;
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole != null)
        {

            GuildCrossGameData.CrossLeagueMatchData leaguedate = GuildCrossGameData.Instance().crossleagueData;

            if (leaguedate.btnstate == 3 || leaguedate.btnstate == 4)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UICrossMatch087"));
                return false;
            }
            if (leaguedate.btnstate == 7)
            {
                return false;
            }
            if (leaguedate.btnstate == 6)
            {
                if (mRole.miGuildPosition == 0 || mRole.miGuildPosition == 1)
                {
                    if (!string.IsNullOrEmpty(lockedpeoplename))
                    {
                        if (lockedpeoplename.Equals(mRole.Name))
                        {
                            return true;
                        }
                        else
                        {
                            SystemText.ShowNoneSystemText(TextManager.GetString("sys_cross_match_0004", lockedpeoplename));
                            return false;
                        }
                    }
                    else
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetUIString("UILeagueWar55"));
                        return false;
                    }
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UILeagueWar54"));
                    return false;
                }
            }
        }
        return false;

    }
    /// <summary>
    /// Renders one join slot. A placeholder hides every sub-widget so the slot shows as empty. A
    /// member turns its widgets back on, since the same item can hold either kind across updates.
    /// </summary>
    void UpdateMemberGrid(UIGridItem item)
    {
        if ((item == null) || item.mScripts == null || item.oData == null)
        {
            return;
        }
        GuildCrossGameData.MemberData oitem = item.oData as GuildCrossGameData.MemberData;
        if (oitem == null)
        {
            return;
        }
        UISprite m_sprite_profession = item.mScripts[0] as UISprite;
        UILabel m_label_name = item.mScripts[1] as UILabel;
        UILabel m_label_rank_value = item.mScripts[2] as UILabel;
        UILabel m_label_place = item.mScripts[3] as UILabel;
        UINumLabel m_label_battle = item.mScripts[4] as UINumLabel;
        UISprite mTitleBg = item.mScripts[5] as UISprite;
        if (oitem.isemepty)
        {
            m_sprite_profession.gameObject.SetActive(false);
            m_label_name.gameObject.SetActive(false);
            m_label_rank_value.gameObject.SetActive(false); 
            m_label_place.gameObject.SetActive(false);
            m_label_battle.gameObject.SetActive(false);
            mTitleBg.gameObject.SetActive(false);
        }
        else
        {
            m_sprite_profession.gameObject.SetActive(true);
            m_label_name.gameObject.SetActive(true);
            m_label_rank_value.gameObject.SetActive(true);
            m_label_battle.gameObject.SetActive(true);
            mTitleBg.gameObject.SetActive(false);
            m_sprite_profession.spriteName = UtilTools.StringBuilder("pic_",(oitem.sex == 1) ? oitem.job * 2 - 1 : oitem.job * 2);
            m_label_name.text = oitem.playername;
            m_label_rank_value.text = LabelTool.YellowString(TextManager.GetString("UICrossMatch016", oitem.level));
            m_label_battle.WriteConstomNumText(oitem.battle.ToString(), "zdl", string.Empty);
            m_label_battle.transform.FindChild("Sprite").gameObject.SetActive(true);
        }     
    }
    /// <summary>
    /// Removing a joined member asks for confirmation first. Only the OK callback sends command 5
    /// with the name and 1. An open SystemPrompt is destroyed first so the new prompt replaces it.
    /// </summary>
    void ClickMemberItem(UIGridItem oItem, GameObject go)
    {
        GuildCrossGameData.MemberData groupData = (GuildCrossGameData.MemberData)oItem.oData;
        if (groupData == null || groupData.isemepty)
        {
            return;
        }
        if (bCanMove())
        {
            var leaguedate = GuildCrossGameData.Instance().crossleagueData;
            if (leaguedate.btnstate == 6)
            {
                String str = string.Empty;

                str = string.Format(TextManager.GetUIString("UILeagueWar59"), groupData.playername);
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI00031");
                data.content = str;
                data.style = PromptType.Style.CANCEL;

                data.callback_ok = (t) =>
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, new object[] { 5,WideString.ToWideString(groupData.playername), 1 });
                };

                if (GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                GUIManager.ShowView<SystemPrompt>(data);
                        
            }
        }      
    }
    /// <summary>
    /// Draws both grids from the cached member data through the same path as a server reply.
    /// </summary>
    void ShowGroups()
    {
        OnReqMemberDataCallback();
    }
    void ShowGroupMembers()
    {
       
    }
    /// <summary>
    /// Hides the lock control when the role's guild position number is greater than the threshold
    /// from GuildCrossConst 8. Otherwise the control shows only in state 6, in locked or unlocked
    /// form depending on whether anyone holds the lock.
    /// </summary>
    void ShowLockPart()
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole != null)
        {
            int position = GuildCrossData.GetGuildCrossConst(8);
            if (mRole.miGuildPosition > position)
            {
                lockBtn.SetActive(false);
                return;
            }
            var leaguedate = GuildCrossGameData.Instance().crossleagueData;
            if (leaguedate.btnstate == 6)
            {
                lockBtn.SetActive(true);
                SetLockState(string.IsNullOrEmpty(GuildCrossGameData.Instance().lockPeopleName));
                lockSprite.MakePixelPerfect();
            }
            else
            {
                lockBtn.SetActive(false);
            }

        }
    }

    /// <summary>
    /// bopen is true when nobody holds the lock. It then shows the unlock label and clears the
    /// name. Otherwise it shows the tips label and the holder's name in yellow.
    /// </summary>
    private void SetLockState(bool bopen)
    {
        lockSprite.spriteName = bopen ? "tongyongsuo" : "kai2";
        mlockTips.gameObject.SetActive(!bopen);
        mUnLock.gameObject.SetActive(bopen);
        mLockName.text = bopen ? string.Empty : LabelTool.YellowString(GuildCrossGameData.Instance().lockPeopleName);
    }

    /// <summary>
    /// Shows the call button under the same position threshold and state-6 rule as the lock
    /// control.
    /// </summary>
    void ShowRightsPart()
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole != null)
        {
            int position = GuildCrossData.GetGuildCrossConst(8);
            if (mRole.miGuildPosition > position)
            {
                callBtn.SetActive(false);
                return;
            }
            var leaguedate = GuildCrossGameData.Instance().crossleagueData;
            if (leaguedate.btnstate == 6)
            {
                callBtn.SetActive(true);
            }
            else
            {
                callBtn.SetActive(false);
            }

        }
    }
    /// <summary>
    /// Puts a member into the first placeholder slot, unless they are already in joinlist.
    /// Inserting at the placeholder's index and then removing the placeholder keeps the slot count.
    /// For example, with members in slots 0 to 2 the placeholder is at 3. After the insert it sits
    /// at 4, and after the removal the list holds 20 again.
    /// </summary>
    void OnSyncCallResultCallback(params object[] args)
    {
        GuildCrossGameData.MemberData data = (GuildCrossGameData.MemberData)args[0];
        if (data != null)
        {
            if (!joinlist.Contains(data))
            {
                int pos = -1;
                var emptydata = GetEmptyJoinData(ref  pos);
                if (emptydata != null && pos > -1 && pos < joinlist.Count)
                {
                    joinlist.Insert(pos, data);
                    joinlist.Remove(emptydata);
                    groupMemberGrid.UpdateCustomDataListAll(joinlist);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first placeholder in joinlist and sets pos to its index. When there is none it
    /// returns null and leaves pos as the caller passed it.
    /// </summary>
    GuildCrossGameData.MemberData GetEmptyJoinData(ref int pos)
    {
        GuildCrossGameData.MemberData data = null;
        for (int i = 0; i < joinlist.Count; i++)
        {
            data = (GuildCrossGameData.MemberData)joinlist[i];
            if (data.isemepty)
            {
                pos = i;
                return data;
            }
        }
        return null;
    }
    /// <summary>
    /// Builds a placeholder slot. isemepty is the flag the code tests. The other fields are set to
    /// -1 or empty.
    /// </summary>
    GuildCrossGameData.MemberData GetEmptyMemberData()
    {
        GuildCrossGameData.MemberData emptydata = new GuildCrossGameData.MemberData();
        emptydata.isemepty = true;
        emptydata.battle = -1;
        emptydata.job = -1;
        emptydata.level = -1;
        emptydata.playername = string.Empty;
        emptydata.sex = -1;
        return emptydata;
    }
    /// <summary>
    /// The lock holder changed, so only the lock control is redrawn.
    /// </summary>
    void OnCrossIsLockAdjust(params object[] args)
    {
        ShowLockPart();
    }
    void OnMatchStatePush(params object[] args)
    {
        ShowLockPart();
        ShowRightsPart();
    }
    /// <summary>
    /// Destroys the running countdown first so only one exists, then starts a new one for the
    /// current state. States 3 and 4 use phase 0, state 6 uses phase 1 and state 7 uses phase 2.
    /// The phase goes to PeriodTimerCount as its argument. A non-positive time, or any other state,
    /// clears the label instead.
    /// </summary>
    void OnActiveBtnChangeCallBack(params object[] args)
    {
        var leaguedate = GuildCrossGameData.Instance().crossleagueData;
        TimerManager.DestroyTimer(periodTimerKey);
        long time = GuildCrossGameData.Instance().crossleagueData.time;
          
        if (leaguedate.btnstate == 3 || leaguedate.btnstate == 4)
        {
            if (time > 0)
            {
                TimerManager.AddTimerCount(periodTimerKey, time, PeriodTimerCount, 0);
            }
            else
            {
                mPreBattaleTime.text = string.Empty;
            }
            
            // The lock and call controls are redrawn for states 3, 6 and 7, but not for state 4.
            if (leaguedate.btnstate == 3)
            {
                ShowLockPart();
                ShowRightsPart();
            }
        }
        else if (leaguedate.btnstate == 6)
        {
            if (time > 0)
            {
                TimerManager.AddTimerCount(periodTimerKey, time, PeriodTimerCount, 1);
            }
            else
            {
                mPreBattaleTime.text = string.Empty;
            }
           
            ShowLockPart();
            ShowRightsPart();
        }
        else if (leaguedate.btnstate == 7)
        {
            if (time > 0)
            {
                TimerManager.AddTimerCount(periodTimerKey, time, PeriodTimerCount, 2);
            }
            else
            {
                mPreBattaleTime.text = string.Empty;
            }
            
            ShowLockPart();
            ShowRightsPart();
        }
        else
        {
            mPreBattaleTime.text = string.Empty;
        }
    }

    /// <summary>
    /// Applies a single move pushed by the server. args[0] is the player name and args[1] the
    /// direction. With 0 the player leaves prelist for the first placeholder, and only if both
    /// exist. With 1 the player leaves joinlist for prelist, and a new placeholder is appended to
    /// keep the slot count.
    /// </summary>
    void OnMemberListChangeCallBack(params object[] args)
    {
        string changename = (string)args[0];
        int bJoin = (int)args[1];
        if (bJoin == 0)
        {
            //receive
            GuildCrossGameData.MemberData prememberdata = null;
            for (int i = 0; i < prelist.Count; i++)
            {
                var candidate = (GuildCrossGameData.MemberData)prelist[i];
                if (candidate.playername.Equals(changename))
                {
                    prememberdata = candidate;
                    break;
                }
            }

            int pos = -1;
            var emptydata = GetEmptyJoinData(ref  pos);
            if (emptydata != null && prememberdata != null && pos > -1 && pos < joinlist.Count)
            {
                prelist.Remove(prememberdata);
                joinlist.Insert(pos, prememberdata);
                joinlist.Remove(emptydata);
            }
        }
        else if (bJoin == 1)
        {
            //send
            GuildCrossGameData.MemberData memberdata = null;
            for (int i = 0; i < joinlist.Count; i++)
            {
                var candidate = (GuildCrossGameData.MemberData)joinlist[i];
                if (candidate.playername.Equals(changename))
                {
                    memberdata = candidate;
                    break;
                }
            }
            if (memberdata != null)
            {
                joinlist.Remove(memberdata);
                joinlist.Add(GetEmptyMemberData());
                prelist.Add(memberdata);
            }

            // Orders prelist by battle value, highest first: entries with 1200 and 900 end up as
            // 1200, 900.
            prelist.Sort((f1, f2) =>
            {
                GuildCrossGameData.MemberData mem1 = f1 as GuildCrossGameData.MemberData;
                GuildCrossGameData.MemberData mem2 = f2 as GuildCrossGameData.MemberData;
                return mem2.battle.CompareTo(mem1.battle);
            });
        }
        else
        {
            LogSystem.LogWarning("Not in List");
        }
        // Here the pre-member count comes from prelist.Count. RefreshMain uses the server's
        // PreCount instead.
        PreMemberCount.text = string.Format(TextManager.GetUIString("UILeagueWar36"), prelist.Count);
        mJoinMemberList.text = string.Format(TextManager.GetUIString("UILeagueWar37"), UtilTools.StringBuilder(GetJoinMemberCount(), "/", JoinCount));
        groupPageGrid.UpdateCustomDataListAll(prelist);
        groupMemberGrid.UpdateCustomDataListAll(joinlist);
    }
    /// <summary>
    /// Counts non-placeholder slots for the "joined/total" label. For example, 7 members among 20
    /// slots reads "7/20".
    /// </summary>
    int GetJoinMemberCount()
    {
        if (joinlist == null || joinlist.Count == 0)
        {
            return 0;
        }
        int count = 0;
        GuildCrossGameData.MemberData data = null;
        for (int i = 0; i < joinlist.Count; i++)
        {
            data = (GuildCrossGameData.MemberData)joinlist[i];
            if (!data.isemepty)
            {
                count++;
            }
        }
        return count;
    }
    void OnReqMemberDataCallback(params object[] args)
    {
        RefreshMain();
    }
    /// <summary>
    /// Rebuilds both lists from GuildCrossGameData. joinlist is padded with placeholders until it
    /// holds JoinCount entries, so 7 members gain 13 placeholders. A list already at or above 20 is
    /// left as it is. It ends by restarting the countdown for the current state.
    /// </summary>
    private void RefreshMain()
    {
        GuildCrossGameData.CrossLeagueAllMemberData data = GuildCrossGameData.Instance().crossallmemberData;

        prelist.Clear();
        for (int i = 0; i < data.PreMemberData.Count; i++)
        {
            prelist.Add(data.PreMemberData[i]);
        }
        groupPageGrid.ClearCustomData();
        groupPageGrid.AddCustomDataList(prelist);

        joinlist.Clear();
        for (int i = 0; i < data.JoinMemberData.Count; i++)
        {
            joinlist.Add(data.JoinMemberData[i]);
        }
        while (joinlist.Count < JoinCount)
        {
            GuildCrossGameData.MemberData emptydate = GetEmptyMemberData();
            joinlist.Add(emptydate);
        }
        groupMemberGrid.ClearCustomData();
        groupMemberGrid.AddCustomDataList(joinlist);
        PreMemberCount.text = string.Format(TextManager.GetUIString("UILeagueWar36"),data.PreCount);
        mJoinMemberList.text = string.Format(TextManager.GetUIString("UILeagueWar37"), UtilTools.StringBuilder(GetJoinMemberCount(), "/", JoinCount));
        OnActiveBtnChangeCallBack();
    }

    /// <summary>
    /// Orders MemberData objects by battle value, highest first, the same order as the inline sort
    /// in OnMemberListChangeCallBack.
    /// </summary>
    static System.Comparison<object> tj = (f1, f2) =>
    {
        GuildCrossGameData.MemberData mem1 = f1 as GuildCrossGameData.MemberData;
        GuildCrossGameData.MemberData mem2 = f2 as GuildCrossGameData.MemberData;
        return mem2.battle.CompareTo(mem1.battle);
    };

    /// <summary>
    /// Called by the countdown timer with the remaining seconds in count and the phase in args[0].
    /// Each phase formats a different text with the time converted by ConvertSecsToMinute. An
    /// unknown phase clears the label.
    /// </summary>
    private void PeriodTimerCount(int count, params object[] args)
    {
        int phase = (int)args[0];
        if (phase == 0)
        {
            mPreBattaleTime.text = string.Format(TextManager.GetUIString("UILeagueWar56"), GameDefine.ConvertSecsToMinute(count));
        }
        else if (phase == 1)
        {
            mPreBattaleTime.text = string.Format(TextManager.GetUIString("UILeagueWar57"), GameDefine.ConvertSecsToMinute(count));
        }
        else if (phase == 2)
        {
            mPreBattaleTime.text = string.Format(TextManager.GetUIString("UILeagueWar82"), GameDefine.ConvertSecsToMinute(count));
        }
        else
        {
            mPreBattaleTime.text = string.Empty;
        }
    }
}
