//------------------------------------------------------
//        文件： SceneIDComparisionDataList.cs (自动生成)
//        日期：17-04-2015 11:35
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SceneIDComparisionData.xls 文件中SceneIDComparisionData表。
//-------------------------------------------------------


public class SceneIDComparisionDataList : BaseVoList
{
    /// <summary>
    /// Holds the SceneIDComparisionData rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SceneIDComparisionData[] list;
    
    /// <summary>
    /// Releases the rows by assigning an empty array, so list remains usable but has length 0
    /// rather than null.
    /// </summary>
    public override void Destroy()
    {
        list = new SceneIDComparisionData[0];
    }
}
