/*
 * Keeps one shared arrow aiming effect on the player role and turns it toward the aim offset each
 * frame. Update stores the offset, sets the yaw, then snaps the object to the role. IsInSubRegion
 * tests ground points against a box laid along that direction. GetPos reports either the live
 * offset point or the target remembered by InitPosInBigCycle, chosen by the shared show state.
 */
using System;
using UnityEngine;

public class ArrowEffect : BaseSubEffect
{
    private ArrowEffect() { }
    /// <summary>
    /// Created on the first ArrowInstance call; the private constructor stops other code from
    /// making more.
    /// </summary>
    static private ArrowEffect mArrowEffect = null;

    public static ArrowEffect ArrowInstance()
    {
        if (mArrowEffect == null)
        {
            mArrowEffect = new ArrowEffect();
        }
        return mArrowEffect;
    }

    public override void SetPos(Vector3 fOffsetVec3)
    {
        if (mSubEffectObj != null)
        {
            // The offset argument is not used here: only the configured height offset lifts the
            // arrow, so it sits on the role's position.
            Vector3 mNewOffsets3 = Vector3.zero;
            mNewOffsets3.y = mEffectInfo.mOffsetY;
            mSubEffectObj.transform.position = ObjectManager.mRole.Position + mNewOffsets3;
        }
    }

    public override void Update(Vector3 fOffsetVec3)
    {
        base.Update(fOffsetVec3);
        SetRotate(fOffsetVec3);
        SetPos(fOffsetVec3);
    }

    public override bool IsInSubRegion(Vector2 fPointVec2, Vector3 fOffsetVec3)
    {
        if (mSubEffectObj != null)
        {
            // Offset x,y are read as ground x,z. Only the offset's direction places the centre.
            Vector2 tVect2 = ((Vector2)fOffsetVec3).normalized;
            // Example: with mBigCycleRadius 6 and offset (3, 4), the direction is (0.6, 0.8) and
            // the box centre is the arrow's ground point plus (1.8, 2.4).
            float fRadiuse = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.mBigCycleRadius / 2f;
            Vector2 fVec = fRadiuse * tVect2;
            Vector2 mSubPos = Vector2.zero;
            mSubPos.x = mSubEffectObj.transform.position.x;
            mSubPos.y = mSubEffectObj.transform.position.z;

            Vector2 fMidPos = mSubPos + fVec;
            float ffWidth = mRealCollideSize;
            float ffHeight = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.mBigCycleRadius;
            Vector2 fDir = tVect2;
            // The box height is the full big-circle radius and its width is the collide size from
            // the effect data. A zero offset normalizes to a zero direction.
            Rectangle2D tMRect = new Rectangle2D(fMidPos, fDir, ffHeight, ffWidth);
            if (ShapeCollision.CheckPointInRectangle(fPointVec2, tMRect))
            {
                return true;
            }
        }
        return false;
    }

    public override Vector3 GetPos(Vector3 fOffsetVec3)
    {
        if (mSubEffectObj != null)
        {
            // In the second show state the offset's x and y are read as ground x and z and added
            // unscaled to the role position.
            if (MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SHOWSTATE == MRolePreEffect.RoleBaseEffectContorl.RoleSkillEffectState.Show_Second)
            {
                Vector3 tposVec = Vector3.zero;
                tposVec.x = fOffsetVec3.x;
                tposVec.y = 0;
                tposVec.z = fOffsetVec3.y;
                return ObjectManager.mRole.Position + tposVec;
            }
            else
            {
                // Zero is the no-target marker that InitPosInBigCycle sets, so the role position
                // is returned instead.
                if (mInitTrargetPos == Vector3.zero)
                {
                    return ObjectManager.mRole.Position;
                }
                return mInitTrargetPos;
            }
        }
        return ObjectManager.mRole.Position;
    }

    private Vector3 mInitTrargetPos = Vector3.zero;
    protected override void InitPosInBigCycle(Vector3 fPosVec3)
    {
        if (mSubEffectObj != null)
        {
            // This is an exact vector match. A start point on the role gives no direction to look
            // along, so the role's own yaw is used.
            if (!Vector3.Equals(fPosVec3, ObjectManager.mRole.Position))
            {
                Vector3 dstPos = fPosVec3 - ObjectManager.mRole.Position;
                Quaternion rot = Quaternion.LookRotation(dstPos, Camera.main.transform.up);
                // Only the yaw is kept, so the arrow stays level.
                mSubEffectObj.transform.rotation = Quaternion.Euler(0, rot.eulerAngles.y, 0);
                mInitTrargetPos = fPosVec3;
            }
            else
            {
                Quaternion n = Quaternion.Euler(0, ObjectManager.mRole.Rotation.eulerAngles.y, 0);
                mSubEffectObj.transform.rotation = n;
                mInitTrargetPos = Vector3.zero;
            }
        }
    }

    protected override void SetRotate(Vector3 fOffsetVec3)
    {
        if (mSubEffectObj != null)
        {
            Vector2 tOffsetVec2 = (Vector2)fOffsetVec3;
            Vector2 buttVec2 = Vector2.zero;
            buttVec2.x = 1;
            // The angle from the +x axis to the offset's x and y, plus 90, becomes the yaw in
            // degrees. Pitch and roll stay zero.
            float fangle = UtilTools.TwoVector2Angle(buttVec2, tOffsetVec2);
            mSubEffectObj.transform.rotation = Quaternion.Euler(0.0f, fangle + 90f, 0.0f);
        }
    }

}
