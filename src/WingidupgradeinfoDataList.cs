//------------------------------------------------------
//        文件： WingidupgradeinfoDataList.cs (自动生成)
//        日期：17-04-2015 11:40
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/WingidupgradeinfoData.xls 文件中WingidupgradeinfoData表。
//-------------------------------------------------------


public class WingidupgradeinfoDataList : BaseVoList
{
    /// <summary>
    /// Holds the WingidupgradeinfoDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public WingidupgradeinfoDataVo[] list;
    
    /// <summary>
    /// Assigns a new empty array, so code iterating list afterwards sees zero rows rather than a
    /// null reference.
    /// </summary>
    public override void Destroy()
    {
        list = new WingidupgradeinfoDataVo[0];
    }
}
