using UnityEngine;

/// <summary>
/// The frame shown around the selected skill icon: it moves under the icon's parent, sizes
/// itself to the icon plus a border on each side, draws above the icon and fades in.
/// </summary>
public class SkillSelectFrame : MonoBehaviour
{
    public void ShowSkillSelectFrame(Transform parent, int depth, float size, float border, float fadeTime)
    {
        gameObject.SetActive(true);
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        int frameSize = Mathf.RoundToInt(size + border * 2f);
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].depth = depth + 1;
            widgets[i].width = frameSize;
            widgets[i].height = frameSize;
        }
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = 0f;
            TweenAlpha.Begin(gameObject, fadeTime, 1f);
        }
    }
}
