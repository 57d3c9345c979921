/*
 * Shows one passive skill's icon, name and parameterised description, looked up by skill id.
 * OnShow and OnUpdate both take the id as args[0]. A null argument list or an unknown id hides the
 * object through Error, and a valid one shows it again. Unlocked skills are drawn in white with
 * the description for their current level, locked ones in grey with the level-1 description.
 */
using System;
using UnityEngine;

public class CurrentPassivitySkillObject : SubUIObject
{
    private UISprite icon;
    private UILabel desc;
    private UILabel name;

	public CurrentPassivitySkillObject(GameObject go) :base(go) {}

	public override void OnStart()
    {
        icon = this.GetChild<UISprite>("Icon");
        desc = this.GetChild<UILabel>("desc");
        name = this.GetChild<UILabel>("name");
    }

    public override void OnShow(params object[] args)
    {
        if (args == null)
        {
            Error();
            return;
        }
        OnUpdate(args);
    }

    public override void OnUpdate(params object[] args)
    {
        if (args == null)
        {
            Error();
            return;
        }

        // args[0] must be a boxed int; any other type makes the cast throw.
        int nSkillID = (int)args[0];
        SkillData.PassiveSkill info = SkillData.GetPassivitySkill(nSkillID);
        if (info == null)
        {
            Error();
            return;
        }
        if (!Active)
        {
            Active = true;
        }

        if (icon != null)
        {
            icon.atlas = SkillData.currentData.m_PassivityAtlas;
            icon.spriteName = info.spriteName;
        }

        if (info.UnLock)
        {
            if (icon != null)
                icon.color = ColorDefine.White;
            if (desc != null)
            {
                desc.color = ColorDefine.White;
                // The prop pack id is the skill id and effective level joined by an underscore,
                // e.g. id 305 at lv 2 with 1 soul level gives "305_3".
                desc.text = SkillDesc(info.desc_, UtilTools.StringBuilder(info.id, "_", GetSkillLvl(info)));
            }
            if (name != null)
            {
                name.color = ColorDefine.White;
                string lv = info.name;
                // The level suffix is only appended once the skill has at least one learned level.
                if (info.lv > 0)
                    lv = UtilTools.StringBuilder(lv, "  ", GetSkillLvlStr(info));
                name.text = lv;
            }
        }
        else
        {
            if (icon != null)
                icon.color = ColorDefine.Grey;
            if (desc != null)
            {
                desc.color = ColorDefine.Grey;
                desc.text = SkillDesc(info.desc_, UtilTools.StringBuilder(info.id, "_", 1));
            }
            if (name != null)
            {
                name.color = ColorDefine.Grey;
                string lv = info.name;
                if (info.lv > 0)
                    lv = UtilTools.StringBuilder(lv, "  ", GetSkillLvlStr(info));
                name.text = lv;
            }
        }
    }

    /// <summary>
    /// Effective level: learned level plus the level added by the four-stage soul, or 0 for a null
    /// skill.
    /// </summary>
    public int GetSkillLvl(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo != null)
        {
            return skillInfo.lv + skillInfo._soulAddLvl;
        }
        return 0;
    }

    /// <summary>
    /// Formats "Lv n" and appends the localized soul bonus text when the bonus is positive; unlike
    /// GetSkillLvl it does not accept null.
    /// </summary>
    public string GetSkillLvlStr(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo._soulAddLvl > 0)
        {
            return UtilTools.StringBuilder("Lv ", skillInfo.lv, TextManager.GetString("UIFourStageSoul_6", skillInfo._soulAddLvl));
        }

        return UtilTools.StringBuilder("Lv ", skillInfo.lv);
    }

    public override void OnDestroy()
    {
        icon = null;
        desc = null;
        name = null;
        base.OnDestroy();
    }

    private void Error()
    {
        Active = false;
    }

    /// <summary>
    /// After sorting the pack, passes its values in key order as format arguments to the text entry
    /// descID; an unknown pack yields an empty string.
    /// </summary>
    private string SkillDesc(string descID, string PorpPackID)
    {
        string sDesc = string.Empty;
        PropPack skillDescPropPack = PropManager.GetSkillDescPropPack(PorpPackID);
        if (skillDescPropPack != null)
        {
            skillDescPropPack.Sort();
            int keyCount = skillDescPropPack.Keys.Count;

            string[] args = new string[keyCount];
            int i = 0;

            foreach (string key in skillDescPropPack.Keys)
            {
                args[i] = skillDescPropPack.GetPropValue(key).ToString();
                i++;
            }

            sDesc = TextManager.GetString(descID, args);          
        }  
        return sDesc;
    }
}
