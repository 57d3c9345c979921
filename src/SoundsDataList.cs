//------------------------------------------------------
//        文件： SoundsDataList.cs (自动生成)
//        日期：17-04-2015 11:37
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SoundsData.xls 文件中SoundsData表。
//-------------------------------------------------------


public class SoundsDataList : BaseVoList
{
    /// <summary>
    /// Holds the SoundsDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SoundsDataVo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows instead of null.
    /// </summary>
    public override void Destroy()
    {
        list = new SoundsDataVo[0];
    }
}
