/// <summary>
/// One handler with the arguments to call it with later, as a deferred notice.
/// </summary>
public class UserDelegateTriggle
{
    private readonly UserDelegate.OnCallBack mCall;
    private readonly object[] mArgs;

    public UserDelegateTriggle(UserDelegate.OnCallBack call, params object[] args)
    {
        mCall = call;
        mArgs = args;
    }

    public static void Triggle(UserDelegateTriggle triggle)
    {
        if (triggle != null && triggle.mCall != null)
            triggle.mCall(triggle.mArgs);
    }
}
