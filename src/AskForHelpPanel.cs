/*
 * Lists help requests held in the static m_HelpList in a grid and lets the player answer one.
 * OnStart binds the grid's row renderer and sub-item click handler, and OnShow copies every entry
 * into a new HelpInfo before giving the list to the grid. Clicking YesBtn in a row sends that
 * row's killed field to the server. Any sub-item click then destroys the view. OnHide resets the
 * HELP quick-function and clears and nulls the shared list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class AskForHelpPanel : IView
{
    public const int nSceneLimit = 500;
    private UIButton m_closeBtn;
    private UIGrid m_Help_Grid;

    public AskForHelpPanel()
        : base("AskForHelpPanel")
    {
        bEarlyZ = true;
        Vector3 temp = Vector3.zero;
        temp.x = 685;
        temp.y = 385;
        maskSize = temp;
    }
    /// <summary>
    /// Public and static. This class never adds to it, so it must be filled before the panel is
    /// shown; otherwise LoadPlayerData shows nothing.
    /// </summary>
    public static List<HelpInfo> m_HelpList = null;

    public override void OnStart()
    {
        m_closeBtn = this.GetChild<UIButton>("CloseBtn");

        m_Help_Grid = this.GetChild<UIGrid>("HelpScroll/Grid");
        m_Help_Grid.enabled = true;
        // OnUpdateDataRow draws each row, and clicks on buttons inside a row go to ClickSubItem.
        m_Help_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_Help_Grid.fnonClickSubItem = ClickSubItem;
        m_Help_Grid.StartCustom();
    }


    public void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        int index = item.GetIndex();
        // Ignores clicks whose row index is past the list, for example index 2 when only two
        // requests remain. This also covers a list that is null after OnHide.
        if (m_HelpList == null || m_HelpList.Count < (index + 1))
            return;
        if (subItem.name == "YesBtn")
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RESPONSE_CALLHELP, WideString.ToWideString(m_HelpList[index].killed));
        }

        // Runs for every sub-item, so any button other than YesBtn closes the panel without
        // sending anything.
        OnClickCloseBtnHandler();
    }

    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        HelpInfo help = item.oData as HelpInfo;

        UILabel text = item.mScripts[0] as UILabel;
        // The format string's placeholders are filled in the order killed, scene, killer.
        text.text = string.Format(TextManager.GetSysString("deadhelp00001"), help.killed, help.scene, help.killer);
    }

    public void LoadPlayerData()
    {
        if (m_HelpList == null)
            return;
        
        List<System.Object> Help_Data = new List<System.Object>();
        
        // Copies each entry into a new HelpInfo, so the grid holds its own objects rather than the
        // ones in the shared list.
        for (int i = 0, max = m_HelpList.Count; i < max; ++i)
        {
            HelpInfo help = new HelpInfo();
            help.killed = m_HelpList[i].killed;
            help.killer = m_HelpList[i].killer;
            help.scene = m_HelpList[i].scene;

            Help_Data.Add(help);
        }

        m_Help_Grid.AddCustomDataList(Help_Data);
    }

    public override void OnShow()
    {
        base.OnShow();
        LoadPlayerData();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_closeBtn.gameObject)
        {
        	OnClickCloseBtnHandler();
            return;
        }
    }

    public override void OnHide()
    {
        // Showing the panel again needs a freshly filled list, because the shared list is dropped
        // here.
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HELP, -1);

        if (m_HelpList != null)
        {
            m_HelpList.Clear();
            m_HelpList = null;
        }

        base.OnHide();
    }

    public override void OnDestroy()
    {
        // Unlike OnHide, this clears the list but keeps the static reference.
        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HELP, -1);
        if (m_HelpList != null)
        {
            m_HelpList.Clear();
        }
        m_closeBtn = null;
        m_Help_Grid = null;
        base.OnDestroy();
    }

    #region

    /// 关闭
    private void OnClickCloseBtnHandler()
    {
        GUIManager.DestroyView<AskForHelpPanel>();
    }
    #endregion

    public class HelpInfo
    {
        public string killed;
        public string killer;
        public string scene;
    }
}
