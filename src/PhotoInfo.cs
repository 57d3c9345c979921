/// <summary>
/// Record for one PhotoInfo XML Property node: ID, photo and color level.
/// </summary>
public class PhotoInfo
{
    public string ID;
    public string Photo;
    public int ColorLevel;
}
