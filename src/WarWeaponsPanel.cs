using UnityEngine;

/// <summary>
/// 战争武器: the panel of a war weapon skill (the king's translate skill 9100101 opens it with
/// EnumWarWeapons.KingTranslate, instead of casting it): what the weapon does and its cooldown;
/// its use button casts the skill at the role's place (custom 701, as the skill bar casts a skill
/// with no target) unless it is cooling down, and closes; its close button closes it.
/// </summary>
public class WarWeaponsPanel : IView
{
    public enum EnumWarWeapons
    {
        KingTranslate = 1,  //国王传送
    }

    private GameObject closeBtn;
    private GameObject useBtn;
    private UILabel contentLabel;
    private UILabel cdLabel;
    private EnumWarWeapons weaponType = EnumWarWeapons.KingTranslate;

    public WarWeaponsPanel() : base("WarWeaponsPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        closeBtn = GetChild("CloseBtn");
        useBtn = GetChild("UseBtn");
        contentLabel = GetChild<UILabel>("Content");
        cdLabel = GetChild<UILabel>("CD");
    }

    public override void OnShow(object args)
    {
        weaponType = args is EnumWarWeapons ? (EnumWarWeapons)args : EnumWarWeapons.KingTranslate;
        contentLabel.text = TextManager.GetString("ui_war_weapons_" + (int)weaponType);
        float cd = SkillControl.GetSkillCD(SkillData.KING_SKILL_ID);
        cdLabel.text = cd > 0 ? Mathf.CeilToInt(cd).ToString() : string.Empty;
    }

    public override void OnDestroy()
    {
        closeBtn = null;
        useBtn = null;
        contentLabel = null;
        cdLabel = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closeBtn)
        {
            GUIManager.DestroyView<WarWeaponsPanel>();
        }
        else if (sender == useBtn)
        {
            CRoleObject role = ObjectManager.mRole;
            // 技能处于CD状态
            if (role == null || SkillControl.GetSkillCD(SkillData.KING_SKILL_ID) > 0)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_USE_SKILL, SkillData.KING_SKILL_ID, role.Position.x, 0f, role.Position.z, role.orient, role.mstrIdent, 0, -1);
            GUIManager.DestroyView<WarWeaponsPanel>();
        }
    }
}
