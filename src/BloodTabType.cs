/// <summary>
/// The tabs of MountsBloodPanel, keyed as the executors register themselves (IBloodPanelTab.GetTabType).
/// </summary>
public enum BloodTabType
{
    Prop = BloodTool.TabKey.PropTab,                       //属性(左侧面板)
    BloodProp = BloodTool.TabKey.StrengthTab,              //浓练
    SkillAttrPanel = BloodTool.TabKey.LevelUpTab,          //升阶(培养面板)
    SoulStoneAttach = BloodTool.TabKey.SoulStoneAttachTab, //魂石镶嵌
    SoulStoneUpgrade = BloodTool.TabKey.SoulStoneUpGradeTab, //魂石升级
    MountBloodTipsTab = BloodTool.TabKey.BloodTips,        //血脉提示
}
