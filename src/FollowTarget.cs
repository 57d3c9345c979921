/*
 * Snaps this object's position to mTarget every frame and destroys its own GameObject once mTarget
 * is unset or its object has been destroyed.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Transform mTarget = null;

    private Transform mTrans = null;
    
    // Use this for initialization
	void Start () 
    {
        mTrans = transform;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (mTarget != null)
        {
            mTrans.position = mTarget.position;
        }
        else
        {
            DestroyUtils.GameDestory(gameObject);
        }
	}

    void OnDestroy()
    {
        mTarget = null;
        mTrans = null;
    }
}
