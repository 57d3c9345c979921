using System;
using UnityEngine;

/// <summary>
/// What the scene's camera zones work with: the camera's zoom by a distance
/// (FirstPersonCameraControl.ScrollMouseByDelta) and the player's model, set when the role is made.
/// </summary>
public class SceneCameraControl
{
    static Action<float> ScrollByDelta;
    static Transform Target;

    public static void init(Action<float> scrollByDelta, Transform target)
    {
        ScrollByDelta = scrollByDelta;
        Target = target;
    }
}
