/*
 * Shows a server-supplied list of guild friends, sorted by fighting power, and lets the player
 * tick any number of them before confirming. On show it registers RespondFriendList with the
 * cross-guild callback list and sends request flag 10. The reply rebuilds the entries and fills
 * the grid, whose row callback draws each entry and whose select callback toggles it in the chosen
 * set. The confirm button is dimmed and its collider disabled while nothing is chosen. Confirming
 * sends flag 11 with the count and names of the chosen entries, and hiding unregisters the reply
 * handler and empties every collection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildFriendListPanel : IView
{
    private UIButton m_btnClose;
    private UISprite m_btnSure;

    private UIGrid mFriendListGrid;

    /// <summary>
    /// Row data. Id is the entry's position in the latest reply and is the key in both the entry
    /// dictionary and the chosen set.
    /// </summary>
    public class GuildFriendInfo
    {
        public int Id;      //排序下标
        public int job;     //职业
        public string Name; //玩家名字
        public int Lv;      //玩家等级
        public int BattleAbility;   //玩家战力
        public bool isSelect;       //是否选择
        public int sex;         //性别
        public int GuildJob;    //公会阶位
    }

    private Dictionary<int, object> mAddGuildList = new Dictionary<int, object>();

    private Dictionary<int, object> mGuildFList = new Dictionary<int, object>();
    private List<object> mGuildFListDes = new List<object>();
    private List<object> mGuildFListBattleAbilityDes = new List<object>();

    private int selectcount;
    /// <summary>
    /// Setting the count also recolours and enables or disables the confirm button, so it must not
    /// be set before m_btnSure is found.
    /// </summary>
    private int SelectCount
    {
        get { return selectcount; }
        set
        {
            selectcount = value;
            m_btnSure.color = (selectcount > 0) ? ColorDefine.White : ColorDefine.Black;
            m_btnSure.collider.enabled = (selectcount > 0) ? true : false;
        }
    }

    public GuildFriendListPanel()
        : base("GuildFriendListPanel")
    {
        bBlur = true;
        isHideMainView = true;
        uiFlag = 3;
    }

    public override void OnStart()
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;

        m_btnClose = GetChild<UIButton>("UIFrame/CloseButton");
        m_btnSure = GetChild<UISprite>("UIFrame/BtnPartner");

        SelectCount = 0;

        mFriendListGrid = GetChild<UIGrid>("RightPart/DragPanel/UIGird");
        mFriendListGrid.enabled = true;
        mFriendListGrid.BindCustomCallBack(UpdateFriendListItem);
        mFriendListGrid.SelectItem = ClickFriendListItem;
        mFriendListGrid.StartCustom();
    }

    private void UpdateFriendListItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null) return;

        GuildFriendInfo info = item.oData as GuildFriendInfo;

        UILabel jobLab = item.mScripts[0] as UILabel;
        UILabel nameLab = item.mScripts[1] as UILabel;
        UILabel lvLab = item.mScripts[2] as UILabel;
        UILabel battleValue = item.mScripts[3] as UILabel;
        // Script slots 4 and 5 are not read here. Slots 6 to 9 show the selected look: a chosen
        // row shows the lock icon and frame and hides the other sprite.
        UISprite lockIcon = item.mScripts[6] as UISprite; //选中
        UISprite jobIcon = item.mScripts[7] as UISprite;//职业
        UISprite disBtn = item.mScripts[8] as UISprite;
        UISprite lockBg = item.mScripts[9] as UISprite; //选框

        nameLab.text = info.Name;
        lvLab.text = TextManager.GetString("UIGVGString005", new object[]{info.Lv.ToString()});
        battleValue.text = TextManager.GetString("UIGVGString006", new object[]{info.BattleAbility.ToString()});

        string jobName = string.Empty;
        // The guild rank text is orange for rank 0, then purple, blue and green for ranks 1 to 3,
        // and white for any other value. The text key is GuildLevel followed by the rank.
        if(info.GuildJob == 0)
        {
            jobName = LabelTool.OrangeString(TextManager.GetString(UtilTools.StringBuilder("GuildLevel",info.GuildJob)));
        }
        else if(info.GuildJob ==1)
        {
            jobName = LabelTool.PurpleString(TextManager.GetString(UtilTools.StringBuilder("GuildLevel",info.GuildJob)));
        }
        else if(info.GuildJob == 2)
        {
            jobName = LabelTool.BlueString(TextManager.GetString(UtilTools.StringBuilder("GuildLevel",info.GuildJob)));
        }
        else if(info.GuildJob == 3)
        {
            jobName = LabelTool.GreenString(TextManager.GetString(UtilTools.StringBuilder("GuildLevel",info.GuildJob)));
        }
        else 
        {
            jobName = LabelTool.WhiteString(TextManager.GetString(UtilTools.StringBuilder("GuildLevel",info.GuildJob)));
        }
        jobLab.text = jobName;

        if (info.isSelect)
        {
            lockIcon.gameObject.SetActive(true);
            disBtn.gameObject.SetActive(false);
            lockBg.gameObject.SetActive(true);
        }
        else
        {
            lockIcon.gameObject.SetActive(false);
            disBtn.gameObject.SetActive(true);
            lockBg.gameObject.SetActive(false);
        }
        // Portrait sprites come in pairs per job: sex 1 uses index job*2-1 and any other sex uses
        // job*2, so job 3 gives 5 or 6.
        if(info.sex == 1)
        {
            jobIcon.spriteName = UtilTools.StringBuilder("touxiang_job",info.job * 2 - 1);
        }
        else
        {
            jobIcon.spriteName = UtilTools.StringBuilder("touxiang_job",info.job * 2);
        }
    }

    public void ClickFriendListItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
            return;
        GuildFriendInfo info = mFriendListGrid.GetSelected() as GuildFriendInfo;
        if (info != null)
        {
            // A press on a chosen row removes it and a press on an unchosen row adds it, so the
            // same row alternates on each press.
            if (!mAddGuildList.ContainsKey(info.Id))
            {
                mAddGuildList.Add(info.Id, info);
                info.isSelect = true;
                mFriendListGrid.UpdateCustomData(info);
            }
            else
            {
                mAddGuildList.Remove(info.Id);
                info.isSelect = false;
                mFriendListGrid.UpdateCustomData(info);
            }
            SelectCount = mAddGuildList.Count;
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        // The handler is registered here and removed in OnHide, so replies are handled only while
        // the panel is shown.
        GuildCrossManager.crossCallListCallBack.AppendCalls(RespondFriendList);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 10);
    }

    /// <summary>
    /// Comparator for descending fighting power: 500 against 300 returns -1, so 500 comes first.
    /// Equal values return 0, and List.Sort does not fix their order.
    /// </summary>
    private int IsShowBattleAbilityFirst(object x,object y)
    {
        GuildFriendInfo xa = (GuildFriendInfo)x;
        GuildFriendInfo ya = (GuildFriendInfo)y;
        if(xa.BattleAbility > ya.BattleAbility)
        {
            return -1;
        }
        else if(xa.BattleAbility < ya.BattleAbility)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }


    private void RespondFriendList(params object[] args)
    {
        // Expects the reply list and the start index of this handler's data within it. Any other
        // shape is ignored.
        if (args == null || args.Length != 2)
            return;
        SysUtils.VarList varlist = args[0] as SysUtils.VarList;
        if (varlist == null)
            return;
        int idx = (int)args[1];
        int resFlag = varlist.GetInt(idx++);

        // Only a reply with flag 10 is handled. After the flag come the entry count and then, for
        // each entry, name, job, sex, level, rank and fighting power, in that order.
        if (resFlag == 10)
        {
            // The dictionary is cleared first, so each reply replaces the previous entries. Ids
            // are the loop index, so they are unique within one reply.
            mGuildFList.Clear();
            int friendNum = varlist.GetInt(idx++);
            for (int i = 0; i < friendNum; i++)
            {
                GuildFriendInfo friend = new GuildFriendInfo();
                friend.Id = i;
                friend.Name = varlist.GetWideStr(idx++);
                friend.job = varlist.GetInt(idx++);
                friend.sex = varlist.GetInt(idx++);
                friend.Lv = varlist.GetInt(idx++);
                friend.GuildJob = varlist.GetInt(idx++);
                friend.BattleAbility = varlist.GetInt(idx++);
                if(!mGuildFList.ContainsKey(friend.Id))
                {
                    mGuildFList.Add(friend.Id,friend);
                }
                else
                {
                    mGuildFList[friend.Id] = friend;
                }
            }

            if(mGuildFList.Count >0)
            {
                mGuildFListBattleAbilityDes.Clear();
                foreach(object value in mGuildFList.Values)
                {
                    GuildFriendInfo info = value as GuildFriendInfo;
                    if(info != null)
                    {
                        mGuildFListBattleAbilityDes.Add(info);
                    }
                }
                mGuildFListBattleAbilityDes.Sort(IsShowBattleAbilityFirst);
            }
            // When a reply has no entries, the sorted list and the grid keep their previous
            // contents.
            if (mGuildFListBattleAbilityDes.Count > 0 && mFriendListGrid != null)
            {
                mFriendListGrid.ClearCustomGrid();
                mFriendListGrid.AddCustomDataList(mGuildFListBattleAbilityDes);
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_btnClose.gameObject)
        {
            Hiding();
        }
        else if (sender == m_btnSure.gameObject)
        {
            int count = mAddGuildList.Count;
            if(count > 0)
            {
                // The request carries flag 11, the number of chosen entries and their names. With
                // nothing chosen, no request is sent and the panel stays open.
                SysUtils.VarList varlist = SysUtils.VarList.GetVarList();
                foreach(object value in mAddGuildList.Values)
                {
                    GuildFriendInfo info = (GuildFriendInfo)value;
                    if(info != null)
                    {
                        varlist.AddWideStr(info.Name);
                    }
                }

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 11, count, varlist);
                Hiding();
            }
        }

    }

    public override void OnHide()
    {
        base.OnHide();
        GuildCrossManager.crossCallListCallBack.RemoveCalls(RespondFriendList);
        // Every collection is emptied on hide, so reopening starts with nothing chosen and waits
        // for a new reply.
        mGuildFList.Clear();
        mAddGuildList.Clear();
        mGuildFListDes.Clear();
        mGuildFListBattleAbilityDes.Clear();
        mFriendListGrid = null;
        m_btnSure = null;
        m_btnClose = null;
    }

    public override void OnDestroy()
    {

        mGuildFList.Clear();
        mAddGuildList.Clear();
        mGuildFListDes.Clear();
        mGuildFListBattleAbilityDes.Clear();
        mFriendListGrid = null;
        m_btnSure = null;
        m_btnClose = null;
        base.OnDestroy();
    }
}
