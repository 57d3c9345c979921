
public class DesignationDataInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public DesignationDataInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new DesignationDataInfo[0];
    }
}
