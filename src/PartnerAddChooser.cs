/*
 * Runs a panel that lists friends who may become partners and sends a request for the one chosen.
 * The constructor finds the grid and both buttons, wires up the grid callbacks, and sets inited
 * only if all of this succeeds; Show, Hide and Dispose do nothing otherwise. Show fills the list
 * and subscribes to partner and friend record changes; an add, remove or clear in either record
 * rebuilds the list. Hide and Dispose unsubscribe. The grid calls OnUpdateDataRow to draw each row
 * and OnSelectGridItem to track the selection the confirm button uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartnerAddChooser : IUiExecutor
{
    private Transform mainTrans = null;
    private UIGrid m_gridView = null;
    private FriendMemRecord m_friendMemRecord = null;
    private PartnerRecord m_partnerRecord = null;

    // button
    private Transform btnConfirm = null;
    private Transform btnReturn = null;

    private UIGridItem selectedTarget = null;
    private bool inited = false;
    private List<object> dataList = null;

    public PartnerAddChooser(Transform mainTrans)
    {
        if (mainTrans == null)
        {
            return;
        }
        this.mainTrans = mainTrans;
        this.inited = InitComponent();
        if (this.inited)
        {
            OnStart();
        }
        else
        {
            LogSystem.LogWarning("init failed");
        }
    }
    /// <summary>
    /// Only drops references and clears the list; unsubscribing from the records still needs Hide
    /// or Dispose.
    /// </summary>
    ~PartnerAddChooser()
    {
        mainTrans = null;
        m_gridView = null;
        btnConfirm = null;
        btnReturn = null;
        selectedTarget = null;
        if (null != dataList)
        {
            dataList.Clear();
        }
    }

    /// <summary>
    /// A missing button fails the init. A missing grid path makes GetComponent throw on null, which
    /// the catch turns into a logged failure.
    /// </summary>
    private bool InitComponent()
    {
        try
        {
            m_gridView = mainTrans.FindChild("ClipPanel/UIGird").GetComponent<UIGrid>();

            if (m_gridView == null)
            {
                return false;
            }

            btnConfirm = mainTrans.FindChild("BtnConfirm");
            if (btnConfirm == null)
            {
                return false;
            }

            btnReturn = mainTrans.FindChild("BtnReturn");
            if (btnReturn == null)
            {
                return false;
            }
        }
        catch (Exception err)
        {
            LogSystem.LogError(err.ToString());
            return false;
        }

        return true;
    }


    private void OnStart()
    {
        m_gridView.enabled = true;
        // 绑定更新回调
        m_gridView.BindCustomCallBack(OnUpdateDataRow);
        m_gridView.SelectItem = OnSelectGridItem;
        m_gridView.StartCustom();
    }

    /// <summary>
    /// Fetched from Instance on first use and cached afterwards.
    /// </summary>
    private FriendMemRecord FriendMemRecordData
    {
        get
        {
            if (m_friendMemRecord == null)
            {
                m_friendMemRecord = Instance.Get<FriendMemRecord>();
            }

            return m_friendMemRecord;
        }
    }

    private PartnerRecord PartnerRecordData
    {
        get
        {
            if (m_partnerRecord == null)
            {
                m_partnerRecord = Instance.Get<PartnerRecord>();
            }

            return m_partnerRecord;
        }
    }

    /// <summary>
    /// Clears the selection, optionally rebuilds the list, subscribes, then selects index 0. With
    /// refresh set to false, the previous list is kept. Each call subscribes again, so every Show
    /// should be paired with a Hide.
    /// </summary>
    public void Show(bool refresh = true)
    {
        if (!inited)
        {
            return;
        }
        mainTrans.gameObject.SetActive(true);
        selectedTarget = null;

        if (refresh)
        {
            RefreshDisplayData();
        }
        PartnerRecordData.RegistCallback(OnPartnerInfoChanged);
        FriendMemRecordData.RegistCallback(OnFriendInfoChanged);

        if (m_gridView != null)
        {
            m_gridView.SetSelect(0);
        }
    }

    public void Hide()
    {
        if (!inited)
        {
            return;
        }
        mainTrans.gameObject.SetActive(false);

        PartnerRecordData.UnRegistCallback(OnPartnerInfoChanged);
        FriendMemRecordData.UnRegistCallback(OnFriendInfoChanged);
    }

    public void Dispose()
    {
        if (!inited)
        {
            return;
        }
        PartnerRecordData.UnRegistCallback(OnPartnerInfoChanged);
        FriendMemRecordData.UnRegistCallback(OnFriendInfoChanged);
    }
    /// <summary>
    /// Confirm sends a request for the current selection, if there is one, then hides the panel.
    /// Both buttons report the click as handled; any other sender returns false.
    /// </summary>
    public bool OnClick(GameObject sender, object param)
    {
        if (sender == btnConfirm.gameObject)
        {
            OnSendPartnerReq();
            Hide();
            return true;
        }
        else if (sender == btnReturn.gameObject)
        {
            Hide();
            return true;
        }

        return false;
    }
    public int TYPEFLAG
    {
        get { return 0; }
    }

    /// <summary>
    /// Rebuilds the list from scratch and resets the selection. A friend is kept only if not
    /// already a partner and at or above the partner unlock level: with an unlock level of 30, a
    /// level-29 friend is left out and a level-30 friend is shown.
    /// </summary>
    private void RefreshDisplayData()
    {
        if (null == dataList)
        {
            dataList = new List<object>();
        }
        dataList.Clear();
        selectedTarget = null;

        List<FriendMemRecord.FriendMemData> friendDataList = FriendMemRecordData.Data;
        if (null != friendDataList && friendDataList.Count > 0)
        {
            int unlockLevel = FunctionUnLockDataManager.GetOpenFunction(FunctionType.HuoBan);
            for (int i = 0; i < friendDataList.Count; ++i)
            {
                if (!PartnerRecordData.ContainsPartnerByUid(friendDataList[i].uid)
                    && friendDataList[i].level >= unlockLevel)
                {
                    dataList.Add(friendDataList[i]);
                }
            }
        }
        m_gridView.AddCustomDataList(dataList);
    }

    private void OnSendPartnerReq()
    {
        // Nothing is sent without a selection. The payload is 1, the friend's name as a wide
        // string, and 1.
        if (selectedTarget != null && selectedTarget.oData != null)
        {
            FriendMemRecord.FriendMemData data = selectedTarget.oData as FriendMemRecord.FriendMemData;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, new object[]{1,WideString.ToWideString(data.name),1});

        }
    }
    #region 数据数据
    /// <summary>
    /// A partner being added or removed can move a friend into or out of the list, so these modes
    /// trigger a rebuild.
    /// </summary>
    private void OnPartnerInfoChanged(RecordMode mode, Record<PartnerRecord.PartnerMemData> teamData,
            PartnerRecord.PartnerMemData item, int row)
    {

        if (this == null)
        {
            return;
        }

        if (mode == RecordMode.ADD || mode == RecordMode.REMOVE || mode == RecordMode.CLEAR)
        {
            RefreshDisplayData();
        }
    }

    private void OnFriendInfoChanged(RecordMode mode, Record<FriendMemRecord.FriendMemData> teamData,
          FriendMemRecord.FriendMemData item, int row)
    {
        if (this == null)
        {
            return;
        }

        if (mode == RecordMode.ADD || mode == RecordMode.REMOVE || mode == RecordMode.CLEAR)
        {
            RefreshDisplayData();
        }
    }
    #endregion

    #region 列表
    /// <summary>
    /// Rows with no data are skipped. Otherwise the name is drawn in white and the head icon is
    /// scaled to 0.6. The highlight is switched off, because the selection is shown only by
    /// OnSelectGridItem.
    /// </summary>
    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.transform == null || item.oData == null)
        {
            return;
        }

        UILabel mName = item.transform.FindChild("LabelName").GetComponent<UILabel>();
        mName.color = new Color(1f, 1f, 1f, 1f);

        FriendMemRecord.FriendMemData data = item.oData as FriendMemRecord.FriendMemData;

        mName.text = data.name;

        UISprite headIcon = item.transform.FindChild("HeadIcon/HeadIcon").GetComponent<UISprite>();

        // The sprite index is job*2-1 when sex is 1 and job*2 otherwise; job 3 gives 5 or 6.
        if (data.sex == 1)
        {
            headIcon.spriteName = UtilTools.StringBuilder("touxiang_job", data.job * 2 - 1);
        }
        else
        {
            headIcon.spriteName = UtilTools.StringBuilder("touxiang_job", data.job * 2);
        }

        headIcon.MakePixelPerfect();

        Vector3 scale = Vector3.zero;
        scale.x = 0.6f;
        scale.y = 0.6f;
        scale.z = 1;
        headIcon.transform.localScale = scale;

        HighLight(item.transform, false);
    }

    /// <summary>
    /// Deselect and inactive events are ignored. Picking the item already selected turns it off;
    /// picking another moves the highlight, so at most one row is lit and held as selectedTarget.
    /// </summary>
    void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }

        UIGridItem currentSelectObj = m_gridView.GetSelectedGridItem();

        if (selectedTarget == currentSelectObj)
        {
            if (currentSelectObj != null)
            {
                HighLight(currentSelectObj.transform, false);
            }
            selectedTarget = null;
        }
        else
        {
            if (selectedTarget != null)
            {
                HighLight(selectedTarget.transform, false);
            }
            selectedTarget = currentSelectObj;
            if (selectedTarget != null)
            {
                HighLight(selectedTarget.transform, true);
            }
        }
    }

    private void HighLight(Transform target, bool bShow)
    {
        if (target != null)
        {
            Transform lightSp = target.FindChild("highLight");

            if (lightSp != null)
            {
                lightSp.gameObject.SetActive(bShow);
            }
        }
    }
    #endregion

}
