using System;
using System.Collections.Generic;

/// <summary>
/// Hands the receiver's view events (bags and other containers the server mirrors) to the
/// IDataView listeners registered for that view id, in the order they registered; a listener
/// that throws is logged and the others still run.
/// </summary>
public class ViewSystem
{
    static Dictionary<int, List<IDataView>> mCallbacks = new Dictionary<int, List<IDataView>>();

    public static void RegistViewCallback(int view_id, IDataView callback)
    {
        if (callback == null)
        {
            return;
        }
        List<IDataView> list;
        if (!mCallbacks.TryGetValue(view_id, out list))
        {
            list = new List<IDataView>();
            mCallbacks.Add(view_id, list);
        }
        if (!list.Contains(callback))
        {
            list.Add(callback);
        }
    }

    public static void UnRegistViewCallback(int view_id, IDataView callback)
    {
        List<IDataView> list;
        if (mCallbacks.TryGetValue(view_id, out list))
        {
            list.Remove(callback);
            if (list.Count == 0)
            {
                mCallbacks.Remove(view_id);
            }
        }
    }

    public static void on_create_view(int view_id, int capacity)
    {
        Each(view_id, v => v.on_create_view(view_id, capacity));
    }

    public static void on_delete_view(int view_id)
    {
        Each(view_id, v => v.on_delete_view(view_id));
    }

    public static void on_view_property(int view_id, int count)
    {
        Each(view_id, v => v.on_view_property(view_id, count));
    }

    public static void on_view_add(int view_id, int obj_index)
    {
        Each(view_id, v => v.on_view_add(view_id, obj_index));
    }

    public static void on_view_remove(int view_id, int obj_index)
    {
        Each(view_id, v => v.on_view_remove(view_id, obj_index));
    }

    public static void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        Each(view_id, v => v.on_view_object_property_change(view_id, obj_index, name));
    }

    static void Each(int view_id, Action<IDataView> call)
    {
        List<IDataView> list;
        if (!mCallbacks.TryGetValue(view_id, out list))
        {
            return;
        }
        // A listener may unregister itself while being called, so the list is copied first.
        IDataView[] listeners = list.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            try
            {
                call(listeners[i]);
            }
            catch (Exception e)
            {
                LogSystem.LogError("ViewSystem ", view_id, ": ", e.ToString());
            }
        }
    }
}
