namespace ZenvaLor.Interface
{
    /// <summary>
    /// An item held in a view (a container such as the bag), known by its index in that view.
    /// </summary>
    public interface IGameViewObj : IGameObj
    {
        int GetViewIdent();
    }
}
