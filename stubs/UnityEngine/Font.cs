// Stand-in for Unity's Font: a named font asset; no glyphs are rendered.
namespace UnityEngine
{
    public sealed class Font : Object { }
}
