/*
 * Loading-screen view. Each time it is shown, it switches to the next of two background textures,
 * and a static counter keeps that rotation going across instances. A caller moves the progress bar
 * through SetLoadingBar. OnStart must run first: it looks up the widgets, hides the bar and
 * stretches the background to the UI camera's width.
 */
using UnityEngine;
using System;
public class CGLoadingPanel : IView
{
	public const string Name = "CGLoadingPanel";
    private struct AudioSourceInfo
    {
       public AudioSource audio;
       public float Volume;
    }
    /// <summary>
    /// Together with width, this maps progress to the effect's x as x = defualtMin - width * ratio,
    /// so ratio 0 gives -488 and ratio 1 gives -488 + 873 = 385.
    /// </summary>
    private const float defualtMin = -488;
    private const int width = -873;
    private const float miThumbWidth = 886;
    /// <summary>
    /// This is static, so the background rotation carries on across panel instances; OnShow reads
    /// it and then increments it.
    /// </summary>
    private static int CurIndex = 0;

    private string[] BackBgs;
    private string mstrUpFlower;
    private string mstrBottomFlower;
    private UITexture m_back;
    private UISprite m_effect;
    private UISprite m_back_thumb;
    
    public CGLoadingPanel()
		:base(CGLoadingPanel.Name)
	{
        this.uiFlag = 3;
        this.isSound = false;
        BackBgs = new string[] 
        { 
            UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/loadingbeijing2"),
            UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/loadingbeijing3"),
        };
    }
    public override void OnStart()
    {
        this.isPop = true;
        this.uiFlag = 6;
        m_back = GetChild<UITexture>("back");
        m_effect = GetChild<UISprite>("Progress/effect");
        m_back_thumb = GetChild<UISprite>("Progress/back_thumb");
        if (m_back_thumb != null)
        {
            m_back_thumb.fillAmount = 0f;
            m_back_thumb.gameObject.SetActive(false);
        }
        //调整加载图片宽度
        if (m_back != null)
        {
            // This fallback is used when no object tagged UICamera exists or that object has no
            // Camera.
            float orthographicSize = 2.2f;
            GameObject obj = GameObject.FindWithTag("UICamera");
            if (obj != null)
            {
                Camera cam = obj.GetComponent<Camera>();
                if (cam != null)
                {
                    orthographicSize = cam.orthographicSize;
                }
            }
            // Example: a constrained width of 1000 with the fallback size 2.2 gives a texture
            // width of 2200.
            m_back.width = (int)(ResolutionConstrain.Instance.width * orthographicSize);
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        // The modulo keeps the index inside the two entries, so successive shows alternate between
        // them.
        string bgPath = BackBgs[CurIndex++ % BackBgs.Length];
        UtilTools.SetMainTexture(m_back, bgPath);
    }
	
	public void SetLoadingBar(float value, float max)
	{
        try
        {
            if (m_back_thumb != null)
            {
                if (!m_back_thumb.gameObject.activeSelf)
                {
                    m_back_thumb.gameObject.SetActive(true);
                }
                // Width grows linearly: value 50 of max 100 gives 886 * 0.5 = 443. A max of 0
                // makes the ratio infinite or NaN, Convert.ToInt32 throws, and the catch below
                // logs it, so the effect is not moved on that call.
                m_back_thumb.width = Convert.ToInt32(miThumbWidth * value / max);
            }
            if (m_effect != null)
            {
                Vector3 effectPos = new Vector3();
                // Example at ratio 0.5: -488 - (-873 * 0.5) = -488 + 436.5 = -51.5; y keeps its
                // current value.
                effectPos.x = defualtMin - width * (value / max);
                effectPos.y = m_effect.transform.localPosition.y;
                effectPos.z = 0;
                m_effect.transform.localPosition = effectPos;
            }

        }
        catch (Exception e)
        {
            LogSystem.LogError(e.ToString());
        }
	}

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnDestroy()
    {
        if (m_back != null)
        {
            m_back.mainTexture = null;
        }
        if (m_back_thumb != null)
        {
            m_back_thumb = null;
        }
        m_effect = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
    }
}
