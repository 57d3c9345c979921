/*
 * Caches the UINumLabel on child "TextHurt" in Awake. InitText strips the label's SpringPosition
 * and CritHurt components and sets its alpha to 1, its scale to one and its local position to
 * zero.
 */
using UnityEngine;


/// <summary>
/// Ngui 飘字Item，用于重置透明度，缩放与位置
/// </summary>
public class TextHurtLabel : MonoBehaviour
{
    /// <summary>
    /// 文字对象
    /// </summary>
    public UINumLabel label;

    void Awake()
    {
        if(transform.FindChild("TextHurt")!=null)
        {
            label = transform.FindChild("TextHurt").GetComponent<UINumLabel>();
        }
        else
        {
            LogSystem.Log("TextHurtLabel::Error", "Label is null");
        }
    }
    public void InitText()
    {
        // Returns with nothing reset if Awake found no "TextHurt" child.
        if( label ==null || label.gameObject == null )
            return;

        // Each component is removed only if present, through DelegateProxy.GameDestory, before the
        // transform and alpha are restored.
        SpringPosition _springPosition = label.gameObject.GetComponent<SpringPosition>();

        if( _springPosition != null )
        {
            DelegateProxy.GameDestory(_springPosition);
        }

		CritHurt _critHurt = label.gameObject.GetComponent<CritHurt>();

		if( _critHurt != null )
		{
			DelegateProxy.GameDestory(_critHurt);
		}

            label.alpha = 1;
            label.transform.localScale = Vector3.one;
            label.transform.localPosition = Vector3.zero;
    }
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
