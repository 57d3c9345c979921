/// <summary>
/// Plain holder pairing an integer type with float min and max bounds.
/// </summary>
internal class RefineRangeFactor
{
	public int type;

	public float min;

	public float max;
}
