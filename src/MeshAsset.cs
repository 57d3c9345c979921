using UnityEngine;

/// <summary>
/// A mesh saved as an asset of its own; MeshLoader and SkinMeshLoader load it by name, and
/// MaterialLoader.CombineRender puts it on the object with the loaded material.
/// </summary>
public class MeshAsset : ScriptableObject
{
    public Mesh mesh;
}
