/*
 * Shows a prompt for answering a cross-server war help request. The caller passes a team id and a
 * room id, and the view shows a fixed title and text, the role's remaining tickets, and a toggle
 * that picks one or two tickets. Confirming sends member subtype 4 with the tickets and both ids,
 * while cancel and close destroy the view.
 */
using UnityEngine;
public class CVCWarHelpPrompt : IView
{
    private GameObject m_BtnClose;
    private GameObject m_BtnSure;
    private GameObject m_BtnCancel;
    private UILabel m_LblTitle;
    private UILabel m_LblContent;
    private UILabel m_LblLeftChances;

    private UIToggle m_ToggleDoubleGame;

    private int m_nRoomId;
    private int m_nTeamId;

    // 使用的票数，默认使用1张
    private int m_nTickets = 1;
    public CVCWarHelpPrompt()
        : base("CVCWarHelpPrompt")
    {
        isDefault = true;
    }

    override public void OnStart()
    {
        base.OnStart();

        m_BtnClose = GetChild("UIControl/btnClose");
        m_BtnSure = GetChild("UIControl/btnSure");
        m_BtnCancel = GetChild("UIControl/btnCancel");
        m_LblTitle = GetChild<UILabel>("UIControl/lblTitle");
        m_LblContent = GetChild<UILabel>("UIControl/lblContent");
        m_LblLeftChances = GetChild<UILabel>("UIControl/lblLeftChances");



        m_ToggleDoubleGame = GetChild<UIToggle>("UIControl/toggleDoubleGame");
    }

    override public void OnDestroy()
    {
        m_BtnClose = null;
        m_BtnSure = null;
        m_BtnCancel = null;
        m_LblTitle = null;
        m_LblContent = null;

        m_LblLeftChances = null;

        m_ToggleDoubleGame = null;
        base.OnDestroy();
    }

    override public void OnShow(object args)
    {
        // args must be an object[] whose first two items are boxed ints, team id first and room id
        // second. With null or fewer items, the ids keep their previous values, which are 0 on a
        // new instance.
        object[] objs = (object[])args;
        if (objs != null && objs.Length >= 2)
        {
            m_nTeamId = (int)objs[0];
            m_nRoomId = (int)objs[1]; 
        }
        if (m_LblTitle != null)
        {
            m_LblTitle.text = TextManager.GetString("UICVCWar032");
        }
        if (m_LblContent != null)
        {
            m_LblContent.text = TextManager.GetString("UICVCWar033");
        }
        int iLeftChances = GetLeftChances();
        if (m_LblLeftChances != null)
        {
            m_LblLeftChances.text = TextManager.GetString("UICVCWar007", iLeftChances);
        }
        // The toggle and m_nTickets reset to a single ticket.
        m_ToggleDoubleGame.value = false;
        m_nTickets = 1;
        // With fewer than two tickets the toggle is disabled, so only one ticket can be sent.
        if (iLeftChances < 2)
        {
            m_ToggleDoubleGame.enabled = false;
        }
        else
        {
            m_ToggleDoubleGame.enabled = true;
        }
        base.OnShow();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_BtnSure)
        {
            // Arguments go out as tickets, room id, team id, which is a different order from
            // OnShow's args. This branch does not close the view.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_MEMBER, 4, m_nTickets, m_nRoomId, m_nTeamId);
        }
        else if (sender == m_BtnCancel)
        {
            GUIManager.DestroyView<CVCWarHelpPrompt>();
        }
        else if (sender == m_BtnClose)
        {
            GUIManager.DestroyView<CVCWarHelpPrompt>();
        }
        else if (sender == m_ToggleDoubleGame.gameObject)
        {
            // The count is checked again, so with fewer than two tickets m_nTickets keeps its
            // value; otherwise it follows the toggle, 2 when checked and 1 when not.
            int iLeftChances = GetLeftChances();
            if (iLeftChances < 2)
            {
                return;
            }
            if (m_ToggleDoubleGame.value)
            {
                m_nTickets = 2;
            }
            else
            {
                m_nTickets = 1;
            }

        }
    }
    // 得到剩余票数
    private int GetLeftChances()
    {
        int iLeftChances = 0;
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("CVC_SurplusTicket", ref iLeftChances);
        }
        return iLeftChances;
    }
}
