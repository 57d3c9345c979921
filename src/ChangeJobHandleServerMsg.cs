/*
 * Handles server replies to the change-race custom message and keeps their results in static
 * fields that ChangeJobPanel reads. A state reply records the original job, current job and finish
 * time, then refreshes the open panel and the main-view countdown. A success reply shows a message
 * box and starts a three-second timer that returns the player to role selection.
 */
using SysUtils;

public class ChangeJobHandleServerMsg
{
    /// <summary>
    /// Read by ChangeJobPanel.GetOriginalModelInfoList; a value of 0 there means no candidate jobs
    /// are listed.
    /// </summary>
    public static int originalJob = 0;
    public static int mCurrentJobIndex;
    public static long changeJobStateFinishTime;

    public static void OnRegistCallBackChangeJob(VarList args)
    {
        // The subtype code sits at argument index 2, and each handler reads its payload from the
        // next index onward.
        int index = 2;
        ChangeJobMsgDefine.ChangeJobServerMsgToClient enumType = (ChangeJobMsgDefine.ChangeJobServerMsgToClient)args.GetInt(index++);
        switch (enumType)
        {
        case ChangeJobMsgDefine.ChangeJobServerMsgToClient.SS_CHANGE_JOB_STATE:
            OnShowCurrentChangeJobState(args, index);
            break;
        case ChangeJobMsgDefine.ChangeJobServerMsgToClient.SC_CHANGE_JOB_SUCCUSS:
            OnShowChangeJobTip(args, index);
            break;
        default:
            break;
        }
    }

    private static void OnShowCurrentChangeJobState(VarList args, int index)
    {
        originalJob = args.GetInt(index++);
        int mCurrentJob = args.GetInt(index++);
        changeJobStateFinishTime = args.GetInt64(index++);

        // Both branches leave mCurrentJobIndex equal to the received current job, since the else
        // branch runs only when that job equals originalJob.
        if (mCurrentJob != originalJob)
        {
            mCurrentJobIndex = mCurrentJob;

        }
        else
        {
            mCurrentJobIndex = originalJob;

        }

        // The panel and the main view are refreshed only if they are already open; otherwise the
        // stored values wait until they are next read.
        ChangeJobPanel panel = GUIManager.GetViewRuning<ChangeJobPanel>(typeof(ChangeJobPanel).Name);
        if (panel != null)
        {
            panel.GetOriginalModelInfoList();
        }

        //countdown
        PlayerMainViewPanel mainView = GUIManager.GetViewRuning<PlayerMainViewPanel>(typeof(PlayerMainViewPanel).Name);
        if (mainView != null)
        {
            MainViewContainer mainViewContainer = mainView.GetViewContainer("CharacterUnit");
            if (mainViewContainer != null)
            {
                CharacterContainer characterContainer = (CharacterContainer)mainViewContainer;
                if (characterContainer != null)
                {
                    characterContainer.OnShowCountDown();
                }
            }

        }
    }

    private static void OnShowChangeJobTip(VarList args, int index)
    {
        // Codes 1 to 4 choose the message text. Any other code shows nothing, but the
        // return-to-role-selection timer is still started.
        int showType = args.GetInt(index++);
        if (showType == 1)
        {
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UIchangerace014"), PromptType.Style.HIDE, null, null, null, null);
        }
        else if (showType == 2)
        {
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UIchangerace016"), PromptType.Style.HIDE, null, null, null, null);
        }
        else if (showType == 3)
        {
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UIchangerace015"), PromptType.Style.HIDE, null, null, null, null);
        }
        else if (showType == 4)
        {
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UIchangerace017"), PromptType.Style.HIDE, null, null, null, null);
        }
        TimerManager.AddTimer("OnJumpReChooseRole", 3f, JumpReChooseRole);
    }
    private static void JumpReChooseRole()
    {
        // Any open prompt, including the success box, is closed before returning to role
        // selection.
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        Instance.Get<Game>().ReChooseRole();

        TimerManager.DestroyTimer("OnJumpReChooseRole");
    }
}
