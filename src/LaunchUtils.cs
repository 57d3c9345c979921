using UnityEngine;

/// <summary>
/// The launch screen object (Config.LaunchName) that stands until the updater starts.
/// </summary>
public class LaunchUtils
{
    public static void DestroyLaunch(GameObject go)
    {
        if (go != null)
        {
            GameObject.Destroy(go);
        }
    }
}
