//------------------------------------------------------
//        文件： SecretItemVoList.cs (自动生成)
//        日期：17-04-2015 11:35
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SecretItemVo.xls 文件中SecretItemVo表。
//-------------------------------------------------------


public class SecretItemVoList : BaseVoList
{
    /// <summary>
    /// Holds the SecretItemVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SecretItemVo[] list;
    
    /// <summary>
    /// Replaces list with an empty array, so later reads find zero rows instead of null.
    /// </summary>
    public override void Destroy()
    {
        list = new SecretItemVo[0];
    }
}
