using UnityEngine;

public class GameObjectUtils
{
    /// <summary>
    /// Sets the active state only when it differs, and ignores a missing object.
    /// </summary>
    public static void SetActive(GameObject go, bool bActive)
    {
        if (go != null && go.activeSelf != bActive)
        {
            go.SetActive(bActive);
        }
    }
}
