/// <summary>
/// Forwards any Unity object to CacheObjects.DestoryObject; nothing else happens here.
/// </summary>
public class DestroyUtils
{
    public static void GameDestory(UnityEngine.Object obj)
    {
        CacheObjects.DestoryObject(obj);
    }
}
