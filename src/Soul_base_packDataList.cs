//------------------------------------------------------
//        文件： Soul_base_packDataList.cs (自动生成)
//        日期：17-04-2015 11:36
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/Soul_base_packData.xls 文件中Soul_base_packData表。
//-------------------------------------------------------


public class Soul_base_packDataList : BaseVoList
{
    /// <summary>
    /// Holds the Soul_base_packDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public Soul_base_packDataVo[] list;
    
    /// <summary>
    /// Assigns a new empty array, so code that iterates list afterwards sees zero rows rather than
    /// null.
    /// </summary>
    public override void Destroy()
    {
        list = new Soul_base_packDataVo[0];
    }
}
