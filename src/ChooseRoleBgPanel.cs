/**
 * 创建角色界面背景Panel.
 */

using UnityEngine;

/// <summary>
/// Background of the role-creation screen. It loads its textures on start, sets the ring effect and
/// side flowers on show, and exposes public methods that tween the ring, the center flower and the
/// side flowers in and out.
/// </summary>
public class ChooseRoleBgPanel : SubUIObject
{
	private UITexture mBackWnd;
	public GameObject mgoLeftFlower;
	public GameObject mgoRightFlower;
	private GameObject mgoCenterFlower;
	GameObject moRoundEffect;

    UITexture panelEffect1;
    UITexture panelEffect2;
    UITexture panelEffect3;
    UITexture panelEffect4;

    /// <summary>
    /// The root object passed to the constructor, destroyed in OnDestroy.
    /// </summary>
    GameObject m_prefab;
    public ChooseRoleBgPanel(GameObject go)
        : base(go)
    {
        m_prefab = go;
    }

    //此方法会在start中调用
    //此方法的功能和start完全一样，主要配合subui写的
    public override void OnStart()
    {
        Debug.Log("ChooseRoleBgPanel");
        //调用父类方法
        base.OnStart();

        mBackWnd = GetChild<UITexture>("BackPanel/BackWnd");
        // Textures load asynchronously through SetUITex, so they may appear after OnStart returns.
        SetUITex(mBackWnd, ResourceDefine.UITexPath + "BackGrounds/pic_dadiban");

        mgoCenterFlower = GetChild("BackFlower/CenterFlower");
        moRoundEffect = GetChild("RoundEffect");

        panelEffect1 = GetChild<UITexture>("RoundEffect/panelEffect1");
        panelEffect2 = GetChild<UITexture>("RoundEffect/panelEffect2");
        panelEffect3 = GetChild<UITexture>("RoundEffect/panelEffect3");
        panelEffect4 = GetChild<UITexture>("RoundEffect/panelEffect4");

        SetUITex(panelEffect1, ResourceDefine.UITexPath + "CreateRole/jingwen1");
        SetUITex(panelEffect2, ResourceDefine.UITexPath + "CreateRole/jingwen2");
        SetUITex(panelEffect3, ResourceDefine.UITexPath + "CreateRole/jingwen3");
        SetUITex(panelEffect4, ResourceDefine.UITexPath + "CreateRole/jingwen4");

        //左右边花
        mgoLeftFlower = GetChild("BackFlower/LeftFlower");
        mgoRightFlower = GetChild("BackFlower/RightFlower");
    }
	
	public override void OnShow(params object[] args)
	{
		base.OnShow(args);

        Vector3 vVec1 = Vector3.zero;
        vVec1.x = 1.2f;
        vVec1.y = 1.2f;
        vVec1.z = 1.2f;

        // The ring is set almost at once, in 0.01 seconds, to scale 1.2 and alpha 0.
        // PlayJinWenEffectIn later tweens it from this state back to scale 1 and alpha 1.
        TweenScale weScale = TweenScale.Begin(moRoundEffect, 0.01f, vVec1);
        weScale.PlayForward();

        TweenAlpha tween = TweenAlpha.Begin(moRoundEffect, 0.01f, 0f);
        tween.PlayForward();

		//左边花移动速度参数
	    vVec1.x = -770f;
	    vVec1.y = 0f;
	    vVec1.z = 0;
		// Over 2 seconds with ease in and out, the left flower moves to x -770 and the right
		// flower to x 812, while both fade to alpha 1.
		TweenPosition twPos = TweenPosition.Begin(mgoLeftFlower, 2, vVec1);
		twPos.steeperCurves = true;
		twPos.method = UITweener.Method.EaseInOut;
		twPos.PlayForward();
		//右边花移动速度参数
	    vVec1.x = 812;
	    vVec1.y = 0;
        vVec1.z = 0;
		TweenPosition twPos1 = TweenPosition.Begin(mgoRightFlower, 2, vVec1);
		twPos1.steeperCurves = true;
		twPos1.method = UITweener.Method.EaseInOut;
		twPos1.PlayForward();

        //左边花动画
		TweenAlpha twAlpha = TweenAlpha.Begin(mgoLeftFlower,2,1);
		twAlpha.steeperCurves = true;
		twAlpha.method = UITweener.Method.EaseInOut;
		twAlpha.PlayForward();
        //右边花动画
		TweenAlpha twAlpha1 = TweenAlpha.Begin(mgoRightFlower,2,1);
		twAlpha1.steeperCurves = true;
		twAlpha1.method = UITweener.Method.EaseInOut;
		twAlpha1.PlayForward();

	}
	
	public override void OnDestroy()
	{
		// Base cleanup runs first. The background texture is then cleared and the fields nulled
		// before the root object is destroyed.
		base.OnDestroy();

        mBackWnd.mainTexture = null;
        mBackWnd = null;
        mgoCenterFlower = null;
        moRoundEffect = null;
        panelEffect1 = null;
        panelEffect2 = null;
        panelEffect3 = null;
        panelEffect4 = null;
        mgoLeftFlower = null;
        mgoRightFlower = null;

        DelegateProxy.GameDestory(m_prefab);
	}

    /// <summary>
    /// Nothing is loaded for a null texture. The loaded asset is applied as a Material, and
    /// UnloadAsset is called on the result whether or not it was applied.
    /// </summary>
    void SetUITex(UITexture tex, string path)
    {
        if (tex != null)
        {
            ResourceManager.LoadAsset(path,
            (VarStore args) =>
            {
                if (args[0] != null && tex != null)
                {
                    tex.material = (args[0] as Material);
                }
                ResourceManager.UnloadAsset(args);
            }
            );
        }
    }

    /// <summary>
    /// Tweens the ring back to scale 1 and alpha 1 over 1.2 seconds, and returns early when there
    /// is no ring object.
    /// </summary>
    public void PlayJinWenEffectIn()
    {
        if (moRoundEffect == null)
        {
            return;
        }

        Vector3 vVec1 = Vector3.zero;
        vVec1.x = 1f;
        vVec1.y = 1f;
        vVec1.z = 1f;

        TweenScale weScale = TweenScale.Begin(moRoundEffect, 1.2f, vVec1);
        weScale.PlayForward();

        TweenAlpha tween = TweenAlpha.Begin(moRoundEffect, 1.2f, 1f);
        tween.PlayForward();
    }

	/// <summary>
	/// Runs the ring tween first, then fades the center flower to alpha 0.7 over 1.5 seconds. The
	/// flower step is skipped when the flower is null.
	/// </summary>
	public void OnPlayCenterFlower()
	{
		PlayJinWenEffectIn();
		
		if(mgoCenterFlower == null)
		{
			return;
		}
		TweenAlpha twAlpha1 = TweenAlpha.Begin(mgoCenterFlower,1.5f,0.7f);
		twAlpha1.steeperCurves = true;
		twAlpha1.method = UITweener.Method.EaseInOut;
		twAlpha1.PlayForward();
	}

	/// <summary>
	/// Reverses the center flower and the ring. The flower fades to 0 over 2 seconds, and the ring
	/// returns to scale 1.2 and alpha 0 over 1.2 seconds, the same state OnShow sets.
	/// </summary>
	public void PlayJinWenEffectOut()
	{
		TweenAlpha twAlpha1 = TweenAlpha.Begin(mgoCenterFlower,2,0);
		twAlpha1.steeperCurves = true;
		twAlpha1.method = UITweener.Method.EaseInOut;
		twAlpha1.PlayForward();

        Vector3 vVec1 = Vector3.zero;
        vVec1.x = 1.2f;
        vVec1.y = 1.2f;
        vVec1.z = 1.2f;

        TweenScale weScale = TweenScale.Begin(moRoundEffect, 1.2f, vVec1);
        weScale.PlayForward();

        TweenAlpha tween = TweenAlpha.Begin(moRoundEffect, 1.2f, 0f);
        tween.PlayForward();

	}


	/// <summary>
	/// Moves the side flowers inward from where OnShow put them, the left from -770 to -401 and the
	/// right from 812 to 425, and dims both to alpha 0.1 over 2 seconds.
	/// </summary>
	public void PlayFlower()
	{
		//左边花
		Vector3 vVec1 = Vector3.zero;
	    vVec1.x = -401f;
	    vVec1.y = 0f;
        vVec1.z = 0f;

		TweenPosition twPos = TweenPosition.Begin(mgoLeftFlower, 2, vVec1);
		twPos.steeperCurves = true;
		twPos.method = UITweener.Method.EaseInOut;
		twPos.PlayForward();
        //右边花
	    vVec1.x = 425f;
	    vVec1.y = 0f;
	    vVec1.z = 0f;
		TweenPosition twPos1 = TweenPosition.Begin(mgoRightFlower, 2, vVec1);
		twPos1.steeperCurves = true;
		twPos1.method = UITweener.Method.EaseInOut;
		twPos1.PlayForward();

        //左边花
		TweenAlpha twAlpha = TweenAlpha.Begin(mgoLeftFlower,2,0.1f);
		twAlpha.steeperCurves = true;
		twAlpha.method = UITweener.Method.EaseInOut;
		twAlpha.PlayForward();
        //右边花
		TweenAlpha twAlpha1 = TweenAlpha.Begin(mgoRightFlower,2,0.1f);
		twAlpha1.steeperCurves = true;
		twAlpha1.method = UITweener.Method.EaseInOut;
		twAlpha1.PlayForward();



	}
}
