/// <summary>
/// Two radial ordering modes: Radial180 is 0 and Radial360 is 1.
/// </summary>
public enum OrderMode
{
	Radial180,
	Radial360
}
