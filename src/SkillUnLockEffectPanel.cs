/*
 * Plays a pop-up sequence announcing an unlocked skill, then flies the skill icon to a target
 * transform and reports back. StartGuide starts a chain linked by one-second delay timers: the
 * prompt fades in, then the effect animation plays and the icon fades in, then the name and
 * description appear and a countdown starts. A click, accepted once bPlayEffect clears a second
 * after the description appears, or the countdown reaching zero calls EndGuide. EndGuide fades the
 * texts and background, moves the icon and hides the panel a second later. OnHide fires the stored
 * callback and destroys every named timer, and a missing widget at any stage hides the panel at
 * once.
 */
using UnityEngine;
using System;
public class SkillUnLockEffectPanel : IView
{
    GameObject root;
    UISprite   back;
    UISpriteAnimation effect;
    GameObject skillObj;
    UISprite   prompt;
    UILabel    desc;
    UILabel    name;
    UISprite   skillIcon;
    UISprite   iconBack;
    /// <summary>
    /// Skill id passed to StartGuide; it is used to look up the icon and name, to build the
    /// description text key, and is handed back to the callback.
    /// </summary>
    string     unLockSkill;
    Action<string> completeCallBack;
    /// <summary>
    /// bOpen marks a sequence in progress, bPlayEffect blocks clicks until the description has been
    /// up for its delay, and bClick lets a click end the sequence only once.
    /// </summary>
    bool       bOpen;
    bool       bPlayEffect;
    Transform  moveTrans;
    bool       bClick;
    /// <summary>
    /// Count given to the countdown timer started in DescGuide; EndGuide runs when the count
    /// reaches zero.
    /// </summary>
    int        delay_timer = 15;
    public SkillUnLockEffectPanel() : base("SkillUnLockEffectPanel")
    {
        isSound = false;
    }
    public override void OnStart()
    {
        isPop       = true;
        uiFlag      = POP_PANEL_FLAG.UNLOCKSKILL_FLAG;
        root        = GetChild("unLockSkill");
        effect      = GetChild<UISpriteAnimation>("unLockSkill/effect");
        skillObj    = GetChild("unLockSkill/skill");
        prompt      = GetChild<UISprite>("unLockSkill/prompt");
        desc        = GetChild<UILabel>("unLockSkill/desc");
        name        = GetChild<UILabel>("unLockSkill/name");
        skillIcon   = GetChild<UISprite>("unLockSkill/skill/icon");
        iconBack    = GetChild<UISprite>("unLockSkill/skill/Sprite");
        back        = GetChild<UISprite>("unLockSkill/back");
    }
    public override void OnShow()
    {
        base.OnShow();
        if (back != null)
        {
            // The background is reset to full alpha because VirtualBack faded it out at the end of
            // the previous run.
            back.alpha = 1.0f;
        }
        HideAll();
    }
    public override void OnClick(GameObject sender, System.Object param)
    {
        
        if (bPlayEffect)
        {
            return;
        }
        if (bClick)
        {
            return;
        }
        bClick = true;
        EndGuide();
    }
    public override void OnHide()
    {
        bOpen = false;
        Complete();
        // Timers are destroyed by name so no stage callback fires after the panel is hidden.
        TimerManager.DestroyTimer("SkillUnLockEffectEndGuide");
        TimerManager.DestroyTimer("SkillUnLockEffectPromptGuide");
        TimerManager.DestroyTimer("SkillUnLockEffectDescGuide");
        TimerManager.DestroyTimer("SkillUnLockEffectDescGuideDelayTimer");
        TimerManager.DestroyTimer("SkillUnLockEffectCountdown");
    }
    public override void OnDestroy()
    {
        root = null;
        back = null;
        skillObj = null;
        effect = null;
        prompt = null;
        desc = null;
        skillIcon = null;
        name = null;
        iconBack = null;
        completeCallBack = null;
        moveTrans = null;
        base.OnDestroy();
    }
    void HideAll()
    {
        if (prompt != null)
        {
            prompt.gameObject.SetActive(false);
        }
        if (skillObj != null)
        {
            skillObj.SetActive(false);
            Vector3 v = Vector3.zero;
            v.x = 0;
            v.y = 150;
            v.z = 0;
            // The skill object goes back to its start position, since EndGuide tweened it toward
            // the target.
            skillObj.transform.localPosition = v;
        }
        if (desc != null)
        {
            desc.gameObject.SetActive(false);
        }
        if (name != null)
        {
            name.gameObject.SetActive(false);
        }
        if (effect != null)
        {
            effect.gameObject.SetActive(false);
        }
    }
    public void StartGuide(string id,UIAtlas atlas, Transform t, Action<string> callback)
    {
        // If a sequence is still open, its callback fires first so the earlier caller still gets
        // its result.
        if (bOpen)
        {
            Complete();
        }
        bClick = false;
        bPlayEffect = true;
        bOpen = true;
        this.unLockSkill = id;
        if (skillIcon != null)
        {
            skillIcon.atlas = atlas;
        }
        this.completeCallBack = callback;
        this.moveTrans = t;
        PromptGuide();
    }
    void EndGuide()
    {
        if (skillObj == null)
        {
            Hiding();
            return;
        }
        if (moveTrans == null)
        {
            Hiding();
            return;
        }
        if (root == null)
        {
            Hiding();
            return;
        }
        VirtualBack();
        // The target's world position is converted into root's local space before it is given to
        // the position tween.
        Vector3 v = root.transform.InverseTransformPoint(moveTrans.position);
        TweenerManager.Instance.BeginPosition(skillObj, 0.8f, v);
        // The one-second timer hides the panel after the 0.8-second move has had time to play.
        TimerManager.AddDelayTimer("SkillUnLockEffectEndGuide", 1, OnSkillUnLockEffectEndGuide);
    }
    void OnSkillUnLockEffectEndGuide()
    {
        Hiding();
    }
    void PromptGuide()
    {
        if (prompt == null)
        {
            Hiding();
            return;
        }
        prompt.gameObject.SetActive(true);
        CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(prompt.gameObject, 1f);
        cTweenAlpha.from = 0;
        cTweenAlpha.to = 1;
        TimerManager.AddDelayTimer("SkillUnLockEffectPromptGuide",1, OnSkillUnLockEffectPromptGuide);
    }
    void OnSkillUnLockEffectPromptGuide()
    {
        SkillIconGuide();
    }
    void SkillIconGuide()
    {
        if (skillObj == null)
        {
            Hiding();
            return;
        }
        if (effect == null)
        {
            Hiding();
            return;
        }
        if (skillIcon == null)
        {
            Hiding();
            return;
        }
        if (iconBack == null)
        {
            Hiding();
            return;
        }
        if (string.IsNullOrEmpty(unLockSkill))
        {
            Hiding();
            return;
        }
        effect.gameObject.SetActive(true);
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_39);
        effect.Reset(1);
        // The effect object hides itself when its animation calls back.
        effect.m_callBack = () => { effect.gameObject.SetActive(false); };
        SkillData.SkillInfo info = SkillData.GetSkillInfo(unLockSkill);
        if (info != null)
        {
            skillIcon.spriteName = info._spriteName;
        }
        skillObj.SetActive(true);
        CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(iconBack.gameObject, 1.5f);
        cTweenAlpha.from = 0;
        cTweenAlpha.to = 1;
        CTweenAlpha cTweenAlpha1 = TweenerManager.Instance.BeginAlpha(skillIcon.gameObject, 1.5f);
        cTweenAlpha1.from = 0;
        cTweenAlpha1.to = 1;
        TimerManager.AddDelayTimer("SkillUnLockEffectDescGuide",1, OnSkillUnLockEffectDescGuide);
    }
    void OnSkillUnLockEffectDescGuide()
    {
        DescGuide();
    }
    void DescGuide()
    {
        if (desc == null)
        {
            Hiding();
            return;
        }
        if (name == null)
        {
            Hiding();
            return;
        }
        if (string.IsNullOrEmpty(unLockSkill))
        {
            Hiding();
            return;
        }
        SkillData.SkillInfo info = SkillData.GetSkillInfo(unLockSkill);
        if (info == null)
        {
            Hiding();
            return;
        }
        desc.alpha = 1;
        name.alpha = 1;
        desc.gameObject.SetActive(true);
        name.gameObject.SetActive(true);
        name.text = info._name;
        desc.text = TextManager.GetString("UnLockSkillDesc_"+ unLockSkill);
        TimerManager.AddDelayTimer("SkillUnLockEffectDescGuideDelayTimer",1, OnSkillUnLockEffectDescGuideDelayTimer);
        // Both timers start together: the one-second timer re-enables clicks, and the countdown
        // ends the sequence if no click comes.
        TimerManager.AddTimerCount("SkillUnLockEffectCountdown", delay_timer, OnSkillUnLockEffectCountdown);
    }
    void OnSkillUnLockEffectCountdown(int count, params object[] args)
    {
        // After a click, EndGuide has already run, so the countdown only removes itself.
        if (bClick)
        {
            TimerManager.DestroyTimer("SkillUnLockEffectCountdown");
            return;
        }
        if (count <= 0)
        {
            EndGuide();
            return;
        }
    }
    void OnSkillUnLockEffectDescGuideDelayTimer()
    {
        bPlayEffect = false;
    }
    void VirtualBack()
    {
        if (back != null)
        {
            // Each fade runs 0.8 seconds from full to zero alpha, alongside the 0.8-second icon
            // move in EndGuide.
            CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(back.gameObject, 0.8f, 0f);
            cTweenAlpha.from = 1;
            cTweenAlpha.to = 0;
        }
        if (prompt != null)
        {
            CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(prompt.gameObject, 0.8f, 0f);
            cTweenAlpha.from = 1;
            cTweenAlpha.to = 0;
        }
        if (desc != null)
        {
            CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(desc.gameObject, 0.8f, 0f);
            cTweenAlpha.from = 1;
            cTweenAlpha.to = 0;
        }
        if (name != null)
        {
            CTweenAlpha cTweenAlpha = TweenerManager.Instance.BeginAlpha(name.gameObject, 0.8f, 0f);
            cTweenAlpha.from = 1;
            cTweenAlpha.to = 0;
        }
    }
    void Complete()
    {
        // The callback is cleared after it runs, so it fires at most once per StartGuide even
        // though both StartGuide and OnHide call Complete.
        if (completeCallBack!=null)
        {
            completeCallBack(unLockSkill);
            completeCallBack = null;
        }
    }
}
