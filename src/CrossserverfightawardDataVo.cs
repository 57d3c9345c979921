//------------------------------------------------------
//        文件： CrossserverfightawardDataVo.cs (自动生成)
//        日期：17-04-2015 11:33
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/CrossserverfightawardData.xls 文件中CrossserverfightawardData表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class CrossserverfightawardDataVo : IConfigCompare
{
    public int ID;    // 序号
    
    public int mRank;    // 排名
    
    public string mTile;    // 题头
    
    /// <summary>
    /// Created empty with each row, so callers can add award items without allocating the list
    /// first.
    /// </summary>
    public System.Collections.Generic.List<LeagueAwardItem> mAwardItemList = new System.Collections.Generic.List<LeagueAwardItem>();
    
    /// <summary>
    /// Equal only for another CrossserverfightawardDataVo with the same ID; mRank, mTile and the
    /// award list are ignored.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        CrossserverfightawardDataVo vo = obj as CrossserverfightawardDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
    }
}
