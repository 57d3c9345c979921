/*
 * Start reaches Wait on either path: an open panel is handed the new data through OnCallStart;
 * otherwise the panel is shown with it and OnShow passes it on. Wait sets the visuals and starts a
 * countdown under the single timer name shared with End and OnDestroy. When the count reaches
 * zero, OnCount takes the callback, clears the data, calls End to remove the timer and view, and
 * only then runs the callback.
 */
using UnityEngine;

/// <summary>
/// Waiting screen over everything, taking all input: while connecting (TYPE_TIPS_CONNECT), or a
/// tip that must be read (TYPE_TIPS_MODAL, its text in label Tip). End takes it away; if it runs
/// out its seconds first, it goes and the callback given to Start runs.
/// </summary>
public class SystemWaitPanel : IView
{
    public enum PANEL_TYPE
    {
        TYPE_TIPS_CONNECT,
        TYPE_TIPS_MODAL,
    }

    private const string TimerName = "SystemWaitPanel";

    private class WaitData
    {
        public int iSecond;
        public PANEL_TYPE type;
        public string strTip;
        public System.Action onTimeOut;
    }

    private UILabel mTip;
    private GameObject mConnect;
    private WaitData mData;

    public SystemWaitPanel() : base("SystemWaitPanel")
    {
        isPop = true;
        isBgReceiveEvent = true;
        isSound = false;
        uiFlag = 5;
    }

    public static void Start(int iSecond, PANEL_TYPE type, string strTip = "", System.Action onTimeOut = null)
    {
        WaitData data = new WaitData();
        data.iSecond = iSecond;
        data.type = type;
        data.strTip = strTip;
        data.onTimeOut = onTimeOut;
        if (GUIManager.HasView<SystemWaitPanel>())
        {
            GUIManager.CallViewFunc<SystemWaitPanel>(OnCallStart, data);
        }
        else
        {
            GUIManager.ShowView<SystemWaitPanel>(data);
        }
    }

    public static void End()
    {
        TimerManager.DestroyTimer(TimerName);
        if (GUIManager.HasView<SystemWaitPanel>())
        {
            GUIManager.DestroyView<SystemWaitPanel>();
        }
    }

    private static void OnCallStart(IView view, params object[] args)
    {
        SystemWaitPanel panel = view as SystemWaitPanel;
        // Only a single argument is accepted; anything else leaves the panel as it was.
        if (panel != null && args != null && args.Length == 1)
        {
            panel.Wait(args[0] as WaitData);
        }
    }

    public override void OnStart()
    {
        mTip = GetChild<UILabel>("Tip");
        mConnect = GetChild("Connect");
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        Wait(arge as WaitData);
    }

    private void Wait(WaitData data)
    {
        mData = data;
        // Null data starts no countdown and changes none of the visuals.
        if (mData == null)
        {
            return;
        }
        bool modal = mData.type == PANEL_TYPE.TYPE_TIPS_MODAL;
        if (mConnect != null)
        {
            // The connect indicator shows only for TYPE_TIPS_CONNECT.
            mConnect.SetActive(!modal);
        }
        if (mTip != null)
        {
            mTip.text = mData.strTip ?? string.Empty;
        }
        TimerManager.AddTimerCount(TimerName, mData.iSecond, OnCount);
    }

    private void OnCount(int count, params object[] args)
    {
        // Ticks above zero do nothing; only the final tick ends the wait.
        if (count > 0)
        {
            return;
        }
        // The callback is taken before End, since End destroys the view and OnDestroy clears
        // mData.
        System.Action onTimeOut = mData != null ? mData.onTimeOut : null;
        mData = null;
        End();
        if (onTimeOut != null)
        {
            onTimeOut();
        }
    }

    public override void OnDestroy()
    {
        TimerManager.DestroyTimer(TimerName);
        mTip = null;
        mConnect = null;
        mData = null;
        base.OnDestroy();
    }
}
