/// <summary>
/// Serializable level-up cost row, keyed by pet and level.
/// </summary>
[System.Serializable]
public class PetLevelUp : IConfigCompare
{
	public string petID;

	public int level;

	public string consumeItem;

	public int consumeItemN;

	public string thisAP;

	public string addPackage;

	public float upRelifeRate;

	public bool ConfigCompare(object obj)
	{
		PetLevelUp petLevelUp = obj as PetLevelUp;
		// Both keys must agree: for one pet, the rows for level 3 and level 4 do not match.
		return petLevelUp != null && petLevelUp.petID.Equals(petID) && petLevelUp.level == level;
	}
}
