/// <summary>
/// Hands out the game's shared objects from Instance.
/// </summary>
public class ObjManager
{
    public T Get<T>()
    {
        return Instance.Get<T>();
    }
}
