//------------------------------------------------------
//        文件： WingStrengthenConfigList.cs (自动生成)
//        日期：17-04-2015 11:39
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/WingStrengthenConfig.xls 文件中WingStrengthenConfig表。
//-------------------------------------------------------


public class WingStrengthenConfigList : BaseVoList
{
    /// <summary>
    /// Holds the WingStrengthenConfig rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public WingStrengthenConfig[] list;
    
    /// <summary>
    /// Swaps in a fresh empty array rather than null, so list.Length reads 0 after this call.
    /// </summary>
    public override void Destroy()
    {
        list = new WingStrengthenConfig[0];
    }
}
