/*
 * Shows the progress of a guild impeachment and lets the player respond to it or, as its
 * initiator, cancel it. OnShow puts up placeholder text, registers three GuildDataManager
 * callbacks and requests progress info. The info reply fills impeachData, and only while time
 * remains does UpdateView show the details, pick buttons by comparing the player's name with the
 * initiator, and start a named countdown timer. A repeated response reply disables the respond
 * button. A success reply closes the panel, and the countdown reaching zero closes it and
 * re-queries guild and impeachment info.
 */
using System;
using UnityEngine;

public class GuildImpeachPanel : IView
{
    /// <summary>
    /// Rebuilt from each info reply; its bImpeached flag decides whether the respond button is
    /// still usable and what a click on it does.
    /// </summary>
    private GuildData.GuildImpeachUnit impeachData;

    private UIButton closedBtn;
    private UILabel contentlbl;
    private UILabel captainNameLbl;
    private UILabel initiatorLbl;
    private UILabel responseNumLbl;
    private UILabel lastTimerLbl;
    private UILabel responseBtnLbl;

    private UIButton cancelImpeachBtn;
    private UIButton responseBtn;
    private UIButton cancelResponseBtn;

    private UITexture logo;

    /// <summary>
    /// impeachDataObject holds the detail labels and buttons and is shown only once usable info
    /// arrives; impeachErrorDataObject is the placeholder label shown in its place until then.
    /// </summary>
    private GameObject impeachDataObject;
    private UILabel impeachErrorDataObject;


    public GuildImpeachPanel() : base("GuildImpeachPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        closedBtn = GetChild<UIButton>("BG/ClosedBtn");
        contentlbl = GetChild<UILabel>("contentlbl");
        impeachDataObject = GetChild("ImpeachData");
        impeachErrorDataObject = GetChild<UILabel>("ErrorData");

        captainNameLbl = GetChild<UILabel>("ImpeachData/captainNameLbl");
        initiatorLbl = GetChild<UILabel>("ImpeachData/initiatorLbl");
        responseNumLbl = GetChild<UILabel>("ImpeachData/responseNumLbl");
        lastTimerLbl = GetChild<UILabel>("ImpeachData/lastTimerLbl");
        responseBtnLbl = GetChild<UILabel>("ImpeachData/responseBtn/Label");
        cancelImpeachBtn = GetChild<UIButton>("ImpeachData/cancelImpeachBtn");
        responseBtn = GetChild<UIButton>("ImpeachData/responseBtn");
        cancelResponseBtn = GetChild<UIButton>("ImpeachData/cancelResponseBtn");

        logo = GetChild<UITexture>("logo");
        if (logo != null)
        {
            UtilTools.SetMainTexture(logo, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/renwu"));
        }
    }


    public override void OnShow()
    {
        if (contentlbl != null)
        {
            contentlbl.text = UILabel.ForceBR(TextManager.GetString("ui_form_guild_66"));
        }

        // Until an info reply with remaining time arrives, the details stay hidden and only the
        // placeholder text is visible.
        if (impeachDataObject != null)
        {
            impeachDataObject.SetActive(false);
        }
        if (impeachErrorDataObject != null)
        {
            impeachErrorDataObject.gameObject.SetActive(true);
            impeachErrorDataObject.text = UILabel.ForceBR(TextManager.GetString("ui_form_guild_67"));
        }

        // Registered before the query so the reply reaches OnResponseImpeachInfoCallBack; OnHide
        // removes these same three.
        GuildDataManager.guildResponseImpeachInfoCallBack.AppendCalls(OnResponseImpeachInfoCallBack);
        GuildDataManager.guildResponseImpeachRepeatCallBack.AppendCalls(OnResponseImpeachRepeatCallBack);
        GuildDataManager.guildResponseImpeachSuccessCallBack.AppendCalls(OnResponseImpeachSuccessCallBack);

        QueryImpeachInfo();
    }

    public override void OnHide()
    {
        GuildDataManager.guildResponseImpeachInfoCallBack.RemoveCalls(OnResponseImpeachInfoCallBack);
        GuildDataManager.guildResponseImpeachRepeatCallBack.RemoveCalls(OnResponseImpeachRepeatCallBack);
        GuildDataManager.guildResponseImpeachSuccessCallBack.RemoveCalls(OnResponseImpeachSuccessCallBack);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closedBtn.gameObject)
        {
            Hiding();
        }
        else if (sender == cancelResponseBtn.gameObject)
        {
            Hiding();
        }
        else if (sender == responseBtn.gameObject)
        {
            // The cooldown manager gates this button with a 1.0 second interval; a click it
            // rejects does nothing.
            if (Instance.Get<ButtonCoolTimerManager>().Click(responseBtn.gameObject, 1.0f))
            {
                // A player who has already responded only closes the panel instead of sending
                // another response.
                if (impeachData.bImpeached)
                {
                    Hiding();
                }
                else
                {
                    GuildDataManager.QueryGuildPrespondImpeach();
                }
            }
        }
        else if (sender == cancelImpeachBtn.gameObject)
        {
            // Opens the shared prompt only if it is not already open, then fills it through
            // OnCallSystemPrompt.
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }

            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
        }
    }

    public void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt p = view as SystemPrompt;
        // The prompt data is taken from the object pool; its OK callback, CancelImpeachEvent, is
        // what sends the cancel request.
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        data.layer = 3;
        data.title = TextManager.GetUIString("UI30108");
        data.content = TextManager.GetString("ui_form_guild_45");
        data.style = PromptType.Style.CANCEL;
        data.callback_ok = CancelImpeachEvent;
        if (p != null)
        {
            p.UpdateContent(data);
        }
    }

    public override void OnDestroy()
    {
        impeachData = null;

        closedBtn = null;
        contentlbl = null;
        captainNameLbl = null;
        initiatorLbl = null;
        responseNumLbl = null;
        lastTimerLbl = null;
        responseBtnLbl = null;

        cancelImpeachBtn = null;
        responseBtn = null;
        cancelResponseBtn = null;

        logo = null;
    }


    public void QueryImpeachInfo()
    {
        GuildDataManager.QueryGuildImpeachProgressInfo();
    }

    private void UpdateView()
    {
        if (impeachData == null)
        {
            Hiding();
        }

        if (impeachDataObject != null)
        {
            impeachDataObject.SetActive(true);
        }
        if (impeachErrorDataObject != null)
        {
            impeachErrorDataObject.gameObject.SetActive(false);
        }

        if (contentlbl != null)
        {
            contentlbl.text = UILabel.ForceBR(TextManager.GetString("ui_form_guild_44", impeachData.impeachMaxNum));
        }

        if (captainNameLbl != null)
        {
            captainNameLbl.text = impeachData.captainName;
        }

        if (initiatorLbl != null)
        {
            initiatorLbl.text = impeachData.initiator;
        }

        if (responseNumLbl != null)
        {
            responseNumLbl.text = UtilTools.StringBuilder(impeachData.impeachNum, "/", impeachData.impeachMaxNum);
        }

        if (lastTimerLbl != null)
        {
            // The label is set at once. Then any timer under the same name is destroyed so that
            // each refresh leaves a single countdown, started from the new remaining seconds.
            lastTimerLbl.text = GameDefine.ConvertSecsToHours(impeachData.impeachLastTimer);

            if (TimerManager.IsHaveTimer("UpdateImpeachCountdown"))
            {
                TimerManager.DestroyTimer("UpdateImpeachCountdown");
            }

            TimerManager.AddTimerCount("UpdateImpeachCountdown", impeachData.impeachLastTimer, UpdateImpeachCountdown);
        }

        bool bInitiator = false;
        // The player counts as initiator only when both names are non-empty and string Equals
        // matches them exactly, case included.
        if (ObjectManager.mRole != null && !String.IsNullOrEmpty(impeachData.initiator) && !String.IsNullOrEmpty(ObjectManager.mRole.Name))
        {
            if (ObjectManager.mRole.Name.Equals(impeachData.initiator))
            {
                bInitiator = true;
            }
        }

        // The initiator sees only the cancel impeachment button. Everyone else sees the respond
        // button and cancelResponseBtn, whose click just closes the panel.
        if (bInitiator)
        {
            if (responseBtn != null)
            {
                responseBtn.gameObject.SetActive(false);
            }
            if (cancelResponseBtn != null)
            {
                cancelResponseBtn.gameObject.SetActive(false);
            }

            if (cancelImpeachBtn != null)
            {
                cancelImpeachBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            if (responseBtn != null)
            {
                responseBtn.gameObject.SetActive(true);
            }
            if (cancelResponseBtn != null)
            {
                cancelResponseBtn.gameObject.SetActive(true);
            }

            if (cancelImpeachBtn != null)
            {
                cancelImpeachBtn.gameObject.SetActive(false);
            }


            if (responseBtnLbl != null)
            {
                // After responding, the button shows the other label text and is disabled.
                if (impeachData.bImpeached)
                {
                    responseBtnLbl.text = TextManager.GetUIString("UI450014");
                    responseBtn.isEnabled = false;
                }
                else
                {
                    responseBtnLbl.text = TextManager.GetUIString("UI450012");
                    responseBtn.isEnabled = true;
                }
            }
        }
    }

    /// <summary>
    /// The remaining count is compared with 30*60 = 1800: 1801 is shown in white, while 1800 and
    /// below are shown in red.
    /// </summary>
    private void UpdateImpeachCountdown(int count, params object[] args)
    {
        if (lastTimerLbl != null)
        {
            if (count > 30 * 60)
            {
                lastTimerLbl.text = LabelTool.WhiteString(GameDefine.ConvertSecsToHours(count));
            }
            else
            {
                lastTimerLbl.text = LabelTool.RedString(GameDefine.ConvertSecsToHours(count));

                // At zero or below the panel closes, and fresh guild info and impeachment info are
                // requested.
                if (count <= 0)
                {
                    Hiding();
					GuildDataManager.QueryGuildInfo();
					GuildDataManager.QueryGuildImpeachInfo();
                }
            }
        }
    }


    private void CancelImpeachEvent(PromptType data)
    {
        GuildDataManager.QueryGuildImpeachUnDo();
    }


    private void OnResponseImpeachInfoCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }

        SysUtils.VarList valList = args[0] as SysUtils.VarList;
        if (valList == null)
        {
            return;
        }

        // args[1] is where this reply's fields begin in the VarList. The six reads must follow the
        // order: initiator, captain name, response count, remaining seconds, maximum count, then a
        // responded flag where 1 means true.
        int code = (int)args[1];

        impeachData = new GuildData.GuildImpeachUnit();
        impeachData.initiator = valList.GetWideStr(code++);
        impeachData.captainName = valList.GetWideStr(code++);
        impeachData.impeachNum = valList.GetInt(code++);
        impeachData.impeachLastTimer = valList.GetInt(code++);
        impeachData.impeachMaxNum = valList.GetInt(code++);
        impeachData.bImpeached = (valList.GetInt(code++) == 1);

        // With no time left, for example 0, the view is not updated and the placeholder from
        // OnShow stays.
        if (impeachData.impeachLastTimer > 0)
        {
            UpdateView();
        }
    }

    /// <summary>
    /// Handles the reply to a repeated response: the player is marked as having responded and the
    /// respond button switches to its disabled state.
    /// </summary>
    private void OnResponseImpeachRepeatCallBack(params object[] args)
    {
        if (impeachData != null)
        {
            impeachData.bImpeached = true;
        }

        if (responseBtnLbl != null)
        {
            if (impeachData.bImpeached)
            {
                responseBtnLbl.text = TextManager.GetUIString("UI450014");
                responseBtn.isEnabled = false;
            }
            else
            {
                responseBtnLbl.text = TextManager.GetUIString("UI450012");
                responseBtn.isEnabled = true;
            }
        }
    }
    /// <summary>
    /// A successful response closes the panel.
    /// </summary>
    private void OnResponseImpeachSuccessCallBack(params object[] args)
    {
        Hiding();
    }

}
