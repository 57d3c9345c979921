using UnityEngine;

/// <summary>
/// Draws an effect shown in a screen above that screen: its renderers' queue follows the depth of
/// the UIPanel it sits under, mEffectDepth above it.
/// </summary>
public class AdaptiveRenderQueue : MonoBehaviour
{
    const int UI_RENDER_QUEUE = 3000;

    // 特效在所属界面之上的层数
    public int mEffectDepth = 1;

    void Start()
    {
        RefreshRenderer();
    }

    /// <summary>
    /// Sets the queue again, for renderers added or a panel changed since.
    /// </summary>
    public void RefreshRenderer()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        int queue = UI_RENDER_QUEUE + (panel != null ? panel.depth : 0) + mEffectDepth;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] != null)
                {
                    materials[j].renderQueue = queue;
                }
            }
        }
    }
}
