using System;

/// <summary>
/// One VIP right of the table vip_right: its id and its value at each VIP level, comma-separated
/// from level 0.
/// </summary>
[Serializable]
public class VIPRightInfo
{
    public string ID = string.Empty;
    public string ValueArray = string.Empty;
}
