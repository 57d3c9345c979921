/*
 * Confirmation dialog for sending flowers to a named player. SetInfo validates the request, shows
 * its text and the player's "PlayerFlower" count, and stores the flower id and recipient name. The
 * count appears in one of two messages, depending on whether it covers the required amount. Sure
 * sends the stored values with CLIENT_CUSTOMMSG_SEND_FLOWER and hides the dialog; Cancel only
 * hides it.
 */
using UnityEngine;

public class SendFlowerPromptPanel : IView
{
    private UILabel mContent;
    private UILabel mLabelTimer;
    private UIButton btnSure;
    private UIButton btnCancel;

    private ZenvaLor.Interface.IGameSceneObj mPlayer;

    /// <summary>
    /// Last value read from the current player's "PlayerFlower" property. When no player is found
    /// it keeps its previous value, which starts at 0.
    /// </summary>
    private long flowerCount;
    private string flowerName = string.Empty;
    private int flowerType = -1;

    public SendFlowerPromptPanel() : base("SendFlowerPromptPanel")
    {
        isDefault = true;
        isSound = false;
        isBgReceiveEvent = false;
        isGuideDefault = true;
        isShowBlackBg = true;

        this.uiFlag = 3;
    }

    public override void OnStart()
    {
        mContent = this.GetChild<UILabel>("content");
        mLabelTimer = this.GetChild<UILabel>("Countdown");
        btnSure = this.GetChild<UIButton>("Sure");
        btnCancel = this.GetChild<UIButton>("quit");
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// Example: with a required count of 5, owning 7 flowers uses "UI340143" and owning 3 uses
    /// "UI340144". Both messages show the owned count.
    /// </summary>
    private void RefLabel(string text, int count)
    {
        mContent.text = text;

        this.mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

        if (this.mPlayer != null)
        {
            this.mPlayer.QueryPropInt64("PlayerFlower", ref flowerCount);
        }

        if (flowerCount >= count)
        {
            mLabelTimer.text = TextManager.GetString("UI340143", flowerCount.ToString());
        }
        else
        {
            mLabelTimer.text = TextManager.GetString("UI340144", flowerCount.ToString());
        }
    }

    /// <summary>
    /// Sends only after SetInfo has stored a valid id and name; the defaults of -1 and an empty
    /// name skip the send. The dialog hides either way.
    /// </summary>
    private void BuyFlowerConfirm()
    {
        if (this.flowerType >= 0 && this.flowerName != string.Empty)
        {
            const int TYPE_FLOWER = 1;

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, TYPE_FLOWER, flowerType, WideString.ToWideString(flowerName));
        }

        Hiding();
    }

    /// <summary>
    /// An empty content or name, or an id of 0 or less, hides the dialog without changing the
    /// stored values. Here flowerCount is the required amount, not the field of the same name.
    /// </summary>
    public void SetInfo(int id, string content, string name, int flowerCount)
    {
        if (content != string.Empty && id > 0 && name != string.Empty)
        {
            RefLabel(content, flowerCount);

            this.flowerName = name;
            this.flowerType = id;
        }
        else
        {
            Hiding();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == btnSure.gameObject)
        {
            BuyFlowerConfirm();
        }
        else if (sender == btnCancel.gameObject)
        {
            Hiding();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnDestroy()
    {
        mContent = null;
        mLabelTimer = null;
        btnSure = null;
        btnCancel = null;
        base.OnDestroy();
    }
}
