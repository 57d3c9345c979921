/// <summary>
/// The data of a level-of-detail terrain as its file holds it; Read keeps the file's data.
/// </summary>
public class LODTerrainData
{
    public byte[] data;

    public void Read(byte[] bytes)
    {
        data = bytes;
    }
}
