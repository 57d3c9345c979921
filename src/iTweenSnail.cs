/*
 * Moves its GameObject along a three-point path with iTween and, when the tween ends, passes the
 * stored args to the callback given to StartPlay.
 */
using System;
using UnityEngine;

public class iTweenSnail : MonoBehaviour
{
    private object[]          mArgs;
    public Action<object[]> OniTweenComplete;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void StartPlay(Vector3 vecfrom, Vector3 veccenter, Vector3 vecto, float time, bool islocal = true, Action<object[]> callback = null, object[] args = null)
    {
        Vector3[] path = new Vector3[3];
        path[0] = vecfrom;
        path[1] = veccenter;
        path[2] = vecto;
        OniTweenComplete = callback;
        mArgs = args;
        // The "oncomplete" name makes iTween call OnComplete here; a later StartPlay replaces the
        // callback and args.
        iTween.MoveTo(this.gameObject, iTween.Hash("path", path, "movetopath", true, "time", time, "easetype", iTween.EaseType.linear, "islocal", islocal, "target", this.gameObject, "oncomplete", "OnComplete"));
    }

    void OnComplete()
    {
        if (OniTweenComplete != null)
            OniTweenComplete(mArgs);
    }
}
