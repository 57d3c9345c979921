using UnityEngine;

/// <summary>
/// Tweens the object's local rotation through Euler angles, so from (0,0,0) to (0,360,0) turns a
/// full circle.
/// </summary>
public class CTweenRotation : CTweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}
