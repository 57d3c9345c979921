/*
 * Popup for choosing how many of a pack item to exchange in the equipment shop. SetInfo must run
 * after OnStart has bound the widgets. It stores the item, resets the count to 1 and derives
 * canBuyMaxCount from the shop entry and the item's stack size before loading the icon. The step
 * buttons and typed input adjust useCount, and the confirm button passes the item's unique id and
 * useCount to EquipmenetShopPanel before the popup destroys itself.
 */
using UnityEngine;

public class MulityItemExchangeUsePanel : IView
{
    private UIButton mbtnSure;
    private UIButton mbtnCancel;
    private UITexture mtItemIcon;
    private UISprite mspItemQuality;

    private PackItemInfo pInfo;

    private UIInput mInput;
    private UILabel mlblInputNum;
    private UIButton mbtnPlus;
    private UIButton mbtnMinus;
    private UIButton mbtnPlus2;
    private UIButton mbtnMinus2;
    /// <summary>
    /// Amount to exchange. The plus buttons and typed input cap it at canBuyMaxCount; the minus
    /// buttons only keep it at 1 or more.
    /// </summary>
    private int useCount;
    /// <summary>
    /// Upper bound set by SetItemInfo: the smaller of the stack size and the shop entry's ItemCount
    /// minus the count passed in.
    /// </summary>
    private int canBuyMaxCount;
    private string m_UID = string.Empty;

    public MulityItemExchangeUsePanel()
        : base("MulityItemExchangeUsePanel")
    {
        isPop = true;
        isSound = false;
    }

    public override void OnStart()
    {
        mbtnSure = GetChild<UIButton>("sure");
        mbtnCancel = GetChild<UIButton>("cancel");
        mtItemIcon = GetChild<UITexture>("Item/Icon");
        mspItemQuality = GetChild<UISprite>("Item/Quality");

        mInput = GetChild<UIInput>("Input");
        mlblInputNum = GetChild<UILabel>("Input/Number");
        mbtnPlus = GetChild<UIButton>("Input/Plus");
        mbtnMinus = GetChild<UIButton>("Input/Minus");
        mbtnPlus2 = GetChild<UIButton>("Input/Plus2");
        mbtnMinus2 = GetChild<UIButton>("Input/Minus2");

        // Typed edits go through OnAddInputChange; OnDestroy removes this handler.
        EventDelegate.Add(mInput.onChange, OnAddInputChange);
    }

    // 加号输入改变，计算能购买的最大数量
    private void OnAddInputChange()
    {
        // Clamps typed text into 1..canBuyMaxCount; unparsable text reads as 0 and is raised to 1.
        // The upper clamp runs last, so if canBuyMaxCount is 0 the value ends at 0.
        int count = UtilTools.IntParse(mInput.value, 0);
        if (count < 1)
        {
            count = 1;
            useCount = 1;
        }

        if (count > canBuyMaxCount)
        {
            count = canBuyMaxCount;
            useCount = canBuyMaxCount;
        }

        mInput.value = count.ToString();
        useCount = count;
    }

    // 设置道具始基本信息
    public void SetInfo(object info, int index, int count)
    {
        // Anything other than a PackItemInfo hides the popup instead. index selects the shop
        // entry, and count is subtracted from its ItemCount in SetItemInfo.
        if (info is PackItemInfo)
        {
            pInfo = null;
            pInfo = info as PackItemInfo;
            useCount = 1;
            mlblInputNum.text = "1";
            m_UID = pInfo.uniqueId;
            
            SetItemInfo(index, count, pInfo.stackNumber);
        }
        else
        {
            Hiding();
        }
    }

    public override void OnShow(object value)
    {
        base.OnShow();
    }

    // 设置道具信息
    void SetItemInfo(int index,int count, int stackNumber)
    {
        if (pInfo == null)
        {
            Hiding();
            return;
        }

        EquipmenetShopPanelDataManager.ItemExchangeInfoData  itemObj = EquipmenetShopPanelDataManager.GetDataInfo(index);
        if (itemObj == null)
        {
            // Without a shop entry, canBuyMaxCount keeps its earlier value and no icon is loaded.
            return;
        }
        
        // Takes the smaller bound. With ItemCount 20, count 5 and stackNumber 30, canBuyMaxCount
        // becomes 15; with stackNumber 8 it becomes 8.
        if (stackNumber > itemObj.ItemCount - count )
        {
            canBuyMaxCount = itemObj.ItemCount - count;
        }
        else
        {
            canBuyMaxCount = stackNumber ;
        }

        // A bound of 0 or less hides the popup, but the icon is still requested below.
        if (canBuyMaxCount <= 0)
        {
            Hiding();
        }

        ShowIcon();
    }


    
    void ShowIcon()
    {
        // The load callback applies the asset as a texture or else as a material, clears the
        // material when nothing loaded, then hands args back to UnloadAsset.
        ResourceManager.LoadAsset(GetIconPath(), (args) =>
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

        mspItemQuality.spriteName = "quality" + GetQuality();
    }

    int GetQuality()
    {
        if (pInfo != null)
        {
            return pInfo.quality;
        }

        return 0;
    }

    string GetIconPath()
    {
        string ret = string.Empty;
        if (pInfo != null)
        {
            ret = pInfo.iconPath;
        }
        else
        {
            ret = string.Empty;
        }
        return ret;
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
            GUIManager.DestroyView<MulityItemExchangeUsePanel>();
        }
        else if (sender == mbtnSure.gameObject)
        {
            // Only a positive count is forwarded; the popup is destroyed either way.
            if (useCount > 0)
            {
                if (m_UID != string.Empty || m_UID != string.Empty)
                {
                    // 更新兑换面板信息
                    EquipmenetShopPanel pView = GUIManager.GetView("EquipmenetShopPanel") as EquipmenetShopPanel;
                    if (pView != null)
                    {
                        pView.OnSetDateInfo(m_UID, useCount);
                    }
                }
            }
            GUIManager.DestroyView<MulityItemExchangeUsePanel>();
        }
        else if (sender == mbtnPlus.gameObject)
        {
            // The step buttons read the current count from the label text rather than from
            // useCount. Plus2 from 8 with a bound of 15 stops at 15.
            useCount = int.Parse(mlblInputNum.text);
            useCount++;
            if (useCount > canBuyMaxCount)
            {
                useCount = canBuyMaxCount;
            }
            SetItemPrice();
        }
        else if (sender == mbtnPlus2.gameObject)
        {
            useCount = int.Parse(mlblInputNum.text);
            useCount = useCount + 10;
            if (useCount > canBuyMaxCount)
            {
                useCount = canBuyMaxCount;
            }
            SetItemPrice();
        }
        else if (sender == mbtnMinus.gameObject)
        {
            useCount = int.Parse(mlblInputNum.text);
            useCount--;
            if (useCount <= 0)
            {
                useCount = 1;
                mlblInputNum.text = "1";
            }
            SetItemPrice();
        }
        else if (sender == mbtnMinus2.gameObject)
        {
            useCount = int.Parse(mlblInputNum.text);
            // Going past zero resets to 1: 7 minus 10 gives 1.
            useCount = useCount - 10;
            if (useCount <= 0)
            {
                useCount = 1;
                mlblInputNum.text = "1";
            }
            SetItemPrice();
        }
    }
    private void SetItemPrice()
    {
        mlblInputNum.text = useCount.ToString();
    }

    /// <summary>
    /// Removes the onChange handler added in OnStart before dropping the widget references.
    /// </summary>
    public override void  OnDestroy()
	{
		EventDelegate.Remove(mInput.onChange, OnAddInputChange);
		
		 mbtnSure = null;
	     mbtnCancel = null;
	     mtItemIcon = null;
	     mspItemQuality = null;
	
	     pInfo = null;
	
	     mInput = null;
	     mlblInputNum = null;
	     mbtnPlus = null;
	     mbtnMinus = null;
		 mbtnPlus2 = null;
		 mbtnMinus2 = null;
	     useCount = 0;
		
		base.OnDestroy();
	}
}
