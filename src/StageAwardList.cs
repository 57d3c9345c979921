//------------------------------------------------------
//        文件： StageAwardList.cs (自动生成)
//        日期：17-04-2015 11:37
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/StageAward.xls 文件中StageAward表。
//-------------------------------------------------------


public class StageAwardList : BaseVoList
{
    /// <summary>
    /// Holds the StageAward rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public StageAward[] list;
    
    /// <summary>
    /// Swaps in an empty array rather than null, so list.Length is 0 after this call.
    /// </summary>
    public override void Destroy()
    {
        list = new StageAward[0];
    }
}
