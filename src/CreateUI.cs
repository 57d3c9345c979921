/// <summary>
/// 角色创建界面
/// </summary>
using UnityEngine;

/// <summary>
/// Builds the 3D role-creation scene: an empty root and a water object, a camera made from a loaded
/// prefab, and seven model or effect prefabs that are loaded one per trigger and parented under the
/// root. Everything stays inactive until SetObjEnable. Update then turns left-click releases on the
/// UIModel layer into ChooseMod calls carrying the clicked object's name, and Dispose tears it all
/// down.
/// </summary>
public class CreateUI : MonoBehaviour
{
    private GameObject CreateMain = null;
    private GameObject CreateMainWater = null;
    /// <summary>
    /// Camera host, created inside Awake's load callback; it stays null until that callback runs.
    /// </summary>
    private GameObject LowerLayerCamera = null;
    private Camera cCamera = null;
    private UIPanel panel = null;
    /// <summary>
    /// Set by SetCallBack and invoked at the end of LoadPrefab7.
    /// </summary>
    private System.Action mCallFunc = null;

    private static AssetCallBack uf;
    private GameObject m_Role1 = null;
    private GameObject m_Role2 = null;
    private GameObject m_Role3 = null;
    private GameObject m_Role4 = null;
    private GameObject m_Role5 = null;
    private GameObject m_Role6 = null;
    private GameObject m_Role7 = null;

    /// <summary>
    /// Names given to the loaded instances. Update passes a clicked object's name to ChooseMod, so
    /// these strings are what the panel receives. The load paths repeat the same strings literally,
    /// so a rename must change both places.
    /// </summary>
    public static string FBX1 = "1100018_Fuv_01";
    public static string FBX2 = "1100018_01";
    public static string FBX3 = "1100018_02";
    public static string FBX4 = "1100018_03";
    public static string FBX5 = "1100018_04";
    public static string FBX6 = "E1100018_1";
    public static string FBX7 = "fish";

    public Ray mouseRay;
    public RaycastHit hitdist;
    /// <summary>
    /// Bit mask for the UIModel layer, set in Awake; if UIModel were layer 8 the mask would be 1
    /// &lt;&lt; 8 = 256. The click raycast tests only colliders on that layer.
    /// </summary>
    int uiClickMask = 0;
    void Start()
    {
        // CreateMainWater is an empty object named sence. CreateMain is a clone taken at this
        // point, before BandWater is added, so only the original gets BandWater.
        CreateMainWater = new GameObject("sence");
            CreateMain = Instantiate(CreateMainWater, Vector3.zero, Quaternion.identity) as GameObject;

        // LowerLayerCamera is assigned only inside Awake's asynchronous load callback, so this
        // block runs only if that load has already completed when Start runs.
        if (CreateMain != null && LowerLayerCamera != null)
        {
            panel = CreateMain.GetComponent<UIPanel>();
                CreateMain.transform.localPosition = Vector3.zero;
                CreateMain.transform.localScale = Vector3.one;
        }
        CreateMainWater.AddComponent<BandWater>();
        // Height 106 is just under the camera height of 107.875 set in Awake.
        CreateMainWater.transform.localPosition = new Vector3(0,106,0);
        // Both objects stay hidden until SetObjEnable activates them.
        CreateMainWater.SetActive(false);
        CreateMain.SetActive(false);

        LoadAllPrefab();
    }



    /// <summary>
    /// Schedules the seven prefab loads through AsyncTrigger with counts 1 to 7. All of them share
    /// one VarStore that none of the AssembleFrame handlers reads. Every handler loads into
    /// CreateMain, so Start must have created it first.
    /// </summary>
    public void LoadAllPrefab()
    {
        VarStore store = VarStore.CreateVarStore();

        AsyncTrigger.CreateFrameTrigger(1, AssembleFrame1, store);
        AsyncTrigger.CreateFrameTrigger(2, AssembleFrame2, store);
        AsyncTrigger.CreateFrameTrigger(3, AssembleFrame3, store);
        AsyncTrigger.CreateFrameTrigger(4, AssembleFrame4, store);
        AsyncTrigger.CreateFrameTrigger(5, AssembleFrame5, store);
        AsyncTrigger.CreateFrameTrigger(6, AssembleFrame6, store);
        AsyncTrigger.CreateFrameTrigger(7, AssembleFrame7, store);

    }

    public void AssembleFrame1(VarStore args)
    {
        LoadPrefab1(CreateMain);
    }

    public void AssembleFrame2(VarStore args)
    {
        LoadPrefab2(CreateMain);
    }

    public void AssembleFrame3(VarStore args)
    {
        LoadPrefab3(CreateMain);
    }
    public void AssembleFrame4(VarStore args)
    {
        LoadPrefab4(CreateMain);
    }
	public void AssembleFrame5(VarStore args)
	{
		LoadPrefab5(CreateMain);
	}
    public void AssembleFrame6(VarStore args)
    {
        LoadPrefab6(CreateMain);
    }
    public void AssembleFrame7(VarStore args)
    {
        LoadPrefab7(CreateMain);
    }

    /// <summary>
    /// Loads one role model by path, instantiates it, names it FBX1 and parents it under root. If
    /// the asset arrives null or is not a GameObject, nothing is created and m_Role1 stays null.
    /// Assigning transform.parent keeps the world pose, which equals the local pose here because
    /// root sits at the origin with unit scale.
    /// </summary>
    public void LoadPrefab1(GameObject root)
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.CreatRoleModelPath + "1100018_Fuv_01";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            if (objPrefab != null)
            {
                GameObject go = Instantiate(objPrefab) as GameObject;
                m_Role1 = go;
                m_Role1.name = FBX1;
                GameObjectUtils.SetActive(m_Role1, true);
                m_Role1.transform.parent = root.transform;
            }
        });
    }
    /// <summary>
    /// Same pattern as LoadPrefab1, producing the object named FBX2.
    /// </summary>
    public void LoadPrefab2(GameObject root)
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.CreatRoleModelPath + "1100018_01";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            if (objPrefab != null)
            {
                GameObject go = Instantiate(objPrefab) as GameObject;
                m_Role2 = go;
                m_Role2.name = FBX2;
                GameObjectUtils.SetActive(m_Role2, true);
                m_Role2.transform.parent = root.transform;
            }
        });
    }
    public void LoadPrefab3(GameObject root)
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.CreatRoleModelPath + "1100018_02";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            if (objPrefab != null)
            {
                GameObject go = Instantiate(objPrefab) as GameObject;
                m_Role3 = go;
                m_Role3.name = FBX3;
                GameObjectUtils.SetActive(m_Role3, true);
                m_Role3.transform.parent = root.transform;
            }
        });
    }
   public void LoadPrefab4(GameObject root)
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.CreatRoleModelPath + "1100018_03";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            if (objPrefab != null)
            {
                GameObject go = Instantiate(objPrefab) as GameObject;
                m_Role4 = go;
                m_Role4.name = FBX4;
                GameObjectUtils.SetActive(m_Role4, true);
                m_Role4.transform.parent = root.transform;
            }
        });
    }

    public void LoadPrefab5(GameObject root)
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.CreatRoleModelPath + "1100018_04";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            if (objPrefab != null)
            {
                GameObject go = Instantiate(objPrefab) as GameObject;
                m_Role5 = go;
                m_Role5.name = FBX5;
                GameObjectUtils.SetActive(m_Role5, true);
                m_Role5.transform.parent = root.transform;
            }
        });

    }

    /// <summary>
    /// Same pattern, but the path is built from EffectsModelPath instead of CreatRoleModelPath.
    /// </summary>
    public void LoadPrefab6(GameObject root)
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.EffectsModelPath + "E1100018_1";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            if (objPrefab != null)
            {
                GameObject go = Instantiate(objPrefab) as GameObject;
                m_Role6 = go;
                m_Role6.name = FBX6;
                GameObjectUtils.SetActive(m_Role6, true);
                m_Role6.transform.parent = root.transform;
            }
        });

    }
    public void LoadPrefab7(GameObject root)
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.CreatRoleModelPath + "fish";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            if (objPrefab != null)
            {
                GameObject go = Instantiate(objPrefab) as GameObject;
                m_Role7 = go;
                m_Role7.name = FBX7;
                GameObjectUtils.SetActive(m_Role7, true);
                m_Role7.transform.parent = root.transform;
            }
        });

        // mCallFunc runs right after the load request and outside the load callback, so it does
        // not wait for the fish instance to exist. SetCallBack must be called before this handler
        // fires, or the callback is skipped.
        if (mCallFunc != null)
        {
            mCallFunc();
        }

    }

    /// <summary>
    /// Loads the far lightmap texture and installs it as the only lightmap in Single mode, then
    /// shows the water, the camera and the root. LowerLayerCamera must already be assigned by
    /// Awake's load, otherwise the SetActive call on it throws.
    /// </summary>
    public void SetObjEnable()
    {
        string fbxPath = string.Empty;
        fbxPath = ResourceDefine.CreatRoleLightPath + "LightmapFar-0";

        ResourceManager.LoadAsset(fbxPath, (VarStore args) => {

            Texture2D objPrefab = args[0] as Texture2D;

            LightmapData map = new LightmapData();
            map.lightmapFar = objPrefab;

            LightmapSettings.lightmapsMode = LightmapsMode.Single;
            LightmapSettings.lightmaps = new LightmapData[1] { map };

            ResourceManager.UnloadAsset(args);
        });


        CreateMainWater.SetActive(true);
        LowerLayerCamera.SetActive(true);
        CreateMain.SetActive(true);
    }

    /// <summary>
    /// Computes the click mask, then loads the language-specific CreateUI prefab. The load callback
    /// turns that prefab into the scene camera and leaves it inactive for SetObjEnable.
    /// </summary>
    void Awake()
    {
        uiClickMask = 1 << LayerMask.NameToLayer("UIModel");
        // Produces Prefabs/UI/<language>/CreateUI; for example, a language value of CN gives
        // Prefabs/UI/CN/CreateUI.
        string loadingAssetPath = AssetFileUtils.StringBuilder("Prefabs/UI/", Language.LanguageVersion.ToString(), "/CreateUI");
        ResourceManager.LoadAsset(loadingAssetPath, (VarStore args) => {

            GameObject objPrefab = args[0] as GameObject;
            LowerLayerCamera = Instantiate(objPrefab, Vector3.zero, Quaternion.identity) as GameObject;

            cCamera = LowerLayerCamera.AddComponent<Camera>();
            cCamera.clearFlags = CameraClearFlags.Skybox;
            cCamera.depth = 0;
            cCamera.fieldOfView = 35;
            cCamera.transform.localPosition = new Vector3(-6.461998f, 107.875f, -22.516f);
            cCamera.transform.localRotation = Quaternion.Euler(2.244904f, 27.6505f, 0.0f);
            cCamera.transform.localScale = new Vector3(1, 1, 1);

            cCamera.farClipPlane = 1000;
            cCamera.nearClipPlane = 0.3f;

            int bLayer1 = LayerMask.NameToLayer("Builder");
            int bLayer2 = LayerMask.NameToLayer("Default");
            int bLayer3 = LayerMask.NameToLayer("Plant");
            int bLayer4 = LayerMask.NameToLayer("Ground");
            int bLayer5 = LayerMask.NameToLayer("Water");
            int bLayer6 = LayerMask.NameToLayer("Effect");
            int bLayer7 = LayerMask.NameToLayer("UIModel");
            // Sets one bit per layer, so the camera draws these seven layers and nothing else;
            // Default is layer 0 and contributes the value 1.
            cCamera.cullingMask = (1 << bLayer1) | (1 << bLayer2) | (1 << bLayer3) | (1 << bLayer4) | (1 << bLayer5) | (1 << bLayer6) | (1 << bLayer7);
            LowerLayerCamera.layer = bLayer2;

            cCamera.backgroundColor = Color.clear;

            // Stays hidden until SetObjEnable.
            LowerLayerCamera.SetActive(false);

            // The instance already exists at this point, so the loaded asset entry is released.
            ResourceManager.UnloadAsset(args);
        });
    }

    public void SetCallBack(System.Action action)
    {
        mCallFunc = action;
    }

    /// <summary>
    /// On a left-button release, casts a ray of unlimited length from the creation camera through
    /// the cursor, against the UIModel layer only. cCamera is null before Awake's load finishes and
    /// after Dispose, so clicks do nothing during both periods.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonUp(0) && cCamera != null)
        {
            mouseRay = cCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(mouseRay, out hitdist, Mathf.Infinity, uiClickMask))
            {
                if (hitdist.collider != null)
                {
                    // This is the GameObject that owns the collider, so a collider on a child
                    // object reports the child's name rather than an FBX name.
                    GameObject kickOff = hitdist.collider.gameObject;
                    CreateRolePanel view = GUIManager.GetView<CreateRolePanel>("CreateRolePanel");
                    if (view != null)
                    {
                        view.ChooseMod(kickOff.name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-enables the Camera on the CameraMain object, then destroys this component's GameObject
    /// and the three objects it created. The loaded role objects are destroyed along with
    /// CreateMain because they are its children. Destroy is deferred to the end of the frame, so
    /// the statements after it still run. Any exception is logged, not rethrown.
    /// </summary>
    public void Dispose()
    {
        try
        {
            GameObject camera = GameObject.Find("CameraMain");
            if (camera != null)
            {
                Camera c = camera.GetComponent<Camera>();
                // If CameraMain has no Camera, c is null and the resulting exception is caught
                // below.
                c.enabled = true;
            }

            Destroy(gameObject);
            Destroy(CreateMain);
            Destroy(CreateMainWater);
            Destroy(LowerLayerCamera);
            cCamera = null;

        }
        catch (System.Exception er)
        {
            LogSystem.LogError("CreateUI : ", er.ToString());
        }
    }
}
