/*
 * Stretches and positions a UI widget so it covers the view of an orthographic camera, plus a
 * margin of `extend` world units past each edge. Start fills in any missing references and fits
 * once. LateUpdate repeats the fit, but the work only runs when the camera's pixel size differs
 * from the cached width and height, so a resize causes a refit. The fit turns three viewport
 * corners into world points and sets the widget's size and top-left position from them. It then
 * sizes an attached BoxCollider either to the padded camera area or to the widget itself.
 */
using UnityEngine;

/**
 * 主要用于2D的背景物体自适应大小
 * 当将此脚本挂在需要自适应大小的物体上时
 * 会自动登录摄像机的大小对物体进行拉伸
 * */
public class BackgroundFillCamera2D : MonoBehaviour
{
    public UIWidget background;
    public Camera camera2D;

    /// <summary>
    /// Camera pixel size at the last fit. Both start at 0, so the first FitDo with a camera of
    /// nonzero size always goes ahead.
    /// </summary>
    private int width;
    private int height;

    public bool widthFill = true;
    public bool heightFill = true;
    public bool centerV = true;
    public bool centerH = true;
    public bool colliderFill = true;
    /// <summary>
    /// Margin in world units added beyond every camera edge. With a view 20 units wide and an
    /// extend of 10, the target width is 40.
    /// </summary>
    public int extend = 10;

    public void Start()
    {
        if (background == null)
        {
            background = gameObject.GetComponent<UIWidget>();
        }

        if (camera2D == null)
        {
            // Falls back to the UI camera's main camera when none is assigned in the inspector.
            camera2D = UICamera.mainCamera;
        }

        FitDo();
    }

    private void LateUpdate()
    {
        FitDo();
    }

    private void FitDo()
    {
        // Only orthographic cameras are handled; with a perspective camera the widget is left
        // untouched.
        if (background == null || camera2D == null || camera2D.orthographic == false)
        {
            return;
        }

        int tempWidth = camera2D.pixelWidth;
        int tempHeight = camera2D.pixelHeight;

        // Skips the refit while the pixel size is unchanged, which keeps the per-frame LateUpdate
        // call cheap.
        if (tempHeight == height && tempWidth == width)
        {
            return;
        }

        width = tempWidth;
        height = tempHeight;

        // Forces a top-left pivot, so the transform position set below marks the widget's top-left
        // corner; the centering math and the collider offsets rely on this.
        background.pivot = UIWidget.Pivot.TopLeft;

        Vector3 position = new Vector3();

        position.x = 0;
        position.y = 0;
        position.z = 0;
        // Viewport (0,0) is the bottom-left corner. It is pushed outward by extend on both axes,
        // like the other two corners.
        Vector3 bottomLeftPosition = camera2D.ViewportToWorldPoint(position);
        bottomLeftPosition.x -= extend;
        bottomLeftPosition.y -= extend; 
        
        position.x = 0;
        position.y = 1;
        position.z = 0;
        Vector3 topLeftPosition = camera2D.ViewportToWorldPoint(position);
        topLeftPosition.x -= extend;
        topLeftPosition.y += extend;

        position.x = 1;
        position.y = 1;
        position.z = 0;
        Vector3 topRightPosition = camera2D.ViewportToWorldPoint(position);
        topRightPosition.x += extend;
        topRightPosition.y += extend;

        if (widthFill)
        {
            // The span is truncated to an int. For example, padded corners at x = -15.6 and 15.6
            // give a span of 31.2, so the width is 31.
            background.width = (int)(topRightPosition.x - topLeftPosition.x);
        }

        if (heightFill)
        {
            background.height =  (int)(topLeftPosition.y - bottomLeftPosition.y);
        }

        Vector3 pos = topLeftPosition;

        if (centerH)
        {
            // Splits the truncation leftover between both sides. With a padded span of 31.2 and a
            // width of 31, x moves right by 0.1.
            pos.x += (topRightPosition.x - topLeftPosition.x - background.width) * 0.5f;
        }
        else
        {
            // When not centering, the current x is kept, so only the other axis follows the
            // camera.
            pos.x = background.transform.position.x;
        }

        if (centerV)
        {
            // Adds half of the difference between the padded vertical span and the widget height
            // to y, mirroring the horizontal step.
            pos.y += (topLeftPosition.y - bottomLeftPosition.y - background.height) * 0.5f;
        }
        else
        {
            pos.y = background.transform.position.y;
        }

        background.transform.position = pos;

        // The collider is optional; without one, only the widget is adjusted.
        BoxCollider cllder = background.GetComponent<BoxCollider>();

        if (cllder != null)
        {
            if (colliderFill)
            {
                // These locals shadow the width and height fields and hold world-space spans, not
                // pixel counts.
                float width = topRightPosition.x - topLeftPosition.x;
                float height = topLeftPosition.y - bottomLeftPosition.y;

                float offsetX = pos.x - topLeftPosition.x;
                float offsetY = pos.y - topLeftPosition.y;
                // The collider center is relative to the top-left pivot, so y is negative.
                // Subtracting the offset of pos from the padded top-left keeps the box centered on
                // the padded camera area even after the widget moved.
                position.x = width * 0.5f - offsetX;
                position.y = -height * 0.5f - offsetY;
                position.z = cllder.center.z;
                cllder.center = position;

                position.x = width;
                position.y = height;
                position.z = cllder.size.z;
                cllder.size = position;
            }
            else
            {
                // In this case the box matches the widget's own size, centered half a width right
                // and half a height down from the pivot.
                position.x = background.width * 0.5f;
                position.y = -background.height * 0.5f;
                position.z = cllder.center.z;
                cllder.center = position;

                position.x = background.width;
                position.y = background.height;
                position.z = cllder.size.z;
                cllder.size = position;
            }
        }
    }
}
