/*
 * Overlay panel with three parts: a flag-flash banner, a war countdown and a leave prompt. OnStart
 * caches the child objects, OnShow hides all three, and OnHide destroys the named timers the panel
 * uses. FlagFlash runs a timed sequence: the logo scales and fades in over 0.5 seconds, starts
 * fading out after 2 seconds over 2 seconds, and the banner is hidden after 2 more seconds. The
 * countdown is driven by a counting timer named "SetNationWarCountdown".
 */
using UnityEngine;

public class NWarEffectPromptPanel : IView
{
    GameObject flagFlashObj;
    UISpriteAnimation flagFlashAnim;
    UISprite flagFlashLogo;
    UINumLabel CountdownLbl;
    GameObject CountDownObj;
    GameObject leavePrompt;

    public NWarEffectPromptPanel() : base("NWarEffectPromptPanel")
    {
        isSound = false;
        isDefault = true;
        uiFlag = (int)GUIUtil.GUILayerKind.TEACHER;
    }

    public override void OnStart()
    {
        CountdownLbl = GetChild<UINumLabel>("Countdown/CountdownNum");
        CountDownObj = GetChild("Countdown");

        flagFlashObj = GetChild("flagFlash");
        flagFlashAnim = GetChild<UISpriteAnimation>("flagFlash/effect");
        flagFlashLogo = GetChild<UISprite>("flagFlash/logo");

        leavePrompt = GetChild("leavePrompt");

        if (flagFlashAnim != null)
        {
            // When the sprite animation finishes, only the effect object is hidden; the logo and
            // banner are hidden later by the stage timers.
            flagFlashAnim.m_callBack = OnFlashAnim;
        }
    }

    public void OnFlashAnim()
    {
        if (flagFlashAnim != null)
        {
            flagFlashAnim.gameObject.SetActive(false);
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        CountDownObj.SetActive(false);

        flagFlashObj.SetActive(false);
        leavePrompt.SetActive(false);
    }

    public override void OnHide()
    {
        base.OnHide();

        // Stops the pending countdown and flash-stage timers by name, so they do not fire while
        // the panel is hidden.
        TimerManager.DestroyTimer("SetNationWarCountdown");
        TimerManager.DestroyTimer("OnFirstStageOver");
        TimerManager.DestroyTimer("OnSecondStageOver");
    }

    public override void OnDestroy()
    {
        flagFlashObj = null;
        flagFlashAnim = null;
        flagFlashLogo = null;

        CountdownLbl = null;
        CountDownObj = null;
        leavePrompt = null;

        base.OnDestroy();
    }

    /// <summary>
    /// 战旗改变
    /// </summary>
    /// <param name="arge"></param>
    /// <param name="index"></param>
    public void FlagFlash(SysUtils.VarList arge, int index)
    {

        // Reads the camp at index and the flag type right after it. Nothing is shown without a
        // role or outside the nation-war fight scene.
        if (ObjectManager.mRole == null)
        {
            return;
        }

        if (!NationData.BInNationWarFightScene())
        {
            return;
        }

        int camp = arge.GetInt(index++);

        if (ActiveFunctionPrompt.bIsCrossWar) // 跨服战只有进攻方才有显示
        {
            // In the cross-server war the banner shows only when the message camp is 1 and the
            // role's own camp is also 1; every other pair returns.
            int campRole = ObjectManager.mRole.mCamp;   //1进攻方 2防守方
            if (camp == 1 && campRole == 1) // 国战飞报只有进攻方才有显示，且自己是进攻方
            {

            }

            else
            {
                return;
            }
        }
        else
        {
            int nation = ObjectManager.mRole.Nation;   

            // On the same server it shows when the defender status of the role's nation matches
            // camp == 2. A defending nation sees camp 2 flashes, an attacking nation sees camp 1,
            // and other camp values show only for a non-defending nation.
            if (NationData.CheckIsDefend(nation) != (camp == 2))
            {
                return;
            }
        }

        int type = arge.GetInt(index++);
        if (flagFlashObj == null ||
           flagFlashAnim == null ||
           flagFlashLogo == null)
        {
            return;
        }

        flagFlashObj.SetActive(true);
        flagFlashAnim.gameObject.SetActive(true);
        flagFlashLogo.gameObject.SetActive(true);

        // Types 2 to 5 each pick a logo sprite. Any other type hides the banner and returns before
        // any tween or timer starts.
        switch (type)
        {
            case 2:
                {
                    flagFlashLogo.spriteName = "zhongluwaiqi";
                }
                break;
            case 3:
                {
                    flagFlashLogo.spriteName = "zuoluzhanqi";
                }
                break;
            case 4:
                {
                    flagFlashLogo.spriteName = "youluzhanqi";
                }
                break;
            case 5:
                {
                    flagFlashLogo.spriteName = "zhongluneiqi";
                }
                break;
            default:
                flagFlashObj.SetActive(false);
                return;
        }

        // Scale from zero to full and alpha from 0 to 1, both over 0.5 seconds, give the appear
        // effect.
        var xyTween = TweenerManager.Instance.BeginScale(flagFlashLogo.gameObject, 0.5f, Vector3.one);
        xyTween.from = Vector3.zero;
        xyTween.to = Vector3.one;

        CTweenAlpha tweenAlpha = TweenerManager.Instance.BeginAlpha(flagFlashLogo.gameObject, 0.5f, 1f);
        tweenAlpha.from = 0.0f;
        tweenAlpha.to = 1.0f;

        // Starts the fade-out stage 2 seconds from now; the sprite animation is restarted at the
        // same time.
        TimerManager.AddDelayTimer("OnFirstStageOver", 2f, OnFirstStageOver);
        if (flagFlashAnim != null)
        {
            flagFlashAnim.Reset(1);
        }
    }

    /// <summary>
    /// Fades the logo from 1 to 0 over 2 seconds and schedules the final hide 2 seconds later, so
    /// the banner is gone about 4 seconds after FlagFlash.
    /// </summary>
    void OnFirstStageOver()
    {
        if (flagFlashLogo == null)
            return;

        TimerManager.AddDelayTimer("OnSecondStageOver", 2f, OnSecondStageOver);

        CTweenAlpha tweenAlpha = TweenerManager.Instance.BeginAlpha(flagFlashLogo.gameObject, 2f, 0f);
        tweenAlpha.from = 1f;
        tweenAlpha.to = 0f;
    }

    void OnSecondStageOver()
    {
        if (flagFlashObj != null)
        {
            flagFlashObj.SetActive(false);
        }

        if (flagFlashLogo != null)
        {
            flagFlashLogo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 国战倒计时
    /// </summary>
    /// <param name="time"></param>
    public void SetNationWarCountdown(int time)
    {
        // A time of 0 or less hides the countdown and stops its timer. A positive time shows it
        // and starts counting only inside the fight scene; outside that scene it is just hidden.
        if (time <= 0)
        {
            if (CountDownObj != null && CountDownObj.activeSelf)
            {
                CountDownObj.SetActive(false);
            }

            TimerManager.DestroyTimer("SetNationWarCountdown");
        }
        else if (NationData.BInNationWarFightScene())
        {
            if (!CountDownObj.activeSelf)
            {
                CountDownObj.SetActive(true);
            }

            TimerManager.AddTimerCount("SetNationWarCountdown", time, OnSetNationWarCountdownTimer);
        }
      
        else
        {
            if (CountDownObj != null && CountDownObj.activeSelf)
            {
                CountDownObj.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Tick for the countdown timer. Positive counts are written to the number label, and a count
    /// of 0 or less hides the countdown object.
    /// </summary>
    private void OnSetNationWarCountdownTimer(int count, params object[] args)
    {
        if (CountdownLbl == null || CountDownObj == null)
        {
            return;
        }

        if (count > 0)
        {
            CountdownLbl.WriteConstomNumText(count.ToString(), "}", string.Empty);
        }
        else
        {
            if (CountDownObj != null && CountDownObj.activeSelf)
            {
                CountDownObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 打开国战准备结束前的确认提示
    /// </summary>
    public void OpenLeavePrompt()
    {
        // Only shows the prompt; OnShow is what hides it again.
        if (leavePrompt != null)
        {
            leavePrompt.SetActive(true);
        }
    }
}
