// Stand-in for Unity's Mesh, MeshFilter and MeshRenderer: hold the geometry and the mesh of an
// object; nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Vector3[] normals { get; set; } = new Vector3[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public int[] triangles { get; set; } = new int[0];
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class MeshRenderer : Renderer { }
}
