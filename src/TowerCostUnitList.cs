//------------------------------------------------------
//        文件： TowerCostUnitList.cs (自动生成)
//        日期：17-04-2015 11:38
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/TowerCostUnit.xls 文件中TowerCostUnit表。
//-------------------------------------------------------


public class TowerCostUnitList : BaseVoList
{
    /// <summary>
    /// Holds the TowerCostUnit rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public TowerCostUnit[] list;
    
    /// <summary>
    /// Clears the rows by assigning an empty array, so list is never left null by this call.
    /// </summary>
    public override void Destroy()
    {
        list = new TowerCostUnit[0];
    }
}
