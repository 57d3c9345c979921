using UnityEngine;

/// <summary>
/// Tweens the object's local position.
/// </summary>
public class CTweenPosition : CTweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
