
public class CharacterappearanceDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CharacterappearanceDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CharacterappearanceDataVo[0];
    }
}
