namespace ZenvaLor.Interface
{
    /// <summary>
    /// A handler registered with the receiver under a message name; args are the message's values.
    /// </summary>
    public delegate void CallBack(SysUtils.VarList args);
}
