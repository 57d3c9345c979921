/*
 * Shows one of two sub-panels inside a single prefab: a choose panel when the data manager holds
 * no fly-up data, otherwise the main fly-up panel. The constructor builds both panels and hooks
 * this object into the manager's record add, remove and change callbacks. Those callbacks are
 * routed by record name to switch tabs or to refresh one part of the main panel. A separate
 * registry maps server message codes to callbacks, which ParseArgs dispatches. Dispose undoes the
 * hooks, disposes the panels and empties the registry.
 */
using UnityEngine;
using System.Collections.Generic;
using SysUtils;

public class WingFlyUpExecutor : IWingPanelTab
{
    private GameObject m_prefab;
    private WingInfoVo m_CurWingInfo;
    private WingFlyUpDataMgr m_WingFlyUpDataMgr;
    /// <summary>
    /// Sub-panels keyed by sub-tab. Every loop in this class walks the dictionary's mList as its
    /// list of keys.
    /// </summary>
    private DictionaryEx<WingTool.SubTabKey, IWingPanelTab> m_DicWingFlyUpWnd = new DictionaryEx<WingTool.SubTabKey, IWingPanelTab>();
    /// <summary>
    /// Callbacks per server message code, filled by RegisterServerMsg and read by ParseArgs.
    /// </summary>
    private DictionaryEx<WingS2CMessage, List<MsgAction>> m_DicExServerMsg = new DictionaryEx<WingS2CMessage, List<MsgAction>>();
    public delegate void MsgAction(VarList args);
    /// <summary>
    /// The prefab must contain children named WingChoose and WingFlyUpMain, because OnStart looks
    /// them up right away.
    /// </summary>
    public WingFlyUpExecutor(GameObject propTrans)
    {
        m_prefab = propTrans;
        OnStart();
    }

    /// <summary>
    /// Fetches the manager from Instance.Get the first time it is read and reuses the cached
    /// reference after that.
    /// </summary>
    private WingFlyUpDataMgr InstWingflyDataMgr
    {
        get
        {
            if (m_WingFlyUpDataMgr != null)
            {
                return m_WingFlyUpDataMgr;
            }
            m_WingFlyUpDataMgr = Instance.Get<WingFlyUpDataMgr>();
            return m_WingFlyUpDataMgr;
        }
    }
    void OnStart()
    {
        var tmpChoose = IView.GetChild("WingChoose", m_prefab);
        m_DicWingFlyUpWnd[WingTool.SubTabKey.WingChoose] = new WingChoosePanel(tmpChoose, this);
        var tmpMain = IView.GetChild("WingFlyUpMain", m_prefab);
        m_DicWingFlyUpWnd[WingTool.SubTabKey.WingFlyUpMain] = new WingFlyUpMain(tmpMain, this);

        // Each hook is added only if the manager's delegate already exists when this object is
        // built. A delegate that is null at that moment is never subscribed later.
        if (InstWingflyDataMgr.onRecordAddDelegate != null)
        {
            InstWingflyDataMgr.onRecordAddDelegate.AppendCalls(on_record_add);
        }
        if (InstWingflyDataMgr.onRecordRemoveDelegate != null)
        {
            InstWingflyDataMgr.onRecordRemoveDelegate.AppendCalls(on_record_remove);
        }
        if (InstWingflyDataMgr.onRecordChangeDelegate != null)
        {
            InstWingflyDataMgr.onRecordChangeDelegate.AppendCalls(on_record_object_property_change);
        }
    }
    /// <summary>
    /// args[0] must be the record name as a string. Other record names are ignored. For the key
    /// record, an empty data list selects the choose panel; otherwise the main panel is shown and
    /// its wing data is refreshed.
    /// </summary>
    public void on_record_add(params object[] args)
    {
        string str_record = (string)args[0];
        if (str_record == "wingid_key_info_rec")
        {
            if (InstWingflyDataMgr.GetWingFlyData().Count <= 0)
            {
                RefreshSubTab(WingTool.SubTabKey.WingChoose);
            }
            else
            {
                RefreshSubTab(WingTool.SubTabKey.WingFlyUpMain);
                RefreshWingData();
            }
        }
        else if (str_record == "wingid_value_info_rec")
        {
            RefreshFlyUpPropData();
        }
        else if (str_record == "wingid_stamp_info_rec")
        {
            RefreshYuYinPropData();
        }
    }
    /// <summary>
    /// A removal only refreshes data and never switches tabs, even if the key record ends up empty.
    /// </summary>
    public void on_record_remove(params object[] args)
    {
        string str_record = (string)args[0];
        if (str_record == "wingid_key_info_rec")
        {
            RefreshWingData();
        }
        else if (str_record == "wingid_value_info_rec")
        {
            RefreshFlyUpPropData();
        }
        else if (str_record == "wingid_stamp_info_rec")
        {
            RefreshYuYinPropData();
        }
    }
    /// <summary>
    /// Any change to the key record forces the main panel, whatever tab was shown before.
    /// </summary>
    public void on_record_object_property_change(params object[] args)
    {
        string str_record = (string)args[0];
        if (str_record == "wingid_key_info_rec")
        {
            RefreshSubTab(WingTool.SubTabKey.WingFlyUpMain);
            RefreshWingData();
        }
        else if (str_record == "wingid_value_info_rec")
        {
            RefreshFlyUpPropData();
        }
        else if (str_record == "wingid_stamp_info_rec")
        {
            RefreshYuYinPropData();
        }
    }
    /// <summary>
    /// Forwards the click to every sub-panel, so each panel must ignore senders that are not its
    /// own.
    /// </summary>
    public void OnClick(GameObject sender, object param)
    {
        for (int i = 0; i < m_DicWingFlyUpWnd.mList.Count; i++)
        {
            m_DicWingFlyUpWnd[m_DicWingFlyUpWnd.mList[i]].OnClick(sender, param);
        }
    }

   /// <summary>
   /// Refreshes the panel whose key matches and hides all the others, so at most one panel stays
   /// visible. If no panel has this key, all of them are hidden. m_CurWingInfo is still null if a
   /// record callback arrives before Refresh has been called.
   /// </summary>
   public void RefreshSubTab(WingTool.SubTabKey key)
    {
        for (int i = 0; i < m_DicWingFlyUpWnd.mList.Count; i++)
        {
            if (key == m_DicWingFlyUpWnd.mList[i])
            {
                m_DicWingFlyUpWnd[key].Refresh(m_CurWingInfo);
            }
            else
            {
                m_DicWingFlyUpWnd[m_DicWingFlyUpWnd.mList[i]].JustHide();
            }
        }
    }

    /// <summary>
    /// The wing info is stored before RefreshSubTab so that the chosen panel receives the new
    /// value.
    /// </summary>
    public void Refresh(WingInfoVo wingInfoVo)
    {
        if (m_prefab != null && !m_prefab.activeInHierarchy)
        {
            m_prefab.gameObject.SetActive(true);
        }
        m_CurWingInfo = wingInfoVo;
        if (Instance.Get<WingFlyUpDataMgr>().GetWingFlyData().Count <= 0)
        {
            RefreshSubTab(WingTool.SubTabKey.WingChoose);
            return;
        }
        RefreshSubTab(WingTool.SubTabKey.WingFlyUpMain);
    }
    /// <summary>
    /// The as-cast yields null if the entry is not a WingFlyUpMain, and the refresh is then
    /// skipped.
    /// </summary>
    private void RefreshWingData()
    {
        WingFlyUpMain upWnd = m_DicWingFlyUpWnd[WingTool.SubTabKey.WingFlyUpMain] as WingFlyUpMain;
        if (upWnd != null)
        {
            upWnd.RefreshWingData();
        }
    }
    private void RefreshFlyUpPropData()
    {
        WingFlyUpMain upWnd = m_DicWingFlyUpWnd[WingTool.SubTabKey.WingFlyUpMain] as WingFlyUpMain;
        if (upWnd != null)
        {
            upWnd.RefreshFlyUpPropData();
        }
    }
    private void RefreshYuYinPropData() {
        WingFlyUpMain upWnd = m_DicWingFlyUpWnd[WingTool.SubTabKey.WingFlyUpMain] as WingFlyUpMain;
        if (upWnd != null)
        {
            upWnd.RefreshYuYinPropData();
        }
    }

    /// <summary>
    /// The command code is read at index 2, and indices 0 and 1 are not used here. For example, a
    /// list whose entry 2 is a registered code calls every callback for that code with the same
    /// full list.
    /// </summary>
    public void ParseArgs(VarList args)
    {
        int nIndex = 2;
        int nCmd = 0;
        nCmd = args.GetInt(nIndex++);

        // Any int casts to the enum, so a code with no registration simply dispatches nothing.
        WingS2CMessage eWingS2CMsg = (WingS2CMessage)nCmd;

        if (m_DicExServerMsg.ContainsKey(eWingS2CMsg))
        {
            List<MsgAction> DicExServerMsgVal = m_DicExServerMsg[eWingS2CMsg];

            if (DicExServerMsgVal != null)
            {
                for (int i = 0; i < DicExServerMsgVal.Count; i++)
                {
                    if (DicExServerMsgVal[i] != null)
                    {
                        DicExServerMsgVal[i](args);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The first registration for a code creates its list. Registering the same delegate again for
    /// that code adds nothing.
    /// </summary>
    public void RegisterServerMsg(WingS2CMessage eWingS2CMsg, MsgAction callback)
    {
        if (!m_DicExServerMsg.ContainsKey(eWingS2CMsg))
        {
            List<MsgAction> nTmpCallBack = new List<MsgAction>();
            nTmpCallBack.Add(callback);
            m_DicExServerMsg.Add(eWingS2CMsg, nTmpCallBack);
        }
        else
        {
            List<MsgAction> tmpCallBack = m_DicExServerMsg[eWingS2CMsg];
            if (tmpCallBack != null)
            {
                if (!tmpCallBack.Contains(callback))
                {
                    tmpCallBack.Add(callback);
                }
            }
        }
    }
    /// <summary>
    /// Removes the callback if present. The list stays in the dictionary even after it becomes
    /// empty.
    /// </summary>
    public void UnRegisterServerMsg(WingS2CMessage eWingS2CMsg, MsgAction callback)
    {
        if (m_DicExServerMsg.ContainsKey(eWingS2CMsg))
        {
            List<MsgAction> tmpCallBack = m_DicExServerMsg[eWingS2CMsg];
            if (tmpCallBack != null)
            {
                if (tmpCallBack.Contains(callback))
                {
                    tmpCallBack.Remove(callback);
                }
            }
        }
    }


    public WingTool.WingTabKey GetTabType
    {
        get
        {
            return WingTool.WingTabKey.FlyUp;
        }
    }
    public WingTool.SubTabKey GetSubTabType
    {
        get
        {
            return WingTool.SubTabKey.WingFlyUp;
        }
    }

    /// <summary>
    /// Hides the root prefab first, then tells each sub-panel to hide.
    /// </summary>
    public void JustHide()
    {
        if (m_prefab != null)
        {
            if (m_prefab.gameObject.activeInHierarchy)
            {
                m_prefab.SetActive(false);
            }
        }

        for (int i = 0; i < m_DicWingFlyUpWnd.mList.Count; i++)
        {
            m_DicWingFlyUpWnd[m_DicWingFlyUpWnd.mList[i]].JustHide();
        }
    }
    /// <summary>
    /// Only unsubscribes hooks whose delegates are non-null now, mirroring OnStart.
    /// </summary>
    public void Dispose()
    {
        if (InstWingflyDataMgr.onRecordAddDelegate != null)
        {
            InstWingflyDataMgr.onRecordAddDelegate.RemoveCalls(on_record_add);
        }
        if (InstWingflyDataMgr.onRecordRemoveDelegate != null)
        {
            InstWingflyDataMgr.onRecordRemoveDelegate.RemoveCalls(on_record_remove);
        }
        if (InstWingflyDataMgr.onRecordChangeDelegate != null)
        {
            InstWingflyDataMgr.onRecordChangeDelegate.RemoveCalls(on_record_object_property_change);
        }
        for (int i = 0; i < m_DicWingFlyUpWnd.Count; i++)
        {
            m_DicWingFlyUpWnd[m_DicWingFlyUpWnd.mList[i]].Dispose();
        }

        // After this, ParseArgs finds no registrations, so server messages are no longer
        // dispatched.
        m_DicExServerMsg.Clear();
    }


}
