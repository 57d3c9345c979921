using UnityEngine;

/// <summary>
/// An object of the scene: its instance (ins) and the instance's transform. The scene loads its
/// objects through thridPardResourManager, which GameEntry sets to ResourceManager.LoadAsset.
/// </summary>
public class GameObjectUnit
{
    public delegate void LoadAssetCall(string strFileName, AssetCallBack callback, VarStore store = null);

    public static LoadAssetCall thridPardResourManager = null;

    public GameObject ins;

    public Transform insTrans;

    /// <summary>
    /// Binds each material of a renderer to the shader of the same name in the build, so a
    /// material loaded from a bundle draws with the build's shader.
    /// </summary>
    public static void ChangeShader(Renderer oRender)
    {
        if (oRender == null)
        {
            return;
        }
        Material[] materials = oRender.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            Material m = materials[i];
            if (m == null || m.shader == null)
            {
                continue;
            }
            Shader shader = Shader.Find(m.shader.name);
            if (shader != null)
            {
                m.shader = shader;
            }
        }
    }
}
