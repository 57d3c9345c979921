/*
 * Popup that lets the player pick a quantity of a pack item and reports it through the
 * onInputConfirm delegate. OnShow receives the PackItemInfo, starts the count at the stack size
 * capped at 50, and shows the icon and quality. The step buttons move the count between 1 and the
 * smaller of 50 and the stack size, keeping it in the Input/Number label. Confirm parses that
 * label, caps it at the stack size, calls the delegate for any nonzero count and destroys the
 * popup.
 */
using UnityEngine;

public class MulitySelectPanel : IView
{
	/// <summary>
	/// Receives the confirmed quantity. It is invoked only when set, and OnDestroy clears it.
	/// </summary>
	public delegate void OnInputConfirm(int inputVal);
    private const int constHighCount = 50;
    /// <summary>
    /// Text form of constHighCount, written straight to the label when the stack exceeds 50, so the
    /// two must change together.
    /// </summary>
    private const string strHightCount = "50";
    /// <summary>
    /// Step size of the Plus2 and Minus2 buttons.
    /// </summary>
    private const int constMulUse = 10;

	public OnInputConfirm onInputConfirm;

    private UIButton mbtnSure;              // 确认按钮
    private UIButton mbtnCancel;            // 取消按钮
    private UITexture mtItemIcon;           // 道具图片
    private UISprite mspItemQuality;        // 道具品质
    private UILabel mlblNumber;

    private PackItemInfo pInfo;

    private UIInput mInput;
    private UILabel mlblInputNum;
    private UIButton mbtnPlus;
    private UIButton mbtnMinus;
    private UIButton mbtnPlus2;
    private UIButton mbtnMinus2;
    private int useCount;

    public MulitySelectPanel()
        : base("MulitySelectPanel")
    {
        isPop = true;
        isSound = false;
		uiFlag = 2;
    }
    
    public override void OnStart()
    {
        mbtnSure = GetChild<UIButton>("sure");
        mbtnCancel = GetChild<UIButton>("cancel");
        mtItemIcon = GetChild<UITexture>("Item/Icon");
        mspItemQuality = GetChild<UISprite>("Item/Quality");
        mlblNumber = GetChild<UILabel>("Item/Number");

        mInput = GetChild<UIInput>("Input");
        mlblInputNum = GetChild<UILabel>("Input/Number");
        mbtnPlus = GetChild<UIButton>("Input/Plus");
        mbtnMinus = GetChild<UIButton>("Input/Minus");
        mbtnPlus2 = GetChild<UIButton>("Input/Plus2");
        mbtnMinus2 = GetChild<UIButton>("Input/Minus2");
    }

    public override void OnShow(object arge)
    {
        base.OnShow();
        // A non-PackItemInfo argument hides the popup and leaves pInfo null, so confirm then only
        // closes it.
        pInfo = arge as PackItemInfo;
        if (pInfo == null)
        {
            Hiding();
        }
        else
        {
            // A stack of 120 starts at 50; a stack of 7 starts at 7.
            if (pInfo.stackNumber > constHighCount)
            {
                useCount = constHighCount;
                mlblInputNum.text = strHightCount;
            }
            else
            {
                useCount = pInfo.stackNumber;
                mlblInputNum.text = pInfo.stackNumber.ToString();
            }
            ShowIcon();
        }
    }

    public override void OnHide()
    {
        pInfo = null;
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnCancel.gameObject)
        {
            GUIManager.DestroyView<MulitySelectPanel>();
        }
        else if (sender == mbtnSure.gameObject)
        {
            if (pInfo != null)
            {
                // An empty label means 0, which skips the callback. The cap here is the stack
                // size, not 50. A label reading 80 is kept on a stack of 120 and becomes 60 on a
                // stack of 60.
                if (string.IsNullOrEmpty(mlblInputNum.text))
                {
                    useCount = 0;
                }
                else
                {
                    useCount = int.Parse(mlblInputNum.text);
                    if (useCount > pInfo.stackNumber)
                    {
                        useCount = pInfo.stackNumber;
                        mlblInputNum.text = useCount.ToString();
                    }
                }

                if (useCount != 0 && onInputConfirm != null)
                {
                	onInputConfirm(useCount);
                }
            }
            GUIManager.DestroyView<MulitySelectPanel>();
        }
        else if (sender == mInput.gameObject)
        {
            // Clicking the input field sets its value to the full stack size, without the 50 cap
            // used by the buttons.
            mInput.value = pInfo.stackNumber.ToString();
        }
        else if (sender == mbtnPlus.gameObject)
        {
            // An empty label counts as 0. With a stack of 30, Plus from 28 gives 29, and Plus2
            // from 28 stops at 30.
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount++;
            // The upper bound is the smaller of 50 and the stack size.
            int count = Mathf.Min(constHighCount, pInfo.stackNumber);
            if (useCount >= count)
            {
                useCount = count;
            }
            mlblInputNum.text = useCount.ToString();
        }
        else if (sender == mbtnPlus2.gameObject)
        {
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount = useCount + constMulUse;
            int count = Mathf.Min(constHighCount, pInfo.stackNumber);
            if (useCount >= count)
            {
                useCount = count;
            }
            mlblInputNum.text = useCount.ToString();
        }
        else if (sender == mbtnMinus.gameObject)
        {
            // Minus and Minus2 only enforce a floor of 1; Minus2 from 4 gives 1.
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount--;
            if (useCount <= 0)
            {
                useCount = 1;
            }
            mlblInputNum.text = useCount.ToString();
        }
        else if (sender == mbtnMinus2.gameObject)
        {
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount = useCount - constMulUse;
            if (useCount <= 0)
            {
                useCount = 1;
            }
            mlblInputNum.text = useCount.ToString();
        }
    }


	public override void OnDestroy()
	{
		// Clears the callback so a destroyed popup no longer holds a reference to the caller.
		onInputConfirm = null;
		
		 mbtnSure = null;
         mbtnCancel = null;
         mtItemIcon = null;
         mspItemQuality = null;
         mlblNumber = null;
		
         pInfo = null;
		
         mInput = null;
         mlblInputNum = null;
         mbtnPlus = null;
         mbtnMinus = null;
		
		base.OnDestroy();
	}

    void ShowIcon()
    {
        // The callback applies a texture or a material, clears the material when nothing loaded,
        // then unloads args.
        ResourceManager.LoadAsset(pInfo.iconPath, (args) =>
        {
            if (args[0] != null)
            {
                if (args[0] is Texture)
                {
                    mtItemIcon.mainTexture = args[0] as Texture;
                }
                else
                {
                    mtItemIcon.material = args[0] as Material;
                }
            }
            else
            {
                mtItemIcon.material = null;
            }

            ResourceManager.UnloadAsset(args);

        }, null);

        mspItemQuality.spriteName = "quality" + pInfo.quality;
        // A stack of one or fewer shows no count on the icon.
        if (pInfo.stackNumber <= 1)
        {
            mlblNumber.text = string.Empty;
        }
        else
        {
            mlblNumber.text = pInfo.stackNumber.ToString();
        }
    }
}
