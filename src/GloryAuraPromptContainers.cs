/*
 * A panel of up to four TIPS-mode aura slots that slides in and out, filled from one
 * comma-separated id string. A toggle button tweens the panel between the hidden and shown x
 * offsets over 0.5 s. A timer of the same length clears the tweening flag and flips the button's
 * arrow. The tweening and bplaying flags block the toggle while a slide runs or while outside code
 * has locked the panel open through GloryAuraObjectTweenStart and GloryAuraObjectTweenEnd. Press
 * events go to each slot in turn until one claims them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GloryAuraPromptContainers : SubUIObject
{
    public GloryAuraPromptContainers(GameObject go)
        : base(go)
    {

    }

    /// <summary>
    /// row is 1-based: row 1 gives index 0, and anything outside the list gives null. The list
    /// holds only the children that were found, so a missing child shifts the later rows.
    /// </summary>
    public GloryAuraObject GetGloryAuraObject(int row)
    {
        int index = row - 1;
        if ((index) < 0 || index >= gloryAuraList.Count)
        {
            return null;
        }
        return gloryAuraList[index];
    }

    private UISprite btn;

    /// <summary>
    /// 光环队列
    /// </summary>
    private List<GloryAuraObject> gloryAuraList = new List<GloryAuraObject>();

    /// <summary>
    /// Local x offsets of the panel when slid away and when slid out.
    /// </summary>
    private Vector3 hidePosition = new Vector3(-180f, 0, 0);
    private Vector3 showPosition = new Vector3(230f, 0, 0);

    private bool bShow = false;

    /// <summary>
    /// True for the 0.5 s of a slide; toggle clicks are ignored meanwhile.
    /// </summary>
    private bool tweening = false;
    
    /// <summary>
    /// 是否首次刷新数据
    /// </summary>
    private bool bfirst = true;

    private GameObject tweenObj;

    /// <summary>
    /// Set while outside code holds the panel open through GloryAuraObjectTweenStart.
    /// </summary>
    private bool bplaying = false;

    public override void OnStart()
    {
        btn = GetChild<UISprite>("offest/Prompt/btn");
        GameObject item1 = GetChild("offest/Prompt/GloryAuraObject1");
        if (item1 != null)
        {
            // Each slot's group equals its row, which the slot uses to look up its open level.
            gloryAuraList.Add(new GloryAuraObject(item1, GloryAuraObject.GloryAuraFunction.TIPS, 1));
        }
        GameObject item2 = GetChild("offest/Prompt/GloryAuraObject2");
        if (item2 != null)
        {
            gloryAuraList.Add(new GloryAuraObject(item2, GloryAuraObject.GloryAuraFunction.TIPS, 2));
        }
        GameObject item3 = GetChild("offest/Prompt/GloryAuraObject3");
        if (item3 != null)
        {
            gloryAuraList.Add(new GloryAuraObject(item3, GloryAuraObject.GloryAuraFunction.TIPS, 3));
        }
        GameObject item4 = GetChild("offest/Prompt/GloryAuraObject4");
        if (item4 != null)
        {
            gloryAuraList.Add(new GloryAuraObject(item4, GloryAuraObject.GloryAuraFunction.TIPS, 4));
        }
        tweenObj = GetChild("offest/Prompt");
    }

    public override void OnDestroy()
    {
        btn = null;
        if (gloryAuraList != null)
        {
            for (int i = 0, max = gloryAuraList.Count; i < max; i++)
            {
                if (gloryAuraList[i] != null)
                {
                    gloryAuraList[i].OnDestroy();
                    gloryAuraList[i] = null;
                }
            }
            gloryAuraList.Clear();
            gloryAuraList = null;
        }
        tweenObj = null;
    }

    public override void OnShow(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        // Forces the next load to call OnShow on each slot, which registers their cooldown
        // callbacks, instead of OnUpdate.
        bfirst = true;
        // An empty id leaves the panel inactive and unmoved.
        if (!LoadGloryAuraInfo(args[0] as string))
        {
            return;
        }
        // Snaps to hidden with the arrow reversed; OnFadeOut below then slides it out, so showing
        // always ends with the panel open.
        tweenObj.transform.localPosition = hidePosition;
        if (btn != null)
        {
            btn.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }

        TweenPosition tp = tweenObj.GetComponent<TweenPosition>();
        if (tp != null)
        {
            UnityEngine.Object.Destroy(tp);
        }

        this.Active = true;
        OnFadeOut();
        // Clears any lock left from an earlier outside tween.
        bplaying = false;
    }

    public override void OnUpdate(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        // bfirst is false after the first load, so the slots only refresh their data here.
        LoadGloryAuraInfo(args[0] as string);
    }

    public override void OnHide()
    {
        Active = false;
        if (gloryAuraList != null)
        {
            for (int i = 0, max = gloryAuraList.Count; i < max; i++)
            {
                if (gloryAuraList[i] != null)
                {
                    gloryAuraList[i].OnHide();
                }
            }
        }
    }

    public override bool OnClick(GameObject go)
    {
        if (btn != null && btn.gameObject == go)
        {
            // The click is still consumed while it is ignored.
            if (!tweening && !bplaying)
            {
                // bShow means the panel is out: OnFadeIn slides it back to hidePosition, and
                // OnFadeOut slides it to showPosition.
                if (bShow)
                {
                    OnFadeIn();
                }
                else
                {
                    OnFadeOut();
                }
            }
            return true;
        }
        return false;
    }

    public bool OnPress(GameObject go, bool press)
    {
        for (int i = 0, max = gloryAuraList.Count; i < max; i++)
        {
            if (gloryAuraList[i] != null)
            {
                if (gloryAuraList[i].OnPress(go, press))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void OnFadeIn()
    {
        tweening = true;
        // bShow is set to the destination state when the slide starts, not when it ends.
        bShow = false;
        CTweenPosition position =  TweenerManager.Instance.BeginPosition(tweenObj, 0.5f, hidePosition);
        position.method = CTweener.Method.EaseIn;
        // The timer length matches the tween duration; change both together.
        TimerManager.AddTimer("GloryAuraPromptContainers->OnFadeIn", 0.5f, OnFadeInFinish);
    }
 
    private void OnFadeOut()
    {
        tweening = true;
        bShow = true;
        CTweenPosition position = TweenerManager.Instance.BeginPosition(tweenObj, 0.5f, showPosition);
        position.method = CTweener.Method.EaseOut;
        TimerManager.AddTimer("GloryAuraPromptContainers->OnFadeOut", 0.5f, OnFadeOutFinish);
    }

    private void OnFadeOutFinish()
    {
        tweening = false;
        if (btn != null)
        {
            // The arrow rests at 0 degrees when open and 180 when closed.
            btn.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
    }

    private void OnFadeInFinish()
    {
        tweening = false;
        if (btn != null)
        {
            btn.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }
    }

    private bool LoadGloryAuraInfo(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return false;
        }
        // For "a,b", slots 1 and 2 get a and b, and slots 3 and 4 get an empty id and show the
        // lock.
        string[] ids = id.Split(',');
        if (ids == null || ids.Length < 1)
        {
            return false;
        }

        int length = ids.Length;
        for (int i = 0, max = gloryAuraList.Count; i < max; i++)
        {
            if(gloryAuraList[i] != null)
            {
                if (i < length)
                {
                    if (bfirst)
                    {
                        gloryAuraList[i].OnShow(ids[i]);
                    }
                    else
                    {
                        gloryAuraList[i].OnUpdate(ids[i]);
                    }
                }
                else
                {
                    if (bfirst)
                    {
                        gloryAuraList[i].OnShow(string.Empty);
                    }
                    else
                    {
                        gloryAuraList[i].OnUpdate(string.Empty);
                    }
                }
            }
        }
        bfirst = false;
        return true;
    }

    /// <summary>
    /// Jumps straight to the open position, with no tween or timer, and clears the tweening flag.
    /// </summary>
    private void ForceOpenPrompt()
    {
        TweenPosition tp = tweenObj.GetComponent<TweenPosition>();
        if (tp != null)
        {
            UnityEngine.Object.Destroy(tp);
        }
        tweenObj.transform.localPosition = showPosition;
        if (btn != null)
        {
            btn.transform.localEulerAngles = Vector3.zero;
        }
        tweening = false;
    }

    public void GloryAuraObjectTweenEnd()
    {
        bplaying = false;
    }

    /// <summary>
    /// Locks the toggle and opens the panel at once until GloryAuraObjectTweenEnd is called.
    /// </summary>
    public void GloryAuraObjectTweenStart()
    {
        bplaying = true;
        ForceOpenPrompt();
    }
}
