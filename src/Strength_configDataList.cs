//------------------------------------------------------
//        文件： Strength_configDataList.cs (自动生成)
//        日期：17-04-2015 11:38
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/Strength_configData.xls 文件中Strength_configData表。
//-------------------------------------------------------


public class Strength_configDataList : BaseVoList
{
    /// <summary>
    /// Holds the Strength_configDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public Strength_configDataVo[] list;
    
    /// <summary>
    /// Assigns a fresh empty array, so list stays non-null and code iterating it afterwards sees no
    /// rows.
    /// </summary>
    public override void Destroy()
    {
        list = new Strength_configDataVo[0];
    }
}
