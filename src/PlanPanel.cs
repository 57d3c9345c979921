/*
 * Lists the recoverable open-server activity days. OnShow registers for the recoup reply and sends
 * the request; OnRecoupList parses the rows into the static mRecoupList and fills the grid;
 * OnUpdateDataRow draws each row. The buttons hand an index and a mode to GetRecoupPanel through
 * its static fields before showing it. OnDestroy unregisters the callback, but mRecoupList keeps
 * its last value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 开服活动：可找回的活动奖励列表 (OpenRecoupData)，GetRecoupPanel按序号读取。
/// It asks for the days (CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL, GvgRecoup), the server's recoup
/// message (SERVER_CUSTOMMSG_OPEN_SERVER_RECOUP) lists them; a day's free or paid button opens
/// GetRecoupPanel on it (modes 4, 5), the all buttons on every recoverable day (modes 6, 7).
/// </summary>
public class PlanPanel : IView
{
    GameObject mClose;
    GameObject mFreeAll;
    GameObject mBuyAll;
    UIGrid mGrid;

    public PlanPanel()
        : base("PlanPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
        mFreeAll = GetChild("FreeAllBtn");
        mBuyAll = GetChild("BuyAllBtn");
        mGrid = GetChild<UIGrid>("Grid");
        mGrid.BindCustomCallBack(OnUpdateDataRow);
        mGrid.fnonClickSubItem = ClickSubItem;
        mGrid.StartCustom();
    }

    public override void OnShow()
    {
        base.OnShow();
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_OPEN_SERVER_RECOUP, OnRecoupList);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL, (int)Detail.GvgRecoup);
    }

    public override void OnDestroy()
    {
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_OPEN_SERVER_RECOUP, OnRecoupList);
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
        else if (sender == mFreeAll || sender == mBuyAll)
        {
            // The all buttons pass index 0, with mode 6 for free and 7 for paid.
            OpenRecoup(0, sender == mFreeAll ? 6 : 7);
        }
    }

    //一天: 天数, 状态, 花费, 经验, 银两, 声望, 贡献, 武器
    void OnRecoupList(SysUtils.VarList args)
    {
        // Slot 2 holds the day count. Each day then takes eight slots, with exp and money read as
        // 64-bit values. For 2 days, the reads cover slots 3 to 18.
        int index = 2;
        int count = args.GetInt(index++);
        // A new list replaces the old days on every reply. A count of 0 empties both the grid and
        // mRecoupList, and OpenRecoup then does nothing.
        mRecoupList = new List<object>();
        for (int i = 0; i < count; i++)
        {
            OpenRecoupData data = new OpenRecoupData();
            data.daynum = args.GetInt(index++);
            data.state = args.GetInt(index++);
            data.costMoney = args.GetInt(index++);
            data.exp = args.GetInt64(index++);
            data.money = args.GetInt64(index++);
            data.exploit = args.GetInt(index++);
            data.donate = args.GetInt(index++);
            data.weapons = args.GetInt(index++);
            mRecoupList.Add(data);
        }
        mGrid.UpdateCustomDataList(mRecoupList);
    }

    //mScripts: 天数, 花费, 经验, 银两, 声望, 贡献, 武器, 免费找回, 元宝找回
    void OnUpdateDataRow(UIGridItem item)
    {
        OpenRecoupData data = item.oData as OpenRecoupData;
        if (data == null || item.mScripts == null)
        {
            return;
        }
        ((UILabel)item.mScripts[0]).text = data.daynum.ToString();
        ((UILabel)item.mScripts[1]).text = data.costMoney.ToString();
        // exploit, donate and weapons widen to long, so one loop formats all five values through
        // ConvertNumber into labels 2 to 6. Both buttons that follow are enabled only when state
        // is 3.
        long[] awards = { data.exp, data.money, data.exploit, data.donate, data.weapons };
        for (int i = 0; i < awards.Length; i++)
        {
            ((UILabel)item.mScripts[2 + i]).text = UtilTools.ConvertNumber(awards[i]);
        }
        ((UIButton)item.mScripts[7]).isEnabled = data.state == 3;
        ((UIButton)item.mScripts[8]).isEnabled = data.state == 3;
    }

    void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        // Any sub-item not named FreeBtn counts as the paid button, mode 5.
        OpenRecoup(item.GetIndex(), subItem.name == "FreeBtn" ? 4 : 5);
    }

    void OpenRecoup(int index, int getType)
    {
        // Returns early before any list has arrived, when the list is empty, or while a
        // GetRecoupPanel is open. This way a second click cannot overwrite the static fields of
        // the panel already shown.
        if (mRecoupList == null || mRecoupList.Count == 0 || GUIManager.HasView<GetRecoupPanel>())
        {
            return;
        }
        GetRecoupPanel.m_index = index;
        GetRecoupPanel.m_getType = getType;
        GUIManager.ShowView<GetRecoupPanel>();
    }

    /// <summary>
    /// 开服活动子消息 (CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL)
    /// </summary>
    public enum Detail
    {
        GvgRecoup = 1,
    }

    /// <summary>
    /// It is static so GetRecoupPanel can read the days by index. It outlives this panel and is
    /// only replaced by the next reply.
    /// </summary>
    public static List<object> mRecoupList = null;
}
