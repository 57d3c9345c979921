//------------------------------------------------------
//        文件： SoulItemInfoList.cs (自动生成)
//        日期：17-04-2015 11:36
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SoulItemInfo.xls 文件中SoulItemInfo表。
//-------------------------------------------------------


public class SoulItemInfoList : BaseVoList
{
    /// <summary>
    /// Holds the SoulItemInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SoulItemInfo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows instead of null.
    /// </summary>
    public override void Destroy()
    {
        list = new SoulItemInfo[0];
    }
}
