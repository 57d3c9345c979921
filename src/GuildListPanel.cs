/*
 * Shows a paged, searchable list of guilds and lets the player create a guild or apply to join
 * one, or cancel an application. Showing the panel registers GuildDataManager callbacks and
 * requests page 0. Server replies arrive through Add_GuildList, OnSearchGuildList, OnCreateGuild,
 * OnApplyJoinGuild and OnCancelApplyGuild, and OnHide removes those callbacks. The grid draws each
 * row through OnUpdateDataRow, which also asks for the next page as the user scrolls. The flag
 * field tracks whether the grid shows the full list (1) or search results (2); guildListUnits and
 * tempListUnits hold the data behind each.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildListPanel : IView
{
    /// <summary>
    /// Button and input references are looked up by child path in OnStart and set to null in
    /// OnDestroy, so they are only valid between those two calls.
    /// </summary>
    private UIButton m_closedBtn;
    private UIButton m_CreateBtn;
    private UIButton m_searchBtn;
    private UIButton m_closedBtn2;
    private UIButton m_guildCreateBtn;
    private UIInput m_GuildInput;
    private UIInput m_createInput;

    private GameObject createGuildView;

    private UILabel createDesc;

    private UILabel mlblCountTime;

    private UIGrid m_grid;

    /// <summary>
    /// Every full-list row received so far, in arrival order; the grid is refilled from it when an
    /// empty search returns to the full list.
    /// </summary>
    private List<object> guildListUnits = new List<object>();
    /// <summary>
    /// Rows from the latest name search; cleared and rebuilt on each search reply.
    /// </summary>
    private List<object> tempListUnits = new List<object>();

    /// <summary>
    /// Index of the next page to request; it is incremented after each QueryGuildList call, so
    /// after the first request it is 1.
    /// </summary>
    private int page = 0;
    /// <summary>
    /// Expected page size: a reply with fewer rows than this is treated as the last page.
    /// </summary>
    private int row = 15;
    /// <summary>
    /// Row offset within the latest page at which the next page is requested: with page 1 the
    /// trigger index is 0*15+10 = 10, with page 2 it is 25.
    /// </summary>
    private int request = 10;
    /// <summary>
    /// True while the last full-list reply was a full page, meaning more pages may exist and
    /// scrolling may request them.
    /// </summary>
    private bool drag = false;
    /// <summary>
    /// Display mode: 1 means the grid shows the full list and receives new pages, 2 means it shows
    /// search results; 0 before the first successful BindGrid.
    /// </summary>
    private int flag = 0;
    /// <summary>
    /// Read-only browsing mode: hides the create button and each row's apply button, and sends the
    /// close button to GuildInfoPanel instead of hiding.
    /// </summary>
    public bool IsView = false;
    /// <summary>
    /// Seconds left on the rejoin cooldown, counted down once per second by OnQuitGuildTimer.
    /// </summary>
    public long mlLeftTime = 0;

    /// <summary>
    /// Sets the base view's display flags and a mask of 810 by 485 with z left at zero.
    /// </summary>
    public GuildListPanel() : base("GuildListPanel")
    {
        bBlur = true;
        isHideMainView = true;
        isEffect = true;
        bEarlyZ = true;

        Vector3 mask = Vector3.zero;
        mask.x = 810f;
        mask.y = 485f;
        maskSize = mask;
    }

    /// <summary>
    /// Linear search of the full list for the first GuildListUnit whose name matches exactly;
    /// entries of other types are skipped. Returns null if none matches.
    /// </summary>
    public GuildData.GuildListUnit GetGuildUnit(string guildName)
    {
        if (guildListUnits == null)
        {
            return null;
        }
        int count = guildListUnits.Count;
        for (int i = 0; i < count; i++)
        {
            if (!(guildListUnits[i] is GuildData.GuildListUnit))
            {
                continue;
            }
            if ((guildListUnits[i] as GuildData.GuildListUnit).guildName == guildName)
            {
                return guildListUnits[i] as GuildData.GuildListUnit;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetGuildUnit but over the search results, so a reply can update the row the
    /// grid is showing in search mode.
    /// </summary>
    public GuildData.GuildListUnit GetGuildTempUnit(string guildName)
    {
        if (guildListUnits == null)
        {
            return null;
        }
        int count = tempListUnits.Count;
        for (int i = 0; i < count; i++)
        {
            if (!(tempListUnits[i] is GuildData.GuildListUnit))
            {
                continue;
            }
            if ((tempListUnits[i] as GuildData.GuildListUnit).guildName == guildName)
            {
                return tempListUnits[i] as GuildData.GuildListUnit;
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves the panel's widgets by path under the prefab. The countdown label starts hidden and
    /// is only shown by FreshCountTime when a cooldown is active.
    /// </summary>
    public override void OnStart()
    {
        m_closedBtn = GetChild<UIButton>("back/closeBtn");
        m_CreateBtn = GetChild<UIButton>("CreateBtn");
        m_searchBtn = GetChild<UIButton>("searchBtn");
        m_closedBtn2 = GetChild<UIButton>("CreateGuildView/closedBtn2");
        m_guildCreateBtn = GetChild<UIButton>("CreateGuildView/guildCreateBtn");
        m_GuildInput = GetChild<UIInput>("GuildInput");
        m_createInput = GetChild<UIInput>("CreateGuildView/createInput");

        createGuildView = m_UIPrefab.transform.FindChild("CreateGuildView").gameObject;

        createDesc = GetChild<UILabel>("CreateGuildView/lbl2");

        m_grid = GetChild<UIGrid>("ScrollView/UIGrid");

        mlblCountTime = GetChild<UILabel>("CountTime");
        if (mlblCountTime != null)
            mlblCountTime.gameObject.SetActive(false);
    }
    /// <summary>
    /// Starts the cooldown countdown if the role left a guild less than SECOND_FOR_1_DAY seconds
    /// ago. For example, a quit 3600 seconds ago gives difSec 3600 and mlLeftTime SECOND_FOR_1_DAY
    /// minus 3600. A zero or negative difference, or one of a full day or more, leaves the label
    /// hidden and no timer running.
    /// </summary>
    void FreshCountTime()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return;

        ZenvaLor.Interface.IGameSceneObj gameObj = ObjectManager.mRole.mDataObject;
        long value = 0;
        // QueryPropInt64 fills value only when it returns true; a value of 0 means no quit time is
        // recorded.
        if (gameObj.QueryPropInt64("QuitGuildDate", ref value))
        {
            if (value > 0)
            {
                long totlesec = GameDefine.GetTotleSeconds();
                long difSec = totlesec - value;
                if (difSec <= 0)
                    return;
                if (difSec >= GameDefine.Number.SECOND_FOR_1_DAY)
                    return;
                mlLeftTime = GameDefine.Number.SECOND_FOR_1_DAY - difSec;

                if (mlblCountTime != null)
                    mlblCountTime.gameObject.SetActive(true);

                // Called once right away so the label shows a time before the first one-second
                // tick; this call already uses up one second.
                OnQuitGuildTimer();
                TimerManager.AddTimerRepeat("QuitGuildTimer", 1.0f, OnQuitGuildTimer);
            }
        }
    }
    /// <summary>
    /// One timer tick: subtracts a second, and on reaching zero destroys the repeating timer
    /// without writing the label again. Otherwise it writes hours, minutes and seconds: for 3725
    /// seconds left, mm = (3725/60)%60 = 62%60 = 2 and ss = 3725%60 = 5. Hours are capped at 24.
    /// </summary>
    public void OnQuitGuildTimer()
    {
        mlLeftTime = mlLeftTime - 1;
        if (mlLeftTime == 0)
        {
            TimerManager.DestroyTimer("QuitGuildTimer");
        }
        else
        {
            long hh, mm, ss;
            hh = mlLeftTime / GameDefine.Number.SECOND_FOR_1_HOUR;
            mm = ((mlLeftTime / 60) % 60);
            ss = (mlLeftTime % 60);
            if (hh > 24)
                hh = 24;
            if (mlblCountTime != null)
                mlblCountTime.text = TextManager.GetString("UI110062", hh, mm, ss);
        }
    }
    /// <summary>
    /// Parameterless show: not view-only, and runs FreshCountTime. It clears both lists, resets the
    /// search box, hides the create sub-view, subscribes to the data callbacks and requests page 0.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        guildListUnits.Clear();
        tempListUnits.Clear();

        IsView = false;

        FreshCountTime();

        if (m_GuildInput != null)
        {
            m_GuildInput.value = string.Empty;
            m_GuildInput.defaultText = TextManager.GetUIString("UI20303");
        }

        createGuildView.SetActive(false);

        // These registrations are paired with the removals in OnHide.
        GuildDataManager.RegistTableCallback(Add_GuildList);
        GuildDataManager.createGuildCallBack.AppendCalls(OnCreateGuild);
        GuildDataManager.searchGuildCallBack.AppendCalls(OnSearchGuildList);
        GuildDataManager.applyJoinGuildCallBack.AppendCalls(OnApplyJoinGuild);
        GuildDataManager.applyQuitGuildCallBack.AppendCalls(OnCancelApplyGuild);
        // Paging restarts at 0 on each show. The first request is only sent if the grid exists,
        // and flag stays at its previous value otherwise.
        page = 0;
        if (BindGrid())
        {
            GuildDataManager.QueryGuildList(page);
            page++;
            drag = false;
            flag = 1;
        }
    }

    /// <summary>
    /// Show with an argument, which must be a boxed int: 1 enters view-only mode, any other value
    /// behaves like a normal show. This overload does not run FreshCountTime. It also hides or
    /// shows the create button according to IsView.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        guildListUnits.Clear();
        tempListUnits.Clear();

        IsView = ((int)arge == 1);

        if (m_GuildInput != null)
        {
            m_GuildInput.value = string.Empty;
            m_GuildInput.defaultText = TextManager.GetUIString("UI20303");
        }

        createGuildView.SetActive(false);

        GuildDataManager.RegistTableCallback(Add_GuildList);
        GuildDataManager.createGuildCallBack.AppendCalls(OnCreateGuild);
        GuildDataManager.searchGuildCallBack.AppendCalls(OnSearchGuildList);
        GuildDataManager.applyJoinGuildCallBack.AppendCalls(OnApplyJoinGuild);
        GuildDataManager.applyQuitGuildCallBack.AppendCalls(OnCancelApplyGuild);
        page = 0;
        if (BindGrid())
        {
            GuildDataManager.QueryGuildList(page);
            page++;
            drag = false;
            flag = 1;
        }
        if (IsView)
            m_CreateBtn.gameObject.SetActive(false);
        else
            m_CreateBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Empties both lists and the grid and removes the callbacks added in OnShow, so replies that
    /// arrive after hiding are not handled here.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        guildListUnits.Clear();
        tempListUnits.Clear();
        if (m_grid != null)
        {
            m_grid.ClearCustomGrid();
        }
        GuildDataManager.UnRegistTableCallback();
        GuildDataManager.createGuildCallBack.RemoveCalls(OnCreateGuild);
        GuildDataManager.searchGuildCallBack.RemoveCalls(OnSearchGuildList);
        GuildDataManager.applyJoinGuildCallBack.RemoveCalls(OnApplyJoinGuild);
        GuildDataManager.applyQuitGuildCallBack.RemoveCalls(OnCancelApplyGuild);
    }

    /// <summary>
    /// Routes a click by comparing the sender with each button's GameObject; the outer close button
    /// also calls GUIBackManager.ShowBack before its own handler.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_closedBtn.gameObject)
        {
            GUIBackManager.ShowBack();
            OnClickClosedBtnHandler();
        }
        else if (sender == m_CreateBtn.gameObject)
        {
            OnClickCreateBtnHandler();
        }
        else if (sender == m_searchBtn.gameObject)
        {
            OnClickSearchBtnHandler();
        }
        else if (sender == m_closedBtn2.gameObject)
        {
            OnClickClosedBtn2Handler();
        }
        else if (sender == m_guildCreateBtn.gameObject)
        {
            OnClickGuildCreateBtnHandler();
        }
    }

    /// <summary>
    /// In view-only mode closing returns to GuildInfoPanel; otherwise the panel hides itself.
    /// </summary>
    private void OnClickClosedBtnHandler()
    {
        if (IsView)
        {
            GUIManager.ShowView<GuildInfoPanel>();
        }
        else
        {
            Hiding();
        }
    }

    /// <summary>
    /// Opens the create sub-view and fills its description with the name length limit and creation
    /// cost from GuildDataManager.guildDate.
    /// </summary>
    private void OnClickCreateBtnHandler()
    {
        createGuildView.SetActive(true);
        if (createDesc != null)
        {
            createDesc.text = TextManager.GetString("ui_guild_001", GuildDataManager.guildDate.guildNameLen, GuildDataManager.guildDate.guildCreateCost);
        }
        if (m_createInput != null)
        {
            m_createInput.defaultText = TextManager.GetUIString("UI20303");
            m_createInput.value = string.Empty;
        }
    }

    /// <summary>
    /// An empty search box returns to the full list by refilling the grid from guildListUnits, and
    /// does nothing if the full list is already shown. A non-empty box sends a name search and
    /// switches to mode 2; the grid is replaced when OnSearchGuildList receives the reply.
    /// </summary>
    private void OnClickSearchBtnHandler()
    {
        if (m_GuildInput != null)
        {
            if (string.IsNullOrEmpty(m_GuildInput.value))
            {
                if (flag == 1)
                {
                    return;
                }
                flag = 1;
                m_grid.ClearCustomGrid();
                m_grid.AddCustomDataList(guildListUnits);
            }
            else
            {
                WideString wStr = WideString.ToWideString(m_GuildInput.value);
                GuildDataManager.SearchGuildListByName(wStr);
                flag = 2;
            }
        }
    }

    private void OnClickClosedBtn2Handler()
    {
        createGuildView.SetActive(false);
    }

    /// <summary>
    /// The OnCallSystemText handlers run through GUIManager.CallViewFunc on the SystemText view.
    /// Each takes a pooled PromptType and adds it as a failure prompt with its own text key.
    /// </summary>
    private void OnCallSystemText(IView view, params object[] args)
    {
        SystemText sys = view as SystemText;
        if (sys != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetString("Guild007");
            pt.style = PromptType.Style.FAILED;
            sys.AddText(pt);
            sys = null;
        }
    }

    private void OnCallSystemText1(IView view, params object[] args)
    {
        SystemText sys = view as SystemText;
        if (sys != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetString("ui_form_guild_29");
            pt.style = PromptType.Style.FAILED;
            sys.AddText(pt);
            sys = null;
        }
    }
    private void OnCallSystemText2(IView view, params object[] args)
    {
        SystemText sys = view as SystemText;
        if (sys != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetString("Guild002");
            pt.style = PromptType.Style.FAILED;
            sys.AddText(pt);
            sys = null;
        }
    }

    /// <summary>
    /// Checks the guild name in a fixed order: empty, then longer than guildNameLen, then gold
    /// below guildCreateCost. The first failing check shows its prompt and nothing is sent; only if
    /// all pass is CreateGuild sent. The log line runs in every case.
    /// </summary>
    private void OnClickGuildCreateBtnHandler()
    {
        if (m_createInput == null || string.IsNullOrEmpty(m_createInput.value))
        {
            // SystemText is shown first if needed so that CallViewFunc has a view to call into.
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
        }
        else if (m_createInput.value.Length > GuildDataManager.guildDate.guildNameLen)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
        }
        else if (Instance.Get<MoneyData>().MGold < GuildDataManager.guildDate.guildCreateCost)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
        }
        else
        {
            WideString wStr = WideString.ToWideString(m_createInput.value);
            GuildDataManager.CreateGuild(wStr);
        }
        LogSystem.Log("交互点击guildCreateBtn触发函数_end");
    }

    /// <summary>
    /// Connects the grid's row draw, item select and sub-item click callbacks, then starts it. It
    /// returns false when there is no grid, and OnShow then skips the first page request.
    /// </summary>
    protected bool BindGrid()
    {
        if (m_grid != null)
        {
            m_grid.BindCustomCallBack(OnUpdateDataRow);
            m_grid.SelectItem = OnClickItem;
            m_grid.fnonClickSubItem = OnClickSubItem;
            m_grid.StartCustom();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Fills one grid row from its GuildListUnit. The row needs at least eight scripts: 0 rank
    /// sprite, 1 rank number, 2 guild name, 3 captain, 4 member count, 5 apply button, 6 icon
    /// background, 7 declaration. Rows with missing parts or data are skipped.
    /// </summary>
    public virtual void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        if (item.mScripts.Length < 8)
        {
            return;
        }

        GuildData.GuildListUnit data = item.oData as GuildData.GuildListUnit;
        UISprite rankSprite = item.mScripts[0] as UISprite;
        UINumLabel rankNumLabel = item.mScripts[1] as UINumLabel;
        if (rankSprite != null && rankNumLabel != null)
        {
            // A non-empty sprite name shows the rank as an image with its background; an empty one
            // shows the number instead and hides the background.
            string rankSpriteStr = GuildDataManager.guildDate.GuildRankSpriteName(data.rank);
            UISprite iconBG = item.mScripts[6] as UISprite;
            if (string.IsNullOrEmpty(rankSpriteStr))
            {
                rankSprite.gameObject.SetActive(false);
                rankNumLabel.gameObject.SetActive(true);
                rankNumLabel.WriteConstomNumText(data.rank.ToString(), "<", string.Empty);
                if (iconBG != null)
                {
                    iconBG.gameObject.SetActive(false);
                }
            }
            else
            {
                rankSprite.gameObject.SetActive(true);
                rankNumLabel.gameObject.SetActive(false);
                rankSprite.spriteName = rankSpriteStr;
                if (iconBG != null)
                {
                    iconBG.gameObject.SetActive(true);
                }
            }
        }

        UILabel guildNameLbl = item.mScripts[2] as UILabel;
        if (guildNameLbl != null)
        {
            guildNameLbl.text = UtilTools.StringBuilder(data.guildName, "  Lv.", data.level);
        }
        UILabel captainNameLbl = item.mScripts[3] as UILabel;
        if (captainNameLbl != null)
        {
            captainNameLbl.text = UtilTools.StringBuilder(data.captainName, "  Lv.", data.captainLevel);
        }
        UILabel peopleNumLbl = item.mScripts[4] as UILabel;
        if (peopleNumLbl != null)
        {
            peopleNumLbl.text = UtilTools.StringBuilder(data.num, "/", data.maxNum);
        }
        UIButton btn = item.mScripts[5] as UIButton;
        if (btn != null)
        {
            // The apply button's label reflects the row's apply state, 1 meaning an application is
            // pending; a click goes to OnClickSubItem through the fnonClickSubItem hook set in
            // BindGrid.
            if (IsView)
            {
                btn.gameObject.SetActive(false);
            }
            else
            {
                btn.gameObject.SetActive(true);
                UILabel btnLbl = btn.GetComponentInChildren<UILabel>();
                if (btnLbl != null)
                {
                    if (data.apply == 1)
                    {
                        btnLbl.text = TextManager.GetUIString("UI20309");
                    }
                    else
                    {
                        btnLbl.text = TextManager.GetUIString("UI20302");
                    }
                }
            }
        }

        UILabel declaration = item.mScripts[7] as UILabel;
        if (declaration != null)
        {
            // An empty declaration falls back to the configured default declaration text.
            if (string.IsNullOrEmpty(data.declaration))
            {
                declaration.text = TextManager.GetString(GuildDataManager.guildDate.guildDefaultDeclaration);
            }
            else
            {
                declaration.text = data.declaration;
            }
        }

        // Lazy paging, only for the full list: when a row at or past (page-1)*row+request is drawn
        // and the last reply was a full page, the next page is requested. With page 1 the row at
        // index 10 triggers page 1, and page then becomes 2, so the next trigger is 25.
        if (flag == 1)
        {
            if ((item.GetIndex() >= ((page - 1) * row + request)) && drag)
            {
                GuildDataManager.QueryGuildList(page);
                page++;
            }
        }
    }
    public virtual void OnClickItem(int index, bool active, bool select)
    {

    }

    /// <summary>
    /// Shows a neutral prompt when the apply button is pressed again too soon.
    /// </summary>
    public void OnCallSystemText3(IView view, params object[] args)
    {
        SystemText sys = view as SystemText;
        if (sys != null)
        {
            string tStr = TextManager.GetString("sys_req_7919");
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = tStr;
            pt.style = PromptType.Style.NONE;
            sys.AddText(pt);
            sys = null;
        }
    }
    /// <summary>
    /// Sends an apply request, or a cancel request if apply is 1, for the clicked guild. Repeat
    /// clicks on the same row within 5 seconds are refused with a prompt: a click at 100.0 and
    /// another at 103.2 differ by 3.2, so the second is refused. clickPoint 0 means no request is
    /// pending, and the reply handlers reset it to 0 so the row can be clicked again at once.
    /// </summary>
    public virtual void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem != null && oItem.oData != null)
        {
            GuildData.GuildListUnit data = oItem.oData as GuildData.GuildListUnit;
            if (data.clickPoint > 0 && Time.realtimeSinceStartup - data.clickPoint < 5)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText3);
                return;
            }
            data.clickPoint = Time.realtimeSinceStartup;
            WideString wStr = WideString.ToWideString(data.guildName);
            if (data.apply == 1)
            {
                GuildDataManager.CancelApplyGuildByName(wStr);
            }
            else
            {
                GuildDataManager.ApplyGuildByName(wStr);
            }
        }
    }

    /// <summary>
    /// Receives page data: args[0] is the table mode and args[1] the list of rows; other modes are
    /// ignored. Rows always go into guildListUnits, but only go into the grid in mode 1, so pages
    /// that arrive during a search appear when the search is cleared.
    /// </summary>
    private void Add_GuildList(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        GuildVirTable.TableMode mode = (GuildVirTable.TableMode)(int)args[0];
        switch (mode)
        {
            case GuildVirTable.TableMode.TM_REFRESH:
                {
                    List<object> list = args[1] as List<object>;
                    // A reply shorter than row, for example 7 rows when row is 15, marks the end
                    // of the list and stops scroll-driven requests.
                    if (list == null || list.Count < row)
                    {
                        drag = false;
                    }
                    else
                    {
                        drag = true;
                    }
                    int count = list.Count;
                    if (flag == 1)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            guildListUnits.Add(list[i]);
                            m_grid.AddCustomData(list[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            guildListUnits.Add(list[i]);
                        }
                    }
                    // Only the first page, when page is at most 1, restarts and redraws the whole
                    // grid; later pages are only appended.
                    if (page <= 1)
                    {
                        m_grid.StartCustom();
                        m_grid.UpdateCustomView();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// args[0] is the reply's value list and args[1] the index to start reading from. On success it
    /// shows a prompt with the new guild's name and opens GuildInfoPanel if it is not open already.
    /// Other result codes do nothing here.
    /// </summary>
    private void OnCreateGuild(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList var = args[0] as SysUtils.VarList;
        if (var == null)
        {
            return;
        }

        int index = (int)args[1];
        // This local result holds the server's result code. 1 means the guild
        // was created.
        int result = var.GetInt(index++);
        if (result == 1)
        {
            // The guild name follows the result code in the reply.
            string name = var.GetWideStr(index++);
            string tStr = TextManager.GetString("ui_guild_003", name);
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallCreate, tStr);

            if (!GUIManager.HasView<GuildInfoPanel>())
            {
                GUIManager.ShowView<GuildInfoPanel>();
            }
        }
    }

    /// <summary>
    /// Adds the prompt text passed as the single argument to the SystemText view; any other
    /// argument count or a non-string is ignored.
    /// </summary>
    private void OnCallCreate(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        string tStr = args[0] as string;
        if (tStr == null)
        {
            return;
        }

        SystemText sys = view as SystemText;
        if (sys != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = tStr;
            pt.style = PromptType.Style.NONE;
            sys.AddText(pt);
            sys = null;
        }
    }

    /// <summary>
    /// Builds the search results from the reply. It reads a count and then nine values per guild,
    /// in this order: rank, name, level, captain name, captain level, max members, members, apply
    /// flag, declaration. The grid and tempListUnits are cleared before the count is checked, so a
    /// count of 0 leaves an empty grid.
    /// </summary>
    private void OnSearchGuildList(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList var = args[0] as SysUtils.VarList;
        if (var == null)
        {
            return;
        }
        int index = (int)args[1];
        m_grid.ClearCustomGrid();
        tempListUnits.Clear();
        int guildCount = var.GetInt(index++);
        if (guildCount == 0)
        {
            return;
        }
        for (int i = 0; i < guildCount; i++)
        {
            GuildData.GuildListUnit unit = new GuildData.GuildListUnit();
            unit.rank = var.GetInt(index++);
            unit.guildName = var.GetWideStr(index++);
            unit.level = var.GetInt(index++);
            unit.captainName = var.GetWideStr(index++);
            unit.captainLevel = var.GetInt(index++);
            unit.maxNum = var.GetInt(index++);
            unit.num = var.GetInt(index++);
            unit.apply = var.GetInt(index++);
            unit.declaration = var.GetWideStr(index++);

            // New rows start with no pending click.
            unit.clickPoint = 0;
            tempListUnits.Add(unit);
        }
        m_grid.AddCustomDataList(tempListUnits);
    }

    /// <summary>
    /// Handles the reply to an apply request: a type code and the guild name. Type 1 is success: it
    /// shows a prompt and sets apply to 1 on the matching row in both lists, so the state survives
    /// switching between search and full list. Only the row of the list currently displayed is
    /// redrawn. Any other type only clears clickPoint so the button can be pressed again at once.
    /// </summary>
    private void OnApplyJoinGuild(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList var = args[0] as SysUtils.VarList;
        if (var == null)
        {
            return;
        }
        int index = (int)args[1];
        int type = var.GetInt(index++);
        string guildName = var.GetWideStr(index++);
        GuildData.GuildListUnit unit = GetGuildUnit(guildName);
        GuildData.GuildListUnit tempUnit = GetGuildTempUnit(guildName);
        if (type == 1)
        {
            string tStr = TextManager.GetString("ui_guild_005", guildName);
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallApply, tStr);
            if (flag == 2)
            {
                if (tempUnit != null)
                {
                    tempUnit.apply = 1;
                    tempUnit.clickPoint = 0f;
                    m_grid.UpdateCustomData(tempUnit);
                }
                if (unit != null)
                {
                    unit.apply = 1;
                    unit.clickPoint = 0f;
                }
            }
            else
            {
                if (unit != null)
                {
                    unit.apply = 1;
                    unit.clickPoint = 0f;
                    m_grid.UpdateCustomData(unit);
                }
            }
        }
        else
        {
            if (flag == 2)
            {
                if (tempUnit != null)
                {
                    tempUnit.clickPoint = 0f;
                    m_grid.UpdateCustomData(tempUnit);
                }
                if (unit != null)
                {
                    unit.clickPoint = 0f;
                }
            }
            else
            {
                if (unit != null)
                {
                    unit.clickPoint = 0f;
                    m_grid.UpdateCustomData(unit);
                }
            }
        }
    }

    /// <summary>
    /// Adds the prompt text passed as the single argument to the SystemText view.
    /// </summary>
    private void OnCallApply(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        string tStr = args[0] as string;
        if (tStr == null)
        {
            return;
        }

        SystemText sys = view as SystemText;
        if (sys != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = tStr;
            pt.style = PromptType.Style.NONE;
            sys.AddText(pt);
            sys = null;
        }
    }


    /// <summary>
    /// Mirrors OnApplyJoinGuild for cancel replies: on type 1 it shows a prompt and sets apply back
    /// to 0 in both lists, redrawing only the displayed row. On other types it only clears
    /// clickPoint.
    /// </summary>
    private void OnCancelApplyGuild(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        SysUtils.VarList var = args[0] as SysUtils.VarList;
        if (var == null)
        {
            return;
        }
        int index = (int)args[1];
        int type = var.GetInt(index++);
        string guildName = var.GetWideStr(index++);
        GuildData.GuildListUnit unit = GetGuildUnit(guildName);
        GuildData.GuildListUnit tempUnit = GetGuildTempUnit(guildName);
        if (type == 1)
        {
            string tStr = TextManager.GetString("ui_guild_007", guildName);
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallCancelApply, tStr);
            if (flag == 2)
            {
                if (tempUnit != null)
                {
                    tempUnit.apply = 0;
                    tempUnit.clickPoint = 0f;
                    m_grid.UpdateCustomData(tempUnit);
                }
                if (unit != null)
                {
                    unit.apply = 0;
                    unit.clickPoint = 0f;
                }
            }
            else
            {
                if (unit != null)
                {
                    unit.apply = 0;
                    unit.clickPoint = 0f;
                    m_grid.UpdateCustomData(unit);
                }
            }
        }
        else
        {
            if (flag == 2)
            {
                if (tempUnit != null)
                {
                    tempUnit.clickPoint = 0f;
                    m_grid.UpdateCustomData(tempUnit);
                }
                if (unit != null)
                {
                    unit.clickPoint = 0f;
                }
            }
            else
            {
                if (unit != null)
                {
                    unit.clickPoint = 0f;
                    m_grid.UpdateCustomData(unit);
                }
            }
        }
    }

    /// <summary>
    /// Adds the prompt text passed as the single argument to the SystemText view.
    /// </summary>
    private void OnCallCancelApply(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        string tStr = args[0] as string;
        if (tStr == null)
        {
            return;
        }

        SystemText sys = view as SystemText;
        if (sys != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = tStr;
            pt.style = PromptType.Style.NONE;
            sys.AddText(pt);
            sys = null;
        }
    }

    /// <summary>
    /// Drops all widget references and empties both lists before the base view tears itself down.
    /// </summary>
    public override void OnDestroy()
    {
        m_closedBtn = null;
        m_CreateBtn = null;
        m_searchBtn = null;
        m_closedBtn2 = null;
        m_guildCreateBtn = null;
        m_GuildInput = null;
        m_createInput = null;

        createGuildView = null;

        createDesc = null;
        mlblCountTime = null;

        m_grid = null;
        if (guildListUnits != null)
        {
            guildListUnits.Clear();
        }
        if (tempListUnits != null)
        {
            tempListUnits.Clear();
        }
        base.OnDestroy();
    }
}
