using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its children out in a column (or a row), each as tall (wide) as its widgets, at least a
/// cell: chat lines of one, two or more rows of text stack without gaps. InitDone turns true after
/// the first layout, which waits for Start.
/// </summary>
public class ChatGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Vertical;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>
    /// Children spring to their places instead of jumping.
    /// </summary>
    public bool animateSmoothly = false;
    /// <summary>
    /// Children in name order rather than child order.
    /// </summary>
    public bool sorted = false;
    public bool hideInactive = true;

    private bool mInitDone = false;

    public bool InitDone
    {
        get { return mInitDone; }
    }

    /// <summary>
    /// Orders chat lines by time, oldest first; a missing line sorts before any.
    /// </summary>
    public static int CompareChatInfoTime(ChatInfo a, ChatInfo b)
    {
        if (a == null)
        {
            return b == null ? 0 : -1;
        }
        if (b == null)
        {
            return 1;
        }
        return a.time.CompareTo(b.time);
    }

    void Start()
    {
        Reposition();
        mInitDone = true;
    }

    public void Reposition()
    {
        Transform trans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        if (sorted)
        {
            list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }

        float offset = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            Transform child = list[i];
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(child);
            Vector3 pos = child.localPosition;
            float size;
            if (arrangement == Arrangement.Vertical)
            {
                pos.y = -offset;
                size = Mathf.Max(cellHeight, bounds.size.y);
            }
            else
            {
                pos.x = offset;
                size = Mathf.Max(cellWidth, bounds.size.x);
            }
            offset += size;

            if (animateSmoothly && Application.isPlaying)
            {
                SpringPosition.Begin(child.gameObject, pos, 15f);
            }
            else
            {
                child.localPosition = pos;
            }
        }
    }
}
