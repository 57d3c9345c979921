/*
 * Shows a loading screen during a scene switch: a full-screen background texture and a line of tip
 * text. OnShow with a SwitchInfo, or a call to SetSwitchInfo, stores the texture name and the tip
 * and then requests the asset; OnLoadTexturesOk applies the material and the tip when the asset
 * arrives and unloads the load arguments. OnHide clears the material.
 */
using UnityEngine;
using System;

public class SwitchScenePanel : IView
{
    private UITexture mBgTex;
    private UILabel mTips;

    private string mstrInfo;
    private string mstrSP;

    public SwitchScenePanel()
        : base("SwitchScenePanel")
    {
    }

    public override void OnStart()
    {
        mBgTex = GetChild<UITexture>("TexAnchor/BgTex");
        mTips = GetChild<UILabel>("textAnchor/switchTips");

    }

    public void OnLoadTexturesOk(VarStore args)
    {
        Material mat = args[0] as Material;

        if (mat != null)
        {
            mBgTex.material = mat;
            // The tip is read when the callback runs, so the text shown is whatever was stored
            // last; it is set only when a material arrived.
            mTips.text = mstrInfo;
            // The size is the resolution times the orthographic size rounded up; for example, a
            // width of 1280 at size 1.2 gives 1280 × 2 = 2560.
            mBgTex.width  = ResolutionConstrain.Instance.width * Mathf.CeilToInt(Camera.main.orthographicSize);
            mBgTex.height = ResolutionConstrain.Instance.height * Mathf.CeilToInt(Camera.main.orthographicSize);
        }

        ResourceManager.UnloadAsset(args);
    }

    public void SetSwitchInfo(string strSpName, string strInfo)
    {
        mstrSP = strSpName;
        mstrInfo = strInfo;
        ResourceManager.LoadAsset(ResourceDefine.UITexPath + strSpName, new AssetCallBack(OnLoadTexturesOk), null);
    }

    public override void OnShow(System.Object arge)
    {
        base.OnShow(arge);
        SwitchInfo info = arge as SwitchInfo;
        mstrSP = info.strSP;
        mstrInfo = info.strInfo;
        ResourceManager.LoadAsset(ResourceDefine.UITexPath + mstrSP, new AssetCallBack(OnLoadTexturesOk), null);
    }

    public override void OnShow()
    {

    }


    public override void OnHide()
    {                
    	mBgTex.material = null;
    }
    
    public override void OnClick(GameObject sender, System.Object param)
    {

    }

    public override void OnDestroy()
    {
        mBgTex = null;
        mTips = null;

        base.OnDestroy();
    }


    public class SwitchInfo
    {
        public string strInfo;
        public string strSP;
    }
}
