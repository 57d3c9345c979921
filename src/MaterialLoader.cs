/*
 * Loads a material asset by name on Start, then hands it to a paired mesh loader component.
 * Loading goes through a globally installed loader delegate or, when none is set, synchronously
 * through Resources. Given a mesh asset, CombineRender applies the material and mesh to the
 * renderer that matches the paired loader's type. It then destroys that loader and this component.
 * With no paired loader, the material goes onto whichever MeshRenderer or SkinnedMeshRenderer is
 * present.
 */
using UnityEngine;

[System.Serializable, ExecuteInEditMode]
public class MaterialLoader : MonoBehaviour
{
    public delegate void CallLoadAsset( string strFileName, AssetCallBack callback, VarStore store = null );
  
    public MonoBehaviour matchMono;
    [SerializeField]
    public string strAssetName = string.Empty;
    /// <summary>
    /// Shared by every instance; when null, LoadAsset falls back to Resources.Load, and it is set
    /// through SetLoadAssetCall.
    /// </summary>
    public static CallLoadAsset monLoadAsset = null;
    /// <summary>
    /// Stays null until OnFileLoaded receives a MaterialAsset; CombineRender returns early while it
    /// is null.
    /// </summary>
    private MaterialAsset oSelfAsset;
    void Start() 
    {

        if ( !string.IsNullOrEmpty( strAssetName ) )
        {
            LoadAsset( strAssetName );
        }
    }
    private void LoadAsset( string strMeshName )
    {

        if ( monLoadAsset != null )
        {
            monLoadAsset( strMeshName, new AssetCallBack( OnFileLoaded ) );
        }
        else
        {
            Object oResObj = Resources.Load( strAssetName );

            // Wrapping the loaded object in a VarStore at index 0 lets the fallback path reach
            // OnFileLoaded in the same shape as the delegate callback.
            VarStore oStore = VarStore.CreateVarStore();
            oStore.PushParams( oResObj ); 

            OnFileLoaded( oStore );
        }
    }
    public void CombineRender( MeshAsset oOtherAsset )
    {

        if ( oSelfAsset == null )
        {
            return;
        }

        // A skinned loader's mesh goes to SkinnedMeshRenderer.sharedMesh, while a plain loader's
        // mesh goes to MeshFilter.mesh.
        if ( matchMono is SkinMeshLoader )
        {
            SkinnedMeshRenderer oRender = GetComponent<SkinnedMeshRenderer>();
            if ( oRender != null )
            {
                oRender.material = oSelfAsset.material;
                oRender.sharedMesh = oOtherAsset.mesh;

                GameObjectUnit.ChangeShader( oRender );
            }
        }
        else if ( matchMono is MeshLoader )
        {        
            MeshRenderer oRender = GetComponent<MeshRenderer>();
            if ( oRender != null )
            {
                oRender.material = oSelfAsset.material;
                GameObjectUnit.ChangeShader( oRender );
            }

            MeshFilter oMeshFilter = GetComponent<MeshFilter>();
            if ( oMeshFilter != null )
            {
                oMeshFilter.mesh = oOtherAsset.mesh;
            }
        }
        else if ( matchMono == null ) // no combine target, just set self to this go
        {
            // Without a paired loader the mesh argument is unused, and MeshRenderer is tried
            // before SkinnedMeshRenderer.
            MeshRenderer oMeshRender = GetComponent<MeshRenderer>();
            if ( oMeshRender != null )
            {
                oMeshRender.material = oSelfAsset.material;
                GameObjectUnit.ChangeShader( oMeshRender );
            }
            else
            {
                SkinnedMeshRenderer oSkinRender = GetComponent<SkinnedMeshRenderer>();

                if ( oSkinRender != null )
                {
                    oSkinRender.material = oSelfAsset.material;
                    GameObjectUnit.ChangeShader( oSkinRender );

                }
            }   
        }


        if(matchMono != null)
            Destroy(matchMono);

        // Both this component and any paired loader are destroyed after the combine, so the
        // pairing is single-use.
        Destroy( this );
    }

    public static void SetLoadAssetCall( MaterialLoader.CallLoadAsset call )
    {
        monLoadAsset = call;
    }

    private void OnFileLoaded( VarStore args )
    {
        MaterialAsset oLoadedAsset = args[ 0 ] as MaterialAsset;

        // The store is released right after index 0 is read, so it is not touched afterwards.
        args.Collect();

        // A null or non-MaterialAsset result leaves oSelfAsset unset and no paired loader is
        // notified.
        if ( oLoadedAsset == null )
        {
            return;
        }

        oSelfAsset = oLoadedAsset;

        if ( matchMono is SkinMeshLoader )
        {
            SkinMeshLoader oMeshLoader = matchMono as SkinMeshLoader;
            if ( oMeshLoader != null )
            {
                oMeshLoader.CombineRender( oSelfAsset );

            }
        }
        else if ( matchMono is MeshLoader )
        {
            MeshLoader oMeshLoader = matchMono as MeshLoader;
            if ( oMeshLoader != null )
            {
                oMeshLoader.CombineRender( oSelfAsset );
            }
        }
    }

    void OnDestroy()
    {
        oSelfAsset = null;
    }
}
