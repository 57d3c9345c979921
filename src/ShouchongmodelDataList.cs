//------------------------------------------------------
//        文件： ShouchongmodelDataList.cs (自动生成)
//        日期：17-04-2015 11:35
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/ShouchongmodelData.xls 文件中ShouchongmodelData表。
//-------------------------------------------------------


public class ShouchongmodelDataList : BaseVoList
{
    /// <summary>
    /// Holds the ShouchongmodelDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public ShouchongmodelDataVo[] list;
    
    /// <summary>
    /// Assigns a new empty array, so list stays non-null and any loop over it afterwards does
    /// nothing.
    /// </summary>
    public override void Destroy()
    {
        list = new ShouchongmodelDataVo[0];
    }
}
