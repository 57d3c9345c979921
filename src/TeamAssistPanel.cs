/*
 * Popup listing players whose requests await an answer, in one of two modes picked by whether the
 * TeamMemRecord data is empty. An empty record uses the static m_TeamApplyList and type 2;
 * otherwise it uses m_TeamAssistList and type 1. OnShow sets the title and sends a team message
 * with that type, LoadPlayerData copies the chosen list into the grid, and OnUpdateDataRow draws
 * each row. Answering a row sends a reply carrying the player's name, drops the entry and redraws;
 * once a list empties, the panel updates the team fast function with -1 and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TeamAssistPanel : IView
{
    public TeamAssistPanel()
        : base("TeamAssistPanel")
    {
        // Hides the main UI and shows as a popup over a black background, with a 564 by 400 mask.
        uiFlag = UIFlag.HideMain;
        isPop = true;
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 564;
        size.y = 400;
        maskSize = size;
        isShowBlackBg = true;
    }

    /// <summary>
    /// Both static lists are filled outside this class; OnHide clears and nulls them, so later
    /// clicks or loads return without effect until they are set again.
    /// </summary>
    public static List<playerInfo> m_TeamAssistList = null;

    private UIButton m_closeBtn;
    private UIButton m_leaveBtn;
    private UIButton m_clearBtn;
    private UILabel m_title;
    private UIGrid m_TeamAssist_Grid;

    public static List<playerInfo> m_TeamApplyList;

    public override void OnStart()
    {
        m_closeBtn = GetChild<UIButton>("CloseBtn");
        m_leaveBtn = GetChild<UIButton>("LeaveBtn");
        m_clearBtn = GetChild<UIButton>("ClearBtn");
        m_title = GetChild<UILabel>("Title");
        m_TeamAssist_Grid = GetChild<UIGrid>("AssistScroll/Grid");
        m_TeamAssist_Grid.enabled = true;

        // The grid renders rows through OnUpdateDataRow and forwards button clicks inside a row to
        // ClickSubItem.
        m_TeamAssist_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_TeamAssist_Grid.fnonClickSubItem = ClickSubItem;
        m_TeamAssist_Grid.StartCustom();
    }

    public void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        // The row position in the grid is used directly as the position in the static list, so
        // both must hold the same order.
        int index = item.GetIndex();
        if (Instance.Get<TeamMemRecord>() == null)
            return;
        if (Instance.Get<TeamMemRecord>().Data == null)
            return;

        if (Instance.Get<TeamMemRecord>().Data.Count == 0)
        {
            // Guards the index: with 2 entries and index 2, the test 2 < 3 returns.
            if (m_TeamApplyList == null|| m_TeamApplyList.Count < index+1)
                return;
            //回复队长组队申请
            if (subItem.name == "YesBtn")
            {
                // Payload is mode 2, the applicant's name as a wide string, and 1 for accept;
                // accepting closes the panel at once without redrawing.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_ANSWER, new object[] { 2, WideString.ToWideString(m_TeamApplyList[index].name), 1 });
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, -1);
                OnClickCloseBtnHandler();
                return;
            }
            else if (subItem.name == "NoBtn")
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_ANSWER, new object[] { 2, WideString.ToWideString(m_TeamApplyList[index].name), 0 });
                m_TeamApplyList.RemoveAt(index);
                if (m_TeamApplyList.Count == 0)
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, -1);
                    OnClickCloseBtnHandler();
                    return;
                }
            }
        }
        else
        {
            if (m_TeamAssistList == null || m_TeamAssistList.Count < index + 1)
                return;
            //队员回复队长支援申请
            if (subItem.name == "YesBtn")
            {
                // Same payload shape as the apply branch but with mode 1; the last value is 1 to
                // accept and 0 to decline.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_ANSWER, new object[] { 1, WideString.ToWideString(m_TeamAssistList[index].name), 1 });
            }
            else if (subItem.name == "NoBtn")
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_ANSWER, new object[] { 1, WideString.ToWideString(m_TeamAssistList[index].name), 0 });
            }
            m_TeamAssistList.RemoveAt(index);
            if (m_TeamAssistList.Count == 0)
            {
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, -1);
                OnClickCloseBtnHandler();
                return;
            }
        }

        // Rebuilds the grid from the shortened list; a click on any other sub-item in apply mode
        // also reaches here with the list unchanged.
        LoadPlayerData();
    }

    public void OnUpdateDataRow(UIGridItem item)
    {
        // Rows without bound scripts or data are skipped; mScripts is read by position: 0 the icon
        // sprite, 1 the name label, 2 the ability label.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        playerInfo m_playerinfo = item.oData as playerInfo;

        UISprite sprIcon = item.mScripts[0] as UISprite;
        // The sprite name is built from the type, so type 3 selects "pic_3".
        sprIcon.spriteName = string.Format("pic_{0}", m_playerinfo.type);

        UILabel m_lblTitle_name = item.mScripts[1] as UILabel;
        m_lblTitle_name.text = m_playerinfo.name;

        UILabel m_lblTitle_ablity = item.mScripts[2] as UILabel;
        m_lblTitle_ablity.text = m_playerinfo.ablity.ToString();
    }

    public class playerInfo
    {
        public string name;
        public int type;
        public int ablity;
    }

    public void LoadPlayerData()
    {
        // Defaults to the assist list and switches to the apply list when the team record data is
        // empty, matching ClickSubItem and OnShow.
        List<playerInfo> m_playerList = m_TeamAssistList;
        if (Instance.Get<TeamMemRecord>() == null)
            return;
        if (Instance.Get<TeamMemRecord>().Data == null)
            return;

        if (Instance.Get<TeamMemRecord>().Data.Count == 0)
        {
            m_playerList = m_TeamApplyList;
        }

        if (m_playerList == null)
            return;

        List<object> result = new List<object>();
        int count = m_playerList.Count;
        // Each entry is copied into a new playerInfo, so the grid holds its own objects and a
        // later RemoveAt on the static list does not change them.
        for (int i = 0; i < count; i++)
        {
            playerInfo var = new playerInfo();
            var.type = m_playerList[i].type;
            var.name = m_playerList[i].name;
            var.ablity = m_playerList[i].ablity;

            result.Add(var);
        }

        m_TeamAssist_Grid.AddCustomDataList(result);
    }

    public override void OnShow()
    {
        base.OnShow();
        // Starts in assist mode with type 1; if the team record or its data is null, the method
        // returns before the title is set or the message is sent.
        int type = 1;
        string description = TextManager.GetString("UISentence0008");
        //检验组队申请组
        if (Instance.Get<TeamMemRecord>() == null)
            return;
        if (Instance.Get<TeamMemRecord>().Data == null)
            return;

        if (Instance.Get<TeamMemRecord>().Data.Count == 0)
        {
            type = 2;
            description = TextManager.GetString("UISentence0028");
        }
        m_title.text = description;
        // Team message with first value 9 and the mode type; the clear button uses first value 8
        // with the same type.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, new object[] { 9, type });
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_closeBtn.gameObject || sender == m_leaveBtn.gameObject)
        {
            OnClickCloseBtnHandler();
        }
        else if (sender == m_clearBtn.gameObject)
        {
            int type = 1;
            if (Instance.Get<TeamMemRecord>() == null)
                return;
            if (Instance.Get<TeamMemRecord>().Data == null)
                return;

            if (Instance.Get<TeamMemRecord>().Data.Count == 0)
                type = 2;

            // Sends the clear message, updates the team fast function with -1, then closes; with
            // no team record nothing is sent and the panel stays open.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM,new object[]{ 8, type});

            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, -1);
            OnClickCloseBtnHandler();
        }
    }

    private void OnClickCloseBtnHandler()
    {
        GUIManager.DestroyView<TeamAssistPanel>();
    }

    public override void OnHide()
    {
        // The notice is turned off only when a running CreateTeamPanel has m_typeScene 2; the same
        // check runs again on destroy.
        if (GUIManager.HasView<CreateTeamPanel>() && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel")!= null && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
        {
            GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetNotice(false);
        }

        if (m_TeamApplyList != null)
        {
            m_TeamApplyList.Clear();
            m_TeamApplyList = null;
        }

        if (m_TeamAssistList != null)
        {
            m_TeamAssistList.Clear();
            m_TeamAssistList = null;
        }

        base.OnHide();
    }
    public override void OnDestroy()
    {
        // An empty grid data source at destroy also sends the -1 team fast-function update;
        // destroy clears the static lists but leaves them non-null.
        if (m_TeamAssist_Grid != null && m_TeamAssist_Grid.mDataSource != null && m_TeamAssist_Grid.mDataSource.Count == 0)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEAM, -1);
        }
        if (GUIManager.HasView<CreateTeamPanel>() && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel") != null && GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").m_typeScene == 2)
        {
            GUIManager.GetViewRuning<CreateTeamPanel>("CreateTeamPanel").SetNotice(false);
        }

        if (m_TeamApplyList != null)
        {
            m_TeamApplyList.Clear();
        }

        if (m_TeamAssistList != null)
        {
            m_TeamAssistList.Clear();
        }

        m_closeBtn = null;
        m_leaveBtn = null;
        m_clearBtn = null;
        m_title = null;
        m_TeamAssist_Grid = null;
        base.OnDestroy();
    }
}
