using System.Collections.Generic;

/// <summary>
/// The rows of the continuous pay table (ResourceDefine.XMLPATH_PLANCTNPAY).
/// </summary>
public class CtnpayDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CtnpayDataVo[] list;

    /// <summary>
    /// The first-character height offsets of the day; null when the day has no row.
    /// </summary>
    public List<float> GetHightOffset(int day)
    {
        if (list == null)
        {
            return null;
        }
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].Day == day)
            {
                List<float> offsets = new List<float>();
                if (!string.IsNullOrEmpty(list[i].HightOffset))
                {
                    string[] values = list[i].HightOffset.Split(',');
                    for (int j = 0; j < values.Length; j++)
                    {
                        offsets.Add(UtilTools.FloatParse(values[j], 0f));
                    }
                }
                return offsets;
            }
        }
        return null;
    }

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CtnpayDataVo[0];
    }
}
