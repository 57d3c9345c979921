using UnityEngine;

/// <summary>
/// Loads the mesh of its object (strAssetName, a MeshAsset) beside a MaterialLoader whose
/// matchMono is this loader. Whichever of the two arrives last combines them through
/// MaterialLoader.CombineRender, which then removes both loaders.
/// </summary>
public class MeshLoader : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; while null, loading falls back to Resources.
    /// </summary>
    public static MaterialLoader.CallLoadAsset monLoadAsset = null;

    public string strAssetName = string.Empty;

    private MeshAsset oSelfAsset;
    private MaterialAsset oMaterialAsset;

    void Start()
    {
        if (!string.IsNullOrEmpty(strAssetName))
        {
            if (monLoadAsset != null)
            {
                monLoadAsset(strAssetName, new AssetCallBack(OnFileLoaded));
            }
            else
            {
                VarStore oStore = VarStore.CreateVarStore();
                oStore.PushParams(Resources.Load(strAssetName));
                OnFileLoaded(oStore);
            }
        }
    }

    public static void SetLoadAssetCall(MaterialLoader.CallLoadAsset call)
    {
        monLoadAsset = call;
    }

    /// <summary>
    /// The material of the MaterialLoader has arrived.
    /// </summary>
    public void CombineRender(MaterialAsset oMaterial)
    {
        oMaterialAsset = oMaterial;
        Combine();
    }

    private void OnFileLoaded(VarStore args)
    {
        oSelfAsset = args[0] as MeshAsset;
        args.Collect();
        Combine();
    }

    private void Combine()
    {
        if (oSelfAsset == null || oMaterialAsset == null)
        {
            return;
        }
        MaterialLoader oLoader = GetComponent<MaterialLoader>();
        if (oLoader != null)
        {
            oLoader.CombineRender(oSelfAsset);
        }
    }

    void OnDestroy()
    {
        oSelfAsset = null;
        oMaterialAsset = null;
    }
}
