/*
 * Runs a collapsible left-side panel for a guild boss event. It only acts in the station scene.
 * When shown, it hides the main view's left function buttons, registers a handler for custom
 * message 471 and asks the server for the boss coordinates. OnRegistCallBack reads a sub-tag from
 * each reply. A coordinate reply stores the boss position and level, fills the description label
 * and starts a countdown timer. A rank reply stores the rank and level, then fills two reward
 * grids from the level's config: the rewards for the current rank tier and those for the tier
 * above. The arrow button slides the root 450 units out or back in. Clicking the description label
 * walks the player to the stored position. OnDestroy undoes the registration and the named timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBuildLeftPanel : IView
{
    private const string NAME = "GuildBuildLeftPanel";

    private UILabel desLbl;
    private UILabel countDownTime;
    private UILabel rankLbl;
    private UILabel sprintLbl;

    private UIGrid curAwardUIGrid;
    private UIGrid sprintAwardUIGrid;

    private UISprite arrowBtn;
    private UISprite bossComing;

    private GameObject mroot;
    /// <summary>
    /// Set while a slide tween is running so OnClick ignores the arrow until OnSiderOnFinished
    /// clears it. Without it, a second relative move could start from a mid-tween position and
    /// leave the panel offset.
    /// </summary>
    private bool bTweenEffect = false;
    /// <summary>
    /// True while the panel is slid in (visible). OnClick flips it as soon as a slide starts, so it
    /// describes where the panel will end up.
    /// </summary>
    private bool bShow = true;
    /// <summary>
    /// Only x and z are written from the server reply. y stays at zero when this is passed to path
    /// finding.
    /// </summary>
    private Vector3 pos = Vector3.zero;

    /// <summary>
    /// -1 means no level has arrived yet. GetBossPosition skips the description update while it is
    /// -1.
    /// </summary>
    private int curLv = -1;
    /// <summary>
    /// -1 means no rank yet. GetRankInfo fills the reward grids only when both rank and level are
    /// not -1.
    /// </summary>
    private int curRank = -1;

    private List<PackItemInfo> curAwardList = new List<PackItemInfo>();
    private List<PackItemInfo> forwardAwardList = new List<PackItemInfo>();

    public static bool isShowActivity = false;

    private Guild_building_devil_configDataVo devilDemonData;

    public GuildBuildLeftPanel() : base(NAME)
    {
        isGuideDefault = true;
        isDefault = true;
    }

    public override void OnStart()
    {
        mroot = GetChild("root");
        desLbl = GetChild<UILabel>("root/lbl2");
        countDownTime = GetChild<UILabel>("root/lbl4");
        rankLbl = GetChild<UILabel>("root/lbl6");
        sprintLbl = GetChild<UILabel>("root/lbl8");

        curAwardUIGrid = GetChild<UIGrid>("root/curAward/curAwardScorllView/grid");
        if (curAwardUIGrid != null)
        {
            curAwardUIGrid.enabled = true;
            // Each item later added with AddCustomData is drawn by OnUpdateCurAwardUIGrid when the
            // grid refreshes.
            curAwardUIGrid.BindCustomCallBack(OnUpdateCurAwardUIGrid);
            curAwardUIGrid.StartCustom();
        }
        sprintAwardUIGrid = GetChild<UIGrid>("root/sprintAward/sprintAwardScorllView/grid");
        if (sprintAwardUIGrid != null)
        {
            sprintAwardUIGrid.enabled = true;
            sprintAwardUIGrid.BindCustomCallBack(OnUpdateSprintAwardUIGrid);
            sprintAwardUIGrid.StartCustom();
        }

        arrowBtn = GetChild<UISprite>("ArrowBtn");
        bossComing = GetChild<UISprite>("BossComing");
    }

    public override void OnShow()
    { 
        base.OnShow();
        // Outside the station scene nothing is hidden, registered or requested, so no reply will
        // update this panel.
        if (GameSceneManager.bStationScene)
        {
            PlayerMainViewPanel player = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
            if (player != null)
            {
                MainViewContainer container = player.GetViewContainer("LeftTab");
                if (container != null)
                {
                    LeftFunctionContainer leftTab = container as LeftFunctionContainer;
                    if (leftTab != null)
                    {
                        leftTab.OpenOrHideLeftFunctionBtn(false);
                    }
                }
            }
            // The handler is registered before the query is sent, so the coordinate reply is
            // already routed here when it comes back. OnDestroy removes it with the same id and
            // method.
            CustomSystem.RegistCustomCallback(471, OnRegistCallBack);

            // The payload holds the value 6 and then the query code 12
            // (OPERATE_BUILDING_DP_QUERY_BOSS_COORD). The reply is handled in GetBossPosition.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING,  new object[] { 6, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_DP_QUERY_BOSS_COORD});
        }
    }

    public void OnPlayCountDown(long time)
    {
        if (GameSceneManager.bStationScene)
        {
            // The timer is keyed by name, so repeated calls keep the first scheduled announcement.
            // For time 10, ShowBossComing fires after 11.5.
            if (!TimerManager.IsHaveTimer("BossComing"))
            {
                TimerManager.AddDelayTimer("BossComing", time + 1.5f, ShowBossComing);
            }
            // With no count panel present, a new one is shown with the time. Otherwise the running
            // panel gets a fresh ServerInfo through UpdateTime, so the countdown is not recreated.
            if (!GUIManager.HasView<CrossServerFightCountPanel>())
            {
                CrossServerFightCountPanel.ServerInfo info = new CrossServerFightCountPanel.ServerInfo();
                info.time = time;
                if (GUIManager.HasView<CrossServerFightCountPanel>())
                {
                    GUIManager.DestroyView<CrossServerFightCountPanel>();
                }
                GUIManager.ShowView<CrossServerFightCountPanel>(info);
            }
            else
            {
                CrossServerFightCountPanel countPanel = GUIManager.GetViewRuning<CrossServerFightCountPanel>("CrossServerFightCountPanel");
                if (countPanel != null)
                {
                    CrossServerFightCountPanel.ServerInfo info = new CrossServerFightCountPanel.ServerInfo();
                    info.time = time;
                    countPanel.UpdateTime(info);
                }
            }
        }
    }

    private void ShowBossComing()
    {
        if (bossComing != null)
        {
            bossComing.gameObject.SetActive(true);
            // Scales the banner towards 1.5 times over a duration of 1. The finish callback hides
            // it again, so each announcement shows once and disappears.
            CTweenScale scale = TweenerManager.Instance.BeginScale(bossComing.gameObject, 1f, (Vector3.one * 1.5f), NAME);
            if (scale != null)
            {
                scale.callback = HideBossComing;
            }
        }
    }

    private void HideBossComing()
    {
        if (bossComing != null)
        {
            bossComing.gameObject.SetActive(false);
        }
    }

    //客户端收到服务端消息告知更改信息
    private void OnRegistCallBack(SysUtils.VarList args)
    {
        // Entries 0 to 2 come before the sub-tag. The tag is read at 3, and each handler starts
        // reading its own fields at 4. Tags with no handler here are read and ignored.
        int index = 3;
        GuildBuildMsgDefine.GuildBuildServerMsgToClient messageTag = (GuildBuildMsgDefine.GuildBuildServerMsgToClient)args.GetInt(index++);
        switch (messageTag)
        {
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_QUERY_BOSS_COORD:
                GetBossPosition(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_GET_AWARD:
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_SUMMON_BOSS:
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_QUERY_INFO:
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_HURT_RANK_INFO:
                GetRankInfo(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_BOSS_BE_KILL:
                break;
            default:
                break;
        }
    }

    //获得BOSS坐标
    private void GetBossPosition(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        // Fields are read in a fixed order: x, z, level, then time. Each GetFloat or GetInt moves
        // the cursor on by one.
        float x = args.GetFloat(index++);
        float z = args.GetFloat(index++);

        pos.x = x;
        pos.z = z;

        int lv = args.GetInt(index++);
        int time = args.GetInt(index++);
        curLv = lv;
        if (curLv != -1)
        {
            devilDemonData = GuildDevilCfgManager.GetDevilDemonPoolData(curLv);
            // The description uses only the first boss id of the level's pool. With an empty list
            // or no config, the label keeps its old text.
            if (devilDemonData != null && devilDemonData.bossIdList.Count > 0)
            {
                string bossName = TextManager.GetNameString(devilDemonData.bossIdList[0]);
                if (!string.IsNullOrEmpty(bossName) && desLbl != null)
                {
                    desLbl.text = string.Format(TextManager.GetString("UIGuildBuildLYC001", curLv, bossName));
                }
            }
        }
        // A positive time starts a per-second countdown. If one already runs under this name, it
        // is left alone rather than restarted. Zero or less shows a zero time and stops any
        // running countdown.
        if (time > 0)
        {
            if (!TimerManager.IsHaveTimer("BossComeBackCountDown"))
            {
              TimerManager.AddTimerCount("BossComeBackCountDown", time, OnBossComeBackCountDown);
            }
        }
        else
        {
            countDownTime.text = GameDefine.ConvertSecsToHourAndMinutes(0);
            if (TimerManager.IsHaveTimer("BossComeBackCountDown"))
            {
                TimerManager.DestroyTimer("BossComeBackCountDown");
            }
        }
    }

    //BOSS召唤成功后通知客户端
    private void CallBossSuccess(SysUtils.VarList args, int index)
    { 
        if (args == null)
        {
            return;
        }
    }

    //获得伤害排名及等级
    private void GetRankInfo(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        // The rank reply holds the rank and then the level, read from index 4.
        int rank = args.GetInt(index++);
        int lv = args.GetInt(index++);
        curRank = rank;
        curLv = lv;

        // Both values must be real for the reward lookups, since they index tiers by rank within
        // the level's config. Example: rank 3, level 2 fills the label with "3" and both grids
        // from the level 2 data.
        if (curRank != -1 && curLv != -1)
        {
            if (rankLbl != null)
            {
                rankLbl.text = curRank.ToString();
            }
            GetAwardData();
            GetForwardRankData();
        }
    }

    //BOSS重新进入时刻时间倒计时
    private void OnBossComeBackCountDown(int count, params object[] args)
    {
        // TimerManager passes the remaining count. At zero the label shows a zero time and the
        // timer is removed by name, which lets GetBossPosition start a new one later.
        if (count > 0)
        {
            countDownTime.text = UtilTools.TimeFormat(count);
        }
        else
        {
            countDownTime.text = GameDefine.ConvertSecsToHourAndMinutes(0);
            TimerManager.DestroyTimer("BossComeBackCountDown");
        }
    }

    //BOSS死亡时客户端提示
    private void GetBossDeadInfo(SysUtils.VarList args, int index)
    { 
        if(args == null)
        {
            return;
        }
    }

    //获得奖励数据
    private void GetAwardData()
    {
        // The list is cleared first. If no tier matches, or every item lacks an icon path,
        // GetCurAwardData is not called and the grid keeps showing the previous items.
        curAwardList.Clear();
        devilDemonData = GuildDevilCfgManager.GetDevilDemonPoolData(curLv);
        if (devilDemonData != null && devilDemonData.RankAwards.Count > 0)
        {
            for (int i = 0; i < devilDemonData.RankAwards.Count; i++)
            {
                // minRank is inclusive and maxRank is exclusive. With tiers [1,2) and [2,4), rank
                // 3 matches the second tier. The break means only the first matching tier is used.
                if (devilDemonData.RankAwards[i].minRank <= curRank &&  curRank < devilDemonData.RankAwards[i].maxRank)
                {
                    for (int j = 0; j < devilDemonData.RankAwards[i].AwardItems.Count; j++ )
                    {
                        PackItemInfo awardItem = new PackItemInfo();
                        string itemID = devilDemonData.RankAwards[i].AwardItems[j].itemID;
                        int itemCount  = devilDemonData.RankAwards[i].AwardItems[j].num;
                        awardItem = Instance.Get<ShowTip>().GetItemInfo(itemID, itemCount);
                        // Items whose looked-up info has no icon path are left out, so the grid
                        // can hold fewer cells than the tier lists.
                        if (!string.IsNullOrEmpty(awardItem.iconPath))
                        {
                            curAwardList.Add(awardItem);
                        }
                    }
                    if (curAwardList != null && curAwardList.Count > 0)
                    {
                        GetCurAwardData();
                    }
                    break;
                }
            }
        }
    }
     
    //创建当前奖励的格子
    private void GetCurAwardData()
    {
        // The grid is emptied before adding so entries never pile up across replies.
        // UpdateCustomView then redraws every cell through OnUpdateCurAwardUIGrid.
        curAwardUIGrid.ClearCustomGrid();
        for (int i = 0; i < curAwardList.Count; i++)
        {
            curAwardUIGrid.AddCustomData(curAwardList[i]);
        }
        curAwardUIGrid.UpdateCustomView();
    }

    //获得上一排名可得奖励数据
    private void GetForwardRankData()
    {
        forwardAwardList.Clear();
        Guild_building_devil_configDataVo devilData = GuildDevilCfgManager.GetDevilDemonPoolData(curLv);
        if (devilData != null && devilData.RankAwards.Count > 0)
        {
            // Rank 1 is treated as already at the top. The "sprint" grid shows tier 0's own
            // rewards, and the label target is 1.
            if (curRank == 1)
            { 
                //当前类型数据第1档排名表示前一档未开放
                if (sprintLbl != null)
                {
                    sprintLbl.text = string.Format(TextManager.GetUIString("UIGuildBuildLYC005"), 1); 
                }
                for (int j = 0; j < devilData.RankAwards[0].AwardItems.Count; j++)
                {
                    PackItemInfo awardItem = new PackItemInfo();
                    string itemID = devilData.RankAwards[0].AwardItems[j].itemID;
                    int itemCount = devilData.RankAwards[0].AwardItems[j].num;
                    awardItem = Instance.Get<ShowTip>().GetItemInfo(itemID, itemCount);
                    if (!string.IsNullOrEmpty(awardItem.iconPath))
                    {
                        forwardAwardList.Add(awardItem);
                    }
                }
                if (forwardAwardList != null && forwardAwardList.Count > 0)
                {
                    GetForwardRank();
                }
            }
            else
            {
                // index ends at the matched tier. When that tier is 0 there is no break, so later
                // tiers are still checked. If the final index is below 1, neither the grid nor the
                // label changes. Example: tiers [1,2), [2,4), [4,11) and rank 5 give index 2. The
                // grid gets tier 1's items and the label shows tier 1's minRank, 2.
                int index = -1;
                for (int i = 0; i < devilData.RankAwards.Count; i++)
                {
                    if (devilData.RankAwards[i].minRank <= curRank && curRank < devilData.RankAwards[i].maxRank)
                    {
                        index = i;
                        if (index >= 1)
                        {
                            for (int j = 0; j < devilData.RankAwards[(index - 1)].AwardItems.Count; j++)
                            {
                                PackItemInfo awardItem = new PackItemInfo();
                                string itemID = devilData.RankAwards[(index - 1)].AwardItems[j].itemID;
                                int itemCount = devilData.RankAwards[(index - 1)].AwardItems[j].num;
                                awardItem = Instance.Get<ShowTip>().GetItemInfo(itemID, itemCount);
                                if (!string.IsNullOrEmpty(awardItem.iconPath))
                                {
                                    forwardAwardList.Add(awardItem);
                                }
                            }
                            // As with the current-tier list, an empty result leaves the sprint
                            // grid showing what it showed before.
                            if (forwardAwardList != null && forwardAwardList.Count > 0)
                            {
                                GetForwardRank();
                            }
                            break;
                        }
                    }
                }
                if (sprintLbl != null && index >= 1)
                {
                    sprintLbl.text = string.Format(TextManager.GetUIString("UIGuildBuildLYC005"), devilData.RankAwards[(index - 1)].minRank); 
                }
            }
        }
    }

    //格子填充奖励的物品
    private void GetForwardRank()
    {
        // Same clear, add, redraw order as GetCurAwardData. Cells are drawn by
        // OnUpdateSprintAwardUIGrid.
        sprintAwardUIGrid.ClearCustomGrid();
        for (int i = 0; i < forwardAwardList.Count; i++)
        {
            sprintAwardUIGrid.AddCustomData(forwardAwardList[i]);
        }
        sprintAwardUIGrid.UpdateCustomView();
    }

    //更新当前要显示的奖励的UI
    private void OnUpdateCurAwardUIGrid(UIGridItem item)
    {
        // Cells without bound data or scripts are skipped. This can happen for pooled cells the
        // grid isn't using.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        UITexture icon = GetChild<UITexture>("icon", item.gameObject);
        UISprite quality = GetChild<UISprite>("Quality", item.gameObject);
        UILabel stackLabel = GetChild<UILabel>("stackNumber", item.gameObject);

        PackItemInfo curItem = item.oData as PackItemInfo;
        if (icon != null)
        {
            // The icon path is looked up again from itemId instead of reusing iconPath on the
            // PackItemInfo. A null path leaves the texture as it was.
            string path = UtilsProp.GetItemIconPath(curItem.itemId);
            if (path != null)
            {
                UtilTools.SetMainTexture(icon, path);
            }
        }
        if (quality != null)
        {
            ItemInfo infoItem = UtilsProp.GetItemInfo(curItem.itemId);
            if (infoItem != null)
            {
                // The frame sprite name is built from "quality" and the item's colour level, so
                // each colour level needs a matching sprite in the atlas.
                quality.spriteName = UtilTools.StringBuilder("quality", infoItem.iColorLevel);
            }
        }
        if (stackLabel != null)
        {
            int stackNumber = curItem.stackNumber;
            // A stack of 1 or less hides the count label. Pooled cells therefore never show a
            // count left over from an earlier item.
            if (stackNumber > 1)
            {
                stackLabel.gameObject.SetActive(true);
                stackLabel.text = stackNumber.ToString();
                stackLabel.mIntConvert = true;
            }
            else
            {
                stackLabel.gameObject.SetActive(false);
            }
        }
        // The handler is reassigned on every redraw, so a reused cell always opens the tip for its
        // current data.
        UIEventListener.Get(item.gameObject).onClick = OnShowCurAwardInfo;
    }

    //展示当前排名可得的奖励
    private void OnShowCurAwardInfo(GameObject go)
    {
        // The click can land on a child of the cell, so the UIGridItem is found by walking up the
        // parents.
        UIGridItem gridItem = NGUITools.FindInParents<UIGridItem>(go);
        if (gridItem == null)
        {
            return;
        }
        PackItemInfo curItem = gridItem.oData as PackItemInfo;
        if (curItem != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(curItem);
        }
    }

    //更新上一档排名可得的奖励UI
    private void OnUpdateSprintAwardUIGrid(UIGridItem item)
    {
        // Mirrors OnUpdateCurAwardUIGrid for the sprint grid. Only the click handler differs, and
        // both handlers show the same item tip.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        UITexture icon = GetChild<UITexture>("icon", item.gameObject);
        UISprite quality = GetChild<UISprite>("Quality", item.gameObject);
        UILabel stackLabel = GetChild<UILabel>("stackNumber", item.gameObject);

        PackItemInfo curItem = item.oData as PackItemInfo;
        if (icon != null)
        {
            string path = UtilsProp.GetItemIconPath(curItem.itemId);
            if (path != null)
            {
                UtilTools.SetMainTexture(icon, path);
            }
        }
        if (quality != null)
        {
            ItemInfo infoItem = UtilsProp.GetItemInfo(curItem.itemId);
            if (infoItem != null)
            {
                quality.spriteName = UtilTools.StringBuilder("quality", infoItem.iColorLevel);
            }
        }
        if (stackLabel != null)
        {
            int stackNumber = curItem.stackNumber;
            if (stackNumber > 1)
            {
                stackLabel.gameObject.SetActive(true);
                stackLabel.text = stackNumber.ToString();
                stackLabel.mIntConvert = true;
            }
            else
            {
                stackLabel.gameObject.SetActive(false);
            }
        }
        UIEventListener.Get(item.gameObject).onClick = OnShowSprintAwardInfo;
    }

    //展示上一档排名可得的奖励
    private void OnShowSprintAwardInfo(GameObject go)
    {
        UIGridItem gridItem = NGUITools.FindInParents<UIGridItem>(go);
        if (gridItem == null)
        {
            return;
        }
        PackItemInfo curItem = gridItem.oData as PackItemInfo;
        if (curItem != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(curItem);
        }
    }

    private void EffectMoveOut()
    {
        if (mroot != null)
        {
            Vector3 vec = mroot.transform.localPosition;
            // The move is relative to the current local position: 450 left over a duration of 1.
            // Out and in cancel each other only because bTweenEffect keeps a slide from starting
            // before the last one ends.
            vec.x -= 450;
            CTweenPosition tweenPosition = TweenerManager.Instance.BeginPosition(mroot, 1f, vec);
            if (tweenPosition != null)
            {
                tweenPosition.steeperCurves = true;
                tweenPosition.method = CTweener.Method.EaseInOut;
                tweenPosition.callback = OnSiderOnFinished;
                tweenPosition.PlayForward();
            }
        }
    }

    private void EffectMoveIn()
    {
        if (mroot != null)
        {
            Vector3 vec = mroot.transform.localPosition;
            // Same tween as EffectMoveOut, 450 to the right, back to where the panel started.
            vec.x += 450;
            CTweenPosition tweenPosition = TweenerManager.Instance.BeginPosition(mroot, 1f, vec);
            if (tweenPosition != null)
            {
                tweenPosition.steeperCurves = true;
                tweenPosition.method = CTweener.Method.EaseInOut;
                tweenPosition.callback = OnSiderOnFinished;
                tweenPosition.PlayForward();
            }
        }
    }

    private void OnSiderOnFinished()
    {
        if (arrowBtn != null)
        {
            Vector3 arrowBtn_eulerAngles = arrowBtn.gameObject.transform.localRotation.eulerAngles;
            // Turning the arrow 180 degrees about y makes it point the other way after each slide.
            // bTweenEffect is cleared here only when the arrow exists.
            arrowBtn_eulerAngles.y += 180;
            arrowBtn.gameObject.transform.localRotation = Quaternion.Euler(arrowBtn_eulerAngles);
            bTweenEffect = false;
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == arrowBtn.gameObject)
        {
            if (bTweenEffect)
            {
                return;
            }
            bTweenEffect = true;
            // bShow true slides out and false slides in. The flag is flipped right after the tween
            // starts, not when it ends.
            if (bShow)
            {
                EffectMoveOut();
            }
            else
            {
                EffectMoveIn();
            }
            bShow = !bShow;
        }
        else if (sender == desLbl.gameObject)
        {
            // Paths to the boss position received in GetBossPosition within the current scene,
            // with 2 as the last argument. Before any reply, pos is the origin.
            FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), pos, 2f);   
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnDestroy()
    {
        // The timers are killed by name so neither callback runs after the labels below are set to
        // null.
        CustomSystem.UnRegistCustomCallback(471, OnRegistCallBack);
        if (TimerManager.IsHaveTimer("BossComeBackCountDown"))
        {
            TimerManager.DestroyTimer("BossComeBackCountDown");
        }
        if (TimerManager.IsHaveTimer("BossComing"))
        {
            TimerManager.DestroyTimer("BossComing");
        }
        desLbl = null;
        countDownTime = null;
        rankLbl = null;
        sprintLbl = null;

        curAwardUIGrid = null;
        sprintAwardUIGrid = null;

        arrowBtn = null;
        bossComing = null;
        
        base.OnDestroy();
    }
}
