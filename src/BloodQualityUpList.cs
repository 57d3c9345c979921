
public class BloodQualityUpList : BaseVoList
{
    [UnityEngine.SerializeField]
    public BloodQualityUp[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new BloodQualityUp[0];
    }
}
