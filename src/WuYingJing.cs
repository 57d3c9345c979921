/*
 * Plays a timed multi-hit sequence for one caster. The caster is hidden, one damage number and one
 * effect play per tick at 0.15 second intervals, and the caster is shown again at the end. Each
 * effect is placed at the step's hit target or, failing that, near a point just ahead of the
 * caster. Run state lives in the instance and is driven by a named timer that re-calls
 * PlayHurtEffect until OnComplete tears it down.
 */
using SysUtils;
using System;
using System.Collections.Generic;
using UnityEngine;


public class WuYingJing
{
    public const string WuYingJingID = "10222";

    private const string LEStr = "10222b";

    /// <summary>
    /// 角色技能e1040301释放镜像光点出现特效
    /// </summary>
    private const string WuYingEffect = "E1102220";

    private const string WuYingSound = "10222-10222";

    public const int RandomDis = 1;

    public const int Speed = 30;

    public const int TweenRadius = 4;//偏移半径

    private int mCurPlayNum;

    private CGameObject mCobj;

    private float TimeDelay = 0.15f; //播放的时间差

    private Vector3 mTarDir = Vector3.zero;

    private Vector3 mSelfPos = Vector3.zero;

    private Vector3 StartPos = Vector3.zero;

    private List<WuYingHurt> mList;

    private int mTotalNum;

    private ObjectID mstrIdent;

    public WuYingJing(ObjectID strIdent, List<WuYingHurt> list, int numTotal)
    {
        SetInfo(strIdent, list, numTotal);
    }

    public static void CastWuYingJing(ObjectID strIdent, List<WuYingHurt> list, int totalNum)
    {
        // The new instance is not kept here; its sequence continues through the timer callback
        // registered in PlayHurtEffect.
        new WuYingJing(strIdent, list, totalNum);
    }

    public void SetInfo(ObjectID strIdent, List<WuYingHurt> list, int numTotal)
    {
        // mList is the caller's list, not a copy, so OnComplete's Clear also empties it for the
        // caller.
        mList = list;

        mTotalNum = numTotal;
        mCurPlayNum = 0;

        mCobj = ObjectManager.FindObject(strIdent);

        // Without a caster or its visual transform, nothing is played and OnComplete runs at once.
        if (mCobj != null && mCobj.mVisualTrans != null)
        {
            mstrIdent = mCobj.mstrIdent;

            try
            {
                mTarDir = mCobj.Forward;
                mSelfPos = mCobj.Position;

                if (!StartPos.Equals(mSelfPos))
                {
                    StartPos = mSelfPos;
                }

                // The caster is hidden before the first step. PlayHurtEffect is called directly,
                // so the first hit plays at once rather than after TimeDelay.
                mCobj.Hide();
                PlayHurtEffect();

                if (mCobj != null && mCobj.mVisualTrans != null && mCobj is CRoleObject)
                {
                    ModelInfo info = RoleConfigManager.GetModelInfo(mCobj.mstrModel);
                    if (info != null)
                    {
                        Instance.Get<PlayEffectContorl>().PlaySoundBySex(mCobj, WuYingSound, true);
                    }
                }

                CGameObject bObject = ObjectManager.FindObject(strIdent);
                if (bObject != null)
                    bObject.SetGodNpcShow();
            }
            catch (Exception e)
            {
                // Any exception during setup ends the sequence through OnComplete, which shows the
                // caster again, before the error is logged.
                OnComplete();
                LogSystem.LogError(e.ToString());
            }
        }
        else
        {
            OnComplete();
        }
    }

    private void PlayHurtEffect()
    {
        if (mList == null)
        {
            return;
        }
        // The position is taken before mCurPlayNum is incremented, so the callback uses this
        // step's target even though the asset loads later.
        Vector3 TarPos = GetTarget(mTarDir, RandomDis);

        if (mCurPlayNum >= 0 && mCurPlayNum < mList.Count)
        {
            WuYingHurt sHu = mList[mCurPlayNum];
            if (sHu != null && sHu.bObj != null)
            {
                SkillDefine.EHIT_TYPE hitType = (SkillDefine.EHIT_TYPE)sHu.HurtType;
                // Only PHY_HIT_TYPE_VA is shown as a critical hit.
                bool bCri = hitType == SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA;
                MessageHandSkills.PlayEffect(sHu.strIdent, sHu.bObj.mstrIdent, sHu.Hurt + string.Empty, sHu.skillID, hitType, bCri);
            }
        }

        // mTotalNum counts ticks: effects spawn on ticks 0 to mTotalNum-2, and the final tick
        // calls OnComplete. For example, mTotalNum 3 spawns two effects and finishes on the third
        // tick, about 0.3 seconds in.
        if (mCurPlayNum < mTotalNum - 1)
        {
            Instance.Get<EffectControl>().LoadEffectAsset(WuYingEffect, (args) =>
                {
                    if (args[0] != null)
                    {
                        GameObject obj = args[0] as GameObject;
                        if (obj != null)
                        {
                            obj.transform.position = TarPos;

                            // Int arguments give a whole-degree yaw from 0 to 359.
                            float angle = UnityEngine.Random.Range(0, 360);
                            obj.transform.rotation = Quaternion.Euler(0, angle, 0);

                            StartPos = obj.transform.position;
                        }
                    }
           

                }, mCobj == ObjectManager.mRole);

            mCurPlayNum++;
            TimerManager.AddTimer("WuYingJing" + mstrIdent, TimeDelay, PlayHurtEffect);
        }
        else
        {
            OnComplete();
        }
    }

    /// <summary>
    /// MORPG 2016-1-21式样 朝向点有角度
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="dist"></param>
    /// <returns></returns>
    private Vector3 GetTarget(Vector3 dir, int dist)
    {
        if (mList == null)
        {
            return Vector3.zero;
        }

        // A listed hit target's position is used directly. Only when the entry or its target is
        // missing does the point fall back to dist units ahead of the starting position, shifted
        // by RandomPosByPoint.
        if (mCurPlayNum < mList.Count)
        {
            WuYingHurt sHu = mList[mCurPlayNum];
            if (sHu != null && sHu.bObj != null)
            {
                return sHu.bObj.Position;
            }
        }
        Vector3 vTargetDir = dir * dist;
        Vector3 targetPosition = mSelfPos + vTargetDir;

        return RandomPosByPoint(targetPosition, RandomDis);
    }

    private void OnComplete()
    {
        // The timer key is built from the caster's identity, so this removes the repeat that
        // PlayHurtEffect registered.
        TimerManager.DestroyTimer("WuYingJing" + mstrIdent);

        if (mList != null)
        {
            mList.Clear();
            mList = null;
        }

        mCurPlayNum = 0;

        if (mCobj != null)
        {
            mCobj.Show();
            Instance.Get<ActionControl>().SetAnimaNormalized(mCobj.mAnimationProxy, "skill6a", 0.99f);

            if (!mCobj.Dead)
            {
                Instance.Get<PlayEffectContorl>().PlayEffect(LEStr, mCobj, null, mCobj is CRoleObject, default(Vector3), null, 0f);
            }

            mCobj.SetGodNpcShow();
            // Clearing mCobj makes a repeated OnComplete skip showing the caster and playing
            // effects.
            mCobj = null;
        }
    }

    /// <summary>
    /// 指定点 指定方向 指定距离 偏移 偏移y
    /// </summary>
    /// <returns></returns>
    private Vector3 GetPosByTransDis(Vector3 pos1, Vector3 pos2, float dist, float offsetY = 0f)
    {
        // Returns pos2 pushed further along the pos1-to-pos2 direction, plus offsetY on Y when
        // nonzero. For example, pos1 (0,0,0), pos2 (2,0,0) and dist 3 give (5,0,0).
        Vector3 direction = pos2 - pos1;

        Vector3 moveDir = direction.normalized * dist;
        if (offsetY != 0)
        {
            //Y轴偏移
            Vector3 offset = Vector3.zero;
            offset.x = 0f;
            offset.y = offsetY;
            offset.z = 0f;

            return pos2 + moveDir + offset;
        }
        return pos2 + moveDir;
    }

    private Vector3 RandomPosByPoint(Vector3 pos, int radio = 3)
    {
        int randomAngle = UnityEngine.Random.Range(0, 180);
        // Convert.ToInt16 rounds both offsets to whole numbers, so with radio 1 each offset is -1,
        // 0 or 1.
        int tempX = Convert.ToInt16(radio * Mathf.Cos(MathUtils.Rad3Deg(randomAngle)));
        int tempY = Convert.ToInt16(radio * Mathf.Sin(MathUtils.Rad3Deg(randomAngle)));
        Vector3 newPos = Vector3.zero;
        newPos.x = (pos.x + tempX);
        newPos.y = (pos.y);
        newPos.z = (pos.z + tempY);
        return newPos;
    }

    private float GetTwoPointAngle(Vector3 pos1, Vector3 pos2)
    {
        Vector3 direction = pos2 - pos1;

        float angle = Vector3.Angle(Vector3.forward, direction);

        // Vector3.Angle is unsigned, so for negative x it is mirrored to give a 0 to 360 heading
        // from +Z. For example, (1,0,0) gives 90 and (-1,0,0) gives 270.
        if (direction.x < 0)
        {
            angle = 360 - angle;
        }

        return angle;
    }

    /// <summary>
    /// One hit in the sequence: strIdent goes to PlayEffect as the first id alongside bObj's id,
    /// HurtType is cast to EHIT_TYPE, and Hurt is shown as text.
    /// </summary>
    public class WuYingHurt
    {
        public ObjectID strIdent;
        public CGameObject bObj;
        public Int32 HurtType;
        public Int32 Hurt;
        public string skillID;
    }
}
