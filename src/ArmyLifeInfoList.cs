/// <summary>
/// The rows of the ArmyLifeInfo table (ResourceDefine.XMLPATH_PUBLIC_OFFICE_MEDALS_CONFIG).
/// </summary>
public class ArmyLifeInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public ArmyLifeInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new ArmyLifeInfo[0];
    }
}
