/// <summary>
/// PK modes valued 0 to 3 by position, with PEACE as the default.
/// </summary>
public enum PKMode
{
	PEACE,
	PK,
	DEFEND,
	HIJACK
}
