using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tabs, the objects directly below this one in child order (tab1, tab2, ...), one of
/// them shown as active. Clicking a tab activates it and raises touchEvent with its index; Active
/// only moves the highlight.
/// </summary>
public class SingleSelectionButton : MonoBehaviour
{
    public delegate void CallLoadAsset(string strFileName, AssetCallBack callback, VarStore store = null);

    /// <summary>
    /// Set at start like the other loaders' (GameEntry); the tabs here use the art already on the
    /// layout.
    /// </summary>
    public static CallLoadAsset monLoadAsset = null;

    public TouchEvent touchEvent;

    private List<GameObject> mTabs = new List<GameObject>();
    private int mActiveIndex = -1;

    public static void SetLoadAssetCall(CallLoadAsset call)
    {
        monLoadAsset = call;
    }

    /// <summary>
    /// Collects the tabs. With names, there is one tab a name, copies of the first tab added as
    /// needed and the rest hidden, each showing its name. bActiveFirst shows the first tab active.
    /// </summary>
    public void Init(bool bActiveFirst = false, string[] names = null)
    {
        mTabs.Clear();
        Transform trans = transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            mTabs.Add(trans.GetChild(i).gameObject);
        }

        if (names != null && mTabs.Count > 0)
        {
            GameObject template = mTabs[0];
            for (int i = mTabs.Count; i < names.Length; i++)
            {
                GameObject tab = NGUITools.AddChild(gameObject, template);
                tab.name = "tab" + (i + 1);
                mTabs.Add(tab);
            }
            for (int i = 0; i < mTabs.Count; i++)
            {
                bool used = i < names.Length;
                mTabs[i].SetActive(used);
                UILabel label = used ? mTabs[i].GetComponentInChildren<UILabel>(true) : null;
                if (label != null && names[i] != null)
                {
                    label.text = names[i];
                }
            }
            UIGrid grid = GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        for (int i = 0; i < mTabs.Count; i++)
        {
            UIEventListener.Get(mTabs[i]).onClick = OnTabClick;
        }

        mActiveIndex = -1;
        Active(bActiveFirst ? 0 : -1);
    }

    /// <summary>
    /// Shows tab index active and the others not; -1 or an index outside the tabs shows none.
    /// </summary>
    public void Active(int index)
    {
        mActiveIndex = index >= 0 && index < mTabs.Count ? index : -1;
        for (int i = 0; i < mTabs.Count; i++)
        {
            UIButton button = mTabs[i].GetComponent<UIButton>();
            if (button != null)
            {
                button.SetState(i == mActiveIndex ? UIButtonColor.State.Pressed : UIButtonColor.State.Normal, true);
            }
        }
    }

    private void OnTabClick(GameObject go)
    {
        int index = mTabs.IndexOf(go);
        if (index < 0)
        {
            return;
        }
        Active(index);
        if (touchEvent != null)
        {
            touchEvent(index, go);
        }
    }
}
