/*
 * Shows a short-lived popup listing items parsed from a server string, with a caption looked up
 * from a text key. OnShow parses the string into the item list, fills the grid and starts a timer
 * that destroys the view after DESTROYPANELTIME, while the OK button destroys it at once. Grid
 * cells draw icon, quality and stack number, and open an item tip on click. OnHide cancels the
 * timer, and OnDestroy drops the references and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ZenvaLor.Interface;

/// <summary>
/// 游行期间获取合区礼包礼包
/// </summary>
public class LoversParadeGiftBagPanel : IView
{
    private const string NAME = "LoversParadeGiftBagPanel";
    /// <summary>
    /// 界面显示存在时间
    /// </summary>
    private const int DESTROYPANELTIME = 3;
    /// <summary>
    /// 物品显示ui 展示时间保存Key
    /// </summary>
    private const string SHOWTIMEKEY = "ShowParadeGiftBagTime";

    /// <summary>
    /// 展示给玩家的文字
    /// </summary>
    private UILabel mText;
    /// <summary>
    /// 确定按钮
    /// </summary>
    private UIButton mSureBtn;
    /// <summary>
    /// 本服游行期间会获得的物品等相关列表
    /// </summary>
    private UIGrid mGiftBagUIGrid;

    /// <summary>
    /// Items kept from the server string. GetServerMsgGiftBagInfoString appends to it, and only
    /// OnDestroy clears it.
    /// </summary>
    private List<PackItemInfo> mGiftBagList = new List<PackItemInfo>();

    public LoversParadeGiftBagPanel()
        : base(NAME)
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
        isBgReceiveEvent = true;
    }

    public override void OnStart()
    {
        mText = GetChild<UILabel>("Controller/LabelText");
        mSureBtn = GetChild<UIButton>("Controller/OKBtn");

        mGiftBagUIGrid = GetChild<UIGrid>("Controller/GiftBagPanel/Grid");
        if (mGiftBagUIGrid != null)
        {
            mGiftBagUIGrid.enabled = true;
            mGiftBagUIGrid.BindCustomCallBack(OnUpdateGiftBagUIGridItemData);
            mGiftBagUIGrid.StartCustom();
        }
    }

    public override void OnShow(System.Object arge)
    {
        base.OnShow(arge);
        // arge must be an object array holding the item string, then a text key. A null argument
        // returns before any work; another type makes the cast throw.
        object[] objs = (object[]) arge;
        if (objs == null)
            return;

        string serverMsgStr = (string) objs[0];
        GetServerMsgGiftBagInfoString(serverMsgStr);

        string msg = (string)objs[1];
        if (msg != null)
        {
            // objs[1] is a text key that is looked up, not display text.
            mText.text = TextManager.GetString(msg);
        }

        // OnHide destroys this timer by the same name, so it does not fire after the view is
        // hidden.
        TimerManager.AddTimer("DestroyLoversParadeGiftBagPanel", DESTROYPANELTIME, OnDestroyLoversParadeGiftBagPanel);
    }

    public override void OnClick(GameObject sender, System.Object param)
    {
        if(sender == mSureBtn.gameObject)
        {
            GUIManager.DestroyView<LoversParadeGiftBagPanel>();
        }
    }

    #region  定时逻辑

    private void OnDestroyLoversParadeGiftBagPanel()
    {
        // The check covers the view already being gone when the timer fires.
        if(GUIManager.HasView<LoversParadeGiftBagPanel>())
        {
            GUIManager.DestroyView<LoversParadeGiftBagPanel>();
        }
    }

    #endregion

    #region 获取礼包逻辑内容


    /// <summary>
    /// 获取本服礼包物品信息
    /// </summary>
    /// <param name="giftBagStr"></param>
    private void GetServerMsgGiftBagInfoString(string giftBagStr)
    {
        if(string.IsNullOrEmpty(giftBagStr))
        {
            return;
        }

        // The string holds id:count pairs separated by commas, split on both signs into a flat
        // array. For example, a:2,b:0,c:5 gives six parts and three pairs, and b is skipped for
        // its zero count. An odd last part is ignored through len / 2.
        string[] strs = giftBagStr.Split(new char[] { ':', ',' });
        int len = strs.Length;

        for (int i = 0; i < len / 2; ++i)
        {
            PackItemInfo mPackItemInfo = new PackItemInfo();

            string itemid = strs[i * 2];
            int itemCount = UtilTools.IntParse(strs[i*2+1]);
            if (itemCount == 0)
            {
                continue;
            }

            mPackItemInfo = Instance.Get<ShowTip>().GetItemInfo(itemid, itemCount);
            // Only items with an icon path are kept.
            if (!string.IsNullOrEmpty(mPackItemInfo.iconPath))
            {
                mGiftBagList.Add(mPackItemInfo);
            }
        }

        OnUpdateGridData();
    }


    /// <summary>
    /// 更新物品列表
    /// </summary>
    private void OnUpdateGridData()
    {

        mGiftBagUIGrid.ClearCustomGrid();

        // An empty list leaves the grid cleared without a view update.
        if(mGiftBagList.Count > 0)
        {
            int count = mGiftBagList.Count;
            for (int i = 0; i < count; ++i)
            {
                mGiftBagUIGrid.AddCustomData(mGiftBagList[i]);
            }
            mGiftBagUIGrid.UpdateCustomView();
        }
    }

    /// <summary>
    /// 更新显示物品列表
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateGiftBagUIGridItemData(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        UITexture icon = IView.GetChild<UITexture>("icon", item.gameObject);
        UISprite quality = IView.GetChild<UISprite>("Quality", item.gameObject);
        UILabel num = IView.GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo info = item.oData as PackItemInfo;

        
        if (icon != null)
        {
            // The icon path is looked up again from the item id rather than taken from iconPath.
            string valString = UtilsProp.GetItemIconPath(info.itemId);
            if (valString != null)
                UtilTools.SetMainTexture(icon, valString);
        }

        if (quality != null)
        {
            ItemInfo itemInfo = UtilsProp.GetItemInfo(info.itemId, 0);
            if (itemInfo != null)
                quality.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
        }

        if (num != null)
        {
            int itemNum = info.stackNumber;
            if (itemNum > 1)
            {
                num.gameObject.SetActive(true);
                num.text = itemNum.ToString();
            }
            else
            {
                num.gameObject.SetActive(false);
            }

        }

        // Assigning with = replaces any earlier click handler, so a reused cell does not stack
        // handlers.
        UIEventListener.Get(item.gameObject).onClick = OnShowGiftBagInfo;

    }

    private void OnShowGiftBagInfo(GameObject go)
    {
        // Climbs from the clicked object to its grid item to reach the bound PackItemInfo.
        UIGridItem gridItem = NGUITools.FindInParents<UIGridItem>(go);
        if(gridItem == null)
        {
            return;
        }

        PackItemInfo info = gridItem.oData as PackItemInfo;
        if(info != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(info);
        }
    }

    #endregion

    #region 数据处理

    public override void OnHide()
    {
        TimerManager.DestroyTimer("DestroyLoversParadeGiftBagPanel");
    }

    public override void OnDestroy()
    {
        mText = null;
         mSureBtn = null;
         mGiftBagUIGrid = null;
         // Clears the items appended by GetServerMsgGiftBagInfoString before the base teardown.
         mGiftBagList.Clear();

        base.OnDestroy();
    }

    #endregion
}
