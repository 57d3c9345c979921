/*
 * Cross-scene pathing variant for map moves. TryCrossFindRoad finishes once the role is in the
 * target scene and otherwise defers to the base. RefreshMovePath asks the role's cross-map control
 * for a route from the current scene and position.
 */
using UnityEngine;

/// <summary>
/// 地图寻路（跨秘境）
/// </summary>
public class MapFindRoad : CrossSceneFindRoad
{
    public MapFindRoad()
        : base()
    {
    }

    /// <summary>
    /// 尝试采用副本寻路
    /// </summary>
    public override void  TryCrossFindRoad()
    {
        var curId = GameSceneManager.sceneID.ToString();
        // On arrival in the target scene, the completion callback runs before Clear resets the
        // state.
        if (findTargetSceneId == curId)
        {
            if (mAutoCompleteBackFun != null)
            {
                mAutoCompleteBackFun();
            }
            Clear();
        }
        else
        {
            base.TryCrossFindRoad();
        }       
    }

    /// <summary>
    /// 刷新移动路线,是否成功确定路线
    /// </summary>
    /// <returns></returns>
    protected override bool RefreshMovePath()
    {
        //尝试进入副本寻路
        bool ok = false;

        if (ObjectManager.mRole != null && ObjectManager.mRole.mCrossMapControl != null)
        {
            // When no target position is set, no search is made and ok stays false.
            if (findTargetPos != NullVector.NULL_VECTOR3)
            {
                var curId = GameSceneManager.sceneID.ToString();
                // The control is given the current position and scene before it searches.
                ObjectManager.mRole.mCrossMapControl.SetRolePos(mCurPos);
                ObjectManager.mRole.mCrossMapControl.OnEnterScene(curId);
                ok = ObjectManager.mRole.mCrossMapControl.FindCrossPath(findTargetSceneId, findTargetPos, out mPathList);
            }
            if (ok)
            {
                if (mPathList != null)
                {
                    // More than two entries: the last one is dropped, so 3 becomes 2. Exactly one
                    // entry counts as success as it stands. Zero or two entries, or a null list,
                    // return false.
                    if (mPathList.Count > 2)
                    {
                        //尝试进入秘境副本
                        mPathList.RemoveAt(mPathList.Count - 1);
                    }
                    else if (mPathList.Count == 1)
                    {
                        //只有一个目标 跳到秘境外
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }        

        return ok;
    }
}
