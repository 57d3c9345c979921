//------------------------------------------------------
//        文件： Soulextra_base_packDataList.cs (自动生成)
//        日期：17-04-2015 11:37
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/Soulextra_base_packData.xls 文件中Soulextra_base_packData表。
//-------------------------------------------------------


public class Soulextra_base_packDataList : BaseVoList
{
    /// <summary>
    /// Holds the Soulextra_base_packDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public Soulextra_base_packDataVo[] list;
    
    /// <summary>
    /// Replaces list with an empty array instead of null, so later loops over it run zero times.
    /// </summary>
    public override void Destroy()
    {
        list = new Soulextra_base_packDataVo[0];
    }
}
