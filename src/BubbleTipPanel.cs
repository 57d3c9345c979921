/// <summary>
/// Shows queued messages one at a time in a popup label: AddBubbleMsg appends to a list, and Bubble
/// takes the oldest, slides the label from its saved resting position 100 units up over one second,
/// then on finishing clears the busy flag and calls itself for the next message. Once the list is
/// empty, it blanks the label and hides the panel. OnStart must run first, since it captures the
/// label and its resting position.
/// </summary>
public class BubbleTipPanel : IView
{
    UILabel content;

    private bool isWork = false;
    System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
    UnityEngine.Vector3 pos;
    public BubbleTipPanel() : base("BubbleTipPanel")
    {
        isSound = false;
    }


	public override void OnStart()
    {
        isPop = true;
        base.OnStart();
        this.content = GetChild<UILabel>("Content");
        this.pos = this.content.gameObject.transform.localPosition;
	}
	public override void OnShow()
    {
        base.OnShow();
	}


    public void AddBubbleMsg(string msg)
    {
        list.Add(msg);
        Bubble();
    }

    void Bubble()
    {
        // While a tween runs, new messages just wait in the list; the finish callback picks them
        // up.
        if (isWork) return;
        if (list.Count > 0)
        {
            if (!IsShow()) OnShow();
            string tip = list[0];
            list.RemoveAt(0);
            content.text = tip;

            isWork = true;
            TweenPosition tween = content.gameObject.AddComponent<TweenPosition>();
            // Starting from the position saved in OnStart means each message begins at the same
            // place, not where the last tween ended.
            tween.from = pos;
            var extraPos = UnityEngine.Vector3.zero;
            extraPos.x = 0f;
            extraPos.y = 100f;
            extraPos.z = 0f;

            tween.to = pos+extraPos;
            tween.duration = 1;
            tween.enabled = true;
            tween.AddOnFinished(new EventDelegate(() =>
            {
                isWork = false;
                Bubble();
            }));
            tween.ResetToBeginning();
        }
        else
        {
            content.text = string.Empty;
            Hiding();
        }
    }

	public override void OnDestroy()
	{
        content = null;
		if (list != null)
		{
			list.Clear();
		}
		base.OnDestroy();
	}
}
