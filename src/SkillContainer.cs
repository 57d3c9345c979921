/*
 * Base skill container: starts hidden, shares one static selection, offers an overridable
 * money-change hook.
 */
using UnityEngine;

public class SkillContainer : SubUIObject
{
	public SkillContainer(GameObject go):base(go){ Active = false; }

    public static SkillContainer selectedContainer = null;

    public virtual void OnMoneyDataChange(int flag, long result) { }
}
