/*
 * Shows the divinity-activation red dot when any legend god that is not yet activated has enough
 * of its activation item in the player's package. Initialize connects the dot, subscribes to
 * package updates and to the god custom message, then does a first refresh. Add, remove or change
 * updates on the main package and god activation messages each trigger a full rescan. OnClean
 * removes both subscriptions.
 */
using ZenvaLor.Interface;

public class GodPointTipper : RedPointTipper
{
    DictionaryEx<string, LegendGodInfo> mLegendGodInfoDic;

    public GodPointTipper()
    {
    }

    public void Initialize()
    {
        mRedPointSwitch = ShowRedPointHandle;

        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);

        CustomSystem.RegistCustomCallback((int)OperateCustom.CUSTOM_OPERATE_TYPE_GOD_MSG, OnGodListen);

        OnInit();
    }

    void OnInit()
    {
        LegendGodDataManager ldm = Instance.Get<LegendGodDataManager>();
        if (ldm != null)
        {
            // If the manager is missing, the dictionary stays null and RefreshGodRed turns the dot
            // off.
            mLegendGodInfoDic = ldm.mLegendGodViewInfo;
        }

        RefreshGodRed();
    }

    void RefreshGodRed()
    {
        if (mLegendGodInfoDic != null)
        {
            // Stops at the first qualifying god. A god needing 5 items with 5 owned lights the
            // dot, because the test is own >= needed.
            foreach (var item in mLegendGodInfoDic)
            {
                LegendGodInfo info = item.Value;
                if (!info.mIsAct)
                {
                    int own = PackageDataManager.Instance.GetItemCountByItemId(info.mActiveItemId);
                    int needed = info.mActiveItemNums;
                    if (own >= needed)
                    {
                        ShowRed = true;
                        return;
                    }
                }
            }
        }
        // Reached only when no unactivated god qualifies or there is no god data.
        ShowRed = false;
    }

    void ShowRedPointHandle(bool active)
    {
        MainViewRedPointManager.SetRedValue(MainViewRedPointType.DivinityActive, active);
    }

    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        if (sPackViewID == (int)CacheFile.Barrack)//主背包最常更改
        {
            switch (updataType)
            {
                case UpdataType.ADD:
                case UpdataType.REMOVE:
                case UpdataType.CHANAGE:
                    RefreshGodRed();
                    break;
            }
        }
    }

    public override void OnClean()
    {
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);

        CustomSystem.UnRegistCustomCallback((int)OperateCustom.CUSTOM_OPERATE_TYPE_GOD_MSG, OnGodListen);
    }

    void OnGodListen(SysUtils.VarList args)
    {
        // Reading starts at position 2 of the message list, and the value found there is taken as
        // the god message subtype.
        int index = 2;
        int head = args.GetInt(index++);
        LegendGodTool.LegendGodMsg msg = (LegendGodTool.LegendGodMsg)head;
        switch (msg)
        {
            // Only activation messages trigger a rescan; all other subtypes are ignored.
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_ACTIVATE:
                RefreshGodRed();
                break;

            default:
                break;
        }
    }

}
