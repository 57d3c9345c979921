/*
 * Builds and drives a partner list screen: it finds child transforms under a root, fills a custom
 * grid with one row executor per slot, and passes clicks to those executors and to two sub-panels.
 * RefreshDisplayData rebuilds the rows from the friend-apply record and the partner record in a
 * fixed order: apply rows, partner rows, opened slots, then locked slots. It reruns whenever
 * either record or the PopularValue property signals a change while the screen is shown.
 * OnUpdateDataRow is the grid's per-row callback; it turns on the matching child and hands it to
 * the row's executor. Static members handle drink messages from the server and the invite prompt
 * they open, while Show, Hide and Dispose add and remove the record callbacks and the property
 * binding.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

/// <summary>
/// Show, Hide and Dispose do nothing unless inited is true, and only a successful InitComponent
/// sets it. A null root or any missing child leaves the instance without a working panel.
/// </summary>
public class PartnerExecutor
{
    //界面类型
    enum SLOTTYPE
    {
        /// <summary>
        /// Row kinds for the grid. Each row executor returns one of these from TYPEFLAG, and
        /// OnUpdateDataRow casts the number back to choose which child of the row to show. A new
        /// row kind needs a value here, an executor class and a switch case. NONE has no executor
        /// and would reach the default branch.
        /// </summary>
        NONE = 0,
        PARTNERSLOT = 1,
        OPENEDSLOT  = 2,
        LOCKEDSLOT  = 3,
        APPLYSLOT   = 4
    };
    enum DRINK
    {
        /// <summary>
        /// Drink states sent to and read from the server. Numbering starts at 1, so INVITE is 1,
        /// ACCEPT 2, REFUSE 3, TRANSFER 4 and CANDRINK 5. Reordering the members changes the
        /// numbers exchanged with the server.
        /// </summary>
        PARTNER_DRINK_INVITE = 1,       // 发起喝酒
        PARTNER_DRINK_ACCEPT,           // 接收喝酒
        PARTNER_DRINK_REFUSE,           // 拒绝喝酒
        PARTNER_DRINK_TRANSFER,         // 同步信息
        PARTNER_DRINK_CANDRINK,			//是否可以喝酒
    };

    //伙伴喝酒消息子类型
    private const int FRIEND_DRINK_MSG = 16;
    //提示信息对象池数量
    private const int PROMPT_POOL_COUNT = 2020;

    //是否可用
    private bool inited = false;
    //UI
    public Transform mainTrans;
    /// <summary>
    /// Three child panels found in InitComponent: the list itself, the add chooser and the shop.
    /// The last two are wrapped by the PartnerAddChooser and PartnerShop objects created in
    /// OnStart.
    /// </summary>
    private Transform partnerPanelTrans;
    private Transform choosePartnerTrans;
    private PartnerAddChooser m_partnerAddChooser;
    private Transform partnerShopTrans;
    private PartnerShop m_partnerShop;
    //人气进度条
    private UISprite spExpBar;
    private UILabel lbExp;
    private UILabel lbPopLv;
    /// <summary>
    /// Width in pixels of the bar's background sprite. It is the full-length reference for the fill
    /// sprite, and InitComponent keeps it at least 1.
    /// </summary>
    private int maxExpbarWidth;

    //数据记录源
    private PartnerRecord m_partnerRecord;
    private FriendApplyRecord m_friendApplyRecord;
    private IGameSceneObj mPlayer;
    private UIGrid m_gridView;
    /// <summary>
    /// Row executors in grid order, with apply rows first. The same list goes to the grid, is
    /// scanned by DataListClick, and is searched by the apply-slot detach loop in OnUpdateDataRow,
    /// so it must match what the grid shows.
    /// </summary>
    private List<object> dataList;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="mainObject"></param>
    public PartnerExecutor(Transform mainObject)
    {
        // A null root returns before anything is assigned, leaving inited false so Show, Hide and
        // Dispose become no-ops. OnStart runs only when every required child was found.
        if (mainObject == null)
        {
            return;
        }
        mainTrans = mainObject;
        inited = InitComponent();
        if (inited)
        {
            //初始化成功，启动
            OnStart();
        }
        else
        {
            LogSystem.LogWarning("init failed");
        }
    }

    /// <summary>
    /// 初始化变量
    /// </summary>
    /// <returns></returns>
    private bool InitComponent()
    {
        // Each required child is looked up in turn, and the first missing one makes the method
        // return false. Lookups that chain GetComponent onto FindChild throw a
        // NullReferenceException when the path is absent; the catch below logs that and also
        // returns false, so both kinds of failure end the same way.
        try
        {
            //伙伴面板
            partnerPanelTrans = mainTrans.FindChild("PartnerPanel");
            if (partnerPanelTrans == null)
            {
                return false;
            }
            // The list panel is switched on while the chooser and shop panels below are switched
            // off, so a fresh screen opens on the list alone.
            partnerPanelTrans.gameObject.SetActive(true);

            // The child is looked up by the name "UIGird" exactly as it stands in the hierarchy.
            m_gridView = partnerPanelTrans.FindChild("UIGird").GetComponent<UIGrid>();
            if (m_gridView == null)
            {
                return false;
            }
            
#region 挂载的组件

            //伙伴选择
            choosePartnerTrans = mainTrans.FindChild("ChoosePanel");
            if (choosePartnerTrans == null)
            {
                return false;
            }
            choosePartnerTrans.gameObject.SetActive(false);

            partnerShopTrans = mainTrans.FindChild("PartnerShop");
            if (partnerShopTrans == null)
            {
                return false;
            }
            partnerShopTrans.gameObject.SetActive(false);

            //人气进度条
            spExpBar = mainTrans.FindChild("PopLvObj/ExpBar/curExpBar").GetComponent<UISprite>();
            if (spExpBar == null)
            {
                return false;
            }

            // The background sprite is only read for its width and is not kept as a field.
            UISprite backExpBar = mainTrans.FindChild("PopLvObj/ExpBar/SliderBack").GetComponent<UISprite>();
            if (backExpBar == null)
            {
                return false;
            }

            // The width comes from the background rather than the fill sprite, because the fill's
            // width is rewritten on every property update. A zero or negative width is raised to
            // 1.
            maxExpbarWidth = backExpBar.width;
            if (maxExpbarWidth <= 0)
            {
                maxExpbarWidth = 1;
            }

            lbExp = mainTrans.FindChild("PopLvObj/ExpBar/LabelExp").GetComponent<UILabel>();
            if (lbExp == null)
            {
                return false;
            }

            lbPopLv = mainTrans.FindChild("PopLvObj/levelLabel").GetComponent<UILabel>();
            if (lbPopLv == null)
            {
                return false;
            }

#endregion
        }
        catch (Exception e)
        {
            LogSystem.LogError("init error:", e.ToString());
            return false;
        }
        return true;
    }

    private void OnStart()
    {
        // Row and selection callbacks are bound before StartCustom, so the grid has them from the
        // start. Later refreshes feed rows through UpdateCustomDataListAll.
        m_gridView.enabled = true;
        m_gridView.BindCustomCallBack(OnUpdateDataRow);
        m_gridView.SelectItem = OnSelectGridItem;
        m_gridView.StartCustom();

        // The sub-panel wrappers are created once and kept. OnClick, Show, Hide and Dispose check
        // them for null before use.
        if (m_partnerAddChooser == null)
        {
            m_partnerAddChooser = new PartnerAddChooser(choosePartnerTrans);
        }
        if (m_partnerShop == null)
        {
            m_partnerShop = new PartnerShop(partnerShopTrans);
        }
    }

    //按钮点击事件
    public bool OnClick(GameObject sender, System.Object parm)
    {
        // Offers a click to the row executors, then the add chooser, then the shop, stopping at
        // the first that returns true. The do-while(false) lets each success break out to the
        // shared return true; only a click that nobody claims reaches return false. The partner
        // and opened row executors return false even after acting, so those clicks also go on to
        // the chooser and the shop.
        do
        {
            if (DataListClick(sender, parm))
            {
                break;
            }

            if (m_partnerAddChooser != null && m_partnerAddChooser.OnClick(sender, parm))
            {
                break;
            }

            if (m_partnerShop != null && m_partnerShop.OnClick(sender, parm))
            {
                break;
            }
            
            return false;
        }
        while (false);
        return true;
    }
    /// <summary>
    /// 遍历数组元素的点击事件
    /// 数组内的元素必须是继承了IUiExecutor的子类
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parm"></param>
    /// <returns></returns>
    private bool DataListClick(GameObject sender, System.Object parm)
    {
        // Returns false at once for a missing or empty list. Otherwise each entry that implements
        // IUiExecutor is asked in list order, the first true ends the scan, and entries of other
        // types are skipped.
        if (dataList == null)
        {
            return false;
        }
        if (dataList.Count == 0)
        {
            return false;
        }

        //采用遍历处理
        for (int index = 0; index < dataList.Count; index++)
        {
            // Apply rows only answer while bound to a row (see RemoveTrans). Locked rows never
            // answer.
            IUiExecutor custom = dataList[index] as IUiExecutor;
            if (custom == null)
            {
                continue;
            }
            else
            {
                if (custom.OnClick(sender, parm))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// QueryProperty的回调
    /// </summary>
    public int CompareFunc(System.Object a, System.Object b)
    {
        // Orders partners by the online field, largest first. With online values 1 and 0, the row
        // with 1 sorts ahead because the comparison returns -1. Equal values return 0, and
        // List.Sort does not keep the input order of equal items. The method is public so it can
        // be passed as the comparison delegate below.
        var A = a as PartnerRecord.PartnerMemData;
        var B = b as PartnerRecord.PartnerMemData;

        if (A.online < B.online)
        {
            return 1;
        }
        else if (A.online > B.online)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 刷新数据和UI对应
    /// </summary>
    private void RefreshDisplayData()
    {
        //刷新界面数据
        #region 刷新数据

        if (dataList == null)
        {
            // Created on the first refresh and reused afterwards.
            dataList = new List<System.Object>();
        }
        // Rebuilds the whole row list from scratch in four passes: apply rows, partner rows,
        // opened slots and locked slots. The last three passes share sortIndex as the running slot
        // number, so each pass starts where the previous one stopped.
        dataList.Clear();

        List<object> newDataList;

        #region 申请列表

        List<FriendApplyRecord.FriendApplyMemData> templist = FriendApplyData.Data;
        if (templist != null)
        {
            if (templist.Count > 0)
            {
                for (int i = 0; i < templist.Count; i++)
                {
                    //类型错误
                    if (templist[i].applyType != 1)
                    {
                        // Only requests whose applyType is 1 become rows. OnPartnerApplyChanged
                        // filters on the same value, so changes to other request types neither add
                        // rows nor trigger a refresh.
                        continue;
                    }

                    IUiExecutor custom = new ApplySlotExecutor(templist[i]);
                    dataList.Add(custom);
                }
            }
        }

        #endregion
        //列表计数
        int sortIndex = 0;
        
        #region 好友列表

        // Apply rows do not advance sortIndex, so they sit above the fixed set of partner slots
        // without taking one up.
        newDataList = new List<System.Object>();
        List<PartnerRecord.PartnerMemData> tempCon = PartnerRecordData.Data;

        // The partner data is copied into a new list before sorting, so the record's own list
        // keeps its order.
        var tempSort = new List<PartnerRecord.PartnerMemData>();
        for (int i = 0; i < tempCon.Count; i++)
        {
            tempSort.Add(tempCon[i]);
        }
        tempSort.Sort(CompareFunc);

        // Having more partners than slots is only logged; the loop below drops the extra entries.
        if (tempSort.Count > FriendsDataManager.maxPartnerCount)
        {
            LogSystem.LogWarning("PartnerRecord mem count bigger than config maxcount");
        }

        for (int i = sortIndex; i < tempSort.Count; i++)
        {
            //防止超过最大数量
            if (i >= FriendsDataManager.maxPartnerCount)
            {
                // Partners past maxPartnerCount are skipped after sorting, so the ones with the
                // lowest online value are cut first. Example: with maxPartnerCount 5 and seven
                // partners, two of them online, the two online rows come first and the last two
                // offline rows get no slot.
                continue;
            }

            IUiExecutor info = new PartnerSlotExecutor(tempSort[i]);
            newDataList.Add(info);

            //递增
            sortIndex++;
        }

        #endregion

        #region 容错机制

        // The number of usable slots comes from the popularity level. It is clamped so it never
        // exceeds maxPartnerCount and never falls below the partner rows already built. Example:
        // with maxPartnerCount 6, three partners and a level that unlocks 4 slots, temMaxCount is
        // 4. A level that unlocks only 2 still gives 3, because every filled slot counts as open.
        int temMaxCount = FriendsDataManager.GetPartnerMaxCount(PopularLv);
        if (temMaxCount > FriendsDataManager.maxPartnerCount)
        {
            LogSystem.LogWarning("check maxPartnerCount,FriendsDataManager.maxPartnerCount:", FriendsDataManager.maxPartnerCount);
            temMaxCount = FriendsDataManager.maxPartnerCount;
        }

        // This lower clamp runs after the upper one, so the filled partner rows always win over
        // the level-based count.
        if (temMaxCount < newDataList.Count)
        {
            LogSystem.LogWarning("curMaxSlotCount error");
            temMaxCount = newDataList.Count;
        }

        #endregion

        //解锁列表
        for (int i = sortIndex; i < temMaxCount; i++)
        {
            // Fills the gap between the partner rows and temMaxCount with empty, usable slots. In
            // the example above this adds one opened slot at zero-based index 3.
            IUiExecutor info = new OpenedSlotExecutor();
            newDataList.Add(info);

            //递增
            sortIndex++;
        }

        //未捷级列表
        for (int i = sortIndex; i < FriendsDataManager.maxPartnerCount; i++)
        {
            // Remaining slots up to maxPartnerCount are locked, and each is labelled with the
            // level returned for its one-based slot number. Continuing the example, indices 4 and
            // 5 ask for the levels of slots 5 and 6. Together with the passes above, the non-apply
            // rows total maxPartnerCount whenever that count is not negative.
            IUiExecutor info = new LockedSlotExecutor(FriendsDataManager.GetRightLvBySlotIndex(i + 1));
            newDataList.Add(info);
            //递增
            sortIndex++;
        }

        // Partner-side rows are appended after the apply rows, so apply requests are always listed
        // at the top.
        dataList.AddRange(newDataList);

        #endregion

        // The complete rebuilt list is passed to the grid in a single call.
        m_gridView.UpdateCustomDataListAll(dataList);
    }

    /// <summary>
    /// 获取人气等级(将会改变)
    /// </summary>
    private int PopularLv
    {
        get
        {
            // Starts at 1, so with no current player the slot count is computed for level 1. The
            // player is fetched lazily and cached in mPlayer, and all three popularity getters
            // share that cache.
            int popularLv = 1;
            if (mPlayer == null)
            {
                mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            }
            if (mPlayer != null)
            {
                mPlayer.QueryPropInt("PopularLv", ref popularLv);
            }
            return popularLv;
        }
    }

    /// <summary>
    /// 获取人气值(将会改变)
    /// </summary>
    private long PopularValue
    {
        get
        {
            // Defaults to 0 when no player is available. The property is queried again on every
            // read.
            long popularValue = 0;
            if (mPlayer == null)
            {
                mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            }
            if (mPlayer != null)
            {
                mPlayer.QueryPropInt64("PopularValue", ref popularValue);
            }
            return popularValue;
        }
    }

    /// <summary>
    /// 获取当前等级上限(将会改变)
    /// </summary>
    private long CurlvMaxValue
    {
        get
        {
            // The ceiling of the current popularity level, read from the MaxPopularValue property.
            // It is 0 when no player is available, which UpdatePopularData treats as a full bar.
            long level_value = 0;
            if (mPlayer == null)
            {
                mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            }
            if (mPlayer != null)
            {
                mPlayer.QueryPropInt64("MaxPopularValue", ref level_value);
            }
            return level_value;
        }
    }

    /// <summary>
    /// 获取申请数据集
    /// </summary>
    private FriendApplyRecord FriendApplyData
    {
        get
        {
            if (m_friendApplyRecord == null)
            {
                // Fetched lazily from the Instance registry and cached. Show, Hide and Dispose
                // register and unregister callbacks through this same object.
                m_friendApplyRecord = Instance.Get<FriendApplyRecord>();
            }
            return m_friendApplyRecord;
        }
    }

    /// <summary>
    /// 获取好友数据集
    /// </summary>
    private PartnerRecord PartnerRecordData
    {
        get
        {
            if (m_partnerRecord == null)
            {
                // Same lazy lookup and caching as FriendApplyData. RefreshDisplayData reads its
                // Data list.
                m_partnerRecord = Instance.Get<PartnerRecord>();
            }
            return m_partnerRecord;
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="refresh"></param>
    public void Show(bool refresh = true)
    {
        // Does nothing before a successful initialisation. Passing false reactivates the panel
        // without rebuilding the rows, so the grid keeps the list it last received.
        if (!inited)
        {
            return;
        }

        this.mainTrans.gameObject.SetActive(true);
        if (refresh)
        {
            RefreshDisplayData();
        }
        //伙伴信息数据集变化的事件注册
        PartnerRecordData.RegistCallback(OnPartnerInfoChanged);
        // Both record callbacks are added on every Show and removed in Hide and Dispose. While the
        // screen is shown, a change to either record rebuilds the rows.
        FriendApplyData.RegistCallback(OnPartnerApplyChanged);

        // The sub-panels start hidden on each Show, so the screen reopens on the list.
        if (m_partnerAddChooser != null)
        {
            m_partnerAddChooser.Hide();
        }
        if (m_partnerShop != null)
        {
            m_partnerShop.Hide();
        }

        //绑定属性，刷新固定数据
        BindPropManager.BindProp(ObjectManager.mRole, "PopularValue", UpdatePopularData,true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        // Mirrors Show: it deactivates the root, removes both record callbacks and the
        // PopularValue binding that Show added, and hides both sub-panels.
        if (!inited)
        {
            return;
        }
        this.mainTrans.gameObject.SetActive(false);

        //移除数据集变化事件
        PartnerRecordData.UnRegistCallback(OnPartnerInfoChanged);
        FriendApplyData.UnRegistCallback(OnPartnerApplyChanged);

        if (m_partnerAddChooser != null)
        {
            m_partnerAddChooser.Hide();
        }
        if (m_partnerShop != null)
        {
            m_partnerShop.Hide();
        }

        //去掉绑定属性
        BindPropManager.UnBindProp(ObjectManager.mRole, "PopularValue", UpdatePopularData);
    }

    //释放
    public void Dispose()
    {
        // Removes the same callbacks and binding as Hide and disposes the two sub-panels. It does
        // not change the root's active state.
        if (!inited)
        {
            return;
        }

        //移除数据集变化事件
        PartnerRecordData.UnRegistCallback(OnPartnerInfoChanged);
        FriendApplyData.UnRegistCallback(OnPartnerApplyChanged);

        if (m_partnerAddChooser != null)
        {
            m_partnerAddChooser.Dispose();
        }
        if (m_partnerShop != null)
        {
            m_partnerShop.Dispose();
        }

        BindPropManager.UnBindProp(ObjectManager.mRole, "PopularValue", UpdatePopularData);
    }

    //打开伙伴添加
    private void OpenPartnerAddChoose()
    {
        // Called through the delegate an opened slot receives in OnUpdateDataRow. It does nothing
        // if the chooser was never created.
        if (m_partnerAddChooser != null)
        {
            m_partnerAddChooser.Show();
        }
    }

    //打开伙伴商店
    private void OpenPartnerShop(object data)
    {
        if (m_partnerShop != null)
        {
            if (data != null)
            {
                // The row's data is cast to a partner entry before the shop is shown; a null
                // argument skips the shop entirely.
                PartnerRecord.PartnerMemData partenerData = data as PartnerRecord.PartnerMemData;
                m_partnerShop.Show(partenerData);
            }
        }
    }

    /*#################事件#################*/
    /// <summary>
    /// 功能说明：  人气数据
    /// 参数说明：  无
    /// 返回说明：  无
    /// </summary>
    private long m_PrePopularValue = -1;
    /// <summary>
    /// Bound to the player's PopularValue in Show. It writes the level label and the "current/max"
    /// text, then sizes the fill sprite as a fraction of the background width. It rebuilds the rows
    /// when the value has dropped since the last call, because the opened-slot count in
    /// RefreshDisplayData depends on the popularity level.
    /// </summary>
    private void UpdatePopularData(IGameSceneObj sceneObj)
    {
        lbPopLv.text = PopularLv.ToString();

        long curPopularValue = PopularValue;
        long maxPopularValue = CurlvMaxValue;

        lbExp.text = UtilTools.StringBuilder(curPopularValue, "/", maxPopularValue.ToString());

        // Fraction of the bar to fill, with a zero maximum counted as full. Example: 30 of 120
        // gives 0.25, so a 200-pixel background yields a 50-pixel fill. The cast to int drops any
        // fraction of a pixel.
        var percent = maxPopularValue == 0 ? 1.0f : curPopularValue / (float)maxPopularValue;
        spExpBar.width = (int)(maxExpbarWidth * percent);
        // m_PrePopularValue starts at -1, so the first call never triggers a rebuild. After that,
        // only a decrease rebuilds; a rise leaves the rows alone.
        if (m_PrePopularValue > PopularValue)
        {
            RefreshDisplayData();
        }
        m_PrePopularValue = PopularValue;
    }

    /// <summary>
    /// 功能说明：  好友数据集的变化事件
    /// 参数说明：  无
    /// 返回说明：  无
    /// </summary>
    private void OnPartnerInfoChanged(RecordMode mode, Record<PartnerRecord.PartnerMemData> teamData, PartnerRecord.PartnerMemData item, int row)
    {
        if (this == null)
        {
            return;
        }

        // Any change to the partner record, in any mode, rebuilds all rows.
        this.RefreshDisplayData();
    }

    private void OnPartnerApplyChanged(RecordMode mode, Record<FriendApplyRecord.FriendApplyMemData> teamData, FriendApplyRecord.FriendApplyMemData item, int row)
    {
        if (this == null)
        {
            return;
        }

        // Only adds, removes and clears rebuild the list, and only for requests of applyType 1,
        // the same type RefreshDisplayData keeps. Other modes leave the rows as they are.
        if (mode == RecordMode.ADD || mode == RecordMode.REMOVE || mode == RecordMode.CLEAR)
        {
            if (item.applyType == 1)
            {
                this.RefreshDisplayData();
            }
        }
    }

    //更新Grid每行
    public void OnUpdateDataRow(UIGridItem item)
    {
        // Grid callback for one row. It returns early for a missing item, transform or data
        // object, hides all five known children, then shows and fills the one that matches the
        // row's TYPEFLAG through that executor's Init.
        if (item == null || item.transform == null || item.oData == null)
        {
            return;
        }

        Transform gird = item.transform;
        if (gird == null)
        {
            return;
        }
        //1.隐藏所有的界面
        Transform applySlot = gird.FindChild("ApplySlot");
        Transform partnerSlot = gird.FindChild("PartnerSlot");
        Transform openedSlot = gird.FindChild("OpenedSlot");
        Transform lockedSlot = gird.FindChild("LockedSlot");
        Transform headIcon = gird.FindChild("HeadIcon");
        //当前是否有效
        if(applySlot)
        {
            // Grid rows are reused for different data, so every child is switched off first.
            // Otherwise a row that last held a partner could still show partner widgets under an
            // opened or locked slot. Each child is optional and skipped if absent.
            applySlot.gameObject.SetActive(false);
        }
        if (partnerSlot)
        {
            partnerSlot.gameObject.SetActive(false);
        }
        if (openedSlot)
        {
            openedSlot.gameObject.SetActive(false);
        }
        if (lockedSlot)
        {
            lockedSlot.gameObject.SetActive(false);
        }
        if (headIcon)
        {
            headIcon.gameObject.SetActive(false);
        }

        //2.显示需要的界面
        IUiExecutor data = item.oData as IUiExecutor;
        if (data == null)
        {
            return;
        }
        // The TYPEFLAG integer is cast back to SLOTTYPE; a value outside the four handled cases is
        // only logged.
        switch ((SLOTTYPE)data.TYPEFLAG)
        {
            case SLOTTYPE.APPLYSLOT:
                {
                    //申请槽
                    ApplySlotExecutor slot = data as ApplySlotExecutor;
                    if (slot!=null)
                    {
                        //遍历清除老的item
                        if (dataList!=null)
                        {
                            // Any other apply executor still holding this row's ApplySlot
                            // transform is detached before the new one binds it. That way only one
                            // executor answers clicks on these reused Accept and Reject buttons.
                            // Without this, an executor earlier in dataList could claim the click
                            // and send the answer for the previous request's uid. The current slot
                            // may be found in the scan too; Init below binds it again.
                            for (int i = 0; i < dataList.Count; i++)
                            {
                                ApplySlotExecutor exec = dataList[i] as ApplySlotExecutor;
                                if (exec!=null&&exec.IsSameView(applySlot))
                                {
                                    exec.RemoveTrans();
                                }
                            }
                        }
                        // Init sets the headIcon portrait from the request's job and sex and keeps
                        // the transform, so later detach scans can match it.
                        slot.Init(applySlot,headIcon);
                    }
                }
                break;
            case SLOTTYPE.PARTNERSLOT:
                {
                    //伙伴槽
                    PartnerSlotExecutor slot = data as PartnerSlotExecutor;
                    if (slot != null)
                    {
                        // Partner rows get OpenPartnerShop, so their gift button can open the shop
                        // with the row's partner data.
                        slot.Init(partnerSlot, headIcon, OpenPartnerShop);
                    }
                }
                break;
            case SLOTTYPE.OPENEDSLOT:
                {
                    //开放槽
                    OpenedSlotExecutor slot = data as OpenedSlotExecutor;
                    if (slot != null)
                    {
                        // Opened rows get OpenPartnerAddChoose, so their add button can open the
                        // chooser.
                        slot.Init(openedSlot,headIcon, OpenPartnerAddChoose);
                    }
                }
                break;
            case SLOTTYPE.LOCKEDSLOT:
                {
                    //锁定槽
                    LockedSlotExecutor slot = data as LockedSlotExecutor;
                    if (slot != null)
                    {
                        slot.Init(lockedSlot, headIcon);
                    }
                }
                break;
            default:
                // The row keeps all children hidden in this case.
                LogSystem.LogWarning("undefined type error:", data.TYPEFLAG);
                break;
        }
    }
    //选择了某一列
    private void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        
    }

    /// <summary>
    /// Finalizer that drops the UI references and empties the row list. It runs only when the
    /// garbage collector finalizes the instance.
    /// </summary>
    ~PartnerExecutor()
    {
        mainTrans = null;

        partnerPanelTrans = null;
        choosePartnerTrans = null;
        partnerShopTrans = null;

        spExpBar = null;
        lbExp = null;
        lbPopLv = null;

        m_gridView = null;
        if (dataList != null)
        {
            dataList.Clear();
        }
    }

    /************************************************************伙伴飞天模块 开始*************************************************************/
    public static void OnRecvDrinkMsg(SysUtils.VarList args)
    {
        // Reads the argument list by position, skipping index 0. Index 1 is the message id, which
        // must equal 443; index 2 is the mode, which must equal FRIEND_DRINK_MSG; index 3 is the
        // drink state, which decides whether one more field is read. Example: arguments x, 443,
        // 16, 1, uid lead to PushDrinkInvite(uid).
        int argNum = 1; // 第一个永远是0 + 1 = 1

        int mgsId = args.GetInt(argNum++);

        if (mgsId == 443)
        {
            int mode = args.GetInt(argNum++);

            if (mode == FRIEND_DRINK_MSG)
            {
                int state = args.GetInt(argNum++);
                // Only the INVITE, ACCEPT and CANDRINK states are handled. Any other state, id or
                // mode is ignored without a log.
                if (state == (int)DRINK.PARTNER_DRINK_INVITE)
                {
                    string inviterUid = args.GetWideStr(argNum++);
                    PushDrinkInvite(inviterUid);
                }
                else if (state == (int)DRINK.PARTNER_DRINK_ACCEPT)
                {
                    //进入飞天页面
                    GUIManager.ShowView<DrinkPanel>();
                }
                //玩家是否可以喝酒的消息
                else if (state == (int)DRINK.PARTNER_DRINK_CANDRINK)
                {
                    // The CANDRINK payload is stored on the local role as mbNotDrink, the value
                    // PartnerSlotExecutor.OnClick branches on when the drink button is pressed.
                    // Nothing is stored if the role is missing.
                    int type = args.GetInt(argNum++);
                    if (ObjectManager.mRole != null)
                    {
                        ObjectManager.mRole.mbNotDrink = type;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Callback run on the SystemPrompt view, with args[0] set to the partner entry by
    /// PushDrinkInvite. It fills a pooled prompt with a localized title and a text formatted with
    /// the partner's name. OK sends an ACCEPT reply and Cancel a REFUSE reply, both carrying the
    /// partner's uid.
    /// </summary>
    private static void CallPushDrinkInvite(IView view, params System.Object[] args)
    {
        if (args != null)
        {
            var pd = args[0] as PartnerRecord.PartnerMemData;
            SystemPrompt script = view as SystemPrompt;

            // The prompt object comes from the pool rather than being allocated, and every field
            // it shows is overwritten below.
            PromptType info = PoolManager.PopObject<PromptType>(PROMPT_POOL_COUNT);
            string content = TextManager.GetUIString("UI50050");
            content = string.Format(content, pd.name);
            info.layer = 3;
            info.title = TextManager.GetUIString("UI50049");
            info.content = content;
            info.style = PromptType.Style.CANCEL;
            // Both lambdas capture pd, so each reply goes to the inviter this prompt was built
            // for.
            info.callback_ok = (data) =>
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, FRIEND_DRINK_MSG, (int)DRINK.PARTNER_DRINK_ACCEPT, pd.uid);
            };

            info.callback_cancel = (data) =>
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, FRIEND_DRINK_MSG, (int)DRINK.PARTNER_DRINK_REFUSE, pd.uid);
            };
            script.UpdateContent(info);
        }
    }

    /// <summary>
    /// 功能说明：  伙伴喝酒的邀请推送
    /// 参数说明：  inviterUid:邀请者的Uid
    /// 返回说明：  无
    /// </summary>
    private static void PushDrinkInvite(string inviterUid)
    {
        // Shows an invite only for a non-empty uid that matches an entry in the partner record;
        // unknown inviters are dropped.
        PartnerRecord partnerRecord = Instance.Get<PartnerRecord>();
        if (partnerRecord == null || String.IsNullOrEmpty(inviterUid))
        {
            return;
        }
        //通过uid，查询离线的好友数据
        PartnerRecord.PartnerMemData pd = partnerRecord.GetMemDataByUid(inviterUid);
        if (pd == null)
        {
            return;
        }

        // The prompt view is opened first if it is absent, so CallViewFunc has a view to run
        // CallPushDrinkInvite on.
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(CallPushDrinkInvite, pd);
    }
    /************************************************************伙伴飞天模块 结束*************************************************************/

    #region 伙伴列表界面控件

    //申请列表的格子
    private class ApplySlotExecutor : IUiExecutor
    {
        /// <summary>
        /// Row executor for one pending friend request of applyType 1; it reports APPLYSLOT, so
        /// OnUpdateDataRow binds it to the ApplySlot child. It holds button transforms only between
        /// Init and RemoveTrans, and its OnClick answers only while inited is true.
        /// </summary>
        public int TYPEFLAG { get { return (int)SLOTTYPE.APPLYSLOT; } }

        private FriendApplyRecord.FriendApplyMemData memData;
        private Transform mainTrans;
        private Transform btnAccept;
        private Transform btnReject;
        private bool inited = false;
        public ApplySlotExecutor(FriendApplyRecord.FriendApplyMemData memData)
        {
            this.memData = memData;
        }
        ~ApplySlotExecutor()
        {
            mainTrans = null;
            btnAccept = null;
            btnReject = null;
        }
        /// <summary>
        /// Both transforms are required. If either is missing the method returns before setting
        /// inited, so the executor ignores clicks.
        /// </summary>
        public void Init(Transform mainTrans,Transform headIcon)
        {
            if (mainTrans == null || headIcon == null)
            {
                return;
            }

            this.mainTrans = mainTrans;
            
            mainTrans.gameObject.SetActive(true);
            headIcon.gameObject.SetActive(true);

            Transform lockIcon = headIcon.FindChild("LockIcon");
            if (lockIcon!=null)
            {
                lockIcon.gameObject.SetActive(false);
            }

            UISprite iconSprite = headIcon.FindChild("HeadIcon").GetComponent<UISprite>();
            if (iconSprite != null)
            {
                iconSprite.gameObject.SetActive(true);
                // The head sprite name is the prefix followed by a number built from job and sex:
                // sex 1 gives job*2-1, any other value job*2. Example: job 3 gives 5 for sex 1 and
                // 6 otherwise. PartnerSlotExecutor uses the same rule.
                if (memData.sex == 1)
                {
                    iconSprite.spriteName = UtilTools.StringBuilder("touxiang_job", memData.job * 2 - 1);
                }
                else
                {
                    iconSprite.spriteName = UtilTools.StringBuilder("touxiang_job", memData.job * 2);
                }
                iconSprite.MakePixelPerfect();
                // The scale is set after MakePixelPerfect, so the icon ends at 0.6 of its
                // pixel-perfect size in x and y, with z kept at 1.
                Vector3 scale = Vector3.zero;
                scale.x = 0.6f;
                scale.y = 0.6f;
                scale.z = 1.0f;
                iconSprite.transform.localScale = scale;
            }

            // Both gift markers are hidden for request rows; the head icon object is shared by
            // every row kind, so each Init sets them.
            Transform presentTips = headIcon.FindChild("PresentTips");
            if (presentTips)
            {
                presentTips.gameObject.SetActive(false);
            }

            Transform isPresentTips = headIcon.FindChild("isPresentTips");
            if (isPresentTips)
            {
                isPresentTips.gameObject.SetActive(false);
            }
            //名称
            UILabel labelName = mainTrans.FindChild("LabelName").GetComponent<UILabel>();
            if (labelName!=null)
            {
                labelName.text = memData.name;
            }

            //等级
            UILabel labelLv = mainTrans.FindChild("LabelLv").GetComponent<UILabel>();
            // The level label is hidden for requests. The battle-ability label is filled with a
            // localized prefix followed by the value.
            if (labelLv!=null)
            {
                labelLv.gameObject.SetActive(false);
            }

            //战力
            UILabel labelBattlepoint = mainTrans.FindChild("LabelBattlepoint").GetComponent<UILabel>();
            if (labelBattlepoint != null)
            {
                labelBattlepoint.text = UtilTools.StringBuilder(TextManager.GetUIString("UI80006"), memData.battleAbility);
            }

            //按钮
            btnAccept = mainTrans.FindChild("BtnAccept");
            // The buttons are looked up on every Init, so they always belong to the transform
            // currently bound.
            btnReject = mainTrans.FindChild("BtnReject");

            // inited is set last, so a failed early return above leaves OnClick answering false.
            inited = true;
        }

        /// <summary>
        /// Compares by reference with the transform bound in Init. It is also true when both are
        /// null, which is the state after RemoveTrans.
        /// </summary>
        public bool IsSameView(Transform maintrans)
        {
            if (mainTrans == maintrans)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Detaches this executor from its row, so OnClick returns false until Init binds it again.
        /// </summary>
        public void RemoveTrans()
        {
            mainTrans = null;
            btnAccept = null;
            btnReject = null;
            inited = false;
        }

        /// <summary>
        /// Compares the clicked object against this row's two buttons and sends the friend-request
        /// answer for memData.uid. The accept and reject messages differ only in the subtype
        /// number, 2 or 7. It returns true only when one button matched, which stops DataListClick.
        /// </summary>
        public bool OnClick(GameObject sender, System.Object parm)
        {
            if (!inited)
            {
                return false;
            }

            do
            {
                if (sender == btnAccept.gameObject)
                {
                    //接收好友申请
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 
                        2, 
                        memData.uid,
                        1);
                    return true;
                }
                if(sender == btnReject.gameObject)
                {
                    //拒绝好友申请
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 
                        7, 
                        memData.uid,
                        1);
                    return true;
                }
            } while (false);

            return false;
        }

        /// <summary>
        /// 空间销毁
        /// </summary>
        public void Dispose()
        {
            if (!inited)
            {
                return;
            }
        }
    };

    //好友槽
    private class PartnerSlotExecutor : IUiExecutor
    {
        /// <summary>
        /// Row executor for one partner, bound to the PartnerSlot child. Init shows the partner's
        /// portrait, gift markers, online shading and affinity; OnClick handles the drink, gift,
        /// chat and delete buttons.
        /// </summary>
        public int TYPEFLAG { get { return (int)SLOTTYPE.PARTNERSLOT; } }

        private PartnerRecord.PartnerMemData memData;

        private Transform btnDrink;
        private Transform btnGift;
        private Transform btnChat;
        private Transform btnDelete;
        //打开伙伴商店事件
        private System.Action<System.Object> eventOpenPartnerShop;

        private bool inited = false;

        //可喝酒的场景及位置
        private Dictionary<int, Vector3> mDicDrinkScenes;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PartnerSlotExecutor(PartnerRecord.PartnerMemData memData)
        {
            this.memData = memData;
        }

        ~PartnerSlotExecutor()
        {
            btnDrink = null;
            btnGift = null;
            btnChat = null;
            btnDelete = null;
        }

        /// <summary>
        /// 设置资源
        /// </summary>
        /// <param name="mainTrans"></param>
        /// <param name="headIcon"></param>
        /// <param name="openShopFunc"></param>
        public void Init(Transform mainTrans, Transform headIcon, System.Action<System.Object> openShopFunc)
        {
            // Fills the PartnerSlot and HeadIcon children that OnUpdateDataRow passes, and keeps
            // the four button transforms for OnClick.
            mainTrans.gameObject.SetActive(true);
            headIcon.gameObject.SetActive(true);

            Transform lockIcon = headIcon.FindChild("LockIcon");
            if (lockIcon != null)
            {
                lockIcon.gameObject.SetActive(false);
            }
            UISprite iconSprite = headIcon.FindChild("HeadIcon").GetComponent<UISprite>();
            if (iconSprite != null)
            {
                iconSprite.gameObject.SetActive(true);

                // Same job-and-sex sprite rule and 0.6 scale as ApplySlotExecutor.Init.
                if (memData.sex == 1)
                {
                    iconSprite.spriteName = UtilTools.StringBuilder("touxiang_job", memData.job * 2 - 1);
                }
                else
                {
                    iconSprite.spriteName = UtilTools.StringBuilder("touxiang_job", memData.job * 2);
                }
                iconSprite.MakePixelPerfect();
                Vector3 scale = Vector3.zero;
                scale.x = 0.6f;
                scale.y = 0.6f;
                scale.z = 1.0f;
                iconSprite.transform.localScale = scale;
            }
            //赠品
            Transform presentTips = headIcon.FindChild("PresentTips");
            if (presentTips)
            {
                // The PresentTips marker is shown whenever presented is not 1.
                if (memData.presented == 1)
                {
                    presentTips.gameObject.SetActive(false);
                }
                else
                {
                    presentTips.gameObject.SetActive(true);
                }
            }
            //得赠品
            Transform isPresentTips = headIcon.FindChild("isPresentTips");
            if (isPresentTips)
            {
                // The isPresentTips marker is shown only when ispresented equals 1.
                if (memData.ispresented == 1)
                {
                    isPresentTips.gameObject.SetActive(true);
                }
                else
                {
                    isPresentTips.gameObject.SetActive(false);
                }
            }
            //名称
            UILabel labelName = mainTrans.FindChild("LabelName").GetComponent<UILabel>();
            if (labelName != null)
            {
                labelName.text = memData.name;
            }

            //等级
            UILabel labelLv = mainTrans.FindChild("LabelLv").GetComponent<UILabel>();
            if (labelLv != null)
            {
                labelLv.gameObject.SetActive(false);
            }

            //在线状态
            UISprite iconBackSprite = headIcon.FindChild("HeadIcon").GetComponent<UISprite>();
            // Full colour when online is 1 and grey for any other value, with the name label
            // tinted along with the icon. Both sprite references come from the same HeadIcon
            // child.
            if (iconBackSprite)
            {
                if (memData.online == 1)
                {
                    iconSprite.color = Color.white;
                    iconBackSprite.color = Color.white;
                    labelName.color = Color.white;
                }
                else
                {
                    iconSprite.color = Color.grey;
                    iconBackSprite.color = Color.grey;
                    labelName.color = Color.grey;
                }
            }
            //好感度
            UISprite cohesionShiIcon = IView.GetChild<UISprite>("cohesionShiIcon", mainTrans.gameObject);
            UISprite cohesionKongIcon = IView.GetChild<UISprite>("cohesionKongIcon", mainTrans.gameObject);
            if (cohesionShiIcon != null && cohesionKongIcon != null && ObjectManager.mRole != null)
            {
                //异性才有好感度
                if (ObjectManager.mRole.sex != memData.sex)
                {
                    // Affinity is shown only when the local role's sex differs from the partner's.
                    // cohesion is divided by 100 for the fill, so a cohesion of 45 fills 0.45 of
                    // the icon.
                    cohesionKongIcon.gameObject.SetActive(true);
                    cohesionShiIcon.gameObject.SetActive(true);
                    cohesionShiIcon.fillAmount = memData.cohesion / 100f;
                }
                else
                {
                    cohesionKongIcon.gameObject.SetActive(false);
                    cohesionShiIcon.gameObject.SetActive(false);
                }
            }
            //按钮
            btnDrink = mainTrans.FindChild("BtnDrink");
            btnGift = mainTrans.FindChild("BtnGift");
            btnChat = mainTrans.FindChild("BtnChat");
            btnDelete = mainTrans.FindChild("BtnDelete");

            //事件函数
            eventOpenPartnerShop = openShopFunc;
            // eventOpenPartnerShop is kept so the gift button can pass memData back to
            // PartnerExecutor.OpenPartnerShop.
            inited = true;
        }

        /// <summary>
        /// 系统文字界面回调（不提示右下系统文字）
        /// </summary>
        /// <param name="view"></param>
        public void OnCallSystemText(IView view, params System.Object[] args)
        {
            // SystemText callback for the mbNotDrink value 0. It pops a pooled prompt, marks it as
            // a failure and adds the localized line to the view.
            SystemText script = view as SystemText;
            if (script != null)
            {
                PromptType prompt = PoolManager.PopObject<PromptType>(PROMPT_POOL_COUNT);
                prompt.top = false;
                prompt.content = TextManager.GetString("drink_activity_info_2");
                prompt.style = PromptType.Style.FAILED;
                script.AddText(prompt);
            }
        }

        public void OnCallSystemText1(IView view, params System.Object[] args)
        {
            // Same as OnCallSystemText, with a different text, for the mbNotDrink value 2.
            SystemText script = view as SystemText;
            if (script != null)
            {
                PromptType prompt = PoolManager.PopObject<PromptType>(PROMPT_POOL_COUNT);
                prompt.top = false;
                prompt.content = TextManager.GetString("drink_activity_info_10");
                prompt.style = PromptType.Style.FAILED;
                script.AddText(prompt);
            }
        }

        public bool OnClick(GameObject sender, System.Object parm)
        {
            if (!inited)
            {
                return false;
            }
            // The drink button branches on the role's mbNotDrink, set from the server's CANDRINK
            // message. A value of 1 leads to the invite or travel path, 0 and 2 show different
            // failure texts, and any other value does nothing.
            if (sender == btnDrink.gameObject && ObjectManager.mRole != null)
            {
                if (ObjectManager.mRole.mbNotDrink == 1)
                {
                    // When miCanDrink is not 1, the role is first sent towards a drink point: if
                    // the current scene is listed in the config the role walks there, otherwise a
                    // prompt offers a scene transfer. When miCanDrink is 1 the invite goes
                    // straight to this partner.
                    if (ObjectManager.mRole.miCanDrink != 1)
                    {
                        Vector3 pos;
                        //判断玩家是否在同一张地图上
                        if (CanDrinkAndPos(GameSceneManager.sceneID, out pos))
                        {
                            // Auto-hangup is closed before the role is sent along a path to the
                            // configured point in the current scene.
                            HangUpManager.CloseHangup();
                            ObjectManager.mRole.mRoleControl.AutoFindCrossSencePath(GameSceneManager.sceneID.ToString(), pos, 5.0f);
                        }
                        else
                        {
                            SendToMsgChangeScene();
                        }
                    }
                    else
                    {
                        // The invite carries only the partner's uid; the reply comes back through
                        // OnRecvDrinkMsg.
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 
                            FRIEND_DRINK_MSG, 
                            (int)DRINK.PARTNER_DRINK_INVITE, 
                            memData.uid);
                    }
                }
                else if (ObjectManager.mRole.mbNotDrink == 0)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                }
                else if (ObjectManager.mRole.mbNotDrink == 2)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                }
            }
            // This is a separate chain from the drink check. The drink button never matches these
            // buttons, so a drink click does nothing further here.
            if (sender == btnGift.gameObject)
            {
                if (eventOpenPartnerShop != null)
                {
                    eventOpenPartnerShop(memData);
                }
            }
            else if (sender == btnChat.gameObject)
            {
                // The chat view is opened on the whisper tab if it is not shown yet;
                // OnCallChatPanel then sets the recipient.
                if (!GUIManager.HasView<ChatPanel>())
                {
                    GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
                }
                GUIManager.CallViewFunc<ChatPanel>(OnCallChatPanel);
            }
            else if (sender == btnDelete.gameObject)
            {
                // Delete opens the partner action menu rather than deleting at once.
                ClickCommit(memData);
            }
            // Returns false for every button. DataListClick therefore keeps offering the click to
            // later rows, and PartnerExecutor.OnClick goes on to the chooser and the shop.
            return false;
        }
        //回调
        public void OnCallChatPanel(IView view, params System.Object[] args)
        {
            // Switches the chat panel to a whisper addressed to this partner's name.
            ChatPanel script = view as ChatPanel;
            if (script != null)
            {
                //跳转聊天到密聊，并自动打开聊天框
                script.SetWhisperName(memData.name);
            }
        }
        //回调
        public void CallClickCommit(IView view, params System.Object[] args)
        {
            // The args arrive from ClickCommit: the button list at index 0 and the Information
            // block at index 1.
            if (args != null)
            {
                List<SystemBtnItem> items = args[0] as List<SystemBtnItem>;
                Information info = args[1] as Information;
                
                //回调控制脚本
                SystemBtnList script = view as SystemBtnList;
                if (script != null)
                {
                    script.SetButtonList(items);
                    script.ShowInfo(info);
                }
            }
        }

        //点击某个好友，弹出查看，结伴同行，删除
        public void ClickCommit(PartnerRecord.PartnerMemData temp)
        {
            // Builds the pop-up menu for a partner: view info, invite to team, delete, copy name
            // and send flower. Send flower is left out only in the overseas build with its switch
            // off. Each button carries its own payload (the whole entry, the name or the uid),
            // which the matching handler casts back.
            List<SystemBtnItem> items = new List<SystemBtnItem>();
            items.Add(new SystemBtnItem(TextManager.GetString("UI50010"), OnButtonClickInfo, temp));
            items.Add(new SystemBtnItem(TextManager.GetString("UI50020"), OnButtonClickInviteTeam, temp.name));
            items.Add(new SystemBtnItem(TextManager.GetString("UI50046"), OnButtonClickDelPartner, temp.uid));
            items.Add(new SystemBtnItem(TextManager.GetString("UI330001"), OnButtonClickCopyName, temp.name));

            if (Language.IS_Voerseas)
            {
                if (Config.functionBtn_SendFlower)
                {
                    items.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, temp));
                }
            }
            else
            {
                items.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, temp));
            }

            Information info = new Information(temp.name, temp.nation, temp.level, temp.guildName, temp.sex, temp.job, false);

            if (!GUIManager.HasView<SystemBtnList>())
            {
                GUIManager.ShowView<SystemBtnList>();
            }
            // The button-list view is opened first if missing, then filled through
            // CallClickCommit.
            GUIManager.CallViewFunc<SystemBtnList>(CallClickCommit, items, info);
        }
        //响应list的点击

        //查看按钮
        void OnButtonClickInfo(object data = null)
        {
            // Opens the role viewer with the partner's name and job; any other payload type is
            // ignored.
            if (data != null)
            {
                PartnerRecord.PartnerMemData _data = data as PartnerRecord.PartnerMemData;
                if (_data != null)
                {
                    ThirdRoleViewPanel.LookOthers(_data.name, _data.job);
                }
            }
        }
        //结伴同行按钮
        void OnButtonClickInviteTeam(object data = null)
        {
            if (data != null)
            {
                string name = data as string;
                // The name is converted to a wide string before it is sent with the team request.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST, 2, WideString.ToWideString(name));
            }
        }
        //删除按钮
        void OnButtonClickDelPartner(object data = null)
        {
            if (data != null)
            {
                // Sends subtype 15 with the uid. The list is rebuilt through OnPartnerInfoChanged
                // once the partner record changes.
                string partnerUid = data as string;
                if (partnerUid != null)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 15,partnerUid);
                }
            }
        }
        //按钮点击 复制
        void OnButtonClickCopyName(object data = null)
        {
            if (data != null)
            {
                // Puts the partner's name on the clipboard through the plugin helper.
                string name = data as string;
                SnailPluginsUtils.getInstance.U3DSetCopy(name);
            }
        }
        /// <summary>
        /// 赠送玫瑰
        /// </summary>
        /// <param name="data"></param>
        void OnClickSendFlower(object data = null)
        {
            // Passes the partner's name, job and sex to the FriendsPanel view if one exists,
            // stores the name in the static recipient field, then sends the flower request with
            // subtype 3.
            PartnerRecord.PartnerMemData _data = data as PartnerRecord.PartnerMemData;
            if (_data != null)
            {
                UrlData flowerData = new UrlData(UrlData.UrlType.Name, _data.name, _data.job, _data.sex);
                FriendsPanel flower = GUIManager.GetView<FriendsPanel>("FriendsPanel");
                if (flower != null)
                {
                    flower.RefFlowerInfo(flowerData);
                }
                FriendsPanel.m_flowerUse = _data.name;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, 3);
            }
        }

        //回调
        private void OnCallSystemPrompt(IView view, params System.Object[] args)
        {
            // Prompt offering a scene transfer. Its OK button runs OnSureBtn; no cancel handler is
            // set.
            SystemPrompt script = view as SystemPrompt;
            if (script != null)
            {
                PromptType info = PoolManager.PopObject<PromptType>(PROMPT_POOL_COUNT);
                info.layer = 3;
                info.title = TextManager.GetUIString("UI30108");
                info.content = TextManager.GetString("drink_activity_info_4");
                info.style = PromptType.Style.CANCEL;
                info.callback_ok = OnSureBtn;
                script.UpdateContent(info);
            }
        }

        private void SendToMsgChangeScene()
        {
            // Opens the prompt view if needed before filling it through OnCallSystemPrompt.
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
        }

        //成功
        private void OnSureBtn(PromptType data = null)
        {
            // The TRANSFER state is sent without a partner uid.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, FRIEND_DRINK_MSG, (int)DRINK.PARTNER_DRINK_TRANSFER);
        }
        private bool CanDrinkAndPos(int iSceneID, out Vector3 vpos)
        {
            // Returns the configured point for the given scene and loads the table on first use.
            // When the config is empty the table stays null, so the next call tries to load it
            // again.
            vpos = Vector3.zero;
            if (mDicDrinkScenes == null && !InitCanDrinkInfo())
            {
                return false;
            }
            if (mDicDrinkScenes != null && mDicDrinkScenes.ContainsKey(iSceneID))
            {
                vpos = mDicDrinkScenes[iSceneID];
                return true;
            }
            return false;
        }

        private bool InitCanDrinkInfo()
        {
            // Parses the CanDrinkScenes config: entries separated by ';', each with three ','
            // separated fields giving scene id, x and z. Example: "101,12.5,30;102,4,8" maps scene
            // 101 to (12.5, 0, 30) and scene 102 to (4, 0, 8). y is always left at 0.
            string str = GameConfigManager.GetConfigDataById("CanDrinkScenes");
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            mDicDrinkScenes = new Dictionary<int, Vector3>();
            string[] posList = str.Split(new char[] { ';' });
            for (int i = 0; i < posList.Length; i++)
            {
                // Entries that do not split into exactly three fields are skipped, and fields that
                // fail to parse become 0.
                string[] vList = posList[i].Split(new char[] { ',' });
                if (vList.Length == 3)
                {
                    Vector3 vpos = Vector3.zero;
                    vpos.x = UtilTools.FloatParse(vList[1], 0);
                    vpos.z = UtilTools.FloatParse(vList[2], 0);
                    int iScene = UtilTools.IntParse(vList[0], 0);
                    // A repeated scene id overwrites the earlier point, so the last entry wins.
                    if (!mDicDrinkScenes.ContainsKey(iScene))
                    {
                        mDicDrinkScenes.Add(iScene, vpos);
                    }
                    else
                    {
                        mDicDrinkScenes[iScene] = vpos;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 空间销毁
        /// </summary>
        public void Dispose()
        {
            if (!inited)
            {
                return;
            }

            // Drops the scene table only when the executor was initialised. CanDrinkAndPos would
            // load it again from the config if called afterwards.
            if (mDicDrinkScenes != null)
            {
                mDicDrinkScenes.Clear();
                mDicDrinkScenes = null;
            }
        }
    };

    //开放槽
    private class OpenedSlotExecutor : IUiExecutor
    {
        /// <summary>
        /// Row executor for an unlocked, empty slot, bound to the OpenedSlot child. Its add button
        /// opens the partner chooser when at least one friend is eligible.
        /// </summary>
        public int TYPEFLAG { get { return (int)SLOTTYPE.OPENEDSLOT; } }

        private Transform btnAddPartner;

        private System.Action eventAddPartner;
        private bool inited = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OpenedSlotExecutor()
        {

        }
        ~OpenedSlotExecutor()
        {
            btnAddPartner = null;
        }
        public void Init(Transform mainTrans,Transform headIcon,System.Action addPartnerFun)
        {
            // Hides the portrait and shows the lock icon with the "yijiesuo" sprite.
            // LockedSlotExecutor uses the same icon with "tongyongsuo".
            mainTrans.gameObject.SetActive(true);
            headIcon.gameObject.SetActive(true);

            Transform iconSprite = headIcon.FindChild("HeadIcon");
            if (iconSprite!=null)
            {
                iconSprite.gameObject.SetActive(false);
            }
            UISprite iconLock = headIcon.FindChild("LockIcon").GetComponent<UISprite>();
            if (iconLock!=null)
            {
                iconLock.gameObject.SetActive(true);
                iconLock.spriteName = "yijiesuo";
                iconLock.MakePixelPerfect();
            }
            //赠品
            Transform presentTips = headIcon.FindChild("PresentTips");
            if (presentTips)
            {
                presentTips.gameObject.SetActive(false);
            }
            //得赠品
            Transform isPresentTips = headIcon.FindChild("isPresentTips");
            if (isPresentTips)
            {
                isPresentTips.gameObject.SetActive(false);
            }

            //添加按钮
            btnAddPartner = mainTrans.FindChild("BtnAddPartner");
            // The BtnAddPartner child must exist; the button is switched on at every bind.
            btnAddPartner.gameObject.SetActive(true);

            //添加事件函数
            eventAddPartner = addPartnerFun;
            // The add callback is stored before inited, so OnClick sees both together.
            inited = true;
        }

        //回调
        public void OnCallSystemText2(IView view, params System.Object[] args)
        {
            // Pops a pooled OK-style prompt with the UI50122 text and adds it to the SystemText
            // view.
            PromptType info = PoolManager.PopObject<PromptType>(PROMPT_POOL_COUNT);
            info.top = false;
            info.content = TextManager.GetString("UI50122");
            info.style = PromptType.Style.OK;

            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            SystemText script = view as SystemText;
            if (script != null)
            {
                script.AddText(info);
            }
        }

        public bool OnClick(GameObject sender, System.Object parm)
        {
            if (!inited)
            {
                return false;
            }
            do
            {
                // Only friends whose level reaches the unlock level of the HuoBan function count
                // as eligible. A missing record or data list ends the check with no message.
                if (sender == btnAddPartner.gameObject)
                {
                    var friendMem = Instance.Get<FriendMemRecord>();
                    if (friendMem == null)
                    {
                        break;
                    }
                    if (friendMem.Data == null)
                    {
                        break;
                    }

                    List<FriendMemRecord.FriendMemData> list = new List<FriendMemRecord.FriendMemData>();
                    List<FriendMemRecord.FriendMemData> temParterContent = friendMem.Data;

                    //满足等级条件的好友才可以上阵
                    for (int i = 0; i < temParterContent.Count; i++)
                    {
                        int levelLimit = FunctionUnLockDataManager.GetOpenFunction(FunctionType.HuoBan);
                        if (temParterContent[i].level >= levelLimit)
                        {
                            list.Add(temParterContent[i]);
                        }
                    }

                    // With no eligible friend, a text is shown instead of the chooser.
                    if (list.Count == 0)
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
                        break;
                    }
                    //事件
                    if (eventAddPartner != null)
                    {
                        // Runs PartnerExecutor.OpenPartnerAddChoose, which was passed in through
                        // Init.
                        eventAddPartner();
                    }
                    break;
                }
            } while (false);
            // Returns false even after handling the add button, so the click is still offered to
            // later handlers.
            return false;
        }

        /// <summary>
        /// 空间销毁
        /// </summary>
        public void Dispose()
        {
            if (!inited)
            {
                return;
            }
        }
    };

    //未捷级列表
    private class LockedSlotExecutor : IUiExecutor
    {
        /// <summary>
        /// Row executor for a slot not yet unlocked. unlockLv is the level from
        /// GetRightLvBySlotIndex for its one-based slot number, and the row answers no clicks.
        /// </summary>
        public int TYPEFLAG { get { return (int)SLOTTYPE.LOCKEDSLOT; } }

        private int unlockLv;

        public LockedSlotExecutor(int unlockLv)
        {
            this.unlockLv = unlockLv;
        }
        ~LockedSlotExecutor()
        {

        }
        public void Init(Transform mainTrans, Transform headIcon)
        {
            mainTrans.gameObject.SetActive(true);
            headIcon.gameObject.SetActive(true);

            // The label formats unlockLv into the UI50041 string.
            UILabel label = mainTrans.FindChild("Label").GetComponent<UILabel>();
            if (label != null)
            {
                label.text = string.Format(TextManager.GetUIString("UI50041"), unlockLv);
            }

            //隐藏头像
            Transform iconSprite = headIcon.FindChild("HeadIcon");
            if (iconSprite != null)
            {
                iconSprite.gameObject.SetActive(false);
            }
            UISprite iconLock = headIcon.FindChild("LockIcon").GetComponent<UISprite>();
            if (iconLock != null)
            {
                iconLock.gameObject.SetActive(true);
                iconLock.spriteName = "tongyongsuo";
                iconLock.MakePixelPerfect();
            }
            //赠品
            Transform presentTips = headIcon.FindChild("PresentTips");
            if (presentTips)
            {
                presentTips.gameObject.SetActive(false);
            }
            //得赠品
            Transform isPresentTips = headIcon.FindChild("isPresentTips");
            if (isPresentTips)
            {
                isPresentTips.gameObject.SetActive(false);
            }
        }

        public bool OnClick(GameObject sender, System.Object parm)
        {
            // Locked rows never claim a click, so DataListClick always moves past them.
            return false;
        }

        /// <summary>
        /// 空间销毁
        /// </summary>
        public void Dispose()
        {

        }
    };
    #endregion
}
