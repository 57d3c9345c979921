/*
 * Shows two HUD elements: a queue of buff icons that pop up one at a time, and a countdown bar for
 * a skill cast. BuffTip receives buff additions from BufferManager and queues the ones flagged for
 * display. A repeating "DisplayBuff" timer then takes one entry per mfDelay seconds, loads its
 * picture asynchronously, scales it in and hides it 1.5 seconds later. StartSkillTime drives a
 * "SkillJingDu" timer that counts down and updates the slider, and the timer destroys itself at
 * zero. OnStart must run first, because the handlers use the child objects it looks up.
 */
using System.Collections.Generic;
using UnityEngine;


public class SkillEffectContainer:MainViewContainer
{
    private GameObject skillObj;
    private GameObject tipObj;
    private UITexture skillTip2d;
    private UISlider mSkillJingDu;
    private UILabel mSkillLabel;
    private float mMaxTime;
    private float mCurTime;
    /// <summary>
    /// Pending buffs in arrival order; Contains keeps each BufferData in the list at most once.
    /// </summary>
    private List<BufferData> mDisplayBuffList = new List<BufferData>();
    /// <summary>
    /// Seconds between popups, used as the "DisplayBuff" repeat interval.
    /// </summary>
    private float mfDelay = 2.0f;

    public SkillEffectContainer(GameObject go)
        : base(go, true, true, true)
    {
    }

    public override void OnDestroy()
    {
        skillObj = null;
        tipObj = null;
        skillTip2d = null;
        mSkillJingDu = null;
        mSkillLabel = null;
        base.OnDestroy();
    }

    public override void OnStart()
    {
        base.OnStart();

        skillTip2d = GetChild<UITexture>("tip/SkillTip");
        tipObj = GetChild("tip");
        tipObj.SetActive(false);

        skillObj = GetChild("skill");
        mSkillJingDu = GetChild<UISlider>("skill/JingDu");
        mSkillLabel = GetChild<UILabel>("skill/JingDu/Label");
        skillObj.SetActive(false);
    }


    public override void OnShow(params object[] args)
    {
        base.OnShow(args);
        Active = true;
        OnRoleEnter();
    }


    public override void OnRoleEnter()
    {
        base.OnRoleEnter();
        mDisplayBuffList.Clear();
        Instance.Get<BufferManager>().mBuffAdd.AppendCalls(BuffTip);
    }


    public override void OnSceneExit()
    {
        base.OnSceneExit();
        Instance.Get<BufferManager>().mBuffAdd.RemoveCalls(BuffTip);
    }

    private void BuffTip(params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        // args[0] must be a BufferVo, or the cast throws; only miShowOnUI == 1 is queued.
        if (vo == null || vo.BufferData == null || vo.BufferData.miShowOnUI != 1) return;

        if (!mDisplayBuffList.Contains(vo.BufferData))
            mDisplayBuffList.Add(vo.BufferData);

        // An existing timer means a sequence is running, so the new buff just waits in the queue.
        // The direct call shows the first buff now rather than after mfDelay.
        if (!TimerManager.IsHaveTimer("DisplayBuff"))
        {
            TimerManager.AddTimerRepeat("DisplayBuff", mfDelay, ShowSkillTip);
            ShowSkillTip();
        }
    }


    public override void OnHide()
    {
        base.OnHide();
        Active = false;
       
        tipObj.SetActive(false);
        skillObj.SetActive(false);

        TimerManager.DestroyTimer("SkillJingDu");
        TimerManager.DestroyTimer("DisPlayAnimal");
    }


    public void StartSkillTime(float time)
    {
        // The input is milliseconds: 2500 gives mCurTime = mMaxTime = 2.5, a full bar. Calling
        // again while running only resets the values, and the existing timer keeps ticking.
        mCurTime = mMaxTime = time / 1000.0f;

        if (!TimerManager.IsHaveTimer("SkillJingDu"))
        {
            TimerManager.AddTimerRepeat("SkillJingDu", 0.0f, SkillJingDuHandle);
        }
    }


    public void BreakSkillTime()
    {
        // Zero falls into SetSkillJingDu's else branch, which hides the bar and destroys the timer
        // at once.
        mCurTime = mMaxTime = 0.0f;
        SetSkillJingDu();
    }


    private void SetSkillJingDu()
    {
        if (mCurTime > 0)
        {
            if (!skillObj.activeSelf)
                skillObj.SetActive(true);

            // mCurTime starts equal to mMaxTime and only falls, so a positive mCurTime means the
            // division is safe. Example: 1.0 left of 2.5 gives 0.4 and the label "1.0s".
            mSkillJingDu.value = mCurTime / mMaxTime;
            mSkillLabel.text = UtilTools.StringBuilder(mCurTime.ToString("f1"), "s");
        }
        else
        {
            if (skillObj.activeSelf)
                skillObj.SetActive(false);

            TimerManager.DestroyTimer("SkillJingDu");
        }
    }


    private void SkillJingDuHandle()
    {
        // Subtracting Time.deltaTime makes the countdown follow elapsed time, whatever the call
        // rate.
        mCurTime -= Time.deltaTime;
        SetSkillJingDu();
    }


    private void ShowSkillTip()
    {
        // A null entry or an empty path recurses to the next entry within the same tick. An empty
        // queue destroys the timer, so the next BuffTip starts a new one.
        if (mDisplayBuffList.Count > 0)
        {
            BufferData data = mDisplayBuffList[0];
            mDisplayBuffList.RemoveAt(0);

            if (data != null)
                ShowSkillTip(data.mstrPicPath);
            else
                ShowSkillTip();
        }
        else
        {
            TimerManager.DestroyTimer("DisplayBuff");
        }
    }

    private void ShowSkillTip(string strPicPath)
    {
        if (string.IsNullOrEmpty(strPicPath))
        {
            ShowSkillTip();
            return;
        }

        // The tip appears only when this async load calls back.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath,strPicPath), false, OnTextureLoaded);
    }


    void OnTextureLoaded(VarStore args)
    {
        if (args[0] != null && skillTip2d != null)
        {
            tipObj.SetActive(true);

            // The loaded asset may be either a texture or a material.
            if (args[0] is Texture2D)
                skillTip2d.mainTexture = args[0] as Texture2D;
            else
                skillTip2d.material = args[0] as Material;

            skillTip2d.width = 206;
            skillTip2d.height = 206;

            DisPlayAnimal(skillTip2d);
        }

        ResourceManager.UnloadAsset(args);
    }


    void DisPlayAnimal(UITexture t2d)
    {
        if (t2d == null || t2d.gameObject == null) return;

        GameObject go = t2d.gameObject;
        Vector3 vet = Vector3.zero;

        vet.x = 0;
        vet.y = 0;
        vet.z = 1;
        // Zero x and y scale lets the 0.2 s ease-out tween grow the icon to full size.
        go.transform.localScale = vet;

        CTweenScale sca = TweenerManager.Instance.BeginScale(go, 0.2f, Vector3.one);
        sca.method = CTweener.Method.EaseOut;

        // Hides after 1.5 s, which is less than mfDelay, so a promptly loaded icon is gone before
        // the next tick.
        TimerManager.AddTimer("DisPlayAnimal", 1.5f, OnDisPlayAnimal, t2d);
    }


    void OnDisPlayAnimal(params object[] args)
    {
        // This is the UITexture passed to AddTimer in DisPlayAnimal.
        UITexture t2d = args[0] as UITexture;
        if (t2d != null)
        {
            t2d.material = null;
            tipObj.SetActive(false);
        }
    }
}
