/*
 * Shows a countdown toward the static end_time and a quit button for a cross-server map match
 * view. On show, the remaining whole seconds start a TimerManager timer keyed
 * "MapMatchCrossServerPanel", whose handler writes the formatted time into the label. Hide and
 * destroy both remove that timer by the same key. Quit opens a pooled confirmation prompt, and
 * only the prompt's OK callback sends the cancel request.
 */
using UnityEngine;

public class MapMatchCrossServerPanel : IView
{
    public MapMatchCrossServerPanel()
        : base("MapMatchCrossServerPanel")
    {
        isGuideDefault = true;
        isDefault      = true;
    }

    /// <summary>
    /// Compared against Time.time, so outside code must set it on that clock; when it is not in the
    /// future, no timer starts and the label is left unchanged.
    /// </summary>
    public static float end_time = 0;

    private UIButton m_quit;
    private UILabel m_timeleft;
    public override void OnStart()
    {
        m_quit = GetChild<UIButton>("quit");
        m_timeleft = GetChild<UILabel>("TimeLeft/alonetime");
    }
    public void setLbtime(int count, params object[] args)
    {
        m_timeleft.text = GameDefine.ConvertSecsToTime(count);
    }
    public void timeLeft()
    {
        if (end_time > Time.time)
        {
            // The cast truncates toward zero: end_time 130.7 with Time.time 100.2 gives 30.
            int difference = (int)(end_time - Time.time);
            TimerManager.AddTimerCount("MapMatchCrossServerPanel", difference, new TimerManager.TimerManagerCountHandlerArgs(setLbtime));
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
        TimerManager.DestroyTimer("MapMatchCrossServerPanel");
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_quit.gameObject)
        {
            string content = string.Empty;
            content = TextManager.GetUIString("UI231019");

            PromptType param2 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            param2.layer = 3;
            param2.title = TextManager.GetUIString("UI50022");
            param2.content = content;
            param2.style = PromptType.Style.CANCEL;
            param2.callback_ok = ConfirmQuit;
            GUIManager.ShowView<SystemPrompt>(param2);
           
        }
    }

    private void ConfirmQuit(PromptType data)
    {
        TreasurySeekingPanel.ReqCancelAutoNextEntry();
    }
    public override void OnDestroy()
    {
        TreasurySeekingPanel.ShowAutoSeekingPrompt(false);
        TimerManager.DestroyTimer("MapMatchCrossServerPanel");
        m_quit = null;
        m_timeleft = null;
        base.OnDestroy();
    }
}
