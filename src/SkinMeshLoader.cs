/// <summary>
/// MeshLoader for a skinned mesh: MaterialLoader.CombineRender puts the mesh on the object's
/// SkinnedMeshRenderer instead of its MeshFilter.
/// </summary>
public class SkinMeshLoader : MeshLoader
{
}
