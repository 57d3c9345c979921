/*
 * Shows a pop-up list of preset broadcast messages for a scene, sends the chosen message's index
 * to the server, and puts broadcasts that come back onto the flow screen. OnShow takes a city id
 * and loads that scene's config. It registers callback 215, fills tempLabelList with localized
 * strings, and sizes the background and clip area from the item count. Clicking an item sends its
 * index, lights its row, and after a 0.1 s timer closes the list and starts a countdown on the
 * button mask. Incoming broadcasts carry an index into the same tempLabelList, so both sides
 * depend on the config order.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoBroadcastPanel : IView
{
    /// <summary>
    /// One decoded server broadcast: the sender name, a guild level that picks the name colour, and
    /// an index into tempLabelList.
    /// </summary>
    private class MsgInfo
    {
        public int mGuildLv = 0;
        public int mContextIndex = 0;
        public string mName = string.Empty;
    }
    private enum C2S_AutoBroad_SubMsg
    {
        CS_SUB_SEND_ORDER = 1,					        //lw发送消息
    }
    private enum S2C_AutoBroad_SubMsg
    {
        SC_SUB_SEND_ORDER = 1,						    //lw发送消息
    }
    
    private const int CONST_BACK_MAXHEIGHT = 285;                       //背景最大高度
    private const int CONST_CLIP_OFFSET = 80;                           //剪切偏移值
    private const int CONST_ITEMHEIGHT = 35;                           //单项高度

    private UISprite mspBtn;
    private UIGrid mGrid;
    private GameObject mobjNode;
    private UISprite mgridBack;
    private UISprite mspMask;
    private UIPanel mScollPanel;
    private AutoBroadcastInfoDataVo mBroadcastInfo;
    private bool isOpenGridNow = false;
    /// <summary>
    /// Localized strings in config order, so position i matches mMsgArr[i]; that position is the
    /// index sent to the server and received back in broadcasts.
    /// </summary>
    private List<object> tempLabelList = new List<object>();//临时btn队列
    /// <summary>
    /// TimerManager key of the delayed close; using one fixed key means at most one such timer is
    /// pending.
    /// </summary>
    string timerShowGridBack = "ShowGridBack";
    public AutoBroadcastPanel()
        : base("AutoBroadcastPanel")
    {
        isPop = true;
        isDefault = true;
    }

    public override void OnStart()
    {
        mspBtn = GetChild<UISprite>("offest/node/OrderButton");
        mspMask = GetChild<UISprite>("offest/node/OrderButton/UIMask");
        mspMask.gameObject.SetActive(false);
        mobjNode = GetChild("offest/node/gridNode");
        // With false, ShowGrid only uses mobjNode, so it can run before mGrid is looked up.
        ShowGrid(false);
        mGrid = GetChild<UIGrid>("offest/node/gridNode/scrollView/grid");
        // Each time the grid draws a row, UpdateRightGrid copies the row's string data into its
        // first label.
        mGrid.BindCustomCallBack(UpdateRightGrid);
        mGrid.StartCustom();
        mGrid.SelectItem = ClickGridItem;
        mgridBack = GetChild<UISprite>("offest/node/gridNode/Back");
        mScollPanel = GetChild<UIPanel>("offest/node/gridNode/scrollView");
    }

    //设置Label
    public override void OnShow(object arge)
    {
        // The show argument must be a boxed int city id; any other type makes this cast throw.
        int mCityId = (int)arge;
        mBroadcastInfo = AutoBroadcastConfigManager.GetSceneBroadcastInfo(mCityId);

        RegisterMsg();
        // Rebuilds tempLabelList from the current config on each OnShow.
        AddGridData();
        // Both sizing steps read tempLabelList.Count, so AddGridData has to run before them.
        SetBackHeight();
        SetScollClip();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mspBtn.gameObject)
        {
            if (isOpenGridNow == false)
            {
                ShowGrid(true);
            }
            else
            {
                ShowGrid(false);
            }
        }
    }

    public override void OnHide()
    {
    }

    public override void OnDestroy()
    {
        mspBtn = null;
        mGrid = null;
        mobjNode = null;
        mgridBack = null;
        // Removing a pending close keeps ShowGridBack from running after mobjNode has been set to
        // null above.
        if (TimerManager.IsHaveTimer(timerShowGridBack))
        {
            TimerManager.DestroyTimer(timerShowGridBack);
        }
        UnRegisterMsg();
    }

    //是否显示滑动框
    void ShowGrid(bool isShow)
    {
        if (isShow)
        {
            // Hides the highlight left on a row by the previous click before the list opens again.
            SetAllGridBackFalse();
            mobjNode.SetActive(true);
            isOpenGridNow = true;
        }
        else
        {
            mobjNode.SetActive(false);
            isOpenGridNow = false;
        }
    }

    //添加滑动框数据
    void AddGridData()
    {
        // Cleared first, so a city without config leaves the list empty and later broadcast
        // indices find no text.
        tempLabelList.Clear();
        if (mBroadcastInfo != null)
        {
            for (int i = 0; i < mBroadcastInfo.mMsgArr.Length; i++)
            {
                // mMsgArr holds text keys; the localized result is stored, and GetMsgIndex later
                // matches against it.
                string label = TextManager.GetUIString(mBroadcastInfo.mMsgArr[i]);
                tempLabelList.Add(label);
            }
            mGrid.ClearCustomGrid();
            mGrid.AddCustomDataList(tempLabelList);
        }
    }

    //获得滑动条总高度
    int GetItemsHeight()
    {
        return tempLabelList.Count * CONST_ITEMHEIGHT;
    }

    //判断是否需要重新设置高度
    bool IsNeedReset()//是否需要重新设置背景高度
    {
        // True only while the rows fit under the 285 px maximum. For example, 8 rows = 280 gives
        // true and 9 rows = 315 gives false, so a long list keeps the default background and clip
        // and scrolls.
        if (GetItemsHeight() >= CONST_BACK_MAXHEIGHT)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    //设置背景高度
    void SetBackHeight()
    {
        if (mGrid != null && IsNeedReset())
        {
            SetBackSize();
        }
    }

    //设置滑动条裁剪区
    void SetScollClip()
    {
        if (IsNeedReset())
        {
            Vector4 clip = mScollPanel.baseClipRegion;
            // Example with 5 rows: the rows need 175 px and yDis = 285 - 175 - 32 = 78. The clip
            // is centred at y 39 with height 207, which shifts it by half the unused space. The
            // clip width is kept.
            float yDis = CONST_BACK_MAXHEIGHT - GetItemsHeight() - 32;
            mScollPanel.baseClipRegion = new Vector4(0, yDis / 2, clip.z, GetItemsHeight() + 32);
        }
    }

    //设置背景大小
    void SetBackSize()
    {
        // Example with 5 rows: the height becomes 175 + 32 + 35 = 242, one row taller than the
        // clip area; the width is unchanged.
        mgridBack.SetDimensions(mgridBack.width, GetItemsHeight() + 32 + CONST_ITEMHEIGHT); 
    }

    //更新滑动条数据
    void UpdateRightGrid(UIGridItem fitem)
    {
        if (fitem != null && fitem.oData != null)
        {
            UILabel lb_Item = fitem.mScripts[0] as UILabel;
            if (lb_Item != null)
            {
                string itemlabel = fitem.oData as string;
                lb_Item.text = itemlabel;
            }
        }
    }

    //按字符获得例子Index
    int GetMsgIndex(string fStr)
    {
        // Matches on localized text, so the first row with equal text wins; with no match it
        // returns 0, the first message.
        for (int i = 0; i < tempLabelList.Count; i++)
        {
            string str = tempLabelList[i] as string;
            if (str == fStr)
            {
                return i;
            }
        }
        return 0;
    }

    //点击Item
    void ClickGridItem(int selectedItem, bool active, bool select)
    {
        // The grid also calls back on deselect; only an active selection goes on.
        if (!active || !select)
        {
            return;
        }
        string msgStr = mGrid.GetSelected() as string;
        // Worked out before the empty check, but a null or empty string sends nothing.
        int msgIndex = GetMsgIndex(msgStr);
        if (!string.IsNullOrEmpty(msgStr))
        {
            // A message is sent only while a local role object exists.
            if (ObjectManager.mRole != null)
            {
                OnOrderButtonCallBack(msgIndex);
                Transform item = mGrid.GetSelectedItem();
                if (item != null)
                {
                    Transform back = item.FindChild("back");
                    if (back != null && back.GetComponent<UISprite>() != null) 
                    {
                        back.GetComponent<UISprite>().gameObject.SetActive(true);
                    }

                    // A second click within 0.1 s restarts the delay, so the list closes once.
                    if (TimerManager.IsHaveTimer(timerShowGridBack))
                    {
                        TimerManager.DestroyTimer(timerShowGridBack);
                    }
                    // The short delay lets the lit row show before the list closes.
                    TimerManager.AddDelayTimer(timerShowGridBack, 0.1f, ShowGridBack);
                }
            }
        }
    }

    void ShowGridBack()
    {
        ShowGrid(false);
        // Reuses the CustomFreezeUI added by an earlier click. On the first click it adds one, and
        // InitData gets the mask, 80 * 0.0625 = 5 and the child label "lb". If "lb" is missing,
        // the new component gets no InitData and no countdown starts.
        CustomFreezeUI mfreezeComp = mspMask.gameObject.GetComponent<CustomFreezeUI>();
        if (mfreezeComp != null)
        {
            mfreezeComp.StartCDVal();
        }
        else
        {
            mfreezeComp = mspMask.gameObject.AddComponent<CustomFreezeUI>();
            if (mfreezeComp != null)
            {
                Transform mlabTransform = mspMask.gameObject.transform.FindChild("lb");
                if (mlabTransform != null)
                {
                    UILabel mlabelComp = mlabTransform.GetComponent<UILabel>();
                    if (mlabelComp != null)
                    {
                        mfreezeComp.InitData(ref mspMask, CONST_CLIP_OFFSET * 0.0625f, true, ref mlabelComp);
                        mfreezeComp.StartCDVal();
                    }
                }
            }
        }

    }
    //将滑动条多个Item子集Back隐藏
    void SetAllGridBackFalse()//设置所有Item子集背景隐藏
    {
        if (mGrid != null)
        { 
            // Loops over the data count; rows with no grid item or no "back" child are skipped.
            List<object> gridList =  mGrid.mDataSource;
            for (int i = 0; i < gridList.Count; i++)
            {
                UIGridItem item = mGrid.GetCustomGridItem(i);
                if (item != null)
                {
                    Transform backTransform = item.transform.FindChild("back");
                    if (backTransform != null)
                    {
                        backTransform.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    //事件响应
    void OnOrderButtonCallBack(int fIndex)//事件点击
    {
        // Only the message position is sent; the text is never sent.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ORDER_BOARDCAST, (int)C2S_AutoBroad_SubMsg.CS_SUB_SEND_ORDER, fIndex);
    }

    //弹幕上悬着的应对Label事件
    void OnCallAddFlowScreen(IView view, params object[] args)
    {
        FlowScreenPanel mFlowPanle = view as FlowScreenPanel;
        // args[0] must be a MsgInfo, or this cast throws.
        MsgInfo msginfo = (MsgInfo)args[0];
        if (msginfo != null)
        {
            string namestr = string.Empty;
            // Guild levels 0 and 1 give a yellow "[name]:", level 2 gives purple, and any other
            // level gives uncoloured text.
            if (msginfo.mGuildLv == 0 || msginfo.mGuildLv == 1)
            {
                namestr = LabelTool.YellowString(UtilTools.StringBuilder("[", msginfo.mName, "]", ":"));
            }
            else if (msginfo.mGuildLv == 2)
            {
                namestr = LabelTool.PurpleString(UtilTools.StringBuilder("[", msginfo.mName, "]", ":"));
            }
            else 
            {
                namestr = UtilTools.StringBuilder("[", msginfo.mName, "]", ":");
            }
            // A broadcast whose index is past the end of the local list is dropped without output.
            if (tempLabelList.Count > msginfo.mContextIndex)
            {
                string mesStr = tempLabelList[msginfo.mContextIndex] as string;
                string labelStr = UtilTools.StringBuilder(namestr, mesStr);
                if (mFlowPanle != null)
                {
                    mFlowPanle.SetCustomInfo();
                    mFlowPanle.Add(UtilTools.StringBuilder(labelStr));
                }
            }
        }
    }
    
    void RegisterMsg()//注册广播
    {
        // Uses the same id and method as UnRegisterMsg, so the removal matches this registration.
        CustomSystem.RegistCustomCallback(215, OnGetOrder);
    }

    void UnRegisterMsg()//取消广播
    {
        CustomSystem.UnRegistCustomCallback(215, OnGetOrder);
    }

    //服务器弹幕广播
    public void OnGetOrder(SysUtils.VarList args)
    {
        if (args == null)
        {
            LogSystem.LogWarning("OnOpenLimitTimePet cannot receive data from server!!!");
            return;
        }
        // Reading starts at position 2. After that come the sub id, name, guild level and message
        // index, in that order.
        int argsIndex = 2;
        int subID = args.GetInt(argsIndex++);
        if (subID == (int)S2C_AutoBroad_SubMsg.SC_SUB_SEND_ORDER)
        {
            MsgInfo info = new MsgInfo();
            info.mName = args.GetWideStr(argsIndex++);
            info.mGuildLv = args.GetInt(argsIndex++);
            info.mContextIndex = args.GetInt(argsIndex++);

            // Opens the flow screen first so that CallViewFunc has a view to pass into
            // OnCallAddFlowScreen together with the info.
            if (GUIManager.HasView<FlowScreenPanel>() == false)
            {
                GUIManager.ShowView<FlowScreenPanel>();
            }

            GUIManager.CallViewFunc<FlowScreenPanel>(OnCallAddFlowScreen, info);
        }
    }
}
