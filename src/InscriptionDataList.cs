
public class InscriptionDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public InscriptionDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new InscriptionDataVo[0];
    }
}
