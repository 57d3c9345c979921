/*
 * Plain data holder for one award entry; every string field except value starts as an empty
 * string.
 */
using UnityEngine;

public class LocalAwardData
{
	public int id;
	public string value;
	public string desc = string.Empty;
	
	public string strCopper = string.Empty;
	public string strSilver = string.Empty;
	public string itemList = string.Empty;
	public string effectList =string.Empty;
	public int levelSection;
	public string exp = string.Empty;
}
