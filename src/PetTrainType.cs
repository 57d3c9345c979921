/// <summary>
/// The argument PetTrainPanel is shown with: 0 a pet of PetPanel, 1 a pet of WanLingPetViewPanel.
/// </summary>
public enum PetTrainType
{
    TYPE_1 = 0,
    TYPE_2 = 1,
}
