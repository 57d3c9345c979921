/// <summary>
/// Holds a slot position, strengthen level and experience; Clone copies these three ints into a new
/// instance.
/// </summary>
public class RuneRecordItem
{
	public int pos;

	public int strenLevel;

	public int exp;

	public RuneRecordItem()
	{
		pos = 0;
		strenLevel = 0;
		exp = 0;
	}

	
	public RuneRecordItem(int iPos, int iStrenLvl, int iExp)
	{
		pos = iPos;
		strenLevel = iStrenLvl;
		exp = iExp;
	}

	
	public RuneRecordItem Clone()
	{
		return new RuneRecordItem(pos, strenLevel, exp);
	}
}
