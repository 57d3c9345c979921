/*
 * Static entry point for the player role's automatic pathing, built on three shared strategy
 * objects. FindPath and FindPathForMap reject a missing or dead role; if CheckRoleMove passes,
 * StartFindPath starts moving at once, otherwise a repeating timer retries until the role can
 * move. StartFindPath picks the map strategy, or for normal requests the same-scene or cross-scene
 * one by comparing sceneId with the current scene id. CheckPathClear then makes the pick current
 * in mFindPath. The isAutoMoving and isSynServerPos properties read that current strategy and
 * report false before any path has started.
 */
using UnityEngine;
using System;
using TinyBinaryXml;

/// <summary>
/// 寻路工具类
/// 1.地图寻路
/// 2.普通寻路
/// </summary>
public class FindRoadTool
{
    private enum FindType
    {
        Normal = 0,    //普通寻路
        Map,           //地图寻路（跨秘境）
    }

    /// <summary>
    /// One key is shared by StartDelayMove, OnDelayRoleMove and BreakAutoMove, so at most one
    /// delayed start can be pending at a time.
    /// </summary>
    private const string FindRoadTimerKey = "FindRoadTimerKey";

    //当前的寻路类
    private static FindRoadBase mFindPath;

    /// 同场景寻路
    private static SameSceneFindRoad mSameFind = new SameSceneFindRoad();
    /// 跨场景寻路
    private static CrossSceneFindRoad mCrossFind = new CrossSceneFindRoad();
    /// 地图寻路
    private static MapFindRoad mMapFind = new MapFindRoad();

    //是否自动移动
    public static bool isAutoMoving
    {
        get
        {
            if (mFindPath == null)
                return false;
            return mFindPath.isAutoMoving;
        }
    }

    /// <summary>
    /// 是否需要与服务器同步坐标 
    /// </summary>
    public static bool isSynServerPos
    {
        get
        {
            if (mFindPath == null)
                return false;
            // Position sync is wanted only while a path is running and not paused.
            return mFindPath.isAutoMoving && !mFindPath.isMovePause;
        }
    }




    /// <summary>
    /// 打断自动移动
    /// </summary>
    public static void BreakAutoMove()
    {
        if (mFindPath != null && mFindPath.isAutoMoving)
        {
            mFindPath.BreakAutoMove();//打断自动移动
        }
        // The timer is destroyed even when nothing is moving, so a pending delayed start is
        // cancelled as well.
        TimerManager.DestroyTimer(FindRoadTimerKey);
    }

    /// <summary>
    /// 地图寻路（跨秘境）
    /// </summary>
    public static void FindPathForMap(string sceneId, Vector3 pos, float distance = 2, Action callbackFun = null)
    {
        var role = ObjectManager.mRole;
        // Unlike FindPath, this entry does not check role.CanMove before trying.
        if (role == null || role.mDead == (int)DeadType.DT_DEAD )
            return;
        if (CheckRoleMove())
        {
            StartFindPath(FindType.Map, sceneId, pos, distance, callbackFun);
        }
        else
        {
            StartDelayMove(FindType.Map, sceneId, pos, distance, callbackFun);
        }
    }
   
    /// <summary>
    /// 开始寻路
    /// </summary>
    /// <param name="pos">目标坐标</param>
    /// <param name="distance">寻到目标的一定距离</param>
    /// <param name="callbackFun">寻路完成时的回调函数，无返回值、参数</param>
    public static void FindPath(string sceneId, Vector3 pos, float distance = 2, Action callbackFun = null)
    {
        var role = ObjectManager.mRole;
        if (role == null || role.mDead == (int)DeadType.DT_DEAD || !role.CanMove)
            return;

        if(CheckRoleMove())
        {
            StartFindPath(FindType.Normal, sceneId, pos, distance, callbackFun);
        }
        else
        {
            StartDelayMove(FindType.Normal, sceneId, pos, distance, callbackFun);
        }       
    }

    /// 同步服务器的移动速度
    public static void UpdateRoleSpeed()
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null)
        {
            ObjectManager.mRole.mDynamicUnit.speed = ObjectManager.mRole.mfMoveSpeed;
        }
    }


    ///////////////////////private
    private static void StartFindPath(FindType type, string sceneId, Vector3 pos, float distance = 2, Action callbackFun = null)
    {
        // The scene id is turned into a string so it can be compared with the string sceneId
        // passed in.
        var curId = GameSceneManager.sceneID.ToString();
        if (type == FindType.Map)
        {
            CheckPathClear(mMapFind);
        }
        else
        {
            // For a normal request, a target in the current scene uses same-scene pathing, and any
            // other scene uses cross-scene pathing.
            if (sceneId == curId)
            {
                CheckPathClear(mSameFind);
            }
            else
            {
                CheckPathClear(mCrossFind);
            }
        }
        // CheckPathClear has just set mFindPath, so it is non-null here.
        mFindPath.StartFindPath(sceneId, pos, distance, callbackFun);
    }

    /// findroad type
    static void CheckPathClear(FindRoadBase findroad)
    {
        // The previous strategy is cleared only when switching to a different one; reusing the
        // same instance leaves its own StartFindPath to overwrite its state.
        if (mFindPath != null && mFindPath != findroad)
        {
            mFindPath.Clear();
        }
        mFindPath = findroad;
    }


    public static bool skipCheckStartUpFind = false;
    /// <summary>
    /// 检测角色是否处于正常状态可以移动
    /// </summary>
    /// <returns></returns>
    private static bool CheckRoleMove()
    {
        var role = ObjectManager.mRole;

        //跳过检测
        if (skipCheckStartUpFind)
        {
            // The skip is one-shot: it is reset on the first check, so it bypasses exactly one
            // CheckRoleMove call.
            skipCheckStartUpFind = false;
            return true;
        }


        if (role == null ||
        role.mCantMove == (int)MoveType.MT_CAN_NOT ||//不能移动
        !role.RoleJoyControl || //角色只能通过摇杆操作
        role.IsPlaySkill ||//角色正在使用技能
        role.mDynamicUnit == null ||
        role.mRoleControl == null)
            return false;

        return true;
    }

    static void StartDelayMove(FindType type, string sceneId, Vector3 pos, float distance = 2, Action callbackFun = null)
    {
        // If a delayed start is already pending, this request's arguments are dropped and the
        // earlier request is the one that will run.
        if (!TimerManager.IsHaveTimer(FindRoadTimerKey))
        {
            // Repeats with a zero interval and passes five arguments, which OnDelayRoleMove
            // unpacks in this same order.
            TimerManager.AddTimerRepeat(FindRoadTimerKey, 0,
                                        OnDelayRoleMove, type, sceneId, pos, distance, callbackFun);
        }
    }

    static void OnDelayRoleMove(params object[] args)
    {
        if (CheckRoleMove())
        {
            // The timer is stopped only when five arguments arrive; in any other case it keeps
            // repeating.
            if (args.Length == 5)
            {
                // The timer is destroyed before starting so this callback does not fire again for
                // the same request.
                TimerManager.DestroyTimer(FindRoadTimerKey);
                var type = (FindType)args[0];
                var sceneId = args[1] as string;
                var pos = (Vector3)args[2];
                var distance = (float)args[3];
                var callback = args[4] as Action;
                StartFindPath(type, sceneId, pos, distance, callback);
            }
        }

    }

    /// <summary>
    /// Resets all three strategies but leaves mFindPath pointing at whichever one was last used.
    /// </summary>
    public static void Clear()
    {
        mSameFind.Clear();
        mCrossFind.Clear();
        mMapFind.Clear();
    }

    
    public static void TryCrossFindRoad()
    {
        if (mFindPath == null)
            return;
        if (mFindPath is CrossSceneFindRoad || mFindPath is MapFindRoad)
        {
            // A config value of 0, or one that does not parse (default 0), retries at once; any
            // other value delays the retry by that interval.
            int timeInterval = UtilTools.IntParse(GameConfigManager.GetConfigDataById("TryCrossFindRoadTimeKeyValue"), 0);
            if (timeInterval == 0)
            {
                // MapFindRoad derives from CrossSceneFindRoad, so this cast also succeeds for map
                // pathing and calls its override.
                var findRoad = mFindPath as CrossSceneFindRoad;
                if (findRoad == null)
                    return;
                findRoad.TryCrossFindRoad();
            }
            else
            {
                TimerManager.AddTimer("TryCrossFindRoadTimeKey", timeInterval, () =>
                {
                    // mFindPath is read again when the timer fires, so the retry acts on whichever
                    // strategy is current at that moment.
                    var findRoad = mFindPath as CrossSceneFindRoad;
                    if (findRoad == null)
                        return;
                    findRoad.TryCrossFindRoad();
                });
            }
        }
    }
}
