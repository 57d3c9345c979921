//------------------------------------------------------
//        文件： SoulSuitInfoList.cs (自动生成)
//        日期：17-04-2015 11:36
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SoulSuitInfo.xls 文件中SoulSuitInfo表。
//-------------------------------------------------------


public class SoulSuitInfoList : BaseVoList
{
    /// <summary>
    /// Holds the SoulSuitInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SoulSuitInfo[] list;
    
    /// <summary>
    /// Swaps in an empty array rather than null, so list.Length is 0 after this call.
    /// </summary>
    public override void Destroy()
    {
        list = new SoulSuitInfo[0];
    }
}
