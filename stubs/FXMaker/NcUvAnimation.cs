// Stand-in for FXMaker's NcUvAnimation, which scrolls an effect material's texture coordinates.
// Nothing is drawn here: the component keeps the clock of its animation, which a reset starts
// again.
using UnityEngine;

public class NcUvAnimation : MonoBehaviour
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
