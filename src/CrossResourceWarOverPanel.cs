/*
 * Shows the end-of-battle result screen for the resource war. CrossResourceWarManager opens it
 * with the result VarList. OnShow(object) passes that packet to SetInfos, which fills the summary
 * labels and the two ranking grids; the parameterless OnShow then fills the player's own name and
 * stats from role properties. Each grid draws its rows through the item callback bound in OnStart,
 * and the close button sends the immediate leave request.
 */
using UnityEngine;
using System.Text;
using SysUtils;

public class CrossResourceWarOverPanel : IView
{
    private UIGrid mredgrid;//采集者角色得分信息
    private UIGrid mbluegrid;//抓捕者角色得分信息
    private GameObject mclose;//关闭结算界面

    private UILabel mlblOreCount;//采集矿石个数
    private UILabel mlblScore;//抓捕得分
    private UILabel mlblLevel;//血战等级
    private UILabel mlblNumber;//采集个数
    private UILabel mlblArrestRankId;//自己的悬赏排名
    private UILabel mlblArrestName;//我在悬赏榜上的名字
    private UILabel mlblArrestScore;//赏金
    private UILabel mlblLootRankId;//富豪排名
    private UILabel mlblLootName;//富豪名字
    private UILabel mlblLootScore;//富豪采集个数


    public CrossResourceWarOverPanel()
        : base("CrossResourceWarOverPanel")
    {
        bEarlyZ = true;
		uiFlag = UI_FLAG.PUSH_UI | UI_FLAG.INVISIBLE_OTHER;	
        isDefault = true;
        isHideMainView = true;
		isShowBlackBg = true;
    }

    public override void OnStart()
    {
        // Each grid is bound to its row callback before StartCustom, so rows added later in
        // SetInfos are drawn by UpdateRedGridChangeItem or UpdateBlueGridChangeItem.
        mredgrid = this.GetChild<UIGrid>("redMember/redgrid");
        mredgrid.BindCustomCallBack(UpdateRedGridChangeItem);
        mredgrid.StartCustom();
        mbluegrid = this.GetChild<UIGrid>("blueMember/bluegrid");
        mbluegrid.BindCustomCallBack(UpdateBlueGridChangeItem);
        mbluegrid.StartCustom();
        mclose = this.GetChild("close");

        mlblOreCount = this.GetChild<UILabel>("lblOreCount");
        mlblScore = this.GetChild<UILabel>("lblScore");
        mlblLevel = this.GetChild<UILabel>("lblLevel");
        mlblNumber = this.GetChild<UILabel>("lblNumber");
        mlblArrestRankId = this.GetChild<UILabel>("lblarrestrankid");
        mlblArrestName = this.GetChild<UILabel>("lblarrestname");
        mlblArrestScore = this.GetChild<UILabel>("lblarrestscore");

        mlblLootRankId = this.GetChild<UILabel>("lbllootrankid");
        mlblLootName = this.GetChild<UILabel>("lbllootname");
        mlblLootScore = this.GetChild<UILabel>("lbllootscore");
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // Packet data is written first; the role-based labels come afterwards from the
        // parameterless OnShow.
        this.SetInfos(arge);
        this.OnShow();
    }

    public override void OnShow()
    {
        base.OnShow();

        // Without a role or its data object, the name and stat labels keep their previous text.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            int nCrimeValue = 0;
            string strName = ObjectManager.mRole.Name;
            this.mlblArrestName.text = strName;
            this.mlblLootName.text = strName;

            nCrimeValue = 0;
            // One int is reused for all three property queries. The CrimeValue text fills both the
            // number and loot-score labels, and the JustValue text fills both score labels.
            ObjectManager.mRole.mDataObject.QueryPropInt("CrimeValue", ref nCrimeValue);
            strName = TextManager.GetString("UI_CrossResourceWar18", nCrimeValue);
            this.mlblNumber.text = strName;
            this.mlblLootScore.text = strName;

            ObjectManager.mRole.mDataObject.QueryPropInt("JustValue", ref nCrimeValue);
            strName = TextManager.GetString("UI_CrossResourceWar17", nCrimeValue);
            this.mlblScore.text = strName;
            this.mlblArrestScore.text = strName;

            ObjectManager.mRole.mDataObject.QueryPropInt("AmuckLevel", ref nCrimeValue);
            this.mlblLevel.text = TextManager.GetString("UI_CrossResourceWar33", nCrimeValue);
        }
    }

    public void SetInfos(params object[] list)
    {
        // Returns before reading anything if OnStart has not set up the grids or no argument was
        // passed.
        if (this.mredgrid == null || this.mbluegrid == null)
        {
            return;
        }
        if (list == null)
        {
            return;
        }
        VarList args = list[0] as VarList;
        if (list == null)
        {
            return;
        }
        // Reading starts at enum value 3: ore count at 3, loot rank at 4, arrest rank at 5, then
        // the red row count and its name/int pairs, then the blue row count and its pairs. With 2
        // red rows, the names are at 7 and 9, the counts at 8 and 10, and the blue count at 11.
        int nPos = (int)CrossResourceWarManager.R2C_CrossResourceWar_RoomMsg.RC_SUB_STAT;
        this.mlblOreCount.text = TextManager.GetString("UI_CrossResourceWar26", args.GetInt(nPos++));
        this.mlblLootRankId.text = args.GetInt(nPos++).ToString();
        this.mlblArrestRankId.text = args.GetInt(nPos++).ToString();

        this.mredgrid.ClearCustomData();
        int count = args.GetInt(nPos++);
        for (int i = 0; i < count; i++)
        {
            LootRankInfo LootInfo = new LootRankInfo();
            // Rank numbers come from row order starting at 1, not from the packet.
            LootInfo.nRankID = i + 1;
            LootInfo.strName = args.GetWideStr(nPos++);
            LootInfo.nOreCount = args.GetInt(nPos++);
            this.mredgrid.AddCustomData(LootInfo);
        }
        this.mredgrid.UpdateCustomView();

        this.mbluegrid.ClearCustomData();
        count = args.GetInt(nPos++);
        for (int i = 0; i < count; i++)
        {
            ArrestRankInfo LootInfo = new ArrestRankInfo();
            LootInfo.nRankID = i + 1;
            LootInfo.strName = args.GetWideStr(nPos++);
            LootInfo.nOreCount = args.GetInt(nPos++);
            this.mbluegrid.AddCustomData(LootInfo);
        }
        this.mbluegrid.UpdateCustomView();
    }

    /// <summary>
    /// Clears both grids so the next result starts empty, and turns off the scene CG if one is
    /// showing.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        this.mredgrid.ClearCustomGrid();
        this.mbluegrid.ClearCustomGrid();
        if (GUIManager.mbShowCG)
        {
            GUIManager.ShowSceneCG(false);
        }
    }

    /// <summary>
    /// 抓捕者信息刷新，悬赏榜
    /// </summary>
    /// <param name="item"></param>
    private void UpdateBlueGridChangeItem(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        // Rows whose data is not an ArrestRankInfo are left unchanged; mScripts must hold the
        // rank, name and score labels in that order.
        ArrestRankInfo Info = item.oData as ArrestRankInfo;
        if (Info != null)
        {
            int j = 0;
            UILabel nrankID = item.mScripts[j++] as UILabel;
            UILabel nname = item.mScripts[j++] as UILabel;
            UILabel nscore = item.mScripts[j++] as UILabel;
            nrankID.text = Info.nRankID.ToString();
            nname.text = Info.strName;
            nscore.text = Info.nOreCount.ToString();
        }
    }

    /// <summary>
    /// 采集者信息刷新,富豪榜
    /// </summary>
    /// <param name="item"></param>
    private void UpdateRedGridChangeItem(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        // Same row filling as the blue grid, for LootRankInfo rows in the red grid.
        LootRankInfo Info = item.oData as LootRankInfo;
        if (Info != null)
        {
            int j = 0;
            UILabel nrankid = item.mScripts[j++] as UILabel;
            UILabel nname = item.mScripts[j++] as UILabel;
            UILabel nscore = item.mScripts[j++] as UILabel;
            nrankid.text = Info.nRankID.ToString();
            nname.text = Info.strName;
            nscore.text = Info.nOreCount.ToString();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // The close button only sends the immediate-leave request; the panel is not hidden here.
        if (mclose == sender)
        {
            CrossResourceWarManager.QueryLeaveRoomNow();
        }
    }
}
