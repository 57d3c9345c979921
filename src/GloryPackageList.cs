
public class GloryPackageList : BaseVoList
{
    [UnityEngine.SerializeField]
    public GloryPackage[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new GloryPackage[0];
    }
}
