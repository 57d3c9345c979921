/// <summary>
/// One VIP level of vip_rule: the total pay that unlocks it and the text of its rights.
/// </summary>
public class VIPRuleInfo
{
    public int VipLevel;
    public int UnlockPay;
    public string Des = string.Empty;
}
