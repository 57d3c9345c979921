/// <summary>
/// Pet states valued 0 to 5 by position, with NotInFight as the default.
/// </summary>
public enum PetFightState
{
	NotInFight,
	InFight,
	Exploring,
	Queuing,
	Claiming,
	Cool
}
