using System;
using System.Collections.Generic;

/// <summary>
/// A list of handlers called together with the same arguments. A handler is held once however
/// often it is appended; one that throws is logged and the rest still run.
/// </summary>
public class UserDelegate
{
    public delegate void OnCallBack(params object[] args);

    private readonly List<OnCallBack> mCalls = new List<OnCallBack>();

    public void AppendCalls(OnCallBack call)
    {
        if (call != null && !mCalls.Contains(call))
            mCalls.Add(call);
    }

    public void RemoveCalls(OnCallBack call)
    {
        mCalls.Remove(call);
    }

    public void ClearCalls()
    {
        mCalls.Clear();
    }

    /// <summary>
    /// Calls a copy of the list, so handlers may append or remove during the call; those changes
    /// count from the next call.
    /// </summary>
    public void ExecuteCalls(params object[] args)
    {
        OnCallBack[] calls = mCalls.ToArray();
        for (int i = 0; i < calls.Length; i++)
        {
            try
            {
                calls[i](args);
            }
            catch (Exception e)
            {
                LogSystem.LogError("UserDelegate.ExecuteCalls: ", e.ToString());
            }
        }
    }
}
