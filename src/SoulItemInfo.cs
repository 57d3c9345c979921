using System;
using UnityEngine;

/// <summary>
/// 解析soulitem.csv文件对象
/// </summary>
[Serializable]
public class SoulItemInfo : ItemInfo
{
    // 道具ID
    public int iAmount;
    /// <summary>
    /// 用于活动添加的消耗显示
    /// </summary>
    public int iUpAmount;
    //升级需要多少物品道具
    public int iUpLevel;
    public int iUpLevelCost;
    public int ConsumSoulNum;

    /// <summary>
    /// Field initialisers give a new record these defaults: strSoulType -1, and iLevel, iSoulClass
    /// and iSoulPoint all 1.
    /// </summary>
    public string strEquipType = string.Empty;
    // 魂石类型。
    public int strSoulType = -1;
    //魂石基础属性。
    public string strBasePackage = string.Empty;
    //魂石等级。
    public int iLevel = 1;
    //风化等级。
    public string strUpItem = string.Empty;
    //魂石阶数
    public int iSoulClass = 1;
    //魂石积分
    public int iSoulPoint = 1;
    //魂石风化特效65001~99999
    public string strEffectPath = string.Empty;
    //魂石化合不消耗魂石批次
    public string ConsumSoulItem = string.Empty;

    //魂石阶数(iSoulClass): 从这一阶起, 35级为满 (StrengthenPanel_soul_mount)
    public enum SoulClass
    {
        SOUL_CLASS_NOBLE = 3,
    }

    //魂石类型(strSoulType)
    public enum SoulType
    {
        SOUL_TYPR_WEAPON = 0,
    }
}
