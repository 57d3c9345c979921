using UnityEngine;

/// <summary>
/// Base of the water tiles: holds the tile's mesh, its arrays and its material, and builds a flat
/// grid mesh of tileSize units split into segments.
/// </summary>
public class Water : MonoBehaviour
{
    public static Shader waterShader;

    protected WaterData waterData;
    protected Vector2[] uvs;
    protected Vector3[] vertices;
    protected Vector3[] normals;
    protected int[] triangles;
    protected MeshRenderer waterRenderer;
    protected Material matrial;
    protected Mesh mesh;
    protected Vector4 offsetClamped;

    protected virtual void BuildShareWaterMesh()
    {
    }

    public virtual void BuildMaterial()
    {
    }

    /// <summary>
    /// Flat grid on the XZ plane, centred on the object, facing up.
    /// </summary>
    protected void BuildGeometry(int tileSize, int segmentsW, int segmentsH)
    {
        int countW = segmentsW + 1;
        int countH = segmentsH + 1;
        vertices = new Vector3[countW * countH];
        normals = new Vector3[vertices.Length];
        triangles = new int[segmentsW * segmentsH * 6];
        float half = tileSize * 0.5f;
        for (int h = 0; h < countH; h++)
        {
            for (int w = 0; w < countW; w++)
            {
                int i = h * countW + w;
                vertices[i] = new Vector3(w * tileSize / (float)segmentsW - half, 0, h * tileSize / (float)segmentsH - half);
                normals[i] = Vector3.up;
            }
        }
        int t = 0;
        for (int h = 0; h < segmentsH; h++)
        {
            for (int w = 0; w < segmentsW; w++)
            {
                int i = h * countW + w;
                triangles[t++] = i;
                triangles[t++] = i + countW;
                triangles[t++] = i + 1;
                triangles[t++] = i + 1;
                triangles[t++] = i + countW;
                triangles[t++] = i + countW + 1;
            }
        }
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.triangles = triangles;
    }

    /// <summary>
    /// One texture over the whole tile.
    /// </summary>
    protected void BuildUVs(int segmentsW, int segmentsH)
    {
        int countW = segmentsW + 1;
        int countH = segmentsH + 1;
        uvs = new Vector2[countW * countH];
        for (int h = 0; h < countH; h++)
        {
            for (int w = 0; w < countW; w++)
            {
                uvs[h * countW + w] = new Vector2(w / (float)segmentsW, h / (float)segmentsH);
            }
        }
        mesh.uv = uvs;
    }
}
