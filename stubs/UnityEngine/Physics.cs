// Stand-in for Unity's physics: colliders hold their shapes, but there is no physics world, so
// rays hit nothing; a point finds the 2D polygon colliders of the scene that it lies in.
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
        /// <summary>The first enabled polygon collider of the scene whose shape holds the world point, or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (PolygonCollider2D c in Object.FindObjectsOfType<PolygonCollider2D>())
                if (c.enabled && c.OverlapPoint(point)) return c;
            return null;
        }

    }

    public class Collider2D : Behaviour { }

    public sealed class PolygonCollider2D : Collider2D
    {
        Vector2[][] paths = { new Vector2[0] };

        public int pathCount { get { return paths.Length; } set { System.Array.Resize(ref paths, value); } }

        public Vector2[] GetPath(int index) { return paths[index]; }

        public void SetPath(int index, Vector2[] points) { paths[index] = points; }

        /// <summary>The first path.</summary>
        public Vector2[] points { get { return paths[0]; } set { paths[0] = value; } }

        /// <summary>Whether the world point lies inside the paths (even-odd rule), in the collider's plane.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            bool inside = false;
            foreach (Vector2[] path in paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > p.y) != (path[j].y > p.y)
                        && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                        inside = !inside;
            return inside;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
