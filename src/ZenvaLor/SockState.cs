/*
 * Lists the states a socket connection can be in, numbered 0 to 4.
 */
namespace ZenvaLor
{
    public enum SockState
    {
        Idle = 0,
        Connecting = 1,
        Connected = 2,
        Failed = 3,
        Closed = 4,
    }
}
