/*
 * Holds one title row as plain text fields, all empty until the table fills them.
 */
using System;

/// <summary>
/// 称号配置 (Designation)：称号ID、图标、描述、效果和获得途径
/// </summary>
[Serializable]
public class DesignationDataInfo
{
    public string TitleID = string.Empty;
    public string PicName = string.Empty;
    public string Description = string.Empty;
    public string Effect = string.Empty;
    public string Source = string.Empty;
}
