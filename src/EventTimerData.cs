/*
 * Reads the rows of the "Event_timer_rec" record, each holding a type and an end point, and
 * returns the end point for a given event type.
 */
using System;
using UnityEngine;
using ZenvaLor.Interface;

public class EventTimerData : Record<EventTimerData.EventUnit>
{
	public EventTimerData()
		: base("Event_timer_rec", true)
	{
		this.QueryData();
	}

	/// <summary>
	/// Column 0 holds the type and column 1 holds the 64-bit end point.
	/// </summary>
	protected override void ReadItemData(int row, EventTimerData.EventUnit item, IGameObj record)
	{
		record.QueryRecordInt(this.m_recordName, row, 0, ref item.type);
		record.QueryRecordInt64(this.m_recordName, row, 1, ref item.eventEndPoint);
	}

	/// <summary>
	/// Returns the first row whose type matches. On any miss, point is set to 0 and the result is
	/// false, so callers must check the result before using point.
	/// </summary>
	public bool GetEventPoint(EventTimerData.EventTimerTypes type, ref long point)
	{
		if (this.m_data == null || this.m_data.Count == 0)
		{
			point = 0L;
			return false;
		}
		for (int i = this.m_data.Count, j = 0; j < i; j++)
		{
			if (this.m_data[j].type == (int)type)
			{
				point = this.m_data[j].eventEndPoint;
				return true;
			}
		}
		point = 0L;
		return false;
	}

	public class EventUnit
	{
		public int type;

		public long eventEndPoint;
	}

	public enum EventTimerTypes
	{
		EVENT_RESTORE_HP_SKILL_LEVEL = 1,
		/// <summary>
		/// Implicitly 2, one past the last real type.
		/// </summary>
		EVENT_TYPES_TOTAL
	}
}
