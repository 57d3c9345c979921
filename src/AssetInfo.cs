/*
 * Describes one entry of the asset bundle list as a serializable record: where the bundle is, what
 * kind of resource it holds and what it depends on.
 */
using System;

/// <summary>
/// 资源包列表一项：包路径、资源类型、依赖包及其文件
/// </summary>
[Serializable]
public class AssetInfo
{
    public enum TYPERES
    {
        ETE_PREFAB,
        ETE_CONFIG_TXT,
        ETE_CONFIG_XML,
        ETE_CONFIG_INI,
        ETE_CONFIG_BYTES,
        ETE_SCENE,
        ETE_SCRIPT,
        ETE_TEXTURE2D_PNG,
        ETE_TEXTURE2D_TGA,
        ETE_TEXTURE2D_JPG,
        ETE_TEXTURE2D_BMP,
        ETE_MUSIC_OGG,
        ETE_MUSIC_WAV,
        ETE_ANIM,
        ETE_MAT,
        ETE_EXR,
    }

    public string mstrBundlePath = string.Empty;
    public TYPERES meAType;
    /// <summary>
    /// 为空时资源自成一包
    /// </summary>
    public string mstrDependBundle = string.Empty;
    /// <summary>
    /// Starts as an empty array rather than null, so callers can loop over the dependent files
    /// without a null check when none are listed.
    /// </summary>
    public string[] mstrDependFiles = new string[0];
}
