using System;

/// <summary>
/// Buff配置 (BufferClient)：buff的ID、图标、提示图和显示方式
/// </summary>
[Serializable]
public class BufferData
{
    public string mstrConfig = string.Empty;
    public string mstrIcon = string.Empty;
    public string mstrPicPath = string.Empty;
    /// <summary>
    /// 0为增益
    /// </summary>
    public int bufferType;
    /// <summary>
    /// 1为在界面上显示
    /// </summary>
    public int miShowOnUI;
}
