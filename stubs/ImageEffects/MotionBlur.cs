// Stand-in for the MotionBlur camera effect of Unity's Standard Assets. Callers only switch it
// off (enabled); nothing is drawn here.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
}
