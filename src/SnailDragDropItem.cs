/*
 * Extends the NGUI drag-drop item so that dropping it on a container with a reparent target swaps
 * it with the item already there. Otherwise the dropped item snaps back to its original parent.
 * The drag start, each hovered object while dragging, the drag end and a swap-target drop are all
 * reported through public delegates, so outside code can react without subclassing. After every
 * drop the item re-reads its parent and asks the grid or table above it to reposition.
 */
using UnityEngine;

 public class SnailDragDropItem : UIDragDropItem
  {
    public delegate void callBack(string strParent, string strTarget);
    public delegate void callBackChack(GameObject obj);
    public delegate void callBackDrag(GameObject obj1, SnailDragDropItem obj2);

    /// <summary>
    /// Raised only on a drop onto a container that has a reparentTarget, with the names of the
    /// pre-drag parent and that target.
    /// </summary>
    public callBack OnDelegate;
    public callBackChack OnIDragStarItem;
    public callBackDrag OnDragItem;
    public callBackChack OnDragEndItem;
    public UISprite msprDragLast;
    public int nDepth;
    public int nDepthChilder;

    /// <summary>
    /// When false, a drop onto a reparent-target container still sends the item back to its old
    /// parent, but OnDelegate still fires.
    /// </summary>
    public bool ChangePos = true;

    protected override void OnDragDropRelease(GameObject surface)
    {
        // With cloneOnDrag set, the dragged object is a copy and is simply destroyed on release.
        if (!cloneOnDrag)
        {
            // Clearing the touch ID and re-enabling the collider lets the item be picked up again.
            mTouchID = int.MinValue;
            if (mCollider != null) mCollider.enabled = true;

            UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

            if (container != null)
            {
                if(container.reparentTarget != null)
                {
                    // The drag item already under the target, if any, is moved into this item's
                    // old parent to complete the swap.
                    UIDragDropItem parentItem = container.reparentTarget.GetComponentInChildren<UIDragDropItem>();

                    bool isRuneLocked = true;

                    if (ChangePos && isRuneLocked)
                    {
                        if (parentItem != null)
                        {
                            SetPos(parentItem.gameObject.transform, mParent, Vector3.zero);
                        }

                        if (container.reparentTarget != null)
                        {
                            SetPos(mTrans, container.reparentTarget, Vector3.zero);
                        }
                        else
                        {
                            SetPos(mTrans, container.transform, Vector3.zero);
                        }
                    }
                    else
                    {
                        SetPos(mTrans, mParent, Vector3.zero);
                    }

                    if (OnDelegate != null)
                    {
                        // mParent still holds the pre-drag parent here and is only refreshed
                        // afterwards.
                        OnDelegate(mParent.name, container.reparentTarget.name);
                    }

                }
                else
                {
                    SetPos(mTrans, mParent, Vector3.zero);
                }
            }
            else
            {
                SetPos(mTrans, mParent, Vector3.zero);
            }

            // Re-reading the parent from where the item ended up means the grid and table lookups,
            // and the next drop, use the new location.
            mParent = mTrans.parent;
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            if (mDragScrollView != null) mDragScrollView.enabled = true;

            NGUITools.MarkParentAsChanged(gameObject);

            // Re-sort the grid or table we were in before
            if (mTable != null) mTable.repositionNow = true;
            if (mGrid != null) mGrid.repositionNow = true;
        }
        else NGUITools.Destroy(gameObject);
    }

    /// <summary>
    /// Only the parent and local position change; rotation and scale keep their current local
    /// values.
    /// </summary>
    private void SetPos(Transform trans, Transform transParent, Vector3 vecPos)
    {
        trans.parent = transParent;
        trans.localPosition = vecPos;
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        if (OnIDragStarItem != null)
            OnIDragStarItem(gameObject);
    }

    protected override void OnDrag(Vector2 delta)
    {
        base.OnDrag(delta);
        GameObject go = UICamera.hoveredObject;

        // Hovering over nothing, or over this item itself, does not raise OnDragItem.
        if (go == null || go.Equals(this.gameObject))
        {
            return;
        }

        if (OnDragItem != null)
            OnDragItem(go, this);
    }

    protected override void OnDragEnd()
    {
        base.OnDragEnd();

        if (OnDragEndItem != null)
            OnDragEndItem(gameObject);
    }
}
