using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a handler a number of frames later, on a hidden object made on first use. A handler
/// whose object has been destroyed by then is skipped.
/// </summary>
public class AsyncTrigger : MonoBehaviour
{
    public delegate void OnTrigger(VarStore args);

    class Trigger
    {
        public int frame;
        public OnTrigger callback;
        public VarStore args;
    }

    static List<Trigger> mTriggers = new List<Trigger>();
    static AsyncTrigger mInstance;

    /// <summary>
    /// Calls callback(args) iFrames frames after the current one.
    /// </summary>
    public static void CreateFrameTrigger(int iFrames, OnTrigger callback, VarStore args = null)
    {
        if (callback == null)
        {
            return;
        }
        Trigger trigger = new Trigger();
        trigger.frame = Time.frameCount + Math.Max(iFrames, 1);
        trigger.callback = callback;
        trigger.args = args;
        mTriggers.Add(trigger);

        if (mInstance == null)
        {
            GameObject go = new GameObject("AsyncTrigger");
            DontDestroyOnLoad(go);
            mInstance = go.AddComponent<AsyncTrigger>();
        }
    }

    /// <summary>
    /// False when the handler's object is a Unity object that has been destroyed.
    /// </summary>
    public static bool IsTargetValid(object target)
    {
        UnityEngine.Object uobj = target as UnityEngine.Object;
        if (!ReferenceEquals(uobj, null))
        {
            return uobj != null;
        }
        return true;
    }

    void Update()
    {
        int frame = Time.frameCount;
        List<Trigger> due = null;
        for (int i = mTriggers.Count - 1; i >= 0; i--)
        {
            if (mTriggers[i].frame <= frame)
            {
                if (due == null)
                {
                    due = new List<Trigger>();
                }
                due.Insert(0, mTriggers[i]);
                mTriggers.RemoveAt(i);
            }
        }
        if (due == null)
        {
            return;
        }
        for (int i = 0; i < due.Count; i++)
        {
            if (!IsTargetValid(due[i].callback.Target))
            {
                continue;
            }
            try
            {
                due[i].callback(due[i].args);
            }
            catch (Exception e)
            {
                LogSystem.LogError("AsyncTrigger ", e.ToString());
            }
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }
}
