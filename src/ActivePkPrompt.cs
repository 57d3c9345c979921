/// <summary>
/// Popup asking whether to move to the random PK scene. The sure button sends
/// CLIENT_CUSTOMMSG_SWITCH_TO_RANDOM_PK_SCENE and hides, while the close button calls
/// GUIBackManager.ShowBack before hiding. OnStart must run before any click, as it looks up both
/// buttons.
/// </summary>
public class ActivePkPrompt : IView {
    private UIButton msure;
    private UIButton mClose;

    public ActivePkPrompt() : base("ActivePkPrompt") {
        uiFlag = 2;
        isPop = true;
        isShowBlackBg = true;
    }
    public override void OnStart() {
        msure = this.GetChild<UIButton>("sure");
        mClose = this.GetChild<UIButton>("close");
    }

    public override void OnShow() {
        base.OnShow();
    }

    public override void OnHide() {
        base.OnHide();
    }

    public override void OnClick(UnityEngine.GameObject sender, object param) {
        if(msure.gameObject == sender) {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SWITCH_TO_RANDOM_PK_SCENE);
            Hiding();
        } else if(mClose.gameObject == sender) {
            GUIBackManager.ShowBack();
            Hiding();
        }
    }

    public override void OnDestroy() {
        msure = null;
        mClose = null;
        base.OnDestroy();
    }
}
