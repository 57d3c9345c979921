/*
 * Shows the result of a fireworks submission. GameMessage passes the submit_info reply to
 * PaidFireworks, which puts experience, copper and an optional prop into one label. It also keeps
 * a count for each item id, and ItemShow uses these counts to fill the three ammunition labels.
 * The button closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PaidFireworksPanel : IView
{
    #region 界面公用定义
    public PaidFireworksPanel()
        : base("PaidFireworksPanel")
    {
        isPop = false;
        isHideMainView = true;
        bEarlyZ = true;
    }
    #endregion

    #region 打开与关闭
    public override void OnStart()
    {
        mButton = GetChild<UIButton>("BG/Button");
        mLabel1 = GetChild<UILabel>("BG/Label4");
        mLabel2 = GetChild<UILabel>("ActivityThings/Label1/Label2");
        mLabel3 = GetChild<UILabel>("ActivityThings/Label3/Label4");
        mLabel4 = GetChild<UILabel>("ActivityThings/Label5/Label6");
        base.OnStart();
    }
    public override void OnShow()
    {        
        base.OnShow(); 
    }
    #endregion

    #region 回调
    public override void OnClick(GameObject sender, object param)
    {
        // Only the button closes the panel; base.OnClick still runs for every sender.
        if (sender == mButton.gameObject)
        {
            SoundControl.PlayUIAudio(1);
            if (GUIManager.HasView<PaidFireworksPanel>())
            {
                GUIManager.DestroyView<PaidFireworksPanel>();
            }
        }
        base.OnClick(sender, param);
    }
    #endregion

    #region 事件
    public override void OnDestroy()
    {
        mButton = null;
        mLabel1 = null;
        mLabel2 = null;
        mLabel3 = null;
        mLabel4 = null;
        if (mThingKind != null)
        {
            // Counts are kept until the panel is destroyed.
            mThingKind.Clear();
        }
        base.OnDestroy();
    }
    public void PaidFireworks(SysUtils.VarList args)
    {
        if (args == null)
        {
            return;
        }
        // Layout from index 3: experience (64-bit), copper (64-bit), prop name, prop count, then
        // name/count pairs to the end of the list.
        int iIndex = 3;
        ThingsInfo things = new ThingsInfo();
        things.lExperience = args.GetInt64(iIndex++);
        things.lCopper = args.GetInt64(iIndex++);
        things.strPropname = args.GetString(iIndex++);
        things.iPropcount = args.GetInt(iIndex++);


        // Reads two entries per pass, and a repeated name keeps its last count; for example,
        // ("Item3850001", 2) followed by ("Item3850001", 5) stores 5.
        while (iIndex < args.GetCount())
        {
            string strName = args.GetString(iIndex++);
            int iCount = args.GetInt(iIndex++);

            if (!mThingKind.ContainsKey(strName))
            {
                mThingKind.Add(strName, iCount);
            }
            else
            {
                mThingKind[strName] = iCount;
            }
        }
        // A prop count of 0 leaves the prop name and count out of the text.
        if (things.iPropcount == 0)
        {
            mLabel1.text = UtilTools.StringBuilder(TextManager.GetUIString("UI600065"), things.lExperience.ToString(), "         ", TextManager.GetUIString("UI30102"), things.lCopper.ToString());
        }
        else
        {
            mLabel1.text = UtilTools.StringBuilder(TextManager.GetUIString("UI600065"), things.lExperience.ToString(), "         ", TextManager.GetUIString("UI30102"), things.lCopper.ToString(), "         ", TextManager.GetNameString(things.strPropname), "：", things.iPropcount.ToString());
        }
        ItemShow();
    }

    /// <summary>
    /// Each count changes only when its id is present, so a missing id keeps its previous value (0
    /// before any reply); labels read as "*5".
    /// </summary>
    private void ItemShow()
    {
        if (mThingKind.ContainsKey(powderID))
        {
            powderNum = mThingKind[powderID];
        }
        if (mThingKind.ContainsKey(stoneID))
        {
            stoneNum = mThingKind[stoneID];
        }
        if (mThingKind.ContainsKey(skinID))
        {
            skinNum = mThingKind[skinID];
        }
        mLabel2.text = UtilTools.StringBuilder("*", powderNum.ToString());
        mLabel3.text = UtilTools.StringBuilder("*", stoneNum.ToString());
        mLabel4.text = UtilTools.StringBuilder("*", skinNum.ToString());

    }
    #endregion


    #region 控件
    /// <summary>
    /// Holds the four summary fields of one reply; a new one is built on each call.
    /// </summary>
    public class ThingsInfo : Item
    {
        public long lExperience;
        public long lCopper;
        public int iPropcount;
        public string strPropname = string.Empty;
    }
    private UIButton mButton;
    #endregion

    private UILabel mLabel1;
    private UILabel mLabel2;
    private UILabel mLabel3;
    private UILabel mLabel4;

    /// <summary>
    /// Maps item id to count, merged across PaidFireworks calls.
    /// </summary>
    private Dictionary<string, int> mThingKind = new Dictionary<string, int>();
    /// <summary>
    /// The same id strings FireworksPanel counts in the bag.
    /// </summary>
    private string powderID = "Item3850001";
    private string stoneID = "Item3850002";
    private string skinID = "Item3850003";

    private int powderNum;
    private int stoneNum;
    private int skinNum;
}
