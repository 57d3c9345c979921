/// <summary>
/// Layout of a custom message as the callbacks get it: slot 0 the count, 1 the header, 2 the
/// sub-command (state).
/// </summary>
public class CommunicationConstants
{
    public enum CM_PROTOCOL_POS
    {
        CM_CMDSTATE = 2,
    }
}
