/// <summary>
/// Single reward entry: an item id in type and a number in num.
/// </summary>
public class TeamWorkRewardInfo
{
    public string type;
    public int num;
}
