/// <summary>
/// Serializable skill display record; ConfigCompare matches on skillID, and a null or
/// non-PetSkillInfo argument gives false.
/// </summary>
[System.Serializable]
public class PetSkillInfo : IConfigCompare
{
	public string skillID;

	public string skillName;

	public string icon;

	public bool ConfigCompare(object obj)
	{
		PetSkillInfo petSkillInfo = obj as PetSkillInfo;
		if (petSkillInfo == null)
		{
			return false;
		}
		return petSkillInfo.skillID.Equals(skillID);
	}
}
