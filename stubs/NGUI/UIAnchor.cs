// Stand-in for NGUI's UIAnchor: keeps its object at a side of the UI camera's view, shifted by a
// share of the view.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Side side = Side.Center;

    /// <summary>Shift as a share of the view's width and height.</summary>
    public Vector2 relativeOffset = Vector2.zero;

    void Update()
    {
        Camera cam = UICamera.mainCamera;
        if (cam == null) return;
        float x = 0.5f, y = 0.5f;
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
        else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = 1f;
        if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
        else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 1f;
        Transform t = transform;
        Vector3 pos = cam.ViewportToWorldPoint(new Vector3(x + relativeOffset.x, y + relativeOffset.y, 0f));
        pos.z = t.position.z;
        t.position = pos;
    }
}
