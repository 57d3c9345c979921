//------------------------------------------------------
//        文件： legend_godList.cs (自动生成)
//        日期：17-04-2015 11:34
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/legend_god.xls 文件中legend_god表。
//-------------------------------------------------------


public class legend_godList : BaseVoList
{
    /// <summary>
    /// Holds MonsterInfoVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public MonsterInfoVo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows instead of null.
    /// </summary>
    public override void Destroy()
    {
        list = new MonsterInfoVo[0];
    }
}
