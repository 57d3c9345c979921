/// <summary>
/// Serializable per-pet model-change record; ConfigCompare matches records on mPetId alone.
/// </summary>
[System.Serializable]
public class PetChangeModelInfo : IConfigCompare
{
    public string mPetId;
    public int mModelIdx;
    public int mStarNums;
    public int mNeedConsum;
    public float mModelScale;
    public string mPosOffset;
    public string tKey;
    public bool ConfigCompare(object obj)
    {
        PetChangeModelInfo compare = obj as PetChangeModelInfo;
        // mModelIdx and mStarNums are not compared, so every model row of one pet matches the
        // others.
        if (compare != null && compare.mPetId.Equals(mPetId))
        {
            return true;
        }
        return false;
    }
}
