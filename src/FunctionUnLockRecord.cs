/*
 * Reads the "guild_finish_rec" record as one int per row and reports whether a value is among
 * them; CheckOpenFunction uses this for guide unlocks.
 */
using System;
using UnityEngine;
using ZenvaLor.Interface;

public class FunctionUnLockRecord : Record<FunctionUnLockRecord.FuctionData>
{
	public FunctionUnLockRecord()
		: base("guild_finish_rec", true)
	{
		this.QueryData();
	}

	protected override void ReadItemData(int row, FunctionUnLockRecord.FuctionData item, IGameObj record)
	{
		record.QueryRecordInt(this.m_recordName, row, 0, ref item.value);
	}

	/// <summary>
	/// Linear scan; null data gives false.
	/// </summary>
	public bool Contains(int guide)
	{
		if (this.m_data == null)
		{
			return false;
		}
		for (int i = this.m_data.Count, j = 0; j < i; j++)
		{
			if (this.m_data[j].value == guide)
			{
				return true;
			}
		}
		return false;
	}

	public class FuctionData
	{
		public int value;
	}
}
