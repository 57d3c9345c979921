/*
 * Sets up a tiled water surface on its own GameObject. Start asks for the gradient, bump and depth
 * textures, then builds the mesh, renderer and material at once, so the material first gets
 * whichever textures have already arrived. Each later texture callback rebuilds the material once
 * isCreated is set, filling in the late texture. Update scrolls the wave offset each frame and
 * pushes the sun and specular settings. OnDestroy releases the material and mesh.
 */
using UnityEngine;

public class BandWater : Water
{
    public float waterDiffValue;
    #region Configuration
    public int tileSize = 128;
    public int segmentsW = 1;
    public int segmentsH = 1;
    public Vector4 sunLightDir = new Vector4(0.7f, 0.4f, -0.1f, -0.1f);
    public float waterSpecStrength = 0.84f;
    public float height = 102;
    public float alpha = 0.65f;
    public float refrDistort = 0.2f;
    public float waterSpecRange = 46.3f;
    public float waterVisibleDepth = 2.0f;
    public float waveScale = 0.02f;
    public Vector4 waveSpeed = new Vector4(2, 2, -2, -2);
    public Color horizonColor = new Color(0.65f, 0.564f, 0.807f, 0.458f);
    #endregion
    #region 资源路径
    public string depthMapPath = "Scenes/1200006/0_0/0_-1DepthMap";
    public string colorControlPath = "Textures/Water/oceangradient";
    public string waterBumpMapPath = "Textures/Water/Waterbump";
    #endregion
    private float time;

    private Texture2D colorControlMapTx2d;
    private Texture2D bumpMapTx2d;
    private Texture2D depthMapTx2d;
    private bool isCreated;
    private void Start()
    {
        ResourceManager.LoadAsset(colorControlPath, delegate(VarStore args)
        {
            this.colorControlMapTx2d = args[0] as Texture2D;
            ResourceManager.UnloadAsset(args);
            // A callback that runs before Create finishes only stores the texture; Create's own
            // BuildMaterial call picks it up.
            if (isCreated) BuildMaterial();
        });
        ResourceManager.LoadAsset(waterBumpMapPath, delegate(VarStore args)
        {
            this.bumpMapTx2d = args[0] as Texture2D;
            ResourceManager.UnloadAsset(args);
            if (isCreated) BuildMaterial();
        });
        ResourceManager.LoadAsset(depthMapPath, delegate(VarStore args)
        {

            this.depthMapTx2d = args[0] as Texture2D;
            ResourceManager.UnloadAsset(args);
            if (isCreated) BuildMaterial();
        });
        this.Create();

    }
    private void Update()
    {
        // Nothing is animated until Create has added the renderer and material.
        if (!isCreated ||this.renderer == null)
        {
            return;
        }
        Material mat = this.renderer.sharedMaterial;
        if (!mat)
        {
            return;
        }
        float waveScaleT = mat.GetFloat("_WaveScale");
        // The clock moves a fixed step per frame, so wave speed follows frame rate. Example: after
        // 100 frames time is 0.2; with _WaveScale 0.02 and waveSpeed (2,2,-2,-2), t is (0.008,
        // 0.008, -0.008, -0.008).
        time += 0.002f;

        Vector4 t = waveSpeed * (time * waveScaleT);
        // Mathf.Repeat wraps each offset into [0,1), so negative speeds wrap from the top (-0.008
        // becomes 0.992) and the offset never grows without bound.
        offsetClamped.x = Mathf.Repeat(t.x, 1.0f);
        offsetClamped.y = Mathf.Repeat(t.y, 1.0f);
        offsetClamped.z = Mathf.Repeat(t.z, 1.0f);
        offsetClamped.w = Mathf.Repeat(t.w, 1.0f);
        mat.SetVector("_WaveOffset", offsetClamped);

        matrial.SetVector("_SunLightDir", sunLightDir);
        matrial.SetFloat("_WaterSpecStrength", waterSpecStrength);
        matrial.SetFloat("_WaterSpecRange", waterSpecRange);
    }
    private void OnDestroy()
    {
        waterData = null;
        uvs = null;
        vertices = null;
        normals = null;
        triangles = null;
        waterRenderer = null;
        

        // The material was made with new Material in BuildMaterial, so it is destroyed here, as is
        // the mesh, before the references are dropped.
        Destroy(matrial);       

        matrial = null;
        Destroy(mesh);
        mesh = null;
    }

    private void Create()
    {
        // Geometry is built only while the inherited mesh is still null. The mesh is then handed
        // to the new MeshFilter as sharedMesh.
        if (mesh == null)
        {
            BuildShareWaterMesh();
        }
        gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
        waterRenderer = gameObject.AddComponent<MeshRenderer>();
        this.waterRenderer.castShadows = false;
        this.waterRenderer.receiveShadows = false;
        gameObject.layer = GameLayer.Layer_Water;

        BuildMaterial();
        // This flag is set last, so texture callbacks rebuild the material only after the renderer
        // and material exist.
        isCreated = true;
    }

    protected override void BuildShareWaterMesh()
    {
        BuildGeometry(tileSize, segmentsW, segmentsH);
        BuildUVs(segmentsW, segmentsH);
    }

    public override void BuildMaterial()
    {
        // The material is created once and reused, and later calls only refresh its textures and
        // values. A texture that has not loaded yet is bound as null until its load callback calls
        // this again.
        if (matrial == null)
        {
            matrial = new Material(Water.waterShader);
            this.renderer.material = matrial;

        }
        matrial.SetTexture("_DeepTex", this.depthMapTx2d);
        matrial.SetTexture("_BumpMap", this.bumpMapTx2d);
        matrial.SetTexture("_BumpMap", this.bumpMapTx2d);
        matrial.SetTexture("_ColorControl", this.colorControlMapTx2d);
        matrial.SetFloat("_WaveScale", this.waveScale);
        matrial.SetColor("_horizonColor", this.horizonColor);
        matrial.SetFloat("_RefrDistort", this.refrDistort);
        matrial.SetFloat("_Alpha", this.alpha);
        matrial.SetVector("_SunLightDir", this.sunLightDir);
        matrial.SetFloat("_WaterSpecStrength", this.waterSpecStrength);
        matrial.SetFloat("_WaterSpecRange", this.waterSpecRange);


    }

    public static new Water CreateWaterGameObject(WaterData waterData)
    {
        // These hide the static factories inherited from Water and throw, so this type can only be
        // used by attaching the component.
        throw new System.NotSupportedException("please dont use mothed .");
    }
    public static new Water CreateWaterGameObject()
    {
        throw new System.NotSupportedException("please dont use mothed .");
    }
}
