/*
 * Holds the player's currency balances read from the "capital_rec" record, one MoneyDataUnit per
 * row with a currency type flag and an amount. ReadItemData fills a unit from columns 1 and 2 of a
 * row, and the constructor calls QueryData before any property can be read. Each balance property
 * scans m_data for the first unit whose flag matches its CapitalType and returns that amount, or 0
 * when none matches. GetMoneyValueByType maps a type number onto those properties.
 * IsNeedMoneyValueByItemId uses it to check whether a balance covers a cost, choosing the currency
 * from substrings of an item id.
 */
using UnityEngine;
using System;

public class MoneyData : Record<MoneyData.MoneyDataUnit>
{
	/// <summary>
	/// Values match the flag column of the record. 7 has no member, so GetMoneyValueByType returns
	/// 0 for it.
	/// </summary>
	public enum CapitalType
	{
		CAPITAL_COPPER = 0,
		CAPITAL_SILVER = 1,
		CAPITAL_SMELT = 2,

		CAPITAL_PUBLIC_OFFICE = 3,
		CAPITAL_BATTLE_SOUL = 4,
		CAPITAL_HONOR = 5,
		CAPITAL_BLACK_SHOP = 6,

		CAPITAL_BLOOD_SOUL = 8,
		CAPITAL_ROSE = 9,
		CAPITAL_ONEONONE = 10,
		LEGENG_GOD_EXTRACT = 11,
        CAPITAL_ORE = 12,
        CapitalInscriptionValue = 13,
	}
	/// <summary>
	/// One record row. m_flag holds a CapitalType number; its starting value of -1 matches no type,
	/// so no balance property picks up a unit that was never read.
	/// </summary>
	public class MoneyDataUnit
	{
		public int m_flag = -1;
		private long m_curValue = 0;
		private long m_perValue = 0;
		/// <summary>
		/// Each write first moves the old amount into m_perValue, so ChangeValue reports the
		/// difference from the previous write. On a new unit, writing 100 gives ChangeValue 100
		/// (from 0), and then writing 150 gives 50.
		/// </summary>
		public long DataValue
		{
			get { return m_curValue; }
			set
			{
				this.m_perValue = m_curValue;
				this.m_curValue = value;
			}
		}

		public long ChangeValue
		{
			get { return this.m_curValue - this.m_perValue; }
		}
	}

	/// <summary>
	/// Binds to the record named "capital_rec" and calls QueryData during construction, so no
	/// separate load call is needed before reading balances.
	/// </summary>
	public MoneyData():base("capital_rec", true)
	{
		QueryData();
	}

	/// <summary>
	/// Returns the amount of the first unit flagged CAPITAL_COPPER. A null or empty list, or no
	/// matching unit, gives 0. If two units share a flag, the later one is never read because the
	/// loop breaks on the first match. The other balance properties repeat this scan with their own
	/// type.
	/// </summary>
	public long MGold
	{
		get 
		{
			if (this.m_data == null || this.m_data.Count == 0)
			{
				return 0;
			}
			int count = this.m_data.Count;
            long mGold = 0;
			for (int i = 0; i < count; i++)
			{
                if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_COPPER)
				{
                    mGold = this.m_data[i].DataValue;
					break;
				}
			}
            return mGold;
		}
	}

    public long MIngot
	{
        get
        {
            if (this.m_data == null || this.m_data.Count == 0)
            {
                return 0;
            }
            int count = this.m_data.Count;
            long m_Ingot = 0;
            for (int i = 0; i < count; i++)
            {
                if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_SILVER)
                {
                    m_Ingot = this.m_data[i].DataValue;
                    break;
                }
            }
            return m_Ingot;
        }
	}

    public long MRose
    {
        get
        {
            if (this.m_data == null || this.m_data.Count == 0)
            {
                return 0;
            }
            int count = this.m_data.Count;
            long mRose = 0;
            for (int i = 0; i < count; i++)
            {
                if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_ROSE)
                {
                    mRose = this.m_data[i].DataValue;
                    break;
                }
            }
            return mRose;
        }
    }

    /// <summary>
    /// Reads the CAPITAL_ONEONONE balance. IsNeedMoneyValueByItemId reaches it for item ids
    /// containing "CapitalDouShen".
    /// </summary>
    public long MLong
    {
        get
        {
            if (this.m_data == null || this.m_data.Count == 0)
            {
                return 0;
            }
            int count = this.m_data.Count;
            long mRose = 0;
            for (int i = 0; i < count; i++)
            {
                if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_ONEONONE)
                {
                    mRose = this.m_data[i].DataValue;
                    break;
                }
            }
            return mRose;
        }
    }

    /// <summary>
    /// Reads the CapitalInscriptionValue balance (type 13).
    /// </summary>
    public long MSoulCrystal
    {
        get
        {
            if (this.m_data == null || this.m_data.Count == 0)
            {
                return 0;
            }
            int count = this.m_data.Count;
            long mSoulCrystal = 0;
            for (int i = 0; i < count; i++)
            {
                if (this.m_data[i].m_flag == (int)CapitalType.CapitalInscriptionValue)
                {
                    mSoulCrystal = this.m_data[i].DataValue;
                    break;
                }
            }
            return mSoulCrystal;
        }
    }

    public long MOre
    {
        get
        {
            if (this.m_data == null || this.m_data.Count == 0)
            {
                return 0;
            }
            int count = this.m_data.Count;
            long mOre = 0;
            for (int i = 0; i < count; i++)
            {
                if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_ORE)
                {
                    mOre = this.m_data[i].DataValue;
                    break;
                }
            }
            return mOre;
        }
    }

	public long MSmelt
	{
		get 
		{
			if (this.m_data == null ||this.m_data.Count == 0)
			{
				return 0;
			}
			int count = this.m_data.Count;
			long mSmelt = 0;
			for (int i = 0; i < count; i++)
			{
				if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_SMELT)
				{
					mSmelt = this.m_data[i].DataValue;
					break;
				}
			}
			return mSmelt;
		}
	}

    public long MLegendGodExtractValue
    {
        get 
        {
            if (this.m_data == null ||this.m_data.Count == 0)
			{
				return 0;
			}
			int count = this.m_data.Count;
			long mLegendGodExtractValue = 0;
			for (int i = 0; i < count; i++)
			{
				if (this.m_data[i].m_flag == (int)CapitalType.LEGENG_GOD_EXTRACT)
				{
					mLegendGodExtractValue = this.m_data[i].DataValue;
					break;
				}
			}
			return mLegendGodExtractValue;
        }
    }

    public long MBloodSoul
    {
        get
        {
            if (this.m_data == null || this.m_data.Count == 0)
            {
                return 0;
            }
            int count = this.m_data.Count;
            long mBloodSoul = 0;
            for (int i = 0; i < count; i++)
            {
                if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_BLOOD_SOUL)
                {
                    mBloodSoul = this.m_data[i].DataValue;
                    break;
                }
            }
            return mBloodSoul;
        }
    }

    public long MArmyContrib
    {
        get
        {
            if (this.m_data == null || this.m_data.Count == 0)
            {
                return 0;
            }
            int count = this.m_data.Count;
            long mArmyContrib = 0;
            for (int i = 0; i < count; i++)
            {
                if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_PUBLIC_OFFICE)
                {
                    mArmyContrib = this.m_data[i].DataValue;
                    break;
                }
            }
            return mArmyContrib;
        }
    }

	public long battleSoul
	{
		get 
		{
			if (this.m_data == null ||this.m_data.Count == 0)
			{
				return 0;
			}
			int count = this.m_data.Count;
			long mBattleSoul = 0;
			for (int i = 0; i < count; i++)
			{
				if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_BATTLE_SOUL)
				{
					mBattleSoul = this.m_data[i].DataValue;
					break;
				}
			}
			return mBattleSoul;
		}
	}

	/// <summary>
	/// Dispatches a raw type number to the matching balance property, so each call does its own
	/// linear scan of m_data. Numbers without a case, such as 7 or a negative value, fall through
	/// and return 0.
	/// </summary>
	public long GetMoneyValueByType(int capitalType)
	{
		long mCount = 0;
		switch(capitalType)
		{
			case (int)CapitalType.CAPITAL_COPPER:
				mCount = MGold;
				break;
			case (int)CapitalType.CAPITAL_SILVER:
				mCount = MIngot;
				break;
			case (int)CapitalType.CAPITAL_SMELT:
				mCount = MSmelt;
				break;
			case (int)CapitalType.CAPITAL_PUBLIC_OFFICE:
				mCount = MArmyContrib;
				break;
			case (int)CapitalType.CAPITAL_BATTLE_SOUL:
				mCount = battleSoul;
				break;
			case (int)CapitalType.CAPITAL_HONOR:
				mCount = honor;
				break;
			case(int)CapitalType.CAPITAL_BLACK_SHOP:
				mCount = black;
				break;
            case (int)CapitalType.CAPITAL_BLOOD_SOUL:
                mCount = MBloodSoul;
                break;
            case (int)CapitalType.CAPITAL_ROSE:
                mCount = MRose;
                break;
            case (int)CapitalType.CAPITAL_ONEONONE:
                mCount = MLong;
                break;
            case (int)CapitalType.LEGENG_GOD_EXTRACT:
                mCount = MLegendGodExtractValue;
                break;
            case (int)CapitalType.CAPITAL_ORE:
                mCount = MOre;
                break;
            case (int)CapitalType.CapitalInscriptionValue:
                mCount = MSoulCrystal;
                break;
		}
		return mCount;

	}

    /// <summary>
    /// Returns 0 when the balance chosen by the item id is smaller than money, and 1 otherwise.
    /// Branches are tried in order and the first substring found decides, so an id containing both
    /// "CapitalCopper" and "CapitalSilver" is checked against copper only. With 80 copper, an id
    /// containing "CapitalCopper" gives 0 for money 100 and 1 for money 80.
    /// </summary>
    public int IsNeedMoneyValueByItemId(string itemId, long money)
    {
        long have = 0;
		if (itemId.Contains("CapitalCopper"))
		{
			have = GetMoneyValueByType((int)CapitalType.CAPITAL_COPPER);
			if (money > have)
			{
				return 0;
			}
		}
		else if (itemId.Contains("CapitalSilver"))
		{
			have = GetMoneyValueByType((int)CapitalType.CAPITAL_SILVER);
			if (money > have)
			{
				return 0;
			}
		}
		else if (itemId.Contains("CapitalSmelt"))
		{
			have = GetMoneyValueByType((int)CapitalType.CAPITAL_SMELT);
			if (money > have)
			{
				return 0;
			}
		}
		else if (itemId.Contains("CapitalGuild"))
		{
			
		}
		else if (itemId.Contains("CapitalPublicOffice"))
		{
			have = GetMoneyValueByType((int)CapitalType.CAPITAL_PUBLIC_OFFICE);
			if (money > have)
			{
				return 0;
			}
		}
		else if (itemId.Contains("CapitalBattleSoul"))
		{
			have = GetMoneyValueByType((int)CapitalType.CAPITAL_BATTLE_SOUL);
			if (money > have)
			{
				return 0;
			}
		}
		
		else if (itemId.Contains("BlackMarket"))
		{
			// Ids containing "BlackMarket" are checked against the CAPITAL_BLACK_SHOP balance
			// returned by black.
			have = GetMoneyValueByType((int)CapitalType.CAPITAL_BLACK_SHOP);
			if (money > have)
			{
				return 0;
			}
		}
        else if (itemId.Contains("CapitalBloodSoul"))
        {
            have = GetMoneyValueByType((int)CapitalType.CAPITAL_BLOOD_SOUL);
            if (money > have)
            {
                return 0;
            }
        }
        else if (itemId.Contains("CapitalRose"))
        {
            have = GetMoneyValueByType((int)CapitalType.CAPITAL_ROSE);
            if (money > have)
            {
                return 0;
            }
        }
        else if (itemId.Contains("CapitalDouShen"))
        {
            have = GetMoneyValueByType((int)CapitalType.CAPITAL_ONEONONE);
            if (money > have)
            {
                return 0;
            }
        }
        // Also reached for the empty "CapitalGuild" branch and for ids matching no substring.
        // Honor, ore, inscription and god-extract currencies have no branch here, so they always
        // return 1.
        return 1;
    }


	/// <summary>
	/// Reads CAPITAL_HONOR. GetMoneyValueByType reaches it, but IsNeedMoneyValueByItemId has no
	/// branch for it.
	/// </summary>
	public long honor
	{
		get 
		{
			if (this.m_data == null || this.m_data.Count == 0)
			{
				return 0;
			}
			int count = this.m_data.Count;
			long mHonor = 0;
			for (int i = 0; i < count; i++)
			{
				if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_HONOR)
				{
					mHonor = this.m_data[i].DataValue;
					break;
				}
			}
			return mHonor;
		}
	}
	
	public long black
	{
		get 
		{
			if (this.m_data == null || this.m_data.Count == 0)
			{
				return 0;
			}
			int count = this.m_data.Count;
			long mBlack = 0;
			for (int i = 0; i < count; i++)
			{
				if (this.m_data[i].m_flag == (int)CapitalType.CAPITAL_BLACK_SHOP)
				{
					mBlack = this.m_data[i].DataValue;
					break;
				}
			}
			return mBlack;
		}
	}
	
	
	/// <summary>
	/// Fills one unit from a record row: column 1 is read as an int into m_flag and column 2 as a
	/// 64-bit amount. Writing DataValue here also shifts the unit's previous amount into
	/// m_perValue, so ChangeValue compares against the value held before this read.
	/// </summary>
	protected override void ReadItemData(int row, MoneyData.MoneyDataUnit item, ZenvaLor.Interface.IGameObj record)
	{
		record.QueryRecordInt(m_recordName, row, 1, ref item.m_flag);

		SysUtils.Var data = record.QueryRecord(m_recordName, row, 2);
		item.DataValue = data.GetInt64();
		
	}
}
