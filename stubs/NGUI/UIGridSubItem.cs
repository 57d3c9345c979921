// The game's grid sub-item (a class of the game built on NGUI, not NGUI's): a touchable part of a
// UIGridItem row. A touch on it goes to the grid's fnonClickSubItem and fnonPressSubItem.
using UnityEngine;

public class UIGridSubItem : MonoBehaviour
{
    /// <summary>Which part of the row this is.</summary>
    public int mIndex = 0;

    UIGridItem Row()
    {
        return transform.parent != null ? NGUITools.FindInParents<UIGridItem>(transform.parent) : null;
    }

    void OnClick()
    {
        UIGridItem row = Row();
        if (row != null && row.mGrid != null) row.mGrid.OnSubItemClick(row, gameObject);
    }

    void OnPress(bool isDown)
    {
        UIGridItem row = Row();
        if (row != null && row.mGrid != null) row.mGrid.OnSubItemPress(row, gameObject, isDown);
    }
}
