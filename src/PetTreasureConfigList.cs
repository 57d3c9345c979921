/// <summary>
/// The rows of the PetTreasureConfig table (ResourceDefine.XMLPATH_PETTREASUREHUNT).
/// </summary>
public class PetTreasureConfigList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetTreasureConfig[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetTreasureConfig[0];
    }
}
