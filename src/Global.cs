/// <summary>
/// The scene's shared component; Get hands out the game's shared objects from Instance.
/// </summary>
public class Global : MonoSingleton<Global>
{
    public T Get<T>()
    {
        return global::Instance.Get<T>();
    }
}
