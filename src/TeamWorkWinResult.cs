/// <summary>
/// Battle result shown by TeamWorkWinPanel; timecost and bossKill are displayed as times.
/// </summary>
public class TeamWorkWinResult
{
    public int timecost;
    public int normalKill;
    public int mainKill;
    public int mainAll;
    public int bossKill;
}
