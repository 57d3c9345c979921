
/// <summary>
/// 血脉主表配置 (ride_xuemai_main)
/// </summary>
public class BloodMainConfig
{
    public int index;
    public string bloodName = string.Empty;
    public string bloodIcon = string.Empty;
}
