/*
 * Default view with UI flag 4 and no sound, whose close button stops the SequenceManager sequence
 * when one is playing. OnStart must find the button before clicks arrive, since OnClick reads it
 * directly.
 */
using UnityEngine;
public class CGPlayerPanel : IView
{	
    private UIButton mclosedBtn;

    public CGPlayerPanel():base("CGPlayerPanel")
	{
        isDefault = true;
        uiFlag = 4;
        isSound = false;
	}
    public override void OnStart()
    {
        mclosedBtn = GetChild<UIButton>("closedBtn");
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
        if (mclosedBtn.gameObject == sender)
        {
            if (SequenceManager.GetInstance().isPlaying)
                SequenceManager.GetInstance().Stop();
        }
    }

    public override void OnDestroy()
    {
        mclosedBtn = null;
        base.OnDestroy();
    }
}
