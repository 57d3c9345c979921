/*
 * Moves voice-plugin callbacks from Gotye onto GotyeTransfer's Update and back into Gotye's state
 * handlers. Gotye's callback methods (onExit, onJoinChannel and the rest) find this component
 * through Instance.Get and call TransferEvent, which queues the event name and raw string under a
 * lock on the queue. Update takes at most one queued event per frame, looks up the handler
 * registered by name in Awake, and that handler passes the string unchanged to the matching
 * on_gotye_ method on Gotye.getInstance. Events queued before Awake has filled the map are
 * consumed with no handler found and are lost.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One queued callback: the name used as the key into mGotyeEventMap, and the parameter string that
/// Gotye's handlers parse as JSON.
/// </summary>
public class GotyeEvent
{
    public string strEventName = string.Empty;
    public string strEventParam = string.Empty;
}

public class GotyeTransfer : MonoBehaviour
{
    public delegate void OnEvent(string strParam);

    public UserDelegate mChannelChange = new UserDelegate();                       //玩家状态改变的委托事件 
    /// <summary>
    /// Shared between TransferEvent and Update; every Enqueue and Dequeue locks on this queue
    /// object itself.
    /// </summary>
    public Queue<GotyeEvent> mGotyeEvents = new Queue<GotyeEvent>();
    /// <summary>
    /// Event name to handler, filled once in Awake; names with no entry are dropped by
    /// ExecuteEvent.
    /// </summary>
    public Dictionary<string, OnEvent> mGotyeEventMap = new Dictionary<string, OnEvent>();

    public void Awake()
    {
        // Registers this component so that Gotye's callback methods can reach it with
        // Instance.Get<GotyeTransfer>(); without it their null check skips every event.
        Instance.Set(this, true);
        RegistGotyeEvent("onExit", on_gotye_Exit);
        RegistGotyeEvent("onJoinChannel", on_gotye_JoinChannel);

        RegistGotyeEvent("onGetChannelMember", on_gotye_GetChannelMember);
        RegistGotyeEvent("onGetUserNickname", on_gotye_GetUserNickname);
        RegistGotyeEvent("onExitChannel", on_gotye_ExitChannel);
        RegistGotyeEvent("onChannelRemoved", on_gotye_ChannelRemoved);
        RegistGotyeEvent("onRemoveChannelMember", on_gotye_RemoveChannelMember);
        RegistGotyeEvent("onSilencedStateChanged", on_gotye_SilencedStateChanged);
        RegistGotyeEvent("onRemoveChannelMember", on_gotye_RemoveChannelMember);
        RegistGotyeEvent("onMuteStateChanged", on_gotye_MuteStateChanged);
        RegistGotyeEvent("onStartTalking", on_gotye_StartTalking);
        RegistGotyeEvent("onStopTalking", on_gotye_StopTalking);
        RegistGotyeEvent("notifyChannelMemberTypes", on_gotye_notifyChannelMemberTypes);
        RegistGotyeEvent("notifyChannelTalkMode", on_gotye_notifyChannelTalkMode);
        RegistGotyeEvent("onGetChannelDetail", on_gotye_GetChannelDetail);
        RegistGotyeEvent("onError", on_gotye_Error);
    }

    public void TransferEvent(string strEventName, string strParam)
    {
        // A fresh object per call, so a queued entry is never changed by a later callback.
        GotyeEvent gotyeEvent = new GotyeEvent();
        gotyeEvent.strEventName = strEventName;
        gotyeEvent.strEventParam = strParam;
        lock (mGotyeEvents)
        {
            mGotyeEvents.Enqueue(gotyeEvent);
        }
    }

    private void RegistGotyeEvent(string strEventName, OnEvent onEvent)
    {
        // The first registration of a name wins; a repeated name, such as onRemoveChannelMember in
        // Awake, is skipped rather than throwing from Dictionary.Add.
        if (!mGotyeEventMap.ContainsKey(strEventName))
        {
            mGotyeEventMap.Add(strEventName, onEvent);
        }
    }


    private void ExecuteEvent(string strEventName, string strParam)
    {
        if (mGotyeEventMap.ContainsKey(strEventName))
        {
            OnEvent onEvent = mGotyeEventMap[strEventName];
            // A handler whose Target fails AsyncTrigger.IsTargetValid is not called, and its event
            // is not requeued.
            if (onEvent != null && AsyncTrigger.IsTargetValid(onEvent.Target))
            {
                onEvent(strParam);
            }
        }
    }

	public void Update () 
    {
        // Count is read without the lock only as a cheap early exit; the Dequeue below is locked.
        if (mGotyeEvents.Count == 0)
        {
            return;
        }

        // Only one event is handled per frame, so a burst of three callbacks arriving together is
        // processed over the next three Updates, in arrival order.
        GotyeEvent gotyeEvent = null;
        lock (mGotyeEvents)
        {
            gotyeEvent = mGotyeEvents.Dequeue();
        }

        if (gotyeEvent != null)
        {
            ExecuteEvent(gotyeEvent.strEventName, gotyeEvent.strEventParam);
        }
	}


    public void on_gotye_Exit(string param)
    {
        // getInstance creates the Gotye object when none exists, so the null check only guards a
        // failed lookup.
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_Exit(param);
        }
    }

    public void on_gotye_JoinChannel(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_JoinChannel(param);
        }
    }
    public void on_gotye_GetChannelMember(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_GetChannelMember(param);
        }
    }

    public void on_gotye_GetUserNickname(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_GetUserNickname(param);
        }
    }

    public void on_gotye_ExitChannel(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_ExitChannel(param);
        }
    }

    public void on_gotye_ChannelRemoved(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_ChannelRemoved(param);
        }
    }

    public void on_gotye_RemoveChannelMember(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_RemoveChannelMember(param);
        }
    }

    public void on_gotye_SilencedStateChanged(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_SilencedStateChanged(param);
        }
    }
    public void on_gotye_MuteStateChanged(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_MuteStateChanged(param);
        }
    }

    public void on_gotye_StartTalking(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_StartTalking(param);
        }
    }

    public void on_gotye_StopTalking(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_StopTalking(param);
        }
    }

    public void on_gotye_notifyChannelMemberTypes(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_notifyChannelMemberTypes(param);
        }
    }

    public void on_gotye_notifyChannelTalkMode(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_notifyChannelTalkMode(param);
        }
    }

    public void on_gotye_GetChannelDetail(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_GetChannelDetail(param);
        }
    }

    /// <summary>
    /// Gotye.on_gotye_Error clears mbAutoSpeek and logs the numeric exception field as an ErrorType
    /// when present, otherwise the raw string.
    /// </summary>
    public void on_gotye_Error(string param)
    {
        Gotye gotye = Gotye.getInstance;
        if (gotye != null)
        {
            gotye.on_gotye_Error(param);
        }
    }

}
