/// <summary>
/// Hands out the game's shared objects from Instance.
/// </summary>
public class SingletonMgr : Singleton<SingletonMgr>
{
    public T Get<T>()
    {
        return global::Instance.Get<T>();
    }
}
