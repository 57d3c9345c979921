namespace ZenvaLor
{
    /// <summary>
    /// What a property or record message is about: a scene object (by its id; the null id is
    /// the scene itself), a view, or an item in a view.
    /// </summary>
    public enum NetTarget
    {
        SceneObj = 0,
        View = 1,
        ViewObj = 2,
    }
}
