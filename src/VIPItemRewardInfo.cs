/// <summary>
/// One row of vip_item: the reward of each job (Job1 to Job5), the rights text keys (comma
/// separated), the shown value and the rewards that show an effect.
/// </summary>
public class VIPItemRewardInfo
{
    public string ID = string.Empty;
    public string Job1 = string.Empty;
    public string Job2 = string.Empty;
    public string Job3 = string.Empty;
    public string Job4 = string.Empty;
    public string Job5 = string.Empty;
    public string right = string.Empty;
    public string price = string.Empty;
    public string effect = string.Empty;
}
