/*
 * Each frame, sets the named clip's playback speed on this object's Animation component.
 */
using UnityEngine;


public class AnimationSpeed : MonoBehaviour
{
    public AnimationClip anim;
    public float speedAnim;

    void Start()
    {
    }

    void Update()
    {
        GetComponent<Animation>()[anim.name].speed = speedAnim;
    }
}
