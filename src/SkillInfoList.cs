//------------------------------------------------------
//        文件： SkillInfoList.cs (自动生成)
//        日期：17-04-2015 11:35
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SkillInfoVo.xls 文件中SkillInfoVo表。
//-------------------------------------------------------


public class SkillInfoList : BaseVoList
{
    /// <summary>
    /// Holds the SkillInfo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SkillInfo[] list;
    
    /// <summary>
    /// Swaps in an empty array rather than null, so list.Length is 0 after this call.
    /// </summary>
    public override void Destroy()
    {
        list = new SkillInfo[0];
    }
}
