/*
 * Drives a skill panel with four xinfa slots on the left and, on the right, the selected slot's
 * active skill and up to two of its passive skills. OnStart binds the child widgets by path and
 * leaves a slot null when its child is missing. OnShow registers SkillManager change callbacks and
 * a static XinfaObject selection handler, then fills every view for slot 0. The upgrade buttons
 * send an upgrade message for XinfaObject.currentXinfa. The change callbacks then refresh the
 * affected slot and, for the selected slot, play an effect and a timed prompt. OnHide unregisters
 * the callbacks and clears the static selection, so calls to OnShow and OnHide are expected to
 * come in pairs.
 */
using System;
using UnityEngine;

public class InitiativeSkillContainer : SkillContainer
{
	private SkillObject selectedSkillObj;

	private UIButton upgradeBtn;

	private UIButton oneupgradeBtn;

	/// <summary>
	/// Holds one entry per left-hand slot; the loops below hard-code 4 to match. An entry stays
	/// null if its child was not found.
	/// </summary>
	private XinfaObject[] xinfaObjs = new XinfaObject[4];

	/// <summary>
	/// There are only two passive slots, so passive skills after the second in a skill's list are
	/// never shown.
	/// </summary>
	private CurrentPassivitySkillObject[] passivitySkillObjs = new CurrentPassivitySkillObject[2];

	/// <summary>
	/// Index shared by xinfaObjs and SkillData.GetXinFa; OnShow resets it to 0.
	/// </summary>
	private int currentIndex;

	private UISpriteAnimation xinfaUpgradeEffect;

	private UISprite xinfaUpgradePrompt;

	public InitiativeSkillContainer(GameObject go) : base(go)
	{
	}

	public override void OnStart()
	{
		this.xinfaUpgradeEffect = base.GetChild<UISpriteAnimation>("left/effect");
		this.xinfaUpgradePrompt = base.GetChild<UISprite>("right/effect");
		this.upgradeBtn = base.GetChild<UIButton>("right/upgradeBtn");
		this.oneupgradeBtn = base.GetChild<UIButton>("right/oneupgradeBtn");
		// Each view is built only when its child exists, which is why every later use of a slot
		// checks it for null.
		GameObject leftSkill1 = base.GetChild("left/Skill1");
		if (leftSkill1 != null)
		{
			this.xinfaObjs[0] = new XinfaObject(leftSkill1);
		}
		GameObject leftSkill2 = base.GetChild("left/Skill2");
		if (leftSkill2 != null)
		{
			this.xinfaObjs[1] = new XinfaObject(leftSkill2);
		}
		GameObject leftSkill3 = base.GetChild("left/Skill3");
		if (leftSkill3 != null)
		{
			this.xinfaObjs[2] = new XinfaObject(leftSkill3);
		}
		GameObject leftSkill4 = base.GetChild("left/Skill4");
		if (leftSkill4 != null)
		{
			this.xinfaObjs[3] = new XinfaObject(leftSkill4);
		}
		GameObject rightSkill = base.GetChild("right/skill");
		if (rightSkill != null)
		{
			this.selectedSkillObj = new SkillObject(rightSkill);
		}
		GameObject passivitySkill1Obj = base.GetChild("right/passivitySkill1");
		if (passivitySkill1Obj != null)
		{
			this.passivitySkillObjs[0] = new CurrentPassivitySkillObject(passivitySkill1Obj);
		}
		GameObject passivitySkill2Obj = base.GetChild("right/passivitySkill2");
		if (passivitySkill2Obj != null)
		{
			this.passivitySkillObjs[1] = new CurrentPassivitySkillObject(passivitySkill2Obj);
		}
	}

	public override void OnShow(params object[] args)
	{
		base.Active = true;
		this.currentIndex = 0;
		// Hiding these here stops an effect or prompt left over from the previous showing from
		// appearing.
		this.xinfaUpgradeEffect.gameObject.SetActive(false);
		this.xinfaUpgradePrompt.gameObject.SetActive(false);
		Instance.Get<SkillManager>().RegistSkillModifyCallBack(new UserDelegate.OnCallBack(this.SkillPropChangeCallBack));
		Instance.Get<SkillManager>().RegistXinfaModifyCallBack(new UserDelegate.OnCallBack(this.XinfaPropChangeCallBack));
		// These are static, so only one handler can be attached at a time; this assignment
		// replaces any earlier handler.
		XinfaObject.onSelectedEvent = new Action<int>(this.XinfaSelectedEvent);
		XinfaObject.currentXinfa = this.xinfaObjs[this.currentIndex];
		for (int i = 0; i < 4; i++)
		{
			// When GetXinFa returns null for a slot, that slot is not refreshed and keeps whatever
			// it showed before.
			SkillData.XinfaInfo xinFa = SkillData.GetXinFa(i);
			if (xinFa != null && this.xinfaObjs[i] != null)
			{
				this.xinfaObjs[i].OnShow(new object[]
				{
					xinFa
				});
			}
		}
		// If slot 0 has no xinfa or skill info, the method returns early and the right side is not
		// refreshed.
		SkillData.XinfaInfo selectedXinfa = SkillData.GetXinFa(this.currentIndex);
		if (selectedXinfa == null)
		{
			return;
		}
		SkillData.SkillInfo skillInfo = SkillData.GetSkillInfo(selectedXinfa.skillID);
		if (skillInfo == null)
		{
			return;
		}
		if (this.selectedSkillObj != null)
		{
			this.selectedSkillObj.OnShow(new object[]
			{
				skillInfo
			});
		}
		// Slot j gets the j-th passive skill, or OnShow(null) when the list is shorter. For
		// example, a skill with one passive fills slot 0 and clears slot 1.
		int passivityCount = this.passivitySkillObjs.Length;
		for (int j = 0; j < passivityCount; j++)
		{
			if (j < skillInfo.passiveSkillList.Count)
			{
				if (this.passivitySkillObjs[j] != null)
				{
					this.passivitySkillObjs[j].OnShow(new object[]
					{
						skillInfo.passiveSkillList[j]
					});
				}
			}
			else if (this.passivitySkillObjs[j] != null)
			{
				this.passivitySkillObjs[j].OnShow(null);
			}
		}
	}

	public override bool OnClick(GameObject go)
	{
		if (go == this.upgradeBtn.gameObject)
		{
			// The checks run left to right: the 0.3 s cooldown is used up first, and then BUpgrade
			// must agree. The message goes out only when the xinfa is not locked.
			if (Instance.Get<ButtonCoolTimerManager>().Click(this.upgradeBtn, 0.3f) && XinfaObject.currentXinfa != null && XinfaObject.currentXinfa.BUpgrade(true, this.upgradeBtn.gameObject))
			{
				SkillData.XinfaInfo info = XinfaObject.currentXinfa.info;
				if (info != null && !info._lock)
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SKILL_UPGRADE, new object[]
					{
						1,
						info._xinfaID
					});
				}
			}
			return true;
		}
		if (go == this.oneupgradeBtn.gameObject)
		{
			if (Instance.Get<ButtonCoolTimerManager>().Click(this.oneupgradeBtn, 0.3f) && XinfaObject.currentXinfa != null && XinfaObject.currentXinfa.BUpgrade(true, this.oneupgradeBtn.gameObject))
			{
				SkillData.XinfaInfo upgradeInfo = XinfaObject.currentXinfa.info;
				if (upgradeInfo != null && !upgradeInfo._lock)
				{
					// This is the same message as the single upgrade, except that the first value
					// is 6 instead of 1.
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SKILL_UPGRADE, new object[]
					{
						6,
						upgradeInfo._xinfaID
					});
				}
			}
			return true;
		}
		// Any other click is offered to each slot in turn; the first slot that handles it ends the
		// search, and otherwise the base class handles it.
		for (int i = 0; i < 4; i++)
		{
			if (this.xinfaObjs[i] != null && this.xinfaObjs[i].OnClick(go))
			{
				return true;
			}
		}
		return base.OnClick(go);
	}

	public override void OnHide()
	{
		base.Active = false;
		// A new delegate over the same target and method compares equal to the one passed in
		// OnShow.
		Instance.Get<SkillManager>().UnRegistSkillModifyCallBack(new UserDelegate.OnCallBack(this.SkillPropChangeCallBack));
		Instance.Get<SkillManager>().UnRegistXinfaModifyCallBack(new UserDelegate.OnCallBack(this.XinfaPropChangeCallBack));
		// Clearing the static handler and the selection stops the slots from calling into this
		// panel while it is hidden.
		XinfaObject.onSelectedEvent = null;
		if (XinfaObject.currentXinfa != null)
		{
			XinfaObject.currentXinfa.OnUnSelected();
			XinfaObject.currentXinfa = null;
		}
		if (this.selectedSkillObj != null)
		{
			this.selectedSkillObj.OnHide();
		}
	}

	public override void OnMoneyDataChange(int flag, long result)
	{
		for (int i = 0; i < 4; i++)
		{
			if (this.xinfaObjs[i] != null)
			{
				this.xinfaObjs[i].OnMoneyDataChanged(flag);
			}
		}
	}

	private void XinfaSelectedEvent(int index)
	{
		// Selecting the slot that is already selected does nothing.
		if (index == this.currentIndex)
		{
			return;
		}
		// The index is stored before the lookups, so if a lookup fails the right side keeps
		// showing the previous skill.
		this.currentIndex = index;
		SkillData.XinfaInfo xinFa = SkillData.GetXinFa(this.currentIndex);
		if (xinFa == null)
		{
			return;
		}
		SkillData.SkillInfo skillInfo = SkillData.GetSkillInfo(xinFa.skillID);
		if (skillInfo == null)
		{
			return;
		}
		if (this.selectedSkillObj != null)
		{
			this.selectedSkillObj.OnShow(new object[]
			{
				skillInfo
			});
		}
		// This clamps the count to the slot count; for example, three passives give shownCount 2.
		// The result is the same as the loop in OnShow.
		int shownCount = skillInfo.passiveSkillList.Count;
		if (shownCount > this.passivitySkillObjs.Length)
		{
			shownCount = this.passivitySkillObjs.Length;
		}
		int slotCount = this.passivitySkillObjs.Length;
		for (int i = 0; i < slotCount; i++)
		{
			if (i < shownCount)
			{
				if (this.passivitySkillObjs[i] != null)
				{
					this.passivitySkillObjs[i].OnShow(new object[]
					{
						skillInfo.passiveSkillList[i]
					});
				}
			}
			else if (this.passivitySkillObjs[i] != null)
			{
				this.passivitySkillObjs[i].OnShow(null);
			}
		}
	}

	private void SkillPropChangeCallBack(params object[] args)
	{
		if (args == null)
		{
			return;
		}
		string skillId = (string)args[0];
		if (string.IsNullOrEmpty(skillId))
		{
			return;
		}
		// A negative index means no xinfa matched the skill id, so nothing is refreshed.
		int xinfaIndex = SkillData.GetXinfaIndex(skillId);
		if (xinfaIndex >= 0)
		{
			this.SkillUpdate(xinfaIndex);
		}
	}

	private void XinfaPropChangeCallBack(params object[] args)
	{
		if (args == null)
		{
			return;
		}
		string xinfaId = (string)args[0];
		if (string.IsNullOrEmpty(xinfaId))
		{
			return;
		}
		SkillData.XinfaInfo xinfaInfo = SkillData.currentData.xinfaInfos[xinfaId];
		if (xinfaInfo != null)
		{
			this.XinfaUpdate(xinfaInfo._index);
		}
	}

	/// <summary>
	/// Only the active-skill view is redrawn, and only when the change belongs to the selected
	/// slot; the passive slots are left as they are.
	/// </summary>
	private void SkillUpdate(int index)
	{
		if (this.currentIndex != index)
		{
			return;
		}
		SkillData.XinfaInfo xinFa = SkillData.GetXinFa(this.currentIndex);
		if (xinFa == null)
		{
			return;
		}
		SkillData.SkillInfo skillInfo = SkillData.GetSkillInfo(xinFa.skillID);
		if (skillInfo == null)
		{
			return;
		}
		if (this.selectedSkillObj != null)
		{
			this.selectedSkillObj.OnShow(new object[]
			{
				skillInfo
			});
		}
	}

	private void XinfaUpdate(int index)
	{
		// index is used directly into xinfaObjs, so it must lie between 0 and 3.
		SkillData.XinfaInfo xinFa = SkillData.GetXinFa(index);
		if (this.xinfaObjs[index] == null || xinFa == null)
		{
			return;
		}
		this.xinfaObjs[index].OnUpdate(new object[]
		{
			xinFa
		});
		// The upgrade effect and prompt play only when the updated slot is the selected one.
		if (XinfaObject.currentXinfa == this.xinfaObjs[index])
		{
			if (this.xinfaUpgradeEffect == null)
			{
				return;
			}
			// Adding the icon's offset to the slot's position places the effect over the slot
			// icon.
			this.xinfaUpgradeEffect.transform.localPosition = XinfaObject.currentXinfa.localPosition + XinfaObject.currentXinfa.IconLocalPosition;
			this.xinfaUpgradeEffect.gameObject.SetActive(true);
			// The callback is set before Reset(1) restarts the animation, and it hides the effect
			// again.
			this.xinfaUpgradeEffect.m_callBack = delegate()
			{
				this.xinfaUpgradeEffect.gameObject.SetActive(false);
			};
			this.xinfaUpgradeEffect.Reset(1);
			if (this.xinfaUpgradePrompt == null)
			{
				return;
			}
			this.xinfaUpgradePrompt.gameObject.SetActive(true);
			// The prompt scales from zero to 1.5 over 0.4 seconds. A named one-second timer then
			// hides it.
			CTweenScale tweenScale = TweenerManager.Instance.BeginScale(this.xinfaUpgradePrompt.gameObject, 0.4f, Vector3.one * 1.5f, string.Empty, 0f);
			tweenScale.from = Vector3.zero;
			tweenScale.to = Vector3.one * 1.5f;
			float delay = 1f;
			TimerManager.AddDelayTimer("SkillPanelxinfaUpgradePrompt", delay, new TimerManager.TimerManagerHandler(this.OnSkillPanelxinfaUpgradePrompt));
		}
	}

	private void OnSkillPanelxinfaUpgradePrompt()
	{
		if (this.xinfaUpgradePrompt != null)
		{
			this.xinfaUpgradePrompt.gameObject.SetActive(false);
			// Resetting the scale to zero matches the tween's starting value.
			this.xinfaUpgradePrompt.transform.localScale = Vector3.zero;
		}
	}

	public override void OnDestroy()
	{
		// Only the widget references are dropped here; callbacks are unregistered in OnHide.
		this.upgradeBtn = null;
		this.oneupgradeBtn = null;
		this.xinfaUpgradeEffect = null;
		this.xinfaUpgradePrompt = null;
	}
}
