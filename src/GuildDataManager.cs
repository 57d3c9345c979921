/*
 * Keeps the client's guild state and routes guild network traffic. Incoming messages reach
 * OnGuildInfoCallBack, OnGuildActivityCallBack or OnGuildDineCallBack. Each reads a sub-code from
 * the VarList and then fires the matching static UserDelegate list, toggles FastFunctionManager
 * shortcuts, or pushes a pooled prompt into the SystemText view. Outgoing requests are thin
 * wrappers that pass a custom header and a sub-command number to GameCommand.SendCustom. Init
 * prepares the table and both data objects. UnInit empties every callback list, so subscribers
 * must register again after it.
 */
using SysUtils;

public class GuildDataManager
{
    /// <summary>
    /// Created again by Init and RegistTableCallback whenever it is null, so those paths never act
    /// on a missing table.
    /// </summary>
    static GuildVirTable table = new GuildVirTable();

    /// <summary>
    /// Guild state shared with the dispatchers: IsJionGuild gates the impeach and feast shortcuts,
    /// and offlineForImpeach fills one impeach prompt.
    /// </summary>
    public static GuildData guildDate = new GuildData();
    /// <summary>
    /// Supplies the feast activity unit whose openLevel gates the feast-start event in
    /// OnGuildDineCallBack.
    /// </summary>
    public static GuildActivityData activityData = new GuildActivityData();

    /// <summary>
    /// Subscriber lists for the guild-defence sub-codes in OnGuildActivityCallBack. Each is fired
    /// with the VarList and the index just past the sub-code, except
    /// GuildActivityOpenPromptCallBack, which receives a bool.
    /// </summary>
    public static UserDelegate towerPanelDataCallBack = new UserDelegate();
    public static UserDelegate towerPlayerGoldCallBack = new UserDelegate();
    public static UserDelegate GuildActivityDiffCallBack = new UserDelegate();
    public static UserDelegate TrapCoolTimeCallBack = new UserDelegate();
    public static UserDelegate towerDefenseFinishCallBack = new UserDelegate();
    public static UserDelegate GuildActivityOpenPromptCallBack = new UserDelegate();
    public static UserDelegate towerPromptCallBack = new UserDelegate();

    /// <summary>
    /// Subscriber lists for OnGuildInfoCallBack sub-codes. From guildDineStartCallBack on, they
    /// serve OnGuildDineCallBack, which passes only the VarList and no start index.
    /// </summary>
    public static UserDelegate createGuildCallBack = new UserDelegate();
    public static UserDelegate searchGuildCallBack = new UserDelegate();
    public static UserDelegate applyJoinGuildCallBack = new UserDelegate();
    public static UserDelegate applyQuitGuildCallBack = new UserDelegate();
    public static UserDelegate guildInfoCallBack = new UserDelegate();
    public static UserDelegate guildMemberInfoCallBack = new UserDelegate();
    public static UserDelegate guildApplyerListCallBack = new UserDelegate();
    public static UserDelegate guildAcceptApplyerCallBack = new UserDelegate();
    public static UserDelegate guildRefuseApplyerCallBack = new UserDelegate();
    public static UserDelegate guildNoticeModifyCallBack = new UserDelegate();
    public static UserDelegate quitGuildSuccessCallBack = new UserDelegate();
	public static UserDelegate guildFireMemberCallBack = new UserDelegate();
    public static UserDelegate guildDonateSuccessCallBack = new UserDelegate();
    public static UserDelegate guildMemberUpAndDownPositionCallBack = new UserDelegate();
    public static UserDelegate guildShopListCallBack = new UserDelegate();
    public static UserDelegate guildBuyShopItemCallBack = new UserDelegate();
    public static UserDelegate guildCaptainTransferCallBack = new UserDelegate();
    public static UserDelegate guildLogCallBack = new UserDelegate();
    public static UserDelegate guildDonateLogCallBack = new UserDelegate();
    public static UserDelegate guildDeclarationCallBack = new UserDelegate();
    public static UserDelegate guildDonateCallBack = new UserDelegate();
	public static UserDelegate guildImpeachStateInfoCallBack = new UserDelegate();
	public static UserDelegate guildResponseImpeachInfoCallBack = new UserDelegate();
	public static UserDelegate guildResponseImpeachRepeatCallBack = new UserDelegate();
	public static UserDelegate guildResponseImpeachSuccessCallBack = new UserDelegate();
	public static UserDelegate guildOpenImpeachSuccessCallBack = new UserDelegate();
	public static UserDelegate guildUndoImpeachSuccessCallBack = new UserDelegate();
	public static UserDelegate guildDineStartCallBack = new UserDelegate();
	public static UserDelegate guildAnswerCallBack = new UserDelegate();
	public static UserDelegate guildDrinkCallBack = new UserDelegate();
	public static UserDelegate guildCurStepCallBack = new UserDelegate();

    /// <summary>
    /// Prepares the table and both data objects, creating each only when it is null. Calling Init
    /// again reuses the existing instances and re-runs their initialisation.
    /// </summary>
    public static void Init()
    {
        if (null == table)
            table = new GuildVirTable();
        else
            table.Init();

        if (null == guildDate)
            guildDate = new GuildData();

        // Runs on every call, whether guildDate was just created or reused.
        guildDate.Init();

        // A newly created activity object gets InitData with no completion callback before Init.
        // An existing one skips InitData and is only re-initialised.
        if (null == activityData)
        {
            activityData = new GuildActivityData();

            activityData.InitData(null);
        }

        activityData.Init();
    }

	/// <summary>
	/// Undoes the table registration and empties every subscriber list declared above. The data
	/// objects are kept, so a later Init re-initialises them instead of creating new ones. Views
	/// that registered callbacks must register again after this.
	/// </summary>
	public static void UnInit()
    {
        if (null != table)
            table.UnInit();

        towerPanelDataCallBack.ClearCalls();
        towerPlayerGoldCallBack.ClearCalls();
        GuildActivityDiffCallBack.ClearCalls();
        TrapCoolTimeCallBack.ClearCalls();
        towerDefenseFinishCallBack.ClearCalls();
        GuildActivityOpenPromptCallBack.ClearCalls();
        towerPromptCallBack.ClearCalls();

        createGuildCallBack.ClearCalls();
        searchGuildCallBack.ClearCalls();
        applyJoinGuildCallBack.ClearCalls();
        applyQuitGuildCallBack.ClearCalls();
        guildInfoCallBack.ClearCalls();
        guildMemberInfoCallBack.ClearCalls();
        guildApplyerListCallBack.ClearCalls();
        guildAcceptApplyerCallBack.ClearCalls();
        guildRefuseApplyerCallBack.ClearCalls();
        guildNoticeModifyCallBack.ClearCalls();
        quitGuildSuccessCallBack.ClearCalls();
        guildFireMemberCallBack.ClearCalls();
        guildDonateSuccessCallBack.ClearCalls();
        guildMemberUpAndDownPositionCallBack.ClearCalls();
        guildShopListCallBack.ClearCalls();
        guildBuyShopItemCallBack.ClearCalls();
        guildCaptainTransferCallBack.ClearCalls();
        guildLogCallBack.ClearCalls();
        guildDonateLogCallBack.ClearCalls();
        guildDeclarationCallBack.ClearCalls();
        guildDonateCallBack.ClearCalls();
		guildImpeachStateInfoCallBack.ClearCalls();
		guildResponseImpeachInfoCallBack.ClearCalls();
		guildResponseImpeachRepeatCallBack.ClearCalls();
		guildOpenImpeachSuccessCallBack.ClearCalls();
		guildUndoImpeachSuccessCallBack.ClearCalls();
		guildDineStartCallBack.ClearCalls();
		guildAnswerCallBack.ClearCalls();
		guildDrinkCallBack.ClearCalls();
		guildCurStepCallBack.ClearCalls();
		guildResponseImpeachSuccessCallBack.ClearCalls();
    }

    /// <summary>
    /// Creates the guild data object if needed and passes completeCallback through to InitData
    /// unchanged, null included.
    /// </summary>
    public static void LoadGuildData(System.Action completeCallback)
    {
        if (null == guildDate)
            guildDate = new GuildData();

        guildDate.InitData(completeCallback);
    }

    /// <summary>
    /// Same pattern as LoadGuildData, applied to the activity data.
    /// </summary>
    public static void LoadGuildActivityData(System.Action completeCallback)
    {
        if (null == activityData)
            activityData = new GuildActivityData();

        activityData.InitData(completeCallback);
    }

    /// <summary>
    /// Creates the table on demand, so a callback can be registered even before Init has run.
    /// </summary>
    public static void RegistTableCallback(UserDelegate.OnCallBack callback)
    {
        if (null == table)
            table = new GuildVirTable();

        table.RegistTableCallback(callback);
    }

    /// <summary>
    /// No-op when no table exists, so it can be called before any registration.
    /// </summary>
    public static void UnRegistTableCallback()
    {
        if (null != table)
            table.UnRegistTableCallback();
    }

    /// <summary>
    /// Dispatcher for general guild messages. The sub-code sits at position 2 of args, so after
    /// reading it index is 3. Each handler receives args plus that 3 and reads its payload from
    /// there.
    /// </summary>
    public static void OnGuildInfoCallBack(VarList args)
    {
        int index = 2;
        // Any number the server sends still casts to the enum; values not listed below fall to
        // default and are ignored.
        GuildData.SCGuildMsg msg = (GuildData.SCGuildMsg)args.GetInt(index++);
        switch (msg)
        {
            case GuildData.SCGuildMsg.SC_GUILD_CREATE_RESULT:
                if (null != createGuildCallBack)
                    createGuildCallBack.ExecuteCalls(args, index) ;
                break;
            case GuildData.SCGuildMsg.SC_GUILD_SEARCH_RESULT:
                if (null != searchGuildCallBack)
                    searchGuildCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_APPLY_RESULT:
                if (null != applyJoinGuildCallBack)
                    applyJoinGuildCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_CANCEL_APPLY:
                if (null != applyQuitGuildCallBack)
                    applyQuitGuildCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_GUILD_INFO:
                if (null != guildInfoCallBack)
                    guildInfoCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_MEMBER_LIST:
                if (null != guildMemberInfoCallBack)
                {
                    guildMemberInfoCallBack.ExecuteCalls(args, index);
                }
                break;
            case GuildData.SCGuildMsg.SC_GUILD_APPLY_LIST:
                if (null != guildApplyerListCallBack)
                    guildApplyerListCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_ACCEPT_RESULT:
                if (null != guildAcceptApplyerCallBack)
                    guildAcceptApplyerCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_REFUSE_RESULT:
                if (null != guildRefuseApplyerCallBack)
                    guildRefuseApplyerCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_NOTICE_RESULT:
                if (null != guildNoticeModifyCallBack)
                    guildNoticeModifyCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_QUIT_RESULT:
                if (null != quitGuildSuccessCallBack)
                    quitGuildSuccessCallBack.ExecuteCalls(args, index);           
                // Handlers receive index by value, so this read still sees position 3, the first
                // payload field. A value of 1 clears the impeach, feast and guild shortcuts with
                // -1, the value also used when the defence activity or the feast ends.
                int quitResult = args.GetInt(index);
                if (quitResult == 1)
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.IMPEACH, -1);
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.DINNER, -1);
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GUILD, -1);
                }
                break;
            case GuildData.SCGuildMsg.SC_GUILD_FIRE_RESULT:
                if (null != guildFireMemberCallBack)
                    guildFireMemberCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_DONATE_RESULT:
                if (null != guildDonateSuccessCallBack)
                    guildDonateSuccessCallBack.ExecuteCalls(args, index);
                break;
            // Promotion and demotion share one subscriber list. The sub-code is still at position
            // 2 of args if a handler needs to tell them apart.
            case GuildData.SCGuildMsg.SC_GUILD_PROMOTION:
            case GuildData.SCGuildMsg.SC_GUILD_DEMOTION:
                if (null != guildMemberUpAndDownPositionCallBack)
                    guildMemberUpAndDownPositionCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_SHOP_LIST:
                if (null != guildShopListCallBack)
                    guildShopListCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_BUY_ITEM_RESULT:
                if (null != guildBuyShopItemCallBack)
                    guildBuyShopItemCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_CAPTAIN_TRANSFER:
                if (null != guildCaptainTransferCallBack)
                    guildCaptainTransferCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_LOG:
                if (null != guildLogCallBack)
                    guildLogCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_LOG_DONATE:
                if (null != guildDonateLogCallBack)
                    guildDonateLogCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_DECLARATION_RESULT:
                if (null != guildDeclarationCallBack)
                    guildDeclarationCallBack.ExecuteCalls(args, index);
                break;
            case GuildData.SCGuildMsg.SC_GUILD_IS_DONATED:
                if (null != guildDonateCallBack)
                    guildDonateCallBack.ExecuteCalls(args, index);
                break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_STATE:
				if (null != guildImpeachStateInfoCallBack)
					guildImpeachStateInfoCallBack.ExecuteCalls(args, index);
				break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_PROGRESS:
				if (null != guildResponseImpeachInfoCallBack)
					guildResponseImpeachInfoCallBack.ExecuteCalls(args, index);
				break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_POLL_REPEAT:
				// A repeat vote shows a fixed prompt through OnCallSystemText before notifying
				// subscribers. The view is shown first when it is absent, so CallViewFunc has a
				// SystemText to act on.
				if (!GUIManager.HasView<SystemText>())
					GUIManager.ShowView<SystemText>();
				GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(OnCallSystemText));
				if (null != guildResponseImpeachRepeatCallBack)
					guildResponseImpeachRepeatCallBack.ExecuteCalls(args, index);
				break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_SHOW_BUTTON:
				// Opens the impeach shortcut (value 0) only for a player who is in a guild;
				// otherwise this message changes nothing.
				if (guildDate.IsJionGuild())
					FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.IMPEACH, 0);
				break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_BE_NOT:
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_THIS:
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_CAPTAIN_OL:
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_OFFLINE_NOT:
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_MEMBER_NOT:
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_CAPITAL_NOT:
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_UNDO_RIGHT_NOT:
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_POLL_SUCCEED:
				// These eight results share one prompt path. content is chosen by sub-code and
				// passed as the single argument that OnCallText1 requires. CAPTAIN_OL and
				// OFFLINE_NOT use the same key, formatted with guildDate.offlineForImpeach. Only
				// POLL_SUCCEED also notifies subscribers.
				string content = string.Empty;
				if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_BE_NOT)
					content = TextManager.GetString("ui_form_guild_56");
				else if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_THIS)
					content = TextManager.GetString("ui_form_guild_60");
				else if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_CAPTAIN_OL)
					content = TextManager.GetString("ui_form_guild_47", guildDate.offlineForImpeach);
				else if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_OFFLINE_NOT)
					content = TextManager.GetString("ui_form_guild_47", guildDate.offlineForImpeach);
				else if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_MEMBER_NOT)
					content = TextManager.GetString("ui_form_guild_46");
				else if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_CAPITAL_NOT)
					content = TextManager.GetString("equip_smelt_006");
				else if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_UNDO_RIGHT_NOT)
					content = TextManager.GetString("ui_form_guild_59");
				else if (msg == GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_POLL_SUCCEED)
				{
					content = TextManager.GetString("ui_form_guild_53");
					if (null != guildResponseImpeachSuccessCallBack)
						guildResponseImpeachSuccessCallBack.ExecuteCalls(args, index);
				}
				if (!GUIManager.HasView<SystemText>())
					GUIManager.ShowView<SystemText>();
				// The text travels in a one-element object array, which matches OnCallText1's
				// check for exactly one string argument.
				GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(GuildDataManager.OnCallText1), new object[] { content });
				break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_START_SUCCEED:
				if (!GUIManager.HasView<SystemText>())
					GUIManager.ShowView<SystemText>();
				// A started impeach shows its fixed prompt, then tells the open-impeach
				// subscribers.
				GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(OnCallSystemText1));
				if (null != guildOpenImpeachSuccessCallBack)
					guildOpenImpeachSuccessCallBack.ExecuteCalls(args, index);
				break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_UNDO_SUCCEED:
				if (!GUIManager.HasView<SystemText>())
					GUIManager.ShowView<SystemText>();
				GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(OnCallSystemText2));
				// After an undo, the impeach panel is destroyed if it exists, and only then are
				// subscribers told.
				if (GUIManager.HasView<GuildImpeachPanel>())
					GUIManager.DestroyView<GuildImpeachPanel>();
				if (null != guildUndoImpeachSuccessCallBack)
					guildUndoImpeachSuccessCallBack.ExecuteCalls(args, index);
				break;
			case GuildData.SCGuildMsg.GUILD_IMPEACH_RETURN_PROGRESS_NOT:
				if (!GUIManager.HasView<SystemText>())
					GUIManager.ShowView<SystemText>();
				GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(OnCallSystemText3));
				// Both guild info and impeach info are requested again from the server here. Their
				// replies are handled when they arrive, not within this call.
				QueryGuildInfo();
				QueryGuildImpeachInfo();
				break;
			default:
				break;
		}
    }

	/// <summary>
	/// View callback that adds one prompt line whose text is the caller's single string argument.
	/// It does nothing when args is null, has other than one element, or holds a non-string, and
	/// when view is not a SystemText.
	/// </summary>
	public static void OnCallText1(IView view, params object[] args)
	{
		if (args == null || args.Length != 1)
			return;
		string newContent = args[0] as string;
		if (newContent == null)
			return;
		SystemText systemText = view as SystemText;
		if (null != systemText)
		{
			// All three fields are set because the object comes from a pool and may still hold
			// values from an earlier use. top false and style NONE match every other prompt built
			// in this class.
			PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			info.top = false;
			info.content = newContent;
			info.style = PromptType.Style.NONE;
			systemText.AddText(info);
		}
	}
	/// <summary>
	/// Works like OnCallText1 but ignores args and uses a fixed text key. OnCallSystemText1 to
	/// OnCallSystemText5 follow the same pattern, each with its own key.
	/// </summary>
	public static void OnCallSystemText(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (null != systemText)
		{
			PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			info.top = false;
			info.content = TextManager.GetString("ui_form_guild_61");
			info.style = PromptType.Style.NONE;
			systemText.AddText(info);
		}
	}
	public static void OnCallSystemText1(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (null != systemText)
		{
			PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			info.top = false;
			info.content = TextManager.GetString("ui_form_guild_50");
			info.style = PromptType.Style.NONE;
			systemText.AddText(info);
		}
	}
	public static void OnCallSystemText2(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (null != systemText)
		{
			PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			info.top = false;
			info.content = TextManager.GetString("ui_form_guild_57");
			info.style = PromptType.Style.NONE;
			systemText.AddText(info);
		}
	}
	public static void OnCallSystemText3(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (null != systemText)
		{
			PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			info.top = false;
			info.content = TextManager.GetString("ui_form_guild_62");
			info.style = PromptType.Style.NONE;
			systemText.AddText(info);
		}
	}
	/// <summary>
	/// The key here is the same one that OnGuildDineCallBack writes to guild chat on the feast-end
	/// event.
	/// </summary>
	public static void OnCallSystemText4(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (null != systemText)
		{
			PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			info.top = false;
			info.content = TextManager.GetString("UI460008");
			info.style = PromptType.Style.NONE;
			systemText.AddText(info);
		}
	}
	public static void OnCallSystemText5(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (null != systemText)
		{
			PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			info.top = false;
			info.content = TextManager.GetString("UI460007");
			info.style = PromptType.Style.NONE;
			systemText.AddText(info);
		}
	}
    /// <summary>
    /// Dispatcher for guild-defence messages, laid out like OnGuildInfoCallBack: the sub-code is at
    /// position 2 and handlers start at 3. Two sub-codes also change the guild shortcut.
    /// </summary>
    public static void OnGuildActivityCallBack(VarList args)
    {
        int index = 2;
        GuildActivityData.SC_GUILD_DEFEND msg = (GuildActivityData.SC_GUILD_DEFEND)args.GetInt(index++);
        switch (msg)
        {
            case GuildActivityData.SC_GUILD_DEFEND.SC_GUILD_DEFEND_PLANE_DATA:
                if (null != towerPanelDataCallBack)
                    towerPanelDataCallBack.ExecuteCalls(args, index);
                break;
            case GuildActivityData.SC_GUILD_DEFEND.SC_GUILD_DEFEND_PLANE_DATA_END:
                if (null != towerDefenseFinishCallBack)
                    towerDefenseFinishCallBack.ExecuteCalls(args, index);
                // Once the defence data ends, the guild shortcut is cleared with -1 after
                // subscribers have run.
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GUILD, -1);
                break;
            case GuildActivityData.SC_GUILD_DEFEND.SC_GUILD_DEFEND_PLAYER_GOLD:
                if (null != towerPlayerGoldCallBack)
                    towerPlayerGoldCallBack.ExecuteCalls(args, index);
                break;
            case GuildActivityData.SC_GUILD_DEFEND.SC_GUILD_DEFEND_DIFFICULT:
                if (null != GuildActivityDiffCallBack)
                    GuildActivityDiffCallBack.ExecuteCalls(args, index);
                break;
            case GuildActivityData.SC_GUILD_DEFEND.SC_GUILD_DEFEND_TRAP_CD:
                if (null != TrapCoolTimeCallBack)
                    TrapCoolTimeCallBack.ExecuteCalls(args, index);
                break;
            case GuildActivityData.SC_GUILD_DEFEND.SC_GUILD_DEFEND_RUNNING:
                {
                    // The running flag at position 3 becomes a bool for the prompt subscribers.
                    // The same value picks the shortcut state: 1 gives 0, and any other value, 0
                    // included, gives -1.
                    int boolState = args.GetInt(index++);
                    if (null != GuildActivityOpenPromptCallBack)
                        GuildActivityOpenPromptCallBack.ExecuteCalls(boolState == 1);
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GUILD, boolState == 1 ? 0 : -1);
                    break;
                }
            case GuildActivityData.SC_GUILD_DEFEND.SC_GUILD_DEFEND_WARNING:
                if (null != towerPromptCallBack)
                    towerPromptCallBack.ExecuteCalls(args, index);
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// 帮派宴会相应
	/// </summary>
	/// <param name="args"></param>
	public static void OnGuildDineCallBack(VarList args)
	{
		// The value at position 2 selects the feast event. Unlike the other dispatchers, it is not
		// skipped past: subscribers get only args and must find their fields themselves. Values
		// outside 0 to 5 are ignored.
		int index = args.GetInt(2);
		if (index == 0)
		{
			// The start event is dropped when there is no local role, no feast unit, or openLevel
			// above the role's GuildLevel. For example, openLevel 3 with GuildLevel 2 returns
			// before any subscriber runs.
			if (null == ObjectManager.mRole)
				return;
			GuildActivityData.GuildActivityUnit unit = activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.DINNER);
			if (null == unit)
				return;
			if (unit.openLevel > ObjectManager.mRole.GuildLevel)
				return;

			if (null != guildDineStartCallBack)
				guildDineStartCallBack.ExecuteCalls(args);
			// The subscribers above run even for a player outside a guild; only the shortcut and
			// the guild-chat line require membership.
			if (guildDate.IsJionGuild())
			{
				FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.DINNER, 0);
				ChatDataManager.AddSysInfos(ChatDataManager.ChatType.Faction_System, "System", TextManager.GetString("UI460012"));
			}
		}
		else if (index == 2)
		{
			if (null != guildDrinkCallBack)
				guildDrinkCallBack.ExecuteCalls(args);
		}
		else if (index == 3)
		{
			if (null != guildCurStepCallBack)
				guildCurStepCallBack.ExecuteCalls(args);
		}
		else if (index == 1)
		{
			//临时用来作为宴会结束
			FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.DINNER, -1);
			// The shortcut was closed before this check, so it is cleared for non-members too; the
			// prompt and chat line go only to members.
			if (!guildDate.IsJionGuild())
				return;
			if (!GUIManager.HasView<SystemText>())
				GUIManager.ShowView<SystemText>();
			GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(OnCallSystemText4));
			ChatDataManager.AddSysInfos(ChatDataManager.ChatType.Faction_System, "System", TextManager.GetString("UI460008"));
		}
		else if (index == 4)
		{
			// Records that this message arrived. If the model already reports done, the pig action
			// starts now and isFbxDone is reset, so a later message alone does not start it again.
			// Otherwise only isReceiveMsg stays set.
			PigWineJarManager.GetInstance().isReceiveMsg = true;
			if (PigWineJarManager.GetInstance().isFbxDone)
			{
				PigWineJarManager.GetInstance().PigActionTotalEntry();
				PigWineJarManager.GetInstance().isFbxDone = false;
			}
		}
		else if (index == 5)
		{
			// Builds the pig model on the immortal NPC object held by the same manager.
			PigWineJarManager.GetInstance().CreatePigFBX(PigWineJarManager.GetInstance().pigImmortalNpcObj);
		}
	}

    #region GuildActivity
    /// <summary>
    /// Guild-activity requests all use CLIENT_CUSTOMMSG_GUILD_ACTIVITY, with a sub-command number
    /// first. For example, QueryOpenGuildActivity(2) sends sub-command 0 followed by 2. Each method
    /// returns whatever SendCustom reports.
    /// </summary>
    public static bool QueryOpenGuildActivity(int diff)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 0, diff);
    }

	/// <summary>
	/// 打开帮战天魔凿界
	/// </summary>
	/// <returns></returns>
	public static bool QueryTianMoActivity()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 10);
	}

    public static bool QueryEnterGuildActivity()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 1);
    }

    public static bool QueryQuitGuildActivity()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 2);
    }

    public static bool QueryTowerUpGrade(int index)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 3, index);
    }

    public static bool QueryTowerReplace(int index, int type)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 4, index, type);
    }

    public static bool QueryTowerActivityData()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 5);
    }

    public static bool QueryTowerActivityGoldAndWood()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 6);
    }

    public static bool QueryTowerDiff()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 7);
    }

    public static bool QueryTrapCD()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 9);
    }

    public static bool PutTrap(int index)
    {
        // Sub-command 8 places a trap at index, while QueryTrapCD uses 9. The number, not the
        // order of these methods, identifies the action.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_ACTIVITY, 8, index);
    }
    #endregion

    /// <summary>
    /// General guild requests use CLIENT_CUSTOMMSG_GUILD. For example, QueryGuildList(4) sends
    /// sub-command 1 then 4, and CreateGuild sends 0 with the name.
    /// </summary>
    public static bool QueryGuildList(int page)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 1, page);
    }

    public static bool SearchGuildListByName(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 2, name);
    }

    public static bool CreateGuild(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 0, name);
    }

    public static bool ApplyGuildByName(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 3, name);
    }

    public static bool CancelApplyGuildByName(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 4, name);
    }

    public static bool QueryGuildInfo()
    {
        // Also called by OnGuildInfoCallBack on GUILD_IMPEACH_RETURN_PROGRESS_NOT to refresh the
        // guild state.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 7);
    }

    public static bool ModifyGuildNotice(WideString str)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 10, str);
    }

    public static bool GuildDonation(int id)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 14, id);
    }

    public static bool QueryGuildMember()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 8);
    }

    public static bool UpJobGuildMember(WideString name)
    {
        // Promotion and demotion send 15 and 16, each followed by the member name.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 15, name);
    }

    public static bool DownJobGuildMember(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 16, name);
    }

    public static bool HandOverLeader(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 19, name);
    }

    public static bool KickedOutGuildMember(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 12, name);
    }

    public static bool LeaveGuild()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 11);
    }

    public static bool QueryGuildShop()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 17);
    }

    public static bool BuyGuildShopItem(int index,int count)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 18,index, count);
    }

    public static bool QueryGuildApplyMember()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 9);
    }

    public static bool AcceptApplyMember(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 5, name);
    }

    public static bool RefuseApplyMember(WideString name)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 6, name);
    }

	public static bool QueryGuildLog(int flag)
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 22, flag);
	}

	public static bool QueryGuildDonateLog()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 23);
	}

    public static bool QueryModifyGuildDeclaration(WideString content)
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 24, content);
    }

    public static bool QueryGuildDonateState()
    {
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 25);
    }

	/// <summary>
	/// 查询弹劾面板信息
	/// </summary>
	/// <returns></returns>
	public static bool QueryGuildImpeachInfo()
	{
		// Also called by OnGuildInfoCallBack on GUILD_IMPEACH_RETURN_PROGRESS_NOT, right after
		// QueryGuildInfo.
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 26);
	}

	/// <summary>
	/// 发起弹劾
	/// </summary>
	/// <returns></returns>
	public static bool QueryGuildImpeachOpen()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 27);
	}

	/// <summary>
	/// 相应弹劾投票请求
	/// </summary>
	/// <returns></returns>
	public static bool QueryGuildImpeachProgressInfo()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 28);
	}

	/// <summary>
	/// 撤销弹劾
	/// </summary>
	/// <returns></returns>
	public static bool QueryGuildImpeachUnDo()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 29);
	}

	/// <summary>
	/// 是否已经投票查询
	/// </summary>
	/// <returns></returns>
	public static bool QueryGuildPrespondImpeach()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD, 30);
	}

	public static bool EnterGuildStation()
	{
		// Station requests use sub-command 0 to enter, with a second value that picks the scene: 0
		// here, 1 in EnterGuildDineStation. Sub-command 1 leaves.
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_STATION, 0, 0);
	}

	/// <summary>
	/// 离开帮战场景
	/// </summary>
	/// <returns></returns>
	public static bool LeaveGuildStation()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_STATION, 1);
	}

	/// <summary>
	/// 宴会领取奖励
	/// </summary>
	/// <returns></returns>
	public static bool RecieveGuildDineReward(GuildData.GuildDineRewardType rewardType)
	{
		// The enum is sent as its int value, so renumbering GuildDineRewardType members would
		// change what goes to the server.
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_DINE, 0, (int)rewardType);
	}

	/// <summary>
	/// 进入宴会场景
	/// </summary>
	/// <returns></returns>
	public static bool EnterGuildDineStation()
	{
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_STATION, 0, 1);
	}

	/// <summary>
	/// 请求宴会状态
	/// </summary>
	/// <returns></returns>
	public static bool RequestDineState()
	{
		// Sub-command 1 on the dine header; reward claims use 0 with the reward type.
		return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_DINE, 1);
	}

	public enum DonationType { COPPER, SILVER }


    /// <summary>
    /// 设置其他玩家皮肤之后弹出提示
    /// </summary>
    public static bool PopOtherChangeSkinText(string playerName)
    {		
		//播放白虎交互音效
		if (PigWineJarManager.GetInstance().isPigImmortalAppear){
			return false;
		}
		// Reached only when the immortal pig is not showing, so the sound and prompt are skipped
		// otherwise. The player name becomes the single argument OnCallText checks for. This path
		// and the early one both return false.
		SoundControl.PlayUIAudio(SoundInfoEnum.AUDIO_INFO_143);
		if (!GUIManager.HasView<SystemText>())
			GUIManager.ShowView<SystemText>();
		GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(OnCallText), playerName);
        return false;
    }

    /// <summary>
    /// Formats the UI460006 text with the player name. It skips silently on missing or non-string
    /// args, or on a view that is not a SystemText.
    /// </summary>
    private static void OnCallText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
            return;
        string userName = args[0] as string;
        if (userName == null)
            return;
        SystemText systemText = view as SystemText;
        if (null != systemText)
        {
            PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            info.top = false;
            info.content = TextManager.GetString("UI460006", userName);
            info.style = PromptType.Style.NONE;
            systemText.AddText(info);
        }
    }

	/// <summary>
	/// 设置自己皮肤之后弹出提示
	/// </summary>
	/// <returns></returns>
	public static bool PopChangeSkinText()
	{
		//播放白虎交互音效
		if (PigWineJarManager.GetInstance().isPigImmortalAppear){
			return false;
		}
		// Unlike PopOtherChangeSkinText, this method returns true when it plays the sound and
		// makes the view ready. It adds no prompt text itself.
		SoundControl.PlayUIAudio(SoundInfoEnum.AUDIO_INFO_143);
		if (!GUIManager.HasView<SystemText>())
			GUIManager.ShowView<SystemText>();
		return true;
	}
}
