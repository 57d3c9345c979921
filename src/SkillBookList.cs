//------------------------------------------------------
//        文件： SkillBookList.cs (自动生成)
//        日期：17-04-2015 11:35
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SkillBook.xls 文件中SkillBook表。
//-------------------------------------------------------


public class SkillBookList : BaseVoList
{
    /// <summary>
    /// Holds the SkillBookVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SkillBookVo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows instead of null.
    /// </summary>
    public override void Destroy()
    {
        list = new SkillBookVo[0];
    }
}
