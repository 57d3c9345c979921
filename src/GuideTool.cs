/*
 * Locates UI elements for guide overlays, turns their bounds into points and rectangles in the
 * local space of a root view, and builds a mask mesh with holes over such rectangles. Each lookup
 * finds its target in one of two ways: by view name and child path through GUIManager and
 * IView.GetChild, or by item id through GetPackItem, which returns a cell of the CharacterPanel
 * view's pack grid. A BoxCollider on the target or its children takes priority, and the target's
 * own UIWidget is the fallback; positions are converted into root.UIprefab's space and corrected
 * for the widget's pivot. A target that cannot be found yields GuideManager's NULL sentinel
 * vectors instead of an exception; one overload returns a fixed rectangle instead. Rect3D stores
 * four corners and a center, Vector4ToRect3D builds one from a bottom-left-plus-size Vector4, and
 * GenerateColliderMask cuts one or two Rect3D holes out of a sprite-sized quad.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideTool
{
	/// <summary>
	/// Returns (centerX, centerY, width, height) of the element at path inside the named view,
	/// expressed in root.UIprefab's local space. The view and the root can differ, so the position
	/// is always converted into the root's space.
	/// </summary>
	public static Vector4 GetCenterV4(string IViewName, string path, IView root)
	{
		// Stays GuideManager.Vector4NULL when the view, the child or both components are missing,
		// and also when the widget's pivot matches none of the cases below; callers compare
		// against that sentinel.
		Vector4 result = GuideManager.Vector4NULL;
		IView view = GUIManager.GetView(IViewName);
		if (view == null)
		{
			return result;
		}
		// path is resolved relative to the view's prefab, not the root's.
		GameObject child = IView.GetChild(path, view.UIprefab);
		if (child == null)
		{
			return result;
		}
		// The collider can sit on the child itself or on any descendant, and it wins over a widget
		// on the child.
		BoxCollider boxCollider = child.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			// The collider's transform position is moved into root space, then collider.center is
			// added directly as an offset. The collider's size is used as the width and height.
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			result = new Vector4(colliderPos.x + boxCollider.center.x, colliderPos.y + boxCollider.center.y, boxCollider.size.x, boxCollider.size.y);
			return result;
		}
		// Only the child itself is checked for a widget, not its descendants.
		UIWidget widget = IView.GetChild(path, view.UIprefab).GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			// NGUI widgets are positioned at their pivot, so the center is reached by stepping
			// half the size away from the pivot. For example, with a TopLeft pivot at (100,200)
			// and a size of 80x40, the center is (140,180). width and height are ints, so an odd
			// width of 81 adds only 40.
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
				result = new Vector4(widgetPos.x + widget.width / 2, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Top:
				result = new Vector4(widgetPos.x, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.TopRight:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Left:
				result = new Vector4(widgetPos.x + widget.width / 2, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Center:
				result = new Vector4(widgetPos.x, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Right:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomLeft:
				result = new Vector4(widgetPos.x + widget.width / 2, widgetPos.y + widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Bottom:
				result = new Vector4(widgetPos.x, widgetPos.y + widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomRight:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y + widget.height / 2, widget.width, widget.height);
				break;
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Same result shape as the path overload, but the target is the pack-grid cell of the first
	/// inventory item with this id, found by GetPackItem.
	/// </summary>
	public static Vector4 GetCenterV4(string id, IView root)
	{
		Vector4 result = GuideManager.Vector4NULL;
		GameObject packItem = GuideTool.GetPackItem(id);
		if (packItem == null)
		{
			return result;
		}
		// As in the path overload, a collider anywhere under the cell is preferred over the cell's
		// own widget.
		BoxCollider boxCollider = packItem.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			result = new Vector4(colliderPos.x + boxCollider.center.x, colliderPos.y + boxCollider.center.y, boxCollider.size.x, boxCollider.size.y);
			return result;
		}
		// Unlike the collider search, only the cell object itself is checked for a UIWidget.
		UIWidget widget = packItem.GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
				result = new Vector4(widgetPos.x + widget.width / 2, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Top:
				result = new Vector4(widgetPos.x, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.TopRight:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Left:
				result = new Vector4(widgetPos.x + widget.width / 2, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Center:
				result = new Vector4(widgetPos.x, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Right:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomLeft:
				result = new Vector4(widgetPos.x + widget.width / 2, widgetPos.y + widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Bottom:
				result = new Vector4(widgetPos.x, widgetPos.y + widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomRight:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y + widget.height / 2, widget.width, widget.height);
				break;
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Returns (left, bottom, width, height) in root space: the bottom-left corner rather than the
	/// center. This is the shape that Rect3D.Vector4ToRect3D expects.
	/// </summary>
	public static Vector4 GetLeftDownV4(string IViewName, string path, IView root)
	{
		Vector4 result = GuideManager.Vector4NULL;
		IView view = GUIManager.GetView(IViewName);
		if (view == null)
		{
			return result;
		}
		GameObject child = IView.GetChild(path, view.UIprefab);
		if (child == null)
		{
			return result;
		}
		BoxCollider boxCollider = child.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			// Bottom-left is the collider center minus half its size. For a collider at (0,0) with
			// center (0,0) and size (100,60), this gives (-50,-30,100,60).
			result = new Vector4(colliderPos.x - boxCollider.size.x / 2f + boxCollider.center.x, colliderPos.y - boxCollider.size.y / 2f + boxCollider.center.y, boxCollider.size.x, boxCollider.size.y);
			return result;
		}
		UIWidget widget = IView.GetChild(path, view.UIprefab).GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			// The pivot tells how far the widget's position lies from its bottom-left corner. For
			// a TopRight pivot at (200,100) with size 80x40, the result is (120,60,80,40). A
			// Center pivot subtracts half of each size using integer division.
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
				result = new Vector4(widgetPos.x, widgetPos.y - widget.height, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Top:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y - widget.height, widget.width, widget.height);
				break;
			case UIWidget.Pivot.TopRight:
				result = new Vector4(widgetPos.x - widget.width, widgetPos.y - widget.height, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Left:
				result = new Vector4(widgetPos.x, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Center:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Right:
				result = new Vector4(widgetPos.x - widget.width, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomLeft:
				result = new Vector4(widgetPos.x, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Bottom:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomRight:
				result = new Vector4(widgetPos.x - widget.width, widgetPos.y, widget.width, widget.height);
				break;
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Bottom-left rectangle for a pack-grid item, following the same collider-then-widget rules as
	/// the path overload.
	/// </summary>
	public static Vector4 GetLeftDownV4(string id, IView root)
	{
		// Unlike the other lookups, the fallback here is a fixed rectangle rather than
		// GuideManager.Vector4NULL. A missing item therefore produces this rectangle, and callers
		// cannot detect the miss by comparing with the sentinel.
		Vector4 result = new Vector4(66f, 110f, 96f, 96f);
		GameObject packItem = GuideTool.GetPackItem(id);
		if (packItem == null)
		{
			return result;
		}
		BoxCollider boxCollider = packItem.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			result = new Vector4(colliderPos.x - boxCollider.size.x / 2f + boxCollider.center.x, colliderPos.y - boxCollider.size.y / 2f + boxCollider.center.y, boxCollider.size.x, boxCollider.size.y);
			return result;
		}
		UIWidget widget = packItem.GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
				result = new Vector4(widgetPos.x, widgetPos.y - widget.height, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Top:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y - widget.height, widget.width, widget.height);
				break;
			case UIWidget.Pivot.TopRight:
				result = new Vector4(widgetPos.x - widget.width, widgetPos.y - widget.height, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Left:
				result = new Vector4(widgetPos.x, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Center:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Right:
				result = new Vector4(widgetPos.x - widget.width, widgetPos.y - widget.height / 2, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomLeft:
				result = new Vector4(widgetPos.x, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.Bottom:
				result = new Vector4(widgetPos.x - widget.width / 2, widgetPos.y, widget.width, widget.height);
				break;
			case UIWidget.Pivot.BottomRight:
				result = new Vector4(widgetPos.x - widget.width, widgetPos.y, widget.width, widget.height);
				break;
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Returns only the center point in root space, with z forced to 0. The pivot math matches
	/// GetCenterV4, but there is no size.
	/// </summary>
	public static Vector3 GetV3(string IViewName, string path, IView root)
	{
		Vector3 result = GuideManager.Vector3NULL;
		IView view = GUIManager.GetView(IViewName);
		if (view == null)
		{
			return result;
		}
		GameObject child = IView.GetChild(path, view.UIprefab);
		if (child == null)
		{
			return result;
		}
		BoxCollider boxCollider = child.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			Vector3 center = Vector3.zero;
			center.x = colliderPos.x + boxCollider.center.x;
			center.y = colliderPos.y + boxCollider.center.y;
			// z is zeroed so the point lies flat on the root's plane, whatever depth the collider
			// has.
			center.z = 0f;
			result = center;
			return result;
		}
		UIWidget widget = IView.GetChild(path, view.UIprefab).GetComponent<UIWidget>();
		if (widget != null)
		{
			// Each pivot case builds the center the same way as in GetCenterV4. For a Bottom pivot
			// at (50,10) on an 80x40 widget, the center is (50,30,0).
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Top:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.TopRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Left:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Center:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Right:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Bottom:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Center point of a pack-grid item, resolved through GetPackItem. It returns
	/// GuideManager.Vector3NULL when the item or both components are missing.
	/// </summary>
	public static Vector3 GetV3(string id, IView root)
	{
		Vector3 result = GuideManager.Vector3NULL;
		GameObject packItem = GuideTool.GetPackItem(id);
		if (packItem == null)
		{
			return result;
		}
		BoxCollider boxCollider = packItem.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			Vector3 center = Vector3.zero;
			center.x = colliderPos.x + boxCollider.center.x;
			center.y = colliderPos.y + boxCollider.center.y;
			center.z = 0f;
			result = center;
			return result;
		}
		UIWidget widget = packItem.GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Top:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.TopRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Left:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Center:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Right:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Bottom:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Maps an item id to its slot object in the CharacterPanel's pack grid. It returns null if any
	/// link in the chain is missing: an empty id, no item with that id in the package, no view
	/// registered under "CharacterPanel", a view of another type, or a missing grid or cell.
	/// </summary>
	public static GameObject GetPackItem(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}
		// Only the first item with this id is used, so when several stacks share the id, the guide
		// always points at that first one.
		PackItemInfo firstItemByItemId = PackageDataManager.Instance.GetFirstItemByItemId(id);
		if (firstItemByItemId == null)
		{
			return null;
		}
		// The panel must already be known to GUIManager. A closed or never-created panel yields
		// null rather than opening it.
		IView view = GUIManager.GetView("CharacterPanel");
		if (view == null)
		{
			return null;
		}
		global::CharacterPanel characterPanel = view as global::CharacterPanel;
		if (characterPanel == null)
		{
			return null;
		}
		UIGrid packGrid = characterPanel.PackGrid;
		if (packGrid == null)
		{
			return null;
		}
		// The item's index is treated as 1-based and the grid's slot as 0-based: an item with
		// index 3 maps to grid slot 2.
		GameObject selected = packGrid.GetSelected(firstItemByItemId.index - 1);
		if (selected == null)
		{
			return null;
		}
		return selected;
	}

	/// <summary>
	/// Returns the element's center in root space, shifted by an amount that depends on dir and on
	/// the element's size. Any dir value not tested below leaves the plain center.
	/// </summary>
	public static Vector3 GetV3(string IViewName, string path, IView root, GuideData.GuideDirection dir)
	{
		Vector3 result = GuideManager.Vector3NULL;
		IView view = GUIManager.GetView(IViewName);
		if (view == null)
		{
			return result;
		}
		GameObject child = IView.GetChild(path, view.UIprefab);
		if (child == null)
		{
			return result;
		}
		BoxCollider boxCollider = child.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			Vector3 point = Vector3.zero;
			point.x = colliderPos.x + boxCollider.center.x;
			point.y = colliderPos.y + boxCollider.center.y;
			point.z = 0f;
			result = point;
			// Offsets are fractions of the collider size. For a size of 100x60, LeftBotton adds
			// (+25,+30), LeftTop adds (+25,-30), RightBotton adds (-25,+30), RightTop adds
			// (-25,-30), Left adds (-50,0) and Right adds (+50,0).
			if (dir == GuideData.GuideDirection.LeftBotton)
			{
				point.x = boxCollider.size.x * 0.25f;
				point.y = boxCollider.size.y * 0.5f;
				// point is reused as the offset here; result already holds its earlier value.
				result += point;
			}
			else if (dir == GuideData.GuideDirection.LeftTop)
			{
				point.x = boxCollider.size.x * 0.25f;
				point.y = -boxCollider.size.y * 0.5f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.RightBotton)
			{
				point.x = -boxCollider.size.x * 0.25f;
				point.y = boxCollider.size.y * 0.5f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.RightTop)
			{
				point.x = -boxCollider.size.x * 0.25f;
				point.y = -boxCollider.size.y * 0.5f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.Left)
			{
				point.x = -boxCollider.size.x * 0.5f;
				point.y = 0f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.Right)
			{
				point.x = boxCollider.size.x * 0.5f;
				point.y = 0f;
				result += point;
			}
			return result;
		}
		UIWidget widget = IView.GetChild(path, view.UIprefab).GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Top:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.TopRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Left:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Center:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Right:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Bottom:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			}
			// The widget branch applies the same direction offsets as the collider branch, using
			// widget.width and widget.height. The center is computed first, so the offset always
			// starts from the true center whatever the pivot.
			if (dir == GuideData.GuideDirection.LeftBotton)
			{
				Vector3 offset = Vector3.zero;
				// The int width is multiplied by a float, so the quarter is not truncated: a width
				// of 82 gives an offset of 20.5.
				offset.x = widget.width * 0.25f;
				offset.y = widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.LeftTop)
			{
				Vector3 offset = Vector3.zero;
				offset.x = widget.width * 0.25f;
				offset.y = -(float)widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.RightBotton)
			{
				Vector3 offset = Vector3.zero;
				offset.x = -(float)widget.width * 0.25f;
				offset.y = widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.RightTop)
			{
				Vector3 offset = Vector3.zero;
				offset.x = -(float)widget.width * 0.25f;
				offset.y = -(float)widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.Left)
			{
				Vector3 offset = Vector3.zero;
				offset.x = -(float)widget.width * 0.5f;
				offset.y = 0f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.Right)
			{
				Vector3 offset = Vector3.zero;
				offset.x = widget.width * 0.5f;
				offset.y = 0f;
				result += offset;
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Pack-item version of the directional lookup. It combines GetPackItem's slot resolution with
	/// the same center and dir offsets as the path overload.
	/// </summary>
	public static Vector3 GetV3(string id, IView root, GuideData.GuideDirection dir)
	{
		Vector3 result = GuideManager.Vector3NULL;
		GameObject packItem = GuideTool.GetPackItem(id);
		if (packItem == null)
		{
			return result;
		}
		BoxCollider boxCollider = packItem.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 colliderPos = root.UIprefab.transform.InverseTransformPoint(boxCollider.transform.position);
			Vector3 point = Vector3.zero;
			point.x = colliderPos.x + boxCollider.center.x;
			point.y = colliderPos.y + boxCollider.center.y;
			point.z = 0f;
			result = point;
			if (dir == GuideData.GuideDirection.LeftBotton)
			{
				point.x = boxCollider.size.x * 0.25f;
				point.y = boxCollider.size.y * 0.5f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.LeftTop)
			{
				point.x = boxCollider.size.x * 0.25f;
				point.y = -boxCollider.size.y * 0.5f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.RightBotton)
			{
				point.x = -boxCollider.size.x * 0.25f;
				point.y = boxCollider.size.y * 0.5f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.RightTop)
			{
				point.x = -boxCollider.size.x * 0.25f;
				point.y = -boxCollider.size.y * 0.5f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.Left)
			{
				point.x = -boxCollider.size.x * 0.5f;
				point.y = 0f;
				result += point;
			}
			else if (dir == GuideData.GuideDirection.Right)
			{
				point.x = boxCollider.size.x * 0.5f;
				point.y = 0f;
				result += point;
			}
			return result;
		}
		UIWidget widget = packItem.GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3 widgetPos = root.UIprefab.transform.InverseTransformPoint(widget.transform.position);
			switch (widget.rawPivot)
			{
			case UIWidget.Pivot.TopLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Top:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.TopRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y - widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Left:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Center:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Right:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomLeft:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x + widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.Bottom:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			case UIWidget.Pivot.BottomRight:
			{
				Vector3 center = Vector3.zero;
				center.x = widgetPos.x - widget.width / 2;
				center.y = widgetPos.y + widget.height / 2;
				center.z = 0f;
				result = center;
				break;
			}
			}
			if (dir == GuideData.GuideDirection.LeftBotton)
			{
				Vector3 offset = Vector3.zero;
				offset.x = widget.width * 0.25f;
				offset.y = widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.LeftTop)
			{
				Vector3 offset = Vector3.zero;
				offset.x = widget.width * 0.25f;
				offset.y = -(float)widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.RightBotton)
			{
				Vector3 offset = Vector3.zero;
				offset.x = -(float)widget.width * 0.25f;
				offset.y = widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.RightTop)
			{
				Vector3 offset = Vector3.zero;
				offset.x = -(float)widget.width * 0.25f;
				offset.y = -(float)widget.height * 0.5f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.Left)
			{
				Vector3 offset = Vector3.zero;
				offset.x = -(float)widget.width * 0.5f;
				offset.y = 0f;
				result += offset;
			}
			else if (dir == GuideData.GuideDirection.Right)
			{
				Vector3 offset = Vector3.zero;
				offset.x = widget.width * 0.5f;
				offset.y = 0f;
				result += offset;
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Returns the raw GameObject rather than a position, so it needs no root view. It returns null
	/// when the view is not registered.
	/// </summary>
	public static GameObject GetViewObject(string IViewName, string path)
	{
		IView view = GUIManager.GetView(IViewName);
		if (view == null)
		{
			return null;
		}
		// A null or empty path selects the view's whole prefab instead of a child.
		if (string.IsNullOrEmpty(path))
		{
			return view.UIprefab;
		}
		return IView.GetChild(path, view.UIprefab);
	}

	/// <summary>
	/// Scans every point of every path of the polygon collider, tracking the smallest and largest x
	/// and y, and returns the absolute spans as the size. center is overwritten through the ref
	/// parameter.
	/// </summary>
	private static Vector2 Size2D(PolygonCollider2D col, ref Vector2 center)
	{
		int pathCount = col.pathCount;
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		// The bounds start at 0 instead of the first point, so the measured range always includes
		// 0 on both axes. For points with x of 2 and 5, the width comes out as 5.
		for (int i = 0; i < pathCount; i++)
		{
			Vector2[] path = col.GetPath(i);
			int pointCount = path.Length;
			for (int j = 0; j < pointCount; j++)
			{
				// A value is a candidate for the minimum only when it is below the current
				// maximum. Otherwise it can only raise the maximum.
				if (path[j].x < maxX)
				{
					if (path[j].x < minX)
					{
						minX = path[j].x;
					}
				}
				else if (path[j].x > maxX)
				{
					maxX = path[j].x;
				}
				if (path[j].y < maxY)
				{
					if (path[j].y < minY)
					{
						minY = path[j].y;
					}
				}
				else if (path[j].y > maxY)
				{
					maxY = path[j].y;
				}
			}
		}
		Vector2 size = Vector2.zero;
		size.x = maxX - minX;
		size.y = maxY - minY;
		center = size;
		size.x = Mathf.Abs(minX - maxX);
		size.y = Mathf.Abs(minY - maxY);
		return size;
	}

	/// <summary>
	/// Returns the first live object in the list from SkillDetermination.GetAllLiveAndExceptSelf
	/// that is an NPC with the given iNpcType. It returns null when the list is null or empty, or
	/// when nothing matches.
	/// </summary>
	public static CGameObject GetNpc(int NpcType)
	{
		List<CGameObject> allLiveAndExceptSelf = SkillDetermination.GetAllLiveAndExceptSelf();
		if (allLiveAndExceptSelf == null || allLiveAndExceptSelf.Count == 0)
		{
			return null;
		}
		int count = allLiveAndExceptSelf.Count;
		for (int i = 0; i < count; i++)
		{
			// The && chain checks miType before each cast to CNpcObject, so non-NPC objects never
			// reach the cast. The list order decides which NPC wins when several share the type.
			if (allLiveAndExceptSelf[i].miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC && ((CNpcObject)allLiveAndExceptSelf[i]).mNpcInfo != null && ((CNpcObject)allLiveAndExceptSelf[i]).mNpcInfo.iNpcType == NpcType)
			{
				return allLiveAndExceptSelf[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a mesh the size of the mask sprite with one or two rectangular holes. The mask's
	/// corners are vertices 0 to 3 (TL, TR, BR, BL), and each hole adds four more vertices in the
	/// same corner order. With no rectangles, the mesh is returned with no vertices or triangles.
	/// </summary>
	public static Mesh GenerateColliderMask(UISprite mask, params GuideTool.Rect3D[] operatables)
	{
		Mesh mesh = new Mesh();
		Vector2 corner = Vector2.zero;
		// Corners are centered on the sprite's origin and use integer halves of its size. For a
		// 100x60 mask they are (-50,30), (50,30), (50,-30) and (-50,-30). An odd width of 101
		// gives ±50.
		corner.x = -mask.width / 2;
		corner.y = mask.height / 2;
		Vector3 maskTopLeft = corner;
		corner.x = mask.width / 2;
		corner.y = mask.height / 2;
		Vector3 maskTopRight = corner;
		corner.x = mask.width / 2;
		corner.y = -mask.height / 2;
		Vector3 maskBottomRight = corner;
		corner.x = -mask.width / 2;
		corner.y = -mask.height / 2;
		Vector3 maskBottomLeft = corner;
		// More than two holes are not supported, and the call returns null instead of a mesh.
		if (operatables.Length > 2)
		{
			return null;
		}
		if (operatables.Length == 1)
		{
			mesh.vertices = new Vector3[]
			{
				maskTopLeft,
				maskTopRight,
				maskBottomRight,
				maskBottomLeft,
				operatables[0].topLeft,
				operatables[0].topRight,
				operatables[0].bottomRight,
				operatables[0].bottomLeft
			};
			// Eight triangles fill the band between the outer quad and the single hole. Each mask
			// edge pairs with the matching hole edge, so the hole's interior gets no triangle and
			// stays open.
			mesh.triangles = new int[]
			{
				0, 1, 4, 4, 1, 5, 1, 2, 5, 5, 2, 6, 6, 2, 3, 3, 7, 6, 3, 4, 7, 0, 4, 3
			};
		}
		else if (operatables.Length == 2)
		{
			// For two holes, the corner of each hole nearest the midpoint between their centers is
			// chosen. That is the corner each hole turns toward the other, and the triangles are
			// laid out around these facing corners.
			Vector3 middle = (operatables[0].center + operatables[1].center) / 2f;
			List<Vector3> firstCorners = new List<Vector3>();
			firstCorners.Add(operatables[0].topLeft);
			firstCorners.Add(operatables[0].topRight);
			firstCorners.Add(operatables[0].bottomRight);
			firstCorners.Add(operatables[0].bottomLeft);
			List<Vector3> secondCorners = new List<Vector3>();
			secondCorners.Add(operatables[1].topLeft);
			secondCorners.Add(operatables[1].topRight);
			secondCorners.Add(operatables[1].bottomRight);
			secondCorners.Add(operatables[1].bottomLeft);
			// The search starts from ten times the distance between the centers, a bound that any
			// corner reasonably close to the midpoint beats. The bound is reset before the second
			// hole's search.
			float minDistance = 10f * Vector3.Distance(operatables[0].center, operatables[1].center);
			int firstNearest = -1;
			int secondNearest = -1;
			for (int i = 0; i < firstCorners.Count; i++)
			{
				float distance = Vector3.Distance(firstCorners[i], middle);
				if (distance < minDistance)
				{
					minDistance = distance;
					firstNearest = i;
				}
			}
			minDistance = 10f * Vector3.Distance(operatables[0].center, operatables[1].center);
			for (int j = 0; j < secondCorners.Count; j++)
			{
				float distance2 = Vector3.Distance(secondCorners[j], middle);
				if (distance2 < minDistance)
				{
					minDistance = distance2;
					secondNearest = j;
				}
			}
			// Corner indices follow the TL, TR, BR, BL order and wrap modulo 4. If the nearest
			// corner is 0 (TL), then prev is 3 (BL), next is 1 (TR) and opposite is 2 (BR).
			int firstPrev = firstNearest - 1;
			if (firstPrev < 0)
			{
				firstPrev += 4;
			}
			int firstNext = firstNearest + 1;
			if (firstNext > 3)
			{
				firstNext -= 4;
			}
			int firstOpposite = firstNearest + 2;
			if (firstOpposite > 3)
			{
				firstOpposite -= 4;
			}
			int secondPrev = secondNearest - 1;
			if (secondPrev < 0)
			{
				secondPrev += 4;
			}
			int secondNext = secondNearest + 1;
			if (secondNext > 3)
			{
				secondNext -= 4;
			}
			int secondOpposite = secondNearest + 2;
			if (secondOpposite > 3)
			{
				secondOpposite -= 4;
			}
			// Vertices 4 to 7 belong to the first hole and 8 to 11 to the second. This is why the
			// triangle list below adds 4 or 8 to each corner index.
			mesh.vertices = new Vector3[]
			{
				maskTopLeft,
				maskTopRight,
				maskBottomRight,
				maskBottomLeft,
				operatables[0].topLeft,
				operatables[0].topRight,
				operatables[0].bottomRight,
				operatables[0].bottomLeft,
				operatables[1].topLeft,
				operatables[1].topRight,
				operatables[1].bottomRight,
				operatables[1].bottomLeft
			};
			// The first four triangles bridge the space between the two holes' facing corners. The
			// remaining ten connect the mask corners 0 to 3 with each hole's prev, next and
			// opposite corners, so the mesh covers everything except the two holes.
			mesh.triangles = new int[]
			{
				firstNext + 4, secondNearest + 8, secondPrev + 8,
				firstNext + 4, firstNearest + 4, secondNearest + 8,
				firstNearest + 4, secondNext + 8, secondNearest + 8,
				firstNearest + 4, firstPrev + 4, secondNext + 8,
				0, 1, firstOpposite + 4,
				firstOpposite + 4, 1, firstPrev + 4,
				firstPrev + 4, 1, secondNext + 8,
				1, 2, secondNext + 8,
				secondNext + 8, 2, secondOpposite + 8,
				secondOpposite + 8, 2, 3,
				secondPrev + 8, secondOpposite + 8, 3,
				3, firstNext + 4, secondPrev + 8,
				0, firstNext + 4, 3,
				0, firstOpposite + 4, firstNext + 4
			};
		}
		return mesh;
	}

	/// <summary>
	/// A quadrilateral in the guide plane, held as four named corners plus their average as the
	/// center. It can also be collapsed to a single point.
	/// </summary>
	public struct Rect3D
	{
		/// <summary>
		/// Takes the corners as given. When needCheckXY is set, each corner is then reassigned to a
		/// slot by its position relative to the center, so the slots match the geometry even if the
		/// arguments came in the wrong order.
		/// </summary>
		public Rect3D(Vector3 topLeft, Vector3 topRight, Vector3 bottomRight, Vector3 bottomLeft, bool needCheckXY = false)
		{
			this.isPoint = false;
			this._topLeft = topLeft;
			this._topRight = topRight;
			this._bottomRight = bottomRight;
			this._bottomLeft = bottomLeft;
			// The center is the plain average of the four corners. The corner reassignment below
			// depends on it.
			this._center = (topLeft + topRight + bottomRight + bottomLeft) / 4f;
			if (needCheckXY)
			{
				this.CheckToSetXY(topLeft);
				this.CheckToSetXY(topRight);
				this.CheckToSetXY(bottomRight);
				this.CheckToSetXY(bottomLeft);
			}
		}

		/// <summary>
		/// Builds an axis-aligned rectangle from its edges. For left 10, right 110, bottom 20 and
		/// top 70, the corners are (10,70), (110,70), (110,20) and (10,20), and the center is
		/// (60,45).
		/// </summary>
		public Rect3D(float left, float right, float bottom, float top, bool needCheckXY = false)
		{
			this.isPoint = false;
			Vector2 corner = Vector2.zero;
			corner.x = left;
			corner.y = top;
			this._topLeft = corner;
			corner.x = right;
			corner.y = top;
			this._topRight = corner;
			corner.x = right;
			corner.y = bottom;
			this._bottomRight = corner;
			corner.x = left;
			corner.y = bottom;
			this._bottomLeft = corner;
			this._center = (this._topLeft + this._topRight + this._bottomRight + this._bottomLeft) / 4f;
			if (needCheckXY)
			{
				// Inside this constructor, topLeft and the other names refer to the properties
				// that were just filled, not to parameters. With needCheckXY set, swapped edges
				// such as left > right are sorted back into the correct slots.
				this.CheckToSetXY(topLeft);
				this.CheckToSetXY(topRight);
				this.CheckToSetXY(bottomRight);
				this.CheckToSetXY(bottomLeft);
			}
		}

		/// <summary>
		/// A degenerate rectangle: all four corners and the center are the same point, and isPoint
		/// is set so callers can tell it apart.
		/// </summary>
		public Rect3D(Vector3 center)
		{
			this.isPoint = true;
			this._topLeft = center;
			this._topRight = center;
			this._bottomRight = center;
			this._bottomLeft = center;
			this._center = center;
		}

		/// <summary>
		/// Writable from outside, so a rectangle can be marked as a point without collapsing its
		/// corners.
		/// </summary>
		public bool IsPoint
		{
			get
			{
				return this.isPoint;
			}
			set
			{
				this.isPoint = value;
			}
		}

		public Vector3 topLeft
		{
			get
			{
				return this._topLeft;
			}
		}

		public Vector3 topRight
		{
			get
			{
				return this._topRight;
			}
		}

		public Vector3 bottomRight
		{
			get
			{
				return this._bottomRight;
			}
			set
			{
				this._bottomRight = value;
			}
		}

		public Vector3 bottomLeft
		{
			get
			{
				return this._bottomLeft;
			}
			set
			{
				this._bottomLeft = value;
			}
		}

		public Vector3 center
		{
			get
			{
				return this._center;
			}
		}

		/// <summary>
		/// The size is measured from topLeft to bottomRight only. It matches the true width and
		/// height for axis-aligned rectangles whose corners are in their proper slots.
		/// </summary>
		public Vector2 size
		{
			get
			{
				Vector2 result = Vector2.zero;
				result.x = this._bottomRight.x - this._topLeft.x;
				result.y = this._topLeft.y - this._bottomRight.y;
				return result;
			}
		}

		/// <summary>
		/// Places point into the corner slot that matches its side of the center: left-and-above
		/// goes to topLeft, right-and-above to topRight, right-and-below to bottomRight, and
		/// left-and-below to bottomLeft. A point level with the center on either axis matches no
		/// case and changes nothing. The center itself is not recomputed.
		/// </summary>
		private void CheckToSetXY(Vector3 point)
		{
			Vector3 a = this._center - point;
			// a is center minus point, so a positive a.x means the point is left of the center,
			// and a negative a.y means it is above.
			if (a.x > 0f && a.y < 0f)
			{
				this._topLeft = point;
			}
			else if (a.x < 0f && a.y < 0f)
			{
				this._topRight = point;
			}
			else if (a.x < 0f && a.y > 0f)
			{
				this._bottomRight = point;
			}
			else if (a.x > 0f && a.y > 0f)
			{
				this._bottomLeft = point;
			}
		}

		/// <summary>
		/// Reads the Vector4 as (left, bottom, width, height), which is the shape GetLeftDownV4
		/// returns. For (10,20,100,50), the edges are left 10, right 110, bottom 20 and top 70,
		/// with corner order checked.
		/// </summary>
		public static GuideTool.Rect3D Vector4ToRect3D(Vector4 v4)
		{
			return new GuideTool.Rect3D(v4.x, v4.x + v4.z, v4.y, v4.y + v4.w, true);
		}

		/// <summary>
		/// Set only by the point constructor or the IsPoint setter. The corner constructors always
		/// clear it.
		/// </summary>
		private bool isPoint;

		private Vector3 _topLeft;

		private Vector3 _topRight;

		private Vector3 _bottomRight;

		private Vector3 _bottomLeft;

		private Vector3 _center;
	}
}
