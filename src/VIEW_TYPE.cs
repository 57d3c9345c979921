/// <summary>
/// The views the 1v1 battleground panel watches: the player's pets and the legend gods.
/// </summary>
public enum VIEW_TYPE
{
    PET_ME = PetTool.PET_VIEW_ID,                       //宠物
    LEGEND_GOD = LegendGodTool.VIEWPORT_LEGEND_GOD_BOX, //传奇神灵
}
