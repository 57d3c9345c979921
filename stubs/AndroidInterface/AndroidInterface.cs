// Stand-in for the platform SDK's Android bridge, which passes a method name and its arguments to
// the SDK's Java side (sign-in, payment, data collection). This build runs on no Android system:
// each call is logged and reaches no SDK, and a query gets no answer (null).
using UnityEngine;

public class AndroidInterface
{
    public static void CallRegister(string method, object[] args)
    {
        Debug.Log("AndroidInterface " + method + " (" + (args == null ? 0 : args.Length) + " arguments): no Android SDK");
    }

    public static string getCallRegister(string method)
    {
        Debug.Log("AndroidInterface " + method + ": no Android SDK");
        return null;
    }
}
