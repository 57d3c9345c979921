using System;
using UnityEngine;

/// <summary>
/// A handler called a number of frames later. Each trigger is a component on a hidden object
/// made on first use, and removes itself once it has run; a handler whose object has been
/// destroyed by then is skipped.
/// </summary>
public class AsyncTrigger : MonoBehaviour
{
    public delegate void OnTrigger(VarStore args);

    static GameObject mRoot;

    int miFrame;
    OnTrigger mCallback;
    VarStore mArgs;

    /// <summary>
    /// Calls callback(args) iFrames frames after the current one.
    /// </summary>
    public static AsyncTrigger CreateFrameTrigger(int iFrames, OnTrigger callback, VarStore args = null)
    {
        if (mRoot == null)
        {
            mRoot = new GameObject("AsyncTrigger");
            DontDestroyOnLoad(mRoot);
        }
        AsyncTrigger trigger = mRoot.AddComponent<AsyncTrigger>();
        trigger.miFrame = Time.frameCount + Math.Max(iFrames, 1);
        trigger.mCallback = callback;
        trigger.mArgs = args;
        return trigger;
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
        if (Time.frameCount < miFrame)
        {
            return;
        }
        Destroy(this);
        if (mCallback != null && IsTargetValid(mCallback.Target))
        {
            mCallback(mArgs);
        }
    }
}
