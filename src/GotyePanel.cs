/*
 * Pop-up under the Gotye UI flag that fills its two labels with localized UI texts each time it is
 * shown. It has no click handling and drops its label references on destroy.
 */
using UnityEngine;


public class GotyePanel : IView
{
    /// <summary>
    /// Same text as the name passed to the base constructor.
    /// </summary>
    public const string Name = "GotyePanel";

    private UILabel mLab1 = null;
    private UILabel mLab2 = null;

    public GotyePanel() : base("GotyePanel")
    {
        isPop = true;
        uiFlag = (int)UIFlags.UIFlag_Gotye;
    }

    public override void OnStart()
    {
        mLab1 = GetChild<UILabel>("Label1");
        mLab2 = GetChild<UILabel>("Label2");
    }

    public override void OnShow()
    {
        base.OnShow();

        mLab1.text = TextManager.GetUIString("UI10273");
        mLab2.text = TextManager.GetUIString("UI10274");
    }

    public override void OnHide()
    {
        //不需要处理
    }

    public override void OnClick(GameObject sender, object param)
    {

    }

    public override void OnDestroy()
    {
        mLab1 = null;
        mLab2 = null;
    }
}
