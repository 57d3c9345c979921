/// <summary>
/// Slot of a pet among the three of a WanLing group (index into the pet id and pet info arrays).
/// </summary>
public enum PetOrder
{
    FIRST_PET_ORDER = 0,
    SECOND_PET_ORDER = 1,
    THIRD_PET_ORDER = 2,
}
