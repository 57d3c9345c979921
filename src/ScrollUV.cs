/*
 * Scrolls the renderer's main texture along one axis every frame by speed times frame time, and
 * wraps the offset back to zero once it reaches 1.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour
{
    // Direction of the scrolling effect.
    public enum Direction
    {
        Vertical,
        Horizontal
    };

    public float speed; // The scrolling speed.
    public Direction direction; // The scrolling direction.

    private Vector2 offset = new Vector2();

    void Update()
    {
        if (direction == Direction.Vertical)
        {
            offset.y += speed * Time.deltaTime;
            if (offset.y >= 1f)
            {
                // Resetting to 0 instead of subtracting 1 drops the overshoot: 0.98 + 0.05 = 1.03
                // becomes 0, not 0.03. A negative speed never reaches 1, so it never wraps.
                offset.y = 0.0f;
            }
        }
        else
        {
            offset.x += speed * Time.deltaTime;
            if (offset.x >= 1f)
            {
                offset.x = 0.0f;
            }
        }

        GetComponent<Renderer>().material.mainTextureOffset = offset;
    }
}
