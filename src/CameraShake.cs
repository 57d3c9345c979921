/*
 * Shakes the object it is attached to with iTween and reports the end of each shake through
 * shakeCallBack. Awake caches the transform and registers the component with Instance.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	private Transform mCam; 							//兼容3D摄像机、2D摄像机
	
	void Awake(){
		mCam = base.transform;
        Instance.Set<CameraShake>(this, true);
	}
	
	//水平震动
	public  void Shake1(float time)   //time 设0.2~0.5
	{
		// iTween calls the named oncomplete method on the shaken object, here this component's own
		// object, so iTweenCallBack runs when each shake ends.
		iTween.ShakePosition(mCam.gameObject, iTween.Hash("amount", Vector3.up * 0.5f, "time",time,"oncomplete", "iTweenCallBack")); 
	}
	//垂直震动
	public  void Shake2(float time)   //time 设0.2~0.5
	{
		iTween.ShakePosition(mCam.gameObject, iTween.Hash("amount", Vector3.right * 0.5f, "time",time,"oncomplete", "iTweenCallBack")); 
	}
	//水平+垂直震动
	public  void Shake3(float time)   //time 设0.2~0.5
	{
        iTween.ShakePosition(mCam.gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0), "time", time, "oncomplete", "iTweenCallBack")); 
	}
	///震动震动完成后自动执行的回调函数
	private void iTweenCallBack()
	{

        if (shakeCallBack != null)
        {
            shakeCallBack(this);
        }
	}

    public ShakeEvent shakeCallBack;
}
