/*
 * Eight resource-loading sources, numbered 0 to 7 in declaration order.
 */
namespace com.dorlemex.chosen.scene.library
{
    public enum LoadType
    {
        Type_AssetDatabase,
        Type_Resources,
        Type_AssetBundle,
        Type_Auto,
        Type_AppData,
        Type_WWW,
        Type_ThirdPart,
        Type_ResMan
    }   
}
