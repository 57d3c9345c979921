using UnityEngine;

/// <summary>
/// UI元素挂接的时候,将数据绑定到这里
/// </summary>
public class BindData : MonoBehaviour
{
    /// <summary>
    /// Untyped, so callers must cast back to the type they stored.
    /// </summary>
    public object data = null;
};
