/*
 * Sentinel Vector3 that callers compare against to mean no position.
 */
using UnityEngine;

//相当于一个空的Vector3参数
public class NullVector
{
    public static Vector3 NULL_VECTOR3 = new Vector3(-99999, -99999, -99999);
}
