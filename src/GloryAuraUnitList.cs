
public class GloryAuraUnitList : BaseVoList
{
    [UnityEngine.SerializeField]
    public GloryAuraUnit[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new GloryAuraUnit[0];
    }
}
