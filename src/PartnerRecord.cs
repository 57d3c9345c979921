/// <summary>
/// Turns each row of the "partner_rec" record into a PartnerMemData and offers linear lookups over
/// the loaded rows by uid or by name. The constructor names the record for the base class and then
/// calls QueryData. ReadItemData fills one item from one row, reading columns in a fixed order.
/// Each lookup scans Data from the start and stops at the first match, so when two rows share a uid
/// or name, the earlier row wins. An empty or missing Data gives false or null.
/// </summary>
public class PartnerRecord : Record<PartnerRecord.PartnerMemData>
{
    public class PartnerMemData
    {
        public string uid;
        public string name;
        public int level;
        public int nation;
        public int job;
        public int sex;
        public int battleAbility;
        public string guildName;
        public int online;
        public int cohesion;
        public int presented;
        public int ispresented;
    }
    public PartnerRecord()
        : base("partner_rec", true)
    {
        QueryData();
    }

    protected override void ReadItemData(int row, PartnerRecord.PartnerMemData item, ZenvaLor.Interface.IGameObj record)
    {
        // Columns are read by position, so the order of these calls must match the record's column
        // layout: 0 uid, 1 name, 2 level, and so on up to 11 ispresented. Inserting a call shifts
        // every later field onto the wrong column.
        int index = 0;
        record.QueryRecordString(m_recordName, row, index++, ref item.uid);
        // Name and guildName are read with the wide-string query, while uid uses the plain string
        // query.
        record.QueryRecordStringW(m_recordName, row, index++, ref item.name);
        record.QueryRecordInt(m_recordName, row, index++, ref item.level);
        record.QueryRecordInt(m_recordName, row, index++, ref item.nation);
        record.QueryRecordInt(m_recordName, row, index++, ref item.job);
        record.QueryRecordInt(m_recordName, row, index++, ref item.sex);
        record.QueryRecordInt(m_recordName, row, index++, ref item.battleAbility);
        record.QueryRecordStringW(m_recordName, row, index++, ref item.guildName);
        record.QueryRecordInt(m_recordName, row, index++, ref item.online);
        record.QueryRecordInt(m_recordName, row, index++, ref item.cohesion);
        record.QueryRecordInt(m_recordName, row, index++, ref item.presented);
        record.QueryRecordInt(m_recordName, row, index++, ref item.ispresented);
    }

    /// <summary>
    /// Matching is case-sensitive and exact, and a null uid matches nothing.
    /// </summary>
    public bool ContainsPartnerByUid(string uid)
    {
        if (Data == null || Data.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < Data.Count; ++i)
        {
            if (Data[i].uid.Equals(uid))
            {
                return true;
            }
        }

        return false;
    }

    public bool ContainsPartnerByName(string name)
    {
        if (Data == null || Data.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < Data.Count; ++i)
        {
            if (Data[i].name.Equals(name))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike ContainsPartnerByName, this rejects a null or empty name up front and returns null
    /// for it.
    /// </summary>
    public PartnerRecord.PartnerMemData GetMemDataByName(string name)
    {
        if (Data == null || Data.Count == 0)
        {
            return null;
        }
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        for (int i = 0; i < Data.Count; ++i)
        {
            if (Data[i].name.Equals(name))
            {
                // Returns the stored instance itself, so a caller that edits it changes the loaded
                // data.
                return Data[i];
            }
        }

        return null;
    }

    public PartnerRecord.PartnerMemData GetMemDataByUid(string uid)
    {
        if (Data == null || Data.Count == 0)
        {
            return null;
        }
        if (string.IsNullOrEmpty(uid))
        {
            return null;
        }
        for (int i = 0; i < Data.Count; ++i)
        {
            if (Data[i].uid.Equals(uid))
            {
                return Data[i];
            }
        }

        return null;
    }
}
