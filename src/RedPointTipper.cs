/*
 * Base for red-dot tippers. It holds the ShowRed flag and an optional switch delegate that the
 * ShowRed setter calls with each new value, so subclasses only assign ShowRed and the delegate
 * updates the UI. It also routes view and record notifications to handler objects registered by
 * key. View events go to the dataViewActors entry whose int key equals args[0], and record events
 * to the recordActors entry whose name equals args[0]. RedPointDataView and RedPointRecord are the
 * do-nothing handler bases that subclasses override.
 */
using System;
using System.Collections.Generic;

public class RedPointTipper
{
    protected Dictionary<int, RedPointDataView> dataViewActors;
    protected Dictionary<string, RedPointRecord> recordActors;

    /// <summary>
    /// Backing field; assigning it directly bypasses the switch.
    /// </summary>
    protected bool showRed;

    public delegate void RedPointSwitch(bool flag);

    /// <summary>
    /// Subclasses assign this in Initialize; until then ShowRed values are stored but not shown.
    /// </summary>
    public RedPointSwitch mRedPointSwitch;

    public RedPointTipper()
    {
        dataViewActors = new Dictionary<int, RedPointDataView>();
        recordActors = new Dictionary<string, RedPointRecord>();

        showRed = false;
    }

    public bool ShowRed
    {
        get
        {
            return showRed;
        }
        set
        {
            // The switch fires on every assignment, even when the value is unchanged, so handlers
            // push the same state again.
            showRed = value;
            if (mRedPointSwitch != null)
            {
                mRedPointSwitch(showRed);
            }
        }
    }

    /// <summary>
    /// Does nothing by default; subclasses override it to remove their subscriptions.
    /// </summary>
    public virtual void OnClean()
    { 
    
    }

    public void on_view_add(params object[] args)
    {
        if (dataViewActors == null || dataViewActors.Count == 0)
        {
            return;
        }

        if (args == null || args.Length < 1)
        {
            return;
        }


        // Scans all keys, but at most one can match because dictionary keys are unique. The cast
        // throws InvalidCastException if args[0] is not a boxed int.
        foreach (int key in dataViewActors.Keys)
        {
            if (key.Equals((int)args[0]))
            {
                // The whole args array, key included, is passed on, so handlers find the key at
                // args[0].
                dataViewActors[key].on_view_add(args);
            }
        }
    }

    public void on_view_remove(params object[] args)
    {
        if (dataViewActors == null || dataViewActors.Count == 0)
        {
            return;
        }

        if (args == null || args.Length < 1)
        {
            return;
        }

        foreach (int key in dataViewActors.Keys)
        {
            if (key.Equals((int)args[0]))
            {
                dataViewActors[key].on_view_remove(args);
            }
        }
    }

    public void on_view_object_property_change(params object[] args)
    {
        if (dataViewActors == null || dataViewActors.Count == 0)
        {
            return;
        }

        if (args == null || args.Length < 1)
        {
            return;
        }

        foreach (int key in dataViewActors.Keys)
        {
            if (key.Equals((int)args[0]))
            {
                dataViewActors[key].on_view_object_property_change(args);
            }
        }
    }

    public void on_record_single_grid(params object[] args)
    {
        if (recordActors == null || recordActors.Count == 0)
        {
            return;
        }

        if (args == null || args.Length < 1)
        {
            return;
        }
        // args[0] must be a string or null, since a cast from any other type throws; a null name
        // matches no key.
        foreach (string key in recordActors.Keys)
        {
            if (key.Equals((string)args[0]))
            {
                recordActors[key].on_record_single_grid(args);
            }
        }
    }

    public void on_record_add_row(params object[] args)
    {
        if (recordActors == null || recordActors.Count == 0)
        {
            return;
        }

        if (args == null || args.Length < 1)
        {
            return;
        }

        foreach (string key in recordActors.Keys)
        {
            if (key.Equals((string)args[0]))
            {
                recordActors[key].on_record_add_row(args);
            }
        }
    }

    public void on_record_remove_row(params object[] args)
    {
        if (recordActors == null || recordActors.Count == 0)
        {
            return;
        }

        if (args == null || args.Length < 1)
        {
            return;
        }

        foreach (string key in recordActors.Keys)
        {
            if (key.Equals((string)args[0]))
            {
                recordActors[key].on_record_remove_row(args);
            }
        }
    }
}


public class RedPointDataView
{
    /// <summary>
    /// The owning tipper, through which subclasses can set ShowRed.
    /// </summary>
    protected RedPointTipper redPointTipper;

    public RedPointDataView(RedPointTipper rpt)
    {
        redPointTipper = rpt;
    }

    public virtual void on_view_add(params object[] args)
    {

    }

    public virtual void on_view_remove(params object[] args)
    {

    }

    public virtual void on_view_object_property_change(params object[] args)
    {

    }
}

public class RedPointRecord
{
    protected RedPointTipper redPointTipper;

    public RedPointRecord(RedPointTipper rpt)
    {
        redPointTipper = rpt;
    }
    public virtual void on_record_single_grid(params object[] args)
    {

    }

    public virtual void on_record_add_row(params object[] args)
    {

    }

    public virtual void on_record_remove_row(params object[] args)
    {

    }
}
