/// <summary>
/// A type that implements this runs one parameterless cross-map path search.
/// </summary>
internal interface ITryCrossFindRoad
{
	void TryCrossFindRoad();
}
