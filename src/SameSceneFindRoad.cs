/*
 * Moves the role along a path within the current scene using the dynamic unit's FindPathMove. It
 * registers listeners for path end, interruption and each next point. Each listener reports the
 * role's position and facing to the server with a stop request. The end listener also runs the
 * callback and then Clear. Clear only resets state to idle, while BreakAutoMove also stops the
 * role.
 */
using UnityEngine;
using System;

/// <summary>
/// 同场景寻路
/// </summary>
public class SameSceneFindRoad : FindRoadBase
{
    /// <summary>
    /// 开始寻路
    /// </summary>
    /// <param name="targetPos">目标坐标</param>
    /// <param name="distance">寻到目标的一定距离</param>
    /// <param name="callbackFun">寻路完成时的回调函数，无返回值、参数</param>
    public override void StartFindPath(string sceneId,Vector3 targetPos, float distance = 2, Action callbackFun = null)
    {
        // A null role or unit, a sentinel target, or a target rejected by CheckTargetPos returns
        // with the state unchanged.
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDynamicUnit == null||
            targetPos == NullVector.NULL_VECTOR3 || !CheckTargetPos(targetPos))
        {
            return;
        }

        // State is set before movement starts, so isAutoMoving is already true when the listeners
        // fire.
        isMovePause = false;
        isAutoMoving = true;
        minDistance = distance;
        this.findTargetPos = targetPos;
        mAutoCompleteBackFun = callbackFun;
        
        ObjectManager.mRole.mDynamicUnit.dontComputeCollision = ObjectManager.mRole.mRoleControl.bInsertObj;

        // Any current movement is stopped before the new path begins.
        ObjectManager.mRole.StopMove();

        //寻路
        ObjectManager.mRole.mDynamicUnit.FindPathMove(findTargetPos, ObjectManager.mRole.mfMoveSpeed, true, 30, false);

        // When the search fails, the state resets to idle, but the listener setup and message
        // below still run.
        if (GameSceneManager.scene.mapPath.pathFindResult == false)
        {
            Clear();
        }
        ObjectManager.mRole.mDynamicUnit.pathEndListener = PathEndListener;
        ObjectManager.mRole.mDynamicUnit.pathInterruptedListener = PathInterruptedListener;

        ObjectManager.mRole.mDynamicUnit.pathNextPointListener = PathNextPointListener;
        // This sends {21, 1} when a path starts; the end, close-interrupt and stop paths send {21,
        // 0}.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 1 });
    }

    public override void Clear()
    {
        mAutoCompleteBackFun = null;
        findTargetPos = NullVector.NULL_VECTOR3;
        isAutoMoving = false;
        // Clear does not stop the role's movement itself; BreakAutoMove adds StopAutoMove for
        // that.
        isMovePause = true;
    }

    /// <summary>
    /// 打断自动移动
    /// </summary>
    public override void BreakAutoMove()
    {
        Clear();
        StopAutoMove();
    }

    private void PathNextPointListener(Vector3 nextPathPoint)
    {
        if (ObjectManager.mRole != null)
        {
            // Reports the current x/z position and the facing yaw to the server at each waypoint.
            GameCommand.RequstStop(mCurPos.x, mCurPos.z, MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y));
        }

    }

    private void PathInterruptedListener(Vector3 postion)      //寻路遇阻的时候，发出请求
    {
        if (ObjectManager.mRole != null)
        {
            GameCommand.RequstStop(mCurPos.x, mCurPos.z, MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y));

            //如果是很靠近最近，就直接结束寻路
            if (mCurPos != NullVector.NULL_VECTOR3 && 
                findTargetPos != NullVector.NULL_VECTOR3 &&
                MathUtils.Distance2DLessEqual(mCurPos, findTargetPos, 2))
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 0 });
            }
        }
    }


    private void PathEndListener()
    {
        if (ObjectManager.mRole != null)
        {
            GameCommand.RequstStop(mCurPos.x, mCurPos.z, MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y));
        }
        // The callback must run before Clear, because Clear nulls mAutoCompleteBackFun.
        if (mAutoCompleteBackFun != null)
        {
            mAutoCompleteBackFun();
        }
        Clear();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 0 });
    }
    private void PathStopListener(bool result)
    {
        if (result)
        {
            if (isAutoMoving
                && MathUtils.Distance2DLessEqual(findTargetPos, mCurPos, minDistance))
            {
                if (mAutoCompleteBackFun != null)
                {
                    mAutoCompleteBackFun();
                }
                BreakAutoMove();
            }
        }
    }

    /// <summary>
    /// 自动移动打断
    /// </summary>
    protected override void StopAutoMove()
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null)
        {
            // The message and the stop happen only when both the role and its dynamic unit exist.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 0 });
            ObjectManager.mRole.StopMove();
        }
    }

}
