
/*
 * Lets the player pick how many units of a backpack item to use at once, and sends that count to
 * the server. OnShow takes the PackItemInfo and starts the count at the stack size, capped at
 * constHighCount. For three special item types it also registers for the tool-box reply. The plus
 * and minus buttons reread the count from the label, adjust it and write it back. Plus buttons cap
 * it at the smaller of constHighCount and the stack; minus buttons floor it at 1. Confirm sends
 * the use request and closes the panel, except for the special types, where
 * OnReciveServerMsgCallBack later refreshes or closes it.
 */
using ZenvaLor.Interface;
using SysUtils;
using System;
using System.Text;
using UnityEngine;
/// <summary>
/// 批量使用道具
/// </summary>
public class MulityUsePanel : IView
{

    UIButton mbtnSure;
    UIButton mbtnCancel;

    UITexture mtItemIcon;
    UISprite mspItemQuality;
    UILabel mlblNumber;

    PackItemInfo pInfo;

    UIInput mInput;
    UILabel mlblInputNum;
    UIButton mbtnPlus;
    UIButton mbtnMinus;
    UIButton mbtnPlus2;
    UIButton mbtnMinus2;
    /// <summary>
    /// Mirrors the number in mlblInputNum. Every button handler reparses it from the label.
    /// </summary>
    private int useCount = 0;

    //新增两个按钮
    /// <summary>
    /// +50
    /// </summary>
    private UIButton plusFiftyValueBtn;

    /// <summary>
    /// -50
    /// </summary>
    private UIButton minusFiftyValueBtn;

    private UILabel subtitle;
    private UILabel okLbl;//ok按钮的文本

    /// <summary>
    /// 常量50
    /// </summary>
    private int constHighCount = 50;

    /// <summary>
    /// 字符串描述常量50
    /// </summary>
    private string strHightCount = "50";

    /// <summary>
    /// 常量10
    /// </summary>
    private int constMulUse = 10;


    //倍数因子
    static readonly int factorValue = 10;

    //使用道具的结果
    private enum UseResult
    {
        /// <summary>
        /// These values are compared with the result field of the tool-box reply.
        /// </summary>
        Failure = 0,//失败
        Success     //成功
    };

    public MulityUsePanel()
        : base("MulityUsePanel")
    {
        isPop = true;
        isSound = false;
        uiFlag = FunctionUI.Bag;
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

        plusFiftyValueBtn = GetChild<UIButton>("Input/Plus3");
        minusFiftyValueBtn = GetChild<UIButton>("Input/Minus3");
        subtitle = GetChild<UILabel>("Input/subtitle");
        okLbl = GetChild<UILabel>("sure/Label");
    }


    public override void OnShow(object arge)
    {
        base.OnShow();

        pInfo = arge as PackItemInfo;
        if (pInfo == null)
        {
            Hiding();
            return;
        }

        ItemInfo item = UtilsProp.GetItemInfo(pInfo.itemId, 0);
        // Only the three types accepted by IsSpecialMoneyValue get the server-reply callback.
        // OnDestroy removes it.
        if (IsSpecialMoneyValue(item.iItemType))
        {
            //一七年活动特需，固此添加如下自定义事件
            //?==>一七年活动特需，特殊物品（61，62，63）批量使用
            CustomSystem.RegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, OnReciveServerMsgCallBack);
        }

        //如果虚拟道具数量大于50，则初始化为50，
        //否则为道具数量
        if(pInfo.stackNumber > constHighCount)
        {
            // For example, a stack of 120 starts at 50, and a stack of 7 starts at 7.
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

    /// <summary>
    /// 服务器消息回调
    /// </summary>
    /// <param name="args"></param>
    private void OnReciveServerMsgCallBack(VarList args)
    {
        //1. pInfo为空，则返回
        if(pInfo == null || args == null)
        {
            return;
        }
        // The reply carries the operation type at index 2 and the result at index 5. Only
        // batch-use replies are handled.
        Int32 eArgType = args.GetInt(2);
        if(eArgType.Equals((Int32)TOOLBOX_OPERATETYPE.FUNCTOOL_USE2))
        {
            //使用成功
            if(args.GetInt(5).Equals((Int32)UseResult.Success))
            {
                //刷新道具剩余数量
                Int32 leftCountValue = pInfo.stackNumber;
                if(leftCountValue > 0)
                {
                    //显示剩余量
                    if(mlblNumber != null)
                    {
                        mlblNumber.text = leftCountValue.ToString();
                    }
                    //更改确定按钮文本
                    if(okLbl != null)
                    {
                        okLbl.text = TextManager.GetUIString("UI310152");
                    }
                }
                else
                {
                    //关闭面板
                    GUIManager.DestroyView<MulityUsePanel>();
                }
            }
            //使用失败
            else if(args.GetInt(5).Equals((Int32)UseResult.Failure))
            {
                // A failed use closes the panel if it is still shown.
                if (GUIManager.HasView<MulityUsePanel>())
                {
                    GUIManager.DestroyView<MulityUsePanel>();
                }
            }
        }
    }

    /// <summary>
    /// 处理新增UI元素状态
    /// </summary>
    /// <param name="isShow">是否显示</param>
    private void HandleComponentState(Boolean isShow)
    {
        // Does nothing unless all five widgets exist. Passing true shows the ±50 buttons and hides
        // Plus2 and Minus2; passing false does the reverse. The subtitle text changes to match.
        if(plusFiftyValueBtn != null && minusFiftyValueBtn != null
            && subtitle != null && mbtnPlus2 != null
            && mbtnMinus2 != null )
        {
            plusFiftyValueBtn.gameObject.SetActive(isShow);
            minusFiftyValueBtn.gameObject.SetActive(isShow);
            mbtnPlus2.gameObject.SetActive(!isShow);
            mbtnMinus2.gameObject.SetActive(!isShow);

            //根据状态切换文本显示
            if(isShow)
            {
                subtitle.text = TextManager.GetUIString("UI310151");
            }
            else
            {
                subtitle.text = TextManager.GetUIString("UI310150");
            }
        }
    }

    /// <summary>
    ///  设置倍数
    /// </summary>
    private void SetLimitValue(Int32 val)
    {
        // Each call multiplies the current values, so repeated calls compound. With the defaults,
        // val 2 gives a limit of 100, the text "100" and a step of 10*2/2 = 10. val 4 gives 200,
        // "200" and a step of 20.
        constHighCount *= val;
        strHightCount = constHighCount.ToString();
        constMulUse = constMulUse * val / 2;
    }

    /// <summary>
    ///  查询物品是否是满足条件的特殊物品
    /// </summary>
    private bool IsSpecialMoneyValue(Int32 type)
    {
        // Returns true only for the three listed item types; every other type returns false.
        Boolean isExistSpecail = false;
        switch (type)
        {
            case (Int32)ItemDefine.ITEM_TYPE_HON_LIAN_BI:
                {
                    isExistSpecail = true;
                }
                break;
            case (Int32)ItemDefine.ITEM_TYPE_XIA_LV_BI:
                {
                    isExistSpecail = true;
                }
                break;
            case (Int32)ItemDefine.ITEM_TYPE_QING_LIAN_BI:
                {
                    isExistSpecail = true;
                }
                break;
            default:
                break;
        }
        return isExistSpecail;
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

            GUIManager.DestroyView<MulityUsePanel>();

        }
        else if (sender == mbtnSure.gameObject)
        {

            if (pInfo != null)
            {
                // An empty label means a count of 0, so nothing is sent. A count above the stack
                // is cut to the stack and shown.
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
                if (useCount != 0)
                {
                    // Sends the item's unique id, the count and the view id as a batch-use
                    // request.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, (int)TOOLBOX_OPERATETYPE.FUNCTOOL_USE2, pInfo.uniqueId, useCount, pInfo.viewid);
                }
            }

            {
                if (pInfo != null)
                {
                    ItemInfo item = UtilsProp.GetItemInfo(pInfo.itemId, 0);
                    if (item != null)
                    {
                        // Special types keep the panel open so that OnReciveServerMsgCallBack can
                        // react to the reply. Every other case closes the panel here, whether or
                        // not a request went out.
                        if (IsSpecialMoneyValue(item.iItemType))
                        {
                            return;
                        }
                    }
                }
                GUIManager.DestroyView<MulityUsePanel>();
            }
        }
        else if (sender == mInput.gameObject)
        {
            // Clicking the field fills it with the whole stack, which is not capped by
            // constHighCount.
            mInput.value = pInfo.stackNumber.ToString();
        }
        else if (sender == mbtnPlus.gameObject)
        {
            // An empty label reads as 0, so adding 1 gives 1. The result is capped at the smaller
            // of constHighCount and the stack. For example, a limit of 50 and a stack of 30 give
            // 30.
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount += 1;
            int max = Math.Min(constHighCount, pInfo.stackNumber);
            if (useCount >= max)
            {
                useCount = max;
            }
            mlblInputNum.text = useCount.ToString();
        }
        else if (sender == mbtnPlus2.gameObject)
        {
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount = useCount + constMulUse;
            int max = Math.Min(constHighCount, pInfo.stackNumber);
            if (useCount >= max)
            {
                useCount = max;
            }
            mlblInputNum.text = useCount.ToString();
        }
        //+50快捷按钮
        else if(sender == plusFiftyValueBtn.gameObject)
        {
            // Adds constMulUse, the same step as mbtnPlus2, under the same cap.
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount = useCount + constMulUse;
            int max = Math.Min(constHighCount, pInfo.stackNumber);
            if (useCount >= max)
            {
                useCount = max;
            }
            mlblInputNum.text = useCount.ToString();
        }
        else if (sender == mbtnMinus.gameObject)
        {
            // The minus buttons floor the count at 1 but apply no upper cap.
            useCount = string.IsNullOrEmpty(mlblInputNum.text) ? 0 : int.Parse(mlblInputNum.text);
            useCount -= 1;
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
        //-50快捷按钮
        else if (sender == minusFiftyValueBtn.gameObject)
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
        //一七年活动特需，固此添加如下自定义事件
        //?==>一七年活动特需，特殊物品（61，62，63）批量使用
        CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX, OnReciveServerMsgCallBack);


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
        plusFiftyValueBtn = null;
        minusFiftyValueBtn = null;
        subtitle = null;
        base.OnDestroy();
    }


    /// <summary>
    /// 设置道具icon
    /// </summary>
    void ShowIcon()
    {
        // Needs the item data and all three item widgets. If any is missing, nothing is drawn.
        if (pInfo == null || mtItemIcon == null 
            || mlblNumber == null || mspItemQuality == null)
        {
            return;
        }

        UtilTools.SetMainTexture(mtItemIcon, pInfo.iconPath);
        mspItemQuality.spriteName = UtilTools.StringBuilder("quality", pInfo.quality.ToString());
        // A stack of 1 or less shows no count text.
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
