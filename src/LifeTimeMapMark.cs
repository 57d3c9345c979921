/*
 * Holds a timed map mark's position, lifetime, sprite name and destroy callback.
 */
using UnityEngine;

public class LifeTimeMapMark
{
    public Vector3 position;
    public float lifeTime;
    public string spriteName;
    public System.Action onDestroy;
}
