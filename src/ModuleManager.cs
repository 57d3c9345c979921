/// <summary>
/// The holder of the game's modules; Get hands out the game's shared objects from Instance.
/// </summary>
public class ModuleManager : Singleton<ModuleManager>
{
    public T Get<T>()
    {
        return global::Instance.Get<T>();
    }
}
