/*
 * Holds one god's config fields plus its runtime state: levels, chosen skill, activation, work
 * flag and cooldown end time. GetPropData fills the runtime fields from a game object's named
 * properties. GetGodCd turns mCDEndTime into seconds remaining, and GetGodState and
 * GetResetCdNeedConsume are built on it. The Compare methods each return 1 when this instance
 * ranks higher on one key, and the two Sort methods chain them into tie-breaking orders for two
 * grids.
 */
using UnityEngine;
using ZenvaLor.Interface;

public class LegendGodInfo : LegendGodBaseInfoClass 
{
    public int mLv = -1;

    public int mRelateLv = -1;

    public int mStepLv = -1;

    public int mAbility = 0;

    public string mChooseSkillId = string.Empty;

    public bool mIsAct = false;

    public string mGodUid = string.Empty;

    public int mWork = 0;

    public long mCDStartTime = 0;

    public long mCDEndTime = 0;
       
    public int objIndex;

    public int mQuenchingTime;

    /// <summary>
    /// Copies config fields only; runtime fields keep their defaults (-1 levels, inactive, mWork 0)
    /// until GetPropData fills them.
    /// </summary>
    public LegendGodInfo(LegendGodBaseInfoClass fBaseInfo)
    {
        mGodId = fBaseInfo.mGodId;
        mGodName = fBaseInfo.mGodName;
        mNpcId = fBaseInfo.mNpcId;
        mScript = fBaseInfo.mScript;
        mIndex = fBaseInfo.mIndex;
        mActiveItemId = fBaseInfo.mActiveItemId;
        mActiveItemNums = fBaseInfo.mActiveItemNums;
        mQuality = fBaseInfo.mQuality;
        mDeadCD = fBaseInfo.mDeadCD;
        mClearCD = fBaseInfo.mClearCD;
        mCDType = fBaseInfo.mCDType;
    }

    /// <summary>
    /// Copies config fields, objIndex and the runtime fields listed below.
    /// </summary>
    public LegendGodInfo(LegendGodInfo fInfo)
    {
        mGodId = fInfo.mGodId;
        mGodName = fInfo.mGodName;
        mNpcId = fInfo.mNpcId;
        mScript = fInfo.mScript;
        mIndex = fInfo.mIndex;
        mActiveItemId = fInfo.mActiveItemId;
        mActiveItemNums = fInfo.mActiveItemNums;
        mQuality = fInfo.mQuality;
        mDeadCD = fInfo.mDeadCD;
        mClearCD = fInfo.mClearCD;
        mCDType = fInfo.mCDType;
        objIndex = fInfo.objIndex;
        mLv = fInfo.mLv;
        mRelateLv = fInfo.mRelateLv;
        mStepLv = fInfo.mStepLv;
        mAbility = fInfo.mAbility;
        mChooseSkillId = fInfo.mChooseSkillId;
        mIsAct = fInfo.mIsAct;
        mGodUid = fInfo.mGodUid;
        mWork =  fInfo.mWork ;
        mQuenchingTime = fInfo.mQuenchingTime;
    }

    /// <summary>
    /// Marks the god active, then reads each runtime field by property name. QuenchingTime is
    /// queried straight into its field rather than through a local.
    /// </summary>
    public static void GetPropData(IGameViewObj fobj, LegendGodInfo fGodInfo)
    {
        fGodInfo.mIsAct = true;
        string tempGodId = string.Empty;
        fobj.QueryPropString("Config", ref tempGodId);
        fGodInfo.mGodId = tempGodId;
        string tempGodUid = string.Empty;
        fobj.QueryPropString("UniqueID", ref tempGodUid);
        fGodInfo.mGodUid = tempGodUid;
        int tempLv = -1;
        fobj.QueryPropInt("Level", ref tempLv);
        fGodInfo.mLv = tempLv;
        int tempStepLv = -1;
        fobj.QueryPropInt("Order", ref tempStepLv);
        fGodInfo.mStepLv = tempStepLv;
        int tempRelateLv = -1;
        fobj.QueryPropInt("Privity", ref tempRelateLv);
        fGodInfo.mRelateLv = tempRelateLv;
        int tempAbi = -1;
        fobj.QueryPropInt("Ability", ref tempAbi);
        fGodInfo.mAbility = tempAbi;
        string tempSkillId = string.Empty;
        fobj.QueryPropString("ChooseSkill", ref tempSkillId);
        fGodInfo.mChooseSkillId = tempSkillId;
        int tempWork = 0;
        fobj.QueryPropInt("Work", ref tempWork);
        fGodInfo.mWork = tempWork;
        fobj.QueryPropInt("QuenchingTime", ref fGodInfo.mQuenchingTime);
    }

    //获得进度条的CD
    public float GetGodCd()
    {
        // Remaining cooldown is the difference divided by 1000: an end time 5000 ahead of now
        // gives 5.0. The result goes negative once the end has passed, and with mCDEndTime left at
        // 0 it is negative, which counts as no cooldown.
        long serverNowTime = GameDefine.ServerNowTicks(0);
        long serverRefreshTime = mCDEndTime;
        long showCDTime = serverRefreshTime - serverNowTime;
        float showCd = showCDTime / 1000.0f;
        return showCd;
    }
    //根据Cd获得显示的时间
    public string GetShowNormalCDTime()
    {
        // The fractional part is dropped before conversion, so 4.9 remaining is passed as 4.
        return LabelTool.RedString(PetTool.ConvertToSeconds((int)GetGodCd()));
    }
    //获得现在节点的状态
    public LegendGodTool.ModelNowState GetGodState()
    {
        // Inactive gives BeforeAct. Active with mWork 0 gives BeforeChange_NoCD when the cooldown
        // is at or below 0, otherwise BeforeChange_HasCD. Active with any other mWork gives
        // NowChange.
        if (this != null)
        {
            if (this.mIsAct == false)
            {
                return LegendGodTool.ModelNowState.BeforeAct;
            }
            else
            {
                if (this.mWork == 0)
                {
                    if (GetGodCd() <= 0)
                    {
                        return LegendGodTool.ModelNowState.BeforeChange_NoCD;
                    }
                    else
                    {
                        return LegendGodTool.ModelNowState.BeforeChange_HasCD;
                    }
                }
                else
                {
                    return LegendGodTool.ModelNowState.NowChange;
                }
            }
        }
        return LegendGodTool.ModelNowState.BeforeAct;
    }

    public int GetResetCdNeedConsume()
    {
        // Cost scales with the remaining share of the full cooldown. With mDeadCD 60000 (60),
        // mClearCD 10 and 15 remaining, 15/60 × 10 = 2.5, truncated to 2.
        float tempBaseCD = ((float)mDeadCD) / 1000;
        int tempBaseNum = mClearCD;
        float tempNowNum = GetGodCd();
        int tempResultNum = (int)((tempNowNum / tempBaseCD) * tempBaseNum);
        // The minimum is 1, including when no cooldown remains or the product truncates to 0 (3 of
        // 60 gives 0.5, so 0).
        if (tempResultNum < 1)
            tempResultNum = 1;
        return tempResultNum;
    }

    /// <summary>
    /// Each of these returns 1 when this key is greater, -1 when smaller and 0 when equal.
    /// </summary>
    public int CompareByQuality(LegendGodInfo other)
    {
        if (this.mQuality > other.mQuality)
        {
            return 1;
        }
        else if (this.mQuality < other.mQuality)
        {
            return -1;
        }
        return 0;
    }

    public int CompareByLevel(LegendGodInfo other)
    {
        if (this.mLv > other.mLv)
        {
            return 1;
        }
        else if (this.mLv < other.mLv)
        {
            return -1;
        }
        return 0;
    }

    public int CompareByStepLv(LegendGodInfo other)
    {
        if (this.mStepLv > other.mStepLv)
        {
            return 1;
        }
        else if (this.mStepLv < other.mStepLv)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// An active god ranks above an inactive one; two gods that are both active or both inactive
    /// tie.
    /// </summary>
    public int CompareByActive(LegendGodInfo other)
    {
        //都是激活的
        if (this.mIsAct && other.mIsAct)
            return 0;
        //都没有激活
        if (this.mIsAct == false && other.mIsAct == false)
            return 0;
        //只有自己激活了
        if (this.mIsAct && !other.mIsAct)
        {
            return 1;
        }
        return -1;
    }

    public int CompareByIndex(LegendGodInfo other)
    {
        if (this.mIndex > other.mIndex)
        {
            return 1;
        }
        else if (this.mIndex < other.mIndex)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// A god off cooldown (0 or less) ranks above one on cooldown. Among two on cooldown, the
    /// shorter remaining time ranks higher, and two off cooldown tie.
    /// </summary>
    public int CompareByCd(LegendGodInfo other)
    {
        float tempLastTime_1 = GetGodCd();
        float tempLastTime_2 = other.GetGodCd();
        //都小于0则不考虑
        if (tempLastTime_1 <= 0 && tempLastTime_2 <= 0)
        {
            return 0;
        }
        //只有自己小于0
        if (tempLastTime_1 <= 0 && tempLastTime_2 > 0)
        {
            return 1;
        }
        //都大于0
        if (tempLastTime_1 > 0 && tempLastTime_2 > 0)
        {
            if (tempLastTime_1 > tempLastTime_2)
            {
                return -1;
            }
            else if (tempLastTime_1 < tempLastTime_2)
            {
                return 1;
            }
            else
                return 0;
        }
        if (tempLastTime_1 > 0 && tempLastTime_2 <= 0)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Order is activation, then cooldown, quality, level and index; the first non-zero comparison
    /// decides.
    /// </summary>
    public int SortInFirstGrid(LegendGodInfo other)
    {
        int tempReturnNum = this.CompareByActive(other);
        if (tempReturnNum == 0)
        {
            tempReturnNum = CompareByCd(other);
            if (tempReturnNum == 0)
            {
                tempReturnNum = CompareByQuality(other);
                if (tempReturnNum == 0)
                {
                    tempReturnNum = CompareByLevel(other);
                    if (tempReturnNum == 0)
                    {
                        tempReturnNum = CompareByIndex(other);
                    }
                    else
                        return tempReturnNum;
                }
                else
                    return tempReturnNum;
            }
            else
                return tempReturnNum;
        }
        else
            return tempReturnNum;
        return tempReturnNum;
    }

    /// <summary>
    /// Order is quality, then step level, then index; the first non-zero comparison decides.
    /// </summary>
    public int SortInSecondGrid(LegendGodInfo other)
    {
        int tempReturnNum = CompareByQuality(other);
        if (tempReturnNum == 0)
        {
            tempReturnNum = CompareByStepLv(other);
            if (tempReturnNum == 0)
            {
                tempReturnNum = this.CompareByIndex(other);
            }
            else
                return tempReturnNum;
        }
        else
            return tempReturnNum;
        return tempReturnNum;
    }
}
