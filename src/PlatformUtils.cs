using UnityEngine;

/// <summary>
/// Facts about the device the game runs on.
/// </summary>
public class PlatformUtils : Singleton<PlatformUtils>
{
    /// <summary>
    /// The device's memory in megabytes.
    /// </summary>
    public int MemorySize
    {
        get { return SystemInfo.systemMemorySize; }
    }
}
