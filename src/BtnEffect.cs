/*
 * Plays a button click effect. The Effect2 child flashes for 0.1 seconds via a timer. The Effect1
 * child is reset to opaque, unit scale and no rotation, then fades, shrinks to zero and turns 180
 * degrees over two seconds.
 */
using UnityEngine;

public class BtnEffect  {
	public static void PlayBtnEffect(GameObject btn,float time = 0f)
    {
        GameObject effect2 = IView.GetChild("Effect2", btn);
        GameObject effect1 = IView.GetChild("Effect1", btn);
        effect2.SetActive(true);
        effect1.SetActive(true);
        UIRect uiRect = effect1.GetComponent<UIRect>();
        uiRect.alpha = 1f;
        // Resetting first lets a repeated click replay from the full state even after the previous
        // tween has shrunk it away.
        effect1.transform.localScale = Vector3.one;
        effect1.transform.localRotation = Quaternion.identity;
        TimerManager.AddTimer("BtnEffect", 0.1f, HideEffect, effect2);
        TweenerManager.Instance.BeginAlpha(effect1, 2f, 0);
        TweenerManager.Instance.BeginScale(effect1, 2f, Vector3.zero);
        TweenerManager.Instance.BeginRotation(effect1, 2f, Quaternion.Euler(0f,0f,180f));
    }
    static void HideEffect(params object[] args)
    {
        GameObject effect2 = (GameObject)args[0];
        effect2.SetActive(false);
    }
    
}
