//------------------------------------------------------
//        文件： WingConfigInfoList.cs (自动生成)
//        日期：17-04-2015 11:39
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/WingConfigInfo.xls 文件中WingConfigInfo表。
//-------------------------------------------------------


public class WingConfigInfoList : BaseVoList
{
    /// <summary>
    /// Holds the WingConfigInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public WingConfigInfo[] list;
    
    /// <summary>
    /// Clears the rows by assigning an empty array, so list is never left null by this call.
    /// </summary>
    public override void Destroy()
    {
        list = new WingConfigInfo[0];
    }
}
