/*
 * Turns buff and effect messages from a VarList into client feedback. A display type code read at
 * slot 2 picks a handler, and that handler reads its own arguments from the following slots in
 * sequence. Object handlers resolve the oid through ObjectManager and either show floating info on
 * that object or play an effect on it. Missing oids or objects only log warnings. Position effects
 * place the effect in the world instead of on an object.
 */
using SysUtils;
using UnityEngine;

public class MessageHandEffect
{
    public static void HandingEffectMessage(VarList args)
    {
        UtilTools.PrintVarlist("[buff]", args);
        // Slots 0 and 1 are only printed by the log line above, never read; the type sits in slot
        // 2.
        var index = 2;
        // Any int not matched below, including codes beyond the enum, falls to the default branch
        // and only logs.
        var type = (SkillDefine.CustomDisplayType)args.GetInt(index++);
        switch (type)
        {
            case SkillDefine.CustomDisplayType.CUSTOM_ADD_HP:
            {
                // Each handler receives index 3, the first slot after the type, and keeps
                // advancing its own copy.
                Effect_AddHP(args, index);
                break;
            }         
            case SkillDefine.CustomDisplayType.CUSTOM_DEC_HP_WITH_EFFECT:
            {
                Effect_DecHP(args, index);
                break;
            }
            case SkillDefine.CustomDisplayType.CUSTOM_ADD_EFFECT_TO_OBJ:
            {
                Effect_EffectToObj(args, index);
                break;
            }
            case SkillDefine.CustomDisplayType.CUSTOM_ADD_EFFECT_TO_POS:
            {
                Effect_EffectToPos(args, index);          
                break;
            }
            case SkillDefine.CustomDisplayType.CUSTOM_ADD_EFFECT_BUFF_RESIST:
            {
                Effect_Resist(args, index);          
                break;
            }
            default:
            {
                LogSystem.LogWarning("no define type", type);
                break;
            }
        }
    }

    //params:oid
    public static void Effect_Resist(VarList args, int index)
    {
        var oid = args.GetObject(index++);
        if (!oid.IsNull())
        {
            var obj = ObjectManager.FindObject(oid);
            if (obj != null)
            {
                // Passes empty text, so the resist hit type alone decides what is shown.
                obj.DisplayInfo(string.Empty, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_Resist, false, false, false);
            }
            else
            {
                LogSystem.LogWarning("not find obj", oid.ToString());
            }
        }
        else
        {
            LogSystem.LogWarning("Effect_Resist without oid");
        }
    }
    //params:oid effect
    public static void Effect_EffectToObj(VarList args, int index)
    {
        var oid = args.GetObject(index++);
        if (!oid.IsNull())
        {
            // The effect name is read only once the oid is known to be non-null.
            var effect = args.GetString(index++);
            var obj = ObjectManager.FindObject(oid);
            if (obj != null)
            {
                var effectCon = SingletonMgr.Instance.Get<EffectControl>();
                // If no EffectControl is registered, the effect is skipped without any warning.
                if (effectCon != null)
                {
                    effectCon.PlayEffect(effect, obj, null, Vector3.zero);
                }               
            }
            else
            {
                LogSystem.LogWarning("not find obj", oid.ToString());
            }
        }
        else
        {
            LogSystem.LogWarning("Effect_EffectToObj without oid");
        }
    }
    //pos eff
    public static void Effect_EffectToPos(VarList args, int index)
    {
        // Steps over one slot before the coordinates; with index 3, slot 3 is skipped, x is slot
        // 4, z is slot 5 and the effect name is slot 6.
        index++;
        var pos = Vector3.zero;
        pos.x = args.GetFloat(index++);
        pos.z = args.GetFloat(index++);
        var effect = args.GetString(index++);

        // Height comes from the main scene's sampled height, else the role's y, else stays 0 from
        // Vector3.zero.
        if(GameScene.mainScene != null)
        {
            pos.y = GameScene.mainScene.SampleHeight(pos);
        }
        else if( ObjectManager.mRole != null)
        {
            pos.y = ObjectManager.mRole.Position.y;
        }

        var effectCon = SingletonMgr.Instance.Get<EffectControl>();
        if (effectCon != null)
        {
            effectCon.PlayPosEffect(effect, pos);
        }
    }
    //params: oid,value,effect
    public static void Effect_DecHP(VarList args, int index)
    {
        var oid = args.GetObject(index++);
        if (!oid.IsNull())
        {
            var value = args.GetInt(index++);
            // Steps past the effect slot without reading it, so only the number is displayed.
            index++;
            var obj = ObjectManager.FindObject(oid);
            if (obj != null)
            {
                // The value is shown as plain decimal text, e.g. 35 becomes "35", styled as a
                // normal hit.
                obj.DisplayInfo(string.Format("{0}",value), SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_NORMAL, false, false, false);
            }
            else
            {
                LogSystem.LogWarning("not find obj", oid.ToString());
            }
        }
        else
        {
            LogSystem.LogWarning("Effect_DecHP without oid");
        }
    }
    //params: oid,value
    public static void Effect_AddHP(VarList args, int index)
    {
        var oid = args.GetObject(index++);
        if (!oid.IsNull())
        {
            var value = args.GetInt(index++);
            var obj = ObjectManager.FindObject(oid);
            if (obj != null)
            {
                // Same text formatting as the damage case, but with the add-HP hit type.
                obj.DisplayInfo(string.Format("{0}", value), SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_ADDHP, false, false, false);
            }
            else
            {
                LogSystem.LogWarning("not find obj", oid.ToString());
            }
        }
        else
        {
            LogSystem.LogWarning("Effect_AddHP without oid");
        }
    }
}
