/*
 * Default panel during an arena match. It listens for arena server messages from OnCreate until
 * OnDestroy. OnAthleticsRecive branches on the sub-process id at position 2: the wait message
 * recreates the countdown panel with a count; the enter message removes the countdown, shows the
 * timer strip and starts a timer; the end message hides the strip and recreates the result panel.
 * The quit button and the back button both send a leave request, and OnHide destroys the match
 * timer.
 */
using UnityEngine;

public class AchieticsWindowPanel : IView
{
    const string ACHIETICS_START_KEY = "AchieticsStartKey";
    UIButton mquit;
    UILabel mtime;
    GameObject moffset;

    public AchieticsWindowPanel() : base("AchieticsWindowPanel")
    {
        bClosedOnSenceChange = true;
        isDefault = true;
        isCanCloseDirect = BackBtnType.SecretBack;
    }
    
    public override void OnStart()
    {
        mquit = GetChild<UIButton>("offset/quit");
        mtime = GetChild<UILabel>("offset/time");
        moffset = GetChild("offset");

        moffset.SetActive(false);
    }

    public override void OnCreate(object arge)
    {
        base.OnCreate(arge);
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_ARENA_MSG, OnAthleticsRecive);
    }

    public override void OnShow()
    {
        base.OnShow();
    }
    public override void OnHide()
    {
        base.OnHide();

        TimerManager.Destroy(ACHIETICS_START_KEY);
    }
    
    void OnAthleticsRecive(SysUtils.VarList args)
    {
        int index = 2;
        int subProcessId = args.GetInt(index++);

        if (subProcessId == (int)ArenaCustomMsgProc.ENTER_ARENA_BEFORE_WAIT_TM)
        {
            int count = args.GetInt(index++);

            // An existing countdown panel is destroyed first, so the panel is opened anew with
            // this count.
            if (GUIManager.HasView<AchieticsCountDownPanel>())
            {
                GUIManager.DestroyView<AchieticsCountDownPanel>();
            }
            GUIManager.ShowView<AchieticsCountDownPanel>(count);
        }
        else if (subProcessId == (int)ArenaCustomMsgProc.ENTER_ARENA)
        {
            if (GUIManager.HasView<AchieticsCountDownPanel>())
            {
                GUIManager.DestroyView<AchieticsCountDownPanel>();
            }
            moffset.SetActive(true);
            int count = args.GetInt(index++);
            TimerManager.AddTimerCount(ACHIETICS_START_KEY, count, OnStartFightTime);
        }
        else if (subProcessId == (int)ArenaCustomMsgProc.END_ARENA)
        {
            moffset.SetActive(false);
            if (GUIManager.HasView<AchieticsResultPanel>())
            {
                GUIManager.DestroyView<AchieticsResultPanel>();
            }

            // The result panel gets its own copy of the message. It reads from position 3, right
            // after the sub-process id.
            SysUtils.VarList list = SysUtils.VarList.GetVarList();
            list.Copy(args);
            GUIManager.ShowView<AchieticsResultPanel>(list);
        }
    }

    /// <summary>
    /// Updates the time label for each count of 0 or more; negative counts are ignored.
    /// </summary>
    void OnStartFightTime(int count, params object[] args)
    {
        if (count >= 0)
        {
            mtime.text = UtilTools.TimeFormat(count);
        }
    }
    #region Click
    public override void OnClick(GameObject sender, object param)
    {
        if (mquit.gameObject == sender)
        {
            ShareClick();
        }
    }

    public override void OnBackBtn()
    {
        ShareClick();
    }

    /// <summary>
    /// Sends only the leave request; the panel itself is not hidden here.
    /// </summary>
    void ShareClick()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ARENA_MSG, (int)ArenaCustomMsgProc.LEAVE_ARENA);
    }
    #endregion

    public override void OnDestroy()
    {
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_ARENA_MSG, OnAthleticsRecive);

        mquit = null;
        mtime = null;
        moffset = null;
        base.OnDestroy();
    }
}
