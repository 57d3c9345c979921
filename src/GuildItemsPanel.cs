/*
 * Shows a grid of guild bonus entries fetched from the server and lets the player claim one by
 * clicking its row. Showing the panel registers a handler for custom message 453 and sends a
 * request with argument 0; hiding it unregisters the handler. Replies are dispatched by
 * sub-message. A list reply rebuilds redpackLists with entries not marked received first and
 * received ones after, each group ordered by id. A claim reply changes one entry's state, re-sorts
 * the list and refreshes the grid, whose per-row callback fills two labels and wires the row click
 * that sends the claim.
 */
using SysUtils;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
/// <summary>
/// 公会红包面板
/// </summary>
public class GuildItemsPanel : IView {
    public enum CLIENT_SUB_MSG
    {
        CS_GUILD_GET_LIST = 0,
        CS_GUILD_BONUS_GET_LIST = 0x01
    }

    /// <summary>
    /// Read from index 2 of a server reply; SC_GUILD_BONUS_GET_GIFT implicitly takes the value 1.
    /// </summary>
    public enum SERVER_SUB_MSG
    {
        SC_GUILD_BONUS_LIST = 0,
        SC_GUILD_BONUS_GET_GIFT,    //领取结果
    }

    /// <summary>
    /// One list entry, filled field by field in the order the reply carries them.
    /// </summary>
    private class GuildRedPack
    {
        public int redpackId;
        public string roleName;
        public string itemId;
        public int surplusNum;
        /// <summary>
        /// Cast straight from the reply integer; only Recived is grouped apart, so Empty and
        /// NotRecive entries share the unreceived group.
        /// </summary>
        public State isState;

        public enum State
        {
            NotRecive = 0,
            Recived,
            Empty,
        }
    }

    /// <summary>
    /// Custom-mode grid whose rows are bound to redpackLists items and filled through OnGridChange.
    /// </summary>
    UIGrid mGrid;

    UIButton mclose;

    /// <summary>
    /// Holds GuildRedPack instances typed as object because the grid's custom data list takes
    /// objects; its order is the display order.
    /// </summary>
    List<object> redpackLists;

    public GuildItemsPanel() : base("GuildItemsPanel") { }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        mGrid = GetChild<UIGrid>("RoleView/Grid");
        mGrid.enabled = true;
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.StartCustom();
    }

    public override void OnShow()
    {
        base.OnShow();
        // A fresh list on each show, so entries from an earlier show are gone before the new reply
        // arrives.
        redpackLists = new List<object>();
        // Registered here and removed in OnHide, so replies are handled only between show and
        // hide.
        CustomSystem.RegistCustomCallback(453, OnReciveInfos);
        // Argument 0 asks for the list; the answer arrives later through OnReciveInfos.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BONUS, 0);
    }

    /// <summary>
    /// 处理服务端返回消息
    /// </summary>
    /// <param name="args"></param>
    private void OnReciveInfos(VarList args)
    {
        // The sub-message sits at index 2; the elements before it are not read here.
        int p = 2;
        var subMsg = (SERVER_SUB_MSG)args.GetInt(p++);
        if (subMsg == SERVER_SUB_MSG.SC_GUILD_BONUS_LIST)
        {
            // p already points past the sub-message, so each parser starts at its payload.
            OnResolveGuildList(args, p);
        }
        else if (subMsg == SERVER_SUB_MSG.SC_GUILD_BONUS_GET_GIFT)
        {
            OnResolveGetGiftResult(args, p);
        }
    }

    /// <summary>
    /// 解析服务端信息
    /// </summary>
    private void OnResolveGuildList(VarList args, int p)
    {
        GuildRedPack recevieRedPack;
        // The payload is a count followed by five values per entry: id, role name, item id,
        // remaining count, state.
        int listSize = args.GetInt(p++);
        // Clearing both the list and the grid first keeps a resent list from doubling the rows.
        redpackLists.Clear();
        mGrid.ClearCustomGrid();

        var listUnReceive = new List<object>();
        var listReceive = new List<object>();

        for (int i = 0; i < listSize; ++i)
        {
            recevieRedPack = new GuildRedPack();
            recevieRedPack.redpackId = args.GetInt(p++);
            recevieRedPack.roleName = args.GetWideStr(p++);
            recevieRedPack.itemId = args.GetString(p++);
            recevieRedPack.surplusNum = args.GetInt(p++);
            recevieRedPack.isState = (GuildRedPack.State)args.GetInt(p++);
            // Example: ids 7, 3, 5 with states 0, 1, 2 give unreceived [5, 7] and received [3],
            // shown as 5, 7, 3.
            if (recevieRedPack.isState == GuildRedPack.State.Recived)
            {
                listReceive.Add(recevieRedPack);
            }
            else
            {
                listUnReceive.Add(recevieRedPack);
            }
        }
        listReceive.Sort(RedPackCompareId);
        listUnReceive.Sort(RedPackCompareId);
        // Unreceived entries go first so claimable ones sit at the top.
        redpackLists.AddRange(listUnReceive);
        redpackLists.AddRange(listReceive);
        mGrid.AddCustomDataList(redpackLists);
        mGrid.UpdateCustomView();
    }

    /// <summary>
    /// 公会红包比较
    /// </summary>
    int RedPackCompareId(object x, object y)
    {
        GuildRedPack A = x as GuildRedPack;
        GuildRedPack B = y as GuildRedPack;

        if (A.redpackId < B.redpackId)
        {
            return -1;
        }
        else if (A.redpackId > B.redpackId)
        {
            return 1;
        }
        else
            return 0;
    }

    /// <summary>
    /// 公会红包比较
    /// </summary>
    int RedPackCompare(object x, object y)
    {
        GuildRedPack A = x as GuildRedPack;
        GuildRedPack B = y as GuildRedPack;

        bool aRecived = A != null && A.isState == GuildRedPack.State.Recived;
        bool bRecived = B != null && B.isState == GuildRedPack.State.Recived;
        if (aRecived != bRecived)
        {
            return aRecived ? 1 : -1;
        }
        else
            return RedPackCompareId(x, y);
    }

    /// <summary>
    /// 解析领取红包返回值
    /// </summary>
    private void OnResolveGetGiftResult(VarList args, int p)
    {
        // 1 means claimed and is followed by the id and an item string; 2 means none left and is
        // followed by the id only; other values change nothing.
        int type = args.GetInt(p++);
        //成功领取红包
        if (type == 1)
        {
            int redPackId = args.GetInt(p++);
            string itemId = args.GetString(p++);
            GuildRedPack recevieRedPack = GetRedPackById(redPackId);
            recevieRedPack.isState = GuildRedPack.State.Recived;
            mGrid.ClearCustomGrid();
            // Re-sorting with RedPackCompare moves the newly received entry into the bottom group
            // before the grid is rebuilt.
            redpackLists.Sort(RedPackCompare);
            mGrid.AddCustomDataList(redpackLists);
            mGrid.UpdateCustomView();

            // The item string becomes a map of item key to amount, which OnShowSystemPrompt turns
            // into the prompt.
            Dictionary<string, int> dict = UtilTools.FormatKeyNumberDot2(itemId);
            OnShowSystemPrompt(dict);
        }
        else if(type == 2)
        {
            //该红包已领取完毕
            int redPackId = args.GetInt(p++);
            GuildRedPack recevieRedPack = GetRedPackById(redPackId);
            // Empty entries stay in the unreceived group under RedPackCompare and only their
            // status label changes.
            recevieRedPack.isState = GuildRedPack.State.Empty;
            mGrid.ClearCustomGrid();
            redpackLists.Sort(RedPackCompare);
            mGrid.AddCustomDataList(redpackLists);
            mGrid.UpdateCustomView();
        }
    }

    /// <summary>
    /// 获得红包系统提示
    /// </summary>
    private void OnShowSystemPrompt(Dictionary<string, int> dict)
    {
        string prompt = string.Empty;
        string itemName = string.Empty;

        StringBuilder sb = new StringBuilder();
        foreach (var kvp in dict)
        {
            itemName = TextManager.GetNameString(kvp.Key);
            sb.Append(TextManager.GetString("UI20506", itemName, kvp.Value));
        }
        prompt = sb.ToString();
        prompt = prompt.Remove(prompt.Length - 1);
        SystemText.ShowNoneSystemText(prompt);
    }

    /// <summary>
    /// 根据Id获取红包
    /// </summary>
    GuildRedPack GetRedPackById(int rId)
    {
        for (int i = 0; i < redpackLists.Count; i++)
        {
            var recevieRedPack = redpackLists[i] as GuildRedPack;
            if (recevieRedPack != null && recevieRedPack.redpackId == rId)
            {
                return recevieRedPack;
            }
        }
        return null;
    }

    /// <summary>
    /// Each row holds two labels in mScripts order: the first gets role name and item, the second a
    /// status text picked by state.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        var data = item.oData as GuildRedPack;

        int p = 0;
        UILabel label1 = item.mScripts[p++] as UILabel;
        UILabel label2 = item.mScripts[p++] as UILabel;
        // Assignment replaces any earlier handler, so refreshing a row never stacks click
        // handlers.
        UIEventListener.Get(item.gameObject).onClick = OnClickLabelLink;
        label1.text = TextManager.GetString("UI20502", data.roleName, data.itemId);

        if (data.isState == GuildRedPack.State.Recived)
        {
            label2.text = TextManager.GetString("UI20504");
        }
        else if (data.isState == GuildRedPack.State.Empty)
        {
            label2.text = TextManager.GetString("UI20508");
        }
        else
        {
            label2.text = TextManager.GetString("UI20503");
        }
    }

    /// <summary>
    /// 点击红包
    /// </summary>
    private void OnClickLabelLink(GameObject go)
    {
        // The click can come from a child object, so the row is found by walking up to its
        // UIGridItem.
        var item = NGUITools.FindInParents<UIGridItem>(go);
        if (item != null)
        {
            var data = item.oData as GuildRedPack;
            if (data != null)
            {
                // Only received entries are stopped locally; any other state sends argument 1 with
                // the id, and the result comes back as a claim reply.
                if (data.isState == GuildRedPack.State.Recived)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI20507"));
                }
                else
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BONUS, 1, data.redpackId);
                }
            }
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        CustomSystem.UnRegistCustomCallback(453, OnReciveInfos);
    }

    /// <summary>
    /// 窗体点击事件
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (mclose.gameObject == sender)
        {
            Hiding();
        }
    }


    /// <summary>
    /// Releases the grid rows and drops references; the message handler is removed in OnHide, not
    /// here.
    /// </summary>
    public override void OnDestroy()
    {
        if (mGrid != null)
        {
            mGrid.ClearCustomGrid();
            mGrid = null;
        }
        mclose = null;

        if (redpackLists != null)
        {
            redpackLists.Clear();
            redpackLists = null;
        }
    }
}
