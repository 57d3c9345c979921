/*
 * Drives one passive skill tile in the skill panel: icon, level label, selection highlight, guide
 * marker and an optional four-stage soul background. OnShow and OnUpdate store the skill and
 * colour the tile from GetSkillState, and every invalid argument falls back to UnLock(1), which
 * greys icon and guide. The static selectedObj is shared by all tiles, so clicking one clears the
 * highlight on the previous one. The animation helpers change scale, position, fill, alpha and
 * visibility, and Reset, also run on hide, restores them from values captured in OnStart.
 */
using System;
using UnityEngine;

public class PassivitySkillObject : SubUIObject
{
    private UILabel lv;
    private UISprite icon;
    private UISprite selected;
    private UISprite guide;
    private UISprite back;
    private UISprite fourStageSoulBg;
    /// <summary>
    /// Static, so one selection is shared across all tiles; this class only ever replaces it, never
    /// clears it.
    /// </summary>
    public static PassivitySkillObject selectedObj = null;
    /// <summary>
    /// Raised from OnSelected with the selected tile's skill data, which is null if the tile never
    /// received a skill.
    /// </summary>
    public static Action<SkillData.PassiveSkill> onSelectedEvent;

    private SkillData.PassiveSkill data = null;

    /// <summary>
    /// Captured once in OnStart and used as the rest state for Reset and as the start point of
    /// PopEffect.
    /// </summary>
    private Vector3 originalPosition;
    private Vector3 originalScale;


    public PassivitySkillObject(GameObject go)
        : base(go)
    {        
    }

    /// <summary>
    /// Adds the icon's local offset to the tile root's local position within its parent; returns
    /// zero when either is missing.
    /// </summary>
    public Vector3 position
    {
        get
        {
            if (root == null || icon == null)
                return Vector3.zero;

            return root.transform.localPosition + icon.transform.localPosition;
        }
    }

    public override void OnDestroy()
    {
        lv = null;
        icon = null;
        selected = null;
        guide = null;
        back = null;
        fourStageSoulBg = null;
        base.OnDestroy();
    }

    public override void OnStart()
    {
        lv = this.GetChild<UILabel>("Label");
        icon = this.GetChild<UISprite>("Icon");
        selected = this.GetChild<UISprite>("selected");
        // The root's own sprite serves as the background that FireEffect and ExplosionDisappear
        // animate.
        back = root.GetComponent<UISprite>();
        fourStageSoulBg = this.GetChild<UISprite>("fourStageSoul");

        if (selected != null)
        {
            selected.gameObject.SetActive(false);
        }


        guide = this.GetChild<UISprite>("guide");
        originalPosition = root.transform.localPosition;
        originalScale = root.transform.localScale;
    }

    public override void OnShow(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            UnLock(1);
            return;
        }

        if (icon != null && icon.atlas == null)
        {
            icon.atlas = SkillData.currentData.m_PassivityAtlas;
        }

        SkillData.PassiveSkill skill = args[0] as SkillData.PassiveSkill;
        if (skill == null)
        {
            UnLock(1);
            return;
        }

        // The first default-type skill becomes the selection without OnSelected running, so no
        // event fires; its highlight appears once Reset runs.
        if (skill.type == (int)SkillData.ESkillType.ST_Default && skill.index == 0)
        {
            selectedObj = this;
        }

        OnUpdate(new object[]{skill});
    }

    public override void OnUpdate(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            UnLock(1);
            return;
        }
        data = args[0] as SkillData.PassiveSkill;
        if (data == null)
        {
            UnLock(1);
            return;
        }


        if (icon != null)
        {
            icon.spriteName = data.spriteName;
        }

        if (lv != null)
        {
            // The label is hidden for unlearned skills, but its text is still set.
            if (data.lv <= 0)
            {
                lv.gameObject.SetActive(false);
            }
            else
            {
                lv.gameObject.SetActive(true);
            }
            lv.text = GetSkillLvlStr(data);
        }

        if (fourStageSoulBg != null)
        {
            if (FourStageSoulDataMgr.IsPassiveSkillAffectedByFourStageSoul(data.id.ToString()))
            {
                fourStageSoulBg.gameObject.SetActive(true);
            }
            else
            {
                fourStageSoulBg.gameObject.SetActive(false);
            }
        }

        // The state value feeds UnLock's thresholds; its numeric values come from
        // SkillData.ESkillState.
        UnLock(GetSkillState());
    }

    public int GetSkillLvl(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo != null)
        {
            return skillInfo.lv + skillInfo._soulAddLvl;
        }
        return 0;
    }

    public string GetSkillLvlStr(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo._soulAddLvl > 0)
        {
            return UtilTools.StringBuilder("Lv ", skillInfo.lv, TextManager.GetString("UIFourStageSoul_6", skillInfo._soulAddLvl));
        }

        return UtilTools.StringBuilder("Lv ", skillInfo.lv);
    }

    public override void OnHide()
    {
        Reset();
    }

    /// <summary>
    /// A click on the root moves the selection here and consumes the click; any other clicked
    /// object goes to the base handler. Clicking the tile that is already selected unselects and
    /// reselects it, firing the event again.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (go == root)
        {
            if (selectedObj != null)
            {
                selectedObj.OnUnSelected();
            }

            selectedObj = this;
            selectedObj.OnSelected();
            return true;
        }

        return base.OnClick(go);
    }

    public override void OnSelected()
    {
        if (selected != null)
        {
            selected.gameObject.SetActive(true);
        }

        if (onSelectedEvent != null)
            onSelectedEvent(data);
    }

    public override void OnUnSelected()
    {
        if (selected != null)
        {
            selected.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// skillState is a skill state value: above 1 lights the icon, above 0 lights the guide, so 1 greys
    /// both.
    /// </summary>
    private void UnLock(int skillState)
    {
        if (icon != null)
        {
            if (skillState > 1)
            {
                icon.color = ColorDefine.White;
            }
            else
            {
                icon.color = ColorDefine.Grey;
            }
        }
        if (guide != null)
        {
            if (skillState > 0)
            {
                guide.color = ColorDefine.White;
        }
        else
        {
                guide.color = ColorDefine.Grey;
            }
        }
    }

    /// <summary>
    /// Checks run in order: no data, maxed, no role, no grade info, role level below roleLimitLv,
    /// prerequisite skill below preSkillLv, then points. A skill already learned (lv &gt; 0) that
    /// fails a level or prerequisite check is reported as learned-but-limited rather than not
    /// adequate.
    /// </summary>
    private int GetSkillState()
    {
        if (data == null)
            return (int)SkillData.ESkillState.ST_NotAsequate;

        if (data.Max)
        return (int)SkillData.ESkillState.ST_Max;

        //等级不足
        if (ObjectManager.mRole == null)
            return (int)SkillData.ESkillState.ST_NotAsequate;

        PassiveSkillGradeInfo info = SkillData.GetPassivitySkillGradeInfo(data);
        if (info == null)
            return (int)SkillData.ESkillState.ST_NotAsequate;
        if (ObjectManager.mRole.mLevel < info.roleLimitLv)
        {
            if (data.lv > 0)
                return (int)SkillData.ESkillState.ST_LearnedButLimited;
            else 
            return (int)SkillData.ESkillState.ST_NotAsequate;
        }
        //前置技能等级限制
        if (info.preSkillId > 0)
        {
            SkillData.PassiveSkill preSkill;
            // On the SVS tab the prerequisite is looked up in the SVS table, otherwise in the
            // normal passive table.
            if (SkillPanel.nCurrentSelectTab == (int)SkillData.ESkillType.ST_SVS)
                preSkill = SkillData.GetSVSPassivitySkill(info.preSkillId); //可能包含SVS区域的数据
            else
                preSkill = SkillData.GetPassivitySkill(info.preSkillId);

            if (preSkill == null)
                return (int)SkillData.ESkillState.ST_NotAsequate;
            if (info.preSkillLv > preSkill.lv)
            {
                if (data.lv > 0)
                    return (int)SkillData.ESkillState.ST_LearnedButLimited;
                else 
                return (int)SkillData.ESkillState.ST_NotAsequate;
            }
        }
        //点数限制
        if (data.UnLock)
            return (int)SkillData.ESkillState.ST_Unlocked;
        else
            return (int)SkillData.ESkillState.ST_NotHaveEnoughEnerygy;
    }

    /// <summary>
    /// Undoes every animation change: shows the object and guide, restores scale and position,
    /// re-enables the collider, and refills and unfades background and icon. It then reruns
    /// OnUpdate with the stored skill so colours and labels match its current state; with no stored
    /// skill the tile is greyed.
    /// </summary>
    public void Reset()
    {
        if (!Active)
        {
            Active = true;
        }

        if (guide != null && !guide.gameObject.activeSelf)
        {
            guide.gameObject.SetActive(true);
        }

        if (root != null)
        {
            root.transform.localScale = originalScale;
            root.transform.localPosition = originalPosition;

            if (root.GetComponent<Collider>() != null)
            {
                root.GetComponent<Collider>().enabled = true;
            }
        }

        if (selectedObj != null && selectedObj == this)
        {
            if (selected != null)
            {
                selected.gameObject.SetActive(true);
            }
        }

        if (back != null)
        {
            back.fillAmount = 1;
            back.alpha = 1f;
        }

        if (icon != null)
        {
            icon.fillAmount = 1;
            icon.alpha = 1f;
        }

        OnUpdate(new object[] { data });
    }

    /// <summary>
    /// Hides guide, level label and highlight and disables the collider so the tile takes no
    /// clicks; the icon turns white whatever the skill state, until Reset.
    /// </summary>
    public void HideObject()
    {
        if (guide != null && guide.gameObject.activeSelf)
        {
            guide.gameObject.SetActive(false);
        }

        if (lv != null)
        {
            lv.gameObject.SetActive(false);
        }

        if (root.GetComponent<Collider>() != null)
        {
            root.GetComponent<Collider>().enabled = false;
        }


        if (selected != null)
        {
            selected.gameObject.SetActive(false);
        }

        if (icon != null)
        {
            icon.color = ColorDefine.White;
        }
    }

    /// <summary>
    /// Scales the root from its original scale to 1.2 and moves it 60 units right with y set to 0,
    /// both over the same time and easing. E.g. an original position (100, 40, 0) tweens to (160,
    /// 0, 0).
    /// </summary>
    public void PopEffect(float time, CTweener.Method method)
    {
        Vector3 scale = Vector3.zero;
        scale.x = 1.2f;
        scale.y = 1.2f;
        scale.z = 1.2f;
        CTweenScale scaleTween = TweenerManager.Instance.BeginScale(root, time, scale);
        scaleTween.from = originalScale;
        scaleTween.to = scale;
        scaleTween.method = method;

        scale.x = originalPosition.x + 60f;
        scale.y = 0;
        scale.z = originalPosition.z;
        CTweenPosition posTween = TweenerManager.Instance.BeginPosition(root, time, scale);
        posTween.from = originalPosition;
        scale.x = originalPosition.x + 60f;
        scale.y = 0;
        scale.z = originalPosition.z;
        posTween.to = scale;
        posTween.method = method;



    }

    /// <summary>
    /// The target's world position is converted into the root's parent space because the tween
    /// moves localPosition; a null target does nothing.
    /// </summary>
    public void GatherToCenter(Transform go, float time)
    {
        if (go == null)
            return;

        Vector3 position = root.transform.parent.InverseTransformPoint(go.position);
        CTweenPosition posTween = TweenerManager.Instance.BeginPosition(root, time, position);
        posTween.from = root.transform.localPosition;
        posTween.to = position;
        posTween.method = CTweener.Method.Linear;
    }

    /// <summary>
    /// Sets the same fill fraction on background and icon; Reset puts it back to 1.
    /// </summary>
    public void FireEffect(float v)
    {
        if (back != null)
        {
            back.fillAmount = v;
        }
        if (icon != null)
        {
            icon.fillAmount = v;
        }
    }

    /// <summary>
    /// Sets the same alpha on background and icon; Reset puts it back to 1.
    /// </summary>
    public void ExplosionDisappear(float v)
    {
        if (back != null)
        {
            back.alpha = v;
        }

        if (icon != null)
        {
            icon.alpha = v;
        }
    }
}
