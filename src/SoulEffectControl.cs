/*
 * Drives the animated soul ring on each equipment slot of a panel, keyed by slot index. The
 * constructor attaches or reuses a UISpriteAnimation for each object, reads the current role's job
 * and sex, and subscribes to the equipment change, add and remove events. Show sets every slot
 * from RoleEquipmentInfo, and the event handler refreshes a single slot. Both rely on
 * SetSoulRingEffect, whose result decides whether the slot is visible, and Dispose drops the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SoulEffectControl
{
	/// <summary>
	/// Only a non-empty map enables the control, and null entries get no animation, so later loops
	/// skip them. If a role exists but has no model info, the constructor returns before init is
	/// set. In that case nothing is subscribed, and Show and Hide only log. Without a role, job and
	/// sex stay 0.
	/// </summary>
	public SoulEffectControl(Dictionary<int, GameObject> effects, bool canUpdate = true)
	{
		if (effects != null && effects.Count > 0) {
			m_dicSoulEffects = effects;
			this.canUpdate = canUpdate;
			m_dicSoulAnimations = new Dictionary<int, UISpriteAnimation>();
			foreach (KeyValuePair<int, GameObject> kv in m_dicSoulEffects) {
				if (kv.Value != null) {
					var anim = kv.Value.GetComponent<UISpriteAnimation>();
					if (anim == null) {
						anim = kv.Value.AddComponent<UISpriteAnimation>();
					}

					m_dicSoulAnimations[kv.Key] = anim;
				}
			}

			if (ObjectManager.mRole != null) {
				var modelinfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
				if (modelinfo == null){
					return;
				}
				mJob = modelinfo.iJob;
				mSex = modelinfo.iSex;
			}
			init = true;
		}

		if (init) {
			Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += new RoleEquipmentInfo.OnChangeEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment += new RoleEquipmentInfo.OnAddEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment += new RoleEquipmentInfo.OnRemoveEquipment(this.OnRefreshByIndex);

			if (canUpdate) {
				Show();
			}
		}
	}

	/// <summary>
	/// Name of the extra child effect for class-4 souls. FindChild looks it up by this name, so the
	/// spawn callback renames the new instance to match.
	/// </summary>
	const string FOUR_STAGE_SOUL_EFFECT_NAME = "UI_fangxingtubiao_1";
	const int FOUR_STAGE_SOUL_EFFECT_SCALE = 420;
	const string FOUR_STAGE_SOUL_EFFECT_PREFIX = "zhuangbei0_";

	Dictionary<int, GameObject> m_dicSoulEffects;
	Dictionary<int, UISpriteAnimation> m_dicSoulAnimations;

	bool canUpdate;
	public bool CanUpdate
	{ set{ canUpdate = value;} }

	bool init = false;
	int mJob = 0;
	int mSex = 0;
	public void Show()
	{
		if (!init) {
			LogSystem.Log("SoulEffectControl init error");
			return;
		}

		// Slots without equipment are hidden. Equipped slots with an empty soul id or unknown soul
		// info keep their current state.
		foreach (var item in m_dicSoulAnimations) {
			if (Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(item.Key) != null) {
				string boxid = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(item.Key);
				if (!string.IsNullOrEmpty(boxid)) {
					var sInfo = ItemManager.GetSoulItemInfo(boxid);
					if(sInfo != null) {
						// 为四阶灵兽特殊处理: 增加额外的特效
						Transform parent = item.Value.gameObject.transform;
						Transform fourStageEffect = parent.FindChild(FOUR_STAGE_SOUL_EFFECT_NAME);
						// Any class other than 4 destroys a leftover extra effect, so switching to
						// another soul removes it.
						if (sInfo.iSoulClass == 4) {
							item.Value.gameObject.SetActive (SetSoulRingEffect (mSex, mJob, boxid, item.Value));

							// 显示特殊特效
							if (fourStageEffect != null) {
								fourStageEffect.gameObject.SetActive (true);
							} else {
								// Passes (420, 420, 1) as the third argument. The callback then
								// sets the new effect's local position to zero.
								Vector3 pos = Vector3.one * FOUR_STAGE_SOUL_EFFECT_SCALE;
								pos.z = 1;
								UtilTools.InstantiateUIEffect (parent, FOUR_STAGE_SOUL_EFFECT_NAME, pos, Vector3.zero, 1, delegate(GameObject objEffect) {
									if (objEffect != null){
										objEffect.name = FOUR_STAGE_SOUL_EFFECT_NAME;
										objEffect.transform.localPosition= Vector3.zero;
									}
								});
							}
						} else {
							item.Value.gameObject.SetActive (SetSoulRingEffect (mSex, mJob, boxid, item.Value));

							// 隐藏特殊特效
							if (fourStageEffect != null) {
								fourStageEffect.gameObject.SetActive (false);
								UnityEngine.Object.DestroyObject (fourStageEffect.gameObject);
							}
						}
					}
				}
			} else {
				item.Value.gameObject.SetActive(false);
			}
		}
	}

	public void Hide()
	{
		if (!init) {
			LogSystem.Log("init error");
			return;
		}

		foreach (UISpriteAnimation effect in m_dicSoulAnimations.Values) {
			effect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes one slot after an equipment event, but only while canUpdate is true; unknown
	/// indexes are logged and ignored. Only the ring is set here, and the class-4 child is left as
	/// it is. An empty soul id hides the slot, because SetSoulRingEffect returns false.
	/// </summary>
	private void OnRefreshByIndex(string strIndex)
	{
		if (!canUpdate) {
			return;
		}

		int iIndex = UtilTools.IntParse(strIndex);
		if (m_dicSoulAnimations == null
			|| !m_dicSoulAnimations.ContainsKey(iIndex)) {
			LogSystem.Log("SoulEffectControl::OnChangeEquipByIndex no such effect index:", iIndex);
			return;
		}

		var uia = m_dicSoulAnimations[iIndex];
		if (uia != null) {
			if (Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(iIndex) != null) {
				string boxid = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(iIndex);
				uia.gameObject.SetActive(SetSoulRingEffect(mSex, mJob, boxid, uia));
			} else {
				uia.gameObject.SetActive(false);
			}
		}
	}

	private void OnRefreshByIndex(int index)
	{
		this.OnRefreshByIndex(index.ToString());
	}

	public void Dispose()
	{
		if (init) {
			Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= new RoleEquipmentInfo.OnChangeEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment -= new RoleEquipmentInfo.OnAddEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment -= new RoleEquipmentInfo.OnRemoveEquipment(this.OnRefreshByIndex);
		}
	}

	/// <summary>
	/// Chains the soul id to soul info, then its level, job and sex to a suit entry, and that
	/// entry's stage to ring info. Any missing link returns false and leaves uia unchanged. On
	/// success it sets the prefix and frame rate, turns on looping, restarts the animation and
	/// returns true.
	/// </summary>
	public static bool SetSoulRingEffect(int sex, int job, string soulId, UISpriteAnimation uia) {
		if (string.IsNullOrEmpty(soulId)
			|| uia == null) {
			return false;
		}
		var soulInfo = ItemManager.GetSoulItemInfo(soulId);
		if (soulInfo == null) {
			return false;
		}
		var soulLevel = soulInfo.iLevel;
		var soulSuitInfo = SuitManager.GetSoulSuitInfo(job, sex, soulLevel);
		if (soulSuitInfo == null) {
			return false;
		}
		var soulStage = soulSuitInfo.iSoulStage;
		var soulRingInfo = SuitManager.GetSoulRingInfo(soulStage);
		if (soulRingInfo == null) {
			return false;
		}

		// 四阶灵兽不显示原来的灵环
		if (soulInfo.iSoulClass == 4) {
			uia.namePrefix = FOUR_STAGE_SOUL_EFFECT_PREFIX;
		} else {
			uia.namePrefix = soulRingInfo.NamePrefix;
		}

		uia.framesPerSecond = soulRingInfo.FrameRate;
		uia.loop = true;
		uia.Replay();

		// The optional SoulFrame child shows only for soul classes 2 and 3.
		Transform frame = uia.transform.Find("SoulFrame");
		if (frame != null) {
			UISpriteAnimation uiaframe = frame.GetComponent<UISpriteAnimation>();
			if (soulInfo.iSoulClass > 1 && soulInfo.iSoulClass < 4) {
				uiaframe.gameObject.SetActive(true);
			} else {
				uiaframe.gameObject.SetActive(false);
			}
		}

		return true;
	}
}
