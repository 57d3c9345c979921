//------------------------------------------------------
//        文件： WanLingTabPetIdInfoList.cs (自动生成)
//        日期：17-04-2015 11:39
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/WanLingTabPetIdInfo.xls 文件中WanLingTabPetIdInfo表。
//-------------------------------------------------------


public class WanLingTabPetIdInfoList : BaseVoList
{
    /// <summary>
    /// Holds the WanLingTabPetIdInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public WanLingTabPetIdInfo[] list;
    
    /// <summary>
    /// Replaces list with an empty array instead of null, so later loops over it run zero times.
    /// </summary>
    public override void Destroy()
    {
        list = new WanLingTabPetIdInfo[0];
    }
}
