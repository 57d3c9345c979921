using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buttons its layout names, else those directly below this object, of which one at a time
/// is selected: the selected one shows its pressed look. Clicking a button or setting
/// SelectedIndex selects it and raises GroupChangeEvent with the button.
/// </summary>
public class RadioButtonGroup : MonoBehaviour
{
    public delegate void RadioButtonDelagate(GameObject button);

    public RadioButtonDelagate GroupChangeEvent;

    /// <summary>
    /// The buttons in order: as the layout gives them, else filled by Init in child order.
    /// </summary>
    public List<UIButton> list = new List<UIButton>();

    private int mSelectedIndex = -1;

    /// <summary>
    /// -1 while none is selected. Setting an index outside the list changes nothing.
    /// </summary>
    public int SelectedIndex
    {
        get { return mSelectedIndex; }
        set
        {
            if (value < 0 || value >= list.Count)
            {
                return;
            }
            Select(value);
        }
    }

    public void Init()
    {
        // A layout may name its buttons (ShopUIPanel's sit deeper, in buttongroup/Planel/Table);
        // else they are the buttons directly below.
        if (list.Count == 0)
        {
            Transform trans = transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                UIButton button = trans.GetChild(i).GetComponent<UIButton>();
                if (button != null)
                {
                    list.Add(button);
                }
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                UIEventListener.Get(list[i].gameObject).onClick = OnButtonClick;
            }
        }
        Reset();
    }

    /// <summary>
    /// No button selected.
    /// </summary>
    public void Reset()
    {
        mSelectedIndex = -1;
        ShowSelected();
    }

    private void OnButtonClick(GameObject go)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].gameObject == go)
            {
                Select(i);
                return;
            }
        }
    }

    private void Select(int index)
    {
        mSelectedIndex = index;
        ShowSelected();
        if (GroupChangeEvent != null)
        {
            GroupChangeEvent(list[index].gameObject);
        }
    }

    private void ShowSelected()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].SetState(i == mSelectedIndex ? UIButtonColor.State.Pressed : UIButtonColor.State.Normal, true);
            }
        }
    }
}
