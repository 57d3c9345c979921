/*
 * Keeps one shared circular target marker on the ground. Update stores the offset and moves the
 * circle. In the second show state the circle is placed by scaling the offset by the big-circle
 * radius. Otherwise it keeps its start offset from the role and follows the role. Hits are tested
 * by ground distance from the circle's centre against the collide size.
 */
using UnityEngine;

public class CycleRegionEffect : BaseSubEffect
{
    private CycleRegionEffect() { }
    static private CycleRegionEffect mcycEffect = null;

    public static CycleRegionEffect CycleInstance()
    {
        if (mcycEffect == null)
        {
            mcycEffect = new CycleRegionEffect();
        }
        return mcycEffect;
    }

    public override void Update(Vector3 fOffsetVec3)
    {
        base.Update(fOffsetVec3);
        SetPos(fOffsetVec3);
    }

    public override void SetPos(Vector3 fOffsetVec3)
    {
        if (mSubEffectObj != null)
        {
            if (MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SHOWSTATE == MRolePreEffect.RoleBaseEffectContorl.RoleSkillEffectState.Show_Second)
            {
                SetNewPos(fOffsetVec3);
            }
            else
            {
                SetInitPosByMove();
            }
        }
    }

    public override bool IsInSubRegion(Vector2 fPointVec2, Vector3 fOffsetVec3)
    {
        if (mSubEffectObj != null)
        {
            Vector2 mSubPos = Vector2.zero;
            mSubPos.x = mSubEffectObj.transform.position.x;
            mSubPos.y = mSubEffectObj.transform.position.z;
            // Height is ignored: the object's x and z form the ground centre, and the collide size
            // is the distance limit.
            if (ShapeCollision.CheckPointToPointLessDist(fPointVec2, mSubPos, mRealCollideSize))
            {
                return true;
            }
        }
        return false;
    }

    public override Vector3 GetPos(Vector3 fOffsetVec3)
    {
        Vector3 fPosVec3 = Vector3.zero;
        if (mSubEffectObj != null)
        {
            return mSubEffectObj.transform.position;
        }
        return fPosVec3;
    }

    protected override void InitPosInBigCycle(Vector3 fPosVec)
    {
        if (mSubEffectObj != null)
        {
            Vector3 fInitPosVec3 = Vector3.zero;
            fInitPosVec3.x = fPosVec.x;
            // Keeps only the x and z of the given point. The height is the role's height plus the
            // configured offset, which replaces the height set by the base placement.
            fInitPosVec3.y = ObjectManager.mRole.Position.y + mEffectInfo.mOffsetY;
            fInitPosVec3.z = fPosVec.z;
            mSubEffectObj.transform.position = fInitPosVec3;

        }
    }

    void SetNewPos(Vector3 fOffsetVec3)
    {
        Vector3 mNewOffsets3 = Vector3.zero;
        // The offset's z scales its x and y. Example: radius 5 and offset (0.6, 0.8, 0.5) give a
        // ground offset of (1.5, 2.0) from the role.
        mNewOffsets3.x = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.mBigCycleRadius * fOffsetVec3.x * fOffsetVec3.z;
        mNewOffsets3.y = mEffectInfo.mOffsetY;
        mNewOffsets3.z = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.mBigCycleRadius * fOffsetVec3.y * fOffsetVec3.z;
        mSubEffectObj.transform.position = ObjectManager.mRole.Position + mNewOffsets3;
    }

    void SetInitPosByMove()
    {

        // The start offset stays fixed, so the circle moves with the role.
        Vector3 fVec3 = mInitSubPos + ObjectManager.mRole.Position;
        mSubEffectObj.transform.position = fVec3;
    }
}
