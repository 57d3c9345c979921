/*
 * Shows a pop-up list of the activities in one category, passed to OnShow as a number that selects
 * both the title text and the data from ActivityManager. InitGrid filters that list by the
 * overseas feature switches and by the world boss or nian shou choice, then fills the custom grid.
 * OnGridChange draws each grid cell with its icon, texts, lock, help button and double-score mark.
 * Left and right arrow sprites follow the scroll bar position after each drag. When the
 * cross-server fight is in the list, double-score time windows from the config loaded in
 * OnConfigLoaded are checked now and on a repeating timer, and the result drives the mark on that
 * row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActivitySubPanel : IView
{
    /// <summary>
    /// Number of cells that fit without scrolling; the arrows are only managed when the grid holds
    /// more items than this, for example 4 or more.
    /// </summary>
    private const int SHOWMAXNUM = 3;
    /// <summary>
    /// One double-score window as the hour and minute of its start and end, parsed from the
    /// cross-server fight config.
    /// </summary>
    private struct TimeInfo
    {
        public int beginTime_Hour;
        public int beginTime_Min;

        public int endTime_Hour;
        public int ensTime_Min;
    }
    UIScrollView mScrollView;
    UIGrid mGrid;
    UIButton mclose;
    UILabel mTitle;
    UIScrollBar mScrollBar;
    /// <summary>
    /// Scroll hint arrows, hidden in OnStart and switched by OnDragFinished.
    /// </summary>
    UISprite rightSprite;
    UISprite leftSprite;

    #region 双倍优先积分
    /// <summary>
    /// Set by ShowDoubleAddScore and read by OnGridChange to show the double-score mark on the
    /// cross-server fight row.
    /// </summary>
    private bool blIsShowDoubleSprite = false;
    private List<TimeInfo> doubleTimeList = new List<TimeInfo>();
    /// <summary>
    /// Timer key shared by the repeating refresh started in SetDoubleTimeList and its removal in
    /// OnDestroy.
    /// </summary>
    private string mTimerRefreshDoubleScore = "CrossServerFight_ShowDouble";
    /// <summary>
    /// Interval passed to TimerManager.AddTimerRepeat for ShowDoubleAddScore.
    /// </summary>
    private float mRefreshTime = 60.0f;
    /// <summary>
    /// Holds the cross-server fight config, filled in OnConfigLoaded and read by SetDoubleTimeList;
    /// windows are only set when it yields level infos.
    /// </summary>
    private CrossServerFightDataManager crossServerFightDataManager = new CrossServerFightDataManager();
    #endregion 

    public ActivitySubPanel()
        : base("ActivitySubPanel")
    {
        isPop = true;
        bEarlyZ = true;

        // The mask covers 700 by 300 with zero depth behind this black-backed pop-up.
        Vector3 maskSz = Vector3.zero;
        maskSz.x = 700;
        maskSz.y = 300;
        maskSz.z = 0;
        maskSize = maskSz;

        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        // Both arrows start hidden; OnDragFinished decides later whether to show them.
        rightSprite = GetChild<UISprite>("Controll/Panel/right");
        leftSprite = GetChild<UISprite>("Controll/Panel/left");
        leftSprite.gameObject.SetActive(false);
        rightSprite.gameObject.SetActive(false);

        mclose = GetChild<UIButton>("Controll/close");
        mTitle = GetChild<UILabel>("UIFrame/back4/title");
        mScrollView = GetChild<UIScrollView>("Controll/ScrollView");
        mScrollView.onDragFinished = OnDragFinished;//对拉选框滚动条进行加拉动画
        mScrollBar = GetChild<UIScrollBar>("UIFrame/Scroll Bar");
        mGrid = GetChild<UIGrid>("Controll/ScrollView/UIGrid");
        mGrid.enabled = true;
        // The grid calls OnGridChange to draw each cell from its ActivityVo.
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.StartCustom();
    }
    /// <summary>
    /// 对拉选框滚动条进行加拉动画
    /// </summary>
    private void OnDragFinished()
    {
        // The arrows point to the side that is still hidden. At value 0 (the start) only the right
        // arrow shows, at 1 (the end) only the left one shows, and anywhere between both show.
        // With 3 items or fewer the arrows keep their current state.
        if (mGrid.mDataSource.Count > SHOWMAXNUM)
        {
            if (mScrollBar.value == 0)
            {
                rightSprite.gameObject.SetActive(true);
                leftSprite.gameObject.SetActive(false);
            }
            else if (mScrollBar.value == 1)
            {
                rightSprite.gameObject.SetActive(false);
                leftSprite.gameObject.SetActive(true);
            }
            else
            {
                rightSprite.gameObject.SetActive(true);
                leftSprite.gameObject.SetActive(true);
            }
        }
    }
    public override void OnShow(object args)
    {
        base.OnShow();
        // args is turned to text and parsed as the category number; for example, 2 gives the title
        // key "Activity_Sub_Title_2" and the data of category 2.
        int type = UtilTools.IntParse(args.ToString());
        mTitle.text = TextManager.GetString("Activity_Sub_Title_" + type);
        InitGrid(type);
    }
    private void InitGrid(int type)
    {
        List<ActivityVo> infos = ActivityManager.GetActivitySubDatas(type);
        // Cleared first so that cells from an earlier category do not remain.
        mGrid.ClearCustomGrid();

        // In overseas builds, activities whose feature switch in Config is off are removed before
        // display; each block drops the entries with one id.
        if (Language.IS_Voerseas)
        {
            if (!Config.functionBtn_BattleWar)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    if (infos[i].id == ActivityManager.ActivityId.CrossServerFight)
                    {
                        infos.RemoveAt(i);
                    }
                }
            }

            if (!Config.functionBtn_25vs25)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    if (infos[i].id == 26)
                    {
                        infos.RemoveAt(i);
                    }
                }
            }

            if (!Config.functionBtn_1vs1)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    if (infos[i].id == ActivityManager.ActivityId.OneOnOne)
                    {
                        infos.RemoveAt(i);
                    }
                }
            }

            if (!Config.functionBtn_NationalBanquet)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    if (infos[i].id == ActivityManager.ActivityId.NationalActivity)
                    {
                        infos.RemoveAt(i);
                    }
                }
            }
        }

        // Remaining items go through CheckFilterVisible, only those that pass are added, and the
        // view is refreshed once at the end.
        for (int i = 0; i < infos.Count; i++)
        {
            if (CheckFilterVisible(infos[i]))
                mGrid.AddCustomData(infos[i]);
        }
        mGrid.UpdateCustomView();

        // Must come after the data is added because it reads mGrid.mDataSource.Count.
        OnDragFinished();//注意调用次数，尽量写在排队结束后
        // Gets the list after the overseas removals but before CheckFilterVisible, so the
        // double-score timer depends on the cross-server fight being in that list.
        SetTimeListen(ref infos);
    }

    /// <summary>
    /// 检查过滤器是否可显示
    /// </summary>
    /// <returns></returns>
    private bool CheckFilterVisible(ActivityVo vo)
    {
        // World boss and nian shou share one slot: each is hidden unless
        // ActivityDataManager.WorldBossOrNianShou names it, so only the active one appears.
        if (vo.id == ActivityManager.ActivityId.NianShou &&
            ActivityDataManager.WorldBossOrNianShou != WorldBossManager.ActivityType.NIANSHOU)
        {
            return false;
        }
        if (vo.id == ActivityManager.ActivityId.WorldBoss &&
            ActivityDataManager.WorldBossOrNianShou != WorldBossManager.ActivityType.WORLDBOSS)
        {
            return false;
        }
        return true;
    }
    public override void OnHide()
    {
        base.OnHide();
    }
    public override void OnClick(GameObject sender, object param)
    {
        // The close button returns to the previous screen through GUIBackManager, then hides this
        // pop-up.
        if (mclose.gameObject == sender)
        {
            GUIBackManager.ShowBack();
            Hiding();
        }
    }
    /// <summary>
    /// Draws one grid cell. The cell's mScripts must hold, in this order, the icon texture, name
    /// label, time label, description label, lock sprite, help sprite and double-score sprite; the
    /// index counter walks them in that order.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        ActivityVo vo = item.oData as ActivityVo;
        if (vo == null)
            return;

        int index = 0;
        UITexture icon = item.mScripts[index++] as UITexture;
        UILabel mName = item.mScripts[index++] as UILabel;

        UILabel mTime = item.mScripts[index++] as UILabel;
        UILabel des = item.mScripts[index++] as UILabel;
        UISprite lockSprite = item.mScripts[index++] as UISprite;
        bool isOpen = false;
        // For these ids, openness comes from ActivityDataManager.CheckVisibleIcon. For every other
        // activity the row is open only when the role exists and its level reaches vo.level, so a
        // level 30 role against a requirement of 35 stays closed.
        if (vo.id == 7 || vo.id == 9 || vo.id == 10 || vo.id == 23 || vo.id == ActivityManager.ActivityId.Hijack || vo.id == 30)
            isOpen = ActivityDataManager.CheckVisibleIcon(vo);
        else
        {
            isOpen = false;
            if (ObjectManager.mRole != null)
                isOpen = ObjectManager.mRole.mLevel >= vo.level;
        }
        UISprite worldBossHelp = item.mScripts[index++] as UISprite;
        UISprite doubleScore = item.mScripts[index++] as UISprite;
        // Without both extra sprites the method stops here, so the icon, texts and lock are left
        // as they were.
        if (worldBossHelp == null || doubleScore == null)
        {
            return;
        }
        // Only the world boss, national activity and hijack rows get a help button, each opening
        // HelpPanel with its own text key; other rows hide it.
        if (vo.id == ActivityManager.ActivityId.WorldBoss)
        {
            worldBossHelp.gameObject.SetActive(true);
            UIEventListener.Get(worldBossHelp.gameObject).onClick = WorldBossHelp;
        }
        else if (vo.id == ActivityManager.ActivityId.NationalActivity)
        {
            worldBossHelp.gameObject.SetActive(true);
            UIEventListener.Get(worldBossHelp.gameObject).onClick = NationActivityHelp;
        }
        else if (vo.id == ActivityManager.ActivityId.Hijack)
        {
            worldBossHelp.gameObject.SetActive(true);
            UIEventListener.Get(worldBossHelp.gameObject).onClick = HiJackHelp;
        }
        else
        {
            worldBossHelp.gameObject.SetActive(false);
        }

        // For the double-score mark, the cross-server fight row uses the flag from
        // ShowDoubleAddScore, one-on-one and cross resource war ask their own panels, and all
        // other rows hide it.
        if (vo.id == ActivityManager.ActivityId.CrossServerFight)
        {
            if (blIsShowDoubleSprite == true)
            {
                doubleScore.gameObject.SetActive(true);
            }
            else
            {
                doubleScore.gameObject.SetActive(false);
            }
        }
        else if (vo.id == ActivityManager.ActivityId.OneOnOne)
        {
            if (Instance.Get<OneOnOneFightPanel>().ShowDoubleTip())
            {
                doubleScore.gameObject.SetActive(true);
            }
            else
            {
                doubleScore.gameObject.SetActive(false);
            }
        }
        else if (vo.id == ActivityManager.ActivityId.CrossResourceWar)
        {
            if (Instance.Get<CrossResourceWarFightPanel>().ShowDoubleTip())
            {
                doubleScore.gameObject.SetActive(true);
            }
            else
            {
                doubleScore.gameObject.SetActive(false);
            }
        }
        else
        {
            doubleScore.gameObject.SetActive(false);
        }

        // Open rows use the "_white" icon variant and react to clicks; closed rows use the plain
        // icon and lose any click handler.
        if (isOpen == true)
        {
            UtilTools.SetMainTexture(icon, vo.photo + "_white");
            UIEventListener.Get(item.gameObject).onClick = OnEnterClick;
        }
        else
        {
            UtilTools.SetMainTexture(icon, vo.photo);
            UIEventListener.Get(item.gameObject).onClick = null;
        }
        // The time label follows this priority: a level shortfall shows the required level,
        // otherwise a closed row shows its time text, and an open row hides the label.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mLevel < vo.level)
        {
            mTime.gameObject.SetActive(true);
            mTime.text = TextManager.GetString("Activity_Level", vo.level);
        }
        else if (!isOpen)
        {
            mTime.gameObject.SetActive(true);
            mTime.text = TextManager.GetString(vo.time);
        }
        else
        {
            mTime.gameObject.SetActive(false);
        }

        des.text = TextManager.GetString(vo.des);
        mName.text = TextManager.GetString(vo.name);
        // The lock is decided by CheckVisibleIcon for every row, separately from isOpen.
        bool isLock = !ActivityDataManager.CheckVisibleIcon(vo);
        lockSprite.gameObject.SetActive(isLock);
    }

    private void OnEnterClick(GameObject go)
    {
        // The clicked object may be a child, so the search goes upward to the owning grid item to
        // reach its ActivityVo.
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null)
            return;
        ActivityVo vo = item.oData as ActivityVo;
        ActivityDataManager.OnEnterHandler(vo);
    }

    private void WorldBossHelp(GameObject go)
    {
        GUIManager.ShowView<HelpPanel>("WorldBossHelpInfo");
    }

    private void NationActivityHelp(GameObject go)
    {
        GUIManager.ShowView<HelpPanel>("NationalActivityHelpInfo");
    }

    private void HiJackHelp(GameObject go)
    {
        GUIManager.ShowView<HelpPanel>("HiJackHelpHelpInfo");
    }

    public override void OnDestroy()
    {
        mScrollView = null;
        mGrid = null;
        mclose = null;
        mTitle = null;
        mScrollBar = null;
        rightSprite = null;
        leftSprite = null;

        // The repeating refresh is stopped here because ShowDoubleAddScore uses mGrid, which is
        // set to null above.
        if (TimerManager.IsHaveTimer(mTimerRefreshDoubleScore))
        {
            TimerManager.DestroyTimer(mTimerRefreshDoubleScore);
        }
        base.OnDestroy();
        if (crossServerFightDataManager != null)
        {
            crossServerFightDataManager.Clear();
        }
    }

    #region 双倍优先积分
    /// <summary>
    /// Starts the double-score windows only when the cross-server fight is among the given
    /// activities.
    /// </summary>
    private void SetTimeListen(ref List<ActivityVo> list)
    {
        bool isHaveServerFight = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == ActivityManager.ActivityId.CrossServerFight)
            {
                isHaveServerFight = true;
                break;
            }
        }

        if (isHaveServerFight == true)
        {
            SetDoubleTimeList();
        }
    }

    public override void OnCreate(object arge)
    {
        // Requests the cross-server fight config; OnConfigLoaded handles the loaded result.
        SetConfig(ResourceDefine.XMLPath + "CrossServerFight");
    }
    public override void OnConfigLoaded(VarStore store)
    {
        // Slot 1 of the store holds the config text asset and is taken before store.Collect is
        // called; nothing is parsed when it is missing.
        TextAsset paraFight = store[1] as TextAsset;
        store.Collect();
        if (paraFight != null)
        {            
            crossServerFightDataManager.InitFightInfos(paraFight.bytes);
        }
    }
    private void SetDoubleTimeList()
    {
        // Double times are read for the first level entry only. With no level infos or an empty
        // string, no windows are set and no timer starts.
        List<FightLevelInfo> infos = crossServerFightDataManager.GetLevelInfos();
        if (infos == null || infos.Count < 1)
        {
            return;
        }
        string doulbeTimesStr = crossServerFightDataManager.GetDoubleTimes(infos[0].ID);
        if (string.IsNullOrEmpty(doulbeTimesStr) == true)
        {
            return;
        }

        // Segments are split by ';', each written "begin,end" with "hour:minute" parts; for
        // example, "12:00,13:30;20:00,21:00" gives two windows. The old list is cleared first. A
        // segment with the wrong number of parts ends parsing, keeps the earlier segments and
        // starts no timer.
        string[] timeSegmentStrs = UtilTools.Split(doulbeTimesStr, ';');
        doubleTimeList.Clear();
        for (int i = 0; i < timeSegmentStrs.Length; i++)
        {
            TimeInfo info;
            info = new TimeInfo();
            string[] timeAndTimeStrs = UtilTools.Split(timeSegmentStrs[i], ',');
            if (timeAndTimeStrs.Length != 2)
            {
                return;
            }

            string[] beginTime = UtilTools.Split(timeAndTimeStrs[0], ':');
            string[] endTime = UtilTools.Split(timeAndTimeStrs[1], ':');
            if (beginTime.Length != 2 || endTime.Length != 2)
            {
                return;
            }
            info.beginTime_Hour = UtilTools.IntParse(beginTime[0]);
            info.beginTime_Min = UtilTools.IntParse(beginTime[1]);
            info.endTime_Hour = UtilTools.IntParse(endTime[0]);
            info.ensTime_Min = UtilTools.IntParse(endTime[1]);
            doubleTimeList.Add(info);
        }

        // The current state is checked once right away, then again on each timer tick.
        ShowDoubleAddScore();
        TimerManager.AddTimerRepeat(mTimerRefreshDoubleScore, mRefreshTime, ShowDoubleAddScore);
    }

    private void ShowDoubleAddScore()
    {
        // The flag is reset on each call, and the grid is only redrawn when a matching window is
        // found.
        blIsShowDoubleSprite = false;
        long totleSeconds = GameDefine.GetTotleSeconds();
        DateTime curTime = GameDefine.ConvertSecsToDateTime(totleSeconds);
        // Times are compared as hour times 100 plus minute, so 20:35 becomes 2035, which falls
        // inside a 20:00 to 21:00 window (2000 to 2100, both ends included).
        int curTime_Int = curTime.Hour*100 + curTime.Minute;
        for (int i = 0; i < doubleTimeList.Count; i++)
        {
            int beginTime_Int = doubleTimeList[i].beginTime_Hour * 100 + doubleTimeList[i].beginTime_Min;
            int endTime_Int = doubleTimeList[i].endTime_Hour * 100 + doubleTimeList[i].ensTime_Min;
            if (beginTime_Int <= curTime_Int && endTime_Int >= curTime_Int)
            {
                blIsShowDoubleSprite = true;
                mGrid.UpdateCustomView();
                break;
            }
        }
    } 
    #endregion
}
