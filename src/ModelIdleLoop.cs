using UnityEngine;

/// <summary>
/// Keeps a model shown in the interface moving: whenever its one-off action (an idle flourish) has
/// ended, it goes back to standing. Models in the scene get this from ActionControl; interface
/// models are no scene objects, so they carry this while shown.
/// </summary>
public class ModelIdleLoop : MonoBehaviour
{
    private AnimationProxy mProxy;

    void Start()
    {
        mProxy = GetComponent<AnimationProxy>();
    }

    void LateUpdate()
    {
        if (mProxy == null || mProxy.mAnimation == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(mProxy.GetPlayingAnimationName()))
        {
            ActionControl control = Instance.Get<ActionControl>();
            if (control != null)
            {
                control.DoAction(mProxy, ActionName.AC_STAND);
            }
        }
    }
}
