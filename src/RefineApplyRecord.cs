/*
 * Reads rows of the "EquBaptiseRec" record into RefineMemberData: one equipment index with its
 * refine values and lock states.
 */
using UnityEngine;

/// <summary>
/// 装备精炼的相关数据（同一装备索引对应的装备精炼属性）
/// </summary>
public class RefineMemberData
{
    // 装备服务器端的索引号
    public int equIndex;
    
    public int[] refineData = new int[RoleRefinProInfo.lineSums]; // 装备精炼的属性数据
    public int[] lockData = new int[RoleRefinProInfo.lineSums];   // 装备属性的加锁状态(没有加锁是0， 已经加锁是3)
}

/// <summary>
/// 需要记录的装备精炼属性属性结果
/// </summary>
public class RefineApplyRecord : Record<RefineMemberData>
{
    public RefineApplyRecord()
        : base("EquBaptiseRec", true)
    {
        // The data is queried as soon as the record is constructed.
        QueryData();
    }

    protected override void ReadItemData(int row, RefineMemberData item, ZenvaLor.Interface.IGameObj record)
    {
        // Column order is equIndex at 0, refineData at 1 to 4 and lockData at 5 to 8. Indexes 0 to
        // 3 of each array are written, so RoleRefinProInfo.lineSums must be at least 4.
        int pram = 0;

        record.QueryRecordInt(m_recordName, row, pram++, ref item.equIndex);
        
        record.QueryRecordInt(m_recordName, row, pram++, ref item.refineData[0]);
        record.QueryRecordInt(m_recordName, row, pram++, ref item.refineData[1]);
        record.QueryRecordInt(m_recordName, row, pram++, ref item.refineData[2]);
        record.QueryRecordInt(m_recordName, row, pram++, ref item.refineData[3]);

        record.QueryRecordInt(m_recordName, row, pram++, ref item.lockData[0]);
        record.QueryRecordInt(m_recordName, row, pram++, ref item.lockData[1]);
        record.QueryRecordInt(m_recordName, row, pram++, ref item.lockData[2]);
        record.QueryRecordInt(m_recordName, row, pram++, ref item.lockData[3]);
    }
}
