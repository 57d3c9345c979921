/// <summary>
/// Requests of the pet treasure hunt (CLIENT_CUSTOMMSG_PET_TREASURE_HUNT) that have a name; the
/// views send the others as numbers (1 give up, 2 dig with a pet, 4 call a pet back, 6 land a
/// pet on a site, 8 ask a site). 7 asks the site list again, as a dig that succeeded does.
/// </summary>
public enum PieceCode
{
    PieceCode_HUNT = 3,
    PieceCode_QUERY_INFO = 5,
    PieceCode_GET_PLOTTING_LIST = 7,
}
