//------------------------------------------------------
//        文件： SoulStoneSuitCfgList.cs (自动生成)
//        日期：17-04-2015 11:36
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/SoulStoneSuitCfg.xls 文件中SoulStoneSuitCfg表。
//-------------------------------------------------------


public class SoulStoneSuitCfgList : BaseVoList
{
    /// <summary>
    /// Holds the SoulStoneSuitCfg rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public SoulStoneSuitCfg[] list;
    
    /// <summary>
    /// Clears the rows by assigning an empty array, so list is never left null by this call.
    /// </summary>
    public override void Destroy()
    {
        list = new SoulStoneSuitCfg[0];
    }
}
