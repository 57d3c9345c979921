using UnityEngine;

public class SceneShakeCamera
{
}
