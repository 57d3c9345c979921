using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Component attached on demand to a tweened object so the tween's "iTweenCallBack" message can
/// reach a delegate; it removes itself after firing once.
/// </summary>
public class IViewTween : MonoBehaviour
{
    public object obj;
    private IViewTweenCallBackDelegate callback;

    /// <summary>
    /// go 弹入动画
    /// </summary>
    /// <param name="go"></param>
    public static void ScaleTweenIn(GameObject go, IViewTweenCallBackDelegate cb, object obj = null)
    {
        CreateCallBack(go, cb, obj);
        // Starts at 0.1 rather than zero in x and y, with z kept at 1, so the object grows from a
        // small visible size up to Vector3.one.
        Vector3 from = Vector3.zero;
        from.x = 0.1f;
        from.y = 0.1f;
        from.z = 1f;
        go.transform.localScale = from;
        // The "oncomplete" name must match the private iTweenCallBack method below, because iTween
        // sends it as a message to the same GameObject.
        iTween.ScaleTo(go, iTween.Hash("speed", 4f, "easeType", iTween.EaseType.easeOutBack, "scale", Vector3.one, "oncomplete", "iTweenCallBack"));
    }

    public static void ScaleTweenOut(GameObject go, IViewTweenCallBackDelegate cb, object obj = null)
    {
        CreateCallBack(go, cb, obj);
        Vector3 to = Vector3.zero;
        to.x = 0.1f;
        to.y = 0.1f;
        to.z = 1f;
        // No start scale is set, so the shrink runs from whatever scale the object currently has.
        iTween.ScaleTo(go, iTween.Hash("speed", 6f, "easeType", iTween.EaseType.easeInBack, "scale", to, "oncomplete", "iTweenCallBack"));
    }

    public static void MoveTween(GameObject go, Vector3 pos, IViewTweenCallBackDelegate cb, object obj = null)
    {
        CreateCallBack(go, cb, obj);
        iTween.MoveTo(go, iTween.Hash("speed", 2000f, "easeType", iTween.EaseType.easeOutExpo, "islocal", true, "position", pos, "oncomplete", "iTweenCallBack"));
    }

    /// <summary>
    /// Reuses an existing component, so a second tween on the same object replaces the earlier
    /// callback and argument instead of stacking them.
    /// </summary>
    private static IViewTween CreateCallBack(GameObject go, IViewTweenCallBackDelegate cb, object obj = null)
    {
        IViewTween cb2 = go.GetComponent<IViewTween>();
        if (cb2 == null)
        {
            cb2 = go.AddComponent<IViewTween>();
        }
        cb2.SetCallBack(cb, obj);
        return cb2;
    }

    public void SetCallBack(IViewTweenCallBackDelegate cb, object arge = null)
    {
        callback = cb;
        obj = arge;
    }

    /// <summary>
    /// Invoked by name from iTween and from the NGUI tweens below. The component destroys itself
    /// afterwards unless the callback set a new one, so each callback fires at most once.
    /// </summary>
    void iTweenCallBack()
    {
        IViewTweenCallBackDelegate cb = callback;
        callback = null;
        if (cb != null)
            cb(this);
        if (callback == null)
        {
            obj = null;
            Destroy(this);
        }
    }


    public static void MenuTween(List<GameObject> menus, Vector3[] pos, bool isTween)
    {
        // pos must hold at least menus.Count entries. Each menu starts 0.01 s after the previous
        // one, e.g. the fifth menu waits 0.04 s.
        for (int i = 0; i < menus.Count; i++)
        {
            if (isTween)
            {
                iTween.MoveTo(menus[i], iTween.Hash("time", 0.3f, "easeType", iTween.EaseType.easeOutBack, "islocal", true, "delay", i * 0.01f, "position", pos[i]));
            }
            else
            {
                menus[i].transform.localPosition = pos[i];
            }
        }
    }

  

	/// <summary>
	/// 改变透明度函数
	/// </summary>
	/// <param name="go"></param>
	/// 物体
	/// <param name="cb"></param>
	/// 动画播放完后执行的回调
	/// <param name="time"></param>
	/// 时间
	/// <param name="from"></param>
	/// 起始透明度
	/// <param name="to"></param>
	/// 结束的透明度
	/// 
	public static void TweenAlphaFun(GameObject go, IViewTweenCallBackDelegate cb,float time, float from, float to, object obj = null)
	{
		TweenAlpha alpha = TweenAlpha.Begin(go, time, to);
		alpha.from = from;
		alpha.to = to;

		// Without a callback no IViewTween is attached, and the tween finishes silently.
		if (cb != null) 
		{
			CreateCallBack (go, cb, obj);
			alpha.eventReceiver = go;
			alpha.callWhenFinished = "iTweenCallBack";
		}
	}
	/// <summary>
	/// 物体缩放动画函数
	/// </summary>
	/// <param name="go"></param>
	/// 物体
	/// <param name="cb"></param>
	/// 动画播放完后执行的回调
	/// <param name="time"></param>
	/// 时间
	/// <param name="from"></param>
	/// 原始大小
	/// <param name="to"></param>
	/// 缩放到那个尺寸
	/// <param name="method"></param>
	/// 动画类型
	public static void TweenScaleFun(GameObject go, IViewTweenCallBackDelegate cb,float time, Vector3 from, Vector3 to, UITweener.Method method = UITweener.Method.Linear, object obj = null)
	{
		// Begin is given the start scale as its target, and from and to are then overwritten, so
		// only from and to decide the animation.
		TweenScale scale = TweenScale.Begin(go, time, from);
		scale.method = method;
		scale.from  = from;
		scale.to = to;

		if (cb != null) {
			CreateCallBack (go, cb, obj);
			scale.eventReceiver = go;
			scale.callWhenFinished = "iTweenCallBack";
		}
	}
	/// <summary>
	/// 物体移动函数
	/// </summary>
	/// <param name="go"></param>
	/// 物体
	/// <param name="spring"></param>
	/// 动画播放完后执行的回调
	/// <param name="time"></param>
	/// 时间
	/// <param name="from"></param>
	/// 起始位置
	/// <param name="to"></param>
	/// 移动到的位置
	/// <param name="method"></param>
	/// 动画类型
	public static void TweenPositionFun(GameObject go,SpringPosition.OnFinished spring,float time, Vector3 from, Vector3 to, UITweener.Method method = UITweener.Method.Linear, object obj = null)
	{
		// The object is snapped to from first because SpringPosition springs from the current
		// local position. The method argument is not used.
		go.transform.localPosition = from;
		SpringPosition position = SpringPosition.Begin(go, to, time);
		if (spring != null) {
			position.onFinished = spring;
		}
		position.obj = obj;
	}
}
