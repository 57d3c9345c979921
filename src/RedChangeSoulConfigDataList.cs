
public class RedChangeSoulConfigDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RedChangeSoulConfigData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RedChangeSoulConfigData[0];
    }
}
