
public class EquipclientDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public EquipItemInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new EquipItemInfo[0];
    }
}
