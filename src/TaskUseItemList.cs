//------------------------------------------------------
//        文件： TaskUseItemList.cs (自动生成)
//        日期：17-04-2015 11:38
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/TaskUseItem.xls 文件中TaskUseItem表。
//-------------------------------------------------------


public class TaskUseItemList : BaseVoList
{
    /// <summary>
    /// Holds the TaskUseItem rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public TaskUseItem[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows instead of null.
    /// </summary>
    public override void Destroy()
    {
        list = new TaskUseItem[0];
    }
}
