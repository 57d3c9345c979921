/*
 * Pops up an athletics badge over a fixed background texture. OnShow compares its string argument
 * with the AthleticsMiddleRecord and AthleticsHighRecord config values and loads the matching
 * badge texture. Any other value leaves the icon as it was. A click anywhere on the panel hides
 * it.
 */
using UnityEngine;

public class AthieticsCongratulationsPanel : IView
{
    private UITexture micon;
    private UITexture mBackground;

    public AthieticsCongratulationsPanel() : base("AthieticsCongratulationsPanel")
	{
        isBgReceiveEvent = true;
        isPop = true;
	}

    public override void OnStart()
    {
        mBackground = this.GetChild <UITexture>("back");
        micon = this.GetChild<UITexture>("icon");
    }

    public override void OnShow(object args)
    {
        base.OnShow();
        string reward = args as string;
        UtilTools.SetMainTexture(mBackground, ResourceDefine.AchieticsPath + "jingjichanghuizhangdi");
        if (reward == GameConfigManager.GetConfigDataById("AthleticsMiddleRecord"))
        {
            UtilTools.SetMainTexture(micon, ResourceDefine.AchieticsPath + "chujihuizhang");
        }
        else if (reward == GameConfigManager.GetConfigDataById("AthleticsHighRecord"))
        {
            UtilTools.SetMainTexture(micon, ResourceDefine.AchieticsPath + "gaojihuizhang");
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        Hiding();
    }
    
    public override void OnDestroy()
    {
        micon = null;
        mBackground = null;
        base.OnDestroy();
    }
}
