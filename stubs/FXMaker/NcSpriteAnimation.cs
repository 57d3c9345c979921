// Stand-in for FXMaker's NcSpriteAnimation, which plays an effect's sprite-sheet frames. Nothing is
// drawn here: the component keeps the clock of its animation, which a reset starts again.
using UnityEngine;

public class NcSpriteAnimation : MonoBehaviour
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
