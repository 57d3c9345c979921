using System;

/// <summary>
/// One property of a property pack: its name and its value as text ("120", "5%", "10~20").
/// </summary>
[Serializable]
public class BasePackInfo
{
    // 属性名
    public string ValueName = string.Empty;
    // 属性值
    public string ValueNum = string.Empty;
}
