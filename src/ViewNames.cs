/// <summary>
/// View names (IView's name, GUIManager's key) of the pet explore views.
/// </summary>
public class ViewNames
{
    public const string PetExploreMain = "PetExploreMain";
    public const string PetExploreResult = "PetExploreResult";
}
