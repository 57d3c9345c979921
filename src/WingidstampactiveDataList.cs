//------------------------------------------------------
//        文件： WingidstampactiveDataList.cs (自动生成)
//        日期：17-04-2015 11:39
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/WingidstampactiveData.xls 文件中WingidstampactiveData表。
//-------------------------------------------------------


public class WingidstampactiveDataList : BaseVoList
{
    /// <summary>
    /// Holds the WingidstampactiveDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public WingidstampactiveDataVo[] list;
    
    /// <summary>
    /// Assigns a new empty array, so code iterating list afterwards sees zero rows rather than a
    /// null reference.
    /// </summary>
    public override void Destroy()
    {
        list = new WingidstampactiveDataVo[0];
    }
}
