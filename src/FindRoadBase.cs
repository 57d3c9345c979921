/*
 * Holds the shared state of a path search: target, stop distance, completion callback and movement
 * flags, with empty virtual hooks for subclasses. findTargetPos uses NULL_VECTOR3 to mean no
 * target, and mCurPos returns it when no role exists.
 */
using System;
using UnityEngine;

public class FindRoadBase {
    protected Action mAutoCompleteBackFun;
    protected float minDistance;
    protected Vector3 findTargetPos;

    public FindRoadBase() {
        findTargetPos = NullVector.NULL_VECTOR3;
    }

    public virtual void StartFindPath(string sceneId, Vector3 pos, float distance = 2, Action callbackFun = null) {
    }

    public virtual bool CheckTargetPos(Vector3 target) {
        // Only the target already being walked to is refused.
        if (findTargetPos == target && isAutoMoving) {
            return false;
        }
        return true;
    }

    public virtual void Clear() {
    }

    public virtual void BreakAutoMove() {
    }

    protected virtual void StopAutoMove() {
    }

    public bool isAutoMoving { get; protected set; }
    public bool isMovePause { get; set; }
    protected Vector3 mCurPos {
        get {
            if (ObjectManager.mRole != null) {
                return ObjectManager.mRole.Position;
            }
            return NullVector.NULL_VECTOR3;
        }
    }
}
