
/// <summary>
/// 军功图标序号，与CharacterPanel.ClickAndRecords.cs传入的0、1、2相同
/// </summary>
public enum IconType
{
    yangwei,
    yuanzhu,
    liangguan,
}
