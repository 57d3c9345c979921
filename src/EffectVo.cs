/*
 * Parses one effect entry from a "type,startTime,playTime,id" string and formats its fields back
 * into text.
 */
using System;

[Serializable]
public class EffectVo
{
	public int type;
	public float startTime;
	public float playTime;
	public string id = string.Empty;
	
	public EffectVo(string str)
	{
		if (!string.IsNullOrEmpty(str))
		{
			string[] temp = str.Split(',');
			// Any other field count keeps every default: "1,0.5,2" leaves type at 0 and id empty.
			if (temp.Length != 4)
			{
				return;
			}
			id = temp[3];
			type = AssetFileUtils.IntParse(temp[0], 0);
			startTime = AssetFileUtils.FloatParse(temp[1], 0f);
			playTime = AssetFileUtils.FloatParse(temp[2], 0f);
		}
	}

	public override string ToString()
	{
		return AssetFileUtils.StringBuilder(new object[]{"type : ", type , " startTime : ", startTime, " playTime : ", playTime ," id : " , id});
	}
}
