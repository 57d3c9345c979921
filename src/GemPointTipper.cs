/*
 * Registers a view handler under container key 10 and a record handler under the table name
 * "EquStrengthenRec" in the base tipper's dispatch tables, so the base on_view_* and
 * on_record_single_grid calls route matching events to them.
 */
using ZenvaLor.Interface;


public class GemPointTipper : RedPointTipper
{
    public GemPointTipper()
    {
        // Keys must match args[0] of the base dispatch calls: an int for view events, a string for
        // record events.
        dataViewActors[10] = new GemView(this);
        recordActors["EquStrengthenRec"] = new GemRecord(this);
    }

    class GemView : RedPointDataView
    {
        public GemView(RedPointTipper rpt)
            : base(rpt)
        {

        }

        public override void on_view_add(params object[] args)
        {
            
        }

        public override void on_view_remove(params object[] args)
        {
            
        }

        public override void on_view_object_property_change(params object[] args)
        {
            
        }
    }

    class GemRecord : RedPointRecord
    {
        public GemRecord(RedPointTipper rpt)
            : base(rpt)
        {

        }

        public override void on_record_single_grid(params object[] args)
        {

        }
    }
}
