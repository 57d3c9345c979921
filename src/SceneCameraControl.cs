using UnityEngine;

public class SceneCameraControl
{
}
