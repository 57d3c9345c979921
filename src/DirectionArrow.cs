/*
 * Keeps a UI arrow on a ring around the player's on-screen position, rotated toward a tracked
 * transform or a fixed world point. The constructor starts transform tracking, setting TargetPoint
 * switches to point tracking, and FinishTrack stops tracking. CaculateDirection is meant to run
 * every frame: it hides the arrow near the target, otherwise turns the flattened world offset into
 * a screen direction, sets the arrow's z rotation and places it between two ring radii by
 * distance.
 */
using UnityEngine;
public class DirectionArrow
{
    private	Transform target = null;
    private	Vector3 targetPoint = Vector3.zero;
    private	Transform player;
    public Transform arrow;
    private GameObject arrowObject;

    private Camera worldCamera;
    private Camera uiCamera;

    /// <summary>
    /// -1 means not tracking, 1 follows target, 2 uses targetPoint.
    /// </summary>
    private int trackFlag = -1;
    private float ptValue;
    private Vector3 playerScreen;
    private Vector3 direction;

    /// <summary>
    /// Ring radii in screen pixels scaled from a 1024-pixel-wide reference; at width 2048 they
    /// become 270 (far) and 250 (near).
    /// </summary>
    private int maxArrowFar = (int)(135 * GUIManager.ScreenWidth / 1024f);
    private int minArrowNear = (int)(125 *GUIManager.ScreenWidth/ 1024f);

    private float maxArrowFarDistance = 200f;
    private float minArrowNearDistance = 5f;

    public DirectionArrow(Camera uiCamera,Camera worldCamera, Transform target, Transform player, Transform arrow , float fminArrowDistance = 5)
    {
        this.uiCamera = uiCamera;
        this.worldCamera = worldCamera;
        this.target = target;
        this.player = player;
        this.arrow = arrow;
        this.arrowObject = arrow.gameObject;

        this.trackFlag = 1;

        minArrowNearDistance = fminArrowDistance;
    }

    ~DirectionArrow()
    {
        target = null;
        player = null;
        arrow = null;
        arrowObject = null;
        worldCamera = null;
        uiCamera = null;
    }

    public Transform Target 
    {
        get { return target; }
        set 
        {
            // Null and the current target are ignored, so reassigning the same target while in
            // point mode does not switch back to transform mode.
            if (value != null && value != target)
            {
                this.trackFlag = 1;
                this.target = value;
            }
        }
    }

    public Vector3 TargetPoint
    {
        get { return targetPoint; }
        set { this.trackFlag = 2; this.targetPoint = value; }
    }

    public void FinishTrack(bool bDestory)
    {
        trackFlag = -1;

        uiCamera = null;
        worldCamera = null;
        target = null;
        player = null;
        if (bDestory)
        {
            if (arrow != null && arrow.gameObject != null)
            {
                DestroyUtils.GameDestory(arrow.gameObject);
            }
        }
        else
        {
            if (arrow != null && arrow.gameObject != null)
            {
                arrow.gameObject.SetActive(false);
            }
        }
    }

    public void CaculateDirection()
    {
        // After FinishTrack player is null, so every later call lands here and keeps the arrow
        // hidden.
        if (player == null)
        {
            FinishTrack(false);
            return;
        }

        if (trackFlag == -1)
        {
            return;
        }

        if (trackFlag == 1)
        {
            ptValue = MathUtils.Distance2D(player.position, target.position);
        }
        else
        {
            ptValue = MathUtils.Distance2D(player.position, targetPoint);
        }

        if (ptValue < minArrowNearDistance)
        {
            if (arrowObject.activeSelf)
            {
                arrowObject.SetActive(false);
            }

            return;
        }

        if (arrowObject != null && !arrowObject.activeSelf)
        {
            arrowObject.SetActive(true);
        }

        playerScreen = worldCamera.WorldToScreenPoint(player.position + Vector3.up * 1.8f);

        if (trackFlag == 1)
        {
            direction = target.position - player.position;
            direction.y = 0;
            // The Vector3 converts to a Vector4 with w = 0, so only the camera's rotation applies;
            // dropping z below leaves the on-screen direction.
            direction = worldCamera.worldToCameraMatrix * direction;
        }
        else
        {
            direction = targetPoint - player.position;
            direction.y = 0;
            direction = worldCamera.worldToCameraMatrix * direction;
        }

        direction.z = 0;
        direction.Normalize();

        float degreeZ;
        // Angle of the direction counter-clockwise from screen up, in degrees (57.29578 converts
        // radians): (0,1) gives 0, (1,0) gives -90, (-1,0) gives 90, (0,-1) gives 180. Adding 90
        // below turns (1,0) into a z rotation of 0.
        if (direction.y >= 0)
            degreeZ = 57.29578f * Mathf.Atan(direction.x / direction.y) * -1;
        else
        {
            if (direction.x >= 0)
                degreeZ = 180 - 57.29578f * Mathf.Atan(direction.x / direction.y);
            else
                degreeZ = -57.29578f * Mathf.Atan(direction.x / direction.y) - 180;
        }

        Vector3 ve = arrow.localEulerAngles;
        ve.z = degreeZ + 90;
        arrow.localEulerAngles = ve;

        // Distance is mapped to 0..1 over maxArrowFarDistance: 100 units at width 1024 gives 0.5
        // and a radius of 130 pixels, and 200 or more pins it to the far radius.
        ptValue /= maxArrowFarDistance;
        if (ptValue > 1f)
        {
            ptValue = 1f;
        }

        // The offset is applied in screen pixels from a point 1.8 units above the player, then
        // converted with the UI camera and flattened onto z 0.
        Vector3 pos = uiCamera.ScreenToWorldPoint(playerScreen + direction * Mathf.Lerp(minArrowNear, maxArrowFar, ptValue));
        pos.z = 0f;
        arrow.position = pos;
    }
}
