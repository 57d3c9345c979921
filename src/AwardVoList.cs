using com.dorlemex.chosen.structs;

public class AwardVoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public AwardVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new AwardVo[0];
    }
}
