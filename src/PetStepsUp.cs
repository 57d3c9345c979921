/// <summary>
/// Serializable step-up row for a pet, with its cost and the pet level it requires.
/// </summary>
[System.Serializable]
public class PetStepsUp : IConfigCompare
{
	public string petID;

	public int stepLevel;

	public int needPetLevel;

	public int maxSL;

	public string consumeItem;

	public int consumeItemN;

	public string thisAP;

	public string masterAP;

	public string fightPackage;

	public bool ConfigCompare(object obj)
	{
		PetStepsUp petStepsUp = obj as PetStepsUp;
		if (petStepsUp == null)
		{
			return false;
		}
		// Only petID is compared; stepLevel is ignored, so every step row of one pet matches.
		return petStepsUp.petID.Equals(petID);
	}
}
