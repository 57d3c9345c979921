using UnityEngine;

/// <summary>
/// A mount point on a model (hand, shoulders, ...): holds one attached part (weapon, wing) as
/// mChild, and any number of effects beside it.
/// </summary>
public class AttachmentPoint : MonoBehaviour
{
    public Slot slot = Slot.None;

    // 挂接的部件（武器、翅膀）
    public GameObject mChild;

    /// <summary>
    /// Parents go here as the point's part and places it on the point.
    /// </summary>
    public void Attach(GameObject go)
    {
        if (go == null)
        {
            LogSystem.LogWarning("[Attach]::go is null");
            return;
        }

        mChild = go;
        PlaceOn(go);
    }

    /// <summary>
    /// Parents an effect here without making it the point's part.
    /// </summary>
    public void AttachEffect(GameObject go)
    {
        if (go == null)
        {
            LogSystem.LogWarning("[AttachEffect]::go is null");
            return;
        }

        PlaceOn(go);
    }

    void PlaceOn(GameObject go)
    {
        go.transform.parent = transform;
        NGUITools.SetLayer(go, gameObject.layer);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
    }
}
