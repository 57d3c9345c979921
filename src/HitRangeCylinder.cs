/// <summary>
/// A value type holding distance, float min/max radii and an integer angle.
/// </summary>
public struct HitRangeCylinder
{
	public float fDistance;
	public float iMaxRadius;
	public float iMinRadius;
	public int iAngle;
}
