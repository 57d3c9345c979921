using System;

/// <summary>
/// One day of the continuous pay plan (ctnpay table): the height offsets of its first characters,
/// comma separated.
/// </summary>
[Serializable]
public class CtnpayDataVo
{
    public int Day;

    public string HightOffset;
}
