using UnityEngine;

/// <summary>
/// Tweens the object's local scale.
/// </summary>
public class CTweenScale : CTweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
