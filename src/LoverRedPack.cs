/*
 * Shows the couple's names and reads an amount from an input field, sending it as subcommand 7 of
 * the lover message when it is positive. OnShow expects an object array holding the male name
 * first and the female name second.
 */
using System.Text;
using UnityEngine;

public class LoverRedPack : IView
{
    private GameObject mCloseButton;

    private GameObject msure;

    private UIInput mInput;

    private UILabel mMaleNameLabel;

    private UILabel mFemaleNameLabel;
    
    private string mMaleName = string.Empty;

    private string mFemaleName = string.Empty;

    public LoverRedPack()
        : base("LoverRedPack")
    { }

    public override void OnStart()
    {
        mCloseButton = GetChild("CloseButton");
        msure = GetChild("sure");
        mInput = GetChild<UIInput>("Input");
        mMaleNameLabel = GetChild<UILabel>("MaleName");
        mFemaleNameLabel = GetChild<UILabel>("FemaleName");
    }
    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        object[] list = (object[])arge;
        if (list == null)
            return;

        mMaleName = (string)list[0];
        mFemaleName = (string)list[1];

        // Both names must be non-null; otherwise the labels keep their previous text.
        if (mMaleName != null && mFemaleName != null)
        {
            mMaleNameLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI340090"), mMaleName);
            mFemaleNameLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI340091"), mFemaleName);
        }        
    }
    public override void OnHide()
    {
        base.OnHide();
        // With these references cleared, OnClick matches no sender until OnStart assigns them
        // again.
        mCloseButton = null;
        msure = null;
        mInput = null;
        mMaleNameLabel = null;
        mFemaleNameLabel = null;
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mCloseButton == sender)
        {
            Hiding();
        }
        else if (msure == sender)
        {
            OnClickSureHandler();
        }
    }
    void OnClickSureHandler()
    {
        // Unparsable text falls back to 0, so "abc" and "0" both show the warning and keep the
        // panel open, while "50" sends 50 and hides the panel.
        int price = UtilTools.IntParse(mInput.value, 0);
        if (price > 0)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER, 7, price);
            Hiding();
        }
        else
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("sys_lover_sysinfo_49"));
        }
    }
}
