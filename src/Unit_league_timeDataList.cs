//------------------------------------------------------
//        文件： Unit_league_timeDataList.cs (自动生成)
//        日期：17-04-2015 11:39
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/Unit_league_timeData.xls 文件中Unit_league_timeData表。
//-------------------------------------------------------


public class Unit_league_timeDataList : BaseVoList
{
    /// <summary>
    /// Holds the Unit_league_timeDataVo rows and is marked for Unity serialization.
    /// </summary>
    [UnityEngine.SerializeField]
    public Unit_league_timeDataVo[] list;
    
    /// <summary>
    /// Assigns a new empty array, so code iterating list afterwards sees zero rows rather than a
    /// null reference.
    /// </summary>
    public override void Destroy()
    {
        list = new Unit_league_timeDataVo[0];
    }
}
