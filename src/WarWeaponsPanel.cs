using UnityEngine;

/// <summary>
/// 战争武器: the panel of a war weapon skill (the king's translate skill 9100101 opens it with
/// EnumWarWeapons.KingTranslate); its close button closes it.
/// </summary>
public class WarWeaponsPanel : IView
{
    public enum EnumWarWeapons
    {
        KingTranslate = 1,  //国王传送
    }

    private GameObject closeBtn;

    public WarWeaponsPanel() : base("WarWeaponsPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        closeBtn = GetChild("CloseBtn");
    }

    public override void OnDestroy()
    {
        closeBtn = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closeBtn)
        {
            GUIManager.DestroyView<WarWeaponsPanel>();
        }
    }
}
