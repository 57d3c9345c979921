using UnityEngine;

/// <summary>
/// The scene's looping weather effect (rain, snow): it follows the player's model, which the role
/// sets when it is made and clears when it is gone.
/// </summary>
public class LoopWeather : MonoBehaviour
{
    static Transform mTarget;

    public static void SetTarget(Transform target)
    {
        mTarget = target;
    }

    void LateUpdate()
    {
        if (mTarget != null)
        {
            transform.position = mTarget.position;
        }
    }
}
