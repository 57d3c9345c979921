/*
 * Drives one clickable prompt widget tied to a FastFunctionManager function type. A click on the
 * root object invokes the supplied callback. OnShow with a positive count in args[0] starts a
 * counting timer whose key is built from the root's name. RefreshCountdown shows the remaining
 * time once it drops to an hour or less, and at zero hides the label and reports the function
 * closed with -1. OnHide and OnDestroy stop the timer.
 */
using UnityEngine;

public class PromptObject : SubUIObject
{
    System.Action action = null;
    FastFunctionManager.FunctionType type;

    UILabel timeLabel;

    public PromptObject(GameObject go, System.Action callback, FastFunctionManager.FunctionType func) : base(go)
    {
        action = callback;
        type = func;
    }

    string title = "FunctionPromptObject_";
    string key = "";
    public override void OnStart()
    {
        timeLabel = GetChild<UILabel>("time");
        if (timeLabel != null)
        {
            timeLabel.gameObject.SetActive(false);
        }
        // The key is unique per root object name; two prompts whose roots share a name would share
        // one timer.
        key = UtilTools.StringBuilder(title, root.name);

        Active = false;
    }
    public override void OnDestroy()
    {
        if (TimerManager.IsHaveTimer(key))
        {
            TimerManager.DestroyTimer(key);
        }

        if (action != null)
        {
            action = null;
        }
    }
    public override void OnShow(params object[] args)
    {
        if (timeLabel != null)
        {
            timeLabel.gameObject.SetActive(false);
        }

        Active = true;

        if (args != null)
        {
            // args[0] must be a boxed int or this cast throws. A count of zero or less leaves the
            // widget active with the label hidden and no timer.
            int count = (int)args[0];
            if (count <= 0) return;

            // Showing again with a new count replaces any countdown that is already running.
            if (TimerManager.IsHaveTimer(key))
            {
                TimerManager.DestroyTimer(key);
            }

            if (timeLabel != null)
            {
                timeLabel.gameObject.SetActive(true);
            }
            TimerManager.AddTimerCount(key, count, RefreshCountdown);
        }
    }
    public override void OnHide()
    {
        Active = false;

        if (TimerManager.IsHaveTimer(key))
        {
            TimerManager.DestroyTimer(key);
        }
    }
    public override bool OnClick(GameObject go)
    {
        if (go == root)
        {
            if (action != null)
            {
                action();
            }
            return true;
        }
        return false;
    }

    private void RefreshCountdown(int count, params object[] args)
    {
        // Ticks above 3600 leave the label untouched. With a start count of 5000, nothing visible
        // changes until the count reaches 3600.
        if (count <= 3600)
        {
            if (timeLabel != null)
            {
                timeLabel.text = GameDefine.ConvertSecsToTime(count);
            }
            if (count <= 0)
            {
                if (timeLabel != null)
                {
                    timeLabel.gameObject.SetActive(false);
                }
                FastFunctionManager.SetFunctionOpenOrClose(type, -1);
            }
        }
    }
}
