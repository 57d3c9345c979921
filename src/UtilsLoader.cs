/*
 * Runs a queue of keyed loading steps, one per timer tick, and reports progress to a GuideUI
 * component found in the scene. AddCall queues steps, and Call stores the completion action and
 * starts a repeating "UtilsLoader" timer that drives PerFrameLoader, which starts the oldest
 * queued step and removes it from the queue. Each step receives a continuation; when the step runs
 * it, or when the step throws, OnCallBack marks the step done and updates the percentage. Once no
 * step is pending, OnCallBack fires the completion action and hides the progress display. A
 * separate static list holds deferred calls that AnsycCall replays with their saved arguments.
 */
using UnityEngine;
using System.Collections.Generic;

public class UtilsLoader 
{
    public delegate void CallBack(System.Action action);
    public class CallItem
    {
        public bool mbOk = false;
        public CallBack mcall;
    }
    /// <summary>
    /// mCallList tracks completion per key, while mCallKeyList keeps insertion order and holds only
    /// the keys not yet started.
    /// </summary>
    Dictionary<string, CallItem> mCallList = new Dictionary<string, CallItem>();
    List<string> mCallKeyList = new List<string>();
    System.Action mOnCompleted;
    GuideUI mGuideUi;
    public string strCallInfo = string.Empty;
    public UtilsLoader()
    {
    }

    public void Clear()
    {
        mOnCompleted = null;
        mCallList.Clear();
        mCallKeyList.Clear();
    }

    public void AddCall(string strKey, CallBack call)
    {
        // Duplicate keys are ignored, so the first callback registered for a key wins.
        if(mCallList.ContainsKey(strKey))
        {
            return;
        }

        CallItem item = new CallItem();
        item.mbOk = false;
        item.mcall = call;
        mCallList.Add(strKey, item);

        mCallKeyList.Add(strKey);
    }

    public void OnCallBack(string strKey, CallItem cItem)
    {
        if(cItem != null)
        {
            cItem.mbOk = true;
        }

        // index counts the steps whose continuation has not run yet.
        int index = 0;
        foreach(CallItem item in mCallList.Values)
        {
            if(item.mbOk == false)
            {
                index++;
            }
        }

        if(index > 0)
        {
            // The integer division happens before the float conversion: with 3 steps and 1 done,
            // (3 - 2) * 100 / 3 gives 33.
            float fRate = ((mCallList.Count - index) * 100)/mCallList.Count;

            if(mGuideUi != null)
            {
                mGuideUi.SetRate((int)fRate);
            }
        }
        else
        {
            if(mGuideUi != null)
            {
                mGuideUi.SetRate(100);
            }

            if(mOnCompleted != null)
            {
                mOnCompleted();
            }

            if(mGuideUi != null)
            {
                mGuideUi.ShowRate(false);
                mGuideUi.ShowEffect(false);
                mGuideUi = null;
            }


        }
    }

    void OnCallItem(string strKey, CallItem callitem)
    {
        try
        {
            callitem.mcall( ()=>
            {
                OnCallBack(strKey, callitem);
            });
        }
        catch(System.Exception e)
        {
            // A step that throws still counts as done, so the overall completion can still fire.
            OnCallBack(strKey, callitem);
            LogSystem.LogError(e.ToString());
        }
    }

    public void Call(System.Action completed)
    {
        mOnCompleted = completed;

        if(mGuideUi == null)
        {
            GameObject oGuideUi = GameObject.Find("GuideUI");
            if(oGuideUi != null)
            {
                mGuideUi = oGuideUi.GetComponent<GuideUI>();
            }
        }

        if(mGuideUi != null)
        {
            mGuideUi.ShowRate(true);
            mGuideUi.SetRate(0);
        }

        // Replacing any existing timer keeps a single driver running if Call is invoked again.
        if(TimerManager.IsHaveTimer("UtilsLoader") == true)
        {
            TimerManager.DestroyTimer("UtilsLoader");
        }
        TimerManager.AddTimerRepeat("UtilsLoader", 0, new TimerManager.TimerManagerHandler(PerFrameLoader));
    }

    public void PerFrameLoader()
    {
        if(mCallKeyList.Count <= 0)
        {
            if(TimerManager.IsHaveTimer("UtilsLoader") == true)
            {
                TimerManager.DestroyTimer("UtilsLoader");
            }
            // When nothing was ever queued, completion is reported straight away with no step key.
            if(mCallList.Count <= 0)
            {
                OnCallBack(null, null);
            }
            return;
        }

        string strKey = mCallKeyList[0];

        CallItem item = mCallList[strKey];

        OnCallItem(strKey, item);

        mCallKeyList.RemoveAt(0);

        System.GC.Collect();
    }

    class AnsycCallInfo
    {
        public OnWaitFrame onWaitFrame;
        public object[] args;
    }
    static List<AnsycCallInfo> mAnsycCalls = new List<AnsycCallInfo>();
    public delegate void OnWaitFrame(object[] args);
    public static void AddAnsycCall(OnWaitFrame onWaitFrame, params object[] args)
    {
        AnsycCallInfo item = new AnsycCallInfo();
        item.onWaitFrame = onWaitFrame;
        item.args = args;
        mAnsycCalls.Add(item);
    }

    public static void ClearAnsycCalls()
    {
        mAnsycCalls.Clear();
    }

    /// <summary>
    /// Entries are not removed after running, so each AnsycCall replays every stored entry until
    /// ClearAnsycCalls is called.
    /// </summary>
    public static void AnsycCall()
    {
        for (int i = 0; i < mAnsycCalls.Count; i++)
        {
            var item = mAnsycCalls[i];
            item.onWaitFrame(item.args);
        }
    }
}
