/*
 * Pop-up mask view with UI flag 5 that only forwards show and hide to the base view and ignores
 * clicks.
 */
using UnityEngine;

public class CGMaskPanel : IView
{

    public CGMaskPanel():base("CGMaskPanel")
    {
        isPop = true;
        uiFlag = 5;
    }
    public override void OnStart()
    {
    
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
    }
}
