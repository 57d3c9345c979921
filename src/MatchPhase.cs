/// <summary>
/// None=0 is the default, and SIGNUP and ENTERING follow it in order.
/// </summary>
public enum MatchPhase
{
	None,
	SIGNUP,
	ENTERING
}
