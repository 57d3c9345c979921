/*
 * Moves the player role toward a target position that may lie in another scene. StartFindPath
 * stores the target, RefreshMovePath gets a list of path legs from the role's mCrossMapControl,
 * and MoveTargetPoint walks toward the next leg and attaches listeners to mDynamicUnit. The
 * listeners report stops, complete the search once the role is within minDistance in the target
 * scene, and otherwise keep the state so TryCrossFindRoad can continue. Quest messages with 21, 1
 * and 21, 0 accompany starting and ending a move.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public class CrossSceneFindRoad : FindRoadBase, ITryCrossFindRoad {
    protected string findTargetSceneId = string.Empty;
    protected List<CrossMapControl.CrossPathInfo> mPathList;
    /// <summary>
    /// Destination of the leg currently being walked, used by PathInterruptedListener; NULL_VECTOR3
    /// when no move started.
    /// </summary>
    private Vector3 tempSceneTargetPos = NullVector.NULL_VECTOR3;

    public CrossSceneFindRoad() {
    }

    public virtual void TryCrossFindRoad() {
        if (RefreshMovePath()) {
            MoveTargetPoint(GetNextTargetPoint());
        }
    }

    public override void StartFindPath(string sceneId, Vector3 targetPos, float distance = 2, Action callbackFun = null) {
        if (ObjectManager.mRole == null)
            return;

        if (targetPos == NullVector.NULL_VECTOR3)
            return;

        // Rejects repeating the same target while already auto-moving, so repeated calls do not
        // restart the walk.
        if (!CheckTargetPos(targetPos))
            return;

        minDistance = distance;
        findTargetPos = targetPos;
        mAutoCompleteBackFun = callbackFun;
        findTargetSceneId = sceneId;
        var nowScene = GameSceneManager.sceneID.ToString();
        // If the role is already close enough in the target scene and a callback exists, only the
        // callback runs. For example, with distance 2 and a target 1.5 units away in 2D, no move
        // starts. Without a callback the path is still searched.
        if (sceneId == nowScene) {
            if (MathUtils.Distance2DLessEqual(findTargetPos, mCurPos, minDistance)) {
                if (mAutoCompleteBackFun != null) {
                    mAutoCompleteBackFun();
                    return;
                }
            }
        }

        if (!RefreshMovePath())
            return;

        MoveTargetPoint(GetNextTargetPoint());
    }

    protected virtual bool RefreshMovePath() {
        var result = false;
        if (findTargetPos != NullVector.NULL_VECTOR3 
            && ObjectManager.mRole != null 
            && ObjectManager.mRole.mDynamicUnit != null) {
            var nowSceneId = GameSceneManager.sceneID.ToString();
            // The control gets the current position and scene before FindCrossPath is asked for a
            // route to findTargetSceneId.
            ObjectManager.mRole.mCrossMapControl.SetRolePos(mCurPos);
            ObjectManager.mRole.mCrossMapControl.OnEnterScene(nowSceneId);
            result = ObjectManager.mRole.mCrossMapControl.FindCrossPath(findTargetSceneId, findTargetPos, out mPathList);
        }
        return result;
    }

    protected Vector3 GetNextTargetPoint() {
        var result = findTargetPos;
        // With path [A, B, C] this returns B.vDestPos and leaves [B, C]; with fewer than two
        // entries it returns the final target. Callers reach this only after RefreshMovePath
        // returned true, which assigned mPathList.
        if (mPathList.Count >= 2) {
            var pathInfo = mPathList[1];
            result = pathInfo.vDestPos;
            mPathList.RemoveAt(0);
        }
        return result;
    }

    protected void MoveTargetPoint(Vector3 targetPos) {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null) {
            isAutoMoving = true;
            isMovePause = false;
            tempSceneTargetPos = targetPos;
            ObjectManager.mRole.mDynamicUnit.dontComputeCollision = ObjectManager.mRole.mRoleControl.bInsertObj;
            // Current movement stops before the new path move starts. Collision skipping follows
            // the role control's bInsertObj.
            ObjectManager.mRole.StopMove();
            ObjectManager.mRole.mDynamicUnit.FindPathMove(targetPos, ObjectManager.mRole.mfMoveSpeed, true, 30, false);
            if (!GameSceneManager.scene.mapPath.pathFindResult) {
                Clear();
            }
            // Listeners are assigned after FindPathMove, replacing any set for an earlier leg.
            ObjectManager.mRole.mDynamicUnit.pathEndListener = PathEndListener;
            ObjectManager.mRole.mDynamicUnit.pathInterruptedListener = PathInterruptedListener;
            ObjectManager.mRole.mDynamicUnit.pathNextPointListener = PathNextPointListener;

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]{21, 1});
        } else {
            tempSceneTargetPos = NullVector.NULL_VECTOR3;
        }
    }

    protected void PathNextPointListener(Vector3 nextPathPoint) {
        if (ObjectManager.mRole != null) {
            GameCommand.RequstStop(mCurPos.x, mCurPos.z, MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y));
        }
    }

    protected void PathInterruptedListener(Vector3 postion) {
        if (ObjectManager.mRole != null) {
            GameCommand.RequstStop(mCurPos.x, mCurPos.z, MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y));
            // The end-of-move message is sent only when the move is interrupted within 2 units of
            // the current leg target.
            if (mCurPos != NullVector.NULL_VECTOR3 
                && tempSceneTargetPos != NullVector.NULL_VECTOR3 
                && MathUtils.Distance2DLessEqual(mCurPos, tempSceneTargetPos, 2f)) {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]{21, 0});
            }
        }
    }

    protected void PathEndListener() {
        if (ObjectManager.mRole != null) {
            GameCommand.RequstStop(mCurPos.x, mCurPos.z, MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y));
        }
        isMovePause = true;
        var nowSceneId = GameSceneManager.sceneID.ToString();
        // Outside the target scene, or when not yet close enough, the state is kept so the search
        // can continue with TryCrossFindRoad.
        if (findTargetSceneId == nowSceneId) {
            if (MathUtils.Distance2DLessEqual(findTargetPos, mCurPos, minDistance)) {
                if (mAutoCompleteBackFun != null) {
                    mAutoCompleteBackFun();
                }
                Clear();
            }
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]{21, 0});
    }

    /// <summary>
    /// Acts only on a successful stop during auto-movement. Arriving within minDistance completes
    /// the search and stops the role.
    /// </summary>
    protected void PathStopListener(bool result) {
        if (result && isAutoMoving) {
            if (MathUtils.Distance2DLessEqual(findTargetPos, mCurPos, minDistance)) {
                if (mAutoCompleteBackFun != null) {
                    mAutoCompleteBackFun();
                }
                BreakAutoMove();
            }
        }
    }

    public override void Clear() {
        mAutoCompleteBackFun = null;
        findTargetPos = NullVector.NULL_VECTOR3;
        isAutoMoving = false;
        isMovePause = true;
        findTargetSceneId = string.Empty;
        if (mPathList != null) {
            mPathList.Clear();
        }
    }

    /// <summary>
    /// Unlike Clear, which only resets fields, this also stops the role and sends the 21, 0 quest
    /// message.
    /// </summary>
    public override void BreakAutoMove() {
        Clear();
        StopAutoMove();
    }

    protected override void StopAutoMove() {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null) {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[]{21, 0});
            ObjectManager.mRole.StopMove();
        }
    }
}
