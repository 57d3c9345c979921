/*
 * Shows a full-screen result panel for the two eating games and closes it on its own once a
 * countdown ends. NationalBattle opens it and passes the server's finish message to
 * ReceiveFoodFinish. The quick game result shows ten award counts and hides the score. The slow
 * game result shows a total score and hides the counts. Both fill the grid with reward items from
 * the rest of the message, and clicking a grid item opens its item tip.
 */
using UnityEngine;
using SysUtils;

public class ReceiveFoodFinishPanel : IView
{
    private UIButton mButton;
    private UILabel mTotalScore;
    private UIGrid mGrid;
    private Transform equip;
    private UILabel mEquip1;
    private UILabel mEquip2;
    private UILabel mEquip3;
    private UILabel mEquip4;
    private UILabel mEquip5;
    private UILabel mEquip6;
    private UILabel mEquip7;
    private UILabel mEquip8;
    private UILabel mEquip9;
    private UILabel mEquip10;
    protected UITexture UpFlower;
    protected UITexture BottomFlower;
    public ReceiveFoodFinishPanel()
        : base("ReceiveFoodFinishPanel")
    {
        isPop = false;
        isHideMainView = true;
        bFullScreenView = true;
    }
    /// <summary>
    /// Last total score read from a slow game finish message.
    /// </summary>
    private int score = 0;
   
    public override void OnStart()
    {
        UpFlower = GetChild<UITexture>("UpFlower");
        UtilTools.SetMainTexture(UpFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianshang"));
        BottomFlower = GetChild<UITexture>("BottomFlower");
        UtilTools.SetMainTexture(BottomFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianxia"));
        equip = GetChild("BG/Equip").transform;
        mEquip1 = GetChild<UILabel>("BG/Equip/equip1/stackNumber");
        mEquip2 = GetChild<UILabel>("BG/Equip/equip2/stackNumber");
        mEquip3 = GetChild<UILabel>("BG/Equip/equip3/stackNumber");
        mEquip4 = GetChild<UILabel>("BG/Equip/equip4/stackNumber");
        mEquip5 = GetChild<UILabel>("BG/Equip/equip5/stackNumber");
        mEquip6 = GetChild<UILabel>("BG/Equip/equip6/stackNumber");
        mEquip7 = GetChild<UILabel>("BG/Equip/equip7/stackNumber");
        mEquip8 = GetChild<UILabel>("BG/Equip/equip8/stackNumber");
        mEquip9 = GetChild<UILabel>("BG/Equip/equip9/stackNumber");
        mEquip10 = GetChild<UILabel>("BG/Equip/equip10/stackNumber");

        mTotalScore = GetChild<UILabel>("BG/TotalScore");
        mButton = GetChild<UIButton>("BG/Button");
        mGrid = GetChild<UIGrid>("BG/ScrollView/UIGrid");
        mGrid.enabled = true;
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.StartCustom();
    }

    /// <summary>
    /// Builds the item display from the row's TipContent through ShowTip. Its click handler is
    /// bound again every time the row is drawn.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        TipContent tp = item.oData as TipContent;
        PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(tp.ItemId, tp.value);
        ItemObjectShow.SingleItemShow(info, item.transform);
        UIEventListener.Get(item.gameObject).onClick = OnShowTip;
    }

    private void OnShowTip(GameObject go)
    {
        if (go == null)
            return;
        // The clicked object is the grid row, so its UIGridItem holds the TipContent to show.
        UIGridItem item = go.GetComponent<UIGridItem>();
        TipContent tp = item.oData as TipContent;
        Instance.Get<ShowTip>().ShowItemTip(tp.ItemId, tp.value);
    }

    public override void OnShow()
	{
        // A timer with count 5 is added on each show, and the callback closes the panel when the
        // count reaches 0.
        TimerManager.AddTimerCount("OnOpenReceiveFoodFinish", 5, NationalActivityCountdownTimer);
        base.OnShow();
    }

    private void NationalActivityCountdownTimer(int count, params object[] args)
    {
        // Every tick before 0 is ignored.
        if (count == 0)
        {
            TimerManager.DestroyTimer("OnOpenReceiveFoodFinish");
            if (GUIManager.HasView<ReceiveFoodFinishPanel>())
            {
                GUIManager.DestroyView<ReceiveFoodFinishPanel>();
            }
        }        
    }

    public override void OnHide()
    {
        if (UpFlower != null) UpFlower = null;
        if (BottomFlower != null) BottomFlower = null;
        // Destroying the timer here and in OnDestroy means the countdown cannot close the panel
        // after it has been hidden or removed.
        TimerManager.DestroyTimer("OnOpenReceiveFoodFinish");
        base.OnHide();
    }

	public override void OnClick(GameObject sender, object param)
	{
        if (sender == mButton.gameObject)
        {
            GUIManager.DestroyView<ReceiveFoodFinishPanel>();
        }
		base.OnClick (sender, param);
	}

    public void ReceiveFoodFinish(SysUtils.VarList args)
    {
        if (args == null)
        {
            return;
        }
        // The same argument list NationalBattle got, so the sub-message id is read again from
        // index 2.
        int i = 2;
        int code = args.GetInt(i++);
        switch ((NationalActivityMessage.E_SC_NationalActivity)code)
        {
            case NationalActivityMessage.E_SC_NationalActivity.SUB_MSG_EATING_QUICKLY_FINISH:
                mTotalScore.gameObject.SetActive(false);
                equip.gameObject.SetActive(true);
                // valueCount counts the values in the pair list, so there are valueCount/2 (key,
                // count) pairs; the key is skipped and only the count is kept. For example,
                // valueCount 20 gives 10 counts.
                int valueCount = args.GetInt(i++);
                int[] awardNum = new int[12];
                for (int j = 0; j < valueCount / 2; j++)
                {
                    i++;
                    int awardCount = args.GetInt(i++);
                    awardNum[j] = awardCount;
                } 
                 // Only the first ten slots are shown, and any slot with no pair in the message
                 // shows 0.
                 mEquip1.text = awardNum[0].ToString();
                 mEquip2.text = awardNum[1].ToString();
                 mEquip3.text = awardNum[2].ToString();
                 mEquip4.text = awardNum[3].ToString();
                 mEquip5.text = awardNum[4].ToString();
                 mEquip6.text = awardNum[5].ToString();
                 mEquip7.text = awardNum[6].ToString();
                 mEquip8.text = awardNum[7].ToString();
                 mEquip9.text = awardNum[8].ToString();
                 mEquip10.text = awardNum[9].ToString();
                // One value between the award pairs and the item list is skipped.
                i++;
                // Each remaining pair is item name then id. The grid is emptied first so that
                // items from an earlier result are not kept.
                mGrid.ClearCustomGrid();
                while (i < args.GetCount())
                {
                    TipContent tip;
                    string itemName = args.GetString(i++);
                    int itemId = args.GetInt(i++);
                    tip = new TipContent(itemName, itemId);
                    mGrid.AddCustomData(tip);
                }
                mGrid.UpdateCustomView();
                break;
            case NationalActivityMessage.E_SC_NationalActivity.SUB_MSG_EATING_EXACTLY_FINISH:
                mTotalScore.gameObject.SetActive(true);
                 equip.gameObject.SetActive(false);
                 // The score comes right after the id, and the item pairs start straight after it
                 // with nothing skipped.
                 score = args.GetInt(i++);
                 mTotalScore.text = UtilTools.StringBuilder(TextManager.GetUIString("UI232014"),score.ToString());
                mGrid.ClearCustomGrid();
                while (i < args.GetCount())
                {
                    TipContent tip;
                    string itemName = args.GetString(i++);
                    int itemId = args.GetInt(i++);
                    tip = new TipContent(itemName, itemId);
                    mGrid.AddCustomData(tip);
                }
                mGrid.UpdateCustomView();
                break;
        }
    }
	public override void OnDestroy()
	{
        if (UpFlower != null) UpFlower = null;
        if (BottomFlower != null) BottomFlower = null;
	    // Stops the countdown in case the panel is destroyed before it reaches 0.
	    TimerManager.DestroyTimer("OnOpenReceiveFoodFinish");
	    mButton = null;
	    mTotalScore = null;
	    mGrid = null;
        equip = null;
        mEquip1 = null;
        mEquip2 = null;
        mEquip3 = null;
        mEquip4 = null;
        mEquip5 = null;
        mEquip6 = null;
        mEquip7 = null;
        mEquip8 = null;
        mEquip9 = null;
        mEquip10 = null;
		base.OnDestroy ();
	}
}
