namespace ZenvaLor
{
    /// <summary>
    /// View ids of the server's containers (see PetTool).
    /// </summary>
    public enum ViewKind
    {
        Pet = 12,
        PetSkill = 14,
    }
}
