using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 时装提示界面；也给角色界面算时装和幻形的属性列表 (BasePackInfo)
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

    private ClothTipData mData;
    private GameObject mClose;
    private UILabel mName;

    public ClothTipPanel()
        : base("ClothTipPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
        mName = GetChild<UILabel>("name");
    }

    public override void OnShow(object args)
    {
        base.OnShow(args);
        mData = args as ClothTipData;
        if (mName != null && mData != null && mData.info != null)
        {
            mName.text = TextManager.GetUIString(mData.info.name);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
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
