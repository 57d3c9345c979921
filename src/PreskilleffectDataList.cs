/// <summary>
/// The rows of the PreskilleffectDataVo table (ResourceDefine.XMLPATH_preEffectMode).
/// </summary>
public class PreskilleffectDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PreskilleffectDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PreskilleffectDataVo[0];
    }
}
