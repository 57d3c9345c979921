// Stand-in for Unity's ScriptableObject: the base of data assets.
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
