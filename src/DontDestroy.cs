using UnityEngine;

/// <summary>
/// Keeps its object across scene loads; GameEntry.ClearGame destroys every object carrying it.
/// </summary>
public class DontDestroy : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
