// Stand-in for Unity's LightmapSettings and LightmapData: hold the scene's lightmaps; nothing
// is lit.
namespace UnityEngine
{
    public static class LightmapSettings
    {
        public static LightmapsMode lightmapsMode { get; set; }

        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    public enum LightmapsMode { Single = 0 }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }
}
