using UnityEngine;

/// <summary>
/// On a mount's model: the bone of its back, where the rider sits (set in the model's prefab).
/// </summary>
public class GetBoneBackObj : MonoBehaviour
{
    public Transform mBoneBack;
}
