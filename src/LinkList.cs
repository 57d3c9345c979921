/// <summary>
/// The rows of the LinkVo table (ResourceDefine.XMLPATH_LINK).
/// </summary>
public class LinkList : BaseVoList
{
    [UnityEngine.SerializeField]
    public LinkVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new LinkVo[0];
    }
}
