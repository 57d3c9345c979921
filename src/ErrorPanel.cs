/*
 * Shows short floating messages. Each non-empty string passed to OnShow(object) becomes a copy of
 * the hidden "item" template, which moves upward and destroys itself after half a second.
 */
using UnityEngine;


public class ErrorPanel : IView
{
    private UnityEngine.GameObject m_item;

    public ErrorPanel()
        : base("ErrorPanel")
    {
    }

    public override void OnStart()
    {
        // The template is found once and kept hidden; only its clones are shown.
        m_item = m_UIPrefab.transform.FindChild("item").gameObject;
        m_item.SetActive(false);

        uiFlag = (int)ViewFlag.Fade;
    }

    /// <summary>
    /// 显示界面 
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// A non-string argument becomes null through the as cast, and nothing is shown.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        CreateContent(arge as string);
    }

    public void CreateContent(string content)
    {
        if (string.IsNullOrEmpty(content) == true)
        {
            return;
        }

        GameObject item = UnityEngine.Object.Instantiate(m_item) as GameObject;
        DestroyForTime dtm = item.AddComponent<DestroyForTime>();
        dtm.time = 0.5f;
        dtm.isDestory = true;

        item.transform.parent = m_item.transform.parent;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);

        UILabel lable = item.GetComponentInChildren<UILabel>();
        if (lable != null)
        {
            lable.text = content;

            UISprite sprite = item.GetComponentInChildren<UISprite>();
            if (sprite != null)
            {
                // The background grows with the label: a label 30 high gives a sprite 70 high.
                sprite.height = lable.height + 40;

                Vector3 pos = Vector3.zero;
                // Clones start at local zero and tween to y 170 over 0.5 seconds, the same span as
                // their DestroyForTime lifetime.
                pos.y = 170.0f;

                TweenerManager.Instance.BeginPosition(item, 0.5f,
                        pos, string.Empty, 0.0f);
            }
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnDestroy()
    {
        m_item = null;
        base.OnDestroy();
    }
}
