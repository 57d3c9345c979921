using UnityEngine;

/// <summary>
/// A card of an AngleScrollView. It holds the data it shows (a SecretItem) and leans away from the
/// centre of the view by its distance from it, so the row reads as a curve.
/// </summary>
public class AngleItem : MonoBehaviour
{
    /// <summary>
    /// Data of the selected card; one selection for all curved lists.
    /// </summary>
    public static object SelectSecretItem = null;

    private const float DegreesPerUnit = 0.05f;
    private const float MaxDegrees = 45f;

    private object mSecretItem;

    public object secretItem
    {
        get { return mSecretItem; }
    }

    public void SetSecretItem(object item)
    {
        mSecretItem = item;
    }

    void LateUpdate()
    {
        float offset = AngleScrollView.OffsetFromCenter(transform);
        float angle = Mathf.Clamp(offset * DegreesPerUnit, -MaxDegrees, MaxDegrees);
        transform.localRotation = Quaternion.Euler(0f, angle, 0f);
    }
}
