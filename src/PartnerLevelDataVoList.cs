
public class PartnerLevelDataVoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CharacterPartnerLevelData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CharacterPartnerLevelData[0];
    }
}
