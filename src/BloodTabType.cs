/// <summary>
/// The tabs of MountsBloodPanel, keyed as the executors register themselves (IBloodPanelTab.GetTabType).
/// </summary>
public enum BloodTabType
{
    Prop = (int)BloodTool.TabKey.PropTab,                       //属性(左侧面板)
    BloodProp = (int)BloodTool.TabKey.StrengthTab,              //浓练
    SkillAttrPanel = (int)BloodTool.TabKey.LevelUpTab,          //升阶(培养面板)
    SoulStoneAttach = (int)BloodTool.TabKey.SoulStoneAttachTab, //魂石镶嵌
    SoulStoneUpgrade = (int)BloodTool.TabKey.SoulStoneUpGradeTab, //魂石升级
    MountBloodTipsTab = (int)BloodTool.TabKey.BloodTips,        //血脉提示
}
