// Stand-in for Unity's GUIUtility: only the clipboard is used, kept in memory.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
