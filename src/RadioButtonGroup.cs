using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buttons directly below this object, of which one at a time is selected: the selected one
/// shows its pressed look. Clicking a button or setting SelectedIndex selects it and raises
/// GroupChangeEvent with the button.
/// </summary>
public class RadioButtonGroup : MonoBehaviour
{
    public delegate void RadioButtonDelagate(GameObject button);

    public RadioButtonDelagate GroupChangeEvent;

    /// <summary>
    /// The buttons in child order, filled by Init.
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
        list.Clear();
        Transform trans = transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            UIButton button = trans.GetChild(i).GetComponent<UIButton>();
            if (button != null)
            {
                list.Add(button);
                UIEventListener.Get(button.gameObject).onClick = OnButtonClick;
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
