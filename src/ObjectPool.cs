/// <summary>
/// Pool keys of the action player's data objects.
/// </summary>
public class ObjectPool
{
    public enum ePoolObject
    {
        PE_PlayActionInfo = 2043,
    }
}
