
public class Inscription_suitDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Inscription_suitDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Inscription_suitDataVo[0];
    }
}
