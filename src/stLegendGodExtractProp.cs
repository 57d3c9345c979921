/*
 * Plain data holder for one legend-god extract property: image names, level, feed resource,
 * package add and max values, prop name, word and index text, plus a selection flag.
 */
using SysUtils;
using UnityEngine;

public class stLegendGodExtractProp
{
    public string strExtractImg = string.Empty;
    public string strExtractLeftImg = string.Empty;
    public string strExtractRightImg = string.Empty;
    public int nLevel;
    public string strFeedImg = string.Empty;
    public int nFeedRes = -1;
    public float fAddPackageValue;
    public float fMaxPackageValue;
    public string strPropName = string.Empty;
    public string strExtractPropWord = string.Empty;
    public string strPropIndex = string.Empty;
    public bool isSelect;
}
