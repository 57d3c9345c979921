
public class Guild_building_devil_configDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_building_devil_configDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Guild_building_devil_configDataVo[0];
    }
}
