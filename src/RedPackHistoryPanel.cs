/*
 * Shows a pop-up list of red-pack history entries and lets the player claim one from it. OnShow
 * receives a list of RedPackPanel.RedPackHistoryInfo, sorts it with IsShowRoleCreate and loads it
 * into a custom grid. The grid then calls OnGridChange to fill each row and OnSelectItem when a
 * row is picked, which sends a get-red-packet request built from that entry. OnHide empties the
 * grid, so each showing rebuilds it from the list passed in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RedPackHistoryPanel : IView
{
    UIGrid mgrid;
    UIButton mclose;

    public RedPackHistoryPanel()
        : base("RedPackHistoryPanel")
    {
        uiFlag = UIFLAG.BACK;
        isPop = true;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("UIFrame/CloseButton");
        mgrid = GetChild<UIGrid>("scrollView/grid");
        mgrid.enabled = true;
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.SelectItem = OnSelectItem;
        mgrid.StartCustom();
    }

    void OnSelectItem(int iSelect, bool active, bool select)
    {
        // Only a row that is both active and selected sends a request; other selection changes are
        // ignored.
        if (active && select)
        {
            UIGridItem item = mgrid.GetSelectedGridItem();
            if (item != null)
            {
                RedPackPanel.RedPackHistoryInfo info = item.oData as RedPackPanel.RedPackHistoryInfo;
                int cmd = (int)RedPackPanel.CSRedPacketModuleMsg.CS_RED_PACKET_MODULE_get_red_packet;
                // After the command id, the request fields follow the chosen entry: name as a wide
                // string, nation, type, time and uid.
                GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_RED_PACKET_MODULE
                , new object[] {
                    cmd,
                    WideString.ToWideString(info.packName),
                    info.packNation,
                    info.packType,
                    info.packTime,
                    info.uid});
            }
        }
    }

    void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;

        RedPackPanel.RedPackHistoryInfo data = item.oData as RedPackPanel.RedPackHistoryInfo;
        int index = 0;
        // The row prefab's scripts are read by position: the first is the name-and-nation label
        // and the second the count label.
        UILabel lb_nameAndNati = item.mScripts[index++] as UILabel;
        UILabel lb_curTotal = item.mScripts[index++] as UILabel;
        lb_nameAndNati.text = TextManager.GetString("UI50118", new object[] { data.packName, NationData.GetNationName( data.packNation )});
        // Shows packTotal minus packNum over packTotal, so packTotal 10 and packNum 3 give "7/10".
        lb_curTotal.text = UtilTools.StringBuilder(data.packTotal - data.packNum, "/", data.packTotal);
    }

    public override void OnDestroy()
    {
        mgrid = null;
        mclose = null;
        base.OnDestroy();
    }

    public override void OnShow(System.Object args)
    {
        base.OnShow();

        List<RedPackPanel.RedPackHistoryInfo> list = args as List<RedPackPanel.RedPackHistoryInfo>;
        if (list != null)
        {
            // Entries are sorted newest first. Entries whose time is zero are placed before the
            // rest.
            list.Sort(IsShowRoleCreate);
            mgrid.ClearCustomGrid();
            for (int i = 0; i < list.Count; i++)
            {
                mgrid.AddCustomData(list[i]);
            }
            mgrid.UpdateCustomView();
        }
    }

    /// <summary>
    /// Comparison for List.Sort: times 300, 0 and 500 end up ordered 0, 500, 300. Entries with
    /// equal times compare as 0, so their relative order is not fixed.
    /// </summary>
    int IsShowRoleCreate(RedPackPanel.RedPackHistoryInfo x, RedPackPanel.RedPackHistoryInfo y)
    {
        if (x.packTime != 0 && y.packTime != 0)
        {
            if (x.packTime > y.packTime)
                return -1;
            if (x.packTime < y.packTime)
                return 1;

            return 0;
        }

        if (x.packTime == 0 && y.packTime == 0)
            return 0;
        if (x.packTime == 0)
            return -1;
        return 1;
    }

    public override void OnHide()
    {
        base.OnHide();
        if (mgrid != null)
        {
            mgrid.ClearCustomGrid();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose.gameObject == sender)
        {
            this.Hiding();
        }
    }

    public class RoleInfo
    {
        public int CreateTime;
    }
}
