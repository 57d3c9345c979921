/// <summary>
/// The rows of the EffectInfo table (ResourceDefine.XMLPATH_PLAYEFFECT).
/// </summary>
public class PlayeffectDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public EffectInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new EffectInfo[0];
    }
}
