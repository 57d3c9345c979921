/*
 * Shows cross-server team-league standings in one of two layouts, chosen by the competition value
 * passed to OnShow. One layout is a scrolling preliminaries ranking grid with a six-step schedule
 * bar; the other is a knockout bracket of fifteen team slots. Rank rows arrive asynchronously from
 * RankManager through the nested RankData subclasses, which page the requests and hand each parsed
 * row to a panel callback, with a flag set on the last row of a batch. That flag triggers a grid
 * refresh or a full bracket redraw. A separate date record, requested on every show, fills the
 * session title and, for the preliminaries, the per-day status labels. OnStart must run before
 * OnShow because it caches the widgets that later methods index, and OnHide destroys the data
 * sources and empties the cached lists so the next show starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     登仙台攻略
/// </summary>
public class TeamRankInfo : IView
{
    /// <summary>
    /// Values are the bracket sizes as plain integers: powers of two from 1 to 64, plus 0.
    /// </summary>
    private enum RaceNo
    {
        UNIT_MATCH_CONTENT_1 = 1,
        UNIT_MATCH_CONTENT_2 = 2,
        UNIT_MATCH_CONTENT_4 = 4,
        UNIT_MATCH_CONTENT_8 = 8,
        UNIT_MATCH_CONTENT_16 = 16,
        UNIT_MATCH_CONTENT_32 = 32,
        UNIT_MATCH_CONTENT_64 = 64,
        UNIT_MATCH_CONTENT_0 = 0,
    }
    /// <summary>
    /// Has eight members, A to H, the same count as the group tabs built from SHOWMAXNUM in
    /// OnStart.
    /// </summary>
    public enum GuildGroupKey { A, B, C, D, E, F, G, H }
    /// <summary>
    /// Preliminaries progress slider; SetCurrentStep sets it to (step + 1) / 6.
    /// </summary>
    private UISlider mProcess;
    /// <summary>
    /// Used as the number of group tabs, as the number of first-round bracket slots drawn per
    /// redraw, and as the page size of the 32/16/8 data source.
    /// </summary>
    private const int SHOWMAXNUM = 8;
    /// <summary>
    /// Number of schedule steps; it sizes mSteps and bounds the loop that collects the step and
    /// date labels in OnStart.
    /// </summary>
    private const int mTotallStep = 6;
    /// <summary>
    /// Record name requested by PreliminariesRankData for the preliminaries grid.
    /// </summary>
    private const string PreliminariesRandName = "global_unit_league_rank";
    /// <summary>
    /// Record name requested for the 32, 16 and 8 views, paged one group of eight rows at a time.
    /// </summary>
    private const string Pre64RandName = "global_unit_league_elimination";
    /// <summary>
    /// Record name requested for the 4, 2 and 1 views as a single page of eight rows.
    /// </summary>
    private const string Pre8RandName = "global_unit_league_eight";
    /// <summary>
    /// Holds the same L0..L5 labels whose text OnStart sets; SetCurrentStep recolors them.
    /// </summary>
    private UILabel[] mSteps = new UILabel[mTotallStep];
    /// <summary>
    /// Stage being shown, cast from the OnShow argument; it selects the layout, the ShowPre32Info
    /// branch, and whether schedule dates and group tabs are handled.
    /// </summary>
    private CrossServerFightMainPanel.CrossServerFightCompetition curCompetition;
    private UITexture mtextureBg;
    private UILabel mlblTitle;
    /// <summary>
    /// Date strings from the date record, one per schedule day; OnRankReceive appends to it, OnHide
    /// empties it, and SetPreliminariesTime reads it by label index.
    /// </summary>
    private List<string> CompetitionTimeList = new List<string>();
    /// <summary>
    /// Schedule date labels T0..T5, in the same order as the steps.
    /// </summary>
    private List<UILabel> mlblCompetitionDateList = new List<UILabel>();

    private UILabel mlblCrossServerFightTitle;

    #region Preliminaries
    private GameObject mobjPreliminarie;
    private UIGrid mgridPreliminarie;
    /// <summary>
    /// Created anew for each preliminaries show; the grid item callback asks it for further rows.
    /// </summary>
    private PreliminariesRankData mPreliminariesRankData;
    #endregion

    #region 32 Competition

    /// <summary>
    /// Source for the 32/16/8 views; OnClick uses it to request one page per group tab.
    /// </summary>
    private Pre32RankData mPre32RankData;
    /// <summary>
    /// Source for the 4/2/1 views; like mPre32RankData, it feeds rows into mpre32InfoList.
    /// </summary>
    private Pre32RankData mPre8RankData;
    /// <summary>
    /// Accumulates every bracket row received for all requested pages, in arrival order;
    /// ShowPre32Info reads up to eight consecutive entries starting at GetInfoIndex.
    /// </summary>
    private List<object> mpre32InfoList = new List<object>();
    #endregion

    private GameObject mobjClose;
    private GameObject mobjPre32;
    private GameObject mobjGroupBtnList;
    /// <summary>
    /// Tabs Group0..Group7; a tab's list position is the group index and also the page index
    /// requested for it.
    /// </summary>
    private List<UIButton> mpre32btnList = new List<UIButton>();

    /// <summary>
    /// Maps a group index to whether its page was already requested, so switching back to a tab
    /// redraws from cached rows instead of querying again.
    /// </summary>
    protected Dictionary<int, bool> pageDic = new Dictionary<int, bool>();

    /// <summary>
    /// Fifteen bracket slots: 0-7 form the first round, 8-11 take the pair winners through
    /// GetRand16Index, 12 covers slots 0-3, 13 covers slots 4-7, and 14 is the top slot.
    /// </summary>
    private GuildBgInfo[] m_GuildBgInfoListPrel32;
    /// <summary>
    /// Champion sprite GuildBg15 and its label sit outside the slot array; they are hidden for the
    /// 32/16/8 views, and the sprite becomes slot 14's background in the 4/2/1 views.
    /// </summary>
    private UISprite msprChampion;
    private UILabel mlblChampion;

    /// <summary>
    /// Selected group tab; GetInfoIndex uses it to find where that group's rows start in
    /// mpre32InfoList.
    /// </summary>
    private int curGroupIndex;

    /// <summary>
    /// Configures the base view before it loads; the 1020 by 560 mask is built component by
    /// component into a Vector3 with z of 0.
    /// </summary>
    public TeamRankInfo()
        : base("TeamRankInfo")
    {
        bBlur = true;
        bEarlyZ = true;
        Vector3 mask = Vector3.zero;
        mask.x = 1020;
        mask.y = 560;
        mask.z = 0;
        maskSize = mask;
        isHideMainView = true;
    }

    /// <summary>
    /// Caches every widget the panel uses by child path, binds the grid item callback, builds the
    /// fifteen bracket slots with their lines and stars, and hides both layouts until OnShow picks
    /// one.
    /// </summary>
    public override void OnStart()
    {
        mlblTitle = GetChild<UILabel>("UIFrame/Title");

        mlblCrossServerFightTitle = GetChild<UILabel>("UIFrame/CrossServerFightTitle");

        mtextureBg = GetChild<UITexture>("AreaInfoPart/Back");

        #region Preliminaries
        mProcess = GetChild<UISlider>("AreaInfoPart/Preliminaries/Progress/Slider");
        mobjPreliminarie = GetChild("AreaInfoPart/Preliminaries");

        // For each step i, label L i gets the numbered text UIBattlefield049 with i + 1 (1 to 6),
        // label T i joins the date list, and L i is stored again in mSteps.
        for (int i = 0; i < mTotallStep; i++)
        {
            UILabel label = GetChild<UILabel>("AreaInfoPart/Preliminaries/Progress/Steps/L" + i);
            label.text = TextManager.GetString("UIBattlefield049", i + 1);

            label = GetChild<UILabel>("AreaInfoPart/Preliminaries/Progress/Times/T" + i);
            mlblCompetitionDateList.Add(label);

            mSteps[i] = GetChild<UILabel>("AreaInfoPart/Preliminaries/Progress/Steps/L" + i);
        }

        mgridPreliminarie = GetChild<UIGrid>("AreaInfoPart/Preliminaries/QualifyingTeam/grid");
        // The callback is bound before StartCustom, so every grid item drawn passes through
        // UpdateGridChangeItem.
        mgridPreliminarie.BindCustomCallBack(UpdateGridChangeItem);

        mgridPreliminarie.StartCustom();
        #endregion
        #region  common

        mobjClose = GetChild("UIFrame/CloseButton");
        // Kept hidden until OnShow chooses the preliminaries layout.
        mobjPreliminarie.SetActive(false);


        #endregion
        #region 32 Competition
        mobjPre32 = GetChild("AreaInfoPart/Prel32");
        mobjGroupBtnList = GetChild("AreaInfoPart/Prel32/Groups");
        msprChampion = GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgs/GuildBg15");
        mlblChampion = GetChild<UILabel>("AreaInfoPart/Prel32/GuildBgs/lblChampion");

        // Tabs are added in order Group0..Group7, which is what lets OnClick turn a clicked tab
        // into a group index.
        for (int i = 0; i < SHOWMAXNUM; i++)
        {
            UIButton btnpre32 = GetChild<UIButton>("AreaInfoPart/Prel32/Groups/Group" + i);
            mpre32btnList.Add(btnpre32);
        }

        // Slots cover GuildBg0..GuildBg14 only; GuildBg15 is held separately as msprChampion.
        m_GuildBgInfoListPrel32 = new GuildBgInfo[15];
        for (int i = 0; i < m_GuildBgInfoListPrel32.Length; ++i)
        {
            GuildBgInfo info = new GuildBgInfo();
            info.BG = GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgs/GuildBg" + i);
            // Each slot starts with its own GuildBgLine i; the extra lines that connect it upward
            // are added after the loop.
            info.Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine" + i));
            info.GuildName = GetChild<UILabel>("AreaInfoPart/Prel32/GuildNames/GuildName" + i);
            info.lblServer = GetChild<UILabel>("AreaInfoPart/Prel32/Servers/GuildName" + i);
            info.texBadge = GetChild<UITexture>("AreaInfoPart/Prel32/Borders/TeamBorder" + i + "/sprTeamBadge");
            info.textBoder = GetChild<UITexture>("AreaInfoPart/Prel32/Borders/TeamBorder" + i);

            // Only slots 0..13 get three stars each, all hidden at first; slot 14 keeps an empty
            // star list, so SetWinCount must never be given slot 14 with a nonzero count.
            if (i < 14)
            {
                info.starsList.Add(GetChild("AreaInfoPart/Prel32/stars/star" + i));
                info.starsList.Add(GetChild("AreaInfoPart/Prel32/stars/star" + i + "_1"));
                info.starsList.Add(GetChild("AreaInfoPart/Prel32/stars/star" + i + "_2"));

                info.starsList[0].SetActive(false);
                info.starsList[1].SetActive(false);
                info.starsList[2].SetActive(false);
            }

            m_GuildBgInfoListPrel32[i] = info;
        }

        // Several extra lines are shared by a pair of slots (19 by slots 0 and 1, 26 by 2 and 3,
        // 22 by 4 and 5, 23 by 6 and 7), so SetSpriteTeamColorWin on either member colors the
        // shared line.
        m_GuildBgInfoListPrel32[0].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine15"));
        m_GuildBgInfoListPrel32[0].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine19"));

        m_GuildBgInfoListPrel32[1].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine19"));

        m_GuildBgInfoListPrel32[2].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine26"));
        m_GuildBgInfoListPrel32[3].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine26"));
        m_GuildBgInfoListPrel32[3].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine16"));
        m_GuildBgInfoListPrel32[4].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine18"));
        m_GuildBgInfoListPrel32[4].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine22"));
        m_GuildBgInfoListPrel32[5].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine22"));
        m_GuildBgInfoListPrel32[6].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine23"));
        m_GuildBgInfoListPrel32[7].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine23"));
        m_GuildBgInfoListPrel32[7].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine17"));

        // Slots 8..11 each get one more line; slots 12..14 get none beyond their own.
        m_GuildBgInfoListPrel32[8].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine20"));
        m_GuildBgInfoListPrel32[9].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine25"));
        m_GuildBgInfoListPrel32[10].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine21"));
        m_GuildBgInfoListPrel32[11].Bglines.Add(GetChild<UISprite>("AreaInfoPart/Prel32/GuildBgLines/GuildBgLine24"));

        // The bracket stays hidden until OnShow picks a knockout stage.
        mobjPre32.SetActive(false);
        #endregion
    }

    /// <summary>
    /// Runs only the base show; the layouts are set up only by the overload that takes the
    /// competition value.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// The argument must be a boxed int holding a competition value; the unboxing cast throws if it
    /// is null or of another type.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        int competitionid = (int)arge;
        curCompetition = (CrossServerFightMainPanel.CrossServerFightCompetition)competitionid;
        // The date record is requested on every show; its reply sets the session title, and in the
        // preliminaries layout it also sets the schedule.
        QueryTime();
        UtilTools.SetMainTexture(mtextureBg, ResourceDefine.CrossFightTextures + "GuildCrossAreaInfoBg");

        if (mlblTitle != null)
        {
            // The text key is built by appending 50 plus the id to "UIBattlefield0"; for example,
            // id 8 gives "UIBattlefield058" and id 0 gives "UIBattlefield050".
            string content = TextManager.GetString("UIBattlefield0" + (50 + competitionid));
            switch (curCompetition)
            {
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_0:
                    mlblTitle.text = TextManager.GetString("UIBattlefield082", content);
                    break;
                default:
                    mlblTitle.text = TextManager.GetString("UIBattlefield082", content);
                    break;
            }
        }
        switch (curCompetition)
        {
            case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_0:
                {
                    // Old rows are removed first because OnReciveDataInfo only appends.
                    mgridPreliminarie.ClearCustomGrid();
                    // A new data source is made for each show; its constructor registers its own
                    // rank callback, which OnHide removes through Destroy.
                    mPreliminariesRankData = new PreliminariesRankData(OnReciveDataInfo);
                    mPreliminariesRankData.Init();
                    mobjPreliminarie.SetActive(true);
                    break;
                }
            case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_32:
            case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_16:
            case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_8:
                {
                    // The 32, 16 and 8 views share one record; with a page size of 8, page g holds
                    // the rows of group tab g.
                    mPre32RankData = new Pre32RankData(Pre64RandName, OnRecivePre32DataInfo, SHOWMAXNUM);
                    mPre32RankData.Init();
                    // The view resets to group 0 and marks page 0 as requested, matching the page
                    // that Init asks for, so returning to tab 0 later redraws from cache.
                    curGroupIndex = 0;
                    pageDic[curGroupIndex] = true;
                    msprChampion.gameObject.SetActive(false);
                    mlblChampion.gameObject.SetActive(false);
                    mobjPre32.SetActive(true);
                    // Highlights tab 0 so the tab state matches the group being loaded.
                    ShowTabClickEffect(curGroupIndex);
                    break;
                }
            case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_4:
            case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_2:
            case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_1:
                {
                    //最后一只队伍换成冠军图片
                    m_GuildBgInfoListPrel32[14].BG.gameObject.SetActive(false);
                    // From here on, slot 14's background is the champion sprite, and nothing in
                    // this class sets it back; ClearTeamInfo and the color helpers then recolor
                    // the champion sprite, while GuildBg14 stays hidden.
                    m_GuildBgInfoListPrel32[14].BG = msprChampion;

                    // No group tabs are shown, because a single page of eight rows covers the
                    // whole final bracket.
                    mobjGroupBtnList.SetActive(false);
                    // Uses the same receiver as the 32/16/8 path, so these rows also land in
                    // mpre32InfoList and are drawn by ShowPre32Info.
                    mPre8RankData = new Pre32RankData(Pre8RandName, OnRecivePre32DataInfo, 8);
                    mPre8RankData.Init();
                    mobjPre32.SetActive(true);
                    break;
                }
        }
    }

    /// <summary>
    /// Registers OnRankReceive under callback id 9 and then requests the date key; the reply
    /// arrives later through that callback, and OnHide removes the registration.
    /// </summary>
    private void QueryTime()
    {
        RankManager.SetGlobalRankCallBack(9, new UserDelegate.OnCallBack(OnRankReceive));
        RankManager.GetGlobalRankForKey("Unit_League_Date");
    }

    /// <summary>
    /// Expects a VarList whose item 4 is a '|'-separated string: the first field is a zero-based
    /// session count, shown plus one, and each later field is one schedule day with its date before
    /// any '_'. For example, "2|A_x|B_y" titles session 3 and appends A and B.
    /// </summary>
    protected void OnRankReceive(params object[] args)
    {
        if (null != args && args.Length > 0)
        {
            SysUtils.VarList datalistOut = args[0] as SysUtils.VarList;

            if (null != datalistOut)
            {
                var dataText = datalistOut.GetString(4);
                var dt = dataText.Split('|');
                if (mlblCrossServerFightTitle != null)
                {
                    mlblCrossServerFightTitle.text = TextManager.GetString("UIBattlefield001", UtilTools.IntParse(dt[0]) + 1);//第..届
                }
                // Schedule labels exist only in the preliminaries layout, so every other stage
                // stops after setting the title.
                if (curCompetition != CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_0)
                    return;
                // Entries are appended from field 1 onward; the list is emptied only by OnHide.
                for (int i = 1; i < dt.Length; i++)
                {
                    CompetitionTimeList.Add(dt[i].Split('_')[0]);
                }
                SetPreliminariesTime();
            }
        }
    }

    /// <summary>
    /// 设置 当前的赛事阶段
    /// </summary>
    /// <param name="current">Current.</param>
    private void SetCurrentStep(int current)
    {
        // A negative step is treated as 0; a step above 6 returns and leaves the colors and slider
        // as they were. Step 6 means every day is finished: all six labels go gray and the slider
        // gets 7/6.
        if (current < 0)
        {
            current = 0;
        }

        if (current > mTotallStep)
        {
            return;
        }

        // Worked example: with current 2, steps 0 and 1 are gray, step 2 is yellow, and steps 3 to
        // 5 are gray.
        for (int i = 0; i < mTotallStep; i++)
        {
            if (i < current)
            {
                mSteps[i].color = Color.gray;
            }

            if (i == current)
            {
                mSteps[i].color = Color.yellow;
            }
            else if (i > current)
            {
                mSteps[i].color = Color.gray;
            }
        }
        // Multiplying by 1f makes the division floating point; current 2 gives 3 / 6 = 0.5 instead
        // of integer 0.
        mProcess.value = (current + 1) * 1f / mTotallStep;
    }

    /// <summary>
    /// All tabs are reset to the up sprite and then the chosen one gets the down sprite; an index
    /// past the list leaves every tab up.
    /// </summary>
    private void ShowTabClickEffect(int tabIndex)
    {
        for (int i = 0; i < mpre32btnList.Count; i++)
        {
            mpre32btnList[i].normalSprite = "yijiyeqianbtn-up";
        }
        if (tabIndex < mpre32btnList.Count)
        {
            mpre32btnList[tabIndex].normalSprite = "yijiyeqianbtn-down";
        }
    }

    /// <summary>
    /// Marks each schedule day as finished, running, or upcoming by comparing server-local now with
    /// that day's registration and end times, and then moves the step bar to the first unfinished
    /// day.
    /// </summary>
    private void SetPreliminariesTime()
    {
        int currentDay = 0;
        // Without time data, the labels keep whatever text they had and the step bar is not moved.
        Unit_league_timeDataVo data = CrossServerFightManager.GetTime();
        if (data == null)
        {
            return;
        }

        // 报名时间
        string[] strApplyTime = data.mApplyTimeItemlist[0].Split(':');
        // Registration time comes from the first entry of mApplyTimeItemlist and must be
        // "hour:minute:second"; any other shape stops here.
        if (strApplyTime == null || strApplyTime.Length != 3)
        {
            return;
        }

        int applyHour = UtilTools.IntParse(strApplyTime[0]);
        int applyMinute = UtilTools.IntParse(strApplyTime[1]);
        int applySecond = UtilTools.IntParse(strApplyTime[2]);

        // 结赛时间
        string[] strOverTime = data.mOverTimeItemlist[2].Split(':');
        // End time comes from the third entry of mOverTimeItemlist, in the same three-part format.
        if (strOverTime == null || strOverTime.Length != 3)
        {
            return;
        }

        int overHour = UtilTools.IntParse(strOverTime[0]);
        int overMinute = UtilTools.IntParse(strOverTime[1]);
        int overSecond = UtilTools.IntParse(strOverTime[2]);

        DateTime nowTime = GameDefine.GetServerLocalDataTime();

        // Requires CompetitionTimeList to hold at least as many entries as there are date labels
        // (six), each as "year.month.day".
        for (int i = 0; i < mlblCompetitionDateList.Count; i++)
        {
            string[] competitionTime = CompetitionTimeList[i].Split('.');
            int year = UtilTools.IntParse(competitionTime[0]);
            int month = UtilTools.IntParse(competitionTime[1]);
            int day = UtilTools.IntParse(competitionTime[2]);

            // Both times fall on that schedule day, so each day is judged by its own
            // registration-to-end window.
            DateTime dtApplyTime = new DateTime(year, month, day, applyHour, applyMinute, applySecond);
            DateTime dtOverTime = new DateTime(year, month, day, overHour, overMinute, overSecond);

            // 已经结赛了
            if (nowTime.CompareTo(dtOverTime) > 0)
            {
                // Days are scanned in order, so the last finished day leaves currentDay pointing
                // at the step after it.
                currentDay = i + 1;
                mlblCompetitionDateList[i].text = TextManager.GetString("UILeagueWar05");
            }
                // 活动开始了，但是还没结束
            else if (nowTime.CompareTo(dtApplyTime) > 0 && nowTime.CompareTo(dtOverTime) < 0)
            {
                // A running day becomes the current step itself.
                currentDay = i;
                mlblCompetitionDateList[i].text = TextManager.GetString("UILeagueWar04");
            }
                // 还在报名时间？
            else if (nowTime.CompareTo(dtApplyTime) < 0)
            {
                // Only the date parts are compared: an upcoming day that is today shows the
                // registration time string, and a later day shows its date string.
                DateTime curTime = new DateTime(year, month, day);
                DateTime curDateTime = GameDefine.GetServerLocalDataTime().Date;
                if (curTime.CompareTo(curDateTime) == 0)
                {
                    mlblCompetitionDateList[i].text = data.mApplyTimeItemlist[0];
                }
                else
                {
                    mlblCompetitionDateList[i].text = CompetitionTimeList[i];
                }
            }
        }

        // Example: days 0 and 1 finished, day 2 running, and days 3 to 5 upcoming give currentDay
        // 2. A now exactly equal to a registration or end time matches no branch, so that label is
        // left unchanged.
        this.SetCurrentStep(currentDay);
    }

    /// <summary>
    /// Each bracket row is stored, and the bracket is redrawn only when the flag marks the last row
    /// of a batch.
    /// </summary>
    private void OnRecivePre32DataInfo(object item, bool update)
    {
        mpre32InfoList.Add(item);
        if (update)
        {
            ShowPre32Info();
        }
    }

    /// <summary>
    /// Rows go straight into the grid, and the view is refreshed once per batch, on the flagged
    /// last row.
    /// </summary>
    private void OnReciveDataInfo(object item, bool update)
    {
        mgridPreliminarie.AddCustomData(item);
        if (update)
        {
            mgridPreliminarie.UpdateCustomView();
        }
    }

    private void SetSpriteColor(UISprite spr, Color color)
    {
        spr.color = color;
    }

    /// <summary>
    /// Gives a name golden color only when it matches the player's team name and the row's server
    /// id equals the player's server id; with no role loaded, the label color is left untouched.
    /// </summary>
    private void SetMyGuildNameColor(Pre32RankInfo info, UILabel lbl)
    {
        if (ObjectManager.mRole == null)
            return;
        if (!string.IsNullOrEmpty(CrossServerFightMainPanel.strMyTeamName) &&
            info.strName.Equals(CrossServerFightMainPanel.strMyTeamName) &&
            ObjectManager.mRole.serverID == info.nServerId)
        {
            lbl.color = ColorDefine.Golden;
        }
        else
        {
            lbl.color = ColorDefine.White;
        }
    }

    /// <summary>
    /// Redraws the bracket for the current group from cached rows. Each of the eight first-round
    /// rows fills slot j and, depending on how far its raceNo shows it advanced, is copied up to
    /// slots 8-11, then 12 or 13, then 14.
    /// </summary>
    private void ShowPre32Info()
    {
        // Every slot is reset first, so slots not reached below stay empty and white.
        ClearTeamInfo();
        Pre32RankInfo rankInfo;
        int nIndex = GetInfoIndex();
        for (int j = 0; j < SHOWMAXNUM; j++)
        {
            // When cached rows run out, the rest of the slots stay cleared.
            if (mpre32InfoList.Count <= nIndex)
            {
                return;
            }
            rankInfo = mpre32InfoList[nIndex] as Pre32RankInfo;
            nIndex++;

            // A row with no name grays its first-round slot and is not advanced.
            if (!string.IsNullOrEmpty(rankInfo.strName))
            {
                m_GuildBgInfoListPrel32[j].GuildName.text = rankInfo.strName;
            }
            else
            {
                SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[j]);
                continue;
            }
            SetMyGuildNameColor(rankInfo, m_GuildBgInfoListPrel32[j].GuildName);
            SetServerName(rankInfo.nServerId, m_GuildBgInfoListPrel32[j].lblServer);
            SetGuildBorder(rankInfo, m_GuildBgInfoListPrel32[j]);

            // Integer division by 100; for example, a raceNo of 3205 gives 32 and one of 1610
            // gives 16. The branches compare this value with the stage sizes of the view being
            // shown.
            int raceno = rankInfo.raceNo / 100;
            switch (curCompetition)
            {
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_32:
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_4:
                    {
                        // This treats the shown stage as ended whenever the globally current
                        // competition differs from it.
                        if (bEndofCurrentCompetition(CrossServerFightMainPanel.m_curCompetition, curCompetition))
                        {
                            // A row whose raceno equals the first stage of this view was knocked
                            // out in that stage.
                            if ((raceno == 32 && curCompetition == CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_32)
                                || (curCompetition == CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_4 && raceno == 4)
                                )
                            {
                                SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[j]);
                            }
                            else
                            {
                                // A winner of an ended first stage moves up into its pair's
                                // second-round slot.
                                SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[j]);
                                int midindex = GetRand16Index(j);
                                SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                            }
                        }
                        else
                        {
                            // While the first stage is still running, only the win stars on the
                            // first-round slot are shown.
                            SetWinCount(m_GuildBgInfoListPrel32[j].starsList, rankInfo.nWinNum);
                        }
                        break;
                    }
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_16:
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_2:
                    {
                        // Eliminated in the first round of this view: shows its stars and grays
                        // the slot.
                        if ((raceno == 32 && curCompetition == CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_16)
                            || (curCompetition == CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_2 && raceno == 4)
                            )
                        {
                            SetWinCount(m_GuildBgInfoListPrel32[j].starsList, rankInfo.nWinNum);
                            SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[j]);
                        }
                        else if (raceno == 16 || raceno == 2)
                        {
                            // Reached the second round: when that round has ended, both slots are
                            // grayed; while it runs, the stars move to the second-round slot.
                            if (bEndofCurrentCompetition(CrossServerFightMainPanel.m_curCompetition, curCompetition))
                            {
                                SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[j]);
                                int midindex = GetRand16Index(j);
                                SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                                SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[midindex]);
                            }
                            else
                            {
                                SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[j]);
                                int midindex = GetRand16Index(j);
                                SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                                SetWinCount(m_GuildBgInfoListPrel32[midindex].starsList, rankInfo.nWinNum);
                            }
                        }

                        else
                        {
                            // Went beyond the second round: the team is copied into both higher
                            // slots, but only the first two are recolored as winners.
                            SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[j]);
                            int midindex = GetRand16Index(j);
                            SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                            SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[midindex]);
                            // Slots 0-3 feed slot 12 and slots 4-7 feed slot 13.
                            int lastindex = 0;
                            if (j < 4)
                            {
                                lastindex = 12;
                            }
                            else
                            {
                                lastindex = 13;
                            }
                            SetTeamInfo(m_GuildBgInfoListPrel32[lastindex], rankInfo, j);
                        }
                        break;
                    }
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_8:
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_1:
                    {
                        // Eliminated in the first round of the 8 or 1 view.
                        if ((raceno == 32 && curCompetition == CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_8)
                            || (curCompetition == CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_1 && raceno == 4)
                            )
                        {
                            SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[j]);
                        }
                        else if (raceno == 16 || raceno == 2)
                        {
                            // Eliminated in the second round: both the first-round and
                            // second-round slots are grayed.
                            SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[j]);
                            int midindex = GetRand16Index(j);
                            SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                            SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[midindex]);
                        }
                        else if (raceno == 8 || raceno == 1)
                        {
                            // Reached the third round: when it has ended, all three slots are
                            // grayed; while it runs, the wins are shown on slot 12 or 13.
                            if (bEndofCurrentCompetition(CrossServerFightMainPanel.m_curCompetition, curCompetition))
                            {
                                SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[j]);
                                int midindex = GetRand16Index(j);
                                SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                                SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[midindex]);

                                int lastindex = 0;
                                if (j < 4)
                                {
                                    lastindex = 12;
                                }
                                else
                                {
                                    lastindex = 13;
                                }
                                SetTeamInfo(m_GuildBgInfoListPrel32[lastindex], rankInfo, j);
                                SetSpriteTeamColorLost(m_GuildBgInfoListPrel32[lastindex]);
                            }
                            else
                            {
                                SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[j]);
                                int midindex = GetRand16Index(j);
                                SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);

                                SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[midindex]);
                                int lastindex = 0;
                                if (j < 4)
                                {
                                    lastindex = 12;
                                }
                                else
                                {
                                    lastindex = 13;
                                }
                                SetTeamInfo(m_GuildBgInfoListPrel32[lastindex], rankInfo, j);
                                SetWinCount(m_GuildBgInfoListPrel32[lastindex].starsList, rankInfo.nWinNum);
                            }
                        }
                        else
                        {
                            // Went beyond the third round: the team is copied all the way to slot
                            // 14, and every slot on its path is colored as a winner.
                            SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[j]);
                            int midindex = GetRand16Index(j);
                            SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                            SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[midindex]);
                            int lastindex = 0;
                            if (j < 4)
                            {
                                lastindex = 12;
                            }
                            else
                            {
                                lastindex = 13;
                            }
                            SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[lastindex]);
                            SetTeamInfo(m_GuildBgInfoListPrel32[lastindex], rankInfo, j);
                            SetTeamInfo(m_GuildBgInfoListPrel32[14], rankInfo, j);
                            SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[14]);
                        }
                        break;
                    }
                case CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_0:
                    {
                        // In the 0 view, every named row is carried up to slot 14.
                        SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[j]);
                        int midindex = GetRand16Index(j);
                        SetTeamInfo(m_GuildBgInfoListPrel32[midindex], rankInfo, j);
                        SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[midindex]);
                        int lastindex = 0;
                        if (j < 4)
                        {
                            lastindex = 12;
                        }
                        else
                        {
                            lastindex = 13;
                        }
                        SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[lastindex]);
                        SetTeamInfo(m_GuildBgInfoListPrel32[lastindex], rankInfo, j);
                        SetTeamInfo(m_GuildBgInfoListPrel32[14], rankInfo, j);
                        SetSpriteTeamColorWin(m_GuildBgInfoListPrel32[14]);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Resets all fifteen slots to empty text, hidden badge, border and stars, a white background
    /// and SandyBeige lines.
    /// </summary>
    private void ClearTeamInfo()
    {
        for (int i = 0; i < m_GuildBgInfoListPrel32.Length; i++)
        {
            m_GuildBgInfoListPrel32[i].GuildName.text = string.Empty;
            m_GuildBgInfoListPrel32[i].lblServer.text = string.Empty;
            m_GuildBgInfoListPrel32[i].textBoder.gameObject.SetActive(false);
            m_GuildBgInfoListPrel32[i].texBadge.gameObject.SetActive(false);

            foreach (var go in m_GuildBgInfoListPrel32[i].starsList)
            {
                go.gameObject.SetActive(false);
            }
            SetSpriteColor(m_GuildBgInfoListPrel32[i].BG, ColorDefine.White);
            foreach (UISprite sprite in m_GuildBgInfoListPrel32[i].Bglines)
            {
                SetSpriteColor(sprite, ColorDefine.SandyBeige);
            }
        }
    }

    /// <summary>
    /// Only the background is grayed; the lines keep their current color.
    /// </summary>
    private void SetSpriteTeamColorLost(GuildBgInfo guildBgInfo)
    {
        SetSpriteColor(guildBgInfo.BG, ColorDefine.Grey);
    }

    /// <summary>
    /// The background goes white and every line the slot owns, including lines shared with its
    /// pair, goes Chocolate.
    /// </summary>
    private void SetSpriteTeamColorWin(GuildBgInfo guildBgInfo)
    {
        SetSpriteColor(guildBgInfo.BG, ColorDefine.White);
        foreach (UISprite sprite in guildBgInfo.Bglines)
        {
            SetSpriteColor(sprite, ColorDefine.Chocolate);
        }
    }

    /// <summary>
    /// Name and server text are copied from first-round slot index, so slot index must already be
    /// filled, as ShowPre32Info does before calling this; border and color are recomputed from
    /// info.
    /// </summary>
    private void SetTeamInfo(GuildBgInfo guildBgInfo, Pre32RankInfo info, int index)
    {
        guildBgInfo.GuildName.text = m_GuildBgInfoListPrel32[index].GuildName.text;
        guildBgInfo.lblServer.text = m_GuildBgInfoListPrel32[index].lblServer.text;

        //border
        SetGuildBorder(info, guildBgInfo);
        
        //设置颜色
        SetMyGuildNameColor(info, guildBgInfo.GuildName);
    }

    /// <summary>
    /// Wraps the server name looked up by id in parentheses.
    /// </summary>
    private void SetServerName(int p, UILabel serverLabel)
    {
        if (serverLabel != null)
        {
            serverLabel.text = "(" + ServerStateManager.GetServerNameByID(p.ToString()) + ")";
        }
    }

    /// <summary>
    /// Shows badge and border only when strBorder has exactly two comma-separated parts, for
    /// example "a,b"; a null value becomes empty and yields one part, so both stay as ClearTeamInfo
    /// left them.
    /// </summary>
    private void SetGuildBorder(Pre32RankInfo rankinfo, GuildBgInfo guildinfo)
    {
        string[] borderParts = (rankinfo.strBorder ?? string.Empty).Split(',');
        if (borderParts != null && borderParts.Length == 2)
        {
            guildinfo.texBadge.gameObject.SetActive(true);
            guildinfo.textBoder.gameObject.SetActive(true);
            UtilTools.SetMainTexture(guildinfo.texBadge, ResourceDefine.IconCrossServerFightTeamPath + borderParts[0]);
            UtilTools.SetMainTexture(guildinfo.textBoder, ResourceDefine.IconCrossServerFightTeamPath + borderParts[1]);
        }
    }

    /// <summary>
    /// Returns false only when the global current stage equals the shown stage, so any other stage
    /// counts as ended.
    /// </summary>
    private bool bEndofCurrentCompetition(CrossServerFightMainPanel.CrossServerFightCompetition currentCompetition, CrossServerFightMainPanel.CrossServerFightCompetition showCompetition)
    {
        if (currentCompetition == showCompetition)
            return false;
        return true;
    }
    /// <summary>
    /// Finds the first cached row with nIndex 1 whose nTeamId equals the selected group, and
    /// returns 0 when none matches.
    /// </summary>
    private int GetInfoIndex()
    {
        for (int i = 0; i < mpre32InfoList.Count; i++)
        {
            // An entry that is not a Pre32RankInfo ends the search at once with 0.
            Pre32RankInfo rankInfo = mpre32InfoList[i] as Pre32RankInfo;
            if (rankInfo == null)
            {
                return 0;
            }
            if (rankInfo.nIndex == 1 && rankInfo.nTeamId == curGroupIndex)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// 设置胜利的星级
    /// </summary>
    /// <param name="list"></param>
    /// <param name="nCount"></param>
    private void SetWinCount(List<GameObject> list, int nCount)
    {
        // Turns on the first nCount stars without hiding any, so ClearTeamInfo has to run first;
        // nCount must not exceed the list length, which is three for slots 0..13.
        if (list == null || nCount == 0)
            return;
        for (int i = 0; i < nCount; i++)
        {
            list[i].SetActive(true);
        }
    }

    /// <summary>
    /// Maps first-round slot pairs to second-round slots: 0-1 to 8, 2-3 to 9, 4-5 to 10, and 6-7 to
    /// 11.
    /// </summary>
    private int GetRand16Index(int index)
    {
        if (index < 2)
        {
            return 8;
        }
        else if (index < 4)
        {
            return 9;
        }
        else if (index < 6)
        {
            return 10;
        }
        else
        {
            return 11;
        }
    }

    /// <summary>
    /// Fills one reused grid item from its PreliminariesRankInfo, and then lets the data source
    /// decide whether more rows are needed.
    /// </summary>
    private void UpdateGridChangeItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.mScripts.Length == 0)
        {
            return;
        }

        // This is a direct cast, so data of another type throws; only null data returns quietly.
        PreliminariesRankInfo info = (PreliminariesRankInfo)item.oData;
        if (info == null)
        {
            return;
        }

        item.gameObject.SetActive(true);

        // The item's scripts must be in this exact order: count, name, leader, record, score,
        // server, rank sprite, badge, border.
        UILabel lblCount = (item.mScripts[0] as UILabel);
        UILabel lblGuildName = (item.mScripts[1] as UILabel);
        UILabel lblLeader = (item.mScripts[2] as UILabel);
        UILabel lblRecord = (item.mScripts[3] as UILabel);
        UILabel lblScore = (item.mScripts[4] as UILabel);
        UILabel lblServer = (item.mScripts[5] as UILabel);
        UISprite sprNumber = (item.mScripts[6] as UISprite);
        UITexture texBadge = item.mScripts[7] as UITexture;
        UITexture textBoder = item.mScripts[8] as UITexture;
        // Highlighting is applied only when a role is loaded; otherwise the reused item keeps the
        // colors it was last given.
        if (ObjectManager.mRole != null)
        {
            if (info.strName.Equals(CrossServerFightMainPanel.strMyTeamName) && ObjectManager.mRole.serverID == info.nServerId)
            {
                lblCount.color = ColorDefine.Green;
                lblGuildName.color = ColorDefine.Green;
                lblLeader.color = ColorDefine.Green;
                lblRecord.color = ColorDefine.Green;
                lblScore.color = ColorDefine.Green;
                lblServer.color = ColorDefine.Green;
            }
            else
            {
                lblCount.color = ColorDefine.White;
                lblGuildName.color = ColorDefine.White;
                lblLeader.color = ColorDefine.White;
                lblRecord.color = ColorDefine.White;
                lblScore.color = ColorDefine.White;
                lblServer.color = ColorDefine.White;
            }
        }
        // Ranks 1 to 3 show a sprite named after the number ("1", "2", "3") in place of the text;
        // any other rank, 0 included, shows the number as text.
        if (info.nRank < 4 && info.nRank > 0)
        {
            lblCount.text = string.Empty;
            sprNumber.spriteName = info.nRank.ToString();
        }
        else
        {
            lblCount.text = info.nRank.ToString();
            sprNumber.spriteName = string.Empty;
        }
        lblGuildName.text = info.strName;
        lblLeader.text = info.strLeaderName;
        // The record text is formatted from win and loss counts.
        lblRecord.text = TextManager.GetString("UIBattlefield087", info.nWinNum, info.nLoseNum);
        lblScore.text = info.nScore.ToString();
        // A server id of 0 or less leaves the server text empty.
        if (info.nServerId > 0)
        {
            lblServer.text = ServerStateManager.GetServerNameByID(info.nServerId.ToString());
        }
        else
        {
            lblServer.text = string.Empty;
        }
        // Same two-part rule as SetGuildBorder; for any other value, the item keeps the textures
        // it showed before.
        string[] borderParts = (info.strBorder ?? string.Empty).Split(',');
        if (borderParts != null && borderParts.Length == 2)
        {
            UtilTools.SetMainTexture(texBadge, ResourceDefine.IconCrossServerFightTeamPath + borderParts[0]);
            UtilTools.SetMainTexture(textBoder, ResourceDefine.IconCrossServerFightTeamPath + borderParts[1]);
        }
        // Passes the drawn item's index and 3 to the data source's two-argument CheckRequest, the
        // same form that Init calls with totalItem.
        mPreliminariesRankData.CheckRequest(item.GetIndex(), 3);
    }

    /// <summary>
    /// Empties the cached rows, destroys all three data sources so they drop their rank callbacks,
    /// and clears the page and date lists, so the next OnShow starts from nothing.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        if (mpre32InfoList != null)
        {
            mpre32InfoList.Clear();
        }

        if (mPreliminariesRankData != null)
        {
            mPreliminariesRankData.Destroy();
            mPreliminariesRankData = null;
        }
        if (mPre32RankData != null)
        {
            mPre32RankData.Destroy();
            mPre32RankData = null;
        }
        if (mPre8RankData != null)
        {
            mPre8RankData.Destroy();
            mPre8RankData = null;
        }

        if (pageDic != null)
        {
            pageDic.Clear();
        }

        if (CompetitionTimeList != null)
        {
            CompetitionTimeList.Clear();
        }
        // A new delegate for the same instance method compares equal to the registered one under
        // C# delegate equality.
        RankManager.RemoveGlobalRankCallBack(9, new UserDelegate.OnCallBack(OnRankReceive));
    }

    /// <summary>
    /// The close button hides the panel and shows the previous one; in the 32/16/8 views, a group
    /// tab switches the group.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (mobjClose == sender)
        {
            Hiding();
            GUIBackManager.ShowBack();
        }

        // Tabs are handled only for stages other than 0, 1, 2 and 4, which covers the 32/16/8
        // views.
        if (curCompetition != CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_0
            && curCompetition != CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_1
            && curCompetition != CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_2
            && curCompetition != CrossServerFightMainPanel.CrossServerFightCompetition.UNIT_MATCH_CONTENT_4)
        {
            for (int i = 0; i < mpre32btnList.Count; i++)
            {
                if (mpre32btnList[i].gameObject == sender)
                {
                    // Clicking the tab that is already selected does nothing.
                    if (i != curGroupIndex)
                    {
                        curGroupIndex = i;
                        ShowTabClickEffect(curGroupIndex);
                        // An unrequested group loads its page and is redrawn when the batch
                        // arrives; a group already requested is redrawn now from mpre32InfoList.
                        if (!pageDic.ContainsKey(curGroupIndex))
                        {
                            mPre32RankData.CheckRequest(curGroupIndex);
                            pageDic[curGroupIndex] = true;
                        }
                        else
                        {
                            ShowPre32Info();
                        }
                    }
                }
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    #region common
    /// <summary>
    /// Base pager: it remembers which page keys were requested, calls QueryData only for new keys,
    /// and passes parsed rows to a receiver.
    /// </summary>
    public class RankData
    {
        /// <summary>
        /// The flag is true only for the last item of a received batch.
        /// </summary>
        public delegate void OnReciveRankInfo(object item, bool update);
        protected OnReciveRankInfo m_onReciveRankInfo;
        /// <summary>
        /// Rows per request.
        /// </summary>
        protected int PAGE_COUNT;
        public string RECORDNAME { get; protected set; }
        /// <summary>
        /// Page most recently asked for through CheckRequest.
        /// </summary>
        protected int nSearchPage = 0;
        /// <summary>
        /// Page keys already requested; subclasses set an entry only when the query call succeeds.
        /// </summary>
        protected Dictionary<int, bool> pages;

        public RankData(string recordname, OnReciveRankInfo recivefunc, int pageCount = 10)
        {
            PAGE_COUNT = pageCount;
            RECORDNAME = recordname;
            m_onReciveRankInfo = recivefunc;
            pages = new Dictionary<int, bool>();
        }
        public virtual void Init()
        {
            pages.Clear();
        }
        /// <summary>
        /// An already recorded page is never queried again, which is what makes repeat calls cheap.
        /// </summary>
        public void CheckRequest(int index)
        {
            if (!pages.ContainsKey(index))
            {
                nSearchPage = index;
                QueryData();
            }
        }
        /// <summary>
        /// The base class does not query anything; subclasses issue the rank request and record the
        /// page.
        /// </summary>
        protected virtual void QueryData()
        {

        }
        /// <summary>
        /// After this, pages is null, so CheckRequest must not be called again; the cleared
        /// receiver stops late replies from reaching the panel.
        /// </summary>
        public virtual void Destroy()
        {
            m_onReciveRankInfo = null;
            pages.Clear();
            pages = null;
        }
    }

    /// <summary>
    /// One preliminaries ranking row, filled through player_score with its rank set by the data
    /// source.
    /// </summary>
    public class PreliminariesRankInfo
    {
        public int nRank = 0;
        public int nScore = 0;
        public int nDeadNum = 0;
        public int nWinNum = 0;
        public int nLoseNum = 0;
        public string strLeaderName;
        public int nServerId = 0;
        public string strName;
        public string strBorder;

        /// <summary>
        /// Parses a '|'-separated record, skipping field 2 and setting only the fields present. For
        /// example, "120|5|x|2|1|L|7|N|a,b" gives score 120, 5 wins, 2 deaths, 1 loss, leader L,
        /// server 7, name N and border "a,b".
        /// </summary>
        public string player_score
        {
            set
            {
                string[] sl = UtilTools.Split(value, '|');

                if (sl.Length >= 1)
                {
                    nScore = UtilTools.IntParse(sl[0]);
                }

                if (sl.Length >= 2)
                {
                    nWinNum = UtilTools.IntParse(sl[1]);
                }

                if (sl.Length >= 4)
                {
                    nDeadNum = UtilTools.IntParse(sl[3]);
                }

                if (sl.Length >= 5)
                {
                    nLoseNum = UtilTools.IntParse(sl[4]);
                }

                if (sl.Length >= 6)
                {
                    strLeaderName = sl[5];
                }

                if (sl.Length >= 7)
                {
                    nServerId = UtilTools.IntParse(sl[6]);
                }

                if (sl.Length >= 8)
                {
                    strName = sl[7];
                }

                if (sl.Length >= 9)
                {
                    strBorder = sl[8];
                }
            }
        }
    }

    /// <summary>
    /// 登仙台-小组赛数据
    /// </summary>
    public class PreliminariesRankData : OneOnOneCrossServerFightRankPanel.RankData
    {
        /// <summary>
        /// Its base is OneOnOneCrossServerFightRankPanel.RankData rather than the RankData above,
        /// so totalItem and the two-argument CheckRequest come from that class.
        /// </summary>
        public PreliminariesRankData(OneOnOneCrossServerFightRankPanel.RankData.OnReciveRankInfo recivefunc) :
            base(PreliminariesRandName, recivefunc, 10)
        {
            // The rank callback is registered under id 5 for the lifetime of the object; Destroy
            // removes it.
            RankManager.SetGlobalRankCallBack(5, new UserDelegate.OnCallBack(OnRankReceive));
        }

        public override void Init()
        {
            base.Init();
            // totalItem is the 1-based rank of the next row to fetch, so the first request starts
            // at rank 1.
            totalItem = 1;
            CheckRequest(totalItem, 3);
        }

        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveGlobalRankCallBack(5, new UserDelegate.OnCallBack(OnRankReceive));
        }

        /// <summary>
        /// Requests PAGE_COUNT rows from offset totalItem - 1 under key totalItem; totalItem 1
        /// gives offset 0 and 10 rows. The key is stored only when the call succeeds.
        /// </summary>
        protected override void QueryData()
        {
            if (!pages.ContainsKey(totalItem) && RankManager.GetGlobalRank(RECORDNAME, totalItem - 1, PAGE_COUNT))
            {
                pages[totalItem] = true;
            }
        }

        /// <summary>
        /// Needs at least seven values: index 3 is start, 4 is end, and 5 is the result type; only
        /// type 1 is parsed, with rows from index 6.
        /// </summary>
        protected void OnRankReceive(params object[] args)
        {
            if (null != args && args.Length > 0)
            {
                SysUtils.VarList data = args[0] as SysUtils.VarList;

                if (null != data)
                {
                    if (data.GetCount() >= 7)
                    {
                        int pos = 3;
                        int start = data.GetInt(pos++);
                        int end = data.GetInt(pos++);
                        int resultType = data.GetInt(pos++);

                        if (resultType == 1)
                        {
                            OnResolveRankData(data, start, end, pos++);
                        }
                    }
                }
            }
        }

        private void OnResolveRankData(SysUtils.VarList data, int start, int end, int p)
        {
            // A reply is used only when its start value equals a key that QueryData stored, so
            // unrequested or unknown replies are ignored.
            if (pages.ContainsKey(start) && pages[start])
            {
                int rowCount = data.GetInt(p++);
                PreliminariesRankInfo rankInfo = null;
                List<object> rankInfos = new List<object>();
                string name = string.Empty;
                for (int i = 0; i < rowCount; i++)
                {
                    rankInfo = new PreliminariesRankInfo();
                    // Ranks count up from the reply's start; for example, start 1 with 10 rows
                    // gives ranks 1 to 10.
                    rankInfo.nRank = start++;
                    // Each row takes three values, and only the middle string is parsed.
                    p++;
                    rankInfo.player_score = data.GetString(p++);
                    p++;
                    rankInfos.Add(rankInfo);
                    // totalItem advances per row, so after 10 rows from 1 it is 11 and the next
                    // query starts at offset 10.
                    totalItem++;
                }
                for (int k = 0; k < rankInfos.Count; k++)
                {
                    if (null != m_onReciveRankInfo)
                    {
                        // The receiver is told to refresh only on the last row of the batch.
                        m_onReciveRankInfo(rankInfos[k], rankInfos.Count - 1 == k);
                    }
                }
            }
        }
    }
    #endregion
    #region PanelSwitch
    /// <summary>
    /// One bracket row; ShowPre32Info reads its team, position, stage and result fields.
    /// </summary>
    public class Pre32RankInfo
    {
        public int nTeamId = 0;
        public int nIndex = 0;
        public int raceNo = 0;
        public int nWinNum = 0;
        public int nLoseNum = 0;
        public int nServerId = 0;
        public string strName;
        public string strBorder;
        /// <summary>
        /// Parses '|' fields: 0 team id, 1 position, 3 race number, 4 wins, 5 losses, 6 server, 7
        /// name, 8 border; field 2 is skipped, and missing fields keep their values.
        /// </summary>
        public string player_score
        {
            set
            {
                string[] sl = UtilTools.Split(value, '|');

                if (sl.Length >= 1)
                {
                    nTeamId = UtilTools.IntParse(sl[0]);
                }

                if (sl.Length >= 2)
                {
                    nIndex = UtilTools.IntParse(sl[1]);
                }

                if (sl.Length >= 4)
                {
                    raceNo = UtilTools.IntParse(sl[3]);
                }

                if (sl.Length >= 5)
                {
                    nWinNum = UtilTools.IntParse(sl[4]);
                }

                if (sl.Length >= 6)
                {
                    nLoseNum = UtilTools.IntParse(sl[5]);
                }

                if (sl.Length >= 7)
                {
                    nServerId = UtilTools.IntParse(sl[6]);
                }

                if (sl.Length >= 8)
                {
                    strName = sl[7];
                }

                if (sl.Length >= 9)
                {
                    strBorder = sl[8];
                }
            }
        }
    }

    /// <summary>
    /// Pages bracket rows by page index; each page is PAGE_COUNT rows from offset page times
    /// PAGE_COUNT.
    /// </summary>
    public class Pre32RankData : RankData
    {
        public Pre32RankData(string strRankName, OnReciveRankInfo recivefunc, int nNum) :
            base(strRankName, recivefunc, nNum)
        {
            // Registers under the same callback id 5 as PreliminariesRankData; Destroy removes it.
            RankManager.SetGlobalRankCallBack(5, new UserDelegate.OnCallBack(OnRankReceive));
        }

        public override void Init()
        {
            base.Init();
            // Always starts with page 0, which is group 0 in the 32/16/8 views.
            nSearchPage = 0;
            CheckRequest(nSearchPage);
        }

        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveGlobalRankCallBack(5, new UserDelegate.OnCallBack(OnRankReceive));
        }

        protected override void QueryData()
        {
            // Page 3 with a page size of 8 requests offset 24 and 8 rows; the page is recorded
            // only on success, so a failed call can be retried.
            if (RankManager.GetGlobalRank(RECORDNAME, nSearchPage * PAGE_COUNT, PAGE_COUNT))
            {
                pages[nSearchPage] = true;
            }
        }

        /// <summary>
        /// Same reply layout as the preliminaries source: start, end and result type at indices 3
        /// to 5, and rows from index 6.
        /// </summary>
        protected void OnRankReceive(params object[] args)
        {
            if (null != args && args.Length > 0)
            {
                SysUtils.VarList data = args[0] as SysUtils.VarList;

                if (null != data)
                {
                    if (data.GetCount() >= 7)
                    {
                        int pos = 3;
                        int start = data.GetInt(pos++);
                        int end = data.GetInt(pos++);
                        int resultType = data.GetInt(pos++);

                        if (resultType == 1)
                        {
                            OnResolveRankData(data, start, end, pos++);
                        }
                    }
                }
            }
        }

        private void OnResolveRankData(SysUtils.VarList data, int start, int end, int p)
        {
            // Accepted only while the most recently requested page is recorded; unlike the
            // preliminaries source, the reply's start value is not checked.
            if (pages.ContainsKey(nSearchPage) && pages[nSearchPage])
            {
                int rowCount = data.GetInt(p++);
                Pre32RankInfo rankInfo = null;
                List<Pre32RankInfo> rankInfos = new List<Pre32RankInfo>();
                string name = string.Empty;
                for (int i = 0; i < rowCount; i++)
                {
                    rankInfo = new Pre32RankInfo();
                    // nIndex starts as the running offset, but player_score replaces it when the
                    // record has at least two fields.
                    rankInfo.nIndex = start++;
                    p++;
                    rankInfo.player_score = data.GetString(p++);
                    p++;
                    rankInfos.Add(rankInfo);
                }
                for (int k = 0; k < rankInfos.Count; k++)
                {
                    if (null != m_onReciveRankInfo)
                    {
                        // The last row of the batch carries the flag that makes the panel redraw.
                        m_onReciveRankInfo(rankInfos[k], rankInfos.Count - 1 == k);
                    }
                }
            }
        }
    }
    #endregion
}
