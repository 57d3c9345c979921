/// <summary>
/// BufferData.bufferType: 0 a buff that runs out (shows its remaining time).
/// </summary>
public enum BufferType
{
    OverTime = 0,
}
