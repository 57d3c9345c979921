// Stand-in for NGUI's UIViewport: fits its camera's view rectangle to the screen area between two
// points (topLeft, bottomRight) as the source camera sees them.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;

    void LateUpdate()
    {
        Camera cam = GetComponent<Camera>();
        if (cam == null || sourceCamera == null || topLeft == null || bottomRight == null) return;
        if (Screen.width <= 0 || Screen.height <= 0) return;
        Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
        Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
        cam.rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
            (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
    }
}
