/*
 * Pop-up that shows a badge for a reached arena record. OnShow always sets the background texture,
 * then compares its string argument with the "AthleticsMiddleRecord" and "AthleticsHighRecord"
 * config values to choose the badge icon. Any click hides the panel.
 */
using System.Text;
using UnityEngine;

public class AchieticsCongratulationsPanel : IView
{
    UITexture micon;
    UITexture mBackground;

    public AchieticsCongratulationsPanel() : base("AchieticsCongratulationsPanel")
    {
        isBgReceiveEvent = true;
        isPop = true;
    }
    
    public override void OnStart()
    {
        mBackground = GetChild<UITexture>("back");
        micon = GetChild<UITexture>("icon");
    }

    public override void OnShow(object args)
    {
        base.OnShow();

        string tmReward = args as string;

        UtilTools.SetMainTexture(mBackground, UtilTools.StringBuilder(ResourceDefine.AchieticsPath, "jingjichanghuizhangdi"));

        // If the argument is not a string, or matches neither config value, the icon keeps the
        // texture from an earlier show, or has none.
        if (tmReward == GameConfigManager.GetConfigDataById("AthleticsMiddleRecord"))
        {
            UtilTools.SetMainTexture(micon, UtilTools.StringBuilder(ResourceDefine.AchieticsPath, "chujihuizhang"));
        }
        else if (tmReward == GameConfigManager.GetConfigDataById("AthleticsHighRecord"))
        {
            UtilTools.SetMainTexture(micon, UtilTools.StringBuilder(ResourceDefine.AchieticsPath, "gaojihuizhang"));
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
