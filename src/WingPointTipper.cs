/*
 * Maintains the wing red dot from three WingDataManager checks: can activate, can strengthen and
 * can break. Every subscribed event just reruns SetRed_bl_value, which stores the three results in
 * static flags and sets ShowRed if any of them holds. The events are wing view and record
 * delegates, strength level changes and pack updates. ShowRedPointHandle shows the flags on
 * WingPanel's markers when that panel is running and sends the combined value to main view value
 * 12.
 */
using ZenvaLor.Interface;

public class WingPointTipper : RedPointTipper
{
    public static bool isCanActivate = false;
    public static bool isCanStrength = false;
    public static bool isCanCanBreak = false;

    public void Initialize()
    {
        // The handler is assigned before any subscription or initial computation.
        mRedPointSwitch = ShowRedPointHandle;
        WingDataManager ins = Instance.Get<WingDataManager>();
        if (ins != null)
        {
            // Each delegate present on the manager is hooked, and a missing one is skipped.
            if (ins.onViewAddDelegate != null)
            {
                ins.onViewAddDelegate.AppendCalls(on_view_add);
            }
            if (ins.onViewChangeDelegate != null)
            {
                ins.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }
            if (ins.onViewRemoveDelegate != null)
            {
                ins.onViewRemoveDelegate.AppendCalls(on_view_remove);
            }
            if (ins.onRecordAddDelegate != null)
            {
                ins.onRecordAddDelegate.AppendCalls(on_record_add);
            }
            if (ins.onRecordChangeDelegate != null)
            {
                ins.onRecordChangeDelegate.AppendCalls(on_record_object_property_change);
            }
            if (ins.onStrengthLevelChanged != null)
            {
                ins.onStrengthLevelChanged.AppendCalls(OnStrengthLevelChanged);
            }
        }
		PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);

        OnInit();
    }

    private void OnInit()
    {
        SetRed_bl_value();
    }

    private void SetRed_bl_value()
    {
        // All three checks run every time, even after one is true, so each panel marker gets its
        // own value. For example, activate false, strength true and break false give ShowRed true.
        isCanActivate = Instance.Get<WingDataManager>().CheckWingCanActivate();
        isCanStrength = Instance.Get<WingDataManager>().CheckWingCanStrength();
        isCanCanBreak = Instance.Get<WingDataManager>().CheckWingCanBreak();
        if (isCanActivate || isCanStrength || isCanCanBreak)
        {
            ShowRed = true;
        }
        else
        {
            ShowRed = false;
        }
    }

    /// <summary>
    /// 刷新背包
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
	{
		// Only the update type is checked here; no pack view ID is filtered out.
		switch (updataType)
		{
			case UpdataType.ADD:
			case UpdataType.REMOVE:
			case UpdataType.CHANAGE:
				{
                    SetRed_bl_value();
				}
				break;
		}
	}

	public void on_view_add(params object[] args)
	{
        SetRed_bl_value();
    }

    public void on_view_remove(params object[] args)
	{
        SetRed_bl_value();
    }

	public void on_view_object_property_change(params object[] args)
	{
        SetRed_bl_value();
    }

	public void on_record_add(params object[] args)
	{
        SetRed_bl_value();
    }

	public void on_record_object_property_change(params object[] args)
	{
        SetRed_bl_value();
    }

    public void OnStrengthLevelChanged(params object[] args)
    {
        SetRed_bl_value();
    }

    private void ShowRedPointHandle(bool active)
    {
        // When WingPanel isn't running, only the main view value is set.
        WingPanel iView = GUIManager.GetViewRuning<WingPanel>("WingPanel");
        if (iView != null)
        {
            iView.SetRedPoint(WingPanel.WingRedEnumType.CanActivate, isCanActivate);
            iView.SetRedPoint(WingPanel.WingRedEnumType.CanStrength, isCanStrength);
            iView.SetRedPoint(WingPanel.WingRedEnumType.CanBreak, isCanCanBreak);
        }

        MainViewRedPointManager.SetRedValue(12, active, false);
    }

    public override void OnClean()
    {
        WingDataManager ins = Instance.Get<WingDataManager>();
        if (ins != null)
        {
            if (ins.onViewAddDelegate != null)
            {
                ins.onViewAddDelegate.RemoveCalls(on_view_add);
            }
            if (ins.onViewRemoveDelegate != null)
            {
                ins.onViewRemoveDelegate.RemoveCalls(on_view_remove);
            }
            if (ins.onViewChangeDelegate != null)
            {
                ins.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }
            if (ins.onViewAddDelegate != null)
            {
                ins.onRecordAddDelegate.RemoveCalls(on_record_add);
            }
            if (ins.onViewChangeDelegate != null)
            {
                ins.onRecordChangeDelegate.RemoveCalls(on_record_object_property_change);
            }
            if (ins.onStrengthLevelChanged != null)
            {
                ins.onStrengthLevelChanged.RemoveCalls(OnStrengthLevelChanged);
            }
        }
		PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
	}
}
