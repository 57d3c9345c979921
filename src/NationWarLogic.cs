/*
 * Tracks the nation war schedule pushed by the server and turns it into countdowns and prompts.
 * OnBattleStart(VarList, index) reads the defending nation, battle state, absolute start and end
 * times and a cross-war flag. It then starts a counting timer toward the end time and dispatches
 * on the state. Declare and alert push the seconds until start to
 * NWMessageHandle.NationWarCountdownCallBack; start pushes the seconds until end and, once per
 * instance, schedules a join prompt after a random delay; the closing states push 0. The counting
 * timer hands the last minute to NWarEffectPromptPanel.
 */
using System;
using System.Text;
using UnityEngine;

public class NationWarLogic
{
    /// <summary>
    /// Set the first time the start state schedules the join prompt. Nothing in this class clears
    /// it, so later start messages do not prompt again.
    /// </summary>
    public bool bPromt = false;
    /// <summary>
    /// True once the last-minute panel has been opened for the current countdown. Init and each new
    /// countdown reset it.
    /// </summary>
    bool bCountdown = false;
    /// <summary>
    /// Absolute times on the same seconds scale as GameDefine.GetLocalTotleSecond. Both stay -1
    /// until the first OnBattleStart.
    /// </summary>
    private int start_timer = -1;
    private int end_timer = -1;

    public NationWarLogic()
    {
        Init();
    }

    public int GetNationWarStartTime()
    {
        return start_timer;
    }

    public int GetNationWarEndTime()
    {
        return end_timer;
    }

    /// <summary>
    /// Cancels any running countdown. The constructor calls it, so a new instance starts with no
    /// timer.
    /// </summary>
    public void Init()
    {
        bCountdown = false;
        TimerManager.DestroyTimer("NationWarLogicSetBattleCountDown");
    }

    /// <summary>
    /// Reads five ints from arge starting at index, in this order: defending nation, battle state,
    /// start time, end time and the cross-war flag (0 means not cross-war, any other value means
    /// cross-war). The index is a local copy, so the caller's position does not move.
    /// </summary>
    public void OnBattleStart(SysUtils.VarList arge, int index)
    {
        NationData.SetDefendNation(arge.GetInt(index++));

        NationData.NationBattleState battleState = (NationData.NationBattleState)arge.GetInt(index++);
        NationData.SetNationState(battleState);

        start_timer = arge.GetInt(index++);
        end_timer = arge.GetInt(index++);

        int cross = arge.GetInt(index++);
        if (cross == 0)
        {
            ActiveFunctionPrompt.bIsCrossWar = false;
        }
        else
        {
            ActiveFunctionPrompt.bIsCrossWar = true;
        }
        
        // Seconds left until the end; for example, end_timer 5000 at local time 4880 gives 120.
        // This value drives the countdown for every state, including the closed ones.
        int l_NowTime = GameDefine.GetLocalTotleSecond();
        int last = this.end_timer - l_NowTime;

        SetNationWarCountdown(last);

        switch (battleState)
        {
            case NationData.NationBattleState.NATION_BATTLE_STATE_CLOSE:
                OnBattleEnd();
                break;
            case NationData.NationBattleState.NATION_BATTLE_STATE_DECLARE:
                OnBattleDelay();
                break;
            case NationData.NationBattleState.NATION_BATTLE_STATE_ALERT:
                OnBattleAlert();
                break;
            case NationData.NationBattleState.NATION_BATTLE_STATE_START:
                OnBattleStart();
                break;
            case NationData.NationBattleState.NATION_BATTLE_STATE_END:
                OnBattleEnd();
                break;
            case NationData.NationBattleState.NATION_BATTLE_STATE_BREAK_THEEND:
                OnBattleEnd();
                break;
	    }   
    }

    /// <summary>
    /// Clears bCountdown before starting, so each new schedule may open the last-minute panel
    /// again.
    /// </summary>
    private void SetNationWarCountdown(int last)
    {
        bCountdown = false;
        TimerManager.AddTimerCount("NationWarLogicSetBattleCountDown", 
            last, OnBattleTimeUpdate);
    }

    /// <summary>
    /// Timer tick. The first tick with a count between 1 and 59 opens NWarEffectPromptPanel if
    /// needed, passes it the count and stops this timer, leaving the panel to run the rest of the
    /// countdown. A tick at or below 0, or one after the panel was opened, also stops the timer.
    /// Ticks of 60 or more do nothing beyond the war check.
    /// </summary>
    private void OnBattleTimeUpdate(int count, params object[] args)
    {
        // If the war is no longer in progress the timer is stopped, but the rest of this tick
        // still runs.
        if (!NationData.NationWarStart())
        {
            TimerManager.DestroyTimer("NationWarLogicSetBattleCountDown");
        }

        if (count > 0)
        {
            if (count < 60)
            {
                if (!this.bCountdown)
                {
                    /// 显示倒计时
                    this.bCountdown = true;
                    /// 倒计时
                    if (!GUIManager.HasView<NWarEffectPromptPanel>())
                    {
                        GUIManager.ShowView<NWarEffectPromptPanel>();
                    }
                    
                    GUIManager.CallViewFunc<NWarEffectPromptPanel>(OnCallUpdate, count);

                    TimerManager.DestroyTimer("NationWarLogicSetBattleCountDown");

                }
                else
                {
                    TimerManager.DestroyTimer("NationWarLogicSetBattleCountDown");
                }
            }
        }
        else
        {
            /// 净空计时器
            TimerManager.DestroyTimer("NationWarLogicSetBattleCountDown");
        }
    }

    /// <summary>
    /// Passes the remaining seconds to the panel. It expects exactly one argument, and that
    /// argument must be an int.
    /// </summary>
    private void OnCallUpdate(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        int last = (int)args[0];

        NWarEffectPromptPanel nwar = view as NWarEffectPromptPanel;
        if (nwar != null)
        {
            nwar.SetNationWarCountdown(last);
        }
    }

    void OnBattleDelay()
    {
        OnSetBattleCountDown(start_timer);
    }

    /// <summary>
    /// In the start state, does nothing until the GuoZhanOpen function is unlocked. Otherwise it
    /// pushes the seconds until end, then schedules OnBattleStartTimer once per instance, outside
    /// Athletics scenes. bPromt is set before the Athletics check, so a start received in an
    /// Athletics scene uses up the prompt.
    /// </summary>
    void OnBattleStart()
    {
        if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.GuoZhanOpen))
        {
            return;
        }

        OnSetBattleCountDown(end_timer);

        if (this.bPromt)
        {
            return;
        }
        this.bPromt = true;
        /// 竞技场景不触发
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.Athletics)
        {
            return;
        }

        // Unity's integer Random.Range excludes the upper bound, so the delay is between 0 and 29.
        int random = UnityEngine.Random.Range(0, 30);
        TimerManager.AddTimer("NationWarLogicOnBattleStart", random, OnBattleStartTimer);
    }

    /// <summary>
    /// Queues a failed-style line in SystemText, using the cross-war text when bIsCrossWar is set.
    /// </summary>
    void OnCallText(IView view, params object[] args)
    {
        SystemText systext = view as SystemText;
        if (systext != null)
        {
            PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            type.top = false;
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                type.content = TextManager.GetString("UI30117");
            }
            else
            {
                type.content = TextManager.GetString("ui_nationWar_006");
            }
            type.style = PromptType.Style.FAILED;
            systext.AddText(type);
        }
    }

    /// <summary>
    /// Fills SystemPrompt with a titled dialog. Its confirm callback opens the cross-war or the
    /// ordinary nation selection panel, matching the text chosen.
    /// </summary>
    void OnCallText1(IView view, params object[] args)
    {
        SystemPrompt systpop = view as SystemPrompt;
        if (systpop != null)
        {
            PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            type.layer = 3;
            type.title = TextManager.GetUIString("UI30108");
            type.style = PromptType.Style.CANCEL;
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                type.content = TextManager.GetString("UI30117");
                type.callback_ok = new PromptType.CallFunction(this.OnCallCrossWarConfirm);
            }
            else
            {
                type.content = TextManager.GetString("ui_nationWar_006");
                type.callback_ok = new PromptType.CallFunction(this.OnCallText1Confirm);
            }
            systpop.UpdateContent(type);
        }
    }

    void OnCallText1Confirm(PromptType type)
    {
        GUIManager.ShowView<NWarSelectNationPanel>();
    }

    void OnCallCrossWarConfirm(PromptType type)
    {
        GUIManager.ShowView<CWarSelectNationPanel>();
    }

    /// <summary>
    /// Runs after the random delay and checks again that the war is still on. In the fight scene it
    /// shows a text line. Elsewhere it offers the selection dialog, or, when NWarSelectNationPanel
    /// is already open, only adds a line to NationWarPromptText.
    /// </summary>
    void OnBattleStartTimer()
    {
        if (!NationData.NationWarStart())
        {
            return;
        }

        if (NationData.BInNationWarFightScene()) /// 在战斗场景
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }

            GUIManager.CallViewFunc<SystemText>(OnCallText);
        }
        else
        {
            if (!GUIManager.HasView<NWarSelectNationPanel>())
            {
                if (!GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.ShowView<SystemPrompt>();
                }

                GUIManager.CallViewFunc<SystemPrompt>(OnCallText1);
            }
            else
            {
                if (!GUIManager.HasView<NationWarPromptText>())
                {
                    GUIManager.ShowView<NationWarPromptText>();
                }

                GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWar);
            }
        }
    }
    
    void OnCallNationWar(IView view, params object[] args)
    {
        NationWarPromptText promptText = view as NationWarPromptText;
        if (promptText != null)
        {
            promptText.AddNationWar(TextManager.GetString("ui_nationWar_006"), Color.white);
        }
    }

    /// <summary>
    /// Pushes 0 to the countdown listeners, if any are attached.
    /// </summary>
    void OnBattleEnd()
    {
        /// 刷新倒计时
        if (NWMessageHandle.NationWarCountdownCallBack != null)
        {
            NWMessageHandle.NationWarCountdownCallBack.ExecuteCalls(0);
        }
    }

    void OnBattleAlert()
    {
        OnSetBattleCountDown(start_timer);
    }

    /// <summary>
    /// Pushes time minus the local clock; for example, start_timer 1000 at local time 940 gives 60,
    /// and the value is negative once the time has passed. Nothing is computed when no listener is
    /// attached.
    /// </summary>
    void OnSetBattleCountDown(int time)
    {
        if (NWMessageHandle.NationWarCountdownCallBack != null)
        {
            int l_NowTime = GameDefine.GetLocalTotleSecond();
            int last = time - l_NowTime;

            NWMessageHandle.NationWarCountdownCallBack.ExecuteCalls(last);
        }
    }
}
