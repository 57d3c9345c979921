using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 时装提示界面；也给角色界面算时装和幻形的属性列表 (BasePackInfo).
/// Shows the fashion's name, power and stats (fashion_base_pack, with the phantom pack's value of the
/// same stat); in mode 3 the worn or locked fashion beside it (Left). The mode picks the button:
/// 0 none, 1 and 3 dress (custom 225 DRESSFASHION with the fashion's ID), 2 undress (UNDRESSFASHION
/// with its type); the character screen closes the tip on the server's answer (424).
/// </summary>
public class ClothTipPanel : IView
{
    public class ClothTipData
    {
        public FashionInfo info;
        /// <summary>
        /// 对比用的另一件时装，可为空
        /// </summary>
        public FashionInfo infoleft;
        public int openType;
    }

    private const int PROP_COUNT = 4;

    private ClothTipData mData;
    private GameObject mClose;
    private GameObject mBtn;
    private UILabel mBtnLabel;
    private GameObject mLeft;

    public ClothTipPanel()
        : base("ClothTipPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
        mBtn = GetChild("btn");
        mBtnLabel = GetChild<UILabel>("btn/Label");
        mLeft = GetChild("Left");
    }

    public override void OnShow(object args)
    {
        base.OnShow(args);
        mData = args as ClothTipData;
        if (mData == null || mData.info == null)
        {
            return;
        }
        ShowFashion("", mData.info);
        mLeft.SetActive(mData.infoleft != null);
        if (mData.infoleft != null)
        {
            ShowFashion("Left/", mData.infoleft);
        }
        mBtn.SetActive(mData.openType != 0);
        mBtnLabel.text = TextManager.GetUIString(mData.openType == 2 ? "UI80002" : "UI80001");
    }

    // The name, power and stats of one fashion under the path's name, power and Props/Prop1..4.
    private void ShowFashion(string path, FashionInfo info)
    {
        GetChild<UILabel>(path + "name").text = TextManager.GetUIString(info.name);
        GetChild<UILabel>(path + "ablity").text = UtilTools.StringBuilder(TextManager.GetUIString("UI80006"), info.ablity);
        List<object> props = GetFashionProp(info.property);
        List<object> phantomProps = GetFashionPhantomProp(info.PhantomPackage);
        for (int i = 0; i < PROP_COUNT; i++)
        {
            UILabel label = GetChild<UILabel>(UtilTools.StringBuilder(path, "Props/Prop", i + 1));
            BasePackInfo prop = i < props.Count ? props[i] as BasePackInfo : null;
            if (prop == null)
            {
                label.text = string.Empty;
                continue;
            }
            string phantomValue = string.Empty;
            for (int j = 0; j < phantomProps.Count; j++)
            {
                BasePackInfo phantom = phantomProps[j] as BasePackInfo;
                if (phantom != null && phantom.ValueName == prop.ValueName)
                {
                    phantomValue = LabelTool.GreyString(TextManager.GetString("UICharacter_Appearance31", phantom.ValueNum));
                }
            }
            label.text = UtilTools.StringBuilder("[FFC300]", TextManager.GetString(prop.ValueName), "[-]", "    [00FF00]+", prop.ValueNum, "[-]", phantomValue);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
        else if (sender == mBtn && mData != null && mData.info != null)
        {
            if (mData.openType == 2)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { (int)FacedeDefine.FACEDEMODE.UNDRESSFASHION, mData.info.type });
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { (int)FacedeDefine.FACEDEMODE.DRESSFASHION, mData.info.ID });
            }
        }
    }

    /// <summary>
    /// 时装属性包里大于0的属性
    /// </summary>
    public static List<object> GetFashionProp(string strPackage)
    {
        return UtilsProp.PackInfos(PropManager.GetFashionPropPack(strPackage));
    }

    /// <summary>
    /// 时装幻形属性包里大于0的属性
    /// </summary>
    public static List<object> GetFashionPhantomProp(string strPackage)
    {
        return UtilsProp.PackInfos(PropManager.GetFashionPhantomPropPack(strPackage));
    }
}
