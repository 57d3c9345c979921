using UnityEngine;

/// <summary>
/// The count-down of a cross-server fight buff, in a label borrowed from PlayerHeadPanel: over the
/// player's head (type 1, the head's text container) or over the buff's place on the map (type 2).
/// Its uid is the buff id; when the time is out it takes itself off HeadManager.
/// </summary>
public class CrossServerBufferTimer : BaseHead
{
    UILabel mlblTime = null;
    Transform mTransParent = null;
    Vector3 mBufferPos;
    string mTimerName;

    public CrossServerBufferTimer(Transform parent, DaYanWuBuffer buffer, long time)
        : base(buffer.id.ToString())
    {
        mTransParent = buffer.type == 1 ? parent : null;
        mBufferPos = buffer.pos;

        PlayerHeadPanel inst = GUIManager.GetViewRuning<PlayerHeadPanel>("PlayerHeadPanel");
        if (inst != null)
            mlblTime = inst.GetText();
        if (mlblTime != null)
        {
            gameObject = mlblTime.gameObject;
            gameObject.SetActive(true);
            mlblTime.text = GameDefine.ConvertSecsToTime(time);
        }

        mTimerName = UtilTools.StringBuilder("CrossServerBufferTimer", buffer.id);
        TimerManager.AddTimerCount(mTimerName, time, OnCountDown);
    }

    void OnCountDown(int count, params object[] args)
    {
        if (count <= 0)
        {
            HeadManager.Remove(uid);
            return;
        }
        if (mlblTime != null)
        {
            mlblTime.text = GameDefine.ConvertSecsToTime(count);
        }
    }

    public override Vector3 postion3D
    {
        get
        {
            return mTransParent != null ? mTransParent.position : mBufferPos;
        }
        set
        {
            base.postion3D = value;
        }
    }

    public override void Destroy()
    {
        TimerManager.DestroyTimer(mTimerName);
        PlayerHeadPanel inst = GUIManager.GetViewRuning<PlayerHeadPanel>("PlayerHeadPanel");
        if (inst != null)
            inst.DestroyText(mlblTime);
        base.Destroy();
    }
}
