namespace ZenvaLor
{
    /// <summary>
    /// Kinds of view item, numbered as the views that hold them (see PetTool).
    /// </summary>
    public enum GameObjectType
    {
        GAMEOBJECT_TYPE_PET = 12,
        GAMEOBJECT_TYPE_SKILL = 14,
    }
}
