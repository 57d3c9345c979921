/*
 * Shows a row of quick-function buttons whose visibility and countdowns follow reports from
 * FastFunctionManager. OnStart finds each named child object and wraps it in a PromptObject stored
 * under a fixed slot number, together with its click handler and function type. While the
 * container is shown, OnFunctionPromptCallBack receives (type, value) pairs, records them in
 * functionList and calls RefView. RefView places the visible buttons left to right and hides the
 * rest. OnClick passes a click to each PromptObject until one claims it, and the handlers then
 * open panels, show confirmation prompts or send custom commands; several of them report -1 back
 * to FastFunctionManager after use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FunctionPromptContainer : MainViewContainer
{
    /// <summary>
    /// Buttons keyed by slot number; OnStart fills it and OnHide empties it. RefView and OnClick
    /// walk it by index through GetKey, so its index order decides both layout order and which
    /// button gets a click first.
    /// </summary>
    private DictionaryEx<int, PromptObject> promptList = new DictionaryEx<int, PromptObject>();

    /// <summary>
    /// Holds the last value reported for each function, keyed by the integer of its FunctionType.
    /// RefView reads it with promptList slot keys, so a button reacts only to reports whose type
    /// integer equals its slot number. OnHide does not clear it, so values persist across hides.
    /// </summary>
    private Dictionary<int, long> functionList = new Dictionary<int, long>();

    /// <summary>
    /// Local position of the first visible button; each further visible button sits w units to its
    /// right along x, with y and z unchanged.
    /// </summary>
    Vector3 start = new Vector3(-75, 200, 0);
    /// <summary>
    /// Horizontal step between visible buttons. With start.x at -75, the third visible button lands
    /// at -75 + 2*65 = 55.
    /// </summary>
    float w = 65;
    /// <summary>
    /// Cooldown mask under the hijackhelp button. It stays null if that button or its UIMask child
    /// is absent, and both hijack methods check for that.
    /// </summary>
    GameObject m_UIMaskHijackCallHelp = null;

    public FunctionPromptContainer(GameObject go) : base(go, true, true, false)
    {
    }

    /// <summary>
    /// Each child is optional, and a missing object just leaves its slot unset. Slot numbers do not
    /// follow lookup order: guild takes 6 before help takes 2, and CrossServerFightReady takes 36
    /// after CrossServerFightMatch takes 37. The three LeagueWar slots share one handler, and so do
    /// the two CrossServerFight slots.
    /// </summary>
    public override void OnStart()
    {
        GameObject go = null;
        go = GetChild("off");
        if (go != null)
        {
            promptList[0] = new PromptObject(go, OnCompensation, FastFunctionManager.FunctionType.COMPENSATION);
        }
        go = GetChild("team");
        if (go != null)
        {
            promptList[1] = new PromptObject(go, OnTeam, FastFunctionManager.FunctionType.TEAM);
        }
        go = GetChild("guild");
        if (go != null)
        {
            promptList[6] = new PromptObject(go, OnGuild, FastFunctionManager.FunctionType.GUILD);
        }
        go = GetChild("help");
        if (go != null)
        {
            promptList[2] = new PromptObject(go, OnHelp, FastFunctionManager.FunctionType.HELP);
        }
        go = GetChild("leader");
        if (go != null)
        {
            promptList[3] = new PromptObject(go, OnLeader, FastFunctionManager.FunctionType.LEADER);
        }
        go = GetChild("dinner");
        if (go != null)
        {
            promptList[5] = new PromptObject(go, OnDinner, FastFunctionManager.FunctionType.DINNER);
        }
        go = GetChild("impeach");
        if (go != null)
        {
            promptList[4] = new PromptObject(go, OnImpeach, FastFunctionManager.FunctionType.IMPEACH);
        }
        go = GetChild("transport");
        if (go != null)
        {
            promptList[7] = new PromptObject(go, OnTransport, FastFunctionManager.FunctionType.TRANSPORT);
        }
        go = GetChild("gift");
        if (go != null)
        {
            promptList[8] = new PromptObject(go, OnGift, FastFunctionManager.FunctionType.GIFT);
        }
        go = GetChild("kingWelfare");
        if (go != null)
        {
            promptList[9] = new PromptObject(go, OnKingWelfare, FastFunctionManager.FunctionType.KINGWELFARE);
        }
        go = GetChild("crossfight");
        if (go != null)
        {
            promptList[10] = new PromptObject(go, OnCrossFightApply, FastFunctionManager.FunctionType.CROSSFIGHT_APPLY);
        }
        go = GetChild("battlewar");
        if (go != null)
        {
            promptList[11] = new PromptObject(go, OnCrossFightEnter, FastFunctionManager.FunctionType.CROSSFIGHT_ENTER);
        }
        go = GetChild("treasurySeeking");
        if (go != null)
        {
            promptList[12] = new PromptObject(go, OnTreasurySeeking, FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING);
        }
        go = GetChild("blackstore");
        if (go != null)
        {
            promptList[13] = new PromptObject(go, OnShowBlackStore, FastFunctionManager.FunctionType.BLACKSTORE);
        }
        go = GetChild("guildHelp");
        if (go != null)
        {
            promptList[14] = new PromptObject(go, OnShowGuildHelp, FastFunctionManager.FunctionType.GUILDHELP);
        }
        go = GetChild("fireworks");
        if (go != null)
        {
            promptList[15] = new PromptObject(go, OnFireworks, FastFunctionManager.FunctionType.FIRWWORKS);
        }
        go = GetChild("nationalactivity");
        if (go != null)
        {
            promptList[16] = new PromptObject(go, OnNationalActivity, FastFunctionManager.FunctionType.NATIONALACTIVITY);
        }
        go = GetChild("teacher");
        if (go != null)
        {
            promptList[18] = new PromptObject(go, OnTeacherList, FastFunctionManager.FunctionType.TEACHERLIST);
        }
        go = GetChild("pupil");
        if (go != null)
        {
            promptList[19] = new PromptObject(go, OnPupilList, FastFunctionManager.FunctionType.PUPILLIST);
        }
        go = GetChild("teacherpupilTask");
        if (go != null)
        {
            promptList[20] = new PromptObject(go, OnTeacherPupilTask, FastFunctionManager.FunctionType.TEACHER_PUPIL_TASK);
        }
        go = GetChild("helpfriends");
        if (go != null)
        {
            promptList[17] = new PromptObject(go, OnHelpFriends, FastFunctionManager.FunctionType.HELPFRIENDS);
        }
        go = GetChild("distributeCar");
        if (go != null)
        {
            promptList[21] = new PromptObject(go, OnDistributeCar, FastFunctionManager.FunctionType.Distribute_Car);
        }
        go = GetChild("hijackhelp");
        if (go != null)
        {
            // The mask starts hidden and gets a BtnCoolDown if it has none, so that
            // SetHijackCallHelpCD and OnHijackHelp can find that component later.
            m_UIMaskHijackCallHelp = IView.GetChild("UIMask", go);
            if (m_UIMaskHijackCallHelp != null)
            {
                m_UIMaskHijackCallHelp.SetActive(false);
                BtnCoolDown btnCoolDownRecruit = m_UIMaskHijackCallHelp.GetComponent<BtnCoolDown>();
                if (!btnCoolDownRecruit)
                {
                    btnCoolDownRecruit = m_UIMaskHijackCallHelp.AddComponent<BtnCoolDown>();
                }
            }
            promptList[22] = new PromptObject(go, OnHijackHelp, FastFunctionManager.FunctionType.HIJACK_HELP);
        }
        go = GetChild("manorwar");
        if (go != null)
        {
            promptList[23] = new PromptObject(go, OnManorWar, FastFunctionManager.FunctionType.ManorWar);
        }
        go = GetChild("cvcMate");
        if (go != null)
        {
            promptList[24] = new PromptObject(go, OnCVCMate, FastFunctionManager.FunctionType.CVCMate);
        }
        go = GetChild("cvcEnter");
        if (go != null)
        {
            promptList[25] = new PromptObject(go, OnCVCEnter, FastFunctionManager.FunctionType.CVCEnter);
        }
        go = GetChild("MapMatch");
        if (go != null)
        {
            promptList[26] = new PromptObject(go, OnMapMatch, FastFunctionManager.FunctionType.MapMatch);
        }
        go = GetChild("MapMatchEnter");
        if (go != null)
        {
            promptList[27] = new PromptObject(go, OnMapMatchEnter, FastFunctionManager.FunctionType.MapMatchEnter);
        }
        go = GetChild("OneOnOneMatch");
        if (go != null)
        {
            promptList[28] = new PromptObject(go, OneOnOneMatch, FastFunctionManager.FunctionType.OneOnOneMatch);
        }
        go = GetChild("OneOnOneEnter");
        if (go != null)
        {
            promptList[29] = new PromptObject(go, OneOnOneEnter, FastFunctionManager.FunctionType.OneOnOneEnter);
        }
        go = GetChild("CrossServerTeamMatch");
        if (go != null)
        {
            promptList[30] = new PromptObject(go, OnCrossServerTeamMatch, FastFunctionManager.FunctionType.CrossServerMatch);
        }
        go = GetChild("CrossServerTeamEnter");
        if (go != null)
        {
            promptList[31] = new PromptObject(go, OnCrossServerTeamEnter, FastFunctionManager.FunctionType.CrossServerEnter);
        }
        go = GetChild("BossComing");
        if (go != null)
        {
            promptList[32] = new PromptObject(go, OnCallBossComing, FastFunctionManager.FunctionType.BossComing);
        }

        go = GetChild("LeagueWarApply");
        if (go != null)
        {
            promptList[33] = new PromptObject(go, OnCallLeagueWar, FastFunctionManager.FunctionType.LeagueWarApply);
        }
        go = GetChild("LeagueWarReady");
        if (go != null)
        {
            promptList[34] = new PromptObject(go, OnCallLeagueWar, FastFunctionManager.FunctionType.LeagueWarReady);
        }
        go = GetChild("LeagueWarMatch");
        if (go != null)
        {
            promptList[35] = new PromptObject(go, OnCallLeagueWar, FastFunctionManager.FunctionType.LeagueWarMatch);
        }
        go = GetChild("CrossServerFightMatch");
        if (null != go)
        {
            promptList[37] = new PromptObject(go, OnCrossServerFight, FastFunctionManager.FunctionType.CrossServerFightMatch);
        }
        go = GetChild("CrossServerFightReady");
        if (null != go)
        {
            promptList[36] = new PromptObject(go, OnCrossServerFight, FastFunctionManager.FunctionType.CrossServerFightReady);
        }
    }

    /// <summary>
    /// Registers for function reports before the scene check runs; OnHide undoes the registration.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        FastFunctionManager.AddFunctionPromptCallback(OnFunctionPromptCallBack);
        OnRoleEnter();
    }

    /// <summary>
    /// Hides the whole container in the listed scene modes, in team work while
    /// CrossServerMatchManager.bIsTeamCrossServer is set, and in any station scene. Every other
    /// mode shows it, so each call re-evaluates the state from the current scene.
    /// </summary>
    public override void OnRoleEnter()
    {
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.GuildTowerDenfese || mode == SceneMode.CrossFight || mode == SceneMode.CrossGuild || mode == SceneMode.NianShou
             || mode == SceneMode.CVCWar || mode == SceneMode.ManorWar || mode == SceneMode.MapMath
             || (mode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer)
            || GameSceneManager.bStationScene)
        {
            Active = false;
        }
        else
        {
            Active = true;
        }
    }

    /// <summary>
    /// After Clear, OnClick and RefView find no buttons until promptList is filled again, while
    /// functionList keeps its values.
    /// </summary>
    public override void OnHide()
    {
        FastFunctionManager.RemoveFunctionPromptCallback(OnFunctionPromptCallBack);
        promptList.Clear();
    }

    /// <summary>
    /// Tries the buttons in index order and returns true at the first PromptObject whose OnClick
    /// returns true. A result of false means no button took the click.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        int len = promptList.Count;
        for (int i = 0; i < len; i++)
        {
            if (promptList[promptList.GetKey(i)] != null)
            {
                if (promptList[promptList.GetKey(i)].OnClick(go))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void OnFunctionPromptCallBack(params object[] args)
    {
        // Ignores anything but exactly two arguments. args[0] is unboxed as int before the enum
        // cast and args[1] as long, so other boxed types throw InvalidCastException.
        if (args == null || args.Length != 2)
        {
            return;
        }
        FastFunctionManager.FunctionType type = (FastFunctionManager.FunctionType)(int)args[0];
        long error = (long)args[1];
        // A newer report for the same type overwrites the older one, and every report lays out all
        // buttons again.
        functionList[(int)type] = error;
        RefView();
    }

    /// <summary>
    /// Recomputes every button from functionList. A missing entry or a negative value hides the
    /// button, and zero shows it with 0. A positive value is treated as an absolute deadline in
    /// seconds and turned into the remaining time.
    /// </summary>
    private void RefView()
    {
        if (null == promptList)
        {
            return;
        }
        int len = promptList.Count;
        int activeIndex = 0;
        for (int i = 0; i < len; i++)
        {
            if (promptList[promptList.GetKey(i)] != null)
            {
                if (functionList.ContainsKey(promptList.GetKey(i)))
                {
                    long time = functionList[promptList.GetKey(i)];
                    if (time >= 0)
                    {
                        if (functionList[promptList.GetKey(i)] > 0)
                        {
                            // Current time as whole seconds since DateTime's zero tick on the
                            // local clock, so a stored deadline must use that same scale. Example:
                            // a deadline of now plus 30 gives time 30, and the button is shown
                            // with 30.
                            System.TimeSpan nerverTime = new System.TimeSpan(DateTime.Now.Ticks);
                            time = functionList[promptList.GetKey(i)] - (long)nerverTime.TotalSeconds;
                            // A deadline reached exactly becomes -1, so the button is hidden like
                            // an expired one rather than shown like a stored 0.
                            if (time == 0)
                            {
                                time = -1;
                            }
                        }
                        // When the remaining time is negative, the button is neither placed nor
                        // counted, and it is hidden with OnHide. Later buttons then close
                        // the gap.
                        if (time >= 0)
                        {
                            // The position is copied from start and shifted by the count of
                            // buttons already placed, not by slot number.
                            Vector3 po = start;
                            po.x = po.x + activeIndex * w;
                            promptList[promptList.GetKey(i)].transform.localPosition = po;
                            promptList[promptList.GetKey(i)].OnShow((int)time);
                            activeIndex++;
                        }
                        else
                        {
                            promptList[promptList.GetKey(i)].OnHide();
                        }
                    }
                    else
                    {
                        promptList[promptList.GetKey(i)].OnHide();
                    }
                }
                else
                {
                    promptList[promptList.GetKey(i)].OnHide();
                }
            }
        }
    }

    /// <summary>
    /// Plays UI sound 1, then sends the fire-module custom message with the single argument 0.
    /// </summary>
    void OnFireworks()
    {
        SoundControl.PlayUIAudio(1);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE, new object[] { 0 });
    }


    /// <summary>
    /// Any open SystemPrompt is destroyed first so that the fresh pooled PromptType is the one
    /// displayed. Confirming the prompt calls ConfirmQuit.
    /// </summary>
    void OnNationalActivity()
    {
        SoundControl.PlayUIAudio(1);
        string promptText = string.Empty;
        promptText = TextManager.GetUIString("UI232010");

        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 3;
        prompt.title = TextManager.GetUIString("UI50022");
        prompt.content = promptText;
        prompt.style = PromptType.Style.CANCEL;
        prompt.callback_ok = ConfirmQuit;
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(prompt);
    }

    /// <summary>
    /// OK handler for the national-activity prompt. It sends the banquet-state custom message with
    /// argument 1 and does not use its PromptType argument.
    /// </summary>
    void ConfirmQuit(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[] { 1 });
    }

    void OnCompensation()
    {
        if (!GUIManager.HasView<OfflineRecoupPanel>())
        {
            GUIManager.ShowView<OfflineRecoupPanel>();
        }
    }

    void OnTeam()
    {
        if (!GUIManager.HasView<TeamAssistPanel>())
        {
            GUIManager.ShowView<TeamAssistPanel>();
        }
    }

    /// <summary>
    /// Run by GUIManager.CallViewFunc against the SystemPrompt view, and does nothing if the view
    /// is some other type. It fills a pooled PromptType whose OK callback asks GuildDataManager to
    /// query entry to the guild activity.
    /// </summary>
    private void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt sysView = view as SystemPrompt;
        if (null != sysView)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = 3;
            prompt.title = TextManager.GetUIString("UI30108");
            prompt.content = TextManager.GetString("guild_activity_enter_msg");
            prompt.style = PromptType.Style.CANCEL;
            prompt.callback_ok = (PromptType p) =>
            {
                GuildDataManager.QueryEnterGuildActivity();
            };
            sysView.UpdateContent(prompt);
        }
    }

    /// <summary>
    /// Reports -1 for GUILD first; if that value comes back through the callback, RefView hides the
    /// button. The SystemPrompt is shown before CallViewFunc so that OnCallSystemPrompt has a view
    /// to fill.
    /// </summary>
    void OnGuild()
    {
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GUILD, -1);
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
    }

    /// <summary>
    /// Same pattern as OnCallSystemPrompt with a different message; its OK callback enters the
    /// guild station. The BossComing button uses it.
    /// </summary>
    void OnSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt sysView = view as SystemPrompt;
        if (null != sysView)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = 3;
            prompt.title = TextManager.GetUIString("UI30108");
            prompt.content = TextManager.GetString("UIGuildBuildLYC007");
            prompt.style = PromptType.Style.CANCEL;
            prompt.callback_ok = (PromptType p) =>
            {
                GuildDataManager.EnterGuildStation();
            };
            sysView.UpdateContent(prompt);
        }
    }

    void OnCallBossComing()
    {
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(OnSystemPrompt);
    }

    /// <summary>
    /// Shared by all three LeagueWar slots, and opens GuildCrossPanel only if it is not already
    /// open.
    /// </summary>
    void OnCallLeagueWar()
    {
        if (!GUIManager.HasView<GuildCrossPanel>())
        {
            GUIManager.ShowView<GuildCrossPanel>();
        }
    }

    /// <summary>
    /// Shared by both CrossServerFight slots, and opens the same panel as OnCrossFightApply.
    /// </summary>
    void OnCrossServerFight()
    {
        if (!GUIManager.HasView<CrossServerFightMainPanel>())
        {
            GUIManager.ShowView<CrossServerFightMainPanel>();
        }
    }

    void OnHelp()
    {
        if (!GUIManager.HasView<AskForHelpPanel>())
        {
            GUIManager.ShowView<AskForHelpPanel>();
        }
    }

    /// <summary>
    /// Does nothing while CreateTeamPanel is open. Otherwise the panel opens only when
    /// CreateTeamPanel.m_TeamOrSignal is set, but LEADER is reported as -1 either way.
    /// </summary>
    void OnLeader()
    {
        if (!GUIManager.HasView<CreateTeamPanel>())
        {
            if (CreateTeamPanel.m_TeamOrSignal != null)
            {
                GUIManager.ShowView<CreateTeamPanel>(CreateTeamPanel.m_TeamOrSignal);
            }
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.LEADER, -1);
        }
    }

    /// <summary>
    /// When the config says treasure seeking is closed, shows a tip and reports -1 for the button.
    /// Otherwise it sends the dig-treasure custom message with argument 4.
    /// </summary>
    void OnTreasurySeeking()
    {
        if (!TreasurySeekingCfg.IsTreasureSeekingOpen())
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UITreasurySeeking9"), PromptType.Style.OK);
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM_TREASURY_SEEKING, -1);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, new object[] { 4 });
        }
    }

    /// <summary>
    /// Same prompt pattern as OnCallSystemPrompt; its OK callback enters the guild dining station.
    /// </summary>
    void OnCallSystemPrompt1(IView view, params object[] args)
    {
        SystemPrompt sysView = view as SystemPrompt;
        if (null != sysView)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = 3;
            prompt.title = TextManager.GetUIString("UI30108");
            prompt.content = TextManager.GetUIString("UI460014");
            prompt.style = PromptType.Style.CANCEL;
            prompt.callback_ok = (PromptType content) =>
            {
                GuildDataManager.EnterGuildDineStation();
            };
            sysView.UpdateContent(prompt);
        }
    }

    /// <summary>
    /// Outside a station scene, asks through SystemPrompt whether to enter the guild dining
    /// station. Inside one, it reads the GuildWineJar config value, parses it to a Vector3 and
    /// path-finds there in the current scene, passing 2f and no callback.
    /// </summary>
    void OnDinner()
    {
        if (!GameSceneManager.bStationScene)
        {
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt1);
            return;
        }
        else
        {
            string pos = GameConfigManager.GetConfigDataById("GuildWineJar");
            Vector3 target = UtilTools.ParseVector3(pos);
            FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), target, 2f, null);
        }
    }

    /// <summary>
    /// Asks an already open GuildImpeachPanel to query its impeach info again.
    /// </summary>
    private void OnCallGuildImpeachPanel(IView view, params object[] args)
    {
        GuildImpeachPanel impeachPanel = view as GuildImpeachPanel;
        if (null != impeachPanel)
        {
            impeachPanel.QueryImpeachInfo();
        }
    }

    /// <summary>
    /// An open panel is refreshed instead of reopened, and IMPEACH is reported as -1 in both cases.
    /// </summary>
    void OnImpeach()
    {
        if (GUIManager.HasView<GuildImpeachPanel>())
        {
            GUIManager.CallViewFunc<GuildImpeachPanel>(OnCallGuildImpeachPanel);
        }
        else
        {
            GUIManager.ShowView<GuildImpeachPanel>();
        }
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.IMPEACH, -1);
    }

    /// <summary>
    /// Fetches activity data first. The escort prompt opens only in OnReceiveEscort, once that data
    /// has arrived.
    /// </summary>
    void OnTransport()
    {
        ActivityDataManager.Init();
        ActivityDataManager.GetActivityData(OnReceiveEscort);
    }

    /// <summary>
    /// Rebuilds ActivityPrompt from scratch. It passes activity id 5's data, the current and total
    /// escort tasks and the transport flag, in that order, as a four-element array.
    /// </summary>
    void OnReceiveEscort()
    {
        ActivityVo vo = ActivityManager.GetActivityById(5);
        if (GUIManager.HasView<ActivityPrompt>())
        {
            GUIManager.DestroyView<ActivityPrompt>();
        }
        object[] data = new object[4] { vo, ActivityDataManager.escortCurrTask, ActivityDataManager.escortTotalTask, ActivityDataManager.bTransporting };
        GUIManager.ShowView<ActivityPrompt>(data);
    }

    /// <summary>
    /// Opens GiftPanel with argument 1, but only if it is not already open.
    /// </summary>
    void OnGift()
    {
        if (!GUIManager.HasView<GiftPanel>())
        {
            GUIManager.ShowView<GiftPanel>(1);
        }
    }

    void OnKingWelfare()
    {
        if (!GUIManager.HasView<KingWelfarePrompt>())
        {
            GUIManager.ShowView<KingWelfarePrompt>();
        }
    }

    void OnCrossFightApply()
    {
        if (!GUIManager.HasView<CrossServerFightMainPanel>())
        {
            GUIManager.ShowView<CrossServerFightMainPanel>();
        }
    }

    /// <summary>
    /// Opens the shop with argument 5 without checking for an open view, then reports BLACKSTORE as
    /// -1.
    /// </summary>
    void OnShowBlackStore()
    {
        GUIManager.ShowView<EquipmenetShopPanel>(5);
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.BLACKSTORE, -1);
    }

    /// <summary>
    /// Opens the panel without checking for an open view, then reports GUILDHELP as -1.
    /// </summary>
    void OnShowGuildHelp()
    {
        GUIManager.ShowView<GuildJionFightPanel>();
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.GUILDHELP, -1);
    }

    /// <summary>
    /// Hands entry to CrossServerFightManager's remind-to-enter method and opens no panel itself.
    /// </summary>
    void OnCrossFightEnter()
    {
        CrossServerFightManager.OnRemindUseEnterServer();
    }

    /// <summary>
    /// Same popup as OnPupilList; the enum argument selects the teacher list.
    /// </summary>
    void OnTeacherList()
    {
        GUIManager.ShowView<TeacherPupilPopPanel>(TeacherPupilEm.TEACHER);
    }

    void OnPupilList()
    {
        GUIManager.ShowView<TeacherPupilPopPanel>(TeacherPupilEm.PUPIL);
    }

    void OnTeacherPupilTask()
    {
        GUIManager.ShowView<TeacherSyncTask>();
    }

    void OnHelpFriends()
    {
        GUIManager.ShowView<HelpFriendsPanel>();
    }

    void OnDistributeCar()
    {
        if (!GUIManager.HasView<DistributeCarPanel>())
        {
            GUIManager.ShowView<DistributeCarPanel>();
        }
    }


    /// <summary>
    /// Ignores clicks while the mask's BtnCoolDown reports an active cooldown. With no mask or no
    /// component, the call goes through.
    /// </summary>
    void OnHijackHelp()
    {
        BtnCoolDown btCoolDown = m_UIMaskHijackCallHelp != null ? m_UIMaskHijackCallHelp.GetComponent<BtnCoolDown>() : null;
        if (btCoolDown != null && btCoolDown.IsHaveCd())
        {
            return;
        }
        HijackActivity.CallHijackHelp();
    }

    void OnManorWar()
    {
        if (!GUIManager.HasView<ManorChoosePanel>())
        {
            GUIManager.ShowView<ManorChoosePanel>();
        }
    }

    void OnCVCMate()
    {
        if (!GUIManager.HasView<CVCWarEnter>())
        {
            GUIManager.ShowView<CVCWarEnter>();
        }
    }

    void OnCVCEnter()
    {
        CVCWarManager.OnRemindUseEnterServer();
    }

    /// <summary>
    /// Confirmation whose OK callback cancels the map match; SystemPrompt.Show receives two extra
    /// button labels.
    /// </summary>
    void OnMapMatch()
    {
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 3;
        prompt.title = TextManager.GetUIString("UI30108");
        prompt.content = TextManager.GetUIString("UI231022");
        prompt.style = PromptType.Style.CANCEL;
        prompt.callback_ok = CrossServerMatchManager.MapMatchCancel;
        SystemPrompt.Show(prompt, TextManager.GetString("UI10075"), TextManager.GetString("UI10074"));
    }

    void OnMapMatchEnter()
    {
        CrossServerMatchManager.OnRemindUseEnterServer();
    }

    /// <summary>
    /// Same prompt as OnMapMatch, but its OK callback cancels the cross-server team match.
    /// </summary>
    void OnCrossServerTeamMatch()
    {
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 3;
        prompt.title = TextManager.GetUIString("UI30108");
        prompt.content = TextManager.GetUIString("UI231022");
        prompt.style = PromptType.Style.CANCEL;
        prompt.callback_ok = CrossServerMatchManager.CrossServerTeamMatchCancel;
        SystemPrompt.Show(prompt, TextManager.GetString("UI10075"), TextManager.GetString("UI10074"));
    }

    void OnCrossServerTeamEnter()
    {
        CrossServerMatchManager.OnRemindUseEnterCrossServerTeam();
    }



    void OneOnOneMatch()
    {
        if (!GUIManager.HasView<OneOnOneFightPanel>())
        {
            GUIManager.ShowView<OneOnOneFightPanel>();
        }
    }

    void OneOnOneEnter()
    {
        OneOnOneFightPanelManager.OnRemindUseEnterServer();
    }

    /// <summary>
    /// Starts the cooldown with the length from HijackActivity and shows the mask; OnHijackHelp
    /// then rejects clicks while IsHaveCd is true. Does nothing if OnStart found no mask, and still
    /// shows the mask if it has no BtnCoolDown.
    /// </summary>
    public void SetHijackCallHelpCD()
    {
        if (m_UIMaskHijackCallHelp != null)
        {
            BtnCoolDown btCoolDown = m_UIMaskHijackCallHelp.GetComponent<BtnCoolDown>();
            if (btCoolDown != null)
            {
                btCoolDown.StartCD(HijackActivity.GetHijackCallHelpCD(), true);
            }
            m_UIMaskHijackCallHelp.gameObject.SetActive(true);
        }
    }


}
