/// <summary>
/// Sub-messages of the pet treasure hunt that the server sends (slot 2).
/// </summary>
public enum PetTreasureHuntToClientSubMsg
{
    PET_TREASURE_SC_HUNT = 1,
    PET_TREASURE_SC_SHOW_DETAILS = 2,
    PET_TREASURE_SC_SHOW_GAIN = 3,
    PET_TREASURE_SC_DEPUTY_SHOW_GAIN = 4,
    PET_TREASURE_SC_NEW_UNEARTH = 5,
    PET_TREASURE_SC_LANDING = 6,
    PET_TREASURE_SC_LANDING_REMOVE = 7,
    PET_TREASURE_SC_SHOW_WORK_PET = 8,
}
