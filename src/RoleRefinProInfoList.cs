//------------------------------------------------------
//        文件： RoleRefinProInfoList.cs (自动生成)
//        日期：17-04-2015 11:32
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/RoleRefinProInfo.xls 文件中RoleRefinProInfo表。
//-------------------------------------------------------


public class RoleRefinProInfoList : BaseVoList
{
    /// <summary>
    /// Holds the RoleRefinProInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public RoleRefinProInfo[] list;
    
    /// <summary>
    /// Swaps in a new empty array rather than null, so later loops over list see zero rows.
    /// </summary>
    public override void Destroy()
    {
        list = new RoleRefinProInfo[0];
    }
}
