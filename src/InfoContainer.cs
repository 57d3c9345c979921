/*
 * Drives the guild information tab: it shows name, leader, level, members, experience, rank and
 * announcement, and hosts three sub-panels for the log, the declaration and impeachment. OnShow
 * disables donate and publish, hides the sub-panels, registers the impeachment callbacks and
 * either shows cached info or queries the server. OnUpdate stores the GuildInfo passed in and
 * redraws through ShowGuildInfo. Clicks on its own buttons are handled directly; any other click
 * is forwarded to every sub-panel. OnHide and OnClosed hide the sub-panels and unregister the same
 * callbacks that OnShow registered.
 */
using UnityEngine;

public class InfoContainer : GuildContainer
{
	private UILabel guildName_lbl;

	private UILabel captainName_lbl;

	private UILabel guildLevel_lbl;

	private UILabel guildMember_lbl;

	private UILabel guildExp_lbl;

	private UILabel guildRank_lbl;

	private UISlider guildExp_slider;

	private UIInput guildAnnouncement_lbl;

	private UIButton donate_btn;

	private UIButton guildList_btn;

	private UIButton published_btn;

	private UIButton guildLog_btn;

	private UIButton guildDeclaration_btn;

	/// <summary>
	/// Null until OnUpdate supplies it. OnShow uses null to decide whether to query the server, and
	/// OnClosed resets it when the base close succeeds.
	/// </summary>
	public GuildData.GuildInfo m_guildInfo;

	private GuildLogContainer log;

	private GuildDeclarationContainer declaration;

	private UIButton guildImpeach_btn;

	private GuildImpeachContainer impeach;

	public InfoContainer()
	{
	}

	/// <summary>
	/// Drops every widget reference, destroys whichever sub-panels were built and forgets the
	/// cached guild info.
	/// </summary>
	private void OnDestory()
	{
		guildName_lbl = null;
		captainName_lbl = null;
		guildLevel_lbl = null;
		guildMember_lbl = null;
		guildExp_lbl = null;
		guildRank_lbl = null;
		guildExp_slider = null;
		guildAnnouncement_lbl = null;
		donate_btn = null;
		guildList_btn = null;
		published_btn = null;
		guildLog_btn = null;
		guildDeclaration_btn = null;
		guildImpeach_btn = null;
		if (log != null)
		{
			log.OnDestroy();
		}
		if (declaration != null)
		{
			declaration.OnDestroy();
		}
		if (impeach != null)
		{
			impeach.OnDestroy();
		}
		m_guildInfo = null;
	}

	public override void OnStart()
	{
		guildName_lbl = base.GetChild<UILabel>("labname");
		captainName_lbl = base.GetChild<UILabel>("leaderlab");
		guildLevel_lbl = base.GetChild<UILabel>("levellab");
		guildMember_lbl = base.GetChild<UILabel>("memberlab");
		guildExp_lbl = base.GetChild<UILabel>("expPer");
		guildRank_lbl = base.GetChild<UILabel>("ranklab");
		guildExp_slider = base.GetChild<UISlider>("expBar");
		guildAnnouncement_lbl = base.GetChild<UIInput>("GuildContent");
		donate_btn = base.GetChild<UIButton>("donate");
		guildList_btn = base.GetChild<UIButton>("guildList");
		published_btn = base.GetChild<UIButton>("send");
		guildLog_btn = base.GetChild<UIButton>("log");
		guildDeclaration_btn = base.GetChild<UIButton>("Declaration");
		guildImpeach_btn = base.GetChild<UIButton>("Impeach");
		// Each sub-panel is built only if its child object exists, which is why every later use
		// checks it for null.
		GameObject logRoot = GetChild("GuildLog");
		if (logRoot != null)
		{
			log = new GuildLogContainer(logRoot);
		}
		GameObject declarationRoot = GetChild("GuildDeclaration");
		if (declarationRoot != null)
		{
			declaration = new GuildDeclarationContainer(declarationRoot);
		}
		GameObject impeachRoot = GetChild("GuildImpeach");
		if (impeachRoot != null)
		{
			impeach = new GuildImpeachContainer(impeachRoot);
		}
		guildAnnouncement_lbl.defaultText = TextManager.GetUIString("UI20354");
	}

	public override void OnShow()
	{
		base.OnShow();
		// Both buttons stay disabled until ShowGuildInfo re-enables them once guild info is
		// present.
		donate_btn.isEnabled = false;
		published_btn.isEnabled = false;
		if (guildDeclaration_btn != null)
		{
			guildDeclaration_btn.gameObject.SetActive(false);
		}
		if (log != null)
		{
			log.Active = false;
		}
		if (declaration != null)
		{
			declaration.Active = false;
		}
		if (impeach != null)
		{
			impeach.Active = false;
		}
		// These registrations are undone in both OnHide and OnClosed.
		GuildDataManager.guildOpenImpeachSuccessCallBack.AppendCalls(OnImpeachSucess);
		GuildDataManager.guildUndoImpeachSuccessCallBack.AppendCalls(OnUnDoImpeach);
		GuildDataManager.QueryGuildDonateState();
		// With cached info the tab redraws at once. Otherwise it asks for guild and impeachment
		// info, and drawing waits until OnUpdate receives the info.
		if (m_guildInfo == null)
		{
			GuildDataManager.QueryGuildInfo();
			GuildDataManager.QueryGuildImpeachInfo();
		}
		else
		{
			ShowGuildInfo();
		}
	}

	public override void OnUpdate(params object[] args)
	{
		// Expects args[0] to be a GuildData.GuildInfo. ShowGuildInfo reads every field of it.
		m_guildInfo = (args[0] as GuildData.GuildInfo);
		ShowGuildInfo();
	}

	/// <summary>
	/// Used with CallViewFunc: takes a pooled PromptType and queues a non-top failure message on
	/// the SystemText view. The three methods that follow differ only in text key, and the last of
	/// them uses style NONE.
	/// </summary>
	public void OnCallSystemText(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.top = false;
			promptType.content = TextManager.GetString("Guild004");
			promptType.style = PromptType.Style.FAILED;
			systemText.AddText(promptType);
		}
	}

	public void OnCallSystemText1(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.top = false;
			promptType.content = TextManager.GetString("Guild001");
			promptType.style = PromptType.Style.FAILED;
			systemText.AddText(promptType);
		}
	}

	public void OnCallSystemText2(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.top = false;
			promptType.content = TextManager.GetString("Guild003");
			promptType.style = PromptType.Style.FAILED;
			systemText.AddText(promptType);
		}
	}

	public void OnCallSystemText3(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.top = false;
			promptType.content = TextManager.GetString("ui_form_guild_46");
			promptType.style = PromptType.Style.NONE;
			systemText.AddText(promptType);
		}
	}

	/// <summary>
	/// Refreshes an impeachment panel that is already open instead of opening a second one.
	/// </summary>
	public void OnCallGuildImpeachPanel(IView view, params object[] args)
	{
		GuildImpeachPanel guildImpeachPanel = view as GuildImpeachPanel;
		if (guildImpeachPanel != null)
		{
			guildImpeachPanel.QueryImpeachInfo();
		}
	}

	public override void OnClick(GameObject go)
	{
		if (go == published_btn.gameObject)
		{
			if (guildAnnouncement_lbl != null)
			{
				// An empty announcement and one unchanged from m_guildInfo each produce their own
				// failure prompt and nothing is sent. A missing input field produces a third
				// prompt.
				if (string.IsNullOrEmpty(guildAnnouncement_lbl.value))
				{
					if (!GUIManager.HasView<SystemText>())
					{
						GUIManager.ShowView<SystemText>();
					}
					GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
				}
				else if (guildAnnouncement_lbl.value == m_guildInfo.Announcement)
				{
					if (!GUIManager.HasView<SystemText>())
					{
						GUIManager.ShowView<SystemText>();
					}
					GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
				}
				else
				{
					string notice = guildAnnouncement_lbl.value;
					// Words are filtered before conversion to WideString, so the server receives
					// only the filtered text.
					notice = FilterManager.FilterWords(notice);
					WideString content = WideString.ToWideString(notice);
					GuildDataManager.ModifyGuildNotice(content);
				}
			}
			else
			{
				if (!GUIManager.HasView<SystemText>())
				{
					GUIManager.ShowView<SystemText>();
				}
				GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
			}
		}
		else if (go == guildList_btn.gameObject)
		{
			GUIManager.ShowView<GuildListPanel>(1);
		}
		else if (go == guildLog_btn.gameObject)
		{
			if (log != null)
			{
				log.OnShow();
			}
		}
		else if (guildDeclaration_btn != null && go == guildDeclaration_btn.gameObject)
		{
			// The declaration panel opens only once guild info exists, since it needs the current
			// declaration text.
			if (declaration != null && m_guildInfo != null)
			{
				declaration.OnShow(m_guildInfo.declaration);
			}
		}
		else if (go == donate_btn.gameObject)
		{
			GUIManager.ShowView<GuildDonatePanel>();
		}
		else if (go == guildImpeach_btn.gameObject)
		{
			if (m_guildInfo == null)
			{
				return;
			}
			// impeachState 1 opens the impeachment panel or refreshes it if already open, and -1
			// shows a prompt. Any other value opens the inline impeach container with the current
			// count and state.
			if (m_guildInfo.impeachState == 1)
			{
				if (GUIManager.HasView<GuildImpeachPanel>())
				{
					GUIManager.CallViewFunc<GuildImpeachPanel>(OnCallGuildImpeachPanel);
				}
				else
				{
					GUIManager.ShowView<GuildImpeachPanel>();
				}
			}
			else if (m_guildInfo.impeachState == -1)
			{
				if (!GUIManager.HasView<SystemText>())
				{
					GUIManager.ShowView<SystemText>();
				}
				GUIManager.CallViewFunc<SystemText>(OnCallSystemText3);
			}
			else if (impeach != null)
			{
				impeach.OnShow(m_guildInfo.impeachNum, m_guildInfo.impeachState);
			}
		}
		else
		{
			// Clicks not matched above go to every sub-panel, and each one checks whether the
			// click belongs to it.
			if (log != null)
			{
				log.OnClick(go);
			}
			if (declaration != null)
			{
				declaration.OnClick(go);
			}
			if (impeach != null)
			{
				impeach.OnClick(go);
			}
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		if (log != null)
		{
			log.OnHide();
		}
		if (declaration != null)
		{
			declaration.OnHide();
		}
		if (impeach != null)
		{
			impeach.OnHide();
		}
		GuildDataManager.guildOpenImpeachSuccessCallBack.RemoveCalls(OnImpeachSucess);
		GuildDataManager.guildUndoImpeachSuccessCallBack.RemoveCalls(OnUnDoImpeach);
	}

	/// <summary>
	/// Does the same cleanup as OnHide. It also clears the cached info when base.OnClosed returns
	/// true, so the next OnShow queries again. It always reports true.
	/// </summary>
	public override bool OnClosed()
	{
		if (base.OnClosed())
		{
			m_guildInfo = null;
		}
		if (log != null)
		{
			log.OnHide();
		}
		if (declaration != null)
		{
			declaration.OnHide();
		}
		if (impeach != null)
		{
			impeach.OnHide();
		}
		GuildDataManager.guildOpenImpeachSuccessCallBack.RemoveCalls(OnImpeachSucess);
		GuildDataManager.guildUndoImpeachSuccessCallBack.RemoveCalls(OnUnDoImpeach);
		return true;
	}

	private void ShowGuildInfo()
	{
		guildName_lbl.text = m_guildInfo.guildName;
		captainName_lbl.text = m_guildInfo.captainName;
		// Concatenating with an empty string turns the number into its text form.
		guildLevel_lbl.text = string.Concat(m_guildInfo.level, string.Empty);
		guildMember_lbl.text = UtilTools.StringBuilder(m_guildInfo.num, "/", m_guildInfo.maxNum);
		guildExp_lbl.text = UtilTools.StringBuilder(m_guildInfo.exp, "/", m_guildInfo.maxExp);
		guildRank_lbl.text = string.Concat(m_guildInfo.rank, string.Empty);
		// Fill ratio of the bar: exp 30 of maxExp 120 gives 0.25.
		float value = m_guildInfo.exp / (float)m_guildInfo.maxExp;
		guildExp_slider.value = value;
		// At zero experience the fill is hidden completely rather than drawn as an empty sliver.
		if (m_guildInfo.exp > 0)
		{
			guildExp_slider.foregroundWidget.alpha = 1f;
		}
		else
		{
			guildExp_slider.foregroundWidget.alpha = 0f;
		}
		// An empty announcement restores the placeholder text before the field is cleared.
		if (string.IsNullOrEmpty(m_guildInfo.Announcement))
		{
			guildAnnouncement_lbl.defaultText = TextManager.GetUIString("UI20354");
		}
		guildAnnouncement_lbl.value = m_guildInfo.Announcement;
		donate_btn.isEnabled = true;
		published_btn.isEnabled = true;
		// Positions 0 and 1 may edit the announcement and see the publish and declaration buttons;
		// every higher position gets a read-only field with those buttons hidden.
		if (ObjectManager.mRole.miGuildPosition < 2)
		{
			guildAnnouncement_lbl.GetComponent<Collider>().enabled = true;
			published_btn.gameObject.SetActive(true);
			if (guildDeclaration_btn != null)
			{
				guildDeclaration_btn.gameObject.SetActive(true);
			}
		}
		else
		{
			guildAnnouncement_lbl.GetComponent<Collider>().enabled = false;
			published_btn.gameObject.SetActive(false);
			if (guildDeclaration_btn != null)
			{
				guildDeclaration_btn.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// After a successful impeachment, the inline container closes and impeachment info is fetched
	/// again.
	/// </summary>
	private void OnImpeachSucess(params object[] args)
	{
		if (impeach != null)
		{
			impeach.OnHide();
		}
		GuildDataManager.QueryGuildImpeachInfo();
	}

	private void OnUnDoImpeach(params object[] args)
	{
		if (impeach != null)
		{
			impeach.OnHide();
		}
		if (m_guildInfo != null)
		{
			// The state is set locally before the new query returns, so an impeach click in the
			// meantime takes the state-1 branch and opens the impeachment panel.
			m_guildInfo.impeachState = 1;
		}
		GuildDataManager.QueryGuildImpeachInfo();
	}
}
