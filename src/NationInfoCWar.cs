/*
 * Drives a nation-war information panel by sending custom requests to the server and filling its
 * widgets from the replies. OnShow hides the empty and award boards, binds the grids' row
 * renderers and sends the queries. The public callbacks then parse positional VarList replies:
 * CrossWarInfoCallBack fills the summary labels and the matchup grid, and NationWarAwardCallBack
 * fills the award board. Parsed rows are kept as plain objects in units and awardUnits, and each
 * grid draws its cells through a bound callback that reads the cell's oData. The panel registers
 * itself with Instance in OnStart and removes itself in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class NationInfoCWar : NationInfoSubUI
{
    /// <summary>
    /// Sprite names for the result icon in each matchup row, chosen from emBattleResult in
    /// OnUpdateWarInfoRow.
    /// </summary>
    const string DASHENG = "xinxi_dasheng";
    const string XIAOSHENG = "xinxi_xiansheng";
    const string PING = "xinxi_pingju";
    const string XIBAI = "xinxi_xibai";
    const string DABAI = "xinxi_dabai";

    /// <summary>
    /// Sprite names for the award board title. NationWarAwardCallBack gives big and small wins the
    /// same sprite, and big and small fails the same sprite.
    /// </summary>
    const string SHENGLI = "jiangli_sheng";
    const string PINGJU = "jiangli_ping";
    const string SHIBAI = "jiangli_bai";

    const string QI = "qi";
    const string CHU = "chu";
    /// <summary>
    /// Side marker sprites. Side code 1 selects ATTACK and side code 2 selects DEFENSE. Any other
    /// code gets an empty sprite name.
    /// </summary>
    const string ATTACK = "jingongfang";
    const string DEFENSE = "fangshoufang";

    private UILabel mlblContent;

    public NationInfoCWar(GameObject go) : base(go)
    {
    }

    private UILabel mbigwin;
    private UILabel mwin;
    private UILabel mpingju;
    private UILabel mbiglose;
    private UILabel mlose;
    private UILabel mlblWinRate;
    private UILabel mlblPoint;
    private UILabel mlblRank;
    private UIGrid mRankGrid;
    private GameObject mRankPanel;
    private UISprite mRankCloseBtn;
    private UIButton mRankBtn;

    private GameObject rankDataObject;
    private GameObject rankNonObject;

    private UIGrid WarInfoGrid;
    private UILabel[] mlblWarInfo = new UILabel[5];

    /// <summary>
    /// Rank rows that OnRankCallback rebuilds on every reply, and that OnDestroy clears.
    /// </summary>
    private List<object> units = new List<object>();
    private int last;
    private int nation;

    private GameObject nwNone;
    private GameObject nwData;
    private UISprite nwWin;
    private UISprite nwReceive;
    private UIButton nwReceiveBtn;
    private UIGrid awardGrid;

    /// <summary>
    /// Award items from the latest award reply, keeping only those with a positive count.
    /// OnClickAwardItem looks up the grid's selection index here, so the list order must match the
    /// data given to awardGrid.
    /// </summary>
    private List<object> awardUnits = new List<object>();

    /// <summary>
    /// 生成对阵信息数据排版
    /// </summary>
    private class CrossWarData
    {
        public string timer;
        public int left;
        public string leftServerName;
        public int result;
        public int right;
        public string rightServerName; 
    }

    // 不同排名的样式上排版的签名相同，所以不用创建多条数据来区分，下面的结构已经可以满足
    private class RankData
    {
        public int point;   //积分
        public string name;    //服务器名
        public int winrate; //胜率
        /// <summary>
        /// Ranks of 3 or less are drawn as a sprite; larger ranks are drawn as number text.
        /// </summary>
        public int rank;    //排名
    }

    /// <summary>
    /// 奖励
    /// </summary>
    private class NationWarAwardUnit
    {
        public string id;
        public int count;
    }

    /// <summary>
    /// Looks up each widget once, by its path under the panel root. Later methods use nwNone,
    /// nwData, rankNonObject, rankDataObject and mlblContent without null checks, so those paths
    /// must exist in the panel.
    /// </summary>
    public override void OnStart()
    {
        mbigwin = GetChild<UILabel>("WarInfo/bigwin");
        mwin = GetChild<UILabel>("WarInfo/win");
        mpingju = GetChild<UILabel>("WarInfo/deuce");
        mlose = GetChild<UILabel>("WarInfo/lose");
        mbiglose = GetChild<UILabel>("WarInfo/biglose");

        mlblWinRate = GetChild<UILabel>("WarInfo/winrate");
        mlblPoint = GetChild<UILabel>("WarInfo/point");
        mlblRank = GetChild<UILabel>("WarInfo/rank");

        mRankBtn = GetChild<UIButton>("WarInfo/rankbtn");

        mRankPanel = GetChild("RankPanel");
        // The rank popup starts hidden. In OnClick, only the close button sets it inactive.
        mRankPanel.SetActive(false);
        mRankGrid = GetChild<UIGrid>("RankPanel/Scroll View/grid");
        mRankCloseBtn = GetChild<UISprite>("RankPanel/close");

        rankDataObject = GetChild("RankBoard/Data");
        rankNonObject = GetChild("RankBoard/Non");
        WarInfoGrid = GetChild<UIGrid>("RankBoard/Data/ScrollView/Grid");

        mlblContent = GetChild<UILabel>("InfoBoard/content");

        nwNone = GetChild("AwardBoard/none");
        nwData = GetChild("AwardBoard/data");
        nwWin = GetChild<UISprite>("AwardBoard/data/title");
        nwReceive = GetChild<UISprite>("AwardBoard/data/state");
        nwReceiveBtn = GetChild<UIButton>("AwardBoard/data/Button");

        awardGrid = GetChild<UIGrid>("AwardBoard/data/ScrollView/Grid");

        // Registers this panel with Instance. OnDestroy removes the registration with
        // Instance.Clean.
        Instance.Set<NationInfoCWar>(this);
    }

    /// <summary>
    /// Calls the base first, then drops the widget references and empties both row lists, and
    /// unregisters from Instance last.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        mlblContent = null;
        rankDataObject = null;
        rankNonObject = null;
        WarInfoGrid = null;
        
        if (units != null)
        {
            units.Clear();
        }
        
        nwNone = null;
        nwData = null;
        nwWin = null;
        nwReceive = null;
        nwReceiveBtn = null;
        mlblWarInfo[0] = null;
        mlblWarInfo[1] = null;
        mlblWarInfo[2] = null;
        mlblWarInfo[3] = null;
        mlblWarInfo[4] = null;

        mlblWinRate = null;
        mlblPoint = null;
        mlblRank = null;
        mRankBtn = null;
        mRankCloseBtn = null;

        if (awardUnits != null)
        {
            awardUnits.Clear();
        }

        awardGrid = null;

        Instance.Clean<NationInfoCWar>();
    }

    /// <summary>
    /// Hides the empty-rank board and both award boards before any reply arrives, so the award
    /// state from an earlier show is not visible. The grids are bound before QueryServer runs, so
    /// their renderers are in place before the requests go out.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        base.OnShow(args);

        rankNonObject.SetActive(false);
        nwNone.SetActive(false);
        nwData.SetActive(false);

        BindGrid();

        QueryServer();
    }

    /// <summary>
    /// Returns true only for the receive button, which sends sub-command 5 and plays a UI sound.
    /// The other buttons return false even after they act.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (go == nwReceiveBtn.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_MEMBER, 5);
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_32);
            return true;
        }
        else if (go == mRankBtn.gameObject)
        {
        }
        else if (go == mRankCloseBtn.gameObject)
        {
            mRankPanel.SetActive(false);
        }

        return false;
    }

    /// <summary>
    /// Destroys the timer registered under this name when the panel hides.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer("NationInfoNWarCountdown");
    }
        
    /// <summary>
    /// Called on every OnShow, so the bindings are applied again each time the panel opens. Any
    /// grid that failed to resolve is skipped.
    /// </summary>
    private void BindGrid()
    {
        if (awardGrid != null)
        {
            awardGrid.BindCustomCallBack(OnUpdateAwardDataRow);
            awardGrid.SelectItem = OnClickAwardItem;
            awardGrid.StartCustom();
        }

        if (WarInfoGrid != null)
        {
            WarInfoGrid.BindCustomCallBack(OnUpdateWarInfoRow);
            WarInfoGrid.StartCustom();
        }

        if (mRankGrid != null)
        {
            mRankGrid.BindCustomCallBack(OnUpDataRankInfo);
            WarInfoGrid.StartCustom();
        }
    }

    /// <summary>
    /// 更新奖励
    /// </summary>
    private void OnUpdateAwardDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null)
        {
            return;
        }

        var unit = item.oData as NationWarAwardUnit;

        if (unit == null || item.transform == null)
        {
            return;
        }

        var packItem = Instance.Get<ShowTip>().GetItemInfo(unit.id, unit.count);

        ItemObjectShow.SingleItemShow(packItem, item.transform, 0);
    }

    /// <summary>
    /// Acts only when both active and select are true. The index is checked against awardUnits, so
    /// with 3 awards an iSelect of 3 or -1 returns without showing a tip.
    /// </summary>
    private void OnClickAwardItem(int iSelect, bool active, bool select)
    {
        if (active && select)
        {
            int count = awardUnits.Count;

            if (iSelect < 0 || iSelect >= count)
            {
                return;
            }

            var unit = awardUnits[iSelect] as NationWarAwardUnit;

            if (unit == null)
            {
                return;
            }

            var tip = Instance.Get<ShowTip>();
            tip.ShowItemTip(unit.id, unit.count);
        }
    }

    /// <summary>
    /// 刷新排版
    /// </summary>
    private void OnUpDataRankInfo(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null || item.mScripts.Length != 5)
        {
            return;
        }

        var data = item.oData as RankData;

        if (data == null)
        {
            return;
        }

        int rank = data.rank;

        UISprite sprRank = item.mScripts[1] as UISprite;
        UINumLabel numRank = item.mScripts[0] as UINumLabel;

        if (sprRank != null && numRank != null)
        {
            // Rank 3 or below, including 0 or negative values, shows the sprite whose name is the
            // prefix joined with the rank and hides the number label. Higher ranks show the number
            // label instead.
            if (rank <= 3)
            {
                sprRank.gameObject.SetActive(true);
                numRank.gameObject.SetActive(false);
                sprRank.spriteName = UtilTools.StringBuilder("paiming", data.rank);
            }
            else
            {
                sprRank.gameObject.SetActive(false);
                numRank.gameObject.SetActive(true);
                numRank.WriteConstomNumText(data.rank.ToString(),"<", string.Empty);
            }
        }

        UILabel lblName = item.mScripts[2] as UILabel;

        if (lblName != null)
        {
            lblName.text = data.name;
        }

        UILabel lblWinRate = item.mScripts[3] as UILabel;

        if (lblWinRate != null)
        {
            // The win rate is stored as a whole number, so 57 is displayed as "57%".
            lblWinRate.text = UtilTools.StringBuilder(data.winrate, "%");
        }

        UILabel lblPoint = item.mScripts[4] as UILabel;

        if (lblPoint != null)
        {
            lblPoint.text = data.point.ToString();
        }
    }

    /// <summary>
    /// Requires exactly six scripts on the cell, in this order: time label, left side sprite, left
    /// server name, result sprite, right side sprite, right server name.
    /// </summary>
    private void OnUpdateWarInfoRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null || item.mScripts.Length != 6)
        {
            return;
        }

        var data = item.oData as CrossWarData;

        if (data == null)
        {
            return;
        }

        UILabel lblLogicTime = item.mScripts[0] as UILabel;
        UISprite sprBlob1 = item.mScripts[1] as UISprite;
        UILabel lblServerID1 = item.mScripts[2] as UILabel;
        UISprite sprResult = item.mScripts[3] as UISprite;
        UISprite sprBlob2 = item.mScripts[4] as UISprite;
        UILabel lblServerID2 = item.mScripts[5] as UILabel;

        if (lblLogicTime != null && !string.IsNullOrEmpty(data.timer))
        {
            lblLogicTime.text = data.timer.ToString();
            Vector3 pos = lblLogicTime.transform.localPosition;
            // The time label stays at y = 0 when result is 0 and moves to y = 30 otherwise.
            lblLogicTime.transform.localPosition = new Vector3(pos.x, data.result == 0 ? 0 : 30,pos.y);
        }

        if (sprBlob1 != null)
        {
            sprBlob1.spriteName = data.left == 1 ? ATTACK : data.left == 2 ? DEFENSE : string.Empty;
        }

        if (lblServerID1 != null)
        {
            lblServerID1.text = data.leftServerName;
        }

        if (sprBlob2 != null)
        {
            sprBlob2.spriteName = data.right == 1 ? ATTACK : data.right == 2 ? DEFENSE : string.Empty;
        }

        if (lblServerID2 != null)
        {
            lblServerID2.text = data.rightServerName;
        }

        lblLogicTime.text = data.timer;

        int result = data.result;
        // Starts from the big-win sprite, so any value the switch does not list keeps that name.
        // The icon itself is hidden when the value is BattleResult_None.
        string sprName = DASHENG;
        NationData.emBattleResult CR = (NationData.emBattleResult)result;

        switch (CR)
        {
            case NationData.emBattleResult.BattleResult_BigWin:
                sprName = DASHENG;
                break;
            case NationData.emBattleResult.BattleResult_SmallWin:
                sprName = XIAOSHENG;
                break;
            case NationData.emBattleResult.BattleResult_Deuce:
                sprName = PING;
                break;
            case NationData.emBattleResult.BattleResult_SmallFail:
                sprName = XIBAI;
                break;
            case NationData.emBattleResult.BattleResult_BigFail:
                sprName = DABAI;
                break;
        }

        if (sprResult != null)
        {
            sprResult.spriteName = sprName;
            sprResult.gameObject.SetActive(CR != NationData.emBattleResult.BattleResult_None);
        }
    }

    /// <summary>
    /// Sub-command 3 is sent only when the GuoZhanOpen function is unlocked; otherwise the info
    /// label shows the locked text. Sub-command 4 is sent in both cases.
    /// </summary>
    private void QueryServer()
    {
        if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.GuoZhanOpen))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_MEMBER, 3);
        }
        else
        {
            mlblContent.text = TextManager.GetString("ui_nationWar_011");
        }

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_MEMBER, 4);
    }

    /// <summary>
    /// Reads row-major data in which each row has col values, starting at index. Per row it skips
    /// two values, then reads server id, points, rank and win rate. For example, with index 10 and
    /// col 6, row 1 starts at 16 and reads positions 18 to 21. Replies that arrive while the panel
    /// is closed are ignored, and row ≤ 0 switches to the empty board.
    /// </summary>
    private void OnRankCallback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        if (!Open)
        {
            return;
        }

        if (row <= 0)
        {
            rankNonObject.SetActive(true);
            rankDataObject.SetActive(false);
            return;
        }

        rankNonObject.SetActive(false);
        rankDataObject.SetActive(true);

        int position = 0;

        units.Clear();

        for (int i = 0; i < row; i++)
        {
            position = index + col * i;

            RankData data = new RankData();

            //跳过前两列
            position++;
            position++;

            //ID
            int serverId = args.GetInt(position++);
            data.name = ServerStateManager.GetServerNameByID(serverId.ToString());

            //积分
            data.point = args.GetInt(position++);

            //排名
            data.rank = args.GetInt(position++); 

            //胜率
            data.winrate = args.GetInt(position++);

            units.Add(data);
        }
    }
    /// <summary>
    /// 消息返回
    /// </summary>
    public void CrossWarInfoCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }

        var varlist = args[0] as SysUtils.VarList;
        int position = 3;

        if (varlist == null)
        {
            return;
        }

        int country = varlist.GetInt(position++);
        int jifen = varlist.GetInt(position++);
        int rank = varlist.GetInt(position++);
        int bigwin = varlist.GetInt(position++);
        int win = varlist.GetInt(position++);
        int pingju = varlist.GetInt(position++);
        int biglose = varlist.GetInt(position++);
        int lose = varlist.GetInt(position++);        
        // The values are read in the order biglose, then lose, and passed to SetPanelInfo in that
        // same order.
        int winrate = varlist.GetInt(position++);

        SetPanelInfo(country, jifen, rank, bigwin, win, pingju, biglose, lose, winrate);

        int dataCount = varlist.GetInt(position++);

        int itemCount = 5;

        int idx = 0;
        var crossWarData = new List<object>();

        for (int i = 0; i < dataCount; ++i )
        {
            CrossWarData item = new CrossWarData();

            // Each row's start is computed from the row index, not carried over from the previous
            // row. For example, with position 13, row 2 starts at 13 + 5 × 2 = 23.
            idx = position + itemCount * i;

            int leftServerID = varlist.GetInt(idx++);
            int leftResult = varlist.GetInt(idx++);

            // The blob id fixes both sides together: Blob_1 makes the left side attack and the
            // right side defend, and Blob_2 does the reverse.
            if (leftResult == (int)NationData.emBattleBlobID.Blob_1)
            {
                item.left = 1;
                item.right = 2;
            }
            else if (leftResult == (int)NationData.emBattleBlobID.Blob_2)
            {
                item.left = 2;
                item.right = 1;
            }

            // A server id of 0 is shown with the ServiceWar002 UI text instead of a looked-up
            // server name.
            item.leftServerName = leftServerID == 0 ? TextManager.GetUIString("ServiceWar002") : ServerStateManager.GetServerNameByID(leftServerID.ToString());
            int rightServerID = varlist.GetInt(idx++);
            item.rightServerName = rightServerID == 0 ? TextManager.GetUIString("ServiceWar002") : ServerStateManager.GetServerNameByID(rightServerID.ToString());
            item.result = varlist.GetInt(idx++); 
            item.timer = varlist.GetString(idx++);

            crossWarData.Add(item);
        }

        // The grid is updated only when at least one row was parsed, so a reply with a count of 0
        // leaves the rows already shown in place.
        if (crossWarData.Count > 0)
        {
            WarInfoGrid.AddCustomDataList(crossWarData);
            WarInfoGrid.StartCustom();
        }
    }

    /// <summary>
    /// Writes the summary labels. Negative counts, points and win rate are shown as 0, and a
    /// negative rank is replaced by the UIGVG_Star_005 text. The nation name is Nation1 or Nation2
    /// depending on the country code. Each label is skipped if its widget failed to resolve.
    /// </summary>
    private void SetPanelInfo(int country, int jifen, int rank, int bigwin, int win, int pingju, int biglose, int lose, int winrate)
    {
        var species = TextManager.GetSysString((NationData.emBattleCountry)country == NationData.emBattleCountry.BattleCountry_1 ? "Nation1"
                     : ((NationData.emBattleCountry)country == NationData.emBattleCountry.BattleCountry_2 ? "Nation2" : string.Empty));

        if (mlblContent != null)
        {
            mlblContent.text = string.Format(TextManager.GetUIString("NationalWar003"), species);
        }

        if (mlblPoint != null)
        {
            if (jifen < 0)
            {
                jifen = 0;
            }

            mlblPoint.text = TextManager.GetString("NationalWar011", jifen);
        }

        if (mlblRank != null)
        {
            mlblRank.text = TextManager.GetString("NationalWar012", rank < 0 ? TextManager.GetString("UIGVG_Star_005") : rank.ToString());
        }

        if (mbigwin != null)
        {
            if (bigwin < 0)
            {
                bigwin = 0;
            }

            mbigwin.text = TextManager.GetString("NationalWar005", bigwin);
        }

        if (mwin != null)
        {
            if (win < 0)
            {
                win = 0;
            }

            mwin.text = TextManager.GetString("NationalWar006", win);
        }

        if (mpingju != null)
        {
            if (pingju < 0)
            {
                pingju = 0;
            }

            mpingju.text = TextManager.GetString("NationalWar007", pingju);
        }

        if (mbiglose != null)
        {
            if (biglose < 0)
            {
                biglose = 0;
            }

            mbiglose.text = TextManager.GetString("NationalWar009", biglose);
        }

        if (mlose != null)
        {
            if (lose < 0)
            {
                lose = 0;
            }

            mlose.text = TextManager.GetString("NationalWar008", lose);
        }

        if (mlblWinRate != null)
        {
            if (winrate < 0)
            {
                winrate = 0;
            }

            mlblWinRate.text = UtilTools.StringBuilder(TextManager.GetString("NationalWar010", winrate), "%");
        }
    }

    /// <summary>
    /// 服务器端的奖励协议
    /// </summary>
    public void NationWarAwardCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }

        var varlist = args[0] as SysUtils.VarList;
        int position = (int)args[1];

        if (varlist == null)
        {
            return;
        }

        //是否接受完奖励已接受 0已接受1未接受2未达到条件
        int accepted = varlist.GetInt(position++);

        if (accepted == (int)NationData.emWarAwardAccepted.Accepted)
        {
            nwData.SetActive(true);
            nwNone.SetActive(false);
            nwReceive.gameObject.SetActive(true);
            nwReceiveBtn.gameObject.SetActive(false);
        }
        else if (accepted == (int)NationData.emWarAwardAccepted.InAccepted)
        {
            nwData.SetActive(true);
            nwNone.SetActive(false);
            nwReceive.gameObject.SetActive(false);
            nwReceiveBtn.gameObject.SetActive(true);
        }
        else
        {
            nwData.SetActive(false);
            nwNone.SetActive(true);
            return;
        }
        // The result value comes right after the state value and picks the title sprite. Values
        // the switch does not list keep the current sprite.
        var result = (NationData.emBattleResult)varlist.GetInt(position++);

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

            // The award list is rebuilt only inside this nwWin check, so when the title sprite is
            // missing the previous awards remain.
            awardUnits.Clear();

            // Reads (id string, count int) pairs until the end of the list. For example, a list of
            // 11 values with pairs starting at 5 gives three pairs, at 5–6, 7–8 and 9–10. Pairs
            // with a count of zero or less are dropped.
            while (position < varlist.GetCount())
            {
                NationWarAwardUnit unit = new NationWarAwardUnit();

                unit.id = varlist.GetString(position++);

                unit.count = varlist.GetInt(position++);

                if (unit.count > 0)
                {
                    awardUnits.Add(unit);
                }
            }

            ShowWardItem();
        }
    }

    /// <summary>
    /// 点击后返回
    /// </summary>
    public void NationWarGetAward(params object[] args)
    {
        if (args == null)
        {
            return;
        }

        int result = (int)args[0];

        if (result == (int)NationData.emWarAwardAccepted.Accepted)
        {
            nwData.SetActive(true);
            nwNone.SetActive(false);
            nwReceive.gameObject.SetActive(false);
            nwReceiveBtn.gameObject.SetActive(true);
            LogSystem.LogError("Receive Award Faild !");
        }
        else if (result == (int)NationData.emWarAwardAccepted.InAccepted)
        {
            nwData.SetActive(true);
            nwNone.SetActive(false);
            nwReceive.gameObject.SetActive(true);
            nwReceiveBtn.gameObject.SetActive(false);
        }
        else
        {
            nwData.SetActive(false);
            nwNone.SetActive(true);
            return;
        }
    }

    /// <summary>
    /// 显示奖励
    /// </summary>
    private void ShowWardItem()
    {
        if (awardGrid != null && awardUnits != null && awardUnits.Count > 0)
        {
            awardGrid.StartCustom();
            awardGrid.AddCustomDataList(awardUnits);
        }
    }
}
