
public class ModelBatchList : BaseVoList
{
    [UnityEngine.SerializeField]
    public ModelBatch[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new ModelBatch[0];
    }
}
