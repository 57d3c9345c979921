
public class JewelList : BaseVoList
{
    [UnityEngine.SerializeField]
    public JewelItemInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new JewelItemInfo[0];
    }
}
