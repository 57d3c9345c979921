/*
 * Fills one skill entry with a name label, an icon and a description from a SkillData.SkillInfo
 * passed as the first argument to OnShow or OnUpdate. OnStart must run first to find the child
 * widgets. OnShow sets the icon atlas and hands the info to OnUpdate, which writes the name and
 * sprite and then builds the description. The description formats a text entry with the current
 * level's property values in red, each followed by the next level's value in yellow brackets when
 * that level's properties exist.
 */
using UnityEngine;

public class SkillObject: SubUIObject
{
    /// <summary>
    /// 技能名
    /// </summary>
    UILabel name;
    /// <summary>
    /// ICON
    /// </summary>
    UISprite icon;
    /// <summary>
    /// 技能描述
    /// </summary>
	UILabel desc;
	/// <summary>
	/// 技能信息
	/// </summary>
	SkillData.SkillInfo info;
	public SkillObject(GameObject go) : base(go)
	{
	}
	
    public override void OnDestroy()
    {
        name = null;
        icon = null;
        desc = null;

        base.OnDestroy();
    }

    public override void OnStart()
	{
		name = GetChild<UILabel>("name");
		icon = GetChild<UISprite>("Icon");
		desc = GetChild<UILabel>("desc");
	}

    public override void OnShow(params object[] args)
    {
		icon.atlas = SkillData.currentData.m_SkillAtlas;
        if (args == null) return;
        // The info is handed on as the single params argument, so OnUpdate reads it back from
        // args[0].
        info = args[0] as SkillData.SkillInfo;
        if (info == null || info == null) return;
        OnUpdate(info);
    }

    public override void OnUpdate(params object[] args)
    {
        if (args == null) return;
        info = args[0] as SkillData.SkillInfo;
        if (info == null) return;
        name.text = info._name;
        icon.spriteName = info._spriteName;
        Desc();
    }

	private void Desc()
	{
		if (info == null) return;
	    // Property pack IDs are skillID_level, with level raised to at least 1; for skill ID 1001
	    // at level 0 this gives 1001_1 and 1001_2, and at level 3 it gives 1001_3 and 1001_4.
	    var curPorpPackID = info._skillID + "_" + ( info.Level <= 0 ? 1 : info.Level );
        var nextPorpPackID = info._skillID + "_" + (( info.Level <= 0 ? 1 : info.Level ) + 1);
        var strDesc = UtilTools.StringBuilder(SkillDesc(info.Desc, curPorpPackID, nextPorpPackID), TextManager.GetString(info.SpeDesc));
		desc.text = strDesc;
	}
    private string SkillDesc(string descID, string curPorpPackID, string nextPorpPackID)
    {
        var simpleDes = string.Empty;
        var curPropPack = PropManager.GetSkillDescPropPack(curPorpPackID);
        var nextPropPack = PropManager.GetSkillDescPropPack(nextPorpPackID);
        if (curPropPack != null)
        {
            curPropPack.Sort();
            var count = curPropPack.Keys.Count;
            var keys = new string[count];
            var index = 0;
            foreach (var key in curPropPack.Keys)
            {
                keys[index] = LabelTool.RedString(curPropPack.GetPropValue(key).ToString());
                index++;
            }

            // Current and next values are paired by position, so both packs are sorted, and the
            // next pack is used only if it has at least as many keys; keys past count are dropped
            // by the break.
            if (nextPropPack != null && nextPropPack.Keys.Count >= curPropPack.Keys.Count)
            {
                nextPropPack.Sort();
                index = 0;
                foreach (var key in nextPropPack.Keys)
                {
                    keys[index] = UtilTools.StringBuilder(keys[index], LabelTool.YellowString("(" + nextPropPack.GetPropValue(key) + ")"));
                    index++;
                    if (index >= count)
                        break;
                }
            }
            // Without a current pack, no formatting happens and the property part of the
            // description stays empty.
            simpleDes = TextManager.GetString(descID, keys);
        }
        return simpleDes;
    }
}
