
public class EffectBatchList : BaseVoList
{
    [UnityEngine.SerializeField]
    public EffectBatch[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new EffectBatch[0];
    }
}
