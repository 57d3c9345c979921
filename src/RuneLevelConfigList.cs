//------------------------------------------------------
//        文件： RuneLevelConfigList.cs (自动生成)
//        日期：17-04-2015 11:33
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/RuneLevelConfig.xls 文件中RuneLevelConfig表。
//-------------------------------------------------------


public class RuneLevelConfigList : BaseVoList
{
    /// <summary>
    /// Holds the RuneLevelConfig rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public RuneLevelConfig[] list;
    
    /// <summary>
    /// Replaces list with an empty array instead of null, so iteration afterwards runs zero times.
    /// </summary>
    public override void Destroy()
    {
        list = new RuneLevelConfig[0];
    }
}
