/// <summary>
/// Whether a key binding (VirtualKeyInfo) may be used.
/// </summary>
public enum VirtualKeyLock
{
    UnLock = 0,
}
