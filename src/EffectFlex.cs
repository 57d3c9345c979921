/*
 * Stretches this object along its z axis from where it stood when FollowTartget was called to a
 * point one unit above the target. It destroys itself whenever the target is missing.
 */
using UnityEngine;

public class EffectFlex : MonoBehaviour 
{
    private CGameObject moTarget = null;
    private Vector3 mvPos = Vector3.zero; 


    public void FollowTartget(CGameObject goTarget)
    {
        if (goTarget == null)
        {
            DelegateProxy.GameDestory(gameObject);

            return;
        }
        moTarget = goTarget;
        mvPos = transform.position;
    }

    void OnDestroy()
    {
        moTarget = null;
    }

	// Update is called once per frame
	void Update () 
    {
        if (moTarget == null)
        {
            DelegateProxy.GameDestory(gameObject);
            return;
        }

        Vector3 endPos = moTarget.Position;
        endPos.y += 1.0f;
        // With t = 1 the lerp returns endPos, so the scale is the full distance: a start of
        // (0,0,0) and a target at (0,0,4) give a z scale of √17 ≈ 4.12.
        Vector3 lerpPos = Vector3.Lerp(mvPos, endPos, 1f);

        transform.LookAt(endPos);
        float distance = Vector3.Distance(lerpPos, mvPos);
        Vector3 localScale = Vector3.one;
        localScale.z = distance;
        transform.localScale = localScale;
	}
}
