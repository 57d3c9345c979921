/// <summary>
/// The equipment strengthen table (equip_strengthen): one row per target level.
/// </summary>
public class DataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public EquipStrengthenData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new EquipStrengthenData[0];
    }
}
