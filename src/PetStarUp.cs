/// <summary>
/// Serializable star-up row for a pet. It holds two consumption items, references to a model, a
/// picture and a head picture, and position, rotation and scale values for several display
/// placements. A parallel red-prefixed set of costs, model and transforms sits beside the plain
/// set. ConfigCompare matches on petID only, so starLevel does not tell rows apart.
/// </summary>
[System.Serializable]
public class PetStarUp : IConfigCompare
{
	public string petID;

	public int starLevel;

	public string consumeItem;

	public int consumeItemN;

	public string consumeItem2;

	public int consumeItemN2;

	public string model;

	public string picModel;

	public string headPic;

	public string masterAP;

	public float starFightRadio;

	public float starAddRadio;

	public float posX;

	public float posY;

	public float posZ;

	public float rotate;

	public float scale;

	public float insidePosX;

	public float insidePosY;

	public float insidePosZ;

	public float insideScale;

	public float modelScale;

	/// <summary>
	/// The red-prefixed fields from here on mirror the plain cost, model and transform fields
	/// above.
	/// </summary>
	public string redconsumeItem;

	public int redconsumeItemN;

	public string redconsumeItem2;

	public int redconsumeItemN2;

	public string redmodel;

	public float redmasterWorkRedRatio;

	public string redmasterWorkRedAP;

	public int redAddAbility;

	public float redposX;

	public float redposY;

	public float redposZ;

	public float redrotate;

	public float redscale;

	public float redinsidePosX;

	public float redinsidePosY;

	public float redinsidePosZ;

	public float redinsideScale;

	public float redinsiderotate;

	public float redmodelScale;

	public float leftposX;

	public float leftposY;

	public float leftposZ;

	public float leftrotate;

	public float leftscale;

	public float rightPosX;

	public float rightPosY;

	public float rightPosZ;

	public float rightScale;

	public float rightrotate;

	public bool ConfigCompare(object obj)
	{
		PetStarUp petStarUp = obj as PetStarUp;
		if (petStarUp == null)
		{
			return false;
		}
		// starLevel is not compared, unlike PetLevelUp, which compares its level as well.
		return petStarUp.petID.Equals(petID);
	}
}
