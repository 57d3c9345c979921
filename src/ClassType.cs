/// <summary>
/// View (container) ids as view callbacks get them: the pets are view 12, as PetTrainPanel
/// registers it.
/// </summary>
public enum ClassType
{
    class_pet = 12,
}
