//------------------------------------------------------
//        文件： RuneSuitLevelConfigList.cs (自动生成)
//        日期：17-04-2015 11:34
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/RuneSuitLevelConfig.xls 文件中RuneSuitLevelConfig表。
//-------------------------------------------------------


public class RuneSuitLevelConfigList : BaseVoList
{
    /// <summary>
    /// Holds the RuneSuitLevelConfig rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public RuneSuitLevelConfig[] list;
    
    /// <summary>
    /// Drops the rows by assigning a fresh empty array, so code reading list afterwards sees length
    /// 0, not null.
    /// </summary>
    public override void Destroy()
    {
        list = new RuneSuitLevelConfig[0];
    }
}
