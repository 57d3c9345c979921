public class AdaptiveRenderQueue : UnityEngine.MonoBehaviour
{
}
