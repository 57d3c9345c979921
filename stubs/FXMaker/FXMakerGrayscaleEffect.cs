// Stand-in for FXMaker's grayscale camera effect: holds the ramp texture and shader it would draw
// the screen with; nothing is drawn here.
using UnityEngine;

public class FXMakerGrayscaleEffect : MonoBehaviour
{
    public Texture textureRamp;
    public Shader shader;
}
