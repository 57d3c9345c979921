using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named timers driven by the frames. A name holds one timer: adding under a name in use
/// replaces the running one. Timers run on a hidden object made on first use.
/// </summary>
public class TimerManager : MonoBehaviour
{
    public delegate void TimerManagerHandler();
    public delegate void TimerManagerHandlerArgs(params object[] args);
    public delegate void TimerManagerCountHandlerArgs(int count, params object[] args);

    enum TimerType
    {
        Once,
        Repeat,
        Count,
    }

    class Timer
    {
        public string name;
        public TimerType type;
        public float interval;
        public float elapsed;
        public int count;
        public TimerManagerHandler handler;
        public TimerManagerHandlerArgs handlerArgs;
        public TimerManagerCountHandlerArgs countHandler;
        public object[] args;
    }

    static Dictionary<string, Timer> mTimers = new Dictionary<string, Timer>();
    static List<Timer> mTicking = new List<Timer>();
    static TimerManager mInstance;

    /// <summary>
    /// Calls the handler once, delay seconds from now.
    /// </summary>
    public static void AddTimer(string name, float delay, TimerManagerHandler handler)
    {
        Add(name, TimerType.Once, delay, 0, handler, null, null, null);
    }

    public static void AddTimer(string name, float delay, TimerManagerHandlerArgs handler, params object[] args)
    {
        Add(name, TimerType.Once, delay, 0, null, handler, null, args);
    }

    /// <summary>
    /// Same as AddTimer: the handler runs once, delay seconds from now.
    /// </summary>
    public static void AddDelayTimer(string name, float delay, TimerManagerHandler handler)
    {
        Add(name, TimerType.Once, delay, 0, handler, null, null, null);
    }

    public static void AddDelayTimer(string name, float delay, TimerManagerHandlerArgs handler, params object[] args)
    {
        Add(name, TimerType.Once, delay, 0, null, handler, null, args);
    }

    /// <summary>
    /// Calls the handler every interval seconds, the first time one interval from now, until the
    /// timer is destroyed. An interval of 0 calls it every frame.
    /// </summary>
    public static void AddTimerRepeat(string name, float interval, TimerManagerHandler handler)
    {
        Add(name, TimerType.Repeat, interval, 0, handler, null, null, null);
    }

    public static void AddTimerRepeat(string name, float interval, TimerManagerHandlerArgs handler, params object[] args)
    {
        Add(name, TimerType.Repeat, interval, 0, null, handler, null, args);
    }

    /// <summary>
    /// Counts down from count, one a second: each second the handler gets the count left
    /// (count - 1, ..., 1, 0); after the call with 0 the timer is gone.
    /// </summary>
    public static void AddTimerCount(string name, float count, TimerManagerCountHandlerArgs handler, params object[] args)
    {
        Add(name, TimerType.Count, 1f, (int)count, null, null, handler, args);
    }

    public static bool IsHaveTimer(string name)
    {
        return name != null && mTimers.ContainsKey(name);
    }

    public static void DestroyTimer(string name)
    {
        if (name != null)
        {
            mTimers.Remove(name);
        }
    }

    public static void Destroy(string name)
    {
        DestroyTimer(name);
    }

    /// <summary>
    /// Destroys every timer whose name starts with prefix.
    /// </summary>
    public static void ClearTimerWithPrefix(string prefix)
    {
        List<string> names = new List<string>(mTimers.Keys);
        for (int i = 0; i < names.Count; i++)
        {
            if (names[i].StartsWith(prefix, StringComparison.Ordinal))
            {
                mTimers.Remove(names[i]);
            }
        }
    }

    /// <summary>
    /// Destroys every timer.
    /// </summary>
    public static void ClearTimer()
    {
        mTimers.Clear();
    }

    static void Add(string name, TimerType type, float interval, int count, TimerManagerHandler handler,
        TimerManagerHandlerArgs handlerArgs, TimerManagerCountHandlerArgs countHandler, object[] args)
    {
        if (name == null)
        {
            return;
        }
        Timer timer = new Timer();
        timer.name = name;
        timer.type = type;
        timer.interval = interval < 0 ? 0 : interval;
        timer.count = count;
        timer.handler = handler;
        timer.handlerArgs = handlerArgs;
        timer.countHandler = countHandler;
        timer.args = args;
        mTimers[name] = timer;

        if (mInstance == null)
        {
            GameObject go = new GameObject("TimerManager");
            DontDestroyOnLoad(go);
            mInstance = go.AddComponent<TimerManager>();
        }
    }

    void Update()
    {
        float delta = Time.deltaTime;
        mTicking.Clear();
        mTicking.AddRange(mTimers.Values);
        for (int i = 0; i < mTicking.Count; i++)
        {
            Timer timer = mTicking[i];
            Timer current;
            // A timer destroyed or replaced by an earlier handler this frame does not run.
            if (!mTimers.TryGetValue(timer.name, out current) || current != timer)
            {
                continue;
            }
            timer.elapsed += delta;
            if (timer.elapsed < timer.interval)
            {
                continue;
            }
            timer.elapsed -= timer.interval;

            try
            {
                switch (timer.type)
                {
                    case TimerType.Once:
                        mTimers.Remove(timer.name);
                        Call(timer);
                        break;
                    case TimerType.Repeat:
                        Call(timer);
                        break;
                    case TimerType.Count:
                        timer.count--;
                        if (timer.count <= 0)
                        {
                            timer.count = 0;
                            mTimers.Remove(timer.name);
                        }
                        if (timer.countHandler != null)
                        {
                            timer.countHandler(timer.count, timer.args);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogSystem.LogError("TimerManager ", timer.name, " ", e.ToString());
            }
        }
        mTicking.Clear();
    }

    static void Call(Timer timer)
    {
        if (timer.handler != null)
        {
            timer.handler();
        }
        else if (timer.handlerArgs != null)
        {
            timer.handlerArgs(timer.args);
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
