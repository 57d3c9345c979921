
/// <summary>
/// 血脉升星道具经验 (ride_equip_item)
/// </summary>
public class BloodLevelItemExp
{
    public string itemID = string.Empty;
    public int addExp;
}
