/*
 * Popup that asks the player to name a car of the type given when it opens, and on OK sends the
 * name and type to the server as a custom message. OnStart binds the buttons and input, OnShow
 * stores the type, and OnClick acts on the press; every button destroys the view except OK with an
 * empty name.
 */
using UnityEngine;

public class ChooseCarNamePanel : IView {
	public ChooseCarNamePanel()
        : base("ChooseCarNamePanel")
    {
		Clear();
        isDefault = true;
        isSound = false;
		isBgReceiveEvent = false;
		isGuideDefault = true;
		isShowBlackBg = true;
		uiFlag = 3;
	}
	
	public void Clear()
	{
		mBtnOk = null;
		mBtnCancel = null;
		mBtnClose = null;
		mInputName = null;
	}
	
	UIButton mBtnOk;
	UIButton mBtnCancel;
	UIButton mBtnClose;
	
	UIInput mInputName;
	
	DistributeCarPanel.CarType mCarType;

    public override void OnStart()
    {
        base.OnStart();
		mBtnOk = GetChild<UIButton>("sure");
		mBtnCancel = GetChild<UIButton>("cancel");
		mBtnClose = GetChild<UIButton>("close");
		mInputName = GetChild<UIInput>("Input");
    }
	
	public override void OnShow(object arge)
	{
		if(arge == null) {
			return;
		}
		
		base.OnShow(arge);
		// The argument arrives as a boxed int, so it is unboxed to int before the enum cast; a
		// null argument returns earlier without calling base.OnShow.
		mCarType = (DistributeCarPanel.CarType)(int)arge;
	}

    public override void OnHide()
    {
		base.OnHide();
    }

    public override void OnDestroy()
    {
		Clear();
		base.OnDestroy();
    }
	
	public override void OnClick(GameObject sender, object param)
	{
		if(sender == mBtnOk.gameObject)
		{
			string Name = mInputName.value;
			// An empty name shows a system text and keeps the panel open so the player can type
			// again.
			if (Name.Length == 0)
			{
				SystemText.ShowNoneSystemText(TextManager.GetString("sys_create_failure_1"));
				return;
			}
			// The name is converted to a wide string before it goes into the message array, after
			// the car type.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, new object[]{22, (int)mCarType, WideString.ToWideString(Name)});
			GUIManager.DestroyView<ChooseCarNamePanel>();
        }
		else if(sender == mBtnCancel.gameObject)
		{
			GUIManager.DestroyView<ChooseCarNamePanel>();
		}
		else if(sender == mBtnClose.gameObject)
		{
			GUIManager.DestroyView<ChooseCarNamePanel>();
		}
	}
}
