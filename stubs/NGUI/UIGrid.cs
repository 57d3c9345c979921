// Stand-in for the game's UIGrid: NGUI's grid (see NGUIGrid) with the game's data-bound mode.
// StartCustom takes the grid's first child that has a UIGridItem (else its first child) as the
// row template and hides it; each data object then gets a row cloned from the template, in data
// order and in the grid's cells, and the bound callback draws the row from its data. A touch on a
// row selects it (SelectItem), a touch on a part of a row goes to fnonClickSubItem and
// fnonPressSubItem. Rows that are not needed are hidden and reused in their order (row i is drawn
// again on the row that was row i); a row taken out keeps its data until it is given new data.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : NGUIGrid
{
    public delegate void OnUpdateDataRow(UIGridItem item);
    /// <summary>
    /// index: the row; select: a selection change (else only its highlight is meant); active: the
    /// row became (true) or stopped being (false) the selected one.
    /// </summary>
    public delegate void OnSelectEvent(int index, bool active, bool select);
    public delegate void OnClickSubItem(UIGridItem item, GameObject subItem);
    public delegate void OnPressSubItem(UIGridItem item, GameObject subItem, bool isDown);

    [System.NonSerialized] public List<object> mDataSource = new List<object>();
    [System.NonSerialized] public Dictionary<object, Transform> mDataToTrans = new Dictionary<object, Transform>();
    /// <summary>The selected row; -1 when none.</summary>
    [System.NonSerialized] public int miSelectIndex = -1;

    public OnSelectEvent SelectItem;
    public OnClickSubItem fnonClickSubItem;
    public OnPressSubItem fnonPressSubItem;

    OnUpdateDataRow mUpdateRow;
    GameObject mTemplate;
    bool mCustom;
    readonly List<UIGridItem> mItems = new List<UIGridItem>();
    readonly List<UIGridItem> mSpare = new List<UIGridItem>();

    /// <summary>The callback that draws a row from its data.</summary>
    public void BindCustomCallBack(OnUpdateDataRow callback) { mUpdateRow = callback; }

    /// <summary>Starts the data-bound mode; the data and rows the grid holds stay as they were
    /// drawn, and are not drawn again (callers add data before or after, and clear it with
    /// ClearCustomGrid).</summary>
    public void StartCustom()
    {
        FindTemplate();
    }

    void FindTemplate()
    {
        mCustom = true;
        if (mTemplate != null) return;
        Transform t = transform;
        for (int i = 0; i < t.childCount && mTemplate == null; ++i)
            if (t.GetChild(i).GetComponent<UIGridItem>() != null) mTemplate = t.GetChild(i).gameObject;
        if (mTemplate == null && t.childCount > 0) mTemplate = t.GetChild(0).gameObject;
        if (mTemplate != null) mTemplate.SetActive(false);
    }

    UIGridItem NewRow()
    {
        UIGridItem item;
        if (mSpare.Count > 0)
        {
            item = mSpare[mSpare.Count - 1];
            mSpare.RemoveAt(mSpare.Count - 1);
        }
        else
        {
            if (mTemplate == null) return null;
            GameObject go = NGUITools.AddChild(gameObject, mTemplate);
            item = go.GetComponent<UIGridItem>();
            if (item == null) item = go.AddComponent<UIGridItem>();
            // Each touchable part of the row reports to the grid.
            int part = 0;
            foreach (Collider col in go.GetComponentsInChildren<Collider>(true))
            {
                if (col.gameObject == go) continue;
                UIGridSubItem sub = col.GetComponent<UIGridSubItem>();
                if (sub == null) { sub = col.gameObject.AddComponent<UIGridSubItem>(); sub.mIndex = part; }
                ++part;
            }
        }
        item.mGrid = this;
        item.gameObject.SetActive(true);
        return item;
    }

    // The row keeps its data until it is reused.
    void Recycle(UIGridItem item)
    {
        if (item == null) return;
        item.mIndex = -1;
        item.gameObject.SetActive(false);
        mSpare.Add(item);
    }

    /// <summary>Gives row i its data and index and draws it.</summary>
    void Bind(int i)
    {
        UIGridItem item = mItems[i];
        if (item == null) return;
        object data = mDataSource[i];
        item.oData = data;
        item.mIndex = i;
        item.name = i.ToString();
        if (data != null) mDataToTrans[data] = item.transform;
        if (mUpdateRow != null) mUpdateRow(item);
    }

    /// <summary>Lays the rows out in data order.</summary>
    public override void Reposition()
    {
        if (!mCustom) { base.Reposition(); return; }
        for (int i = 0; i < mItems.Count; ++i)
            if (mItems[i] != null) Place(mItems[i].transform, i);
        if (onReposition != null) onReposition();
    }

    /// <summary>Adds one data object and its row.</summary>
    public void AddCustomData(object data)
    {
        if (!mCustom) FindTemplate();
        mDataSource.Add(data);
        mItems.Add(NewRow());
        Bind(mItems.Count - 1);
        Reposition();
    }

    /// <summary>Makes the list the grid's data and draws its rows (as UpdateCustomDataList).</summary>
    public void AddCustomDataList(List<object> list) { UpdateCustomDataList(list); }

    /// <summary>Makes one row for each data object and draws them all again.</summary>
    public void UpdateCustomView()
    {
        if (!mCustom) FindTemplate();
        while (mItems.Count < mDataSource.Count) mItems.Add(NewRow());
        while (mItems.Count > mDataSource.Count)
        {
            Recycle(mItems[mItems.Count - 1]);
            mItems.RemoveAt(mItems.Count - 1);
        }
        mDataToTrans.Clear();
        for (int i = 0; i < mItems.Count; ++i) Bind(i);
        if (miSelectIndex >= mDataSource.Count) miSelectIndex = -1;
        Reposition();
    }

    /// <summary>Replaces the data with the list and draws the rows again; the selected index stays if it still exists.</summary>
    public void UpdateCustomDataList(List<object> list)
    {
        mDataSource = list != null ? new List<object>(list) : new List<object>();
        UpdateCustomView();
    }

    public void UpdateCustomDataListAll(List<object> list) { UpdateCustomDataList(list); }

    public void UpdateCustomDataListEx(List<object> list) { UpdateCustomDataList(list); }

    public void UpdateCustomDataListExForStrengthen(List<object> list) { UpdateCustomDataList(list); }

    /// <summary>Draws the row of this data object again.</summary>
    public void UpdateCustomData(object data)
    {
        int i = mDataSource.IndexOf(data);
        if (i >= 0 && i < mItems.Count) Bind(i);
    }

    /// <summary>Takes out the data object and its row; the rows after it move up.</summary>
    public void DeleteCustomData(object data)
    {
        int i = mDataSource.IndexOf(data);
        if (i < 0) return;
        mDataSource.RemoveAt(i);
        if (data != null) mDataToTrans.Remove(data);
        if (i < mItems.Count)
        {
            Recycle(mItems[i]);
            mItems.RemoveAt(i);
        }
        for (int j = i; j < mItems.Count; ++j)
            if (mItems[j] != null) { mItems[j].mIndex = j; mItems[j].name = j.ToString(); }
        if (miSelectIndex == i) miSelectIndex = -1;
        else if (miSelectIndex > i) --miSelectIndex;
        Reposition();
    }

    /// <summary>Takes out all data and rows; nothing is selected.</summary>
    public void ClearCustomGrid()
    {
        miSelectIndex = -1;
        mDataSource.Clear();
        mDataToTrans.Clear();
        // Last row first, so that NewRow takes them back in their order.
        for (int i = mItems.Count - 1; i >= 0; --i) Recycle(mItems[i]);
        mItems.Clear();
    }

    public void ClearCustomData() { ClearCustomGrid(); }

    public object GetCustomDataItem(int index)
    {
        return index >= 0 && index < mDataSource.Count ? mDataSource[index] : null;
    }

    public UIGridItem GetCustomGridItem(int index)
    {
        return index >= 0 && index < mItems.Count ? mItems[index] : null;
    }

    public Transform GetCustomTransItem(int index)
    {
        UIGridItem item = GetCustomGridItem(index);
        return item != null ? item.transform : null;
    }

    public UIGridItem GetItemByData(object data) { return GetCustomGridItem(mDataSource.IndexOf(data)); }

    /// <summary>Whether the data object has a row that is shown.</summary>
    public bool IsContainNowShow(object data)
    {
        Transform t;
        return data != null && mDataToTrans.TryGetValue(data, out t) && t != null && t.gameObject.activeInHierarchy;
    }

    /// <summary>The data of the rows that are shown.</summary>
    public List<object> GetActiveItems()
    {
        var list = new List<object>();
        for (int i = 0; i < mItems.Count && i < mDataSource.Count; ++i)
            if (mItems[i] != null && mItems[i].gameObject.activeInHierarchy) list.Add(mDataSource[i]);
        return list;
    }

    public object GetSelected() { return GetCustomDataItem(miSelectIndex); }

    /// <summary>The object of the row at index, or null.</summary>
    public GameObject GetSelected(int index) { Transform t = GetCustomTransItem(index); return t != null ? t.gameObject : null; }

    public UIGridItem GetSelectedGridItem() { return GetCustomGridItem(miSelectIndex); }

    public int GetSelectedIndex() { return miSelectIndex; }

    public Transform GetSelectedItem() { return GetCustomTransItem(miSelectIndex); }

    /// <summary>
    /// Selects a row: SelectItem hears (old row, false, true) for the row selected before, then
    /// (index, true, true). An index out of range does nothing.
    /// </summary>
    public void SetSelect(int index)
    {
        if (index < 0 || index >= mDataSource.Count) return;
        int old = miSelectIndex;
        miSelectIndex = index;
        if (SelectItem == null) return;
        if (old >= 0 && old != index && old < mDataSource.Count) SelectItem(old, false, true);
        SelectItem(index, true, true);
    }

    public void SetSelect(object data) { SetSelect(mDataSource.IndexOf(data)); }

    /// <summary>
    /// Scrolls the grid's scroll view so row showIndex comes to the top left of the view (as far as
    /// the content allows), then selects row selectIndex unless it is negative.
    /// </summary>
    public void ScrollToPostion(int showIndex, int selectIndex)
    {
        UIGridItem item = GetCustomGridItem(showIndex);
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (item != null && sv != null && sv.panel != null)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(sv.transform, item.transform);
            Vector4 clip = sv.panel.finalClipRegion;
            Vector3 offset = Vector3.zero;
            if (sv.movement != UIScrollView.Movement.Vertical) offset.x = (clip.x - clip.z * 0.5f) - b.min.x;
            if (sv.movement != UIScrollView.Movement.Horizontal) offset.y = (clip.y + clip.w * 0.5f) - b.max.y;
            sv.MoveRelative(offset);
            sv.UpdatePosition();
        }
        if (selectIndex >= 0) SetSelect(selectIndex);
    }

    internal void OnItemClick(UIGridItem item)
    {
        int i = mItems.IndexOf(item);
        if (i >= 0) SetSelect(i);
    }

    internal void OnSubItemClick(UIGridItem item, GameObject subItem)
    {
        if (fnonClickSubItem != null) fnonClickSubItem(item, subItem);
    }

    internal void OnSubItemPress(UIGridItem item, GameObject subItem, bool isDown)
    {
        if (fnonPressSubItem != null) fnonPressSubItem(item, subItem, isDown);
    }
}
