//------------------------------------------------------
//        文件： SvslevelDataList.cs (自动生成)
//        日期：17-04-2015 11:38
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SvslevelData.xls 文件中SvslevelData表。
//-------------------------------------------------------


public class SvslevelDataList : BaseVoList
{
    /// <summary>
    /// Holds the SvslevelDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SvslevelDataVo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows instead of null.
    /// </summary>
    public override void Destroy()
    {
        list = new SvslevelDataVo[0];
    }
}
