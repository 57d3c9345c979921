//------------------------------------------------------
//        文件： CrossRankAward.cs (自动生成)
//        日期：17-04-2015 11:32
//        描述：自动生成的C#文件，请勿手工修改。数据源：D:/Project/xibao/trunk/client/config/CrossRankAward.xls 文件中CrossRankAward表。
//-------------------------------------------------------

using System;

[System.Serializable]
public class CrossRankAward : IConfigCompare
{
    /// <summary>
    /// ID
    /// </summary>
    public int mId;
    /// <summary>
    /// 开始排名
    /// </summary>
    public int start;
    /// <summary>
    /// 结束
    /// </summary>
    public int end;
    public string desc;
    public string award;
    /// <summary>
    /// 名次奖励文字
    /// </summary>
    public string rankName;
    /// <summary>
    /// 名次奖励文字描述
    /// </summary>
    public string rankDesc;

    /// <summary>
    /// Rows match on mId alone; the range, texts and award are not compared.
    /// </summary>
    public bool ConfigCompare(object other)
    {
        CrossRankAward vo = other as CrossRankAward;
        if (vo == null || vo.mId != mId)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Tests a rank against the inclusive range start..end, where a negative end means no upper
    /// bound. For example, with start 4 and end 10, rank 10 is inside and rank 11 is outside; with
    /// start 11 and end -1, rank 500 is inside.
    /// </summary>
    public bool Contains(int rank)
    {
        if (end < 0)
        {
            return rank >= start;
        }
        else
        {
            return rank >= start && rank <= end;
        }
    }
}
