using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The labels that follow a scene point over the UI (model name tags, buff timers), known by their
/// uid. PlayerHeadControl's update moves each shown one onto the screen point of its 3D position.
/// </summary>
public class HeadManager
{
    static Dictionary<string, BaseHead> mHeads = new Dictionary<string, BaseHead>();

    // A head with the same uid is destroyed and replaced.
    public static void Add(BaseHead head)
    {
        if (head == null)
        {
            return;
        }
        Remove(head.uid);
        mHeads[head.uid] = head;
    }

    public static bool Contains(string uid)
    {
        return uid != null && mHeads.ContainsKey(uid);
    }

    public static BaseHead GetHeadName(string uid)
    {
        BaseHead head = null;
        if (uid != null)
        {
            mHeads.TryGetValue(uid, out head);
        }
        return head;
    }

    public static void Remove(string uid)
    {
        BaseHead head = GetHeadName(uid);
        if (head != null)
        {
            mHeads.Remove(uid);
            head.Destroy();
        }
    }

    public static void Update(ref Camera mainCamera, ref Camera guiCamera)
    {
        if (mainCamera == null || guiCamera == null)
        {
            return;
        }
        foreach (BaseHead head in mHeads.Values)
        {
            if (!head.active)
            {
                continue;
            }
            Vector3 pos = guiCamera.ScreenToWorldPoint(mainCamera.WorldToScreenPoint(head.postion3D));
            pos.z = 0;
            head.postion2D = pos;
        }
    }
}
