/*
 * Three plain holders of refine costs, each keeping an ID and amounts as unparsed strings.
 */
using UnityEngine;


class NormalRefineConsumeInfo
{
    public string mStrengthID;
    public string mItemCount;

}


class GaoJiRefineConsumeInfo
{
    public string mStrengthID;
    public string mItemCount;
    public string mCopperCount;
}


class ZhiZunRefineConsumeInfo
{
    public string mStrengthID;
    public string mMoneyCount;
}
