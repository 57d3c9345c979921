//------------------------------------------------------
//        文件： StageInfoList.cs (自动生成)
//        日期：17-04-2015 11:37
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/StageInfo.xls 文件中StageInfo表。
//-------------------------------------------------------


public class StageInfoList : BaseVoList
{
    /// <summary>
    /// Holds the StageInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public StageInfo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows.
    /// </summary>
    public override void Destroy()
    {
        list = new StageInfo[0];
    }
}
