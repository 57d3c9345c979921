/*
 * Reads rows of the scene buffer record into BuffObjectData items. ReadItemData copies the columns
 * of one row, and SetConfig then picks the active config entry from a comma-separated list or
 * marks the item dead. The base Record query runs once, from the constructor.
 */
using System;

using UnityEngine;

public class MapBuffer : Record<MapBuffer.BuffObjectData>
{
    public MapBuffer() : base("scene_buffer_rec", false)
    {
        // QueryData is called as soon as the base constructor has been given the record name.
        this.QueryData();
    }

    protected override void ReadItemData(int row, MapBuffer.BuffObjectData item, ZenvaLor.Interface.IGameObj record)
    {
        string configList = string.Empty;
        int curIndex = 0;

        // Column order: 0 type, 1 interval, 2 x, 4 z, 5 config list, 6 birth time, 7 object ID, 8
        // current index; column 3 is not read.
        record.QueryRecordInt(this.m_recordName, row, 0, ref item.type);
        record.QueryRecordInt(this.m_recordName, row, 1, ref item.interval);
        record.QueryRecordFloat(this.m_recordName, row, 2, ref item.x);
        record.QueryRecordFloat(this.m_recordName, row, 4, ref item.z);
        record.QueryRecordString(this.m_recordName, row, 5, ref configList);
        record.QueryRecordInt64(this.m_recordName, row, 6, ref item.born_time);
        record.QueryRecordString(this.m_recordName, row, 7, ref item.objectID);
        record.QueryRecordInt(this.m_recordName, row, 8, ref curIndex);

        // Must come after the reads above, because it needs both the list and the index.
        item.SetConfig(configList, curIndex);
    }

    public class BuffObjectData
    {
        public int type;
        public int interval;
        /// <summary>
        /// 产生时间
        /// </summary>
        public long born_time;
        /// <summary>
        /// 物体ID
        /// </summary>
        public string objectID;
        /// <summary>
        /// X坐标
        /// </summary>
        public float x;
        /// <summary>
        /// 高度Z
        /// </summary>
        public float z;
        /// <summary>
        /// 配置
        /// </summary>
        public string config;

        /// <summary>
        /// Set to 1 when SetConfig gets index -1; otherwise left at its default 0.
        /// </summary>
        public int dead;

        public BuffObjectData()
        {

        }

        /// <summary>
        /// An index of -1 sets dead to 1 and leaves config as it was. Otherwise, for the list
        /// "a,b,c" and index 1, config becomes "b". An empty list, or an index at or past the entry
        /// count, leaves config unchanged.
        /// </summary>
        public void SetConfig(string configList,int index)
        {
            if (index == -1)
            {
                this.dead = 1;
                return;
            }
            if (!string.IsNullOrEmpty(configList))
            {
                string[] configs = configList.Split(new char[] { ',' });
                if (configs != null)
                {
                    int count = configs.Length;
                    if (count > 0 && count > index)
                        this.config = configs[index];
                }
            }
        }
    }
    /// <summary>
    /// 刷新BUFF类型
    /// </summary>
    public enum BufferRenovateType
    {
        /// <summary>
        /// 循环时间
        /// </summary>
        LOOP_TIME = 1,
        /// <summary>
        /// 指定时间
        /// </summary>
        APPOINT_TIME = 2,
        /// <summary>
        /// 杀死个数
        /// </summary>
        DIE_NUMER = 3
    }
}
