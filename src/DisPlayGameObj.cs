/*
 * Shows mTarget after a configured delay, then removes only this component.
 */
using UnityEngine;

public class DisPlayGameObj : MonoBehaviour {

    public GameObject mTarget = null;
    public float mfTime = 5f;

    // Use this for initialization
    void Start () {
        // The config value replaces the inspector's 5 seconds; if it can't be parsed the delay is
        // 0 and the first Update shows mTarget.
        mfTime = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("MaxDisPlayGameObjTime"), 0f);
    }

    // Update is called once per frame
    void Update ()
    {
        if (mfTime <= 0f)
        {
            if (mTarget != null && !mTarget.activeSelf)
            {
                mTarget.SetActive(true); 
            }

            Destroy(this);
        }
        else
        {
            mfTime -= Time.deltaTime;
        }
    }
}
