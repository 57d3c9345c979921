/*
 * Hides the weapon held at the left-hand attachment point except during the early part of the
 * "appear1" animation. Start looks up, once, the first child under the LeftHand attachment point
 * and the child AnimationProxy. Every frame, Update reads the name of the playing animation.
 * During "appear1" it shows the weapon only while the clip's normalized time is below 0.6, and
 * otherwise it hides the weapon.
 */
using System;
using UnityEngine;
/// <summary>
/// 自定义武器隐藏控制(特效配合使用)
/// </summary>
public class WeaponHide : MonoBehaviour
{
    const string APPEAR1 = "appear1";
    const string APPEAR = "appear";
    /// <summary>
    /// Fraction of the appear1 clip during which the left weapon stays visible.
    /// </summary>
    const float mfNormalLize = 0.6f;

    GameObject moLeftWeapon = null;

    string mstrActionName = string.Empty;

    AnimationProxy mAnimationProxy = null;

    

    void Start()
    {
        // Resolved only once, so a weapon attached after Start is not tracked.
        moLeftWeapon = GetLeftWeapon();

        mAnimationProxy = transform.GetComponentInChildren<AnimationProxy>();
    }

    GameObject GetLeftWeapon()
    {
        AttachmentPoint leftPoint = GetLeftAttackPoint();
        if (leftPoint != null && leftPoint.transform != null && leftPoint.transform.childCount > 0)
        {
            Transform child = leftPoint.transform.GetChild(0);
            if (child != null)
                return child.gameObject;
        }
        return null;
    }

    AttachmentPoint GetLeftAttackPoint()
    {
        AttachmentPoint[] attachPoints = gameObject.GetComponentsInChildren<AttachmentPoint>(true);
        if (attachPoints != null)
        {
            for (int i = 0, len = attachPoints.Length; i < len; i++)
            {
                AttachmentPoint attachPoint = attachPoints[i];
                // Passing true also searches inactive children, and the first LeftHand point found
                // wins.
                if (attachPoint != null && attachPoint.slot == Slot.LeftHand)
                {
                    return attachPoint;
                }
            }
        }
        return null;
    }

    public void SetLWeaponActive(bool bShow)
    {
        // SetActive is only called when the visibility actually changes.
        if (moLeftWeapon != null && moLeftWeapon.activeSelf != bShow)
        {
            moLeftWeapon.SetActive(bShow);
        }
    }

    void Update()
    {
        mstrActionName = mAnimationProxy.GetPlayingAnimationName();
        if (APPEAR1.Equals(mstrActionName))
        {
            Action_1();
        }
        else
        {
            SetLWeaponActive(false);
        }
    }

    void Action_1()
    {
        if (mAnimationProxy == null) return;
        AnimationState state = mAnimationProxy[mstrActionName];
        if (state != null)
        {
            // A normalizedTime of 0.3 shows the weapon, while 0.6 or later hides it; on a looping
            // clip normalizedTime keeps growing past 1, so the weapon stays hidden.
            SetLWeaponActive((state.normalizedTime < mfNormalLize));
        }
    }
}
