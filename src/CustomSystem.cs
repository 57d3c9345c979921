using System;
using System.Collections.Generic;
using SysUtils;
using ZenvaLor.Interface;

/// <summary>
/// Hands each custom message from the server to the handlers registered for its header. The
/// handlers get the message as it came: slot 0 the count of what follows, slot 1 the header,
/// then the arguments.
/// </summary>
public class CustomSystem
{
    public delegate void OnCustom(VarList args);

    public enum enCustomMessage
    {
        OnRequestNotify = CallbackDefine.SERVER_CUSTOMMSG_REQUEST_NEW_NOTIFY,
    }

    static Dictionary<int, List<OnCustom>> mCallbacks = new Dictionary<int, List<OnCustom>>();

    /// <summary>
    /// A header may have several handlers; the same handler is held once a header.
    /// </summary>
    public static void RegistCustomCallback(int header, OnCustom callback)
    {
        if (callback == null)
            return;
        List<OnCustom> list;
        if (!mCallbacks.TryGetValue(header, out list))
        {
            list = new List<OnCustom>();
            mCallbacks.Add(header, list);
        }
        if (!list.Contains(callback))
            list.Add(callback);
    }

    public static void UnRegistCustomCallback(int header, OnCustom callback)
    {
        List<OnCustom> list;
        if (mCallbacks.TryGetValue(header, out list))
        {
            list.Remove(callback);
            if (list.Count == 0)
                mCallbacks.Remove(header);
        }
    }

    public static void RegistCallback(IGameReceiver recv)
    {
        recv.RegistCallBack("on_custom", new CallBack(on_custom));
    }

    /// <summary>
    /// Calls the header's handlers in the order they registered, over a copy of the list, so a
    /// handler may register or unregister; one that throws is logged and the rest still run.
    /// </summary>
    public static void on_custom(VarList args)
    {
        if (args == null || args.GetCount() < 2)
            return;
        int header = args.GetInt(1);
        List<OnCustom> list;
        if (!mCallbacks.TryGetValue(header, out list))
            return;
        OnCustom[] calls = list.ToArray();
        for (int i = 0; i < calls.Length; i++)
        {
            try
            {
                calls[i](args);
            }
            catch (Exception e)
            {
                LogSystem.LogError("CustomSystem header ", header, ": ", e.ToString());
            }
        }
    }
}
