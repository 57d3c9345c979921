/*
 * Tip pop-up that plays an entry animation and then closes itself. When shown, the end of the
 * position tween enables the sprite animation. The end of the alpha tween adds a timer named
 * "EnterEnemyPanel" with the value 1 that calls Hiding.
 */
using UnityEngine;


public class EnterEnemyPanel : IView
{
    private UISpriteAnimation spriteAnim;
    private TweenPosition animaTwPos;
    private TweenAlpha contentAlpha;

    public EnterEnemyPanel()
        : base("EnterEnemyPanel")
    {
        isPop = true;
        uiFlag = (int)UIFlags.UIFlag_Tips;
    }

    public override void OnStart()
    {
        spriteAnim = GetChild<UISpriteAnimation>("content/animation");
        spriteAnim.perfect = false;
        contentAlpha = GetChild<TweenAlpha>("content");
        // The position tween and the sprite animation sit on the same child object.
        animaTwPos = GetChild<TweenPosition>("content/animation");
    }

    public override void OnShow()
    {
        base.OnShow();
        animaTwPos.SetOnFinished(SetOnFinishedEnable);
        contentAlpha.SetOnFinished(SetOnFinishedTimer);
    }

    private void SetOnFinishedEnable()
    {
        spriteAnim.enabled = true;
    }

    private void SetOnFinishedTimer()
    {
        TimerManager.AddTimer("EnterEnemyPanel", 1, Hiding);
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnDestroy()
    {
        spriteAnim = null;
        animaTwPos = null;
        contentAlpha = null;
        base.OnDestroy();
    }
}
