/*
 * Groups a job and a suit ID with a suit config list that starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SoulStoneSuitCfg
{
    public int nJob;
    public string strSuitId = string.Empty;
    public List<SoulStoneSuitConfig> dicExSuit = new List<SoulStoneSuitConfig>();
}
