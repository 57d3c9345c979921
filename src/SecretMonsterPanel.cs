/*
 * A full-screen blocking pop-up that plays a content animation in two stages. When the position
 * tween on the animation finishes, it starts the sprite animation; when the content's alpha tween
 * finishes, the panel hides itself. Both finish callbacks are set again on each show.
 */
using UnityEngine;

public class SecretMonsterPanel : IView
{
    private UISpriteAnimation spriteAnim;
    private TweenPosition animaTwPos;
    private TweenAlpha contentAlpha;
    public SecretMonsterPanel()
        : base("SecretMonsterPanel")
    {
        isPop = true;
        uiFlag = UIFlag.BLOCKFULL;
    }

    public override void OnStart()
    {
        spriteAnim = this.GetChild<UISpriteAnimation>("content/animation");
        contentAlpha = this.GetChild<TweenAlpha>("content");
        animaTwPos = this.GetChild<TweenPosition>("content/animation");
    }

    public override void OnShow()
    {
        base.OnShow();
        // OnStart must have run first, since both tweens are looked up there.
        animaTwPos.SetOnFinished(SetOnFinishedEnable);
        contentAlpha.SetOnFinished(SetOnFinishedHide);
    }

    void SetOnFinishedEnable()
    {
        spriteAnim.enabled = true;
    }

    void SetOnFinishedHide()
    {
        Hiding();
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
