/*
 * Moves an object vertically in screen coordinates at a fixed speed and destroys its object once
 * it passes its end point. BeginMove stores the start, speed, end and direction, and places the
 * object. Update then steps y each frame, going up until it exceeds fFinalPosY0 or down until it
 * drops below 0. Each screen point is converted to world space through the UI camera, and x stays
 * fixed. OnCallFood is a static event shared by all instances and emptied by Clear.
 */
using UnityEngine;

/// <summary>
/// 直线运动
/// </summary>
public class StraightLineMotion : MonoBehaviour 
{

    public static UserDelegate OnCallFood = new UserDelegate();

    public static void Clear()
    {
        if (OnCallFood!=null )
	    {
            OnCallFood.ClearCalls();	 
	    }
    }
    
    public float fSpeed; //移动速度
    public float fStartPosX0;
    public float fStartPosY0;
    public float fFinalPosX0; //最终位置
    public float fFinalPosY0; //最终位置
    public float fDestPosY1;
    public bool bDown;
    public bool mbMove = false;

    public void BeginMove(float x0,float y0,float Speed,float finalX,float finalY,bool isDown=false)
    {
        this.fStartPosX0 = x0;
        this.fStartPosY0 = y0;
        this.fSpeed = Speed;
        this.fFinalPosX0 = finalX;
        this.fFinalPosY0 = finalY;
        this.bDown = isDown;
        SetPosition(x0,y0);
        mbMove = true;
    }

    void SetPosition(float fx,float fy)
    {
        Vector3 vStart = Vector3.zero;
        vStart.x = fx;
        vStart.y = fy;
        vStart.z = 0;
        // The screen point goes through viewport space to world space. For ViewportToWorldPoint, z
        // is the distance from the camera, here 0.
        Vector3 Pos = UICamera.mainCamera.ScreenToViewportPoint(vStart);
        Vector3 worldVec = UICamera.mainCamera.ViewportToWorldPoint(Pos);
        transform.position = worldVec;
    }

	public void Update () 
    {
        if (!mbMove)
        {
            return;
        }

        float fy = 0;
        if (bDown)
        {
            fy = fStartPosY0 - fSpeed * Time.deltaTime;
            // Downward motion ends at screen y 0, the bottom edge, whatever fFinalPosY0 holds.
            if (fy < 0)
            {
                Object.Destroy(this.gameObject);
                return;
            }
        }
        else
        {
            fy = fStartPosY0 + fSpeed * Time.deltaTime;
            if (fy > fFinalPosY0)
            {
                Object.Destroy(this.gameObject);
                return;
            }
        }


        SetPosition(fStartPosX0, fy);

        // The stored start is advanced each frame, so it doubles as the current position.
        fStartPosY0 = fy;
	}

}
