/*
 * Maps a numeric sub-type to the arrow or circular-area effect instance, returning null for any
 * other value.
 */
using UnityEngine;

public class SubEffectFactory
{
    public SubEffectFactory()
    {
    }

    public static BaseSubEffect CreateSubEffect(int fSubType)
    {
        switch ((PreSubSkillType)fSubType)
        {
            case PreSubSkillType.ArrowType:
                return ArrowEffect.ArrowInstance();
            case PreSubSkillType.CycleAreaType:
                return CycleRegionEffect.CycleInstance();
        }
        return null;
    }
}
