/*
 * Shows one pupil slot of the teacher-and-pupil panel and handles its two buttons. OnStart caches
 * child widgets by path. OnShow either switches the slot to its empty state or stores the
 * PupilData and lets RefView fill in the portrait, name, level, job, online time, task marker and
 * the enabled state of the issue button. Every handler reads the stored data: the contact button
 * opens a SystemBtnList whose items PopRoleTips builds, and each item callback gets the same
 * object back and returns early unless it casts to PersonData. Ending the relation goes through a
 * pooled confirmation prompt whose OK callback sends the request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PupilUnitContainer : SubUIObject
{
    private GameObject normal=null;
	private UISprite icon;
    private UILabel name=null;
    private UILabel lv=null;
    private UILabel job=null;
    private UILabel offline=null;
    private UILabel taskState=null;
    private UIButton contactBtn=null;
    private UIButton lookOrReleaseBtn=null;
    private UILabel lookOrReleaseLbl=null;
	
	/// <summary>
	/// Null marks an empty slot; OnClick and RefView branch on it, so OnShow resets it whenever no
	/// pupil is given.
	/// </summary>
	private TeacherAndPupilRela.PupilData data = null;

	public PupilUnitContainer( GameObject go ) : base(go){}

	public override void OnStart()
	{
		normal = GetChild("normal");
        lookOrReleaseBtn = GetChild<UIButton>("issue");
        lookOrReleaseLbl = GetChild<UILabel>("issue/Label");
		icon = GetChild<UISprite>("normal/icon");
		name = GetChild<UILabel>("normal/name");
		lv = GetChild<UILabel>("normal/Lv");
		job = GetChild<UILabel>("normal/job");
		offline = GetChild<UILabel>("normal/offline");
        taskState = GetChild<UILabel>("normal/prompt");
        contactBtn = GetChild<UIButton>("normal/contact");
	}

	public override void OnDestroy ()
	{
        normal = null;
        lookOrReleaseBtn = null;
		icon = null;
		name = null;
		lv = null;
		job = null;
		offline = null;
		taskState = null;
		contactBtn = null;
	}

	public override void OnShow(params object[] args)
	{
        // Empty state: the detail group is hidden and the issue button is relabelled and enabled,
        // so a click on it takes the no-pupil branch in OnClick; the non-PupilData case below
        // reaches the same state.
        if (args == null)
        {
            if (normal != null)
            {
                normal.SetActive(false);
            }

            if (lookOrReleaseLbl != null)
            {
                lookOrReleaseLbl.text = TextManager.GetUIString("UI340069");
            }

            if (lookOrReleaseBtn != null)
            {
                lookOrReleaseBtn.isEnabled = true;
            }
			
			data = null;
            return;
        }

        // Only the first argument is read, and anything that is not a PupilData is treated like no
        // argument.
        data = args[0] as TeacherAndPupilRela.PupilData;
        if (data == null)
        {
            if (normal != null)
            {
                normal.SetActive(false);
            }

            if (lookOrReleaseLbl != null)
            {
                lookOrReleaseLbl.text = TextManager.GetUIString("UI340069");
            }

            if (lookOrReleaseBtn != null)
            {
                lookOrReleaseBtn.isEnabled = true;
            }
            return;
        }

        if (normal != null)
        {
            normal.SetActive(true);
        }

        RefView();
	}

    public override void OnHide()
	{
	}
	
	public override bool OnClick (GameObject go)
	{
        // With no pupil the button opens the teacher-and-pupil view in MAY_TEACHER mode; with a
        // pupil it opens the release-task view for that uid only while release is 0. Both branches
        // report the click as handled even when nothing opens.
        if (go == lookOrReleaseBtn.gameObject)
        {
            if (data != null)
            {
                if (data.release == 0)
                {
                    GUIManager.ShowView<TeacherReleaseTask>(data.uid);
                }
            }
            else
            {
                FriendsPanel.OpenTeacherAndPupilView(TeacherPupilEm.MAY_TEACHER);
            }
            return true;
        }

        // The contact menu opens only for a filled slot, but the click is consumed either way.
        if (go == contactBtn.gameObject)
        {
            if (data != null)
            {
                PopRoleTips();
            }
            return true;
        }
		return false;
	}

    /// <summary>
    /// Redraws every widget from data; each widget is null-checked because OnStart looks them up by
    /// path and any of them may be absent.
    /// </summary>
    private void RefView()
    {
        if (data == null)
        {
            return;
        }

        if (lookOrReleaseLbl != null)
        {
            lookOrReleaseLbl.text = TextManager.GetUIString("UI340059");
        }

        if (icon != null)
        {
            // The portrait sprite name is the prefix joined to the icon of the model picked by job
            // and sex; if no model is found the previous sprite stays.
            ModelInfo model = RoleConfigManager.GetModelInfo(data.job, data.sex);
            if (model != null)
            {
                icon.spriteName = UtilTools.StringBuilder("touxiang_job", model.strIcon);
            }
        }

        if (name != null)
        {
            name.text = data.name;
        }

        if (lv != null)
        {
            lv.text = UtilTools.StringBuilder("Lv.", data.lv);
        }

        if (job != null)
        {
            job.text = TextManager.GetString(UtilTools.StringBuilder("Job", data.job));
        }

        // offline holds 0 for an online pupil; otherwise it is subtracted from
        // GameDefine.GetUTCTime() and the whole hours are shown. Example: a difference of 7300
        // gives offlineHour 2 and a grey portrait, 1200 gives 0 hours and the UI20358 text, and 0
        // or less is drawn like online with a white portrait.
        if (offline != null)
        {
            if (data.offline == 0)
            {
                offline.text = LabelTool.BlueString(TextManager.GetUIString("UI20355"));
                if (icon != null)
                {
                    icon.color = Color.white;
                }
            }
            else
            {
                long offlineTime = GameDefine.GetUTCTime() - data.offline;
                long offlineHour = offlineTime / 3600;

                if (offlineTime > 0)
                {
                    if (offlineHour > 0)
                    {
                        offline.text = UtilTools.StringBuilder(LabelTool.BlueString(offlineHour.ToString()), TextManager.GetUIString("UI20357"));
                    }
                    else
                    {
                        offline.text = LabelTool.BlueString(TextManager.GetUIString("UI20358"));
                    }

                    if (icon != null)
                    {
                        icon.color = Color.grey;
                    }
                }
                else
                {
                    offline.text = LabelTool.BlueString(TextManager.GetUIString("UI20355"));

                    if (icon != null)
                    {
                        icon.color = Color.white;
                    }
                }
            }
        }

        if (taskState != null)
        {
            // The prompt marker is visible only when bSync is exactly 1.
            taskState.gameObject.SetActive(data.bSync == 1);
        }

        // The issue button stays clickable only while release is 0 and the level is below the
        // graduation minimum. Example: with a minimum of 50, level 49 is enabled and level 50 is
        // disabled; any non-zero release disables it.
        if (lookOrReleaseBtn != null)
        {
            if (data.release == 0)
            {
                if (data.lv >= TeacherAndPupilRela.GetPupil_graduation_min_level_limit())
                {
                    lookOrReleaseBtn.isEnabled = false;
                }
                else
                {
                    lookOrReleaseBtn.isEnabled = true;
                }
            }
            else
            {
                lookOrReleaseBtn.isEnabled = false;
            }
        }
    }

    //操作提示框
    private void PopRoleTips()
    {
        // Three fixed actions come first; the fourth is graduation when GetTeacherPupilRela
        // reports MAY_GRADUATION for the pupil's level, otherwise ending the relation. Every item
        // carries the stored data, which its callback receives.
        List<SystemBtnItem> Blist = new List<SystemBtnItem>();
        Blist.Add(new SystemBtnItem(TextManager.GetUIString("UI20154"), OnShowInfoClick, data));
        Blist.Add(new SystemBtnItem(TextManager.GetUIString("UI10049"), OnChatClick, data));
        Blist.Add(new SystemBtnItem(TextManager.GetUIString("UI10052"), OnTeamClick, data));

        TeacherPupilEm relaType = TeacherAndPupilRela.GetTeacherPupilRela(data.lv, 1);
        if (relaType == TeacherPupilEm.MAY_GRADUATION)
        {
            Blist.Add(new SystemBtnItem(TextManager.GetUIString("UI340074"), OnGraduationClick, data));
        }
        else
        {
            Blist.Add(new SystemBtnItem(TextManager.GetUIString("UI340073"), OnRenegadeClick, data));
        }

        // The Information header passes the pupil's name, nation, level, guild, sex and job to the
        // menu.
        Information information = new Information(data.name, data.nation, data.lv, data.guildName, data.sex, data.job, false);

        // The menu is opened first if needed, then filled through CallViewFunc, which hands the
        // view and the list plus header to ReqPopRoleTips.
        if (!GUIManager.HasView<SystemBtnList>())
        {
            GUIManager.ShowView<SystemBtnList>();
        }
        GUIManager.CallViewFunc<SystemBtnList>(ReqPopRoleTips, Blist, information);
    }

    /// <summary>
    /// Needs at least two arguments, the list at index 0 and the Information at index 1, and does
    /// nothing if either is null or the view is not a SystemBtnList.
    /// </summary>
    private void ReqPopRoleTips(IView pView, params object[] args)
    {
        SystemBtnList panel = pView as SystemBtnList;
        if ((panel != null) && (args.Length > 1))
        {
            List<SystemBtnItem> Blist = null;
            Information information = null;
            Blist = (List<SystemBtnItem>)args[0];
            information = (Information)args[1];
            if ((Blist != null) && (information != null))
            {
                panel.SetButtonList(Blist);
                panel.ShowInfo(information);
            }
        }
    }

    //查看信息
    private void OnShowInfoClick(object data = null)
    {
        TeacherAndPupilRela.PersonData pdata = data as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }
        ThirdRoleViewPanel.LookOthers(pdata.name, pdata.job);
    }

    //组队
    private void OnTeamClick(object data = null)
    {
        TeacherAndPupilRela.PersonData pdata = data as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST, new object[] { 2, WideString.ToWideString(pdata.name) });
    }

    //私聊
    private void OnChatClick(object data = null)
    {
        TeacherAndPupilRela.PersonData pdata = data as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }

        // The chat panel is opened on the whisper tab only when it is not already shown; in both
        // cases ReqSetWhisperName then sets the whisper target to the pupil's name.
        if (!GUIManager.HasView<ChatPanel>())
        {
            GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
        }
        GUIManager.CallViewFunc<ChatPanel>(ReqSetWhisperName, pdata.name);
    }

    private void ReqSetWhisperName(IView pView, params object[] args)
    {
        ChatPanel panel = pView as ChatPanel;
        // Requires one argument, which is cast directly to string.
        if ((panel != null) && (args.Length > 0))
        {
            string name = string.Empty;
            name = (string)args[0];
            panel.SetWhisperName(name);
        }
    }

    //解除师徒关系
    private void OnRenegadeClick(object data = null)
    {
        if (data == null)
        {
            return;
        }

        TeacherAndPupilRela.PersonData pdata = data as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }

        string content = string.Empty;
        content = TextManager.GetString("UI340107", pdata.name);

        // The pooled prompt sits on layer 3 with OK and cancel, and keeps the data in okParam so
        // ConfirmRenegade can read the uid after confirmation.
        PromptType notice = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        notice.layer = 3;
        notice.title = TextManager.GetUIString("UI50022");
        notice.content = content;
        notice.style = PromptType.Style.CANCEL;
        notice.okParam = data;
        notice.callback_ok = ConfirmRenegade;

        // Any SystemPrompt already open is destroyed first so that ShowView creates a fresh one
        // for this notice.
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(notice);
    }

    //出师
    private void OnGraduationClick(object data = null)
    {
        if (data == null)
        {
            return;
        }

        TeacherAndPupilRela.PersonData pdata = data as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }

        string content = string.Empty;
        // Same prompt as in OnRenegadeClick with the graduation text; its OK callback is also
        // ConfirmRenegade, so confirming sends the same removal request by uid.
        content = TextManager.GetString("UI340108", pdata.name);

        PromptType notice = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        notice.layer = 3;
        notice.title = TextManager.GetUIString("UI50022");
        notice.content = content;
        notice.style = PromptType.Style.CANCEL;
        notice.okParam = data;
        notice.callback_ok = ConfirmRenegade;
        

        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(notice);
    }

    /// <summary>
    /// OK handler for both prompts: takes the PersonData back out of okParam and asks
    /// TeacherAndPupilRela to remove the relation for its uid.
    /// </summary>
    private void ConfirmRenegade(PromptType data)
    {
        if (data == null)
        {
            return;
        }
        TeacherAndPupilRela.PersonData pdata = data.okParam as TeacherAndPupilRela.PersonData;
        if (pdata == null)
        {
            return;
        }
        TeacherAndPupilRela.QueryRemoveRela(pdata.uid);
    }
}
