// Stand-in for Unity's physics: colliders hold their shapes, but there is no physics world, so
// rays and points hit nothing.
namespace UnityEngine
{
    public static class Physics
    {

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Collider collider { get; set; }

    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) { return null; }

    }

    public class Collider2D : Behaviour { }

    public sealed class PolygonCollider2D : Collider2D
    {
        Vector2[][] paths = { new Vector2[0] };

        public int pathCount { get { return paths.Length; } set { System.Array.Resize(ref paths, value); } }

        public Vector2[] GetPath(int index) { return paths[index]; }

        public void SetPath(int index, Vector2[] points) { paths[index] = points; }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
