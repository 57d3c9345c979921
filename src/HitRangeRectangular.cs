/// <summary>
/// A value type holding a float distance plus integer width and height.
/// </summary>
public struct HitRangeRectangular
{
	public float fDistance;
	public int iWidth;
	public int iHeight;
}
