using System.Collections.Generic;

/// <summary>
/// Shared constants and helpers of the mount blood panel and its soul stones.
/// </summary>
public class BloodTool
{
    /// <summary>
    /// The blood panel's tabs and tips (IBloodPanelTab.GetTabType).
    /// </summary>
    public enum TabKey
    {
        PropTab,                // 属性
        StrengthTab,            // 浓练
        LevelUpTab,             // 升阶
        StoneAttachTab,         // 魂石镶嵌（升星）
        StoneUpTab,             // 魂石升级（升星）
        SoulStoneAttachTab = StoneAttachTab,    // 魂石镶嵌, as the star-up part opens it
        SoulStoneUpGradeTab = StoneUpTab,       // 魂石升级, as the star-up part opens it
        SoulStoneSuit,          // 魂石套装
        BloodTips,              // 血脉提示
        StarTips,               // 升星提示
    }

    /// <summary>
    /// Operations of the ride equipment message (CLIENT_CUSTOMMSG_RIDE_EQUIP).
    /// </summary>
    public enum EquipOprateType
    {
        UpQuality = 1,  // 升品质：血脉位置, 吞噬类型
    }

    // 血脉表
    public const string BLOOD_SYSTEM_RECORD_NAME = "blood_system_rec";
    // 坐骑装备战斗力表
    public const string RIDE_EQUIP_BA_REC = "ride_equip_ba_rec";

    /// <summary>
    /// The frame sprite of a quality.
    /// </summary>
    public static string GetQualitySprite(int quality)
    {
        return UtilTools.StringBuilder("quality", quality);
    }

    /// <summary>
    /// A soul stone's name in its quality colour, with its level when it has one.
    /// </summary>
    public static string GetSoulStoneName(string stoneId, int level, int stoneType)
    {
        ItemInfo info = ItemManager.GetItemInfo(stoneId);
        string name = TextManager.GetNameString(stoneId);
        if (level > 0)
        {
            name = UtilTools.StringBuilder(name, " Lv.", level);
        }
        return LabelTool.Quality(name, info != null ? info.iColorLevel : 0);
    }

    /// <summary>
    /// The skill text with the pack's values put in (as WingTool does).
    /// </summary>
    public static string GetSkillDes(string uistring, PropPack currentPack)
    {
        return WingTool.GetSkillDes(uistring, currentPack);
    }

    /// <summary>
    /// The pack's properties on the labels (as WingTool does).
    /// </summary>
    public static void DisplayProps(PropPack addPack, ref List<UILabel> propList, int colorType = -1)
    {
        WingTool.DisplayProps(addPack, ref propList, colorType);
    }
}
