/*
 * Drives the battle scene's top-right HUD: a countdown label and a leave button. SetBattleLastTime
 * turns the server's end timestamp into seconds left and starts a named TimerManager countdown
 * that calls UpdateDailyFightCountdown. The first tick at or under 60 seconds opens
 * DailyFightEffectPanel. The top area is hidden on show until HideOrOpenDailyFightView(true),
 * which also asks the server for the end time; the reply comes back through DailyFightManager.
 * OnHide stops the timer and closes the effect panel.
 */
using UnityEngine;


public class DailyFightPanel : IView
{
    UILabel timerLbl;
    UIButton leaveBtn;

    GameObject topPrompt;

    bool bEffect;
    int count;

    bool bFirst;

    public DailyFightPanel()
        : base("DailyFightPanel")
    {
        isDefault = true;
    }

    public override void OnStart()
    {
        timerLbl = GetChild<UILabel>("Top_Right/logo/time");
        leaveBtn = GetChild<UIButton>("Top_Right/quit");

        topPrompt = GetChild("Top_Right");
    }

    /// <summary>
    /// Resets the once-per-showing flags, so the start countdown and the 60-second effect can fire
    /// again after a re-show.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        bFirst = true;
        bEffect = false;
        topPrompt.SetActive(false);
        count = 0;
    }

    //长时间后上场景 倒计时修正 
    public void SetBattleLastTime(long lastTime)
    {
        // lastTime is an absolute timestamp. For example, now + 600 gives a count of 600 seconds,
        // cast to int.
        long pastTime = lastTime - GameDefine.GetUTCTime();
        count = (int)pastTime;
        //开启更新
        TimerManager.AddTimerCount("UpdateDailyFightCountdown", count,this.UpdateDailyFightCountdown);
        // The 3-second start countdown appears only when the time left is within 10 seconds of
        // DailyFightData's battle length, and only on the first call since OnShow. Any existing
        // CountDownPanel is destroyed first so that only one is shown.
        if (Mathf.Abs(count - DailyFightData.GetDailyFightLastTime()) <= 10 && bFirst)
        {
            if (GUIManager.HasView<CountDownPanel>())
            {
                GUIManager.DestroyView<CountDownPanel>();
            }
            bFirst = false;
            GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(3, true, 2, string.Empty, null));
            
        }
    }

    public void HideOrOpenDailyFightView(bool result)
    {
        if (result)
        {
            DailyFightManager.RequestDailyFightLastTime();

        }
        topPrompt.SetActive(result);
    }

    public override void OnHide()
    {
        base.OnHide();
        // Stops the countdown so it does not keep writing to this panel's label after the panel is
        // hidden.
        TimerManager.DestroyTimer("UpdateDailyFightCountdown");
        if (GUIManager.HasView<DailyFightEffectPanel>())
        {
            GUIManager.DestroyView<DailyFightEffectPanel>();
        }
    }

    public override void OnDestroy()
    {
        timerLbl = null;
        leaveBtn = null;
        topPrompt = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        //离开 每日国战 准备场景
        if (sender == leaveBtn.gameObject)
        {
            if (!GUIManager.HasView<SystemPrompt>())
                GUIManager.ShowView<SystemPrompt>();
            GUIManager.CallViewFunc<SystemPrompt>(OnCallText);
        }
    }

    static PromptType.CallFunction vf;
    /// <summary>
    /// Builds a confirmation dialog on layer 3. Only OK sends the leave request; cancelling does
    /// nothing here.
    /// </summary>
    void OnCallText(IView view, params object[] args)
    {
        SystemPrompt panel = view as SystemPrompt;
        PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        info.layer = 3;
        info.title = TextManager.GetUIString("UI30108");
        info.content = TextManager.GetString("DailyFight_10");
        info.style = PromptType.Style.CANCEL;
        info.callback_ok = (data) =>
        {
            DailyFightManager.LeaveDailyFightSence();
        };
        if (null != panel) panel.UpdateContent(info);
    }

    public void UpdateDailyFightCountdown(int count, params object[] args)
    {
        if (count > 0)
        {
            timerLbl.text = GameDefine.ConvertSecsToTime(count);
            // bEffect makes the effect panel open only once per showing, at the first tick of 60
            // seconds or less.
            if (count <= 60 && !bEffect)
            {
                bEffect = true;
                if (!GUIManager.HasView<DailyFightEffectPanel>())
                    GUIManager.ShowView<DailyFightEffectPanel>(); 
                GUIManager.CallViewFunc<DailyFightEffectPanel>(OnCallUpdate,count);
            }
        }
        else
        {
            // A count of zero or less shows "00:00" instead of formatting the value.
            timerLbl.text = "00:00";
        }
    }

    void OnCallUpdate(IView view, params object[] args)
    {
        if (null == args || args.Length != 1)
            return;

        // The count arrives as a boxed int from UpdateDailyFightCountdown.
        int counts = (int)args[0];
        DailyFightEffectPanel panel = view as DailyFightEffectPanel;
        if (panel != null)
            panel.SetDailyFightCountdown(counts);
    }
}
