using UnityEngine;

/// <summary>
/// Holds the game's render resolution: the screen's, lowered to at most MAX_HEIGHT lines with the
/// screen's aspect.
/// </summary>
public class ResolutionConstrain : Singleton<ResolutionConstrain>
{
    const int MAX_HEIGHT = 720;

    public int width;
    public int height;

    public void init()
    {
        width = Screen.width;
        height = Screen.height;
        if (height > MAX_HEIGHT)
        {
            width = Mathf.RoundToInt(width * (float)MAX_HEIGHT / height);
            height = MAX_HEIGHT;
            Screen.SetResolution(width, height, Screen.fullScreen);
        }
    }
}
