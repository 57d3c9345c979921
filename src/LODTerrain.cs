using UnityEngine;

/// <summary>
/// A level-of-detail terrain in the scene: the component on the object made for a terrain file's
/// data (LibLoader.LoaderBase.terrain).
/// </summary>
public class LODTerrain : MonoBehaviour
{
    public LODTerrainData terrainData;

    //bStatic: 地形不移动 (nothing here moves or batches it)
    public static LODTerrain CreateTerrainGameObject(LODTerrainData data, bool bStatic)
    {
        GameObject go = new GameObject("LODTerrain");
        LODTerrain terrain = go.AddComponent<LODTerrain>();
        terrain.terrainData = data;
        return terrain;
    }
}
