//------------------------------------------------------
//        文件： SceneConfigInfoList.cs (自动生成)
//        日期：17-04-2015 11:34
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SceneConfigInfo.xls 文件中SceneConfigInfo表。
//-------------------------------------------------------


public class SceneConfigInfoList : BaseVoList
{
    /// <summary>
    /// Holds the SceneConfigInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SceneConfigInfo[] list;
    
    /// <summary>
    /// Clears the table by assigning an empty array, so list stays non-null with zero entries.
    /// </summary>
    public override void Destroy()
    {
        list = new SceneConfigInfo[0];
    }
}
