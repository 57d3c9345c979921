/*
 * Points FirstPersonCameraControl at an object known only by its ObjectID. If ObjectManager
 * already has the object, SetFollowObject applies its model at once. Otherwise it subscribes
 * OnGameObjectChange, which either applies the model or starts a 0.1 s repeating timer that polls
 * until mVisualTrans exists. ClearFollowObject ends any wait by dropping the ID, object, timer and
 * subscription.
 */
using UnityEngine;
using SysUtils;

public class CameraControl
{
    private const string CAMERACONTROL_TIMER = "CameraControl_Timer";

    private static ObjectID m_objectId;
    private static CGameObject m_object;

    public static void SetFollowObject(ObjectID objectId)
    {
        m_objectId = objectId;

        CGameObject obj = ObjectManager.FindObject(objectId);
        if (obj != null)
        {
            FirstPersonCameraControl.SetFollowTarget(obj.mVisualTrans);
            ClearFollowObject();
        }
        else
        {
            // m_objectId is set first because the handler matches arriving objects against it.
            ObjectManager.ObjAddOrRemoveChange.AppendCalls(OnGameObjectChange);
        }
    }

    public static void ResetFollowObject()
    {
        if (ObjectManager.mRole != null)
        {
            FirstPersonCameraControl.SetFollowTarget(ObjectManager.mRole.mVisualTrans);
        }
    }

    public static void ClearFollowObject()
    {
        m_objectId = ObjectID.zero;
        m_object = null;
        TimerManager.DestroyTimer(CAMERACONTROL_TIMER);
        ObjectManager.ObjAddOrRemoveChange.RemoveCalls(OnGameObjectChange);
    }


    private static void OnGameObjectChange(object[] args)
    {
        CGameObject gobj = args[0] as CGameObject;
        if ((null != gobj) && (gobj.mstrIdent == m_objectId))
        {
            m_object = gobj;
            if (gobj.mVisualTrans == null)
            {
                // The model is not loaded yet, so the subscription stays active while the timer
                // polls.
                TimerManager.AddTimerRepeat(CAMERACONTROL_TIMER, 0.1f, OnCameraControlTimer);
            }
            else
            {
                FirstPersonCameraControl.SetFollowTarget(gobj.mVisualTrans);
                ClearFollowObject();
            }
        }
    }

    private static void OnCameraControlTimer()
    {
        if (m_object.mVisualTrans != null)
        {
            FirstPersonCameraControl.SetFollowTarget(m_object.mVisualTrans);
            ClearFollowObject();
        }
    }
}
