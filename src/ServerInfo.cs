/// <summary>
/// One game server of the server list: where it is and how the login screen shows it.
/// </summary>
public class ServerInfo
{
    public string ID = string.Empty;
    public string Name = string.Empty;
    public string IP = string.Empty;
    public int Port;
    /// <summary>
    /// Place in the list, from 0; the login screen pages the list ten at a time by it.
    /// </summary>
    public int No;
    /// <summary>
    /// -1 down, 0 idle, above 0 busy.
    /// </summary>
    public int State;
    public int Recommend;
    public int NewService;
    public int RegionId;
    public string RegionName = string.Empty;
    /// <summary>
    /// The server this one was merged into, or empty.
    /// </summary>
    public string HeadID = string.Empty;
}
