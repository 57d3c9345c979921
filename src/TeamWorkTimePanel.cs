/*
 * Shows a countdown toward the static end_time and a quit button during a team activity. OnShow
 * starts a "TeamWorkTime" timer for the remaining whole seconds, whose handler writes the
 * formatted time into the label. Hide and destroy remove that timer by the same key. Quit opens a
 * pooled confirmation prompt, and its OK callback sends a leave message chosen by
 * CrossServerMatchManager.bIsTeamCrossServer.
 */
using UnityEngine;

public class TeamWorkTimePanel : IView
{
    public TeamWorkTimePanel()
        : base("TeamWorkTimePanel")
    {
        isGuideDefault = true;
        isDefault      = true;
    }

    /// <summary>
    /// Read against Time.time; when it is not in the future, no timer starts and the label is left
    /// unchanged.
    /// </summary>
    public static float end_time = 0;

    private UIButton m_quit;
    private UILabel m_timeleft;
    public override void OnStart()
    {
        m_quit = GetChild<UIButton>("quit");
        m_timeleft = GetChild<UILabel>("TimeLeft/alonetime");
    }
    public void setLbtime(int count,params object[] args)
    {
        m_timeleft.text = GameDefine.ConvertSecsToTime(count);
    }
    public void timeLeft()
    {
        if (end_time > Time.time)
        {
            // The cast truncates toward zero: 45.9 seconds left gives 45.
            int difference = (int)(end_time - Time.time);
            TimerManager.AddTimerCount("TeamWorkTime",difference,new TimerManager.TimerManagerCountHandlerArgs(setLbtime));
        }
    }
    public override void OnShow()
    {
        base.OnShow();
        timeLeft();
    }
    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer("TeamWorkTime");
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_quit.gameObject)
        {
            string content = string.Empty;
            content = TextManager.GetUIString("UISentence0014");

            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = 3;
            prompt.title = TextManager.GetUIString("UI50022");
            prompt.content = content;
            prompt.style = PromptType.Style.CANCEL;
            prompt.callback_ok = ConfirmQuit;
            GUIManager.ShowView<SystemPrompt>(prompt);

        }
    }
    private void ConfirmQuit(PromptType data)
    {
        // When not in team cross-server mode this sends an item-scene message with 4; otherwise it
        // sends a team-member message with 1 and leaves the flag as it is.
        if (CrossServerMatchManager.bIsTeamCrossServer == false)
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, new object[] { 4 });
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_TEAM_MEMBER, new object[] { 1 });
        }
    }
    public override void OnDestroy()
    {
        TimerManager.DestroyTimer("TeamWorkTime");
        m_quit = null;
        m_timeleft = null;
        base.OnDestroy();
    }
}
