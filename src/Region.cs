/// <summary>
/// A region of a scene as its file holds it (LibLoader.LoaderBase.region); Read keeps the file's
/// data.
/// </summary>
public class Region
{
    public byte[] data;

    public void Read(byte[] bytes)
    {
        data = bytes;
    }
}
