/// <summary>
/// Attribute definitions: the quality colours (PackItemInfo.quality); yellow is the orange
/// quality (4).
/// </summary>
public class AttributeDefine
{
    public enum ColorQualityEnum
    {
        COLOR_YELLOW = 4,
    }
}
