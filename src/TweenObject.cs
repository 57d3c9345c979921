/*
 * Moves this object in a straight line toward mvTarget while keeping it on the sampled ground
 * height, then snaps it onto the target and removes this component.
 */
using UnityEngine;

public class TweenObject : MonoBehaviour
{
    public Vector3 mvTarget;
    public float mfSpeed = 10;
    float mfStep;
    Vector3 mvForward;
    Vector3 mvAddDis;
    Transform mTrans;
    void Start ()
    {
        mTrans = transform;
        mvForward = (mvTarget - mTrans.position).normalized;
        // The step is fixed from the first frame's deltaTime, so the speed per second changes with
        // the frame rate.
        mfStep = Time.deltaTime * mfSpeed;
        mvAddDis = mvForward * mfStep;
    }
	
	void Update ()
    {
        mTrans.position += mvAddDis;
        if (GameScene.mainScene != null)
        {
            mTrans.position = new Vector3(mTrans.position.x, GameScene.mainScene.SampleHeight(mTrans.position,true), mTrans.position.z);
        }
        // The tolerance of one step plus 0.5 stops the object from overshooting forever. The final
        // snap also replaces the sampled height with the target's y.
        if (MathUtils.Distance2DLessEqual(mTrans.position, mvTarget, mfStep+0.5f))
        {
            mTrans.position = mvTarget;
            Destroy(this);
        }
	}
}
