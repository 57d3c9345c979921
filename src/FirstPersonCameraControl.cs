/*
 * Drives an orbit camera around the static cameraTarget. Unity calls Update, which eases
 * distanceLerp toward distance. OnUpdate is public and runs only when other code calls it: it
 * picks a target, falling back to the role, and tracks its position into mvTarPos. It then applies
 * scroll zoom and rotation and places the camera through the Position setter. Coroutines add
 * shake, field-of-view zoom, height lift and target glides on top, and mbInterruption stops the
 * cancellable ones. A video mode read from Config widens the zoom range and enables mouse and key
 * tuning.
 */
using UnityEngine;
using System.Collections;

public class FirstPersonCameraControl : MonoBehaviour 
{
    /// <summary>
    /// Shared by all instances; OnUpdate replaces it with the role's model when it is null or its
    /// GameObject is inactive.
    /// </summary>
    public static Transform cameraTarget { get; private set; }

    public static void SetFollowTarget(Transform target)
    {
        cameraTarget = target;
    }

    public static void Reset()
    {
        cameraTarget = null;
    }

    /// <summary>
    /// Euler angles for the unforced RotateCamera path: orbit pitch y and yaw x plus the mOffsetRot
    /// offset that video mode edits.
    /// </summary>
    public Vector3 angleSet
    {
        get { 
			Vector3 temp = Vector3.zero;
			temp.x = mOffsetRot.x+ y;
			temp.y = mOffsetRot.y + x;
			temp.z = mOffsetRot.z;
			return temp;
		}
    }

    public Vector3 distanceSet
    {
        get
        {
			Vector3 temp = Vector3.zero;
			temp.x = 0f;
			temp.y = 0f;
			temp.z = -distanceLerp;
            return temp + mOffsetPos;
        }
    }
	
    public float xSpeed             = 0f;
    public float ySpeed             = 0f;
	
    /// <summary>
    /// Each min equals its max, so ClampAngle pins yaw at -15 and pitch at 40, and mouse input
    /// cannot move them until the limits change, for example through CameraRotateView.
    /// </summary>
    public float xMinLimit			= -15f;
    public float xMaxLimit			= -15f;
	public float yMinLimit			= 40f;
	public float yMaxLimit			= 40f;
	
	public float scrollSpeed 		= 5f;
	public float zoomMin 			= 20f;
	public float zoomMax 			= 29f;
	
	public float zoomMinTemp 		= 20f;
	public float zoomMaxTemp 		= 29f;

	private float vHeight 			= 0f;
    private Vector3 mvTarPos        = Vector3.zero;
	
    public bool mbInterruption		= false;
    public float distance 			= 0f;
    public float distanceLerp;
    private Vector3 position;                           //摄像机世界坐标
    private bool isActivated;                           //摄像机监控激活
	private float x;                                    //水平旋转量
	private float y;                                    //垂直旋转量
    private Transform mTrans;                           //摄像机变换组件
	
    public bool mbFollow			= true;

    private int miRoleHorizon       = 10;
    private int iCullingMask        = 0;
    private float ViewField         = 30;
    private const int mfFieldOfView = 30;

    public Vector3 mOffsetPos       = new Vector3(0, 0.5f, 0);
    public Vector3 mOffsetRot       = new Vector3(0, 0, 0);
	public Vector3 mShakePos 		= Vector3.zero;

    private Camera mCamera = null;

	public bool isEnabled = true;

	public bool CameraRender
	{ 
		get
        { 
			// Reads the mask saved in Awake, not the current one, so with a nonzero saved mask it
			// stays true after the setter turns rendering off.
			return iCullingMask != 0;
		} 
		set
        {
			isEnabled = value;
			if(value)
            {
				Camera.main.cullingMask = iCullingMask;
            }
            else
            {
                Camera.main.cullingMask = 0;
            }
		} 
	}
	
	public 
	void Init()
	{
		Instance.Set(this, true);
    }
	void Awake()
    {
		mTrans = this.transform;
        mCamera = GetComponent<Camera>();
        // ViewField is the base the zoom coroutines return to, and iCullingMask is what
        // CameraRender restores.
        ViewField = mCamera.fieldOfView;
        iCullingMask = mCamera.cullingMask;


        // Assigning overwrites any earlier handler, so the most recently awakened instance
        // receives shake requests.
        SceneShakeCamera.ShakeCamera = StartShakeCamera;
	}

    public void SetFieldOfView(int value)
    {
        ViewField = value;


        if (value < 0)
        {
            ViewField = mfFieldOfView;
        }

        mCamera.fieldOfView = ViewField;
    }

    public delegate void OnScreenShotCallBack(Texture2D oTex, params object[] args);

    private float zOffset = 1.0f;        //视野范围       
    private float zDepthMax = 500.0f;    
    private float zDepthMin = 0.00001f;
    private float zDepth_sub = 1.00001f;
    private float zDepth_add = 1.0001f;

    public float rotateSpeed = 1.0f;        //旋转速度
    private float rotateOffset_sub = 1.0f;
    private float rotateOffset_add = 1.0f;
    private float rotateMax = 500f;

    private void Update()
    {
        // Exponential ease: at 60 fps the factor is 0.25, so a gap of 4 shrinks to 3 in one frame;
        // below 15 fps the factor reaches 1 and the distance snaps.
        distanceLerp = Mathf.Lerp(distanceLerp, distance, 15 * Time.deltaTime);
    }

    public void OnUpdate()
    {
		if (!isEnabled) return;
		
        // With no usable target it falls back to the role's model, and if one is found it rebuilds
        // the view: it seeds x and y from the current rotation, snaps the distance to zoomMax and
        // places the camera with a forced rotate.
        if (null == cameraTarget || !cameraTarget.gameObject.activeSelf)
        {
			if (ObjectManager.mRole != null)
				cameraTarget = ObjectManager.mRole.mVisualTrans;
            if(null != cameraTarget)
            {
                Vector3 vAngle = mTrans.eulerAngles;
                x = vAngle.y;
                y = vAngle.x;

                CalDistance();
                ScrollMouse(0);
                RotateCamera(true);
            }
        }
        
        // When mbFollow is false, mvTarPos stays frozen or is moved only by LerpPos.
        if(mbFollow && cameraTarget)
        {
            mvTarPos = cameraTarget.position;
        }

        //录视频视图
        if (Config.GetOpenVideo())
        {
            if (Input.GetMouseButton(1))
            {
                float mouseY = Input.GetAxis("Mouse X");        //水平视角
                mOffsetRot.y += mouseY * Time.deltaTime * rotateSpeed;

                float mouseX = Input.GetAxis("Mouse Y");        //垂直视角
                mOffsetRot.x -= mouseX * Time.deltaTime * rotateSpeed;
            }
        }

        ScrollMouse();
        RotateCamera();

        // Runs once: shrinks the aspect by 0.08 and turns the gap to 1.90 into extra pull-back; a
        // 16:9 screen (1.778) becomes 1.698, giving aspectDis of about 1.82 added to every orbit
        // distance.
        if (first)
        {
            aspect = mCamera.aspect;
            {
                aspect = aspect - 0.08f;
                mCamera.aspect = aspect;
                aspectDis = (1.90f - aspect) * 9;
            }
            first = false;
        }

        if (Config.GetOpenVideo())
        {
            //6,7 视角远近
            //9,0 视角速度
            if (Input.GetKeyDown(KeyCode.Alpha6))       
            {
                // zOffset is the video zoom speed that ScrollMouse multiplies by the frame time.
                if (zOffset < zDepthMax)
                {
                    zOffset += zDepth_sub;
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                if (zOffset > zDepthMin)
                {
                    zOffset -= zDepth_add;
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                if (rotateSpeed < rotateMax)
                {
                    rotateSpeed += rotateOffset_add;
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                // rotateMin is private and never assigned, so the floor is 0.
                if (rotateSpeed > rotateMin)
                {
                    rotateSpeed -= rotateOffset_sub;
                }
            }
        }
    }

    private float rotateMin;

    public float aspectDis;


	/// <summary>
	/// 相机旋转
	/// </summary>
	public 
	void RotateCamera(bool forcibly = false)
	{		
		// isActivated is private and never set in this class, so it stays false and only a forced
		// call takes the mouse-orbit branch; the other branch uses angleSet and also adds the
		// rotated mOffsetPos, which the forced branch leaves out.
		if ((cameraTarget && isActivated) || forcibly)
		{
			y-=Input.GetAxis("Mouse Y")*ySpeed;
			x+=Input.GetAxis("Mouse X")*xSpeed;
            y = ClampAngle(y, yMinLimit, yMaxLimit);
            x = ClampAngle(x, xMinLimit, xMaxLimit);

			Quaternion rotation = Quaternion.Euler(y, x, 0);
			
			Vector3 angleTemp = Vector3.zero;
			angleTemp.x = 0;
			angleTemp.y = 0;
			angleTemp.z = -distanceLerp - aspectDis;
			Vector3 disSet = angleTemp;
			position = rotation * disSet + mvTarPos;
			// Set camera rotation
			mTrans.rotation = rotation;
			Position = position;
		}
		else
		{
			Quaternion rotation = Quaternion.Euler(angleSet);

			Vector3 disSet = new Vector3(0f, 0f, -distanceLerp - aspectDis) + mOffsetPos;
			// Set camera rotation
			mTrans.rotation = rotation;
			Position = rotation * disSet + mvTarPos;
		}
    }



    public float CameraRotateView
    {
        set
        {
            // With both yaw limits equal, ClampAngle allows a single yaw.
            xMinLimit = xMaxLimit = value;
        }
    }

    public void CalDistance()
    {
        // Video mode allows distances 10 to 49 and normal play 20 to 26; the temp bounds are reset
        // only in video mode.
        if (Config.GetOpenVideo())
        {
            zoomMin = 10;
            zoomMax = 49;
            zoomMinTemp = 10;
            zoomMaxTemp = 49;

        }
        else
        {
            zoomMax = 26;
            zoomMin = 20;
        }

        // Snaps both the target and the drawn distance to the farthest zoom, so the camera starts
        // fully pulled back without easing.
        distance = zoomMax;
        distanceLerp = distance;
        Quaternion rotation = Quaternion.Euler(y, x, 0);

        Vector3 angleTemp = Vector3.zero;
        angleTemp.x = 0;
        angleTemp.y = 0;
        angleTemp.z = -distanceLerp - aspectDis;
        Vector3 disSet = angleTemp;
        position = rotation * disSet + mvTarPos;
        // Set camera rotation
        mTrans.rotation = rotation;
        Position = position;
    }
	
	/// <summary>
	/// 滚轮拉伸镜头
	/// </summary>
	private
	void ScrollMouse()
	{
		float scroll = Input.GetAxis ("Mouse ScrollWheel");
		//directAlis > 0 放大镜头
		if (scroll != 0)
		{
			ScrollMouse(scroll);
		}
	}
	public void ScrollMouse(float directAlis)
	{
		if (GUIManager.ExceptDefaultViewIsRun())
		{
			return;	
		}

		if (Config.GetOpenVideo())
		{
			// Only the sign of the scroll counts here, and 0 is treated as zooming out.
			if (directAlis > 0)
			{
				distance -= Time.deltaTime * zOffset;
			}
			else
			{
				distance += Time.deltaTime * zOffset;
			}
			
			distance = ScrollLimit (distance, zoomMin, zoomMax);
		}
		else
		{
			// Distance starts from the currently drawn distance each time, then is moved by the
			// scroll amount and clamped.
			distance = distanceLerp;
			// Example: distanceLerp 24, scroll 0.1 and scrollSpeed 5 give 23.5, inside 20..26; a
			// scroll of -2 would give 34, clamped to 26.
			distance = ScrollLimit(distance - directAlis * scrollSpeed, zoomMin, zoomMax);
		}
    }

	public void ScrollMouseByDelta(float delta)
	{
		zoomMinTemp = zoomMin + delta;
		zoomMaxTemp = zoomMax + delta;

		float d = Vector3.Distance(mTrans.position, mvTarPos) + mOffsetPos.z;

		// delta cancels out of percent, and Mathf.Lerp clamps it to 0..1, so distanceLerp becomes
		// the actual distance plus delta within the shifted range; with zoom 20..26, d 23 and
		// delta 2 the result is 25. distance is untouched, so Update then eases back toward it.
		float percent = (d + delta - zoomMinTemp) / (zoomMaxTemp - zoomMinTemp);

		distanceLerp = Mathf.Lerp(zoomMinTemp, zoomMaxTemp, percent);
	}
	/// <summary>
	/// 放大缩小镜头限制
	/// </summary>
    private float ScrollLimit(float dist, float min, float max)
    {
        if (dist < min)
        {
            dist = min;
        }

        if (dist > max)
        {
            dist = max;
        }

        return dist;
    }
    /// <summary>
    /// 限制角度
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        // Wraps once and only beyond ±360, then clamps: 370 becomes 10, while 800 stays 440.
        if (angle < -360f)
        {
            angle += 360f;
        }

        if (angle > 360f)
        {
            angle -= 360f;
        }

        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// 摄像机视图
    /// </summary>
    public void StartLerpPos(float fSpeed, bool bRestoreFollow = true)
    {
        if (cameraTarget != null)
        {
            // Within 10 units on the ground plane the tracked point jumps to the target; farther
            // away LerpPos glides it there.
            float fDistance = MathUtils.Distance2D(mvTarPos.x, mvTarPos.z, cameraTarget.position.x, cameraTarget.position.z);
            if (fDistance < miRoleHorizon)
            {
                mvTarPos = cameraTarget.position;
                mbFollow = bRestoreFollow;
            }
            else
            {
                StartCoroutine(LerpPos(fSpeed, bRestoreFollow));
            }
        }
        else
        {
            mbFollow = bRestoreFollow;
        }
    }
    private IEnumerator LerpPos(float fSpeed, bool bRestoreFollow)
    {
        while (cameraTarget != null)
        {
            // Also ends when the target becomes null; the glide is only visible while mbFollow is
            // false, since OnUpdate otherwise copies the target position.
            if (MathUtils.Distance2DLessEqual(mvTarPos, cameraTarget.position, 0.1f))
            {
                break;
            }

            mvTarPos = Vector3.Lerp(mvTarPos, cameraTarget.position, fSpeed * Time.deltaTime);
            yield return null;
        }
        mbFollow = bRestoreFollow;
    }

    private 
    Vector3 Position
    {
		get
		{
			return mTrans.position;
		}
		
		set
        {
			// Every placement passes through here, so the shake offset and ZoomCamera's lift apply
			// to both rotate paths and to CalDistance.
			mTrans.position = mShakePos + value + Vector3.up * vHeight;
        }
    }
	#region 镜头震动
    /// <summary>
    /// 镜头震动
    /// </summary>
    /// <param name="shakeStrength"> 摇摆角度 </param>
    /// <param name="shakeTime"> 摇摆时间 </param>
	public 
	void StartShakeCamera( float shakeStrength = 0.2f, float rate = 14, float shakeTime = 0.4f)
    {
        mbInterruption = false;
        StartCoroutine(ShakeCamera(shakeStrength,rate, shakeTime));
	}

	/// <summary>
	/// 相机快速视屏特效
	/// </summary>
	/// <param name="zoomInTime">Zoom in time.</param>
	/// <param name="zoomWaitTime">Zoom wait time.</param>
	/// <param name="zoomOutTime">Zoom out time.</param>
	/// <param name="zoomDist">Zoom dist.</param>
	public
	void AutoZoomInAndZoomOutCamera( float zoomInTime, float zoomWaitTime, float zoomOutTime, float zoomDist)
	{
		if(mCamera != null)
		{
			try
			{
				mbInterruption = false;
				StartCoroutine(ZoomInAndZoomOutCamera(zoomInTime, zoomWaitTime, zoomOutTime, zoomDist));
				
			}
			catch(System.Exception e)
			{	
				mCamera.fieldOfView = ViewField;
                LogSystem.LogError(e.ToString());
			}
		}
	}
	
	private IEnumerator ZoomInAndZoomOutCamera(float zoomInTime, float zoomWaitTime, float zoomOutTime, float zoomDist)
	{
		
		float t = 0;
		// The zoom-in eases from the current field of view toward base plus zoomDist with a factor
		// that reaches 1 at zoomInTime.
		float tempViewField = ViewField;
		
		while (t < zoomInTime)
		{
			if(mbInterruption)
				break;
			
			t += Time.deltaTime;
			
			if(mCamera != null)
				mCamera.fieldOfView = Mathf.Lerp(mCamera.fieldOfView, tempViewField + zoomDist, t / zoomInTime);
			
			yield return null;
		}
		
		t = 0;
		
		while(t < zoomWaitTime)
		{
			if(mbInterruption)
				break;
			
			t += Time.deltaTime;
			
			yield return null;
		}
		
		t = 0;
		
		// This phase ignores mbInterruption, so an interrupted effect still returns the field of
		// view to ViewField.
		while (t < zoomOutTime)
		{
			t += Time.deltaTime;
			
			if(mCamera != null)
				mCamera.fieldOfView = Mathf.Lerp(tempViewField + zoomDist, ViewField, t / zoomOutTime);
			
			yield return null;
		}
		
		
	}

	/// <summary>
	/// 相机快速视屏特效
	/// </summary>
	/// <param name="zoomTime">Zoom time.</param>
	/// <param name="zoomDist">Zoom dist.</param>
	public
	void ZoomOutCamera(float zoomTime,  float zoomDist)
	{
		mbInterruption = false;
		StartCoroutine(ZoomCamera(zoomTime,  zoomDist));
	}
	private IEnumerator ZoomCamera(float zoomTime, float zoomDist)
	{
		float t = 0;
		while(t < zoomTime)
		{
			if(mbInterruption)
				yield break;
			
			t += Time.deltaTime;
			// vHeight is only changed here, so the camera stays lifted by zoomDist afterwards.
			vHeight = Mathf.Lerp(vHeight, zoomDist,  t / zoomTime);
			yield return null;
		}
	}

    private IEnumerator ShakeCamera( float shakeStrength = 0.2f,float rate = 14, float shakeTime = 0.4f)
    {
        float t = 0;

        if(shakeTime > 2f)
        {
            shakeTime = 2f;
        }
        float fEndTime = Time.time + shakeTime;
        float speed = 1f / shakeTime;
        while(Time.time < fEndTime)
        {
            if(!mbInterruption)
            {
                t += Time.deltaTime * speed;
                Vector3 vTemp = Vector3.zero;
                vTemp.x = Mathf.Sin(rate * t);
                vTemp.y = Mathf.Cos(rate * t);
                vTemp.z = 0.0f;

                // The offset circles at rate radians per unit of t, with t going from 0 to about 1
                // over the shake, while its radius shrinks from shakeStrength to 0; the defaults
                // give about 2.2 turns in 0.4 s.
                mShakePos = vTemp * Mathf.Lerp(shakeStrength, 0, t);
                yield return null;
            }
            else
            {
                // Interruption zeroes the offset at once; a normal finish leaves the last,
                // near-zero offset.
                mShakePos.x = mShakePos.y = mShakePos.z = 0;
                yield break;
            }
        }
    }

	public
	void ScreenShot(Rect rect, OnScreenShotCallBack callBack, params object[] args)
	{
		StartCoroutine (IEScreenShot (rect, callBack,args));
    }

	private 
	IEnumerator IEScreenShot(Rect rect, OnScreenShotCallBack callBack, params object[] args)
	{
		// Waiting for the end of the frame lets ReadPixels copy the finished image into an RGB24
		// texture the size of rect.
		yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

		tex.ReadPixels(rect, 0, 0);
		tex.Apply();
		if (callBack != null)
        {
			callBack(tex,args);
        }
    }

    private void OnDestroy()
    {
		this.mTrans = null;

    }
	#endregion 镜头震动

	public bool first = true;
	public float aspect = 1.65f;
}
