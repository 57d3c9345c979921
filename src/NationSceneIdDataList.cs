/// <summary>
/// The rows of the NationSceneIdData table (ResourceDefine.XMLPATH_NATIONSCENE).
/// </summary>
public class NationSceneIdDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public NationSceneIdData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new NationSceneIdData[0];
    }
}
