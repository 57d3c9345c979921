/*
 * Four record types describe each legend god: base info, client model and skill data, per-level
 * costs and per-step costs. Each compares through ConfigCompare on its own key: base and client
 * records on mGodId alone, level records on mGodId plus mLv, step records on mGodId plus mStepLv.
 * So one god id can own several level and step rows that stay distinct, while base or client rows
 * sharing an id count as one entry.
 */
using System;


[Serializable]
public class LegendGodBaseInfoClass : IConfigCompare
{
	public string mGodId;
	public string mGodName;
	/// <summary>
	/// npcID
	/// </summary>
	public string mNpcId;
	public string mScript;
	/// <summary>
	/// 序号（用于排序显示）
	/// </summary>
	public int mIndex;
	/// <summary>
	/// 激活用的道具ID
	/// </summary>
	public string mActiveItemId;
	/// <summary>
	/// 激活用的道具数量
	/// </summary>
	public int mActiveItemNums;
	/// <summary>
	/// 品质
	/// </summary>
	public int mQuality;
	/// <summary>
	/// 死亡冷却时间
	/// </summary>
	public int mDeadCD;
	/// <summary>
	/// 购买清除冷却时间
	/// </summary>
	public int mClearCD;
	/// <summary>
	/// 冷却类型
	/// </summary>
	public int mCDType;
	
	public LegendGodBaseInfoClass()
	{
		
	}
	
    public  bool ConfigCompare (object obj)
    {
        LegendGodBaseInfoClass vo = obj as LegendGodBaseInfoClass;
        // A null or empty mGodId on the argument never matches, so two base rows with blank ids
        // are not treated as one.
        if (vo != null && !string.IsNullOrEmpty(vo.mGodId) && vo.mGodId.Equals(mGodId))
        {
            return true;
        }
        return false;
        
    }
}


[Serializable]
public class LegendGodClientInfoClass : IConfigCompare
{
	public string mGodId;
	/// <summary>
	/// 初始领获得时候的等级
	/// </summary>
	public int mInitLv;
	/// <summary>
	/// 初始领获得时候的重数
	/// </summary>
	public int mInitStepLv;
	/// <summary>
	/// 初始领获得时候的关系度
	/// </summary>
	public int mInitRelation;
	/// <summary>
	/// 模型缩放
	/// </summary>
	public float mModelScale;
	/// <summary>
	/// 模型坐标
	/// </summary>
	public float mPosX;
	public float mPosY;
	public float mPosZ;
	public float mRoateY;
	public int mType;
	public string mSkill_1;
	/// <summary>
	/// Each instance gets its own four-slot array whose entries stay null until filled.
	/// </summary>
	public string[] mChooseSkills = new string[4];
	public string mSkill_3;
	public string mSkill_4;
	
	public LegendGodClientInfoClass()
	{
		
	}
	
    public  bool ConfigCompare (object obj)
    {
        LegendGodClientInfoClass vo = obj as LegendGodClientInfoClass;
        if (vo != null && vo.mGodId.Equals(mGodId))
        {
            return true;
        }
        return false;
        
    }
}

[Serializable]
public class LegendGodLvClass : IConfigCompare
{
	public string mGodId;
	public int mLv;
	public string mNeedItemId;
	public int mNeedItemNums;
	/// <summary>
	/// Static, so one value is shared by all level rows and is not part of any instance's
	/// serialized data; it starts at 0.
	/// </summary>
	public static int MaxLv = 0;
	public string mLvPackId;
	
	public LegendGodLvClass()
	{
		
	}
	
    public  bool ConfigCompare (object obj)
    {
        LegendGodLvClass vo = obj as LegendGodLvClass;
        // Both parts must match: god "A" level 2 and god "A" level 3 are different rows.
        if (vo != null && vo.mGodId.Equals(mGodId) && vo.mLv == mLv)
        {
            return true;
        }
        return false;
        
    }
}

[Serializable]
public class LegendGodStepClass : IConfigCompare
{
	public string mGodId;
	public int mStepLv;
	public string mStepItemId;
	public int mStepItemNeedNums;
	public string mRelateItemId;
	public int mRelateNeedNums;
	public int mNextStepNeedLimit;
	public int mOnceRelateAddValue;
	public string mPackId;
	
	public LegendGodStepClass()
	{
		
	}
	
    public  bool ConfigCompare (object obj)
    {
        LegendGodStepClass vo = obj as LegendGodStepClass;
        // Keyed like the level rows, but on mStepLv instead of mLv.
        if (vo != null && vo.mGodId.Equals(mGodId) && vo.mStepLv == mStepLv)
        {
            return true;
        }
        return false;
        
    }
}
