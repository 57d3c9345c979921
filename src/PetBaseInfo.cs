/// <summary>
/// Serializable pet config record; ConfigCompare treats records as matching when they share a
/// petID.
/// </summary>
[System.Serializable]
public class PetBaseInfo : IConfigCompare
{
    public string petID;

    public string petName;

    public int petType;
    public string activeItem;
    public int activeNum;
    public int activeVipLevel;

    public int maxStarLevel;

    public int maxStepLevel;

    public string[] skillArray;

    public int deadCD;

    public int clearDCD;

    public string npcID;

    public int uiMusic;

    public bool ConfigCompare(object obj)
    {
        PetBaseInfo other = obj as PetBaseInfo;
        // If the other record's petID is null or empty, the result is false, even when this
        // record's petID is also empty.
        return other != null && !string.IsNullOrEmpty(other.petID) && other.petID.Equals(petID);
    }
}
