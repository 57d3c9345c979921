//------------------------------------------------------
//        文件： TaskDialogueList.cs (自动生成)
//        日期：17-04-2015 11:38
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/TaskDialogue.xls 文件中TaskDialogue表。
//-------------------------------------------------------


public class TaskDialogueList : BaseVoList
{
    /// <summary>
    /// Holds the TaskDialogue rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public TaskDialogue[] list;
    
    /// <summary>
    /// Swaps in an empty array rather than null, so list.Length is 0 after this call.
    /// </summary>
    public override void Destroy()
    {
        list = new TaskDialogue[0];
    }
}
