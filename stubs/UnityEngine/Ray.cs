// Stand-in for Unity's Ray and Plane: a half line, and an infinite plane that a ray can hit.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 o, d;

        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }

        public Vector3 origin { get { return o; } set { o = value; } }
        public Vector3 direction { get { return d; } set { d = value.normalized; } }

        public Vector3 GetPoint(float distance) { return o + d * distance; }
    }

    /// <summary>
    /// No constructors here, unlike Unity's Plane, so set it with SetNormalAndPosition; otherwise
    /// its zero normal misses every ray.
    /// </summary>
    public struct Plane
    {
        Vector3 n;
        float dist;

        public bool Raycast(Ray ray, out float enter)
        {
            float a = Vector3.Dot(ray.direction, n), b = -Vector3.Dot(ray.origin, n) - dist;
            if (Mathf.Approximately(a, 0f)) { enter = 0f; return false; }
            enter = b / a;
            return enter > 0f;
        }

        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
        {
            n = inNormal.normalized;
            dist = -Vector3.Dot(n, inPoint);
        }
    }
}
