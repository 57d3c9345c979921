/*
 * Drives the nation-war tab of the nation info UI. It shows a war countdown, a table of past
 * battle results with a win percentage, the pending war award and a line of car-distribution
 * score. OnStart caches child widgets. OnShow resets the boards, binds both grids, subscribes to
 * the NWMessageHandle callbacks and custom message 433, and sends the queries whose replies fill
 * everything else. Replies arrive separately: war info feeds OnUpdate and the one-second countdown
 * timer, rank rows fill units and the win rate, and award data fills awardUnits. OnHide removes
 * those subscriptions and the countdown timer, so it must stay paired with OnShow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

public class NationInfoNWar : NationInfoSubUI
{
    public NationInfoNWar(GameObject go)
        : base(go)
    {
    }

    /// <summary>
    /// Result sprite names for the record table, picked from the battle result after it is mirrored
    /// to the player's side.
    /// </summary>
    private const string DASHENG = "xinxi_dasheng";
    private const string XIAOSHENG = "xinxi_xiansheng";
    private const string PING = "xinxi_pingju";
    private const string XIBAI = "xinxi_xibai";
    private const string DABAI = "xinxi_dabai";

    /// <summary>
    /// Award title sprites; big and small wins share SHENGLI and big and small losses share SHIBAI.
    /// </summary>
    private const string SHENGLI = "jiangli_sheng";
    private const string PINGJU = "jiangli_ping";
    private const string SHIBAI = "jiangli_bai";

    /// <summary>
    /// Host-column sprites: QI when the host id is 1, CHU for any other host.
    /// </summary>
    private const string QI = "qi";
    private const string CHU = "chu";

    // 国战
    private UILabel nationWarContent;

    // 战绩
    private GameObject rankDataObject;
    private GameObject rankNonObject;
    private UIGrid rankGrid;
    private UILabel oddContent;

    /// <summary>
    /// Countdown seconds left; NationWarCountdownUpdate decrements it once per tick.
    /// </summary>
    private int last;
    /// <summary>
    /// Nation id from the war info, named in the countdown and finished texts.
    /// </summary>
    private int nation;
    // 待领取奖励
    private GameObject nwNone;
    private GameObject nwData;
    private UISprite nwWin;
    private UISprite nwReceive;
    private UIButton nwReceiveBtn;
    private UIButton helpBtn;
    private UIGrid awardGrid;
    /// <summary>
    /// Seconds per day, set in OnStart; countdowns longer than this are shown in whole days.
    /// </summary>
    private int day;

    //发出的战车信息栏
    UILabel lbCarDistributeInfo;

    // 单位
    List<object> units = new List<object>();
    /// <summary>
    /// Award rows bound to awardGrid. OnClickAwardItem indexes this list with the grid's selection
    /// index, so the grid must be loaded from it in the same order.
    /// </summary>
    List<object> awardUnits = new List<object>();
    /// <summary>
    /// Score and car count from custom message 433, shown by Show_Score_CanNums_Info.
    /// </summary>
    int totalScore = 0;
    int canBulidCarNums = 0;

    /// <summary>
    /// Caches child widgets by path under the tab root; all later methods use these fields rather
    /// than looking the widgets up again.
    /// </summary>
    public override void OnStart()
    {
        rankDataObject = GetChild("RankBoard/Data");
        rankNonObject = GetChild("RankBoard/Non");
        rankGrid = GetChild<UIGrid>("RankBoard/Data/ScrollView/Grid");
        oddContent = GetChild<UILabel>("RankBoard/odd");

        nationWarContent = GetChild<UILabel>("InfoBoard/content");

        nwNone = GetChild("AwardBoard/none");
        nwData = GetChild("AwardBoard/data");
        nwWin = GetChild<UISprite>("AwardBoard/data/title");
        nwReceive = GetChild<UISprite>("AwardBoard/data/state");
        nwReceiveBtn = GetChild<UIButton>("AwardBoard/data/Button");
        awardGrid = GetChild<UIGrid>("AwardBoard/data/ScrollView/Grid");

        helpBtn = GetChild<UIButton>("InfoBoard/Help");

        lbCarDistributeInfo = GetChild<UILabel>("InfoBoard/carInfo");
        day = 86400;
    }
    /// <summary>
    /// After the base teardown, drops the widget references and empties both data lists.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        nationWarContent = null;

        rankDataObject = null;
        rankNonObject = null;
        rankGrid = null;
        oddContent = null;

        if (units != null)
        {
            units.Clear();
        }

        nwNone = null;
        nwData = null;
        nwWin = null;
        nwReceive = null;
        nwReceiveBtn = null;

        helpBtn = null;

        if (awardUnits != null)
        {  
            awardUnits.Clear();
        }
        awardGrid = null;
    }

    /// <summary>
    /// Hides all four boards until replies decide which one to show. Grids are bound and handlers
    /// subscribed before the queries go out, so their replies find a handler.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        base.OnShow(args);
        rankDataObject.SetActive(false);
        rankNonObject.SetActive(false);
        
        nwNone.SetActive(false);
        nwData.SetActive(false);
        BindGrid();
        NWMessageHandle.NationWarAwardCallBack.AppendCalls(NationWarAwardCallBack);
        NWMessageHandle.NationWarInfoCallBack.AppendCalls(NationWatInfoCallBack);

        QueryServer();
        RegisterDistributeCarInfo();
    }
    /// <summary>
    /// Accepts either (type) or (type, nation, seconds), as built by NationWatInfoCallBack; any
    /// other length is ignored. Type 0 shows a fixed text. Otherwise a positive countdown starts
    /// the one-second timer and zero or less shows a text naming the nation.
    /// </summary>
    public override void OnUpdate(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        if (args.Length == 1 || args.Length == 3)
        {
            int type = (int)args[0];
            if (type == 0)
            {
                nationWarContent.text = TextManager.GetString("ui_nationWar_008");
            }
            else
            {
                nation = (int)args[1];
                // args[2] must be a boxed Int64 for this unbox to succeed; the value is then
                // truncated to int.
                Int64 time = (Int64)args[2];
                last = (int)time;
                if (last > 0)
                {
                    // Nothing is written yet; the countdown text first appears on the timer's
                    // first tick.
                    TimerManager.AddTimerRepeat("NationInfoNWarCountdown", 1.0f, NationWarCountdownUpdate);
                }
                else
                {
                    nationWarContent.text = TextManager.GetString("ui_nationWar_009", NationData.GetNationName(nation));
                }
            }
        }
    }
    /// <summary>
    /// Returns true when the click hit the claim button or the help button. A claim sends
    /// sub-command 26 on the nation battle channel and plays a sound; the award board only changes
    /// when a later award reply arrives.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (go == nwReceiveBtn.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, new object[1] { 26 });
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_32);
            return true;
        }
        else if (go == helpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("NationWarHelpPanel");
            return true;
        }
        return false;
    }
    /// <summary>
    /// Undoes OnShow: unsubscribes both war callbacks, stops the countdown and unregisters message
    /// 433.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        NWMessageHandle.NationWarAwardCallBack.RemoveCalls(NationWarAwardCallBack);
        NWMessageHandle.NationWarInfoCallBack.RemoveCalls(NationWatInfoCallBack);
        TimerManager.DestroyTimer("NationInfoNWarCountdown");
        UnRegisterDistributeCarInfo();
    }

    #region 绑定数据体
    /// <summary>
    /// Attaches the row renderers and the award click handler; StartCustom is called again before
    /// each later data load.
    /// </summary>
    void BindGrid()
    {
        if (awardGrid != null)
        {
            awardGrid.BindCustomCallBack(OnUpdateAwardDataRow);
            awardGrid.SelectItem = OnClickAwardItem;
            awardGrid.StartCustom();
        }
        if (rankGrid != null)
        {
            rankGrid.BindCustomCallBack(OnUpdateNationRankDataRow);
            rankGrid.StartCustom();
        }
    }

    /// <summary>
    /// Renders one award row from its item id and count through ShowTip's item info; rows without a
    /// NationWarAwardUnit are left untouched.
    /// </summary>
    void OnUpdateAwardDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null)
        {
            return;
        }

        NationWarAwardUnit unit = item.oData as NationWarAwardUnit;
        if (unit == null || item.transform == null)
        {
            return;
        }

        PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(unit.id, unit.count);
        ItemObjectShow.SingleItemShow(info, item.transform, 0);
    }
    /// <summary>
    /// Shows an item tip only for an active, selected row whose index lies inside awardUnits; every
    /// other call does nothing.
    /// </summary>
    void OnClickAwardItem(int iSelect, bool active, bool select)
    {
        if (active)
        {
            if (select)
            {
                int iTotalContextCount = awardUnits.Count;

                if (iSelect < 0 || iSelect >= iTotalContextCount)
                {
                    return;
                }

                NationWarAwardUnit unit = awardUnits[iSelect] as NationWarAwardUnit;

                if (unit == null)
                {
                    return;
                }

                Instance.Get<ShowTip>().ShowItemTip(unit.id, unit.count);
            }
        }
    }
    /// <summary>
    /// Fills one record row, which must carry exactly three scripts: the time label, the host
    /// sprite and the result sprite.
    /// </summary>
    void OnUpdateNationRankDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null || item.mScripts.Length != 3)
        {
            return;
        }
        NationWarRankUnit unit = item.oData as NationWarRankUnit;
        if (unit == null)
        {
            return;
        }
        UILabel timeLabel = item.mScripts[0] as UILabel;
        if (timeLabel != null)
        {
            timeLabel.text = GameDefine.ConvertSecsToDay(unit.timer);
        }

        // Player's nation, or 1 when no role object exists.
        int iCity = 1;
        if (ObjectManager.mRole != null)
        {
            int iP = ObjectManager.mRole.Nation;
            iCity = iP;
        }
        int result = unit.result;
        // When the host is not the player's nation the result is mirrored as 6 - result, e.g. 1
        // becomes 5, 2 becomes 4 and 3 stays 3, so the sprite is read from the player's side.
        if (unit.host != iCity)
        {
            result = 6 - result;
        }
        // DASHENG stays as the sprite for any value outside the five named results.
        string spName = DASHENG;
        switch ((NationData.emBattleResult)result)
        {
            case NationData.emBattleResult.BattleResult_BigWin:
                spName = DASHENG;
                break;
            case NationData.emBattleResult.BattleResult_SmallWin:
                spName = XIAOSHENG;
                break;
            case NationData.emBattleResult.BattleResult_Deuce:
                spName = PING;
                break;
            case NationData.emBattleResult.BattleResult_SmallFail:
                spName = XIBAI;
                break;
            case NationData.emBattleResult.BattleResult_BigFail:
                spName = DABAI;
                break;
        }

        UISprite cityLabel = item.mScripts[1] as UISprite;
        if (cityLabel != null)
        {
            // The host sprite depends only on the host id, not on the player's nation.
            if (unit.host == 1)
            {
                cityLabel.spriteName = QI;
            }
            else
            {
                cityLabel.spriteName = CHU;
            }
        }
        UISprite resultBuLabel = item.mScripts[2] as UISprite;
        if (resultBuLabel != null)
        {
            resultBuLabel.spriteName = spName;
        }
    }

    /// <summary>
    /// One battle-record row as read in OnRankCallback; `other` is stored but not displayed in this
    /// class.
    /// </summary>
    class NationWarRankUnit
    {
        public Int64 timer;
        public int host;
        public int result;
        public int other;
    }

    /// <summary>
    /// One award entry: item id string and item count.
    /// </summary>
    class NationWarAwardUnit
    {
        public string id;
        public int count;
    }
    #endregion

    #region 消息响应

    /// <summary>
    /// Runs once a second. Above one day it shows whole days, e.g. 200000 seconds gives 2; exactly
    /// 86400 or less uses the hours format. The tick after last reaches 0 destroys the timer.
    /// </summary>
    void NationWarCountdownUpdate()
    {
        if (last > 0)
        {
            if (nationWarContent == null)
            {
                return;
            }
            if (last > day)
            {
                string dayTime = UtilTools.StringBuilder(Convert.ToInt16(last / 86400), TextManager.GetString("UI440003"));
                nationWarContent.text = TextManager.GetString("ui_nationWar_007", dayTime ,NationData.GetNationName(nation));
            }
            else
            {
                string times = GameDefine.ConvertSecsToHours(last);
                nationWarContent.text = TextManager.GetString("ui_nationWar_007", times, NationData.GetNationName(nation));
            }
        }
        else
        {
            TimerManager.DestroyTimer("NationInfoNWarCountdown");
        }
        last--;
    }
    /// <summary>
    /// Asks for war info only when the war function is unlocked and writes the locked text
    /// otherwise; the rank list and sub-command 25 are requested either way.
    /// </summary>
    void QueryServer()
    {
        if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.GuoZhanOpen))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, new object[1] { 23 });
        }
        else
        {
            nationWarContent.text = TextManager.GetString("ui_nationWar_011");
        }
        RankManager.QueryRankProp((int)emRankType.RankType_CircularBattle, "nation_battle_result_list",
          (int)emRankValueType.value_int,20, new RankManager.OnRank(OnRankCallback));
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, new object[1] { 25 });
    }
    /// <summary>
    /// Ignores replies that arrive while the panel is closed. Row r starts at index + col * r; two
    /// columns are skipped, then timer, host, result and other are read, e.g. index 0 and col 6 put
    /// row 1's timer at 8.
    /// </summary>
    void OnRankCallback(VarList args, int row, int col, int index, int start)
    {
        if (Open == false)
            return;

        // An empty reply shows 0% and switches to the empty board.
        if (row <= 0)
        {
            oddContent.text = UtilTools.StringBuilder(0,"%");
            rankNonObject.SetActive(true);
            rankDataObject.SetActive(false);
            return;
        }
        else
        {
            rankNonObject.SetActive(false);
            rankDataObject.SetActive(true);
        }
        int t = 0;

		// Cleared so a repeated reply replaces the rows instead of appending to them.
		units.Clear();

        for (int r = 0; r < row; ++r)
        {
            t = index + col * r;
            NationWarRankUnit unit = new NationWarRankUnit();
            ++t;
            ++t;
            unit.timer = args.GetInt64(t++);
            unit.host = args.GetInt(t++);
            unit.result = args.GetInt(t++);
            unit.other = args.GetInt(t++);
            units.Add(unit);
        }

        if (units.Count > 0)
        {
            ShowRankContent();
        }

    }
    /// <summary>
    /// Counts big and small wins from the player's side with the same mirroring as the row
    /// renderer, then shows the truncated percentage, e.g. 3 wins in 7 rows gives 42%. It is only
    /// called when units is non-empty, so rankCount is never 0 here.
    /// </summary>
    void ShowRankContent()
    {
        int count = 0;
        int rankCount = units.Count;
        int iCity = 1;
        if (ObjectManager.mRole != null)
        {
            int iP = ObjectManager.mRole.Nation;
            iCity = iP;
        }
        for (int i = 0; i < rankCount; i++)
        {
            if (units[i] != null)
            { 
                NationWarRankUnit unit = units[i] as NationWarRankUnit;
                if (unit == null)
                {
                    continue;
                }
                int result = unit.result;
                if (unit.host != iCity)
                {
                    result = 6 - result;
                }

                switch ((NationData.emBattleResult)result)
                {
                    case NationData.emBattleResult.BattleResult_BigWin:
                    case NationData.emBattleResult.BattleResult_SmallWin:
                        count++;
                        break;

                    default:
                        break;
                }
            }
        }
        int v = (int)(count / (float)rankCount * 100);
        oddContent.text = UtilTools.StringBuilder(v, "%");
        // The grid is restarted before the new list is added.
        if (rankGrid != null)
        {
            rankGrid.StartCustom();
            rankGrid.AddCustomDataList(units);
        }
    }
    /// <summary>
    /// Expects exactly [VarList, start index] and turns the payload into OnUpdate's one- or
    /// three-argument form; type 0 carries no further fields.
    /// </summary>
    void NationWatInfoCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList list = args[0] as VarList;
        int index = (int)args[1];
        if (list == null)
        {
            return;
        }
        int type = list.GetInt(index++);
        if (type == 0)
        {
            OnUpdate(type);
        }
        else
        {
            int city = list.GetInt(index++);

            Int64 countdown = list.GetInt64(index++);

            OnUpdate(type, city, countdown);
        }

    }
    /// <summary>
    /// Type 0 shows the no-award board, type 1 shows the claim button and any other type shows the
    /// claimed state. After the result sprite, the rest of the list is read as (item id, count)
    /// pairs to its end, and entries with negative counts are dropped.
    /// </summary>
    void NationWarAwardCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList list = args[0] as VarList;
        int index = (int)args[1];
        if (list == null)
        {
            return;
        }

        int type = list.GetInt(index++);
        if (type == 0)
        {
            nwNone.SetActive(true);
            nwData.SetActive(false);
        }
        else
        {
            nwNone.SetActive(false);
            nwData.SetActive(true);
            if (type == 1)
            {
                nwReceive.gameObject.SetActive(false);
                nwReceiveBtn.gameObject.SetActive(true);
            }
            else
            {
                nwReceive.gameObject.SetActive(true);   
                nwReceiveBtn.gameObject.SetActive(false);  
            }
            NationData.emBattleResult result = (NationData.emBattleResult)list.GetInt(index++);

            if (nwWin != null)
            {
                switch (result)
                {
                    case NationData.emBattleResult.BattleResult_BigFail:
                        nwWin.spriteName = SHIBAI;
                        break;
                    case NationData.emBattleResult.BattleResult_BigWin:
                        nwWin.spriteName = SHENGLI;
                        break;
                    case NationData.emBattleResult.BattleResult_Deuce:
                        nwWin.spriteName = PINGJU;
                        break;
                    case NationData.emBattleResult.BattleResult_SmallFail:
                        nwWin.spriteName = SHIBAI;
                        break;
                    case NationData.emBattleResult.BattleResult_SmallWin:
                        nwWin.spriteName = SHENGLI;
                        break;
                    default:
                        break;
                }
            }

            awardUnits.Clear();

            while (index < list.GetCount())
            {
                NationWarAwardUnit unit = new NationWarAwardUnit();
                unit.id = list.GetString(index++);
                unit.count = list.GetInt(index++);

                if (unit.count >= 0)
                {
                    awardUnits.Add(unit);
                }
            }
            ShowWardItem();
        }
    }
    /// <summary>
    /// Restarts awardGrid and loads awardUnits into it; each row then renders through
    /// OnUpdateAwardDataRow.
    /// </summary>
    void ShowWardItem()
    {
        if ( awardGrid != null && awardUnits != null)
        {
                awardGrid.StartCustom();
                awardGrid.AddCustomDataList(awardUnits);
        }
    }

    #endregion
    #region 派送战车相关
    /// <summary>
    /// Shows the car line with the stored score and car count, or hides it.
    /// </summary>
    void Show_Score_CanNums_Info(bool bl)
    {
        if (bl)
        {
            lbCarDistributeInfo.gameObject.SetActive(true);
            lbCarDistributeInfo.text = TextManager.GetString("distributeCar_WarPanel_info", totalScore, canBulidCarNums);
        }
        else
        {
            lbCarDistributeInfo.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the line until a reply arrives, registers for custom message 433, then requests the
    /// score with sub-command 27 on the official module channel.
    /// </summary>
    void RegisterDistributeCarInfo()
    {
        Show_Score_CanNums_Info(false);
        CustomSystem.RegistCustomCallback(433, On_DistributeCar_Info);
        //发送 请求战车派送积分信息
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[1] { 27 });
    }

    void UnRegisterDistributeCarInfo()
    {
        CustomSystem.UnRegistCustomCallback(433, On_DistributeCar_Info);
    }

    /// <summary>
    /// Only notify id 20 at entry 2 carries data, read from entries 3 and 4; any other id hides the
    /// line.
    /// </summary>
    void On_DistributeCar_Info(VarList args)
    {
        if (args == null)
        {
            return;
        }
        if( args.GetCount()<3 )
        {
            return;
        }

         int notifyId = args.GetInt(2);
         if (notifyId == 20)
        {
            totalScore = args.GetInt(3);
            canBulidCarNums = args.GetInt(4);
            Show_Score_CanNums_Info(true);
        }
        else { Show_Score_CanNums_Info(false);}

    }
    #endregion

}
