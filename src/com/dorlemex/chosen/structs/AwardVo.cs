using System;
using System.Collections.Generic;

namespace com.dorlemex.chosen.structs
{
    /// <summary>
    /// One award of the award tables: experience, capitals ("CapitalCopper:100,CapitalSilver:5",
    /// amounts of a repeated capital add up) and items (ItemList, as the table writes it).
    /// </summary>
    [Serializable]
    public class AwardVo
    {
        public string ID = string.Empty;
        // 经验
        public int Exp;
        // 货币：货币ID、数量
        public Dictionary<string, int> CapitalValues = new Dictionary<string, int>();
        // 物品
        public string ItemList = string.Empty;

        public void SetCapitalValue(string value)
        {
            SetCapitalValue(UtilTools.FormatKeyNumberDot2(value));
        }

        public void SetCapitalValue(Dictionary<string, int> values)
        {
            CapitalValues = values != null ? values : new Dictionary<string, int>();
        }

        /// <summary>
        /// The award's entries (UtilTools.AwardVoToList); with value, experience and capitals first.
        /// </summary>
        public List<AwardItem> ToList(bool value)
        {
            return UtilTools.AwardVoToList(this, value);
        }
    }
}
