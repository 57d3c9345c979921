/*
 * Hosts the rank window. A vertical tab bar picks one of nine RankMainView pages, three toggles
 * pick the scope index 0, 1 or 2, and a fourth toggle switches history. OnShow checks the player
 * data, caches nation and name, then InitData builds the tab labels, creates the pages keyed 0 to
 * 8 on one shared grid, hooks the toggle handlers and opens tab 0. OnHide removes the handlers,
 * clears the grid, calls OnExit on each page and drops them. Tabs 7 and 8 also send a custom
 * message and show the flower count taken from its reply in OnWeekFlowerData.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class RankPanel : IView
{
    UIButton m_closedBtn;   // 关闭按钮
    SingleSelectionButton m_VerticalTab;    // 标签
    public UIToggle m_ServerToggle; // 服务器选择bar
    public UIToggle m_QinToggle;    // 秦选择bar
    public UIToggle m_ChuToggle;    // 楚选择bar
    UIGrid m_grid;  // 滑动框
    public UIToggle m_Toggle;  // 历史记录
    public UILabel m_contryRankCount;   // 国家排行
    public UILabel m_serverRank_Count;  // 服务器排名
    UIWidget loading;   // 加载中...

    /// <summary>
    /// Write-only switch for the loading widget. True shows it, resets loadingTimer and starts the
    /// repeating "RankLoading" timer; false hides it and destroys that timer. If the widget was not
    /// found, neither happens.
    /// </summary>
    public bool Loading
    {
        set
        {
            if (loading == null)
                return;
            loading.gameObject.SetActive(value);
            if (value)
            {
                loadingTimer = 0;
                TimerManager.AddTimerRepeat("RankLoading", 0.5f, UpdateTimer);
            }
            else
            {
                TimerManager.DestroyTimer("RankLoading");
            }  
        }
    }

    UILabel mlbFlower_Send;                                 // 送花数量
    UILabel mlbFlower_Get;                                  // 收花数量
    /// <summary>
    /// These two tab indexes must equal the keys under which InitData stores RankSendFlower and
    /// RankGetFlower. The flower counts, the award button and the award panel argument are all
    /// chosen by comparing the tab index against them.
    /// </summary>
    const int sendFlowerIndexNo = 7;                        // 送花页面索引号
    const int getFlowerIndexNo = 8;                         // 收花页面索引号
    public UIButton awardBtn;                               // 守关奖励按钮
    public UIButton flowerAwardBtn;                         // 送花奖励按钮
    public UILabel lbFlowerAward;                           // 送花奖励按钮文本
    public enum FlowerShowType
    {
        Nothing,
        Send,
        Get,
    }

    /// <summary>
    /// Seconds of loading counted by UpdateTimer in 0.5 steps; reset each time Loading is set true.
    /// </summary>
    float loadingTimer = 0f;

    void UpdateTimer()
    {
        LogSystem.Log("UpdateTimer()");
        loadingTimer += 0.5f;
        // The test is strictly greater, so the 41st tick (20.5) is the first to pass, about 20.5
        // seconds after start. Setting Loading false then hides the widget and destroys this
        // timer.
        if (loadingTimer > 20f)
        {
            Loading = false;
        }
    }

    public RankPanel()
        : base("RankPanel")
    {
        bBlur = true;
        isEffect = true;
        isHideMainView = true;
        bEarlyZ = true;

        // Only x and y are set; z stays zero.
        Vector3 vSize = Vector3.zero;
        vSize.x = 1020f;
        vSize.y = 560f;
        maskSize = vSize;
    }

    // 视窗消毁时,释放对象
    public override void OnDestroy()
    {
        m_closedBtn = null; // 关闭按钮
        m_VerticalTab = null;  // 标签
        m_ServerToggle = null;    // 服务器选择bar
        m_QinToggle = null;   // 秦选择bar
        m_ChuToggle = null;   // 楚选择bar
        m_grid = null; // 滑动框
        m_Toggle = null; // 历史记录
        m_contryRankCount = null;  // 国家排行
        m_serverRank_Count = null; // 服务器排名
        loading = null;
        base.OnDestroy();
		
		LogSystem.Log("OnDestroy()");
    }

    public override void OnStart()
    {
		LogSystem.Log("OnStart()_begin");
		
        m_closedBtn = GetChild<UIButton>("back/closeBtn");
        m_VerticalTab = GetChild<SingleSelectionButton>("TabScrollView/VerticalTab");
        m_ServerToggle = GetChild<UIToggle>("ServerToggle");
        m_QinToggle = GetChild<UIToggle>("QinToggle");
        m_ChuToggle = GetChild<UIToggle>("ChuToggle");
        m_Toggle = GetChild<UIToggle>("Toggle");
        m_grid = GetChild<UIGrid>("scrollView/grid");
        m_contryRankCount = GetChild<UILabel>("contryRank");
        m_serverRank_Count = GetChild<UILabel>("serverRank");
        loading = GetChild<UIWidget>("loading");

        // Starts with server scope on and the history toggle off.
        m_ServerToggle.value = true;
        m_QinToggle.value = false;
        m_ChuToggle.value = false;
        m_Toggle.value = false;

        awardBtn = GetChild<UIButton>("AwardBtn");
        flowerAwardBtn = GetChild<UIButton>("FlowerBtn");
        lbFlowerAward = GetChild<UILabel>("FlowerBtn/Label");
        mlbFlower_Send = GetChild<UILabel>("Top/sendFlower");
        mlbFlower_Get = GetChild<UILabel>("Top/getFlower");

		LogSystem.Log("OnStart()_end");
    }

    // 视窗显示时
    public override void OnShow()
    {
		LogSystem.Log("OnShow()_begin");
		
		base.OnShow();

        // Both award buttons and the loading widget are hidden on every show. on_TabClickCallBack
        // later turns the flower button on only for tabs 7 and 8.
        awardBtn.gameObject.SetActive(false);
        flowerAwardBtn.gameObject.SetActive(false);
        loading.gameObject.SetActive(false);

        // Without the player object or its data the window hides at once, and InitData and
        // RegisterFlower do not run for this show.
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
        {
            SystemText.ShowMsgTips(TextManager.GetString("sys_info_player_data_error"), PromptType.Style.FAILED);
            Hiding();
            LogSystem.Log("OnShow()_end");
            return;
        }
        // Nation and name are cached in public fields before InitData creates the pages.
        roleNation = ObjectManager.mRole.Nation;
        ObjectManager.mRole.mDataObject.QueryPropStringW("Name", ref roleName);

        // 初始化信息
        InitData();

        RegisterFlower();
		
		LogSystem.Log("OnShow()_end");
    }

    // 视窗隐藏时
    public override void OnHide()
    {
		LogSystem.Log("OnHide()_begin");
		
		base.OnHide();

        // Emptying each toggle's onChange list here keeps the next InitData from stacking a second
        // set of handlers on the same toggles.
        RemoveToggleCallBack();
        if (m_grid != null)
        {
            m_grid.ClearCustomGrid();
        }
        // rankMainViews is null on a hide after OnShow returned early, so on_closed is guarded.
        // Once every page has exited, the dictionary is dropped, and the next InitData builds new
        // pages.
        if (rankMainViews != null)
        {
            on_closed();
            rankMainViews.Clear();
        }
        rankMainViews = null;

        UnRegisterFlower();
		
		LogSystem.Log("OnHide()_end");
    }

    // 按钮事件
    public override void OnClick(GameObject sender, object param)
    {
        // The close test is a separate if, so the award checks below still run for the same
        // sender.
        if (sender == m_closedBtn.gameObject)
        {
            LogSystem.Log("OnClick():  m_closeBtn");
            Hiding();
        }
        if (sender == awardBtn.gameObject)
        {
            LogSystem.Log("OnClick():  awardBtn");
            GUIManager.ShowView<GuardRankAwardPanel>();
        }
        else if (sender == flowerAwardBtn.gameObject)
        {
            // The award panel gets 1 on the send tab and 2 on the receive tab. On any other tab
            // nothing opens, and ShowFlowerBtn keeps the button hidden there.
            if (currentTabIndex == sendFlowerIndexNo)
            {
                GUIManager.ShowView<FlowerRankAwardPanel>(1);
            }
            else if (currentTabIndex == getFlowerIndexNo)
            {
                GUIManager.ShowView<FlowerRankAwardPanel>(2);
            }
        }
    }

    // 关闭视窗
    void on_closed()
    {
        LogSystem.Log("关闭视窗:  on_closed()_begin");

        // Calls OnExit on every non-null page; the caller has to ensure rankMainViews is not null.
        foreach (RankMainView views in rankMainViews.Values)
        {
            if (views == null)
                continue;
            views.OnExit();
        }

        LogSystem.Log("关闭视窗:  on_closed()_end");
    }

    //页签按钮回调 
    void on_TabClickCallBack(int index, GameObject go)
    {
        // Reselecting the open tab does nothing. The old page is hidden before the lookup.
        // GetCurrentRankView moves currentTabIndex to index only on success, so the history check
        // below reads the new tab's entry. The new page opens with the current scope index, so the
        // server or nation choice carries across tabs.
        if (index == currentTabIndex)
            return;
        if (RankMainView.currentRankView != null)
        {
            RankMainView.currentRankView.OnHide();
        }

        RankMainView rankView = GetCurrentRankView(index);
        if (rankView == null)
            return;
        RankMainView.currentRankView = rankView;
        RankMainView.currentRankView.OnShow(currentPopListIndex);

        //历史记录按钮显示
        if (RankData.GetRankInfoByRankID(RankData.TabRankInfos[currentTabIndex].history) != null)
        {
            m_Toggle.gameObject.SetActive(true);
        }
        else
        {
            m_Toggle.gameObject.SetActive(false);
        }

        // 显示送花数
        ShowFlowerNums(index);

        // 显示送花按钮
        ShowFlowerBtn(index);
    }

    // 弹出国家下拉框改变回调
    void PopListChangeCallBack()
	{
		LogSystem.Log("下拉框发生改变(国家单选框)_begin");
		
        if (RankMainView.currentRankView == null)
            return;
        // GetActiveToggle(2) asks NGUI for the toggle that is on in group 2; none, or one that is
        // off, ends here.
        UIToggle activeToggle = UIToggle.GetActiveToggle(2);
        if (activeToggle == null)
        {
            return;
        }
        if (!activeToggle.value)
            return;
        // -1 stands for an active toggle that is none of the three. It still falls through and
        // resets the scope to 0, so a current 2 becomes 0 and the page is updated with 0.
        int newPopListIndex = -1;
        if (activeToggle == m_ServerToggle)
        {
            newPopListIndex = 0;
        }
        else if (activeToggle == m_QinToggle)
        {
            newPopListIndex = 1;
        }
        else if (activeToggle == m_ChuToggle)
        {
            newPopListIndex = 2;
        }
        if (currentPopListIndex == newPopListIndex) return;
        currentPopListIndex = (newPopListIndex == -1 ? 0 : newPopListIndex);
        RankMainView.currentRankView.OnUpdate(currentPopListIndex);
		
		LogSystem.Log("下拉框发生改变(国家单选框)_end");
    }

    // 添加Toggle回调
    void AddToggleCallBack()
    {
		LogSystem.Log("AddToggleCallBack()_begin");
		
        // Each scope toggle acts only when it turns on and its index differs from
        // currentPopListIndex. Turning off or repeating a selection updates nothing; otherwise the
        // page's OnUpdate receives 0, 1 or 2.
        if (m_ServerToggle != null)
        {
            m_ServerToggle.onChange.Add(new EventDelegate(delegate()
            {
                if (RankMainView.currentRankView == null)
                    return;
                if (m_ServerToggle == null)
                    return;
                if (m_ServerToggle.value)
                {
                    if (currentPopListIndex == 0)
                        return;
                    currentPopListIndex = 0;
                    RankMainView.currentRankView.OnUpdate(currentPopListIndex);
                }
                return;
            }));
        }
        if (m_QinToggle != null)
        {
            m_QinToggle.onChange.Add(new EventDelegate(delegate()
            {
                if (RankMainView.currentRankView == null)
                    return;
                if (m_QinToggle == null)
                    return;
                if (m_QinToggle.value)
                {
                    if (currentPopListIndex == 1)
                        return;
                    currentPopListIndex = 1;
                    RankMainView.currentRankView.OnUpdate(currentPopListIndex);
                }
                return;
            }));
        }
        if (m_ChuToggle != null)
        {
            m_ChuToggle.onChange.Add(new EventDelegate(delegate()
            {
                if (RankMainView.currentRankView == null)
                    return;
                if (m_ChuToggle == null)
                    return;
                if (m_ChuToggle.value)
                {
                    if (currentPopListIndex == 2)
                        return;
                    currentPopListIndex = 2;
                    RankMainView.currentRankView.OnUpdate(currentPopListIndex);
                }
                return;
            }));
        }

        // The history toggle calls OnSelected only when its value differs from selectedHistory.
        // Tab switches leave selectedHistory unchanged, so the choice carries to the next page.
        if (m_Toggle != null)
        {
            m_Toggle.onChange.Add(new EventDelegate(delegate()
            {
                if (RankMainView.currentRankView == null)
                    return;
                if (m_Toggle == null)
                    return;
                if (selectedHistory != m_Toggle.value)
                {
                    selectedHistory = m_Toggle.value;
                    RankMainView.currentRankView.OnSelected(selectedHistory);
                }
                return;
            }));
        }
		
		LogSystem.Log("AddToggleCallBack()_end");
    }

    // 移除Toggle回调
    void RemoveToggleCallBack()
    {
        // New lists drop every delegate on these toggles, not only those AddToggleCallBack added.
        // Paired with that method, this keeps one set of handlers per show.
        if (m_ServerToggle != null)
        {
            m_ServerToggle.onChange = new List<EventDelegate>();
        }
        if (m_QinToggle != null)
        {
            m_QinToggle.onChange = new List<EventDelegate>();
        }
        if (m_ChuToggle != null)
        {
            m_ChuToggle.onChange = new List<EventDelegate>();
        }

        if (m_Toggle != null)
        {
            m_Toggle.onChange = new List<EventDelegate>();
        }
		
		LogSystem.Log("RemoveToggleCallBack()_end");
    }

    // 初始化数据
    void InitData()
    {
		LogSystem.Log("数据初始化()_begin");
		
        // Labels come from TabRankInfos in order, and a null entry leaves its label null. The
        // index given to on_TabClickCallBack is also the page key below, so a tab past 8 finds no
        // page.
        int count = RankData.TabRankInfos.Count;
        string[] content = new string[count];
        for (int i = 0; i < count; ++i)
        {
            if (RankData.TabRankInfos[i] != null)
            {
                content[i] = RankData.TabRankInfos[i].name;
                LogSystem.Log("content[i]:  " + content[i]);
            }
        }
        if (m_VerticalTab != null)
        {
            m_VerticalTab.Init(false, content);
            m_VerticalTab.touchEvent = on_TabClickCallBack;
        }
        m_ServerToggle.startsActive = true;
        // -1 means no tab yet, so the closing on_TabClickCallBack(0, null) is not rejected as a
        // reselect.
        currentTabIndex = -1;
        currentPopListIndex = 0;
        selectedHistory = false;

        // Nine pages keyed 0 to 8 share m_grid, and each gets this panel and its own key through
        // Init.
        rankMainViews = new Dictionary<int, RankMainView>();
        RankMainView rankLvView = new RankLevel();
        rankMainViews[0] = rankLvView;

        rankMainViews[0].Init(m_grid, this, 0);
        RankMainView rankFightView = new RankFight();
        rankMainViews[1] = rankFightView;
        rankMainViews[1].Init(m_grid, this, 1);

        RankMainView rankKillCountView = new RankKillCount();
        rankMainViews[2] = rankKillCountView;
        rankMainViews[2].Init(m_grid, this, 2);
        RankMainView RankNationWarKillView = new RankNationWarKill();
        rankMainViews[3] = RankNationWarKillView;
        rankMainViews[3].Init(m_grid, this, 3);
        RankMainView RankNationWarEvenKillView = new RankNationWarEvenKill();
        rankMainViews[4] = RankNationWarEvenKillView;
        rankMainViews[4].Init(m_grid, this, 4);
        RankMainView RankNationGuardView = new RankNationGuard();
        rankMainViews[5] = RankNationGuardView;
        rankMainViews[5].Init(m_grid, this, 5);
        RankMainView RankRedView = new RankRed();
        rankMainViews[6] = RankRedView;
        rankMainViews[6].Init(m_grid, this, 6);

        // 送花
        RankMainView RankSendFlowerView = new RankSendFlower();
        rankMainViews[7] = RankSendFlowerView;
        rankMainViews[7].Init(m_grid, this, 7);
        // 收花
        RankMainView RankGetFlowerView = new RankGetFlower();
        rankMainViews[8] = RankGetFlowerView;
        rankMainViews[8].Init(m_grid, this, 8);

        // Clearing currentRankView stops the first tab switch from hiding a page left over from
        // the previous show. The toggle handlers are attached before tab 0 opens.
        RankMainView.currentRankView = null;
        AddToggleCallBack();
        on_TabClickCallBack(0, null);
		
		LogSystem.Log("数据初始化()_end");
    }
    //排行榜字典
    
    public int currentTabIndex;       // 当前页签
    /// <summary>
    /// Scope index: 0 server, 1 Qin, 2 Chu, matching the three toggles.
    /// </summary>
    public int currentPopListIndex;   // 弹出框下拉选中的索引
    public bool selectedHistory;      // 历史记录
    public int roleNation;            // 国家
    public string roleName;           // 玩家名字
    Dictionary<int, RankMainView> rankMainViews;   // 排行榜VIEW字典
    /// <summary>
    /// Returns null when there are no pages, the index is already current, or no page has that key.
    /// Only a hit changes currentTabIndex, as a side effect.
    /// </summary>
    RankMainView GetCurrentRankView(int index)
    {
        if (rankMainViews == null)
            return null;
		
		LogSystem.Log(" 获取当前排行榜视窗_begin");
		
        if (currentTabIndex == index)
            return null;
        RankMainView rankView = null;
        if (rankMainViews.TryGetValue(index, out rankView))
        {
            currentTabIndex = index;
			LogSystem.Log(" 获取当前排行榜视窗_end");
            return rankView;
        }
		
        return null;
    }

    #region 收送花
    /// <summary>
    /// Both calls use the same message id and handler, so OnHide removes what OnShow added.
    /// </summary>
    void RegisterFlower()
    {
        CustomSystem.RegistCustomCallback(618, OnWeekFlowerData);
    }

    void UnRegisterFlower()
    {
        CustomSystem.UnRegistCustomCallback(618, OnWeekFlowerData);

    }

    /// <summary>
    /// 消息列表：1: SUB_SEND,  2: 玩家
    /// </summary>
    void OnWeekFlowerData(VarList varlist)
    {
        // The value at index 2 picks the label: 3 fills the send count and 2 the receive count.
        // These are the same values SetFlowerNums passes last to SendCustom. The count itself is
        // read from index 3.
        if (varlist == null)
        {
            return;
        }
        if (varlist.GetCount() < 2)
        {
            return;
        }
        if (varlist.GetInt(2) == 3)
        {
            mlbFlower_Send.text = string.Empty;

            int iSendValue = varlist.GetInt(3);
            mlbFlower_Send.text = TextManager.GetString("send_flower_nums", iSendValue.ToString());
        }
        else if (varlist.GetInt(2) == 2)
        {
            mlbFlower_Get.text = string.Empty;
            int iGetValue = varlist.GetInt(3);
            mlbFlower_Get.text = TextManager.GetString("get_flower_nums", iGetValue.ToString());
        }
    }

    // 设置送花及收花数量显示
    void SetFlowerNums(FlowerShowType type)
    {
        // Nothing hides both counts and sends no request. Send and Get each show one label and
        // send the message whose reply OnWeekFlowerData turns into that label's text.
        switch (type)
        {
            case FlowerShowType.Nothing:
                mlbFlower_Get.gameObject.SetActive(false);
                mlbFlower_Send.gameObject.SetActive(false);
                break;
            case FlowerShowType.Send:
                mlbFlower_Get.gameObject.SetActive(false);
                mlbFlower_Send.gameObject.SetActive(true);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, 2, 3);
                break;
            case FlowerShowType.Get:
                mlbFlower_Get.gameObject.SetActive(true);
                mlbFlower_Send.gameObject.SetActive(false);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, 2, 2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 显示送花和收花相关控件
    /// </summary>
    /// <param name="idx"></param>
    void ShowFlowerNums(int idx)
    {
        // Picks the count mode by tab: 7 send, 8 receive, any other tab hides both.
        if (idx == sendFlowerIndexNo)
        {
            SetFlowerNums(FlowerShowType.Send);
        }
        else if (idx == getFlowerIndexNo)
        {
            SetFlowerNums(FlowerShowType.Get);
        }
        else
        {
            SetFlowerNums(FlowerShowType.Nothing);
        }
    }

    /// <summary>
    /// Uses the same tab test as ShowFlowerNums and sets the button text from the UI string for the
    /// matching award.
    /// </summary>
    void ShowFlowerBtn(int idx)
    {
        if (idx == sendFlowerIndexNo)
        {
            flowerAwardBtn.gameObject.SetActive(true);
            lbFlowerAward.text = TextManager.GetUIString("sendFlowerAward");
        }
        else if (idx == getFlowerIndexNo)
        {
            flowerAwardBtn.gameObject.SetActive(true);
            lbFlowerAward.text = TextManager.GetUIString("getFlowerAward");
        }
        else
        {
            flowerAwardBtn.gameObject.SetActive(false);
        }
    }
    #endregion
}
