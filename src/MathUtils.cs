using UnityEngine;

/// <summary>
/// Ground-plane math: "2D" means the x and z of a world position.
/// </summary>
public class MathUtils
{
    const float EPSILON = 0.0001f;

    public static float Distance2D(float x1, float z1, float x2, float z2)
    {
        return Mathf.Sqrt(SqrMagnitude2D(x1, z1, x2, z2));
    }

    public static float Distance2D(Vector3 a, Vector3 b)
    {
        return Distance2D(a.x, a.z, b.x, b.z);
    }

    public static float SqrMagnitude2D(float x1, float z1, float x2, float z2)
    {
        float dx = x1 - x2;
        float dz = z1 - z2;
        return dx * dx + dz * dz;
    }

    /// <summary>
    /// True when the two points are no farther apart than distance on the ground plane.
    /// </summary>
    public static bool Distance2DLessEqual(float x1, float z1, float x2, float z2, float distance)
    {
        return SqrMagnitude2D(x1, z1, x2, z2) <= distance * distance;
    }

    public static bool Distance2DLessEqual(Vector3 a, Vector3 b, float distance)
    {
        return Distance2DLessEqual(a.x, a.z, b.x, b.z, distance);
    }

    /// <summary>
    /// Degrees to radians, the unit the server uses for facings.
    /// </summary>
    public static float Rad3Deg(float degree)
    {
        return degree * Mathf.Deg2Rad;
    }

    /// <summary>
    /// Radians (a server facing) to degrees.
    /// </summary>
    public static float Rad2Deg(float radian)
    {
        return radian * Mathf.Rad2Deg;
    }

    public static bool FloatEquals(float a, float b)
    {
        return Mathf.Abs(a - b) < EPSILON;
    }

    public static bool FloatZero(float a)
    {
        return Mathf.Abs(a) < EPSILON;
    }

    /// <summary>
    /// Splits a packed int into its two signed shorts: high holds bits 16-31, low bits 0-15.
    /// </summary>
    public static void SplitShort(uint value, ref short high, ref short low)
    {
        high = (short)(value >> 16);
        low = (short)(value & 0xFFFF);
    }

    /// <summary>
    /// Splits a packed int into its four signed bytes, highest byte first.
    /// </summary>
    public static void SplitByte(uint value, ref sbyte b0, ref sbyte b1, ref sbyte b2, ref sbyte b3)
    {
        b0 = (sbyte)(value >> 24);
        b1 = (sbyte)((value >> 16) & 0xFF);
        b2 = (sbyte)((value >> 8) & 0xFF);
        b3 = (sbyte)(value & 0xFF);
    }
}
