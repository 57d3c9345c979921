/// <summary>
/// Callbacks for view lifecycle and content, keyed by view_id: view creation with a capacity,
/// deletion, property counts, object add/remove at an index, and per-object property changes by
/// name.
/// </summary>
public interface IDataView
{
	void on_create_view(int view_id, int capacity);
	void on_delete_view(int view_id);
	void on_view_property(int view_id, int count);
	void on_view_add(int view_id, int obj_index);
	void on_view_remove(int view_id, int obj_index);
	void on_view_object_property(int view_id, int obj_index, int count);
	void on_view_object_property_change(int view_id, int obj_index, string name);
}
