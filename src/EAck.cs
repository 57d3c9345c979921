/// <summary>
/// Result code of a server answer: 0 succeeded.
/// </summary>
public enum EAck
{
    eEA_Succeed = 0,
}
