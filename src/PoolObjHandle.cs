/// <summary>
/// Pool keys: the prompt pool (2020) and the chat item copies.
/// </summary>
public class PoolObjHandle
{
    public enum Type
    {
        GUI_PRMOPTTYPE = 2020,
    }

    public enum ePoolObjType
    {
        LeftChat = 3040,
        RightChat = 3041,
    }
}
