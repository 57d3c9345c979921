/*
 * Finds where the four corners of a perspective camera's view meet a plane that faces the camera
 * and passes through the widget's position. LateUpdate calls FitDo, which recomputes only when the
 * camera's pixel size changes. A refit turns the widget to match the camera, intersects four
 * viewport-corner rays with that plane, stores the hit points and marks the widget changed.
 * fixRtpVerts converts the stored corners into the panel's local space and writes them over a
 * four-vertex list in bottom-left, top-left, top-right, bottom-right order.
 */
using UnityEngine;

/**
 * 主要用于3D的背景物体自适应大小
 * 当将此脚本挂在需要自适应大小的物体上时
 * 会以当前camera的透视方向朝向进行拉伸和位置固定操作
 * */
public class BackgroundFillCamera3D : MonoBehaviour
{
    public UIWidget background;
    public Camera camera3D;

    private int width;
    private int height;

    /// <summary>
    /// Rebuilt on every refit; its normal is the camera's forward direction and it passes through
    /// the widget's current position.
    /// </summary>
    private Plane plane;            //透视面
    private Vector3 p_lt;           //左上角
    private Vector3 p_lb;           //左下角
    private Vector3 p_rb;           //右下角
    private Vector3 p_rt;           //右上角

    public void Start()
    {
        if (background == null)
        {
            background = gameObject.GetComponent<UIWidget>();
        }

        if (camera3D == null)
        {
            // Unlike the 2D variant, Start does not fit at once, so the first fit happens in the
            // first LateUpdate.
            camera3D = Camera.main;
        }
    }

    private void LateUpdate()
    {
        FitDo();
    }

    private void FitDo()
    {
        // Only perspective cameras are handled here.
        if (background == null || camera3D == null || camera3D.orthographic == true)
        {
            return;
        }

        int tempWidth = camera3D.pixelWidth;
        int tempHeight = camera3D.pixelHeight;

        if (tempHeight == height && tempWidth == width)
        {
            return;
        }

        width = tempWidth;
        height = tempHeight;

        background.pivot = UIWidget.Pivot.TopLeft;

        //拉伸方向和相机一致，设置旋转
        background.transform.rotation = camera3D.transform.rotation;
        //设置一个固定面
        plane.SetNormalAndPosition(camera3D.transform.forward, background.transform.position);
        
        Vector3 position = Vector3.zero;

        position.x = 0;
        position.y = 1;
        position.z = 1;
        Ray leftUpRay = camera3D.ViewportPointToRay(position);

        position.x = 0;
        position.y = 0;
        position.z = 1;
        Ray leftDownRay = camera3D.ViewportPointToRay(position);

        position.x = 1;
        position.y = 0;
        position.z = 1;
        Ray rightDownRay = camera3D.ViewportPointToRay(position);

        position.x = 1;
        position.y = 1;
        position.z = 1;
        Ray rightUpRay = camera3D.ViewportPointToRay(position);


        float x1, x2, x3, x4;
        // Corners are updated only if all four rays hit the plane, for example not when the plane
        // lies behind the camera. The cached pixel size is already updated at this point, so a
        // miss is not retried until the camera size changes again.
        if (plane.Raycast(leftUpRay, out x1) && plane.Raycast(leftDownRay, out x2) && plane.Raycast(rightDownRay, out x3) && plane.Raycast(rightUpRay, out x4))
        { 
            p_lt = leftUpRay.GetPoint(x1);
            p_lb = leftDownRay.GetPoint(x2);
            p_rb = rightDownRay.GetPoint(x3);
            p_rt = rightUpRay.GetPoint(x4);
            // Asks the widget to rebuild its geometry after the corners moved.
            background.MarkAsChanged();
        }
    }

    private void fixRtpVerts(BetterList<Vector3> list)
    {
        // Only a list of exactly four vertices is rewritten; null or other sizes are left as they
        // are.
        if (list != null && list.size == 4)
        {
            // The panel's worldToLocal matrix maps the world-space hit points into panel space, so
            // the widget must belong to a panel.
            Vector3 v0 = background.panel.worldToLocal.MultiplyPoint(p_lb);
            Vector3 v1 = background.panel.worldToLocal.MultiplyPoint(p_lt);
            Vector3 v2 = background.panel.worldToLocal.MultiplyPoint(p_rt);
            Vector3 v3 = background.panel.worldToLocal.MultiplyPoint(p_rb);

            list[0] = v0;
            list[1] = v1;
            list[2] = v2;
            list[3] = v3;
        }
    }
}
