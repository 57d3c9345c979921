// Stand-in for FXMaker's NcDelayActive, which shows an effect object after a delay. Nothing is
// drawn here: the component keeps the clock of its animation, which a reset starts again.
using UnityEngine;

public class NcDelayActive : MonoBehaviour
{
    // Seconds since the animation started.
    private float elapsed;

    private void Update()
    {
        elapsed += Time.deltaTime;
    }

    public void ResetAnimation()
    {
        elapsed = 0f;
    }
}
