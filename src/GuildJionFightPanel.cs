/*
 * Shows a blurred modal prompt whose title comes from a localized string and whose OK, Cancel and
 * close buttons each answer the server and then hide the view. OK sends the league-member custom
 * message with code 12 and value 1. Cancel and close send the same message with value 0, so every
 * way of dismissing it sends an answer.
 */
using UnityEngine;

public class GuildJionFightPanel : IView
{
	private UIButton m_btnClose;

	private UIButton m_btnOK;

	private UIButton m_btnCancel;

	private UILabel m_lblGameTimes;

	private UILabel m_lblHelpTimes;

	private UILabel m_title;

	public GuildJionFightPanel()
		: base("GuildJionFightPanel")
	{
		// The constructor only sets display flags inherited from IView; the widgets themselves are
		// looked up later in OnStart.
		isHideMainView = true;
		uiFlag = 3;
		bBlur = true;
	}

	public override void OnStart()
	{
		m_btnClose = base.GetChild<UIButton>("closedBtn");
		m_btnOK = base.GetChild<UIButton>("OK");
		m_btnCancel = base.GetChild<UIButton>("Cancel");
		m_lblGameTimes = base.GetChild<UILabel>("GAMETIMES");
		m_lblHelpTimes = base.GetChild<UILabel>("HELPTIMES");
		m_title = base.GetChild<UILabel>("TITLE");
		// The two count labels are looked up but kept hidden; nothing in this view turns them back
		// on.
		m_lblGameTimes.gameObject.SetActive(false);
		m_lblHelpTimes.gameObject.SetActive(false);
	}

	public override void OnShow()
	{
		base.OnShow();
		m_btnClose = base.GetChild<UIButton>("closedBtn");
		m_btnOK = base.GetChild<UIButton>("OK");
		m_btnCancel = base.GetChild<UIButton>("Cancel");
		SetGuildTime();
	}

	private void SetGuildTime()
	{
		m_title.text = TextManager.GetUIString("UIGVGString009");
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == m_btnOK.gameObject)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 12, 1);
			Hiding();
		}
		else if (sender == m_btnCancel.gameObject || sender == m_btnClose.gameObject)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 12, 0);
			Hiding();
		}
	}

	/// <summary>
	/// The button references are dropped here; OnShow looks them up again when the prompt is shown
	/// again.
	/// </summary>
	public override void OnHide()
	{
		base.OnHide();
		m_btnClose = null;
		m_btnOK = null;
		m_btnCancel = null;
		m_lblGameTimes = null;
		m_lblHelpTimes = null;
	}

	public override void OnDestroy()
	{
		m_btnClose = null;
		m_btnOK = null;
		m_btnCancel = null;
		m_lblGameTimes = null;
		m_lblHelpTimes = null;
		base.OnDestroy();
	}
}
