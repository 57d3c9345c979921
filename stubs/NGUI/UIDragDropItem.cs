// Stand-in for NGUI's UIDragDropItem: an item a touch drags. It follows the drag and, let go over
// a UIDragDropContainer, moves under it; anywhere else it goes back to where it came from.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    /// <summary>Drag a copy, which is destroyed when let go, instead of the item.</summary>
    public bool cloneOnDrag = false;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected UIDragScrollView mDragScrollView;
    /// <summary>The touch dragging the item; int.MinValue when none.</summary>
    protected int mTouchID = int.MinValue;

    UIDragDropItem mDragged;

    void Start()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    void OnDragStart()
    {
        if (!enabled || mTouchID != int.MinValue) return;
        if (mTrans == null) Start();
        mDragged = this;
        if (cloneOnDrag)
        {
            GameObject clone = NGUITools.AddChild(mTrans.parent.gameObject, gameObject);
            clone.transform.localPosition = mTrans.localPosition;
            mDragged = clone.GetComponent<UIDragDropItem>();
            mDragged.cloneOnDrag = true;
            mDragged.Start();
        }
        mDragged.mTouchID = 0;
        mDragged.OnDragDropStart();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (mDragged == null || mDragged.mTouchID == int.MinValue) return;
        mDragged.OnDragDropMove(delta);
    }

    protected virtual void OnDragEnd()
    {
        if (mDragged == null || mDragged.mTouchID == int.MinValue) return;
        UIDragDropItem item = mDragged;
        mDragged = null;
        item.OnDragDropRelease(UICamera.hoveredObject);
    }

    /// <summary>Takes the item out of its grid or table for the drag, with touches off it.</summary>
    protected virtual void OnDragDropStart()
    {
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        if (mCollider != null) mCollider.enabled = false;
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (mGrid != null) mGrid.repositionNow = true;
        if (mTable != null) mTable.repositionNow = true;
    }

    void OnDragDropMove(Vector2 delta)
    {
        mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    /// <summary>
    /// Let go over surface: under the surface's container (its reparentTarget, else itself), or
    /// back under the starting parent. A dragged copy is destroyed.
    /// </summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (cloneOnDrag)
        {
            NGUITools.Destroy(gameObject);
            return;
        }
        mTouchID = int.MinValue;
        if (mCollider != null) mCollider.enabled = true;
        UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null)
        {
            mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            Vector3 pos = mTrans.localPosition;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else mTrans.parent = mParent;
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (mDragScrollView != null) mDragScrollView.enabled = true;
        if (mGrid != null) mGrid.repositionNow = true;
        if (mTable != null) mTable.repositionNow = true;
    }
}
