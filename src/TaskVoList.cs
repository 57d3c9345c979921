//------------------------------------------------------
//        文件： TaskVoList.cs (自动生成)
//        日期：17-04-2015 11:38
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/TaskVo.xls 文件中TaskVo表。
//-------------------------------------------------------


public class TaskVoList : BaseVoList
{
    /// <summary>
    /// Holds the TaskVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public TaskVo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows.
    /// </summary>
    public override void Destroy()
    {
        list = new TaskVo[0];
    }
}
